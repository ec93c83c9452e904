/*
 * Shows the home menu: the top-level folders that are not deleted. GetSub returns the non-deleted
 * children of a given folder id. Both queries go through Helper.GetCache, keyed homemenu and
 * homemenu_ followed by the parent id.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

  

namespace edoc.edoc
{
    public partial class Default : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            // The menu is bound only on the first request; postbacks keep the repeater as it was.
            if (!Page.IsPostBack)
            {
                string cmd = " select id, foldername from edoc_folder where parentid=0 and isdelete=0 ";
                DataSet ds = Helper.GetCache("homemenu", cmd) as DataSet;
                rpt_topfolder.DataSource = ds;
                rpt_topfolder.DataBind();
            }
        }

        public DataSet GetSub(object pid)
        {

           
            string cmd = @" SELECT [id]  ,[foldername]  FROM  [edoc_folder] where parentid=" + pid + @" and isdelete=0";
            DataSet ds = Helper.GetCache("homemenu_" + pid, cmd) as DataSet; 
            return ds;


        }
    }
}
