/*
 * Sends a stored document, or one of its stored versions in docs_logs, from the database to the
 * browser. ProcessRequest finds the folder of the requested item and transfers to deny.aspx unless
 * PageSecurity grants MayReadTree on it. Otherwise ProcessDoc reads the row and sets the content
 * type and an inline or attachment Content-Disposition. The file name in that header is UTF-8
 * URL-encoded. The handler then writes the bytes and ends the response. Opening a current document
 * also adds one to its click count in the same batch.
 */
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Data;
using System.Web.UI.WebControls;
using System.Text;
using System.Text.RegularExpressions;
using System.Data.SqlClient;

namespace Portal.Portal
{
    public class Binn : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {

            context.Response.ClearContent();

            string id = context.Request.QueryString["id"];
            // An empty table value means the current document; any other value is handed on, and
            // ProcessDoc only accepts docs_logs.
            string table = context.Request.QueryString["table"] ?? "";

            context.Response.ClearContent();

            int docId;
            // A non-numeric id leaves docId at 0.
            int.TryParse(id, out docId);

            // an earlier version (docs_logs) is read under the rights of its document's folder
            string treeid = DBHelper.Instance.ExeScalar(" select treeid from edoc_docs where id=" + (table == "" ? docId.ToString() : "(select docid from docs_logs where id=" + docId + ")")).ToString();
            PageSecurity ps = new PageSecurity(int.Parse(treeid));

            if (ps.MayReadTree == false)
            {
                // TransferRequest hands the request to the deny page; the return keeps the
                // document from being sent as well.
                System.Web.HttpContext.Current.Server.TransferRequest("../deny.aspx");
                return;
            }


            // The guid is passed as an empty string, which ProcessDoc accepts; only null stops it.
            ProcessDoc(context, id, "",table);


        }

        /// <summary>
        /// 打开任一文档,外部独立调用特别注意new PageSecurity(treeid)
        /// </summary>
        /// <param name="context"></param>
        /// <param name="id"></param>
        /// <param name="guid"></param>
        public void ProcessDoc(HttpContext context, string id, string guid,string table)
        {
            // Opens inline in the browser by default.
            ProcessDoc(context, id, guid, true, table);
        }

        /// <summary>
        /// 打开任一文档,独立调用.IsOpenInBrowser=true,表示IE类的浏览器打开（非迅雷类工具）
        /// </summary>
        /// <param name="context"></param>
        /// <param name="id"></param>
        /// <param name="guid"></param>
        /// <param name="isOpenInBrowser"></param>
        public void ProcessDoc(HttpContext context, string id, string guid, bool isOpenInBrowser, string table)
        {


            if (guid == null)
                return;

            // A longer value is cut to its first 80 characters, e.g. 120 characters become 80.
            if (guid.Length > 100)
            {
                guid = guid.Substring(0, 80);
            }

            int docId;
            int.TryParse(id, out docId);

            // The select and the update that adds one to click are sent together as one batch.
            string cmd = " select * from edoc_docs where id=" + docId + " update edoc_docs set click=click+1 where id=" + docId;


            if (table != "")
            {
                // Any table other than docs_logs returns with no output, so only edoc_docs and
                // docs_logs are ever read.
                if (table != "docs_logs")
                    return;

                // Versions are read without changing any click count.
                cmd = " select * from "+table+" where id=" + docId;
            }

            SqlDataReader dr = DBHelper.Instance.ExeDataReader(cmd);

            // When no row matches, the reader is closed and nothing is written.
            if (!dr.Read())
            {
                dr.Close();
                return;
            }


            string contenttype = dr["contenttype"].ToString();
            int documentLength = int.Parse(dr["length"].ToString());
            // All needed columns are copied out while the reader is still open.
            byte[] fileBuffer = (byte[])dr["docs"];

            context.Response.Charset = "utf-8";
            context.Response.ContentType = contenttype;

            if (isOpenInBrowser)
            {
                // The file name is UTF-8 encoded and URL-encoded so non-ASCII names fit in the
                // header.
                context.Response.AddHeader("Content-Disposition", "inline;filename=" + HttpUtility.UrlEncode(Encoding.UTF8.GetBytes(dr["filename"].ToString())));
            }
            else
            {
                context.Response.AddHeader("Content-Disposition", "attachment;filename=" + HttpUtility.UrlEncode(Encoding.UTF8.GetBytes(dr["filename"].ToString())));
            }
            // The reader is closed before the bytes are written.
            dr.Close();


            context.Response.BinaryWrite(fileBuffer);
            // Response.End stops any further output after the file bytes.
            context.Response.End();


        }

        /// <summary>
        /// Returns false, so ASP.NET does not reuse an instance for other requests.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }

    }
}
