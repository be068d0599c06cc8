<%@ Page Language="C#" AutoEventWireup="false" Inherits="mitevia.web.pay.paypals.pay" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>PayPal</title></head>
<body>
<form name="paypalPay" method="post" action="<%= Server.HtmlEncode(action) %>">
<table>
  <tr><td>订单号：</td><td><asp:Label ID="lbOrderId" runat="server" /></td></tr>
  <tr><td>金额：</td><td><asp:Label ID="lbAmount" runat="server" /></td></tr>
</table>
<input type="hidden" name="cmd" value="_xclick" />
<input type="hidden" name="business" value="<%= Server.HtmlEncode(business) %>" />
<input type="hidden" name="invoice" value="<%= Server.HtmlEncode(invoice) %>" />
<input type="hidden" name="amount" value="<%= Server.HtmlEncode(amount) %>" />
<input type="hidden" name="currency_code" value="<%= Server.HtmlEncode(currency_code) %>" />
<input type="hidden" name="return" value="<%= Server.HtmlEncode(return_url) %>" />
<input type="submit" value="用 PayPal 付款" />
</form>
</body>
</html>
