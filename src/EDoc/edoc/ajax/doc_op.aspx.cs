/*
 * Carries out small document actions chosen by the t value: del marks a document deleted, delcomm
 * removes a folder comment, rename changes a document's file name. The id value goes through
 * int.Parse, so a missing or non-numeric id throws before any action. Deleting and renaming are
 * allowed to the document's uploader or to a user whose PageSecurity on its folder grants
 * MayDesignTree. Comment deletion is limited to the comment's author unless the user is in
 * administrators. Nothing is written to the response.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using SiteUtils;

namespace edoc.edoc.ajax
{
    public partial class doc_op : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            int id = int.Parse(Request["id"]);
           
            string t = Request["t"];

            if (t == "del")
            {
                // the owner, or a designer of its folder, whether the request is a get or a post
                {

                    string treeid = "0";
                    string docfounder = "0";


                    System.Data.SqlClient.SqlDataReader dr = DBHelper.Instance.ExeDataReader(" select treeid,uid from edoc_docs where id=" + id);
                    dr.Read();
                    // HasRows is checked after Read; with no row the defaults "0" stay, so the
                    // checks below compare against uid 0 and folder 0.
                    if (dr.HasRows)
                    {

                        treeid = dr["treeid"].ToString();
                        docfounder = dr["uid"].ToString();

                    }

                    dr.Close();

                 
                    // A user who is not the uploader needs design rights on the folder; without
                    // them the request ends with no change.
                    if (UserHelper.GetUserId != int.Parse(docfounder))
                    {
                        PageSecurity ps = new PageSecurity(int.Parse(treeid));

                        if (ps.MayDesignTree == false)
                            return;
                    }
                }

                // A soft delete: the row stays, flagged with the server time and the user name,
                // quotes doubled, and a null name stored as empty.
                DBHelper.Instance.ExeNonquery(" update edoc_docs set isdelete=1, deletedate=getdate(), deleteuser='" + (UserHelper.GetUserName ?? "").Replace("'", "''") + "' where id=" + id);
            }
            else if (t == "delcomm")
            {
                if (UserHelper.IsInRole("administrators"))
                {
                    DBHelper.Instance.ExeNonquery(" delete from folder_comm where id=" + id);
                }
                else
                {
                    // Non-administrators can only remove rows whose uid is their own, so another
                    // user's id deletes nothing.
                    DBHelper.Instance.ExeNonquery(" delete from folder_comm where id=" + id + "  and uid=" + UserHelper.GetUserId);
                }

                // The removed cache entry is keyed by the id given in the request.
                Cache.Remove("foldercomm_treeid_" + id);
            }
            else if (t == "rename")
            {
                string newname = Server.UrlDecode(Request["newname"]);
                System.Data.DataTable doc = DBHelper.Instance.ExeDataSet(" select treeid,uid from edoc_docs where id=" + id).Tables[0];
                // Needs an existing row and either ownership or design rights; || stops at the
                // first true, so PageSecurity is only built for users who are not the uploader.
                bool mayrename = doc.Rows.Count > 0 && (UserHelper.GetUserId == int.Parse(doc.Rows[0]["uid"].ToString()) || new PageSecurity(int.Parse(doc.Rows[0]["treeid"].ToString())).MayDesignTree);
                // An empty or missing new name leaves the file name unchanged.
                if (!string.IsNullOrEmpty(newname) && mayrename)
                {
                    DBHelper.Instance.ExeNonquery(" update edoc_docs set filename='" + (newname ?? "").Replace("'", "''") + "' where id=" + id);
                }
            }

        }
    }
}
