<%@ Page Language="C#" MasterPageFile="~/edoc/basic.master" Inherits="edoc.edoc.folder_comm" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <p>评论：<asp:TextBox ID="txt_comms" runat="server" TextMode="MultiLine" /></p>
    <p>评分：<asp:TextBox ID="txt_score" runat="server" Text="5" /></p>
    <asp:Button ID="btn_comm" runat="server" Text="发表" OnClick="btn_comm_Click" />
</asp:Content>
