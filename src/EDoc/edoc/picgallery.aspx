<%@ Page Language="C#" MasterPageFile="~/edoc/edoc.master" Inherits="edoc.edoc.FolderMgr" %>
<%@ Register Assembly="EDoc" Namespace="SiteUtils" TagPrefix="cc1" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<table class="gallery"><tr>
    <td class="tree">
        <asp:TreeView ID="TreeView1" runat="server" OnPreRender="tvFolders_PreRender" SelectedNodeStyle-CssClass="selected">
            <Nodes><asp:TreeNode Text="公司图片库" Value="0" NavigateUrl="~/edoc/picgallery.aspx" /></Nodes>
        </asp:TreeView>
    </td>
    <td class="main">
        <div class="path"><asp:Label ID="lbl_currentpath" runat="server" /></div>
        <asp:DataList ID="dl_topcategory" runat="server" RepeatColumns="6" RepeatDirection="Horizontal">
            <ItemTemplate><a class="folder" href="picgallery.aspx?treeid=<%# Eval("treeid") %>"><%# HttpUtility.HtmlEncode(Eval("foldername")) %></a></ItemTemplate>
        </asp:DataList>
        <asp:DataList ID="dl_files" runat="server" RepeatColumns="4" RepeatDirection="Horizontal">
            <ItemTemplate>
                <a class="pic" href="preview.aspx?id=<%# Eval("id") %>&treeid=<%# Eval("treeid") %>"><img src="previewimg.ashx?id=<%# Eval("id") %>" alt="" /><br /><%# HttpUtility.HtmlEncode(RemoveExt(Eval("filename"))) %></a>
            </ItemTemplate>
        </asp:DataList>
        <cc1:CollectionPager ID="cp1" runat="server" PageSize="12" />
    </td>
</tr></table>
</asp:Content>
