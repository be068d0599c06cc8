<%@ Page Language="C#" AutoEventWireup="false" Inherits="Melrelix.Web.Template.kq.pay" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%= title %></title></head>
<body>
<form name="kqPay" method="post" action="https://www.99bill.com/webapp/receiveMerchantInfoAction.do">
<h3><asp:Label ID="lbName" runat="server" /></h3>
<table>
  <tr><td>订单号：</td><td><asp:Label ID="lbOrderId" runat="server" /></td></tr>
  <tr><td><asp:Label ID="lb_name" runat="server" />：</td><td><asp:Label ID="lbPname" runat="server" /></td></tr>
  <tr><td><asp:Label ID="lb_product" runat="server" />：</td><td><asp:Label ID="lbProductDes" runat="server" /></td></tr>
  <tr><td>金额：</td><td><asp:Label ID="lbAmount" runat="server" /> 元</td></tr>
</table>
<input type="hidden" id="merchant_id" runat="server" />
<input type="hidden" id="orderid" runat="server" />
<input type="hidden" id="amount" runat="server" />
<input type="hidden" id="currency" runat="server" />
<input type="hidden" id="isSupportDES" runat="server" />
<input type="hidden" id="mac" runat="server" />
<input type="hidden" id="merchant_url" runat="server" />
<input type="hidden" id="pname" runat="server" />
<input type="hidden" id="commodity_info" runat="server" />
<input type="hidden" id="merchant_param" runat="server" />
<input type="hidden" id="pemail" runat="server" />
<input type="hidden" id="pid" runat="server" />
<input type="submit" value="用快钱付款" />
</form>
<asp:Label ID="lbBody" runat="server" />
</body>
</html>
