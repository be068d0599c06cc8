<%@ Page Language="C#" AutoEventWireup="false" Inherits="Melrelix.Web.Template.tenpay.pay" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%= title %></title></head>
<body>
<form id="Form1" runat="server">
<h3><asp:Label ID="lbName" runat="server" /></h3>
<table>
  <tr><td>订单号：</td><td><asp:Label ID="lbOrderId" runat="server" /></td></tr>
  <tr><td><asp:Label ID="lb_name" runat="server" />：</td><td><asp:Label ID="lbPname" runat="server" /></td></tr>
  <tr><td><asp:Label ID="lb_product" runat="server" />：</td><td><asp:Label ID="lbProductDes" runat="server" /></td></tr>
  <tr><td>金额：</td><td><asp:Label ID="lbAmount" runat="server" /> 元</td></tr>
</table>
<asp:Button ID="btnSub" runat="server" Text="用财付通付款" />
</form>
<asp:Label ID="lbBody" runat="server" />
</body>
</html>
