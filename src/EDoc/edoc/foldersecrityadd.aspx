<%@ Page Language="C#" Inherits="edoc.edoc.foldersecrityadd" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>添加权限</title>
    <script src="/node_modules/jquery/dist/jquery.min.js"></script>
    <script src="/node_modules/layui-layer/dist/layer.js"></script>
    <script>
        function pick(type) { layer.open({ type: 2, area: ['680px', '460px'], content: 'popup.aspx?type=' + type }); }
        function SetUser(list) {
            var box = document.getElementById('<%= txt_user.ClientID %>');
            var names = list.split('#').filter(function (n) { return n != ''; });
            box.value = (box.value ? box.value + ',' : '') + names.join(',');
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:RadioButtonList ID="rpt_roletype" runat="server" RepeatDirection="Horizontal">
            <asp:ListItem Value="user" Selected="True">用户</asp:ListItem>
            <asp:ListItem Value="group">组</asp:ListItem>
        </asp:RadioButtonList>
        <p><asp:TextBox ID="txt_user" runat="server" Columns="60" />
            <a href="#" onclick="pick('user'); return false;">选择用户</a> <a href="#" onclick="pick('group'); return false;">选择组</a></p>
        <p>多个名称以 , 或 ; 分隔</p>
        <asp:LinkButton ID="Add" runat="server" Text="添加" OnClick="Add_Click" />
    </form>
</body>
</html>
