<%@ Page Language="C#" AutoEventWireup="false" Inherits="mitevia.web.Template.Template1.open" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title><%=title%></title>
<%-- The order form keeps its template's style sheet in Session["Template_css"]. --%>
<link href="<%=Session["Template_css"] ?? "Template/default/default.css"%>" rel="stylesheet" type="text/css" />
</head>
<body>
<form id="Form1" runat="server">
<div class="nav"><asp:Label ID="lbAllTypeName" runat="server" /></div>
<h1><asp:Label ID="lbName" runat="server" /></h1>
<p class="done"><asp:Label ID="Label1" runat="server" Text="您的订单已提交，谢谢！" /></p>
<div class="ad"><asp:Label ID="Label2" runat="server" /></div>
<div class="buttons"><asp:Button ID="Button2" runat="server" Text="返回" /></div>
<div class="body"><asp:Label ID="lbBody" runat="server" /></div>
</form>
</body>
</html>
