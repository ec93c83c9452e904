<%@ Page Language="C#" Inherits="edoc.edoc.RootDoc" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>顶级目录</title></head>
<body>
    <form id="form1" runat="server">
        <p>新顶级目录：<asp:TextBox ID="txt_foldername" runat="server" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txt_foldername" ErrorMessage="请输入目录名称" ValidationGroup="add" />
            <asp:Button ID="btn_add" runat="server" Text="添加" OnClick="btn_add_Click" ValidationGroup="add" /></p>
        <asp:GridView ID="gv_list" runat="server" DataSourceID="sds" DataKeyNames="id" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundField DataField="id" HeaderText="ID" ReadOnly="true" />
                <asp:BoundField DataField="foldername" HeaderText="目录名称" />
                <asp:CommandField ShowEditButton="true" ShowDeleteButton="true" EditText="修改" DeleteText="删除" UpdateText="保存" CancelText="取消" />
            </Columns>
        </asp:GridView>
        <asp:SqlDataSource ID="sds" runat="server" ConnectionString="<%$ ConnectionStrings:edoc %>"
            SelectCommand="select id, foldername from edoc_folder where parentid=0 and isdelete=0 order by id"
            UpdateCommand="update edoc_folder set foldername=@foldername where id=@id"
            DeleteCommand="update edoc_folder set isdelete=1 where id=@id">
            <UpdateParameters><asp:Parameter Name="foldername" Type="String" /><asp:Parameter Name="id" Type="Int32" /></UpdateParameters>
            <DeleteParameters><asp:Parameter Name="id" Type="Int32" /></DeleteParameters>
        </asp:SqlDataSource>
    </form>
</body>
</html>
