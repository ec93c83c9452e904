/*
 * Shows one image document of a folder with its details and links to its neighbours in the same
 * folder. Both the "id" and "treeid" query values are required. Only rows that are not deleted and
 * have previewdocs qualify, both for the shown document and for its neighbours. When no such row
 * exists, the labels and links stay unset.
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
    public partial class preview : System.Web.UI.Page
    {
        public int treeid = 0;
        public int docid = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            // int.Parse throws when either value is missing or not a number.
            docid = int.Parse(Request.QueryString["id"]);
            treeid = int.Parse(Request.QueryString["treeid"]);
            System.Data.SqlClient.SqlDataReader dr = DBHelper.Instance.ExeDataReader("  select  id,guid,filename, username, createdate,size, note, docs, guid from edoc_docs where treeid=" + treeid + " and isdelete=0 and (previewdocs is not null)  and id=" + docid + "");
            dr.Read();
            if (dr.HasRows)
            {
                // The image and the original-file link both point to binn.ashx with the id and
                // guid.
                lbl_img.Text = "<img class=theimg src=binn.ashx?id=" + dr["id"] + "&guid=" + dr["guid"] + " />";
                lbl_note.Text = HttpUtility.HtmlEncode(dr["note"].ToString());
                lbl_filename.Text = HttpUtility.HtmlEncode(dr["filename"].ToString()); 
                lbl_username.Text = HttpUtility.HtmlEncode(dr["username"].ToString());
                lbl_createdate.Text = DateTime.Parse(dr["createdate"].ToString()).ToString("yyyy-MM-dd HH:mm");
                lbl_source.Text = "<a target=_blank href=binn.ashx?id=" + dr["id"] + "&guid=" + dr["guid"] + " />原始图片</a>";

            
               int nid = 0,pid = 0;
                // Two selects in one batch give two result tables. "next" is the largest lower id,
                // an older document, and "prev" is the smallest higher id. For ids 3, 5 and 9
                // viewed at 5, next is 3 and prev is 9.
                string sql = @"
        select Max(id) as next from  edoc_docs where treeid=" + treeid + " and isdelete=0 and (previewdocs is not null)  and id<" + docid + " " +
               @"
        select MIN(id) as prev  from  edoc_docs where treeid=" + treeid + " and isdelete=0 and (previewdocs is not null)  and id>" + docid + " ";

                DataSet ds = DBHelper.Instance.ExeDataSet(sql);
                // MAX or MIN over no rows returns NULL, which prints as "", so the id becomes 0
                // and the link is disabled.
                if (ds.Tables[0].Rows[0][0].ToString() == "") nid = 0; else nid = int.Parse(ds.Tables[0].Rows[0][0].ToString());
                if (ds.Tables[1].Rows[0][0].ToString() == "") pid = 0; else pid = int.Parse(ds.Tables[1].Rows[0][0].ToString());

              
                //earlier
                if (nid > 0)
                {
                    hl_next.NavigateUrl = "preview.aspx?id=" + nid + "&treeid=" + treeid + "";
                    hl_next.Text = "下一张";
                }
                else
                {
                    hl_next.NavigateUrl = "#";
                    hl_next.Enabled = false;
                    hl_next.Text = "没有了";
                }

                //latter
                if (pid > 0)
                {
                    hl_prev.Text = "上一张";
                    hl_prev.NavigateUrl = "preview.aspx?id=" + pid + "&treeid=" + treeid + "";
                }
                else
                {
                    hl_prev.NavigateUrl = "#";
                    hl_prev.Enabled = false;
                    hl_prev.Text = "没有了";
                }

            }
            // The reader is closed only after the neighbour lookup, on both the found and
            // not-found paths.
            dr.Close();
        }
    }
}
