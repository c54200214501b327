/*
 * Drives the admin pages through a Browser helper that holds one signed-in session, posts form
 * fields back as name/value pairs and exposes the returned page, its alerts, path and status. Each
 * test signs in, opens a page, posts fields or postback targets and asserts on the text that comes
 * back. Some tests also work on the site's App_Data directory, found through the MELTARO_SITE
 * variable. They seed member rows, delete a stamp file, or read categories with CategoryDB. All
 * tests share one site database, so new categories get Guid-suffixed names to tell them apart.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MeltaRo.Utility;
using Mono.Data.Sqlite;
using Xunit;

namespace MeltaRo.Tests
{
	/// <summary>
	/// The admin pages' jobs, through the site as the start command serves it (test.sh starts a
	/// fresh copy of it), signed in and posting back as a browser does.
	/// </summary>
	public class SiteTests
	{
		/// <summary>
		/// Alert every admin page shows when the signed-in member lacks that page's power; the
		/// refusal test checks each page for it.
		/// </summary>
		private const string Refused = "您没有此权限，请向超级管理员申请";

		[Fact]
		public void SignInLetsTheAdministratorInAndRefusesAWrongPassword()
		{
			Browser browser = new Browser();
			browser.Get("/Admin/Member.aspx");
			// An unsigned request for a protected page lands on Login.aspx, and the good sign-in
			// below returns to Member.aspx, the page first asked for.
			Assert.Equal("/Admin/Login.aspx", browser.Path);
			Assert.Equal("text/html; charset=utf-8", browser.ContentType);

			browser.Post("txtName", "admin", "txtPassword", "wrong", "btnLogin", "登录");
			Assert.Contains("会员名或密码错误", browser.Alerts());
			browser.Post("txtName", "admin", "txtPassword", "admin", "btnLogin", "登录");
			Assert.Equal("/Admin/Member.aspx", browser.Path);
			Assert.Contains("admin@example.com", browser.Page);
		}

		[Fact]
		public void CacheViewerListsRemovesAndClearsEntries()
		{
			Browser browser = Browser.SignIn("admin");
			browser.Get("/Admin/CacheViewer.aspx");
			Assert.Contains("RewriterConfig", browser.Page);

			// Posts back the row command that RowCommand picks out for the row holding this text,
			// which here removes that cache entry.
			browser.Post("__EVENTTARGET", browser.RowCommand("RewriterConfig"));
			Assert.DoesNotContain("RewriterConfig", browser.Page);
			// A zero count after removing RewriterConfig shows it was the only cached entry at
			// that point.
			Assert.Contains("缓存项：0 个", browser.Page);

			string stamp = Path.Combine(Environment.GetEnvironmentVariable("MELTARO_SITE"), "App_Data/allpages.txt");
			// The stamp is deleted first, so its existence after the remove-all postback proves
			// that action wrote it.
			File.Delete(stamp);
			browser.Post("__EVENTTARGET", "lbRemoveAll");
			Assert.True(File.Exists(stamp));
			browser.Post("__EVENTTARGET", "lbtUpdatePrice");
			Assert.Contains("<div align=center>成功更新Price.aspx</div>", browser.Page);
		}

		[Fact]
		public void CategoryListPagesGoesShowsBranchesAndDeletes()
		{
			Browser browser = Browser.SignIn("admin");
			int parent = AddCategory(browser, "分页" + Guid.NewGuid().ToString("N"), 0);
			for (int i = 0; i < 10; i++)
				AddCategory(browser, "子类" + i, parent);

			browser.Get("/Admin/Category.aspx");
			Match totals = Regex.Match(browser.Page, "<b>(\\d+)</b>页，共<b>(\\d+)</b>个类别");
			int pages = int.Parse(totals.Groups[1].Value);
			// The list shows ten categories a page, so pages is the total rounded up: 23
			// categories give (23 + 9) / 10 = 3.
			Assert.Equal((int.Parse(totals.Groups[2].Value) + 9) / 10, pages);
			Assert.Contains("<span id=\"lblCurrentPage\">1 - 10</span>", browser.Page);
			Assert.Contains("href=\"Category.aspx?Page=2&amp;PageSize=\"", browser.Page);

			// One past the last page is refused, as is the non-numeric value next; only a page in
			// range is answered with the redirect script.
			browser.Post("txtGOPage", (pages + 1).ToString(), "btnGo", "GO");
			Assert.Contains("输入有误，请重新输入", browser.Alerts());
			browser.Post("txtGOPage", "二", "btnGo", "GO");
			Assert.Contains("输入有误，请重新输入", browser.Alerts());
			browser.Post("txtGOPage", pages.ToString(), "btnGo", "GO");
			Assert.Contains("window.location.href='Category.aspx?Page=" + pages + "&PageSize='", browser.Page);
			browser.Get("/Admin/Category.aspx?Page=2");
			Assert.Contains("<span id=\"lblCurrentPage\">11 - ", browser.Page);
			// Changing the showSum dropdown posts back and redirects with the chosen page size in
			// the query.
			browser.Post("__EVENTTARGET", "showSum", "showSum", "20");
			Assert.Contains("window.location.href='Category.aspx?PageSize=20'", browser.Page);

			browser.Get("/Admin/Category.aspx?CatID=" + parent);
			Assert.Equal(11, Regex.Matches(browser.Page, "查看子类").Count);
			// The branch view for one parent has no pager label.
			Assert.DoesNotContain("lblCurrentPage", browser.Page);
			browser.Post("__EVENTTARGET", "lee");
			Assert.Contains("window.location.href='Category.aspx?Page=1&PageSize='", browser.Page);

			browser.Get("/Admin/Category.aspx?CatID=" + parent);
			// Deletes the parent's own row; afterwards its branch page lists no child links.
			browser.Post("__EVENTTARGET", browser.RowCommand("<td>" + parent + "</td>"));
			browser.Get("/Admin/Category.aspx?CatID=" + parent);
			Assert.DoesNotContain("查看子类", browser.Page);
		}

		[Fact]
		public void CategoryAddSavesFieldsAndRefusesABadParent()
		{
			Browser browser = Browser.SignIn("admin");
			browser.Get("/Admin/CategoryAdd.aspx");
			browser.Post("txtName", "", "btnSave", "保存");
			Assert.Contains("分类名必须填写", browser.Alerts());

			// The extra pairs tick the first two product-field boxes, whose values 1 and 2 are
			// stored joined as "1|2".
			int parent = AddCategory(browser, "字段" + Guid.NewGuid().ToString("N"), 0, "cblProductFields$0", "1", "cblProductFields$1", "2");
			int child = AddCategory(browser, "字段子类", parent);
			// Points DataDirectory at the site's App_Data so CategoryDB in this process reads the
			// site's database; it has to be set before the first CategoryDB is made.
			AppDomain.CurrentDomain.SetData("DataDirectory", Path.Combine(Environment.GetEnvironmentVariable("MELTARO_SITE"), "App_Data/"));
			Assert.Equal("1|2", new CategoryDB().GetCategoryDetails(parent).CustomField);

			browser.Get("/Admin/CategoryAdd.aspx?CategoryID=" + parent);
			Assert.Contains("<span id=\"lblAction\">修改</span>", browser.Page);
			Assert.Equal(2, Regex.Matches(browser.Page, "cblProductFields_\\d\" type=\"checkbox\" name=\"[^\"]*\" checked").Count);
			// Both the category itself and its own child are refused as its parent.
			foreach (int badParent in new int[] {parent, child})
			{
				browser.Post("ddlCategory", badParent.ToString(), "btnSave", "保存");
				Assert.Contains("不能选择类别自身以及其子类别作为父级类别，请重新选择", browser.Alerts());
			}
			// Moving the category to parent 0, the top level, is accepted along with the rename.
			browser.Post("txtName", "改名", "ddlCategory", "0", "btnSave", "保存");
			Assert.Contains("修改成功", browser.Alerts());
			Assert.Equal("改名", new CategoryDB().GetCategoryDetails(parent).Name);

			browser.Get("/Admin/CategoryAdd.aspx");
			// Picking an existing category in ddlCategories posts back and copies its ticked
			// product fields onto the new form.
			browser.Post("__EVENTTARGET", "ddlCategories", "ddlCategories", parent.ToString());
			Assert.Equal(2, Regex.Matches(browser.Page, "cblProductFields_\\d\" type=\"checkbox\" name=\"[^\"]*\" checked").Count);
			browser.Post("btnCancel", "取消");
			Assert.Equal("/Admin/Category.aspx", browser.Path);
		}

		[Fact]
		public void ManagerPowerShowsSavesAndSelectsAllPowers()
		{
			Browser browser = Browser.SignIn("admin");
			browser.Get("/Admin/ManagerPower.aspx?AdminID=2");
			Assert.Contains("editor 的权限设置", browser.Page);
			// The editor (AdminID 2) starts with only the cache power.
			Assert.Equal(new string[] {"cbxCache"}, Ticked(browser));

			browser.Post("cbxMemberManage", "on", "cbxHelpCategory", "on", "btnSave", "保存");
			Assert.Contains("操作已成功", browser.Alerts());
			browser.Get("/Admin/ManagerPower.aspx?AdminID=2");
			// Ticked returns boxes in page order, not in the order they were posted.
			Assert.Equal(new string[] {"cbxMemberManage", "cbxHelpCategory", "cbxCache"}, Ticked(browser));

			browser.Post("__EVENTTARGET", "cbxSelectAll", "cbxSelectAll", "on");
			Assert.Contains("cbxCoupon", Ticked(browser));
			Assert.Contains("cbxOrderAll", Ticked(browser));
			// A null value, like the unticked box below, sends select-all unticked, which clears
			// every box.
			browser.Post("__EVENTTARGET", "cbxSelectAll", "cbxSelectAll", null);
			Assert.Empty(Ticked(browser));

			browser.Get("/Admin/ManagerPower.aspx?AdminID=1");
			// AdminID 1 is the super administrator, whose powers cannot be saved.
			browser.Post("cbxCache", null, "btnSave", "保存");
			Assert.Contains("无法修改超级管理员的权限", browser.Alerts());
			// Without an AdminID the page cannot load a manager and alerts instead.
			browser.Get("/Admin/ManagerPower.aspx");
			Assert.Contains("获取管理员信息出错，请重新操作", browser.Alerts());
		}

		[Fact]
		public void MemberListSearchesJumpsTogglesAndDeletes()
		{
			// Members 4 to 29 make a second page, and a view state larger than nginx keeps in memory.
			using (SqliteConnection conn = new SqliteConnection("Data Source=" + Path.Combine(Environment.GetEnvironmentVariable("MELTARO_SITE"), "App_Data/MeltaRo.db") + ";Journal Mode=WAL"))
			{
				conn.Open();
				// The recursive query yields IDs 4 to 29, 26 rows; with the three existing members
				// this makes the total of 29 asserted below.
				new SqliteCommand("WITH RECURSIVE n(id) AS (SELECT 4 UNION ALL SELECT id + 1 FROM n WHERE id < 29) INSERT INTO Member (MemberID, Name, Password, Email) SELECT id, 'member' || id, '', 'member' || id || '@example.com' FROM n", conn).ExecuteNonQuery();
			}
			Browser browser = Browser.SignIn("admin");
			browser.Get("/Admin/Member.aspx");
			Assert.Contains("<td>editor</td><td>editor@example.com</td><td>普通会员</td>", browser.Page);
			Assert.Contains("会员总数：<font color=blue>29</font>", browser.Page);
			// Targets the pager link whose text is 2.
			browser.Post("__EVENTTARGET", browser.RowCommand(">2</a>"));
			Assert.Contains("当前页：<font color=red>2</font>", browser.Page);
			Assert.Contains("<td>member29</td>", browser.Page);

			// Searching by email within group 1 narrows the list to the single buyer.
			browser.Post("txtKeyword", "buyer@", "ddlSearch", "Email", "ddlGroup", "1", "btnSearch", "搜索");
			Assert.Contains("会员总数：<font color=blue>1</font>", browser.Page);
			Assert.Contains("<td>buyer</td>", browser.Page);
			// The keyword is cleared so the jump works on the full list; a non-numeric page is
			// refused.
			browser.Post("txtKeyword", "", "txtPage", "一", "btnJump", "GO");
			Assert.Contains("请检查是否输入有误", browser.Alerts());
			browser.Post("txtKeyword", "", "txtPage", "1", "btnJump", "GO");
			Assert.Contains("会员总数：<font color=blue>29</font>", browser.Page);

			// Toggling member 2 twice turns the editor disabled and then normal again.
			browser.Post("__EVENTTARGET", "ChangeMemberStatus", "funcID", "2");
			Assert.Matches("<td>editor</td>.*禁用", browser.Page);
			browser.Post("__EVENTTARGET", "ChangeMemberStatus", "funcID", "2");
			Assert.Matches("<td>editor</td>.*正常", browser.Page);
			browser.Post("__EVENTTARGET", "ChangeMemberStatus", "funcID", "1");
			Assert.Contains("超级管理员不可以禁用", browser.Alerts());

			browser.Post("__EVENTTARGET", browser.RowCommand("<td>admin</td>"));
			Assert.Contains("超级管理员不可以删除", browser.Alerts());
			browser.Post("btnDelete", "删除所选会员");
			Assert.Contains("请选择会员再进行删除操作", browser.Alerts());
			// ctl02 and ctl04 are the first and third grid rows, holding admin and buyer; admin
			// stays normal while buyer is marked deleted.
			browser.Post("dgList$ctl02$deleteCheckbox", "on", "dgList$ctl04$deleteCheckbox", "on", "btnDelete", "删除所选会员");
			Assert.Matches("<td>admin</td>.*正常", browser.Page);
			Assert.Matches("<td>buyer</td>.*已删除", browser.Page);
		}

		[Fact]
		public void PagesRefuseMembersWithoutTheirPower()
		{
			Browser buyer = Browser.SignIn("buyer");
			foreach (string page in new string[] {"CacheViewer.aspx", "Category.aspx", "CategoryAdd.aspx", "ManagerPower.aspx?AdminID=2", "Member.aspx"})
			{
				buyer.Get("/Admin/" + page);
				Assert.Contains(Refused, buyer.Alerts());
				Assert.Contains("window.location.href='Main.aspx'", buyer.Page);
				// A refused page carries only the alert and redirect script, with no form.
				Assert.DoesNotContain("<form", buyer.Page);
			}

			Browser editor = Browser.SignIn("editor");
			editor.Get("/Admin/CacheViewer.aspx");
			// The editor holds the cache power, so CacheViewer loads without an alert.
			Assert.Empty(editor.Alerts());
			editor.Get("/Admin/Category.aspx");
			Assert.Contains(Refused, editor.Alerts());
		}

		[Fact]
		public void RewrittenCategoryPathOpensTheBranch()
		{
			Browser browser = Browser.SignIn("admin");
			string name = "改写" + Guid.NewGuid().ToString("N");
			int categoryID = AddCategory(browser, name, 0);

			// The rewritten path Category-N.aspx opens that category's branch; a non-numeric N
			// gives 404.
			browser.Get("/Admin/Category-" + categoryID + ".aspx");
			Assert.Equal(200, browser.Status);
			Assert.Contains(name, browser.Page);
			Assert.Contains("返回类别列表", browser.Page);
			browser.Get("/Admin/Category-x.aspx");
			Assert.Equal(404, browser.Status);
		}

		/// <summary>
		/// Adds a category through CategoryAdd and reads its ID from the parent list.
		/// </summary>
		private static int AddCategory(Browser browser, string name, int parentID, params string[] fields)
		{
			browser.Get("/Admin/CategoryAdd.aspx");
			// Extra fields are appended after the name, parent and save button, so they post in
			// the same form.
			browser.Post(new string[] {"txtName", name, "ddlCategory", parentID.ToString(), "btnSave", "保存"}.Concat(fields).ToArray());
			Assert.Contains("添加成功", browser.Alerts());
			// The new category is found as an option in the parent dropdown, indented with
			// full-width spaces before the branch mark; the first matching name supplies the ID.
			return int.Parse(Regex.Match(browser.Page, "<option value=\"(\\d+)\">[　]*├" + name + "</option>").Groups[1].Value);
		}

		private static string[] Ticked(Browser browser)
		{
			// Matches only checked boxes whose IDs start with cbx, and the negative lookahead
			// leaves out the select-all box.
			MatchCollection ticked = Regex.Matches(browser.Page, "id=\"(cbx(?!SelectAll)\\w+)\" type=\"checkbox\" name=\"[^\"]*\" checked");
			string[] ids = new string[ticked.Count];
			for (int i = 0; i < ticked.Count; i++)
				ids[i] = ticked[i].Groups[1].Value;
			return ids;
		}
	}
}
