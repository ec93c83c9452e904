<%@ Page Language="C#" MasterPageFile="~/edoc/basic.master" Inherits="edoc.edoc.foldersecurity" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:HyperLink ID="hl_addright" runat="server" Text="添加权限" />
    <asp:GridView ID="GridView1" runat="server" DataSourceID="SqlDataSource1" DataKeyNames="id" AutoGenerateColumns="false">
        <Columns>
            <asp:BoundField DataField="name" HeaderText="用户/组" />
            <asp:BoundField DataField="attribute" HeaderText="类型" />
            <asp:TemplateField HeaderText="权限"><ItemTemplate><%# GetRightName(Eval("roletype")) %></ItemTemplate></asp:TemplateField>
            <asp:CommandField ShowDeleteButton="true" DeleteText="删除" />
        </Columns>
    </asp:GridView>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:edoc %>"
        SelectCommand="select id, name, attribute, roletype from edoc_foldersecurity where treeid=@treeid order by roletype, id"
        DeleteCommand="delete from edoc_foldersecurity where id=@id">
        <SelectParameters><asp:QueryStringParameter Name="treeid" QueryStringField="treeid" Type="Int32" DefaultValue="0" /></SelectParameters>
        <DeleteParameters><asp:Parameter Name="id" Type="Int32" /></DeleteParameters>
    </asp:SqlDataSource>
    <asp:HiddenField ID="hf_menuid" runat="server" />
</asp:Content>
