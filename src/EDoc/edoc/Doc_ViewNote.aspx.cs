/*
 * Shows and edits the note of one row in edoc_docs, picked by the id query value. The note is
 * loaded only on the first request, so a postback keeps what the user typed. The save button
 * writes the text box back to the same row.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SiteUtils;


  

namespace edoc.edoc
{
    public partial class Doc_ViewNote : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                int docId;
                // A missing or non-numeric id leaves docId at 0, so both queries then address id
                // 0.
                int.TryParse(Request.QueryString["id"], out docId);

                txt_note.Text = DBHelper.Instance.ExeScalar(" select note from edoc_docs where id=" + docId).ToString();

            }
        }
        protected void btnsave_Click(object sender, EventArgs e)
        {
            int docId;
            int.TryParse(Request.QueryString["id"], out docId);

            // Single quotes in the note are doubled so the text stays inside its SQL string
            // literal, e.g. it's becomes it''s.
            DBHelper.Instance.ExeNonquery("update edoc_docs set note='" + txt_note.Text.Replace("'", "''") + "' where id=" + docId);
            Helper.Result(Page, "保存成功");
        }
    }
}
