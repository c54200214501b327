<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.Member" %>
<html>
<head><title>会员管理</title></head>
<body>
<form runat="server">
<p><asp:TextBox id="txtKeyword" runat="server" />
<asp:DropDownList id="ddlSearch" runat="server"><asp:ListItem Value="Name">会员名</asp:ListItem><asp:ListItem Value="Email">邮箱</asp:ListItem></asp:DropDownList>
<asp:DropDownList id="ddlGroup" runat="server" />
<asp:Button id="btnSearch" runat="server" Text="搜索" /></p>
<asp:DataGrid id="dgList" runat="server" AutoGenerateColumns="false" DataKeyField="MemberID" AllowPaging="true" PageSize="20" PagerStyle-Mode="NumericPages">
<Columns>
<asp:TemplateColumn><ItemTemplate><asp:CheckBox id="deleteCheckbox" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="MemberID" HeaderText="编号" />
<asp:BoundColumn DataField="Name" HeaderText="会员名" />
<asp:BoundColumn DataField="Email" HeaderText="邮箱" />
<asp:BoundColumn DataField="GroupName" HeaderText="会员组" />
<asp:TemplateColumn HeaderText="状态"><ItemTemplate><a href="#" onclick="document.getElementById('funcID').value='<%# DataBinder.Eval(Container.DataItem, "MemberID") %>';<%# Page.ClientScript.GetPostBackEventReference(ChangeMemberStatus, "") %>;return false;"><%# Convert.ToInt32(DataBinder.Eval(Container.DataItem, "Status")) == 1 ? "正常" : (Convert.ToInt32(DataBinder.Eval(Container.DataItem, "Status")) == 0 ? "禁用" : "已删除") %></a></ItemTemplate></asp:TemplateColumn>
<asp:ButtonColumn Text="删除" CommandName="Delete" />
</Columns>
</asp:DataGrid>
<asp:LinkButton id="ChangeMemberStatus" runat="server" OnClick="ChangeMemberStatus_Click" Style="display:none" />
<input type="hidden" id="funcID" runat="server" />
<input type="hidden" id="controlID" runat="server" />
<p><asp:Button id="btnDelete" runat="server" Text="删除所选会员" /></p>
<p><asp:Label id="lblPager" runat="server" /> 转到<asp:TextBox id="txtPage" runat="server" Columns="3" />页 <asp:Button id="btnJump" runat="server" Text="GO" /></p>
</form>
</body>
</html>
