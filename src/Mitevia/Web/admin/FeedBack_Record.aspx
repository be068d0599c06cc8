<%@ Page Language="C#" AutoEventWireup="true" Inherits="mitevia.web.admin.FeedBack_Record" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>订单详情</title></head>
<body>
<form id="Form1" runat="server">
<h3><%= Server.HtmlEncode(db_type_Title) %></h3>
<asp:DataList ID="DataList1" runat="server" CellPadding="4">
  <ItemTemplate><%# Server.HtmlEncode(Eval("name").ToString()) %>：<%# Server.HtmlEncode(Eval("record").ToString()) %></ItemTemplate>
</asp:DataList>
<p><asp:Label ID="lblzhuangtai" runat="server" />：<asp:Label ID="lblfangshi" runat="server" /></p>
<asp:Panel ID="Panel1" runat="server" Visible="false">
  <p>订单号：<asp:Label ID="lbName" runat="server" /> 日期：<asp:Label ID="lbDate" runat="server" /> 金额：<asp:Label ID="lbAmount" runat="server" /></p>
</asp:Panel>
<asp:Panel ID="Panel2" runat="server" Visible="false">
  <p>上传文件：<asp:HyperLink ID="HyperLink1" runat="server" Target="_blank" Text="下载" />
    <asp:Button ID="Button1" runat="server" Text="删除文件" OnClick="Button1_Click" /></p>
</asp:Panel>
<p><asp:LinkButton ID="lkbBack" runat="server" Text="返回" OnClick="lkbBack_Click" /></p>
</form>
</body>
</html>
