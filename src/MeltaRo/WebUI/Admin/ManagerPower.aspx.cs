/*
 * Lets an admin whose power text contains "Manager" view and edit another admin's permissions,
 * which are stored as one '|'-separated string. On the first GET, Page_Load loads the admin named
 * by the AdminID query value into currentAdmin and ticks each power checkbox through
 * IsPowerIncluded. On save, btnSave_Click rebuilds the string from the checked boxes and writes it
 * back unless that admin's Flag is 3 or more. cbxSelectAll sets every power box at once. The
 * checkbox fields, the names read in Page_Load, the names written in btnSave_Click and the boxes
 * set by cbxSelectAll_CheckedChanged are separate lists that must be kept in step by hand.
 */
namespace MeltaRo.WebUI.Admin
{
    using System;
    using System.Data.OleDb;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    using MeltaRo.Utility;

    /// <summary>
    /// Each protected CheckBox field is bound by ASP.NET to the markup control with the same ID, so
    /// renaming a field means renaming the control too.
    /// </summary>
    public class ManagerPower : System.Web.UI.Page
    {
        /// <summary>
        /// Used for the caller's permission check, for loading the edited admin and for saving the
        /// new power string.
        /// </summary>
        private AdminDB adminDB = new AdminDB();
        /// <summary>
        /// Filled only on the first, non-postback request that carries AdminID; on postbacks it
        /// stays a fresh object, which is why btnSave_Click reads the admin again.
        /// </summary>
        private AdminDetails currentAdmin = new AdminDetails();
        protected CheckBox cbxOrderNumberRule;
        protected CheckBox cbxOrderReview;
        protected CheckBox cbxProductField;
        protected CheckBox cbxProductManage;
        protected CheckBox cbxProductAdd;
        protected CheckBox cbxManager;
        protected CheckBox cbxMemberManage;
        protected CheckBox cbxCurrency;
        protected CheckBox cbxPayment;
        protected CheckBox cbxShipping;
        protected CheckBox cbxShippingArea;
        protected CheckBox cbxShippingPrice;
        protected CheckBox cbxBulletin;
        protected CheckBox cbxHelpCategory;
        protected CheckBox cbxHelp;
        protected CheckBox cbxArticleCategory;
        protected CheckBox cbxArticle;
        protected CheckBox cbxSystemConfig;
        protected CheckBox cbxSystemBackup;
        protected CheckBox cbxTemplate;
        protected CheckBox cbxUploadFile;
        protected CheckBox cbxCache;
        protected CheckBox cbxLink;
        protected CheckBox cbxPublication;
        protected CheckBox cbxProductReview;
        protected CheckBox cbxGuestReview;
        protected CheckBox cbxEmail;
        protected CheckBox cbxPoll;
        protected CheckBox cbxVisitStat;
        protected CheckBox cbxSaleStat;
        protected CheckBox cbxIP;
        protected System.Web.UI.WebControls.CheckBox cbxSelectAll;
        protected System.Web.UI.WebControls.Button btnSave;
        protected CheckBox cbxProductCategory;
        protected Label lblAction;
        /// <summary>
        /// Replaced on every load, postbacks included, by ConfigDB.GetSystemConfig.
        /// </summary>
        public ConfigDetails config = new ConfigDetails();
        protected CheckBox cbxMemberGroup;
        protected CheckBox cbxAdvancePayment;
    protected CheckBox cbxAD;
    protected CheckBox cbxGiftApply;
    protected CheckBox cbxGift;
    protected CheckBox cbxCoupon;
    /// <summary>
    /// These three public values are set on every load from WebUtils and the loaded config.
    /// </summary>
    public string strChallenge;
    public bool uKeyEnabled;
    public string strUKeyCode;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
            ConfigDB conf = new ConfigDB();
            this.config = conf.GetSystemConfig();

            // A new challenge string is taken on every request, including postbacks.
            strChallenge = WebUtils.GetUKeyChallengeString();
            uKeyEnabled = config.uKeyEnabled;
            strUKeyCode = config.UKeyCode;
			// 检查用户权限
			if (adminDB.GetAdminDetailsFromMemberID( WebUtils.CurrentUser.MemberID ).Power.IndexOf("Manager") < 0)
			{
				// Unlike IsPowerIncluded, the check above is a plain substring test on the
				// signed-in user's power text, not a match on a whole '|' entry.
				Response.Write( WebUtils.ShowMsg("您没有此权限，请向超级管理员申请") );
				Response.Write( WebUtils.Redirect("Main.aspx") );
				// Response.End ends the request here, so neither the form fill nor any postback
				// handler runs for a user without the power.
				Response.End();
			}

