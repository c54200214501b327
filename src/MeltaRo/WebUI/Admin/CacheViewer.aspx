<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.CacheViewer" %>
<html>
<head><title>缓存管理</title></head>
<body>
<form runat="server">
<p>缓存项：<asp:Literal id="litCount" runat="server" /> 个
<asp:HyperLink id="hlRefresh" runat="server" Text="刷新" />
<asp:LinkButton id="lbRemoveAll" runat="server" Text="清除全部缓存" /></p>
<asp:DataGrid id="dgCachedItems" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:TemplateColumn HeaderText="序号"><ItemTemplate><asp:Literal id="Counter" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="缓存名"><ItemTemplate><asp:Literal id="CacheItemName" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "CacheKey") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="CacheType" HeaderText="类型" />
<asp:BoundColumn DataField="Count" HeaderText="数量" />
<asp:TemplateColumn><ItemTemplate><asp:LinkButton id="lbRemove" runat="server" CommandName="Remove" Text="删除" /></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p>更新页面：
<asp:LinkButton id="lbtUpdate" runat="server" Text="首页" />
<asp:LinkButton id="lbtUpdateList" runat="server" Text="列表页" />
<asp:LinkButton id="lbtUpdateNews" runat="server" Text="新闻页" />
<asp:LinkButton id="lbtUpdatePrice" runat="server" Text="价格页" />
<asp:LinkButton id="lbtUpdateSearch" runat="server" Text="搜索页" /></p>
</form>
</body>
</html>
