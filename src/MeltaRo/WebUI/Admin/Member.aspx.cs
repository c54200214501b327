/*
 * Lists members in a paged DataGrid filtered by keyword, search field and member group, for admins
 * whose power text contains "MemberManage". Bind reruns the query from the current filter controls
 * each time it is called and reapplies the pager text and row hover colours, so every handler that
 * changes data or paging calls it afterwards. Deleting a member sets its status to -1 rather than
 * removing the row, and toggling switches the status between 0 and 1. Each of these actions skips
 * member ID 1.
 */
namespace MeltaRo.WebUI.Admin
{
	using System;
	using System.Data;
	using System.Data.OleDb;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MeltaRo.Utility;

	public class Member : System.Web.UI.Page
	{
        protected TextBox txtKeyword;
        protected System.Web.UI.WebControls.DropDownList ddlSearch;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected DataGrid dgList;
        protected DropDownList ddlGroup;
        protected HtmlInputHidden funcID;
        protected LinkButton ChangeMemberStatus;
        protected Label lblPager;
        protected TextBox txtPage;
        protected Button btnJump;
        protected HtmlInputHidden controlID;
        protected Button btnDelete;
		public ConfigDetails config = new ConfigDetails();
		
		private MemberDB memberDB = new MemberDB();

        public string strChallenge;
        public bool uKeyEnabled;
        public string strUKeyCode;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
            ConfigDB conf = new ConfigDB();
            this.config = conf.GetSystemConfig();

            strChallenge = WebUtils.GetUKeyChallengeString();
            uKeyEnabled = config.uKeyEnabled;
            strUKeyCode = config.UKeyCode;
			// 检查用户权限
			AdminDB adminDB = new AdminDB();
			if (adminDB.GetAdminDetailsFromMemberID( WebUtils.CurrentUser.MemberID ).Power.IndexOf("MemberManage") < 0)
			{
				Response.Write( WebUtils.ShowMsg("您没有此权限，请向超级管理员申请") );
				Response.Write( WebUtils.Redirect("Main.aspx") );
				// Ends the request so no list is bound and no handler runs for a user without the
				// power.
				Response.End();
			}

			if (!IsPostBack)
			{
                BindMemberGroup();
				Bind();
			}
		}

        /// <summary>
        /// Rebuilds the group list from scratch, with a leading item of value "0" for all groups.
        /// The other items take their value from reader column 0 and their text from column 1.
        /// </summary>
        private void BindMemberGroup()
        {
            this.ddlGroup.Items.Clear();

            ListItem allitem = new ListItem("全部会员组","0");
            this.ddlGroup.Items.Add(allitem);

            MemberGroupDB memberGroupDB = new MemberGroupDB();
            OleDbDataReader dr = memberGroupDB.GetMemberGroups();

            while (dr.Read())
            {
                ListItem item = new ListItem(dr[1].ToString(),dr[0].ToString());
                this.ddlGroup.Items.Add(item);
            }
            dr.Close();
        }

		private void Bind()
		{
			// The whole filtered result is bound, and the grid shows the page at CurrentPageIndex.
			DataTable dt = memberDB.GetMembers(this.txtKeyword.Text.Trim() , ddlSearch.SelectedItem.Value, ddlGroup.SelectedItem.Value).Tables[0];
			dgList.DataSource = dt;
			dgList.DataBind();
			
			// The total is the full result's row count, and the page number is shown 1-based.
			SetPagerInfo("dgList", dt.Rows.Count, dgList.CurrentPageIndex + 1, dgList.PageSize);

			for(int i = 0; i < dgList.Items.Count; i++)
			{
				dgList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
			}
		}

		/// <summary>
		/// Stores the grid ID for btnJump_Click and shows the page count by ceiling division. For
		/// example, 45 rows at 20 per page gives 2 pages plus 1 for the remainder, so 3. Zero rows
		/// gives 0 pages.
		/// </summary>
		private void SetPagerInfo(string controlID, int total, int currentPage, int pagesize)
		{
			this.controlID.Value = controlID;
			int pages = total / pagesize;
			if (total % pagesize != 0)
				pages ++;

			lblPager.Text = "会员总数：<font color=blue>" + total + "</font>个，一共<font color=blue>" 
				+ pages + "</font>页，当前页：<font color=red>" + currentPage + "</font>";
		}

        public void ChangeMemberStatus_Click(object sender, System.EventArgs e)
        {
            // funcID carries the member ID posted with the status link.
            int id = int.Parse(this.funcID.Value);
            // Member ID 1 is never disabled, as it is never marked deleted.
            if (id == 1)
            {
                Response.Write(WebUtils.ShowMsg("超级管理员不可以禁用"));
                return;
            }
            MemberDetails member = memberDB.GetMemberDetails(id);

            // A status of 1 becomes 0, and any other value, including -1 for a deleted member,
            // becomes 1.
            memberDB.UpdateMemberStatus(id, member.Status == 1 ? 0 : 1);
            Bind();
        }


		#region Web 窗体设计器生成的代码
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
      this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
      this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
      this.dgList.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgList_PageIndexChanged);
      this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
      this.btnJump.Click += new System.EventHandler(this.btnJump_Click);
      this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			// Goes back to the first page, since the new filter may return fewer pages than the
			// current index.
			dgList.CurrentPageIndex = 0;
			Bind();
		}

		private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// DataKeys is indexed by the row's position on the current page, which gives the
			// member ID.
			if (int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()) != 1)
			{
				memberDB.UpdateMemberStatus(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()), -1);
				Bind();
			}
			else
			{
				Response.Write( WebUtils.ShowMsg("超级管理员不可以删除"));
			}
		}

		private void btnJump_Click(object sender, System.EventArgs e)
		{
			// The grid is looked up by the ID that SetPagerInfo stored in the controlID hidden
			// field.
			DataGrid dg = ((DataGrid) FindControl(this.controlID.Value.Trim()));

			try
			{
				// The user types a 1-based page. A parse failure, or an error while binding an
				// out-of-range page, is caught below.
				dg.CurrentPageIndex = int.Parse(txtPage.Text.Trim()) - 1;
				Bind();
			}
			catch
			{
				Response.Write( WebUtils.ShowMsg("请检查是否输入有误"));
				// The script sends the browser back one page after the message.
				Response.Write( "<script language=javascript>history.back(1)</script>");
			}
		}

		private void dgList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			dgList.CurrentPageIndex = e.NewPageIndex;
			Bind();
		}

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			int deleteCount = 0;
			for (int i=0; i<dgList.Items.Count; i++)
			{
				CheckBox cbxDelete = (CheckBox) dgList.Items[i].FindControl("deleteCheckbox"); 
				// Row i on the current page lines up with DataKeys[i]. A checked row for member ID
				// 1 is skipped and not counted.
				if(cbxDelete.Checked && int.Parse(dgList.DataKeys[i].ToString()) != 1)
				{
                    deleteCount++;
					memberDB.UpdateMemberStatus(int.Parse(dgList.DataKeys[i].ToString()), -1);
				}
			}
			// The list is rebound only when at least one member was marked. Otherwise the user is
			// asked to select members first.
			if (deleteCount != 0)
				Bind();
            else
				Response.Write(WebUtils.ShowMsg("请选择会员再进行删除操作"));
		}
	}
}
