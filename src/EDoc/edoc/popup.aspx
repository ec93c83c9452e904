<%@ Page Language="C#" Inherits="Portal.Portals.Popup" %>
<%@ Register Assembly="EDoc" Namespace="Dotnetcms.Controls" TagPrefix="cc1" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>选择</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hf_types" runat="server" />
        <p><asp:TextBox ID="txtAD" runat="server" /> <asp:Button ID="Search" runat="server" Text="查找" OnClick="Search_Click" /></p>
        <cc1:xMover ID="BhMover1" runat="server" />
        <asp:Button ID="btn_add" runat="server" Text="添加" OnClick="btn_add_Click" />
    </form>
</body>
</html>
