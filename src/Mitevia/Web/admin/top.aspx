<%@ Page Language="C#" AutoEventWireup="true" Inherits="mitevia.web.admin.top" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>top</title></head>
<body style="margin:0;padding:12px;background:#eef">
<b>在线订单表单 后台管理</b>
<span style="float:right"><a href="../index.aspx" target="_blank">网站首页</a> | <a href="index.aspx?action=exit" target="_top">退出</a></span>
</body>
</html>
