<%@ Page Language="C#" Inherits="edoc.admin._default" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>EDoc 管理</title></head>
<body>
    <h2>EDoc 管理</h2>
    <p><a href="../edoc/default.aspx">文档库</a> <a href="../more.aspx?path=/qs">共享目录</a></p>
</body>
</html>