			// Boxes are filled only on the first GET; on postback they keep the posted state, so
			// the user's edits are what btnSave_Click reads.
			if (!IsPostBack)
			{
				if (Request.QueryString["AdminID"] != null)
				{
					// The value is trimmed and parsed; a non-numeric AdminID makes int.Parse throw
					// FormatException.
					int adminID = int.Parse(Request.QueryString["AdminID"].Trim());

					currentAdmin = adminDB.GetAdminDetails(adminID);
					
					MemberDB memberDB = new MemberDB();
					// The heading shows the member name found through the admin's MemberID.
					this.lblAction.Text = memberDB.GetMemberNameByMemberID(adminDB.GetAdminDetails(adminID).MemberID)+" 的权限设置"; 

					// Each box is ticked only when its name is a whole entry; for a stored
					// "Help|Article|", cbxHelp and cbxArticle are ticked but cbxHelpCategory is
					// not.
					this.cbxOrderManage1.Checked = IsPowerIncluded("OrderManage1");
            this.cbxOrderManage2.Checked = IsPowerIncluded("OrderManage2");
            this.cbxOrderManage3.Checked = IsPowerIncluded("OrderManage3");
            this.cbxOrderManage4.Checked = IsPowerIncluded("OrderManage4");
            this.cbxOrderManage5.Checked = IsPowerIncluded("OrderManage5");
            this.cbxOrderAssign.Checked = IsPowerIncluded("OrderAssign");
            this.cbxOrderAll.Checked = IsPowerIncluded("OrderAll");
            this.cbxOrderDelete.Checked = IsPowerIncluded("OrderDelete");
					this.cbxOrderNumberRule.Checked = IsPowerIncluded("OrderNumberRule");
					this.cbxOrderReview.Checked = IsPowerIncluded("OrderReview");
					this.cbxProductField.Checked = IsPowerIncluded("ProductField");
					this.cbxProductCategory.Checked = IsPowerIncluded("ProductCategory");
					this.cbxProductManage.Checked = IsPowerIncluded("ProductManage");
					this.cbxProductAdd.Checked = IsPowerIncluded("ProductAdd");
					this.cbxManager.Checked = IsPowerIncluded("Manager");
					this.cbxMemberManage.Checked = IsPowerIncluded("MemberManage");
                    this.cbxMemberGroup.Checked = IsPowerIncluded("MemberGroup");
                    this.cbxAdvancePayment.Checked = IsPowerIncluded("AdvancePayment");
					this.cbxCurrency.Checked = IsPowerIncluded("Currency");
					this.cbxPayment.Checked = IsPowerIncluded("Payment");
					this.cbxShipping.Checked = IsPowerIncluded("Shipping");
					this.cbxShippingArea.Checked = IsPowerIncluded("ShippingArea");
					this.cbxShippingPrice.Checked = IsPowerIncluded("ShippingPrice");
					this.cbxBulletin.Checked = IsPowerIncluded("Bulletin");
					this.cbxHelpCategory.Checked = IsPowerIncluded("HelpCategory");
					this.cbxHelp.Checked = IsPowerIncluded("Help");
					this.cbxArticleCategory.Checked = IsPowerIncluded("ArticleCategory");
					this.cbxArticle.Checked = IsPowerIncluded("Article");
					this.cbxSystemConfig.Checked = IsPowerIncluded("SystemConfig");
					this.cbxSystemBackup.Checked = IsPowerIncluded("SystemBackup");
					this.cbxTemplate.Checked = IsPowerIncluded("Template");
					this.cbxUploadFile.Checked = IsPowerIncluded("UploadFile");
					this.cbxCache.Checked = IsPowerIncluded("Cache");
					this.cbxLink.Checked = IsPowerIncluded("Link");
                    this.cbxAD.Checked = IsPowerIncluded("AD");
					this.cbxPublication.Checked = IsPowerIncluded("Publication");
					this.cbxProductReview.Checked = IsPowerIncluded("ProductReview");
					this.cbxGuestReview.Checked = IsPowerIncluded("GuestReview");
					this.cbxEmail.Checked = IsPowerIncluded("Email");
					this.cbxPoll.Checked = IsPowerIncluded("Poll");
					this.cbxVisitStat.Checked = IsPowerIncluded("VisitStat");
					this.cbxSaleStat.Checked = IsPowerIncluded("SaleStat");
					this.cbxIP.Checked = IsPowerIncluded("IP");
                    this.cbxGiftApply.Checked = IsPowerIncluded("GiftApply");
                    this.cbxGift.Checked = IsPowerIncluded("Gift");
                    this.cbxCoupon.Checked = IsPowerIncluded("Coupon");
				}
				else
				{
					// Without AdminID nothing is loaded; the message and the redirect script are
					// written ahead of the page output.
					Response.Write( WebUtils.ShowMsg("获取管理员信息出错，请重新操作") );
					Response.Write( WebUtils.Redirect("Main.aspx") );
				}	
			}
		}

