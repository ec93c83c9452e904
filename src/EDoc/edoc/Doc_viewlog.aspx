<%@ Page Language="C#" MasterPageFile="~/edoc/basic.master" Inherits="edoc.edoc.Doc_viewlog" %>
<%@ Register Assembly="EDoc" Namespace="SiteUtils" TagPrefix="cc1" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <table class="list">
    <asp:Repeater ID="rpt_list" runat="server" OnItemDataBound="rpt_list_ItemDataBound">
        <ItemTemplate>
            <tr class="version">
                <td><a href="binn.ashx?id=<%# Eval("id") %>&table=docs_logs" target="_blank"><%# HttpUtility.HtmlEncode(RemoveExt(Eval("filename"))) %></a>.<%# Eval("ext") %></td>
                <td><asp:Label ID="lblSize" runat="server" />K</td>
                <td><asp:Label ID="lblusername" runat="server" /></td>
                <td><asp:Label ID="lbl_createdate" runat="server" /></td>
                <td><%# HttpUtility.HtmlEncode(Eval("note")) %></td>
            </tr>
        </ItemTemplate>
    </asp:Repeater>
    </table>
    <cc1:CollectionPager ID="cp1" runat="server" />
</asp:Content>
