<%@ Page Language="C#" AutoEventWireup="true" Inherits="Mitevia.Web.admin.add_admin" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>管理员</title></head>
<body>
<form id="f" runat="server">
<h3>添加/修改管理员 <a href="admin.aspx" style="font-size:14px">返回列表</a></h3>
<table>
  <tr><td>用户名：</td><td><asp:TextBox ID="txtUserName" runat="server" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtUserName" ErrorMessage="请输入用户名" /></td></tr>
  <tr><td>密码：</td><td><asp:TextBox ID="txtPassWord" runat="server" TextMode="Password" /></td></tr>
  <tr><td>确认密码：</td><td><asp:TextBox ID="txtSubPass" runat="server" TextMode="Password" /><asp:HiddenField ID="HF_Pwd" runat="server" /></td></tr>
  <tr><td>权限：</td><td><asp:CheckBoxList ID="CBList_Visit" runat="server" RepeatColumns="5" RepeatDirection="Horizontal" />
    <asp:Button ID="Bt_AllSelect" runat="server" Text="全选" CausesValidation="false" OnClick="Bt_AllSelect_Click" /></td></tr>
  <tr><td></td><td><asp:Button ID="Button1" runat="server" Text="保存" OnClick="Button1_Click" />
    <asp:Button ID="Button2" runat="server" Text="重置" CausesValidation="false" OnClick="Button2_Click" /></td></tr>
</table>
</form>
</body>
</html>
