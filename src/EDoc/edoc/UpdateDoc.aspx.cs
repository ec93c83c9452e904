/*
 * Replaces the stored file of an existing document row, identified by the "id" query value.
 * Page_Load loads the allowed-extension list into lbl_allow. On every request it also reads the
 * document's folder and owner. A user who is not the owner and lacks design rights on that folder
 * gets a disabled button. Button1_Click checks the extension and copies the current row into
 * docs_logs; UploadDocs then overwrites the row's file bytes and details with the posted file.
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
    public partial class UpdateDoc : System.Web.UI.Page
    {
        /// <summary>
        /// Stays 0 when the query has no id, and the lookup then runs with id=0.
        /// </summary>
        public int id = 0;

        protected void Page_Load(object sender, EventArgs e)
        {


            if (Request.QueryString["id"] != null)
            {
                id = int.Parse(Request.QueryString["id"]);
            }

            // The label text later serves as the allow list, through a substring test in
            // Button1_Click.
            this.lbl_allow.Text = Helper.ReadConfigValue(Helper.ReadConfigXml("~/app_data/allow_ext.xml"), "allow_ext").ToString();


            // the rights are checked on every request, so a postback for another id is refused too
            {
                string treeid = "0";
                string userid = "0";
                System.Data.SqlClient.SqlDataReader dr = DBHelper.Instance.ExeDataReader(" select treeid,uid,note from edoc_docs where id=" + id + "");
                // The return value of Read is ignored and HasRows is tested instead. With no row,
                // treeid and userid stay "0".
                dr.Read();
                if (dr.HasRows)
                {
                    treeid = dr["treeid"].ToString(); userid = dr["uid"].ToString();
                    if (!Page.IsPostBack) txt_comm.Text = dr["note"].ToString();

                }
                dr.Close();

                // The owner passes unchanged. Every other user needs MayDesignTree on the
                // document's folder.
                if (UserHelper.GetUserId == int.Parse(userid))
                {
                }
                else
                {
                    PageSecurity p = new PageSecurity(int.Parse(treeid));
                    if (p.MayDesignTree == false)
                    {
                        this.Button1.Text = "无权更新";
                        this.Button1.Enabled = false;
                    }
                    else
                    {
                    }
                }

            }

        }



        protected void Button1_Click(object sender, EventArgs e)
        {
            // Enabled was set by Page_Load earlier in this same request, so a refused user's
            // postback stops here.
            if (!this.Button1.Enabled) return;
            HttpPostedFile myFile = f1.PostedFile;

            string ext = System.IO.Path.GetExtension(myFile.FileName);
            // The test is a substring match of, for example, ".pdf" in the list text. With no file
            // chosen, GetExtension gives "", Contains("") is true, and the empty-name branch below
            // is reached.
            if (!this.lbl_allow.Text.Contains(ext.ToLower()))
            {
                Helper.Result(this, "禁止上传" + ext + "类型的文件");

            }
            else if (myFile.FileName != "")
            {
                // The current row is copied before it is overwritten, so docs_logs keeps the
                // previous file and note, stamped with the updater's name or "".
                string sqlinsert = " insert into docs_logs(docid,createdate,username,filename,ext,length,contenttype,docs,size,guid,uid,note) select id, GETDATE(),@username,filename,ext,length,contenttype,docs,size,guid,uid,note from edoc_docs where id=" + id;
                System.Data.SqlClient.SqlParameter[] logParams = { new System.Data.SqlClient.SqlParameter("@username", UserHelper.GetUserName ?? "") };
                DBHelper.Instance.ExeNonquery(sqlinsert, logParams);
                // Must run after the log insert, because the update replaces the data that the
                // insert copies.
                this.UploadDocs(myFile);
                this.Page.RegisterClientScriptBlock("close", "<script> parent.location.reload(); var index = parent.layer.getFrameIndex(window.name);parent.layer.close(index); </script>");
            }
            else
            {
                Helper.Result(this, "请选择文件");
            }
        }



        public void UploadDocs( System.Web.HttpPostedFile f)
        {
            int file_contentLength = f.ContentLength;
            string file_contentType = f.ContentType;
            string file_fileName = System.IO.Path.GetFileName(f.FileName);
            string file_fileExtension = System.IO.Path.GetExtension(f.FileName);
            // Stores the extension without its dot: ".docx" becomes "docx".
            file_fileExtension = file_fileExtension.Replace(".", "");
            string file_userName = UserHelper.GetUserName;

            // The whole file is held in memory, in a buffer sized to ContentLength.
            byte[] file_docs = new byte[file_contentLength];
            // Size is kept in kilobytes: 1536 bytes gives 1.5.
            float sizeInKb = file_contentLength / 1024f;
            f.InputStream.Read(file_docs, 0, file_contentLength);

            System.Data.SqlClient.SqlConnection myConnection = new System.Data.SqlClient.SqlConnection(Helper.GetCon());
            System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand();

            myCommand.Connection = myConnection;
            myCommand.CommandText = " update edoc_docs set filename=@filename, ext=@ext, docs=@docs, length=@length,contenttype=@contenttype, size=@size, username=@username, uid=@uid, note=@note where id=@id ";

            // 更新参数设置
            System.Data.SqlClient.SqlParameter prmusername = new System.Data.SqlClient.SqlParameter("@username", SqlDbType.NVarChar, 200);
            prmusername.Value = file_userName;
            myCommand.Parameters.Add(prmusername);

            System.Data.SqlClient.SqlParameter prmdocs = new System.Data.SqlClient.SqlParameter("@docs", SqlDbType.Image);
            prmdocs.Value = file_docs;
            myCommand.Parameters.Add(prmdocs);

            System.Data.SqlClient.SqlParameter prmfileName = new System.Data.SqlClient.SqlParameter("@filename", SqlDbType.NVarChar, 200);
            // & is stored as the full-width ＆ in the file name.
            prmfileName.Value = file_fileName.Replace("&", "＆"); ;
            myCommand.Parameters.Add(prmfileName);

            System.Data.SqlClient.SqlParameter prmfileExtension = new System.Data.SqlClient.SqlParameter("@ext", SqlDbType.NVarChar, 200);
            prmfileExtension.Value = file_fileExtension;
            myCommand.Parameters.Add(prmfileExtension);

            System.Data.SqlClient.SqlParameter prmfileLength = new System.Data.SqlClient.SqlParameter("@length", SqlDbType.Int);
            prmfileLength.Value = file_contentLength;
            myCommand.Parameters.Add(prmfileLength);

            System.Data.SqlClient.SqlParameter prmcontentType = new System.Data.SqlClient.SqlParameter("@contentType", SqlDbType.NVarChar, 200);
            prmcontentType.Value = file_contentType;
            myCommand.Parameters.Add(prmcontentType);

            System.Data.SqlClient.SqlParameter note = new System.Data.SqlClient.SqlParameter("@note", SqlDbType.NVarChar, 500);
            // The note comes from the text box, which Page_Load filled with the stored note only
            // on first load, so the user's edits survive the postback.
            note.Value = txt_comm.Text;
            myCommand.Parameters.Add(note);
            
            System.Data.SqlClient.SqlParameter size = new System.Data.SqlClient.SqlParameter("@size", SqlDbType.Float);
            size.Value = sizeInKb;
            myCommand.Parameters.Add(size);

            // The row's uid becomes the updater, which changes who passes the owner check in
            // Page_Load afterwards.
            myCommand.Parameters.AddWithValue("@uid", UserHelper.GetUserId);
            // Bound from the query-string text, which carries the same value that Page_Load parsed
            // into id.
            myCommand.Parameters.AddWithValue("@id", Request.QueryString["id"]);
            myCommand.Parameters.AddWithValue("@mid", "0");
            // The using block disposes the connection once the update has run.
            using (myConnection)
            {
                myConnection.Open();
                myCommand.ExecuteNonQuery();
            }
            

        }

    }
}
