/*
 * Saves a score and a comment for the folder named by the "treeid" query value. It then drops that
 * folder's cached comments and closes the dialog.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls; 
namespace edoc.edoc
{
    public partial class folder_comm : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void btn_comm_Click(object sender, EventArgs e)
        {

            // adddate is taken from the database server's clock, and the other values are passed
            // as parameters.
            string strSql = " insert into folder_comm(treeid,uid,username,adddate,point,comments) values(@treeid,@uid,@username,getdate(),@point,@comments) ";
            // treeid and point are bound as strings, and the server converts them to the column
            // types.
            System.Data.SqlClient.SqlParameter[] myParams ={ new System.Data.SqlClient.SqlParameter("@treeid",Request.QueryString["treeid"]),
                                            new System.Data.SqlClient.SqlParameter("@uid",UserHelper.GetUserId),
                                            new System.Data.SqlClient.SqlParameter("@username",UserHelper.GetUserName),
                                            new System.Data.SqlClient.SqlParameter("@point",txt_score.Text),
                                            new System.Data.SqlClient.SqlParameter("@comments",txt_comms.Text),
                                                           };
            DBHelper.Instance.ExeNonquery(strSql, myParams);
            // The cache key is built from the raw treeid text, so it must match the key that the
            // comment display uses.
            Cache.Remove("foldercomm_treeid_" + Request.QueryString["treeid"]);
            Page.RegisterClientScriptBlock("close", "<script> alert('添加成功，系统将稍后显示'); var index = parent.layer.getFrameIndex(window.name);parent.layer.close(index); </script>");
        }
    }
}
