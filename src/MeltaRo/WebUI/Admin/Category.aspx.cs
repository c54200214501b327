/*
 * Shows product categories in a paged grid, with a page-size drop-down, a go-to-page box and a
 * delete command on each row. Page_Load loads config and U-key values, rejects admins without
 * "ProductCategory" in their Power string, and binds the list only on the first request.
 * BindCategoryList reads PageSize, Page and CatID from the query string. With CatID present it
 * shows one category's sorted list and hides the paging panel; otherwise it fetches a single page
 * plus the total count and builds the range label, numbered links and Prev/Next links. The
 * navigation handlers write WebUtils.Redirect output to new query strings, so the next request
 * rebinds from those parameters.
 */
namespace MeltaRo.WebUI.Admin
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Web.SessionState;
    using System.Web.Security;

    using MeltaRo.Utility;

	/// <summary>
	///		Category 的摘要说明。
	/// </summary>
	public class Category : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dgCategoryList;
		protected System.Web.UI.WebControls.HyperLink hplPrev;
		protected System.Web.UI.WebControls.HyperLink hplNext;
		protected System.Web.UI.WebControls.Label lbPage;
		protected System.Web.UI.WebControls.Label lblTotalPage;
		protected System.Web.UI.WebControls.Label lblCurrentPage;
		protected System.Web.UI.WebControls.TextBox txtGOPage;
		protected System.Web.UI.WebControls.Button btnGo;
		protected System.Web.UI.WebControls.Panel li;
		protected System.Web.UI.WebControls.LinkButton lee;
		protected System.Web.UI.WebControls.DropDownList showSum;

		public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();
		public string strChallenge; //发送给U盾的随机数
		public bool uKeyEnabled;
		public string strUKeyCode; //U盾管理代码

		private void Page_Load(object sender, System.EventArgs e)
		{
			MeltaRo.Utility.ConfigDB shopConfig = new ConfigDB();
			this.config = shopConfig.GetSystemConfig();

			strChallenge = WebUtils.GetUKeyChallengeString();
			uKeyEnabled = config.uKeyEnabled;
			strUKeyCode = config.UKeyCode;

			AdminDB adminDB = new AdminDB();
            if (adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("ProductCategory") < 0)
            {
                Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
                Response.Write(WebUtils.Redirect("Main.aspx"));
                Response.End();
            }
            if (!IsPostBack) BindCategoryList();
		
		}

		private void BindCategoryList()
		{
			// Defaults apply when the key is missing or empty; a non-numeric value makes int.Parse
			// throw.
			int pageSize = 10;
			int pageIndex=1;
			int categoryID = -1;
			CategoryDB categoryDB = new CategoryDB();
			DataTable categorys = new DataTable();
			if ((Request.QueryString["PageSize"] != "") && (Request.QueryString["PageSize"] != null)) pageSize = int.Parse(Request.QueryString["PageSize"].Trim());
			// Selects the current size in showSum so the drop-down matches the list on first load.
			showSum.SelectedValue = pageSize.ToString();
			if ((Request.QueryString["Page"] != "") && (Request.QueryString["Page"] != null)) pageIndex = int.Parse(Request.QueryString["Page"].Trim());
			
			int count,totalPage;
			string currPage;
			string pagelink;
			int i;
			if ((Request.QueryString["CatID"] != "") && (Request.QueryString["CatID"] != null))
			{
				lee.Visible=true;
				categoryID = int.Parse(Request.QueryString["CatID"].Trim());
				// CatID mode: the whole result is bound without paging, the paging panel li is
				// hidden and the lee link back to the paged list is shown.
				categorys = categoryDB.GetSortCategories(categoryID, true,false,false,false,false);
				li.Visible=false;

			}
			else
			{
				lee.Visible=false;
				count=0;
				// count is filled by reference with the total number of categories, which the
				// paging math below depends on.
				categorys = categoryDB.GetSortCategories(0, pageIndex, pageSize,ref count);
			
				totalPage=GetTotalPage(count,pageSize);
				if(categorys.Rows.Count!=0)
				{
					lblTotalPage.Text="<b>"+totalPage+"</b>"+GetResourceString("Page")+"<b>"+count+"</b>个类别";
			
					currPage="0 - 0";
					if(categorys.Rows.Count!=0)
					{
						// Range label example: with pageSize 10 and count 25, page 2 gives 20 <
						// 25, so "11 - 20"; page 3 gives 30 ≥ 25, so "21 - 25".
						if((pageIndex*pageSize)<count)
							currPage=((pageIndex-1)*pageSize+1).ToString()+" - "+(pageIndex*pageSize).ToString();
						else
							currPage=((pageIndex-1)*pageSize+1).ToString()+" - "+count;
					}
					lblCurrentPage.Text=currPage;
				
					pagelink="";
					// The current page is bold and not linked. From page 5 on, links cover pages
					// pageIndex-4 to pageIndex+5 (page 7 shows 3 to 12); before that, links cover
					// the first 10 pages. Links copy the raw PageSize parameter, which is empty
					// when absent.
					for(i=0;i<totalPage;i++)
						if(i+1==pageIndex)
							pagelink=pagelink+"<b>"+(i+1).ToString()+"</b>  ";
						else
						{
							if(pageIndex>=5)
							{
								if(i>pageIndex-6 && i<pageIndex+5)
									pagelink = pagelink+"<a href='Category.aspx?Page="+(i+1).ToString()+"&PageSize="+Request.QueryString["PageSize"]+"'>"+(i+1).ToString()+"</a>  ";
							}
							else
							{
								if(i<10)
									pagelink = pagelink+"<a href='Category.aspx?Page="+(i+1).ToString()+"&PageSize="+Request.QueryString["PageSize"]+"'>"+(i+1).ToString()+"</a>  ";
							}
						}

					lbPage.Text=pagelink;
			
					// A middle page gets both links, page 1 gets only Next (when there is more
					// than one page), and the last page gets only Prev; a single page gets
					// neither.
					if(pageIndex!=1 && pageIndex!=totalPage)
					{
						hplPrev.NavigateUrl="Category.aspx?Page="+System.Convert.ToString(pageIndex-1)+"&PageSize="+Request.QueryString["PageSize"];
						hplNext.NavigateUrl="Category.aspx?Page="+System.Convert.ToString(pageIndex+1)+"&PageSize="+Request.QueryString["PageSize"];
					}
					else
					{
						if(pageIndex==1)
						{ 
							if (pageIndex!=totalPage) hplNext.NavigateUrl="Category.aspx?Page="+System.Convert.ToString(pageIndex+1)+"&PageSize="+Request.QueryString["PageSize"];
						}
						else
						{
							hplPrev.NavigateUrl="Category.aspx?Page="+System.Convert.ToString(pageIndex-1)+"&PageSize="+Request.QueryString["PageSize"];
						}
					}
				}
				else
				{
					// Labels shown when the requested page returns no rows.
					lblCurrentPage.Text="0 - 0";
					lblTotalPage.Text="0页";
					lbPage.Text="<b>1</b> ";
				}

			}
			dgCategoryList.DataSource = categorys.DefaultView;
			dgCategoryList.DataBind();	

			// 处理鼠标事件
			for (i=0;i<dgCategoryList.Items.Count;i++)
			{
				// Hover colours are attached after DataBind because the grid items exist only
				// after binding.
				dgCategoryList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgCategoryList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
			categorys.Clear();
		}

		/// <summary>
		/// Both sort and parentID must be numeric strings; int.Parse throws otherwise.
		/// </summary>
		public string GetVisibility(string sort,string parentID,string type)
		{
            MeltaRo.Utility.CategoryDB categoryDB = new CategoryDB();
            return categoryDB.GetCatArrayVisibility(int.Parse(sort), int.Parse(parentID), type);
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
		    base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
            this.dgCategoryList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCategoryList_DeleteCommand);
            this.btnGo.Click += new System.EventHandler(this.btnGo_Click);
            this.lee.Click += new System.EventHandler(this.lee_Click);
            this.showSum.SelectedIndexChanged += new System.EventHandler(this.showSum_SelectedIndexChanged);
            this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		
		/// <summary>
		/// The parent is read before the delete because the category's details are not available
		/// once it is gone. The parent's tree is then reset and the list rebound with the current
		/// query string.
		/// </summary>
		private void dgCategoryList_DeleteCommand(object source, DataGridCommandEventArgs e)
		{
			int deleteCategoryID = int.Parse(dgCategoryList.DataKeys[e.Item.ItemIndex].ToString());
			MeltaRo.Utility.CategoryDB categoryDB=new MeltaRo.Utility.CategoryDB();
			MeltaRo.Utility.CategoryDetails categoryDetails = categoryDB.GetCategoryDetails(deleteCategoryID);

            int parentID = categoryDetails.ParentID;

			categoryDB.DeleteCategory(deleteCategoryID);
			categoryDB.ResetAllCategory(parentID);

			BindCategoryList();
		}

		/// <summary>
		/// Ceiling division: count 25 with size 10 gives 3, count 20 gives 2, and count 0 gives 0.
		/// A pageSize of 0 throws a division by zero.
		/// </summary>
		private int GetTotalPage(int count,int pageSize)
		{
			int totalPage;
			int m, n;
			n = count;
			m = n % pageSize;
			if (m == 0) totalPage = n/pageSize;
			else totalPage = n/pageSize + 1;
			return totalPage;
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		/// <summary>
		/// Returns from CatID mode to the paged list, keeping Page and PageSize and dropping CatID.
		/// </summary>
		private void lee_Click(object sender, System.EventArgs e)
		{
			int pageIndex = 1;
			if ((Request.QueryString["Page"] != "") && (Request.QueryString["Page"] != null)) pageIndex = int.Parse(Request.QueryString["Page"].Trim());
			Response.Write(WebUtils.Redirect("Category.aspx?Page="+pageIndex+"&PageSize="+Request.QueryString["PageSize"]));
		}

		/// <summary>
		/// Changing the size drops the Page parameter, so the list restarts at page 1.
		/// </summary>
		private void showSum_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int intPageSize = int.Parse(showSum.SelectedItem.Value);
			Response.Write(WebUtils.Redirect("Category.aspx?PageSize="+intPageSize));

		}

		/// <summary>
		/// Recounts categories (using CatID, or 0 when absent) to reject a target page above the
		/// total. Any parse failure, including in the text box, lands in the catch and redirects to
		/// the unparameterised list.
		/// </summary>
		private void btnGo_Click(object sender, System.EventArgs e)
		{
			try
			{
				int intPageSize=10;
				int intCatId=0;
				if ((Request.QueryString["PageSize"] != "") && (Request.QueryString["PageSize"] != null)) intPageSize = int.Parse(Request.QueryString["PageSize"].Trim());
				if ((Request.QueryString["CatID"] != "") && (Request.QueryString["CatID"] != null)) intCatId = int.Parse(Request.QueryString["CatID"].Trim());
				MeltaRo.Utility.CategoryDB categoryDB = new CategoryDB();
				int count = 0;
				categoryDB.GetSortCategories(intCatId, 1, intPageSize, ref count);
				if (int.Parse(txtGOPage.Text.Trim())>GetTotalPage(count,intPageSize))
				{
					Response.Write(WebUtils.ShowMsg(GetResourceString("InputError")));
					Response.Write(WebUtils.Redirect("Category.aspx?PageSize="+Request.QueryString["PageSize"]));
				}
				else
				{
					Response.Write(WebUtils.Redirect("Category.aspx?Page="+txtGOPage.Text.Trim()+"&PageSize="+Request.QueryString["PageSize"]));
				}
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg(GetResourceString("InputError")));
				Response.Write(WebUtils.Redirect("Category.aspx"));
			}
		}
	}
}
