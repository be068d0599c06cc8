<%@ Page Language="C#" AutoEventWireup="false" Inherits="mitevia.web.pay.paypals.Success" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>支付成功</title></head>
<body>
<p><asp:Label ID="Label1" runat="server" Text="感谢您的付款！订单号：" /><asp:Label ID="OrderId" runat="server" /></p>
<p><asp:Label ID="Label3" runat="server" Text="我们将尽快处理您的订单。" /></p>
</body>
</html>
