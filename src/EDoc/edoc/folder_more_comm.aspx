<%@ Page Language="C#" MasterPageFile="~/edoc/basic.master" Inherits="edoc.edoc.folder_more_comm" %>
<%@ Register Assembly="EDoc" Namespace="SiteUtils" TagPrefix="cc1" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Repeater ID="rpt_comm" runat="server">
        <ItemTemplate>
            <div class="comm"><b><%# Eval("username") %></b> <%# Eval("adddate", "{0:yyyy-MM-dd HH:mm}") %> 评分 <%# Eval("point") %>
                <p><%# Eval("comments") %></p></div>
        </ItemTemplate>
    </asp:Repeater>
    <cc1:CollectionPager ID="cp1" runat="server" />
</asp:Content>
