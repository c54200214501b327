/*
 * Lists the application cache entries in a grid, lets an administrator remove one entry or clear
 * them all, and stamps a marker file whenever everything is cleared. Page_Load loads the system
 * config and U-key values, rejects admins whose Power string lacks "Cache", and binds the grid
 * only on the first request. BindGrid walks the cache, skips keys filtered out by IncludeInList
 * and the "Licenses" key, and wraps each remaining entry in a CachedItem. Every update button runs
 * RemoveAllCaches, which removes the filtered entries, rewrites allpages.txt under the CachePath
 * setting and rebinds the grid.
 */
using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Web.UI.WebControls;


namespace MeltaRo.WebUI.Admin
{
	public class CacheViewer : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal litCount;
		protected System.Web.UI.WebControls.LinkButton lbRemoveAll;
		protected System.Web.UI.WebControls.DataGrid dgCachedItems;
		protected System.Web.UI.WebControls.LinkButton lbtUpdate;
		protected System.Web.UI.WebControls.LinkButton lbtUpdateList;
		protected System.Web.UI.WebControls.LinkButton lbtUpdateNews;
		protected System.Web.UI.WebControls.LinkButton lbtUpdatePrice;
		protected System.Web.UI.WebControls.LinkButton lbtUpdateSearch;
		protected System.Web.UI.WebControls.HyperLink hlRefresh;

		public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();
		/// <summary>
		/// Row object for the grid. Count is read-only text and is "0" for entries built with the
		/// two-argument constructor, which BindGrid uses for any value that is not an IList.
		/// </summary>
		public class CachedItem
		{
			public CachedItem() {}
			public CachedItem(string key, string type, int count)
			{
				CacheKey = key;
				CacheType = type;
				_count = count.ToString();
			}
			public CachedItem(string key, string type) : this(key, type, 0) {}

			private string _cacheKey;
			public string CacheKey
			{
				get {return _cacheKey;}
				set {_cacheKey = value;}
			}

			private string _cacheType;
			public string CacheType
			{
				get {return _cacheType;}
				set {_cacheType = value;}
			}

			private string _count;
			public string Count
			{
				get {return _count;}
			}
		}
		public string strChallenge; //发送给U盾的随机数
		public bool uKeyEnabled;
		public string strUKeyCode; //U盾管理代码

		private void Page_Load(object sender, System.EventArgs e)
		{
			MeltaRo.Utility.ConfigDB shopConfig = new MeltaRo.Utility.ConfigDB();
			this.config = shopConfig.GetSystemConfig();

			strChallenge = WebUtils.GetUKeyChallengeString();
			uKeyEnabled = config.uKeyEnabled;
			strUKeyCode = config.UKeyCode;

            MeltaRo.Utility.AdminDB adminDB = new MeltaRo.Utility.AdminDB();
            // The permission test is a substring search, so any Power text containing "Cache"
            // passes. Response.End stops the request, so BindGrid is never reached for a rejected
            // admin.
            if (adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Cache") < 0)
            {
                Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
                Response.Write(WebUtils.Redirect("Main.aspx"));
                Response.End();
            }
			if (!Page.IsPostBack)
			{
				// The refresh link keeps the full raw URL, including the query string, so clicking
				// it reloads the same view with a GET.
				hlRefresh.NavigateUrl = Request.RawUrl;
				BindGrid();
			}
			
		}

		private void BindGrid()
		{
			ArrayList list = new ArrayList();
			IDictionaryEnumerator cacheItems = Cache.GetEnumerator();
			while (cacheItems.MoveNext())
			{
				// An exception while reading one entry is swallowed, so the remaining entries are
				// still listed.
				try
				{
					if (IncludeInList(cacheItems.Key.ToString()))
					{
						IList ilist = cacheItems.Value as IList;
						// "Licenses" passes IncludeInList but is still hidden here. The else
						// belongs to the inner null test, so non-list values get a count of 0.
						if (cacheItems.Key.ToString() != "Licenses")
							if (ilist != null) 
								list.Add(new CachedItem(cacheItems.Key.ToString(), cacheItems.Value.GetType().ToString(), ilist.Count));
							else
								list.Add(new CachedItem(cacheItems.Key.ToString(), cacheItems.Value.GetType().ToString()));
					}
				}
				catch {}
			}

			// Shows the number of listed rows, not the total number of items in the cache.
			litCount.Text = list.Count.ToString();
			dgCachedItems.DataSource = list;
			dgCachedItems.DataBind();
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
            this.lbRemoveAll.Click += new System.EventHandler(this.lbRemoveAll_Click);
            this.dgCachedItems.ItemCreated += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgCachedItems_ItemCreated);
            this.dgCachedItems.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCachedItems_ItemCommand);
            this.lbtUpdate.Click += new System.EventHandler(this.lbtUpdate_Click);
            this.lbtUpdateList.Click += new System.EventHandler(this.lbtUpdateList_Click);
            this.lbtUpdateNews.Click += new System.EventHandler(this.lbtUpdateNews_Click);
            this.lbtUpdatePrice.Click += new System.EventHandler(this.lbtUpdatePrice_Click);
            this.lbtUpdateSearch.Click += new System.EventHandler(this.lbtUpdateSearch_Click);
            this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		
		/// <summary>
		/// Handles any command raised from a row. The key comes from the row's CacheItemName
		/// literal; if that control is missing nothing is removed, but the grid is still rebound.
		/// </summary>
		private void dgCachedItems_ItemCommand(object source, DataGridCommandEventArgs e)
		{
			Literal lit = (Literal)e.Item.FindControl("CacheItemName");
			if (lit != null)
				Cache.Remove(lit.Text);
			BindGrid();
		}

