<%@ Page Language="C#" AutoEventWireup="true" Inherits="MiteViaUpdate.IOSUpdate" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>数据库更新</title></head>
<body>
<form id="form1" runat="server">
<p><asp:Literal ID="Literal1" runat="server" /></p>
<p><asp:HyperLink ID="HyperLink1" runat="server" NavigateUrl="admin/login.aspx" Text="进入后台" /></p>
</form>
</body>
</html>
