/*
 * On first load, lists one folder's comments newest first and binds them through the pager cp1 to
 * rpt_comm.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls; 
namespace edoc.edoc
{
    public partial class folder_more_comm : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                int treeid = 0;
                // A missing or non-numeric treeid leaves 0, so the query receives only a number.
                int.TryParse(Request.QueryString["treeid"], out treeid);
                string strSql = "  select id, adddate, username, point,comments from folder_comm  where treeid=" + treeid + " order by id desc ";
                DataSet myds = DBHelper.Instance.ExeDataSet(strSql);

                Helper.PagedList(cp1, rpt_comm, myds);
            }
        }

    }
}
