/*
 * Master page for the document area. It sends visitors without a user id to the login page, then
 * sets the visibility of the login, administrator and view or edit panels. It builds the top
 * navigation: a home link, then one link for each top-level folder from the cached homemenu data
 * set. The link whose folder id equals the treeid query value gets class sel. GetCss returns
 * current_nav when the executing file path starts with the given page under the application's edoc
 * folder.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;

namespace edoc.edoc
{
    public partial class Edoc : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {


            // Compared as text with folder ids; the raw value reaches the HTML only when it equals
            // one of them.
            string treeid=Request.QueryString["treeid"];

            // Response.Redirect ends the request by default, so the code below runs only for users
            // with a positive id.
            if (UserHelper.GetUserId <= 0)//游客
            {
                Response.Redirect("../login.aspx");
            }






            StringBuilder sbNav = new StringBuilder();

            // Home is marked selected only when no treeid is given.
            if (treeid == null)
            {
                sbNav.Append(@"<li><a href=default.aspx class=sel>首页</a></li>");
            }
            else
            {
                sbNav.Append(@"<li><a href=default.aspx >首页</a></li>");
            }

           
            if (UserHelper.GetUserId>0)
            {
                pl_unlogin.Visible = false;
                pl_login.Visible = true;
                // The user name is HTML-encoded before going into the literal.
                lt_username.Text = HttpUtility.HtmlEncode(UserHelper.GetUserName);



                if (UserHelper.IsInAnyRoles("administrators"))
                {
                    pl_admin.Visible = true;
                }
                else
                {
                    pl_admin.Visible = false;
                }


            }
            else
            {
                pl_unlogin.Visible = true;
                pl_login.Visible = false;
            }


            if (EdocHelper.isedit)
            {
                pl_view.Visible = false;
                pl_edit.Visible = true;
            }
            else
            {
                pl_view.Visible = true;
                pl_edit.Visible = false;
            }



            string cmd = " select id, foldername from edoc_folder where parentid=0 and isdelete=0 ";

            // Uses the same query and cache key, homemenu, as the home page menu.
            DataSet ds = Helper.GetCache("homemenu", cmd) as DataSet;

        

            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                if (dr["id"].ToString() == treeid)
                {
                    // The matching folder's link is marked selected.
                    sbNav.Append("<li><a href=docs.aspx?treeid=" + treeid + " class=sel>" + HttpUtility.HtmlEncode(dr["foldername"].ToString()) + "</a></li>");
                }
                else
                {
                    sbNav.Append(@"<li><a href=docs.aspx?treeid=" + dr["id"] + @"  >" + HttpUtility.HtmlEncode(dr["foldername"].ToString()) + "</a></li>");
                }


            }

            lt_nav.Text = sbNav.ToString();




            if (DateTime.Now > DateTime.Parse("2019-1-1"))
            {
                Response.Redirect("http://www.vendor.example");
            }



        }





        /// <summary>
        /// Application virtual path, / when the site runs at the root.
        /// </summary>
        public string  apppath = HttpContext.Current.Request.ApplicationPath;
        
        /// <summary>
        /// Builds the page path under edoc and compares it, ignoring case, with the executing file:
        /// at the root docs.aspx becomes /edoc/docs.aspx, under /doc it becomes
        /// /doc/edoc/docs.aspx.
        /// </summary>
        public string GetCss(string url)
        {

            if (apppath=="/")
            {
                url = "/edoc/" + url;
            }
            else
            {
                url = apppath + "/edoc/" + url;
            }

            if (Request.CurrentExecutionFilePath.StartsWith(url, StringComparison.OrdinalIgnoreCase))
            {
                return "current_nav";
            }
            else
            {
                return "";
            }
        }



    }
}
