<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.Login" %>
<html>
<head><title>管理员登录</title></head>
<body>
<form runat="server">
会员名：<asp:TextBox id="txtName" runat="server" /><br />
密码：<asp:TextBox id="txtPassword" runat="server" TextMode="Password" /><br />
<asp:Button id="btnLogin" runat="server" Text="登录" />
</form>
</body>
</html>
