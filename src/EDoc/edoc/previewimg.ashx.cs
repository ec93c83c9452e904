/*
 * Writes the stored preview bytes of the document whose id is in the query string. It answers 404
 * when there is no row or the preview is NULL.
 */
using System.Linq; 
using System.Web;
using System.Web.SessionState;

namespace edoc.edoc
{
    public class previewImg : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ClearContent();
            int id = 0;
            // A missing or non-numeric id leaves 0.
            int.TryParse(context.Request.QueryString["id"], out id);
            string str = @" select previewdocs from edoc_docs where id=" + id;
            System.Data.SqlClient.SqlDataReader dr = DBHelper.Instance.ExeDataReader(str);
            // The reader is closed on this early exit as well as after copying the bytes.
            if (!dr.Read() || dr.IsDBNull(0))
            {
                dr.Close();
                context.Response.StatusCode = 404;
                return;
            }
            byte[] picBytes = (byte[])dr["previewdocs"];//生成的缩略图作流的输出
            dr.Close();
            context.Response.BinaryWrite(picBytes);
            // End stops any further processing of the response.
            context.Response.End();


        }

        public bool IsReusable
        {
            get
            {
                // A new handler instance is used for each request.
                return false;
            }
        }
    }
}
