<%@ Page Language="C#" Inherits="more" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>共享目录</title></head>
<body>
    <p><asp:HyperLink ID="hl_pfolder" runat="server" NavigateUrl="~/more.aspx?path=/qs">共享目录</asp:HyperLink> <asp:Label ID="lb_pfolder" runat="server" /></p>
    <asp:DataList ID="dl_subfolder" runat="server">
        <ItemTemplate>
            <a class="<%# Eval("Ext") %>" href="<%# (bool)Eval("IsFolder") ? "more.aspx?path=" + Server.UrlEncode(Eval("VirtualPath").ToString()) : Eval("VirtualPath") %>"><%# Eval("FolderName") %></a>
            <%# (bool)Eval("IsFolder") ? "(" + Eval("SubFolderCount") + ")" : "" %>
        </ItemTemplate>
    </asp:DataList>
</body>
</html>
