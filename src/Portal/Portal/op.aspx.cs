/*
 * Switches edit mode for the session: op=1 stores "1" in Session edit, and any other value clears
 * it. The user then goes back to the referring page when the browser sent one.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SiteUtils;

namespace Portal.Portal
{
    public partial class op : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["op"]=="1")
            {
                Session["edit"] = "1";
            }
            else
            {
                Session["edit"] = null;
            }

            if (Request.UrlReferrer != null)
            {
                Response.Redirect(Request.UrlReferrer.ToString());
            }
        }
    }
}
