<%@ Page Language="C#" MasterPageFile="~/edoc/basic.master" Inherits="edoc.edoc.Doc_ViewNote" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:TextBox ID="txt_note" runat="server" TextMode="MultiLine" Rows="10" Columns="60" /><br />
    <asp:Button ID="btnsave" runat="server" Text="保存" OnClick="btnsave_Click" />
</asp:Content>
