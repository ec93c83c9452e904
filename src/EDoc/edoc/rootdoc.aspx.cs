/*
 * Adds top-level folders and rebinds the folder grid. Any postback drops the cached home menu.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls; 

namespace edoc.edoc
{
    public partial class RootDoc : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (this.Page.IsPostBack)
            {
                Cache.Remove("homemenu");
            }
        }

        protected void btn_add_Click(object sender, EventArgs e)
        {
            // Single quotes are doubled, ParentID 0 marks the top level, and SCOPE_IDENTITY
            // returns the new id from the same batch.
            string strSql = " insert into edoc_folder (foldername,ParentID) values ('" + txt_foldername.Text.Replace("'", "''") + "',0); select SCOPE_IDENTITY() ";
            // The new id is used to set the path ".id.": id 12 gives ".12.", the form that the
            // folder move code extends.
            object folderid = DBHelper.Instance.ExeScalar(strSql);
            //更新path
            DBHelper.Instance.ExeNonquery(" update edoc_folder set path='." + folderid + ".' where id=" + folderid + " ");
            // Rebinding shows the new row straight away.
            gv_list.DataBind();
        }
    }
}
