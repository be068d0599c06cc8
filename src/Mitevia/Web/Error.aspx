<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>出错了</title></head>
<body><p>您访问的表单不存在或已被删除。</p></body>
</html>
