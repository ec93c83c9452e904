/*
 * Static helpers for configuration switches, a department list and remote HTTP reads. The three
 * Enable methods each read app_data/tool.xml on every call and return false only when their key's
 * value is exactly "0". SetPopDept appends one encoded list item per department, in orderid order,
 * to a literal. GetResponseStream fetches a URL and returns the response stream. It goes through a
 * proxy described in app_data/proxy.xml when isuseproxy is 1.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using System.IO;
using System.Net;

 public class VoteHelper
 {
     public static bool EnableWebMgrFile()
     {
         DataTable config = Helper.ReadConfigXml("~/app_data/tool.xml");

         string enable = Helper.ReadConfigValue(config,"enableWebMgrFile").ToString();

         // Any other text, such as 1, empty or false, counts as enabled.
         if (enable == "0") return false;
         else return true;
     }

     public static bool EnableWebMgrDatabase()
     {
         DataTable config = Helper.ReadConfigXml("~/app_data/tool.xml");

         string enable = Helper.ReadConfigValue(config, "enableWebMgrDatabase").ToString();

         if (enable == "0") return false;
         else return true;
     }

     public static bool EnableResetPassword()
     {
         DataTable config = Helper.ReadConfigXml("~/app_data/tool.xml");

         string enable = Helper.ReadConfigValue(config, "enableResetPassword").ToString();

         if (enable == "0") return false;
         else return true;
     }


     public static void SetPopDept(Literal lb_dept)  
     {
         DataSet ds = DBHelper.Instance.ExeDataSet(" select catname from users_dept order by orderid asc");

         foreach (DataRow dr in ds.Tables[0].Rows)
         {
             // The name is attribute-encoded for rel and HTML-encoded for the link text; items are
             // appended to existing text, so a second call repeats the whole list.
             lb_dept.Text = lb_dept.Text + "    <li><a href=# rel=\"" + HttpUtility.HtmlAttributeEncode(dr["catname"].ToString()) + "\">" + HttpUtility.HtmlEncode(dr["catname"].ToString()) + "</a></li>";
         }
     }


    /// <summary>
    /// 得到远程数据流信息
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    public static System.IO.Stream GetResponseStream(string url)
    {
        Stream streamResponse = null;

        DataTable config = Helper.ReadConfigXml("~/app_data/proxy.xml");

        //读取配置文件proxy.xml看看是否启用代理
        Boolean enable = Helper.ReadConfigValue(config, "isuseproxy").ToString() == "1";
        //从配置中读取IP地址
        string IP = Helper.ReadConfigValue(config, "ip").ToString();
        //从文件中读取端口
        int Port = enable ? int.Parse(Helper.ReadConfigValue(config, "port").ToString()) : 0;
        // The port is parsed only when the proxy is enabled, so a disabled config may leave it
        // out; user name and password are read either way.
        string ProxyUserName = Helper.ReadConfigValue(config, "proxyusername").ToString();
        string ProxyPassword = Helper.ReadConfigValue(config, "proxypassword").ToString();


        if (enable)
        {
            // DefaultWebProxy is process-wide, so this proxy also applies to every later
            // WebRequest that does not set its own; local addresses bypass it.
            WebRequest.DefaultWebProxy = new WebProxy(IP, Port)
            {
                Credentials = new NetworkCredential(ProxyUserName, ProxyPassword),
                BypassProxyOnLocal = true
            };
            WebRequest request = WebRequest.Create(url);
            // A timeout of 60000 ms, one minute, is set only on the proxied path.
            request.Timeout = 60000;
            // GetResponse throws a WebException on error statuses; the open stream goes to the
            // caller, and closing it releases the response.
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            streamResponse = response.GetResponseStream();
        }
        else
        {
            //不启用代理
            WebRequest request = WebRequest.Create(url);
            // Without a proxy the request sends the process's default credentials.
            request.Credentials = CredentialCache.DefaultCredentials;
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            streamResponse = response.GetResponseStream();
        }

        return streamResponse;



    }
}
