<%@ Page Language="C#" AutoEventWireup="true" Inherits="mitevia.web.admin.Config" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>支付设置</title></head>
<body>
<form id="Form1" runat="server">
<h3>支付设置</h3>
<asp:DataList ID="DataList1" runat="server" OnItemDataBound="DataList1_ItemDataBound">
  <ItemTemplate>
    <table>
      <tr><td colspan="2"><b><%# Eval("jk") %></b>
        <asp:TextBox ID="txtConfigId" runat="server" Text='<%# Eval("id") %>' style="display:none" />
        <asp:TextBox ID="TextBox11" runat="server" Text='<%# Eval("look") %>' style="display:none" /></td></tr>
      <tr><td>商户号：</td><td><asp:TextBox ID="txtId" runat="server" Text='<%# Eval("merchant_id") %>' /></td></tr>
      <tr><td>密钥：</td><td><asp:TextBox ID="txtKey" runat="server" Text='<%# Eval("merchant_key") %>' /></td></tr>
      <tr><td>状态：</td><td><asp:DropDownList ID="ddlIsView" runat="server"><asp:ListItem Value="1">开启</asp:ListItem><asp:ListItem Value="0">关闭</asp:ListItem></asp:DropDownList></td></tr>
    </table>
  </ItemTemplate>
</asp:DataList>
<table>
  <tr><td colspan="2"><b><asp:Label ID="txtzfbName" runat="server" /></b></td></tr>
  <tr><td>合作者身份(ID)：</td><td><asp:TextBox ID="txtzfbId" runat="server" /></td></tr>
  <tr><td>安全校验码(Key)：</td><td><asp:TextBox ID="txtzfbKey" runat="server" /></td></tr>
  <tr><td>支付宝账号：</td><td><asp:TextBox ID="txtzfbSel" runat="server" /></td></tr>
  <tr><td>状态：</td><td><asp:DropDownList ID="ddlzfbShow" runat="server"><asp:ListItem Value="1">开启</asp:ListItem><asp:ListItem Value="0">关闭</asp:ListItem></asp:DropDownList></td></tr>
  <tr><td colspan="2"><b><asp:Label ID="Label1" runat="server" /></b></td></tr>
  <tr><td>PayPal 账号：</td><td><asp:TextBox ID="txtUser" runat="server" /></td></tr>
  <tr><td>币种：</td><td><asp:CheckBoxList ID="cb_currcode" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="0">CNY</asp:ListItem><asp:ListItem Value="1">USD</asp:ListItem></asp:CheckBoxList></td></tr>
  <tr><td>状态：</td><td><asp:DropDownList ID="ddlpayShow" runat="server"><asp:ListItem Value="1">开启</asp:ListItem><asp:ListItem Value="0">关闭</asp:ListItem></asp:DropDownList></td></tr>
  <tr><td colspan="2"><b>货到付款</b></td></tr>
  <tr><td>状态：</td><td><asp:DropDownList ID="ddlhuodao" runat="server"><asp:ListItem Value="1">开启</asp:ListItem><asp:ListItem Value="0">关闭</asp:ListItem></asp:DropDownList></td></tr>
  <tr><td></td><td><asp:Button ID="tbnSub" runat="server" Text="保存" OnClick="tbnSub_Click" /></td></tr>
</table>
</form>
</body>
</html>
