<%@ Page Language="C#" AutoEventWireup="false" Inherits="Melrelix.Web.Template.kq.receive" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>快钱支付结果</title></head>
<body>
<table>
  <tr><td>订单号：</td><td><asp:Label ID="Lab_orderid" runat="server" /></td></tr>
  <tr><td>金额：</td><td><asp:Label ID="Lab_amount" runat="server" /> 元</td></tr>
  <tr><td>支付结果：</td><td><asp:Label ID="Lab_result" runat="server" /></td></tr>
</table>
</body>
</html>
