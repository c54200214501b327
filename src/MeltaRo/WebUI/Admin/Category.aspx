<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.Category" %>
<html>
<head><title>商品类别</title></head>
<body>
<form runat="server">
<p><a href="CategoryAdd.aspx">添加类别</a> <asp:LinkButton id="lee" runat="server" Text="返回类别列表" /></p>
<asp:DataGrid id="dgCategoryList" runat="server" AutoGenerateColumns="false" DataKeyField="CategoryID">
<Columns>
<asp:BoundColumn DataField="CategoryID" HeaderText="编号" />
<asp:TemplateColumn HeaderText="类别名"><ItemTemplate><%# new string('　', Convert.ToInt32(DataBinder.Eval(Container.DataItem, "Depth"))) %>├<%# DataBinder.Eval(Container.DataItem, "Name") %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="排序"><ItemTemplate><span style='visibility:<%# GetVisibility(DataBinder.Eval(Container.DataItem, "Sort").ToString(), DataBinder.Eval(Container.DataItem, "ParentID").ToString(), "up") %>'>↑</span><span style='visibility:<%# GetVisibility(DataBinder.Eval(Container.DataItem, "Sort").ToString(), DataBinder.Eval(Container.DataItem, "ParentID").ToString(), "down") %>'>↓</span></ItemTemplate></asp:TemplateColumn>
<asp:HyperLinkColumn Text="修改" DataNavigateUrlField="CategoryID" DataNavigateUrlFormatString="CategoryAdd.aspx?CategoryID={0}" />
<asp:HyperLinkColumn Text="查看子类" DataNavigateUrlField="CategoryID" DataNavigateUrlFormatString="Category.aspx?CatID={0}" />
<asp:ButtonColumn Text="删除" CommandName="Delete" />
</Columns>
</asp:DataGrid>
<asp:Panel id="li" runat="server">
<asp:Label id="lblCurrentPage" runat="server" /> 共<asp:Label id="lblTotalPage" runat="server" />
<asp:HyperLink id="hplPrev" runat="server" Text="上一页" /> <asp:Label id="lbPage" runat="server" /> <asp:HyperLink id="hplNext" runat="server" Text="下一页" />
每页<asp:DropDownList id="showSum" runat="server" AutoPostBack="true"><asp:ListItem>10</asp:ListItem><asp:ListItem>20</asp:ListItem><asp:ListItem>50</asp:ListItem></asp:DropDownList>个
转到<asp:TextBox id="txtGOPage" runat="server" Columns="3" />页 <asp:Button id="btnGo" runat="server" Text="GO" />
</asp:Panel>
</form>
</body>
</html>
