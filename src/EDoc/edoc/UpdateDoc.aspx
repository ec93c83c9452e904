<%@ Page Language="C#" MasterPageFile="~/edoc/basic.master" Inherits="edoc.edoc.UpdateDoc" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <p>允许的类型：<asp:Label ID="lbl_allow" runat="server" /></p>
    <p>新版本：<asp:FileUpload ID="f1" runat="server" /></p>
    <p>说明：<asp:TextBox ID="txt_comm" runat="server" TextMode="MultiLine" /></p>
    <asp:Button ID="Button1" runat="server" Text="更新" OnClick="Button1_Click" />
</asp:Content>
