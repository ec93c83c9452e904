/*
 * Handles folder add, edit, delete and move in one dialog page. The "action" query value chooses
 * which panel shows, and treeid names the folder, with 0 standing for the top level. Page_Load
 * reads both values on every request into fields that the button handlers use later in the same
 * request. Each handler writes to edoc_folder through PageTreeHelper or direct SQL and removes
 * cached folder data. It then emits script that reloads or redirects the parent window and closes
 * the layer dialog.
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
    public partial class NewPage : System.Web.UI.Page
    {
        /// <summary>
        /// Set in Page_Load, which runs before the postback click handlers, so every handler sees
        /// the folder from the query string.
        /// </summary>
        private int treeid = 0;
        private string action = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            action = Request.QueryString["action"];
            if (String.IsNullOrEmpty(Request.QueryString["treeid"]))
            {
                treeid = 0;
            }
            else
            {
                treeid = int.Parse(Request.QueryString["treeid"]);
            }


            if (action == "del")
            {
                pnl_del.Visible = true;
            }
            // Add is the default when action is missing or empty.
            if (action == "add" || action == "" || action == null)
            {
                pnl_new.Visible = true;
            }
            if (action == "edit")
            {
                pnl_edit.Visible = true;
            }
            if (action == "move")
            {
                pnl_move.Visible = true;
                // The drop-down is filled only on first load, so a postback keeps the user's
                // choice through view state.
                if (!Page.IsPostBack)
                {
                    DataTable dt = PageTreeHelper.GetPageTreeDataTable();
                    PageTreeHelper.CreateLevelDropDown(ddl_parentname, dt);
                    try
                    {
                        // FindByValue returns null when the folder is not listed, and the empty
                        // catch then leaves the default selection.
                        ddl_parentname.Items.FindByValue(treeid.ToString()).Selected = true;
                    }
                    catch { }
                }
            }



            if (!this.Page.IsPostBack)
            {


                // Folder 0 has no edoc_folder row, so a fixed top-level label is shown instead of
                // a lookup.
                if (treeid == 0)
                {

                    lbl_parent.Text = "总公司文档";
                }
                else
                {
                    DataSet ds = DBHelper.Instance.ExeDataSet(" select foldername, note from edoc_folder where id=" + treeid + "");
                    // One lookup fills all four panel labels, encoded. An id with no row makes
                    // Rows[0] throw.
                    lbl_foldername3.Text = lbl_foldername2.Text = lbl_foldername.Text = lbl_parent.Text = HttpUtility.HtmlEncode(ds.Tables[0].Rows[0]["foldername"].ToString());
                    txt_note2.Text = ds.Tables[0].Rows[0]["note"].ToString();

                }
 
            }
        }

        protected void btn_Submit_Click(object sender, EventArgs e)
        {
            // In the note, & and ' become their full-width forms and newlines become <br>. The
            // folder name fills both name arguments.
            PageTreeHelper.InsertPage(treeid, txt_foldername.Text, txt_foldername.Text, 0, "", "0", "0", txt_note.Text.Replace("&", "＆").Replace("'", "＇").Replace("\n","<br>"));
            // The homemenu cache is dropped only for top-level changes.
            if (treeid == 0) Cache.Remove("homemenu");
           
            this.Page.RegisterClientScriptBlock("close", "<script> parent.location.reload(); var index = parent.layer.getFrameIndex(window.name);parent.layer.close(index); </script>");
        }

        protected void btn_del_Click(object sender, EventArgs e)
        {
            if (treeid == 0) Cache.Remove("homemenu");
            PageTreeHelper.DelPage(treeid);
            System.Web.HttpContext.Current.Cache.Remove("edoc_folder");
            Cache.Remove("v_folder");
            this.Page.RegisterClientScriptBlock("close1", "<script> parent.location='docs.aspx'; var index = parent.layer.getFrameIndex(window.name);parent.layer.close(index); </script>");
        }

        protected void btn_edit_Click(object sender, EventArgs e)
        {

            if (txt_newfoldername2.Text == "")
            {
                // The label holds encoded text, so decoding restores the current name when the
                // field is left blank.
                txt_newfoldername2.Text = HttpUtility.HtmlDecode(lbl_foldername2.Text);
            }

            PageTreeHelper.UpdateFoldername(txt_newfoldername2.Text, treeid, txt_note2.Text.Replace("&", "＆").Replace("'", "＇").Replace("\n", "<br>"));

            System.Web.HttpContext.Current.Cache.Remove("edoc_folder");
            Cache.Remove("v_folder");
            this.Page.RegisterClientScriptBlock("close", "<script> parent.location.reload(); var index = parent.layer.getFrameIndex(window.name);parent.layer.close(index); </script>");
        }

        protected void btn_move_Click(object sender, EventArgs e)
        {

            // No selected item counts as the top level, "0".
            string parentid = ddl_parentname.SelectedItem == null ? "0" : ddl_parentname.SelectedItem.Value;
            // Refuses to make a folder its own parent.
            if (treeid.ToString() == parentid)
            {
                Helper.Result(this, "无法将自己类移动到自己类中");
                return;

            }
            int parentIdValue = int.Parse(parentid);
            //移动目录后：path也发生了变化，针对path进行处理
            string oldpath = DBHelper.Instance.ExeScalar("select path from v_folder where id=" + treeid).ToString();
            string parentpath = "";
            if (ddl_parentname.SelectedItem.Value != "0")
                parentpath = DBHelper.Instance.ExeScalar("select path from v_folder where id=" + parentIdValue).ToString();
            else
                parentpath = ".";
            // nor into a folder below it (its path holds the folder)
            if (parentpath.Contains("." + treeid + "."))
            {
                Helper.Result(this, "无法将自己类移动到自己类中");
                return;
            }
            
            // The parent link is changed first, and the path rewrite follows.
            string sqlupdate = " update edoc_folder set  parentid=" + parentIdValue + "  where id=" + treeid;
            DBHelper.Instance.ExeScalar(sqlupdate);

            // Example: folder 7 at ".3.7." moved under folder 5 at ".5." gets ".5.7."; moving to
            // the top gives "." + "7." = ".7.".
            string path = parentpath + treeid + ".";
            // Runs over every row, so each path containing the old path text is rewritten. For
            // example, descendant ".3.7.9." becomes ".5.7.9.".
            string sqlpathupdate = " update edoc_folder set   path=replace(path,@oldpath,@path)";
            System.Data.SqlClient.SqlParameter[] replaceParams = { new System.Data.SqlClient.SqlParameter("@oldpath", oldpath),
                                                                   new System.Data.SqlClient.SqlParameter("@path", path) };
            DBHelper.Instance.ExeNonquery(sqlpathupdate, replaceParams);
            // Writes the moved folder's own path directly as well.
            sqlpathupdate = " update edoc_folder set path=@path where id=" + treeid;
            System.Data.SqlClient.SqlParameter[] pathParams = { new System.Data.SqlClient.SqlParameter("@path", path) };
            DBHelper.Instance.ExeNonquery(sqlpathupdate, pathParams);

            // Both cache keys are cleared so that folder trees are rebuilt from the updated rows.
            System.Web.HttpContext.Current.Cache.Remove("edoc_folder");
            Cache.Remove("v_folder");
            this.Page.RegisterClientScriptBlock("close", "<script> parent.location.reload(); var index = parent.layer.getFrameIndex(window.name);parent.layer.close(index); </script>");



        }
    }
}
