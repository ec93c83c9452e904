/*
 * Lists the stored versions of one document from docs_logs, newest id first, and pages them
 * through Helper.PagedList with the cp1 pager. Each data row of the repeater is then filled with
 * its size, an HTML-encoded user name and the creation date.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using SiteUtils;

  

namespace edoc.edoc
{
    public partial class Doc_viewlog : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            int docId;
            int.TryParse(Request.QueryString["id"], out docId);

            string cmd = @" select  id, createdate, username,filename,ext,size,note,guid from docs_logs where docid=" + docId + " order by id desc";
            DataSet ds = DBHelper.Instance.ExeDataSet(cmd);
            Helper.PagedList(cp1, rpt_list, ds);
        }


        /// <summary>
        /// Returns the text between the last backslash and the last dot: C:\a\report.docx gives
        /// report, and a.b with no backslash gives a. A name without a dot comes back whole.
        /// </summary>
        public string RemoveExt(object i)
        {

            string name = i.ToString();

            if (name.Contains("."))
            {
                return name.Substring(name.LastIndexOf("\\") + 1, name.LastIndexOf(".") - name.LastIndexOf("\\") - 1);

            }
            else
                return name;
        }



        protected void rpt_list_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {

            // Header, footer and separator items carry no data row, so only item and alternating
            // item rows are filled.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {

                DataRowView rowv = e.Item.DataItem as DataRowView;


                Label lblSize = e.Item.FindControl("lblSize") as Label;
                lblSize.Text = rowv["size"].ToString();



                Label lblusername = e.Item.FindControl("lblusername") as Label;
                lblusername.Text = HttpUtility.HtmlEncode(rowv["username"].ToString());


                Label lbl_createdate = e.Item.FindControl("lbl_createdate") as Label;
                // The stored value is parsed from its string form and rewritten as four-digit
                // year, month and day joined by hyphens.
                lbl_createdate.Text = DateTime.Parse(rowv["createdate"].ToString()).ToString("yyyy-MM-dd");


            }
        }

       
    }
}
