<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="mitevia.web.admin.Add_FormType" %>
<%@ Register Assembly="mitevia.web" Namespace="FredCK.FCKeditorV2" TagPrefix="FCKeditorV2" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>订单分类</title></head>
<body>
<form id="form1" runat="server">
<h3>订单分类</h3>
<p><a href="FormType.aspx">分类列表</a></p>
<table>
  <tr><td>分类名称：</td><td><asp:TextBox ID="txtName" runat="server" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtName" ErrorMessage="请输入分类名称" Display="None" /></td></tr>
  <tr><td>页面标题：</td><td><asp:TextBox ID="txtTitle" runat="server" /></td></tr>
  <tr><td>价格：</td><td><asp:TextBox ID="txtJg" runat="server" /></td></tr>
  <tr><td>网上支付：</td><td><asp:RadioButton ID="rdbAdvshowY" runat="server" GroupName="advshow" Text="是" Checked="true" /><asp:RadioButton ID="rdbAdvshowN" runat="server" GroupName="advshow" Text="否" /></td></tr>
  <tr><td>前台显示：</td><td><asp:RadioButton ID="rdbSeeY" runat="server" GroupName="see" Text="是" Checked="true" /><asp:RadioButton ID="rdbSeeN" runat="server" GroupName="see" Text="否" /></td></tr>
  <tr><td>上传附件：</td><td><asp:RadioButton ID="rdbFjY" runat="server" GroupName="fj" Text="是" Checked="true" /><asp:RadioButton ID="rdbFjN" runat="server" GroupName="fj" Text="否" /></td></tr>
  <tr><td>滚动：</td><td><asp:RadioButton ID="rdbAd_viewY" runat="server" GroupName="ad_view" Text="是" /><asp:RadioButton ID="rdbAd_viewN" runat="server" GroupName="ad_view" Text="否" Checked="true" /></td></tr>
  <tr><td>模板：</td><td><asp:DropDownList ID="ddl_Templates" runat="server"><asp:ListItem Value="0">默认模板</asp:ListItem></asp:DropDownList></td></tr>
  <tr><td>状态：</td><td><asp:TextBox ID="txtZt" runat="server" /></td></tr>
  <tr><td>简介：</td><td><asp:TextBox ID="txtBody" runat="server" TextMode="MultiLine" Rows="4" Columns="60" /></td></tr>
  <tr><td>提交后内容：</td><td><FCKeditorV2:FCKeditor ID="ad" runat="server" Height="200px" /></td></tr>
  <tr><td></td><td><asp:Button ID="btnSub" runat="server" Text="保存" OnClick="btnSub_Click" /></td></tr>
</table>
<asp:ValidationSummary ID="ValidationSummary1" runat="server" ShowMessageBox="true" ShowSummary="false" />
</form>
</body>
</html>
