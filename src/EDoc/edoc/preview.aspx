<%@ Page Language="C#" MasterPageFile="~/edoc/basic.master" Inherits="edoc.edoc.preview" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div class="img"><asp:Label ID="lbl_img" runat="server" /></div>
    <p><asp:Label ID="lbl_filename" runat="server" /> <asp:Label ID="lbl_username" runat="server" /> <asp:Label ID="lbl_createdate" runat="server" /></p>
    <p><asp:Label ID="lbl_note" runat="server" /></p>
    <p><asp:Label ID="lbl_source" runat="server" /></p>
    <p><asp:HyperLink ID="hl_prev" runat="server" /> <asp:HyperLink ID="hl_next" runat="server" /></p>
</asp:Content>
