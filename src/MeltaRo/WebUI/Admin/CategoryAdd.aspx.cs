/*
 * Creates a product category, or edits the one whose ID is in the CategoryID query parameter.
 * Page_Load checks for "ProductCategory" in the admin's Power string and configures the three
 * rich-text editors on every request. On the first request it fills the form from the stored
 * category in edit mode, or from system defaults in add mode, then fills both parent drop-downs
 * and the product-field checklist. btnSave_Click joins the checked field IDs with '|' and calls
 * AddCategory or UpdateCategory, resetting the category tree after an add or after a parent
 * change. When config.html is non-empty it also regenerates the home page and clears the cache.
 * ddlCategories only copies another category's field selection into the checklist.
 */
using System;
using System.Configuration;
using System.Collections;
using MeltaRo.Utility;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	///		CategoryAdd 的摘要说明。
	/// </summary>
	public class CategoryAdd : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.TextBox txtName;
        protected System.Web.UI.WebControls.TextBox txtImgMouseout;
        protected System.Web.UI.WebControls.TextBox txtImgMouseover;
        protected System.Web.UI.WebControls.DropDownList ynInBar;
        protected System.Web.UI.WebControls.DropDownList ynInNav;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected FreeTextBoxControls.FreeTextBox ftbAD;
        protected System.Web.UI.WebControls.Button btnSave;
        protected FreeTextBoxControls.FreeTextBox ftbLogo;
        protected FreeTextBoxControls.FreeTextBox ftbTopAD;
        protected System.Web.UI.WebControls.TextBox txtProductPageSize;
        protected System.Web.UI.WebControls.DropDownList ddlCategories;
        protected System.Web.UI.WebControls.DropDownList ddlCategory;
        protected System.Web.UI.WebControls.CheckBoxList cblProductFields;
        protected System.Web.UI.WebControls.Label lblAction;

        public ConfigDetails config = new ConfigDetails();
        /// <summary>
        /// Filled only on the first edit request, where BindParentCategory reads its ParentID to
        /// preselect the parent; on postbacks it is an empty object until btnSave_Click reloads it.
        /// </summary>
        private CategoryDetails category = new CategoryDetails();

        public class CachedItem
        {
            public CachedItem() { }
            public CachedItem(string key, string type, int count)
            {
                CacheKey = key;
                CacheType = type;
                _count = count.ToString();
            }
            public CachedItem(string key, string type) : this(key, type, 0) { }

            private string _cacheKey;
            public string CacheKey
            {
                get { return _cacheKey; }
                set { _cacheKey = value; }
            }

            private string _cacheType;
            public string CacheType
            {
                get { return _cacheType; }
                set { _cacheType = value; }
            }

            private string _count;
            public string Count
            {
                get { return _count; }
            }
        }

        public string strChallenge; //发送给U盾的随机数
        public bool uKeyEnabled;
        public string strUKeyCode; //U盾管理代码


        #region 页面加载
        private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigDB shopConfig = new ConfigDB();
			this.config = shopConfig.GetSystemConfig();
			
			strChallenge = WebUtils.GetUKeyChallengeString();
			uKeyEnabled = config.uKeyEnabled;
			strUKeyCode = config.UKeyCode;

            MeltaRo.Utility.AdminDB adminDB = new MeltaRo.Utility.AdminDB();
            if (adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("ProductCategory") < 0)
            {
                Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
                Response.Write(WebUtils.Redirect("Main.aspx"));
                Response.End();
            }
			// Toolbars and gallery paths are set on every request, not only the first. The gallery
			// path is a plain concatenation of VirtualDir, config.Path and "upload/uploadfiles".
			ftbAD.ToolbarLayout = "FontForeColorsMenu,fontsizesmenu;bold,italic,underline,RemoveFormat;CreateLink,Unlink,insertimagefromgallery,InsertFlash,InsertTable";
			ftbAD.ImageGalleryPath = System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"] + config.Path + "upload/uploadfiles";

			ftbLogo.ToolbarLayout = "FontForeColorsMenu,fontsizesmenu;bold,italic,underline,RemoveFormat;CreateLink,Unlink,insertimagefromgallery,InsertFlash,InsertTable";
			ftbLogo.ImageGalleryPath = System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"] + config.Path + "upload/uploadfiles";

			ftbTopAD.ToolbarLayout = "FontForeColorsMenu,fontsizesmenu;bold,italic,underline,RemoveFormat;CreateLink,Unlink,insertimagefromgallery,InsertFlash,InsertTable";
			ftbTopAD.ImageGalleryPath = System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"] + config.Path + "upload/uploadfiles";
			
			//execute only once
			if (!Page.IsPostBack)
			{
				//Edit Category
				if (Request.QueryString["CategoryID"] != null)
				{
					lblAction.Text = "修改";
					CategoryDB categoryDB = new CategoryDB();
					category = categoryDB.GetCategoryDetails(int.Parse(Request.QueryString["CategoryID"].Trim()));				
					
					txtName.Text = category.Name;
					txtProductPageSize.Text = category.ProductPageSize.ToString();

                    // Index 0 stands for true and index 1 for false. Saving treats SelectedValue
                    // "1" as true, so the first item of each drop-down must carry the value "1".
                    ynInBar.SelectedIndex = category.InBar ? 0 : 1;
                    ynInNav.SelectedIndex = category.InNav ? 0 : 1;

                    ftbLogo.Text = category.Logo;
					ftbAD.Text = category.ProductAd;
                    ftbTopAD.Text = category.HeadAd;
                }
                else
				{
					// Add-mode defaults: not in the bar, shown in the nav, with the logo, head ad
					// and page size taken from the site config.
					ynInBar.SelectedIndex = 1;
					ynInNav.SelectedIndex = 0;
					ftbLogo.Text = config.SiteLogo;
					ftbTopAD.Text = config.DefaultHeadAD;
					txtProductPageSize.Text = config.ProductPageSize.ToString();
				}

				// Runs after category is loaded so the stored parent can be preselected.
				BindParentCategory();
				BindProductFields();
			}
		}
        #endregion

        #region 绑定产品字段
        /// <summary>
        /// Each item's value is ProductFieldID; its text gets a suffix when IsChoice is "1". The
        /// reader is closed before SelectProductFields runs its own query.
        /// </summary>
        private void BindProductFields(){
			ProductFieldDB productFieldDB = new ProductFieldDB();
			System.Data.OleDb.OleDbDataReader productFields = productFieldDB.GetProductFields();
			while(productFields.Read())
			{
				cblProductFields.Items.Add(new ListItem(productFields["FieldName"].ToString() + ((productFields["IsChoice"].ToString()=="1")?"(用户可选)":""),productFields["ProductFieldID"].ToString()));
			}
			productFields.Close();

			if(Request.QueryString["CategoryID"]!=null)
				SelectProductFields(int.Parse(Request.QueryString["CategoryID"]));
		}
        #endregion

        #region 选择产品字段
        /// <summary>
        /// Unchecks every item, then checks those whose value appears in the category's
        /// '|'-separated CustomField; for example "3|7" checks fields 3 and 7. A catID of 0 (the
        /// "-无-" choice) leaves everything unchecked.
        /// </summary>
        private void SelectProductFields(int catID){
			foreach(ListItem item in cblProductFields.Items)
			{
				item.Selected = false;
			}
			
			if(catID!=0)
			{
                MeltaRo.Utility.CategoryDB categoryDB = new CategoryDB();
				string strCustomFields = categoryDB.GetCategoryDetails(catID).CustomField;
				char[] delimiters = new char[] {'|'};
				string[] customFields = strCustomFields.Split(delimiters);
				
				foreach(string field in customFields)
				{
					foreach(ListItem item in cblProductFields.Items)
						if(item.Value == field) item.Selected = true;
				}
			}
		}
        #endregion

        #region 绑定父类别
        private void BindParentCategory()
		{
			// Cleared first because this method runs again after each add, and the lists would
			// otherwise collect duplicate items.
			ddlCategory.Items.Clear();
			ddlCategories.Items.Clear();
			CategoryDB categoryDB = new CategoryDB();
			System.Data.DataTable categories = categoryDB.GetSortCategories(true,false,false, false, false);
			ListItem li = new ListItem("作为一级分类","0");
			ddlCategory.Items.Add(li);

			ListItem li1 = new ListItem("-无-","0");
			ddlCategories.Items.Add(li1);

			for(int i=0;i<categories.Rows.Count;i++)
			{
				string indent="";
				// Each Depth level adds one full-width space before "├", so the drop-downs show
				// the tree shape, provided the rows come back in tree order.
				for(int j=0;j<(int)(categories.Rows[i]["Depth"]);j++)
					indent=indent+"　";
			
				ListItem li2 = new ListItem(indent+"├"+categories.Rows[i]["Name"].ToString(),categories.Rows[i]["CategoryID"].ToString());
				ddlCategory.Items.Add(li2);
				// The same ListItem instance goes into both lists, so marking it Selected below
				// selects it in ddlCategory and ddlCategories alike.
				ddlCategories.Items.Add(li2);

				// A top-level category (ParentID 0) matches no row, so the first item, with value
				// 0, stays selected.
				if (Request.QueryString["CategoryID"] != null)
					if (categories.Rows[i]["CategoryID"].ToString()==category.ParentID.ToString()) li2.Selected = true;
			}

			categories.Clear();
		}
        #endregion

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
            this.ddlCategories.SelectedIndexChanged += new System.EventHandler(this.ddlCategories_SelectedIndexChanged);
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

        #region 保存类别
        private void btnSave_Click(object sender, System.EventArgs e)
		{
			if (txtName.Text=="")
			{
				Response.Write(WebUtils.ShowMsg("分类名必须填写"));
				return;
			}
			
			// For checked fields 3 and 7 the loop builds "3|7|", and the trailing pipe is removed
			// to give "3|7"; with nothing checked the value stays "".
			string customField = "";
			foreach(ListItem item in cblProductFields.Items)
			{
				if(item.Selected)
					customField = customField + item.Value + "|";
			}
			if(customField.Length>0)
				customField = customField.Remove(customField.Length-1,1);
			
			//add category
			if (Request.QueryString["CategoryID"] == null) 
			{
				CategoryDB categoryDB = new CategoryDB();
				// A non-numeric page size makes int.Parse throw before anything is saved.
				int id = categoryDB.AddCategory(
					txtName.Text.Trim(),
					customField,
					int.Parse(ddlCategory.SelectedValue.Trim()),
					true, 
					0, 
					int.Parse(txtProductPageSize.Text.Trim()), 
					(ynInBar.SelectedValue.Trim()=="1")?true:false,
					(ynInNav.SelectedValue.Trim()=="1")?true:false,
					"",
					ftbLogo.Text.Trim(), 
					ftbAD.Text.Trim(), 
					ftbTopAD.Text.Trim(),DateTime.Now,0);
                // After an add the tree is reset for the new id and the parent lists are rebound
                // so the new category appears; the form stays open for another entry.
                categoryDB.ResetAllCategory(id);
                BindParentCategory();
                Response.Write(WebUtils.ShowMsg("添加成功"));
			}
			
			//edit category
			else
			{
				int categoryID = int.Parse(Request.QueryString["CategoryID"].Trim());
				string parentID=ddlCategory.SelectedValue.Trim();

				// 循环判断父级ID是否是类别子集
				CategoryDB categoryDB = new CategoryDB();
                CategoryDetails categoryDetails = categoryDB.GetCategoryDetails(categoryID);
                string childIDs = categoryDetails.ChildIDs;
				// Each comma-separated entry of ChildIDs is trimmed and compared with the chosen
				// parent ID; a match stops the save before anything is written.
				string[] childIDList=childIDs.Split(',');
				foreach (string childID in childIDList)
				{
					if (childID.Trim()==parentID)
					{
						Response.Write(WebUtils.ShowMsg("不能选择类别自身以及其子类别作为父级类别，请重新选择"));
						return;
					}
				}

				// Reloaded here to capture the stored parent before UpdateCategory changes it.
				category = categoryDB.GetCategoryDetails(int.Parse(Request.QueryString["CategoryID"].Trim()));			
				
				int oldParentID = category.ParentID;
				categoryDB.UpdateCategory(categoryID,
					txtName.Text.Trim(),
					customField,
					int.Parse(parentID),true,
					"", 
					"", 
					int.Parse(txtProductPageSize.Text.Trim()),
					0,0,0,0,false, (ynInBar.SelectedValue.Trim()=="1")?true:false,
					(ynInNav.SelectedValue.Trim()=="1")?true:false,
					"",
					ftbLogo.Text.Trim(), 
					ftbAD.Text.Trim(),
					ftbTopAD.Text.Trim(),DateTime.Now,0);
				// The tree is reset only when the parent actually changed.
				if (oldParentID!=int.Parse(parentID)) categoryDB.ResetAllCategory(categoryID);

				Response.Write(WebUtils.ShowMsg("修改成功"));
				// Edits go back to the list page, unlike adds, which stay on this form.
				Response.Write(WebUtils.Redirect("Category.aspx"));
			}

			// Runs after both the add and the edit path. The home page URL is built from the
			// request's server name and the ShopFolder setting, and the cache is cleared after the
			// HTML is generated.
			if (config.html != "")
			{
				string url="http://"+Request.ServerVariables["server_name"] + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"];
				WebUtils.CreateHtml(url+"Default.aspx","Index", "");
                RemoveAllCaches();
			}			
		}
        #endregion

        #region RemoveAllCaches
        /// <summary>
        /// Same removal and marker-file logic as the cache viewer page, without rebinding a grid.
        /// </summary>
        private void RemoveAllCaches()
        {
            System.Collections.IDictionaryEnumerator cacheItems = Cache.GetEnumerator();
            while (cacheItems.MoveNext())
            {
                try
                {
                    if (IncludeInList(cacheItems.Key.ToString())) Cache.Remove(cacheItems.Key.ToString());
                }
                catch { }
            }
            //重置allpages首次编译时间
            try
            {
                string cachePath = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
                System.IO.FileStream fs = new System.IO.FileStream(cachePath, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
                System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fs);
                // Written as a length-prefixed string by BinaryWriter.
                bw.Write(System.DateTime.Now.ToString());
                bw.Close();
                fs.Close();
            }
            catch { }
        }
        #endregion

        #region IncludeInList
        /// <summary>
        /// Case-insensitive prefix filter; keys starting with "ISAPIWo" or "System" are never
        /// removed.
        /// </summary>
        private bool IncludeInList(string text)
        {
            if (string.Compare(text, 0, "ISAPIWo", 0, 7, true) == 0) return false;
            if (string.Compare(text, 0, "System", 0, 6, true) == 0) return false;
            return true;
        }
        #endregion

        private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Uses a server-side Response.Redirect, whereas the other handlers write
			// WebUtils.Redirect output into the page.
			Response.Redirect("Category.aspx");
		}

		private void ddlCategories_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Copies the field selection of the chosen category; the "-无-" item's value 0 clears
			// all checks.
			SelectProductFields(int.Parse(ddlCategories.SelectedValue));
		}
	}
}
