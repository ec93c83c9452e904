<%@ Page Language="C#" MasterPageFile="~/edoc/edoc.master" Inherits="edoc.edoc.docs" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<script>
    function renameDoc(id, name) { var n = prompt('新文件名', name); if (n) $.get('ajax/doc_op.aspx', { id: id, t: 'rename', newname: encodeURIComponent(n) }, function () { location.reload(); }); }
    function delDoc(id) { if (confirm('删除此文档？')) $.get('ajax/doc_op.aspx', { id: id, t: 'del' }, function () { location.reload(); }); }
</script>
<table class="docs"><tr>
    <td class="tree"><asp:TreeView ID="TreeView1" runat="server" OnPreRender="tvFolders_PreRender" SelectedNodeStyle-CssClass="selected" ExpandDepth="0" /></td>
    <td class="main">
        <div class="path"><asp:Literal ID="lbl_currentpath" runat="server" /></div>
        <div class="search"><asp:TextBox ID="txt_key" runat="server" /> <asp:Image ID="btn_search" runat="server" ImageUrl="~/edoc/images/folder.png" /></div>
        <asp:PlaceHolder ID="pl_note" runat="server"><div class="note"><asp:Label ID="lbl_note" runat="server" /></div></asp:PlaceHolder>
        <table class="list">
        <asp:Repeater ID="rpt_list" runat="server" OnItemDataBound="rpt_list_ItemDataBound">
            <ItemTemplate>
                <tr class="doc">
                    <td><a href="binn.ashx?id=<%# Eval("id") %>&guid=<%# Eval("guid") %>" target="_blank"><%# HttpUtility.HtmlEncode(RemoveExt(Eval("filename"))) %></a>.<%# Eval("ext") %></td>
                    <td><%# Eval("size", "{0:0.0}") %>K</td>
                    <td><asp:Label ID="lblusername" runat="server" /></td>
                    <td><asp:Label ID="lbl_createdate" runat="server" /></td>
                    <td><%# Eval("click") %></td>
                    <td>
                        <a href="#" onclick="openPop('UpdateDoc.aspx?id=<%# Eval("id") %>'); return false;">新版本</a>
                        <a href="#" onclick="openPop('Doc_viewlog.aspx?id=<%# Eval("id") %>'); return false;">历史版本</a>
                        <a href="#" onclick="openPop('Doc_ViewNote.aspx?id=<%# Eval("id") %>'); return false;">备注</a>
                        <a href="#" onclick="renameDoc(<%# Eval("id") %>, '<%# HttpUtility.JavaScriptStringEncode(Eval("filename").ToString()) %>'); return false;">重命名</a>
                        <a href="#" onclick="delDoc(<%# Eval("id") %>); return false;">删除</a>
                    </td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
        </table>
        <div class="pages"><asp:Literal ID="lbl_pagesize" runat="server" /></div>
        <asp:HiddenField ID="hf_pagesize" runat="server" Value="10" />
        <asp:PlaceHolder ID="pl_upload" runat="server" />
    </td>
    <td class="tools" id="td_right" runat="server">
        <a href="#" onclick="openPop('NewPage.aspx?action=add&treeid=<%= _treeid %>'); return false;">新建子目录</a><br />
        <a href="#" onclick="openPop('NewPage.aspx?action=edit&treeid=<%= _treeid %>'); return false;">修改目录</a><br />
        <a href="#" onclick="openPop('NewPage.aspx?action=del&treeid=<%= _treeid %>'); return false;">删除目录</a><br />
        <a href="#" onclick="openPop('NewPage.aspx?action=move&treeid=<%= _treeid %>'); return false;">移动目录</a><br />
        <a href="#" onclick="openPop('rootdoc.aspx'); return false;">顶级目录</a><br />
        <a href="#" onclick="openPop('foldersecurity.aspx?treeid=<%= _treeid %>&roletype=0'); return false;">只读权限</a><br />
        <a href="#" onclick="openPop('foldersecurity.aspx?treeid=<%= _treeid %>&roletype=1'); return false;">读写权限</a><br />
        <a href="#" onclick="openPop('foldersecurity.aspx?treeid=<%= _treeid %>&roletype=2'); return false;">管理权限</a><br />
        <a href="#" onclick="openPop('folder_comm.aspx?treeid=<%= _treeid %>'); return false;">评论</a><br />
        <a href="#" onclick="openPop('folder_more_comm.aspx?treeid=<%= _treeid %>'); return false;">全部评论</a>
    </td>
</tr></table>
</asp:Content>
