<%@ Page Language="C#" AutoEventWireup="true" Inherits="mitevia.web.admin.FeedBackState" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>订单状态</title></head>
<body>
<form id="form1" runat="server">
<h3><%= Server.HtmlEncode(db_type_Title) %></h3>
<asp:DataList ID="DataList1" runat="server" CellPadding="4">
  <ItemTemplate><%# Server.HtmlEncode(Eval("name").ToString()) %>：<%# Server.HtmlEncode(Eval("record").ToString()) %></ItemTemplate>
</asp:DataList>
<p>订单状态：<asp:TextBox ID="TB_goodState" runat="server" /> <asp:Button ID="Bt_Save" runat="server" Text="保存" OnClick="Bt_Save_Click" /></p>
</form>
</body>
</html>
