<%@ Page Language="C#" MasterPageFile="~/edoc/basic.master" Inherits="edoc.edoc.NewPage" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Panel ID="pnl_new" runat="server" Visible="false">
        <p>上级目录：<asp:Label ID="lbl_parent" runat="server" /></p>
        <p>目录名称：<asp:TextBox ID="txt_foldername" runat="server" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txt_foldername" ErrorMessage="请输入目录名称" ValidationGroup="new" /></p>
        <p>说明：<asp:TextBox ID="txt_note" runat="server" TextMode="MultiLine" /></p>
        <asp:Button ID="btn_Submit" runat="server" Text="新建" OnClick="btn_Submit_Click" ValidationGroup="new" />
    </asp:Panel>
    <asp:Panel ID="pnl_edit" runat="server" Visible="false">
        <p>目录：<asp:Label ID="lbl_foldername2" runat="server" /></p>
        <p>新名称：<asp:TextBox ID="txt_newfoldername2" runat="server" /></p>
        <p>说明：<asp:TextBox ID="txt_note2" runat="server" TextMode="MultiLine" /></p>
        <asp:Button ID="btn_edit" runat="server" Text="保存" OnClick="btn_edit_Click" />
    </asp:Panel>
    <asp:Panel ID="pnl_del" runat="server" Visible="false">
        <p>删除目录：<asp:Label ID="lbl_foldername" runat="server" /></p>
        <asp:Button ID="btn_del" runat="server" Text="删除" OnClick="btn_del_Click" />
    </asp:Panel>
    <asp:Panel ID="pnl_move" runat="server" Visible="false">
        <p>移动目录：<asp:Label ID="lbl_foldername3" runat="server" /></p>
        <p>移到：<asp:DropDownList ID="ddl_parentname" runat="server"><asp:ListItem Value="0">总公司文档</asp:ListItem></asp:DropDownList></p>
        <asp:Button ID="btn_move" runat="server" Text="移动" OnClick="btn_move_Click" />
    </asp:Panel>
</asp:Content>
