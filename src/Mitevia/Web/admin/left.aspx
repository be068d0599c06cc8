<%@ Page Language="C#" AutoEventWireup="true" Inherits="Mitevia.Web.admin.left" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>menu</title></head>
<body style="font-size:14px;line-height:1.8">
<b>表单管理</b><br />
<a href="FormType.aspx" target="main">表单列表</a><br />
<a href="Add_FormType.aspx" target="main">添加表单</a><br />
<b>订单管理</b><br />
<a href="FormType.aspx" target="main">按表单查看订单</a><br />
<b>系统设置</b><br />
<a href="Template.aspx" target="main">模板管理</a><br />
<a href="AddTemplate.aspx" target="main">添加模板</a><br />
<a href="Config.aspx" target="main">支付参数</a><br />
<b>管理员</b><br />
<a href="admin.aspx" target="main">管理员列表</a><br />
<a href="add_admin.aspx" target="main">添加管理员</a><br />
<a href="ChangePassWord.aspx" target="main">修改密码</a><br />
<a href="index.aspx?action=exit" target="_top">退出登录</a>
</body>
</html>
