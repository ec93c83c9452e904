/*
 * Shows a folder's permission grid and wires a link that opens foldersecrityadd.aspx in a popup
 * for the same folder and role type. The link is hidden when roletype is absent or when treeid is
 * "" or "0". GetRightName turns the stored right levels into labels for the grid.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls; 
namespace edoc.edoc
{
    public partial class foldersecurity : System.Web.UI.Page
    {
        public string treeid = "";
        public string roletype = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            treeid = Request.QueryString["treeid"];
            roletype = Request.QueryString["roletype"];
            // The hidden field carries the role type to the page on every request.
            hf_menuid.Value = roletype;
            if (!Page.IsPostBack)
            {
                if (roletype != null)
                {
                    hl_addright.Visible = true;
                    // The URL takes the raw query values. JavaScriptStringEncode escapes quotes
                    // before the URL is placed in the onclick string.
                    string url = "foldersecrityadd.aspx?treeid=" + treeid + "&roletype=" + Request.QueryString["roletype"];
                    this.hl_addright.NavigateUrl = "#";
                    hl_addright.Attributes.Add("onclick", "openPop('" + HttpUtility.JavaScriptStringEncode(url) + "'); return false;");

                }
                else
                {
                    //系统权限
                    hl_addright.Visible = false;
                }
                
            }
            // Runs on every request after the first-load setup. A missing treeid is null, which
            // matches neither "" nor "0", so the link stays visible in that case.
            if (treeid == "" || treeid=="0")
            {
                hl_addright.Visible = false;
            }
            if (this.Page.IsPostBack)
            {
                // Any postback, such as a grid edit, drops the cached permission table.
                Cache.Remove("edoc_foldersecurity");
            }
        }

        /// <summary>
        /// Maps 0 to read, 1 to write and 2 to admin; any other value gives an empty label.
        /// </summary>
        public string GetRightName(object i)
        {
            if (i.ToString() == "0")
            {
                return "只读Read";
            }
            else if(i.ToString()=="1")
            {
                return "读写Write";
            }
            else if (i.ToString() == "2")
            {
                return "管理Admin";
            }
            else
                return "";
        }
    }
}
