<%@ Page Language="C#" AutoEventWireup="false" ValidateRequest="false" Inherits="MeltaRo.WebUI.Admin.CategoryAdd" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBox" %>
<html>
<head><title>商品类别</title></head>
<body>
<form runat="server">
<h3><asp:Label id="lblAction" runat="server" Text="添加" />类别</h3>
类别名：<asp:TextBox id="txtName" runat="server" /><br />
父级类别：<asp:DropDownList id="ddlCategory" runat="server" /><br />
每页商品数：<asp:TextBox id="txtProductPageSize" runat="server" /><br />
显示在导航条：<asp:DropDownList id="ynInBar" runat="server"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList><br />
显示在导航栏：<asp:DropDownList id="ynInNav" runat="server"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList><br />
商品字段（照此类别选择：<asp:DropDownList id="ddlCategories" runat="server" AutoPostBack="true" />）：
<asp:CheckBoxList id="cblProductFields" runat="server" RepeatDirection="Horizontal" /><br />
类别标志：<FTB:FreeTextBox id="ftbLogo" runat="server" /><br />
商品广告：<FTB:FreeTextBox id="ftbAD" runat="server" /><br />
顶部广告：<FTB:FreeTextBox id="ftbTopAD" runat="server" /><br />
<asp:Button id="btnSave" runat="server" Text="保存" /> <asp:Button id="btnCancel" runat="server" Text="取消" />
</form>
</body>
</html>
