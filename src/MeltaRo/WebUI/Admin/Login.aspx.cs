/*
 * Handles the admin login button. The password is hashed with MD5 before MemberDB compares it, and
 * a match sets a non-persistent forms cookie whose name is the member ID, then redirects.
 */
namespace MeltaRo.WebUI.Admin
{
	using System;
	using System.Web.Security;
	using System.Web.UI.WebControls;
	using MeltaRo.Utility;

	/// <summary>
	/// 管理员登录：会员名和密码与会员表核对后发放表单验证票据，并回到所请求的页面。
	/// </summary>
	public class Login : System.Web.UI.Page
	{
		protected TextBox txtName;
		protected TextBox txtPassword;
		protected Button btnLogin;

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
		}
		#endregion

		private void btnLogin_Click(object sender, System.EventArgs e)
		{
			MemberDB memberDB = new MemberDB();
			// The name is trimmed, but the password is hashed exactly as typed, spaces included.
			int memberID = memberDB.GetMemberIDByLogin(txtName.Text.Trim(), FormsAuthentication.HashPasswordForStoringInConfigFile(txtPassword.Text, "MD5"));
			if (memberID > 0)
			{
				//没有所请求的页面时转到后台首页
				FormsAuthentication.SetAuthCookie(memberID.ToString(), false);
				// With no ReturnUrl, GetRedirectUrl would return the configured default page, so
				// Main.aspx is named here instead.
				Response.Redirect(Request.QueryString["ReturnUrl"] == null ? "Main.aspx" : FormsAuthentication.GetRedirectUrl(memberID.ToString(), false));
			}
			else
				Response.Write(WebUtils.ShowMsg("会员名或密码错误"));
		}
	}
}
