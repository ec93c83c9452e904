/*
 * Lists the current user's documents that are not marked deleted, newest first, and can narrow
 * them to one file-type group. The type group comes from the "t" query value. Page_Load rebuilds
 * the list on every request through InitData, which passes the data set to the pager and repeater.
 * rpt_list_ItemDataBound then fills the size, user name and date labels for each row. RemoveExt is
 * a helper for the markup that strips the folder and the extension from a path.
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
    public partial class MyDoc : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        { 
            InitData();
        }

        public void InitData()
        {
            int uid = UserHelper.GetUserId;
            int cpage = 1;
            if (Request.QueryString["currentpage"] != null)
            {
                cpage = int.Parse(Request.QueryString["currentpage"]);
            }
            string strSql = "";
            string t = Request.QueryString["t"];

            // row_number() over id descending gives rowindex 1 to the newest id, and the uid
            // filter keeps the list to the signed-in user.
            strSql = " select guid, ispass,murl, filename,ext,size,username,createdate,id, row_number() over (order by id desc) as rowindex from v_docs where isdelete=0 and  uid=" + uid + "  ";
           

            // Any other value of t, including a missing one, adds no filter, so every type is
            // listed. "pdf" and "dwg" compare ext to t itself, while "jpg" and "office" expand to
            // fixed extension lists.
            switch (t)
            {
                case "pdf":
                    strSql = strSql + " and (ext='" + t + "') ";
                    break;
                case "jpg":
                    strSql = strSql + " and (ext in ('jpg','jpeg','png','gif','bmp','tif' ) ) ";
                    break;
                case "office":
                    strSql = strSql + " and (ext in ('doc','docx','xls','xlsx','ppt','pptx' ) ) ";
                    break;
                case "dwg":
                    strSql = strSql + " and (ext='" + t + "') ";
                    break;
            }
            DataSet ds = DBHelper.Instance.ExeDataSet(strSql);
            // The query has no row limit, so every matching row is handed to the pager cp1 and the
            // repeater rpt_list.
            Helper.PagedList(cp1, rpt_list, ds);
        }

        public string RemoveExt(object i)
        {
            string pathname = i.ToString();
            // Takes the text between the last backslash and the last dot. For
            // "C:\docs\report.v2.pdf" the start is 8 and the length is 17-7-1=9, giving
            // "report.v2". With no backslash, LastIndexOf gives -1 and the text starts at 0. The
            // last dot must come after the last backslash.
            if (pathname.Contains(".")) return pathname.Substring(pathname.LastIndexOf("\\") + 1, pathname.LastIndexOf(".") - pathname.LastIndexOf("\\") - 1);
            else

                return pathname;
        }

        protected void rpt_list_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator items carry no data row, so only Item and
            // AlternatingItem rows are filled.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                DataRowView drv = e.Item.DataItem as DataRowView;
                Label lblSize = (Label)e.Item.FindControl("lblSize");
                lblSize.Text = drv["size"].ToString();

                Label lblusername = (Label)e.Item.FindControl("lblusername");
                // Label text is written to the page as raw HTML, so the user name is encoded
                // first.
                lblusername.Text = HttpUtility.HtmlEncode(drv["username"].ToString());

                Label lbl_createdate = (Label)e.Item.FindControl("lbl_createdate");
                // The stored value is round-tripped through a string, using the server culture,
                // and is shown as year-month-day and 24-hour hour:minute.
                lbl_createdate.Text = DateTime.Parse(drv["createdate"].ToString()).ToString("yyyy-MM-dd HH:mm");

            }
        }
    }
}
