<%@ Page Language="C#" Inherits="Vote.deny" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>没有权限</title></head>
<body>
    <form id="form1" runat="server">
        <h2>没有权限 Access denied</h2>
        <p>您没有访问此文档的权限。You may not open this document.</p>
    </form>
</body>
</html>
