<%@ Page Language="C#" AutoEventWireup="true" Inherits="mitevia.web.SetUp" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>安装设置</title></head>
<body>
<form id="form1" runat="server">
<h3><asp:Literal ID="Literal1" runat="server" Text="安装设置" /></h3>
<p>网站文件夹名称：<asp:TextBox ID="tb_filename" runat="server" Text="Web" />
<asp:Button ID="BtSave" runat="server" Text="保存" OnClick="BtSave_Click" /></p>
</form>
</body>
</html>
