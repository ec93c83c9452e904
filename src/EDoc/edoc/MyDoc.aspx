<%@ Page Language="C#" MasterPageFile="~/edoc/edoc.master" Inherits="edoc.edoc.MyDoc" %>
<%@ Register Assembly="EDoc" Namespace="SiteUtils" TagPrefix="cc1" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div class="filter"><a href="MyDoc.aspx">全部</a> <a href="MyDoc.aspx?t=pdf">PDF</a> <a href="MyDoc.aspx?t=jpg">图片</a> <a href="MyDoc.aspx?t=office">Office</a> <a href="MyDoc.aspx?t=dwg">DWG</a></div>
    <table class="list">
    <asp:Repeater ID="rpt_list" runat="server" OnItemDataBound="rpt_list_ItemDataBound">
        <ItemTemplate>
            <tr class="doc">
                <td><a href="binn.ashx?id=<%# Eval("id") %>&guid=<%# Eval("guid") %>" target="_blank"><%# HttpUtility.HtmlEncode(RemoveExt(Eval("filename"))) %></a>.<%# Eval("ext") %></td>
                <td><asp:Label ID="lblSize" runat="server" />K</td>
                <td><asp:Label ID="lblusername" runat="server" /></td>
                <td><asp:Label ID="lbl_createdate" runat="server" /></td>
            </tr>
        </ItemTemplate>
    </asp:Repeater>
    </table>
    <cc1:CollectionPager ID="cp1" runat="server" />
    <asp:HiddenField ID="hf_pagesize" runat="server" Value="10" />
</asp:Content>
