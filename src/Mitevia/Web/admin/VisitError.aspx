<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>没有权限</title></head>
<body><p>对不起，您没有访问此页面的权限。</p></body>
</html>
