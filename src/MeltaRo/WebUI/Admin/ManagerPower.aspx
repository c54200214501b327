<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.ManagerPower" %>
<html>
<head><title>管理员权限</title></head>
<body>
<form runat="server">
<h3><asp:Label id="lblAction" runat="server" /></h3>
<p><asp:CheckBox id="cbxSelectAll" runat="server" Text="全选" AutoPostBack="true" /></p>
<asp:CheckBox id="cbxOrderAll" runat="server" Text="OrderAll" />
<asp:CheckBox id="cbxOrderManage1" runat="server" Text="OrderManage1" />
<asp:CheckBox id="cbxOrderManage2" runat="server" Text="OrderManage2" />
<asp:CheckBox id="cbxOrderManage3" runat="server" Text="OrderManage3" />
<asp:CheckBox id="cbxOrderManage4" runat="server" Text="OrderManage4" />
<asp:CheckBox id="cbxOrderManage5" runat="server" Text="OrderManage5" />
<asp:CheckBox id="cbxOrderAssign" runat="server" Text="OrderAssign" />
<asp:CheckBox id="cbxOrderDelete" runat="server" Text="OrderDelete" />
<asp:CheckBox id="cbxOrderNumberRule" runat="server" Text="OrderNumberRule" />
<asp:CheckBox id="cbxOrderReview" runat="server" Text="OrderReview" />
<asp:CheckBox id="cbxProductField" runat="server" Text="ProductField" />
<asp:CheckBox id="cbxProductCategory" runat="server" Text="ProductCategory" />
<asp:CheckBox id="cbxProductManage" runat="server" Text="ProductManage" />
<asp:CheckBox id="cbxProductAdd" runat="server" Text="ProductAdd" />
<asp:CheckBox id="cbxManager" runat="server" Text="Manager" />
<asp:CheckBox id="cbxMemberManage" runat="server" Text="MemberManage" />
<asp:CheckBox id="cbxMemberGroup" runat="server" Text="MemberGroup" />
<asp:CheckBox id="cbxAdvancePayment" runat="server" Text="AdvancePayment" />
<asp:CheckBox id="cbxCurrency" runat="server" Text="Currency" />
<asp:CheckBox id="cbxPayment" runat="server" Text="Payment" />
<asp:CheckBox id="cbxShipping" runat="server" Text="Shipping" />
<asp:CheckBox id="cbxShippingArea" runat="server" Text="ShippingArea" />
<asp:CheckBox id="cbxShippingPrice" runat="server" Text="ShippingPrice" />
<asp:CheckBox id="cbxBulletin" runat="server" Text="Bulletin" />
<asp:CheckBox id="cbxHelpCategory" runat="server" Text="HelpCategory" />
<asp:CheckBox id="cbxHelp" runat="server" Text="Help" />
<asp:CheckBox id="cbxArticleCategory" runat="server" Text="ArticleCategory" />
<asp:CheckBox id="cbxArticle" runat="server" Text="Article" />
<asp:CheckBox id="cbxSystemConfig" runat="server" Text="SystemConfig" />
<asp:CheckBox id="cbxSystemBackup" runat="server" Text="SystemBackup" />
<asp:CheckBox id="cbxTemplate" runat="server" Text="Template" />
<asp:CheckBox id="cbxUploadFile" runat="server" Text="UploadFile" />
<asp:CheckBox id="cbxCache" runat="server" Text="Cache" />
<asp:CheckBox id="cbxLink" runat="server" Text="Link" />
<asp:CheckBox id="cbxAD" runat="server" Text="AD" />
<asp:CheckBox id="cbxPublication" runat="server" Text="Publication" />
<asp:CheckBox id="cbxProductReview" runat="server" Text="ProductReview" />
<asp:CheckBox id="cbxGuestReview" runat="server" Text="GuestReview" />
<asp:CheckBox id="cbxEmail" runat="server" Text="Email" />
<asp:CheckBox id="cbxPoll" runat="server" Text="Poll" />
<asp:CheckBox id="cbxVisitStat" runat="server" Text="VisitStat" />
<asp:CheckBox id="cbxSaleStat" runat="server" Text="SaleStat" />
<asp:CheckBox id="cbxIP" runat="server" Text="IP" />
<asp:CheckBox id="cbxGiftApply" runat="server" Text="GiftApply" />
<asp:CheckBox id="cbxGift" runat="server" Text="Gift" />
<asp:CheckBox id="cbxCoupon" runat="server" Text="Coupon" />
<p><asp:Button id="btnSave" runat="server" Text="保存" /></p>
</form>
</body>
</html>
