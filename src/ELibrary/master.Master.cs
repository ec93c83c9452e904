/*
 * Master page code-behind that sets a public path prefix on every load and sends a search to
 * search.aspx with the URL-encoded term in the c query parameter.
 */
using System;
using System.Web;
using System.Web.UI.WebControls.WebParts;

namespace ELibrary
{
    public partial class master : System.Web.UI.MasterPage
    {
        public string pre = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // With a public folder named docs, pre becomes "/docs/".
            pre = "/" + Helper.PublicFolderName + "/";
        }

        protected void btn_removecache_click(object sender, EventArgs e)
        {
        }
        protected void SearchButton_Click(object sender, EventArgs e)
        {
            this.Response.Redirect("search.aspx?c=" + this.Server.UrlEncode(this.SearchTermTextBox.Text));
        }
    }
}
