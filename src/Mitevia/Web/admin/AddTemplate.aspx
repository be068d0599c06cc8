<%@ Page Language="C#" AutoEventWireup="true" Inherits="mitevia.web.admin.AddTemplate" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>添加模板</title></head>
<body>
<form id="Form1" runat="server">
<h3>添加模板</h3>
<table>
  <tr><td>样式文件名：</td><td><asp:TextBox ID="txtUserName" runat="server" /> (如 default.css)
    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtUserName" ErrorMessage="请输入样式文件名" Display="None" /></td></tr>
  <tr><td>文件夹：</td><td><asp:TextBox ID="txtPassWord" runat="server" /> (Template 下的文件夹)
    <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtPassWord" ErrorMessage="请输入文件夹" Display="None" /></td></tr>
  <tr><td></td><td><asp:Button ID="Button1" runat="server" Text="添加" OnClick="Button1_Click" /> <a href="Template.aspx">返回</a></td></tr>
</table>
<asp:ValidationSummary ID="ValidationSummary1" runat="server" ShowMessageBox="true" ShowSummary="false" />
</form>
</body>
</html>
