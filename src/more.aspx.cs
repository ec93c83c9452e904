/*
 * Lists the contents of the folder named in the path query string in a DataList on first load.
 * Postbacks and requests without path bind nothing.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class more : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            if (Request.QueryString["path"] != null)
            {
                // The path is URL-decoded before GetSubFolder adds any missing leading slash and
                // maps it to disk.
                ScanFileCollection collInfo = ScanFile.GetSubFolder(Server.UrlDecode(Request.QueryString["path"]));
                dl_subfolder.DataSource = collInfo;
                dl_subfolder.DataBind();
            }
        }

    }
}