		private void dgCachedItems_ItemCreated(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			// Numbers only data rows. ItemIndex starts at zero, so the first row shows 1; header
			// and footer rows are skipped because they have no Counter literal.
			if (e.Item.ItemType == ListItemType.Item ||
				e.Item.ItemType == ListItemType.AlternatingItem)
				 ((Literal) e.Item.FindControl("Counter")).Text = (e.Item.ItemIndex + 1).ToString();
		}

		/// <summary>
		/// Case-insensitive prefix test: keys starting with "ISAPIWo" or "System" (for example
		/// "system.x") are neither listed nor removed by RemoveAllCaches.
		/// </summary>
		private bool IncludeInList(string text)
		{
			if (string.Compare(text, 0, "ISAPIWo", 0, 7, true) == 0) return false;
			if (string.Compare(text, 0, "System", 0, 6, true) == 0) return false;
			return true;
		}

		public void lbRemoveAll_Click(object sender, System.EventArgs e)
		{
			RemoveAllCaches();
		}

		private void RemoveAllCaches()
		{
			IDictionaryEnumerator cacheItems = Cache.GetEnumerator();
			while (cacheItems.MoveNext())
			{
				try
				{
					if (IncludeInList(cacheItems.Key.ToString())) Cache.Remove(cacheItems.Key.ToString());
				}
				catch{}
			}
			try
			{
				// The setting is concatenated directly, so CachePath must end with a path
				// separator.
				string cachePath = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
				FileStream fs = new FileStream(cachePath, FileMode.OpenOrCreate, FileAccess.Write);
				BinaryWriter bw = new BinaryWriter(fs);
				// BinaryWriter.Write(string) writes a length-prefixed string, so any reader of
				// this file has to use BinaryReader.ReadString.
				bw.Write(System.DateTime.Now.ToString());
				bw.Close();
				fs.Close();
			}
			catch {}
			
			BindGrid();
		}
		/// <summary>
		/// Each update button performs the same full cache clear; only the page name in the
		/// confirmation message differs.
		/// </summary>
		private void lbtUpdate_Click(object sender, System.EventArgs e)
		{
			RemoveAllCaches();
			Response.Write("<div align=center>成功更新Default.aspx</div>");
		}
		private void lbtUpdateList_Click(object sender, System.EventArgs e)
		{
			RemoveAllCaches();
			Response.Write("<div align=center>成功更新List.aspx</div>");
		}

		private void lbtUpdateNews_Click(object sender, System.EventArgs e)
		{
			RemoveAllCaches();
			Response.Write("<div align=center>成功更新NewsIndex.aspx</div>");
		}

		private void lbtUpdatePrice_Click(object sender, System.EventArgs e)
		{
			RemoveAllCaches();
			Response.Write("<div align=center>成功更新Price.aspx</div>");
		}
		private void lbtUpdateSearch_Click(object sender, System.EventArgs e)
		{
			RemoveAllCaches();
			Response.Write("<div align=center>成功更新Search.aspx</div>");
		}
	}
}