		/// <summary>
		/// Returns false when there is no AdminID in the query string. Otherwise it looks for the
		/// name as a whole entry of the '|'-separated stored power text, so "Help" is not found in
		/// "HelpCategory|".
		/// </summary>
		private bool IsPowerIncluded(string power)
		{
			if (Request.QueryString["AdminID"] != null)
			{
				if (("|" + currentAdmin.Power + "|").IndexOf("|" + power + "|") >= 0)
					return true;
				else
					return false;
			}
			else
				return false;
		}

		#region Web 窗体设计器生成的代码
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the Load, click and change handlers are
		/// attached before those events fire.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
      this.cbxSelectAll.CheckedChanged += new System.EventHandler(this.cbxSelectAll_CheckedChanged);
      this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
      this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Writes the power string for the admin named by AdminID, built only from the posted
		/// checkbox states.
		/// </summary>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// Each checked box adds "Name|", so a non-empty result always ends with '|'. With
			// OrderAll and Help checked it is "OrderAll|Help|", and with nothing checked it is "".
			// The order differs from Page_Load, but IsPowerIncluded does not depend on order.
			string adminPower = 
				(cbxOrderAll.Checked ? "OrderAll|" : "") +
        (cbxOrderManage1.Checked ? "OrderManage1|" : "") +
        (cbxOrderManage2.Checked ? "OrderManage2|" : "") +
        (cbxOrderManage3.Checked ? "OrderManage3|" : "") +
        (cbxOrderManage4.Checked ? "OrderManage4|" : "") +
        (cbxOrderManage5.Checked ? "OrderManage5|" : "") +
        (cbxOrderAssign.Checked ? "OrderAssign|" : "") +
        (cbxOrderDelete.Checked ? "OrderDelete|" : "") +
				(cbxOrderNumberRule.Checked ? "OrderNumberRule|" : "") +
				(cbxOrderReview.Checked ? "OrderReview|" : "") +
				(cbxProductField.Checked ? "ProductField|" : "") +
				(cbxProductCategory.Checked ? "ProductCategory|" : "") + 
				(cbxProductManage.Checked ? "ProductManage|" : "") + 
				(cbxProductAdd.Checked ? "ProductAdd|" : "") +
				(cbxManager.Checked ? "Manager|" : "") +
				(cbxMemberManage.Checked ? "MemberManage|" : "") +
                (cbxMemberGroup.Checked ? "MemberGroup|" : "") +
                (cbxAdvancePayment.Checked ? "AdvancePayment|" : "") +
				(cbxCurrency.Checked ? "Currency|" : "") +
				(cbxPayment.Checked ? "Payment|" : "") +
				(cbxShipping.Checked ? "Shipping|" : "") +
				(cbxShippingArea.Checked ? "ShippingArea|" : "") +
				(cbxShippingPrice.Checked ? "ShippingPrice|" : "") +
				(cbxBulletin.Checked ? "Bulletin|" : "") +
				(cbxHelpCategory.Checked ? "HelpCategory|" : "") + 
				(cbxHelp.Checked ? "Help|" : "") +
				(cbxArticleCategory.Checked ? "ArticleCategory|" : "") +
				(cbxArticle.Checked ? "Article|" : "") +
				(cbxSystemConfig.Checked ? "SystemConfig|" : "") +
				(cbxSystemBackup.Checked ? "SystemBackup|" : "") +
				(cbxTemplate.Checked ? "Template|" : "") +
				(cbxUploadFile.Checked ? "UploadFile|" : "") +
				(cbxCache.Checked ? "Cache|" : "") +
				(cbxLink.Checked ? "Link|" : "") +
                (cbxAD.Checked ? "AD|" : "") +
				(cbxPublication.Checked ? "Publication|" : "") +
				(cbxProductReview.Checked ? "ProductReview|" : "") +
				(cbxGuestReview.Checked ? "GuestReview|" : "") +
				(cbxEmail.Checked ? "Email|" : "") +
				(cbxPoll.Checked ? "Poll|" : "") +
				(cbxVisitStat.Checked ? "VisitStat|" : "") +
				(cbxSaleStat.Checked ? "SaleStat|" : "") +
				(cbxIP.Checked ? "IP|" : "")  +
                (cbxGiftApply.Checked ? "GiftApply|" : "")  +
                (cbxGift.Checked ? "Gift|" : "")  +
                (cbxCoupon.Checked ? "Coupon|" : "");

