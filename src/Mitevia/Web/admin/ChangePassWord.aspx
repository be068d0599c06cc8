<%@ Page Language="C#" AutoEventWireup="true" Inherits="mitevia.web.admin.ChangePassWord" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>修改密码</title></head>
<body>
<form id="Form1" runat="server">
<h3>修改密码</h3>
<table>
  <tr><td>用户名：</td><td><asp:Label ID="lbUserName" runat="server" /></td></tr>
  <tr><td>旧密码：</td><td><asp:TextBox ID="txtOldPss" runat="server" TextMode="Password" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtOldPss" ErrorMessage="请输入旧密码" Display="None" /></td></tr>
  <tr><td>新密码：</td><td><asp:TextBox ID="txtNewPss" runat="server" TextMode="Password" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtNewPss" ErrorMessage="请输入新密码" Display="None" /></td></tr>
  <tr><td>确认新密码：</td><td><asp:TextBox ID="txtSubPss" runat="server" TextMode="Password" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="txtSubPss" ErrorMessage="请再次输入新密码" Display="None" /></td></tr>
  <tr><td></td><td><asp:Button ID="btnSub" runat="server" Text="修改" OnClick="btnSub_Click" /></td></tr>
</table>
<asp:ValidationSummary ID="ValidationSummary1" runat="server" ShowMessageBox="true" ShowSummary="false" />
</form>
</body>
</html>
