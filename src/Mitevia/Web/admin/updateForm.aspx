<%@ Page Language="C#" AutoEventWireup="true" Inherits="mitevia.web.admin.updateForm" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>修改字段</title>
<script type="text/javascript">
function typeChange() {
  var t = document.getElementById('ddlType').value;
  document.getElementById('textRows').style.display = (t == 'r' || t == 'c' || t == 'l') ? 'none' : '';
}
</script>
</head>
<body onload="typeChange()">
<form id="Form1" runat="server">
<h3>修改字段</h3>
<table>
  <tr><td>标签：</td><td><asp:TextBox ID="txtLabel" runat="server" /></td></tr>
  <tr><td>类型：</td><td><asp:DropDownList ID="ddlType" runat="server">
    <asp:ListItem Value="t">单行文本</asp:ListItem><asp:ListItem Value="m">多行文本</asp:ListItem>
    <asp:ListItem Value="r">单选</asp:ListItem><asp:ListItem Value="c">多选</asp:ListItem>
    <asp:ListItem Value="l">下拉列表</asp:ListItem><asp:ListItem Value="shortTime">日期</asp:ListItem>
  </asp:DropDownList></td></tr>
  <tr><td>必填：</td><td><asp:DropDownList ID="ddlRequired" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:DropDownList></td></tr>
  <tr><td>说明：</td><td><asp:TextBox ID="txtLabe2" runat="server" /></td></tr>
  <tbody id="textRows">
  <tr><td>高度(行)：</td><td><asp:TextBox ID="txtheight" runat="server" Columns="4" /></td></tr>
  <tr><td>宽度(字)：</td><td><asp:TextBox ID="txtwidth" runat="server" Columns="4" /></td></tr>
  <tr><td>最大长度：</td><td><asp:TextBox ID="txttmaxlength" runat="server" Columns="4" /> (空为 20)</td></tr>
  <tr><td>验证：</td><td><asp:DropDownList ID="ddlgaoji" runat="server">
    <asp:ListItem Value="0">无</asp:ListItem><asp:ListItem Value="1">数字</asp:ListItem><asp:ListItem Value="2">Email</asp:ListItem>
    <asp:ListItem Value="3">身份证</asp:ListItem><asp:ListItem Value="4">日期</asp:ListItem>
  </asp:DropDownList></td></tr>
  <tr><td>支付页显示：</td><td><asp:RadioButtonList ID="ddlkq" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
    <asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">姓名</asp:ListItem><asp:ListItem Value="2">商品</asp:ListItem>
  </asp:RadioButtonList></td></tr>
  </tbody>
  <tr><td></td><td><asp:Button ID="btnSub" runat="server" Text="保存" OnClick="btnSub_Click" /> <a href='form.aspx?id=<%= Server.UrlEncode(Request["fid"]) %>&amp;name=<%= Server.UrlEncode(Request["name"]) %>'>返回</a></td></tr>
</table>
</form>
</body>
</html>
