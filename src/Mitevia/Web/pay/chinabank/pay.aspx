<%@ Page Language="C#" AutoEventWireup="false" Inherits="Melrelix.Web.Template.chinabank.pay" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%= title %></title></head>
<body>
<form name="cbPay" method="post" action="https://pay3.chinabank.com.cn/PayGate">
<h3><asp:Label ID="lbName" runat="server" /></h3>
<table>
  <tr><td>订单号：</td><td><asp:Label ID="lbOrderId" runat="server" /></td></tr>
  <tr><td><asp:Label ID="lb_name" runat="server" />：</td><td><asp:Label ID="lbPname" runat="server" /></td></tr>
  <tr><td><asp:Label ID="lb_product" runat="server" />：</td><td><asp:Label ID="lbProductDes" runat="server" /></td></tr>
  <tr><td>金额：</td><td><asp:Label ID="lbAmount" runat="server" /> 元</td></tr>
</table>
<input type="hidden" name="v_mid" value="<%= Server.HtmlEncode(v_mid) %>" />
<input type="hidden" name="v_oid" value="<%= Server.HtmlEncode(v_oid) %>" />
<input type="hidden" name="v_amount" value="<%= Server.HtmlEncode(v_amount) %>" />
<input type="hidden" name="v_moneytype" value="<%= Server.HtmlEncode(v_moneytype) %>" />
<input type="hidden" name="v_url" value="<%= Server.HtmlEncode(v_url) %>" />
<input type="hidden" name="v_md5info" value="<%= Server.HtmlEncode(v_md5info) %>" />
<input type="hidden" name="remark1" value="<%= Server.HtmlEncode(remark1) %>" />
<input type="hidden" name="remark2" value="<%= Server.HtmlEncode(remark2) %>" />
<input type="submit" value="用网银在线付款" />
</form>
<asp:Label ID="lbBody" runat="server" />
</body>
</html>
