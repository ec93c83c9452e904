<%@ Page Language="C#" MasterPageFile="~/edoc/basic.master" Inherits="edoc.edoc.folder_more_comm" %>
<%@ Register Assembly="EDoc" Namespace="SiteUtils" TagPrefix="cc1" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<script>
    function delComm(id) { if (confirm('删除此评论？')) $.get('ajax/doc_op.aspx', { id: id, t: 'delcomm' }, function () { location.reload(); }); }
</script>
    <asp:Repeater ID="rpt_comm" runat="server">
        <ItemTemplate>
            <div class="comm"><b><%# HttpUtility.HtmlEncode(Eval("username")) %></b> <%# Eval("adddate", "{0:yyyy-MM-dd HH:mm}") %> 评分 <%# Eval("point") %>
                <a href="#" onclick="delComm(<%# Eval("id") %>); return false;">删除</a>
                <p><%# Eval("comments") %></p></div>
        </ItemTemplate>
    </asp:Repeater>
    <cc1:CollectionPager ID="cp1" runat="server" />
</asp:Content>