			// AdminID is read again from the query string, which stays on the URL across the
			// postback, because currentAdmin is not loaded on postbacks.
			if (Request.QueryString["AdminID"] != null)
			{
				int adminID = int.Parse(Request.QueryString["AdminID"].Trim());

				// 如果Flag小于3，则说明操作对象不是超级管理员，可以更新权限
				if (adminDB.GetAdminDetails(adminID).Flag < 3)
				{
					// The whole stored power string is replaced, so any box left unchecked removes
					// that power.
					adminDB.UpdateAdminPower(adminID, adminPower);
			
					Response.Write( WebUtils.ShowMsg("操作已成功") );
					Response.Write( WebUtils.Redirect("Manager.aspx?Action=Manage") );
				}
				else
				{
					// No redirect follows here, so the form is shown again with the posted
					// choices.
					Response.Write( WebUtils.ShowMsg("无法修改超级管理员的权限") );
				}
			}
			else
			{
				Response.Write( WebUtils.ShowMsg("获取管理员信息出错，请重新操作") );
				Response.Write( WebUtils.Redirect("Main.aspx") );
			}	

		}

		/// <summary>
		/// Only changes the boxes on the page; nothing is stored until btnSave_Click runs.
		/// </summary>
		private void cbxSelectAll_CheckedChanged(object sender, System.EventArgs e)
		{
			bool check = cbxSelectAll.Checked;

      // The chained assignment on the next line gives every remaining power box the same value,
      // check.
      this.cbxOrderManage1.Checked = check; 
      this.cbxOrderManage2.Checked = this.cbxOrderManage3.Checked = this.cbxOrderManage4.Checked = this.cbxOrderManage5.Checked = this.cbxOrderAll.Checked = this.cbxOrderAssign.Checked = this.cbxOrderDelete.Checked = this.cbxOrderNumberRule.Checked = this.cbxOrderReview.Checked = this.cbxProductField.Checked = this.cbxProductCategory.Checked = this.cbxProductManage.Checked = this.cbxProductAdd.Checked = this.cbxManager.Checked = this.cbxMemberManage.Checked = this.cbxMemberGroup.Checked = this.cbxAdvancePayment.Checked = this.cbxCurrency.Checked = this.cbxPayment.Checked = this.cbxShipping.Checked = this.cbxShippingArea.Checked = this.cbxShippingPrice.Checked = this.cbxBulletin.Checked = this.cbxHelpCategory.Checked = this.cbxHelp.Checked = this.cbxArticleCategory.Checked = this.cbxArticle.Checked = this.cbxSystemConfig.Checked = this.cbxSystemBackup.Checked = this.cbxTemplate.Checked = this.cbxUploadFile.Checked = this.cbxCache.Checked = this.cbxLink.Checked = this.cbxAD.Checked = this.cbxPublication.Checked = this.cbxProductReview.Checked = this.cbxGuestReview.Checked = this.cbxEmail.Checked = this.cbxPoll.Checked = this.cbxVisitStat.Checked = this.cbxSaleStat.Checked = this.cbxIP.Checked = this.cbxGiftApply.Checked = this.cbxGift.Checked = this.cbxCoupon.Checked = check;
		}
    /// <summary>
    /// The order-related boxes are declared here, after the handlers, but are bound to the markup
    /// in the same way as the fields above.
    /// </summary>
    protected CheckBox cbxOrderAll;
    protected CheckBox cbxOrderAssign;
    protected CheckBox cbxOrderDelete;
    protected CheckBox cbxOrderManage2;
    protected CheckBox cbxOrderManage1;
    protected CheckBox cbxOrderManage3;
    protected CheckBox cbxOrderManage4;
    protected CheckBox cbxOrderManage5;
	}
}
