<%@ Page Language="C#" AutoEventWireup="true" Inherits="Mitevia.Web.admin.index" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>后台管理</title></head>
<frameset rows="50,*" border="1">
  <frame name="top" src="top.aspx" scrolling="no" />
  <frameset cols="170,*">
    <frame name="left" src="left.aspx" />
    <frame name="main" src="FormType.aspx" />
  </frameset>
</frameset>
</html>
