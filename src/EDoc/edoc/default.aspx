<%@ Page Language="C#" MasterPageFile="~/edoc/edoc.master" Inherits="edoc.edoc.Default" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Repeater ID="rpt_topfolder" runat="server">
        <ItemTemplate>
            <div class="topfolder">
                <h3><a href="docs.aspx?treeid=<%# Eval("id") %>"><%# HttpUtility.HtmlEncode(Eval("foldername")) %></a></h3>
                <asp:Repeater ID="rpt_sub" runat="server" DataSource='<%# GetSub(Eval("id")) %>'>
                    <ItemTemplate><a class="subfolder" href="docs.aspx?treeid=<%# Eval("id") %>"><%# HttpUtility.HtmlEncode(Eval("foldername")) %></a> </ItemTemplate>
                </asp:Repeater>
            </div>
        </ItemTemplate>
    </asp:Repeater>
</asp:Content>
