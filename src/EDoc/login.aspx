<%-- Stand-in for the Windows (domain) sign-in that IIS gave: signs in a user of users_users by login name
     with Forms authentication and sends him back (ReturnUrl, else edoc/); an unknown or empty name is refused. --%>
<%@ Page Language="C#" %>
<%@ Import Namespace="System.Data.SqlClient" %>
<script runat="server">
    protected void btn_login_Click(object sender, EventArgs e)
    {
        string name = txt_login.Text.Trim();
        object uid = name == "" ? null : DBHelper.Instance.ExeScalar("select uid from users_users where username=@username",
            new SqlParameter[] { new SqlParameter("@username", name) });
        if (uid == null)
        {
            lbl_msg.Text = "用户不存在 Unknown login name";
            return;
        }
        FormsAuthentication.SetAuthCookie(name, false);
        string back = Request.QueryString["ReturnUrl"];
        Response.Redirect(string.IsNullOrEmpty(back) || !back.StartsWith("/") ? "~/edoc/" : back);
    }
</script>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>登录 EDoc</title></head>
<body>
    <form id="form1" runat="server">
        <p>登录名：<asp:TextBox ID="txt_login" runat="server" /> <asp:Button ID="btn_login" runat="server" Text="登录" OnClick="btn_login_Click" /></p>
        <p><asp:Label ID="lbl_msg" runat="server" ForeColor="Red" /></p>
    </form>
</body>
</html>
