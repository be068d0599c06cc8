<%@ Page Language="C#" AutoEventWireup="true" Inherits="Mitevia.Web.admin.Login" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>管理员登录</title></head>
<body>
<form id="Form1" runat="server">
<table style="margin:80px auto;border:1px solid #ccc;padding:20px">
  <tr><td colspan="2"><h3>管理员登录</h3></td></tr>
  <tr><td>用户名：</td><td><asp:TextBox ID="txtUserName" runat="server" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtUserName" ErrorMessage="请输入用户名" Display="None" /></td></tr>
  <tr><td>密　码：</td><td><asp:TextBox ID="txtPassWord" runat="server" TextMode="Password" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtPassWord" ErrorMessage="请输入密码" Display="None" /></td></tr>
  <tr><td>验证码：</td><td><asp:TextBox ID="txtCode" runat="server" Width="60" /> <img src="NumCode.aspx" alt="验证码" onclick="this.src='NumCode.aspx?'+Math.random()" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="txtCode" ErrorMessage="请输入验证码" Display="None" /></td></tr>
  <tr><td></td><td><asp:ImageButton ID="ImageButton1" runat="server" ImageUrl="images/login.gif" AlternateText="登录" OnClick="ImageButton1_Click" /></td></tr>
</table>
<asp:ValidationSummary ID="ValidationSummary1" runat="server" ShowMessageBox="true" ShowSummary="false" />
</form>
</body>
</html>
