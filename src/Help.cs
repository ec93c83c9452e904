/*
 * Static helpers shared by the web pages: shaping paths and strings, building small HTML snippets
 * and client alerts, listing and editing NTFS folder permissions, looking up Active Directory
 * accounts, clearing and filling the ASP.NET cache, paging, and reading configuration. Members
 * that map paths or touch the session, cache, response or page rely on HttpContext.Current, so
 * they only work during a request. The permission methods treat a path containing a colon as
 * physical and map any other path through Server.MapPath. GetFullUserName goes through FindADName,
 * which binds with settings read from appSettings, and keeps each found name in session state.
 * setfree is the only instance member, so it needs a Helper object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Configuration;
using System.IO;
using System.Data.SqlClient;
using System.Web.UI;
using System.Collections;
using System.Collections.Specialized;
using System.Security.AccessControl;
using System.Security.Principal;
public class Helper
{
    public static string GetFileName(string url)
    {
        // The URL is decoded before the split, so "a%2Fb.pdf" decodes to "a/b.pdf" and yields
        // "b.pdf".
        string decodedUrl = HttpContext.Current.Server.UrlDecode(url);
        if (string.IsNullOrEmpty(decodedUrl))
        {
            return "";
        }
        else
        {
            // With no slash LastIndexOf gives -1, so the start is 0 and the whole decoded string
            // comes back.
            return decodedUrl.Substring(decodedUrl.LastIndexOf("/") + 1);
        }

    }

    public static string SetCountColor(object o, string color)
    {
        if (o != null)
        {
            // o must print as an integer; any other text makes Int32.Parse throw FormatException.
            if (Int32.Parse(o.ToString()) > 0)
            {
                return "<font color='" + color + "'><b>(" + o.ToString() + ")</b></font>";
            }
            else
                return "<font color='#000000'>(" + o.ToString() + ")</font>";
        }
        else
        {
            return "";
        }
    }



    public static string SubStr(object str, int n)
    {
        string s = "";
        if (str != null) s = str.ToString();
        // SubStr("abcdef", 3) returns "abc..."; strings of length n or shorter come back
        // unchanged, and null gives "".
        if (s.Length > n)
        {
            return s.Substring(0, n) + "...";
        }
        else
            return s;
    }

    /// <summary>
    /// 判断传入参数是否为null
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    /// 
    public static string CheckUrl(string url)
    {
        if (url != null)
        {
            return url;
        }
        else
        {
            return "";
        }
    }

    /// <summary>
    /// 判断路径是否以"/"开头及结尾,如果没有添加上
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    /// 
    public static string FormatPath(string path)
    {
        // Paths starting with "~" stay application-relative and get no leading "/", so "~/docs"
        // becomes "~/docs/" while "docs" becomes "/docs/".
        if (!(path.StartsWith("~")))
        {
            if (!(path.StartsWith("/")))
            {
                path = "/" + path;
            }
        }
        // The trailing slash is added in both cases.
        if (!(path.EndsWith("/")))
        {
            path += "/";
        }
        return path;
    }

    /// <summary>
    /// 判断路径是否存在
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static bool CheckFolderExist(string path)
    {
        // Formatting first lets callers pass "docs" or "/docs" alike before MapPath.
        path = FormatPath(path);
        if (Directory.Exists(HttpContext.Current.Server.MapPath(path)))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// 公共提示信息
    /// </summary>
    /// <param name="pg">Page对象</param>
    /// <param name="message">要显示的内容</param>
    public static void Alert(Page pg, string message)
    {
        // The key "alert" is shared, so within one page response only the first Alert call
        // registers a script.
        pg.RegisterClientScriptBlock("alert", "<script language='javascript'>alert('" + message + "')</script>");

    }



    /// <summary>
    /// 查看共享目录下的用户操作权限
    /// </summary>
    /// <param name="pathname">路径名称</param>
    /// <returns></returns>
    public static StringDictionary ListPathRights(string pathname)
    {
        if (string.IsNullOrEmpty(pathname))
        {
            // An empty or null path falls back to the ~/qs folder.
            pathname = "~/qs";
        }
        StringDictionary dic = new StringDictionary();
        if (!pathname.Contains(":")) //有「:」则表示已经是绝对路径
        {

            pathname = HttpContext.Current.Server.MapPath(pathname);
        }
        DirectorySecurity dirsec;
        try
        {
            // If reading the access list fails, the path is written into the response and null is
            // returned, so callers must check for null.
            dirsec = Directory.GetAccessControl(pathname, AccessControlSections.Access);
        }
        catch
        {
            System.Web.HttpContext.Current.Response.Write(pathname);
            return null;
        }
        // Both explicit and inherited rules are read, with identities translated to account names.
        foreach (FileSystemAccessRule fsar in dirsec.GetAccessRules(true, true, typeof(NTAccount)))//枚举访问控制列表(DACL)
        {
            string username = "";
            string fsarFileSystemRights = "";
            username = fsar.IdentityReference.Value;
            // A rule without the Read bit leaves the rights text empty for that rule.
            if ((fsar.FileSystemRights & FileSystemRights.Read) != 0)  //判断用户是否有权限 
            {
                fsarFileSystemRights = fsar.FileSystemRights.ToString();
            }
            // A Deny rule always replaces the text with a red AccessDeny marker, whatever its
            // rights.
            if (fsar.AccessControlType == AccessControlType.Deny)//访问禁止
            {
                fsarFileSystemRights = "<font color=red>AccessDeny</font>";
            }
            // StringDictionary stores keys in lower case, so accounts that differ only by case
            // share one entry; each later rule's text is put in front of the earlier text, with no
            // separator.
            if (dic.ContainsKey(username))
            {
                string c = dic[username];
                dic.Remove(username);
                dic.Add(username, fsarFileSystemRights + c);
            }
            else
            {
                dic.Add(username, fsarFileSystemRights);
            }
        }
        return dic;

    }
    /// <summary>
    /// 设置共享目录下的用户操作权限
    /// </summary>
    /// <param name="pathname">路径名称</param>
    /// <param name="username">用户名</param>
    /// <param name="qx">目录访问权限</param>
    public static void SetPathRights(string pathname, string username, string qx)
    {
        if (!pathname.Contains(":")) //有「:」则表示已经是绝对路径
        {
            pathname = HttpContext.Current.Server.MapPath(pathname);
        }
        DirectoryInfo dirinfo = new DirectoryInfo(pathname);
        // Setting Normal clears every other attribute as well, not just ReadOnly.
        if ((dirinfo.Attributes & FileAttributes.ReadOnly) != 0)  //是否只读 
        {
            dirinfo.Attributes = FileAttributes.Normal;
        }
        DirectorySecurity dirsec = dirinfo.GetAccessControl();
        switch (qx)
        {
            case "Read":
                // Each allow rule carries ObjectInherit and ContainerInherit, so it reaches files
                // and subfolders below.
                dirsec.AddAccessRule(new FileSystemAccessRule(username, FileSystemRights.ReadAndExecute, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.None, AccessControlType.Allow));
                break;
            case "Write":
                dirsec.AddAccessRule(new FileSystemAccessRule(username, FileSystemRights.ReadData | FileSystemRights.WriteData | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.ReadPermissions, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.None, AccessControlType.Allow));
                break;
            case "Modify":
                dirsec.AddAccessRule(new FileSystemAccessRule(username, FileSystemRights.Modify, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.None, AccessControlType.Allow));
                break;
            case "FullControl":
                dirsec.AddAccessRule(new FileSystemAccessRule(username, FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.None, AccessControlType.Allow));
                break;
            default:
                // Any other qx value, including null, adds a FullControl Deny rule with no
                // inheritance flags, which covers the folder itself only.
                dirsec.AddAccessRule(new FileSystemAccessRule(username, FileSystemRights.FullControl, AccessControlType.Deny));
                break;
        }
        // Nothing changes on disk until the edited security object is written back here.
        dirinfo.SetAccessControl(dirsec);


    }
    /// <summary>
    /// 删除共享目录用户
    /// </summary>
    /// <param name="pathname">路径名称</param>
    /// <param name="username">用户名</param>
    public static void RemovePathRights(string pathname, string username)
    {
        if (!pathname.Contains(":")) //有「:」则表示已经是绝对路径
        {
            pathname = HttpContext.Current.Server.MapPath(pathname);
        }
        DirectoryInfo dirinfo = new DirectoryInfo(pathname);
        if ((dirinfo.Attributes & FileAttributes.ReadOnly) != 0)  //是否只读 
        {
            dirinfo.Attributes = FileAttributes.Normal;
        }
        DirectorySecurity dirsec = dirinfo.GetAccessControl();
        // RemoveAccessRuleAll drops every rule of the given type for the account whatever its
        // rights, so these two calls clear both its Allow and its Deny rules.
        dirsec.RemoveAccessRuleAll(new FileSystemAccessRule(username, FileSystemRights.FullControl, AccessControlType.Allow));
        dirsec.RemoveAccessRuleAll(new FileSystemAccessRule(username, FileSystemRights.FullControl, AccessControlType.Deny));
        dirinfo.SetAccessControl(dirsec);
    }
    public bool setfree(string strFileName, string filename)
    {


        System.Diagnostics.Process process = new System.Diagnostics.Process();

        // The executable comes from the RarPath app setting; the command-line switches are fixed.
        process.StartInfo.FileName = System.Web.Configuration.WebConfigurationManager.AppSettings["RarPath"];

        // The target folder is created before the tool starts, and CreateDirectory does nothing if
        // it exists.
        Directory.CreateDirectory(filename);
        process.StartInfo.Arguments = "x -t -o+ -p-  " + QuoteArgument(strFileName) + " " + QuoteArgument(filename);

        process.Start();
        // true once the extraction has finished without error
        process.WaitForExit();
        // Only exit code 0 counts as success; the call blocks the request until the process ends.
        bool extracted = process.ExitCode == 0;
        process.Dispose();
        return extracted;
    }

    private static string QuoteArgument(string value)
    {
        // Embedded double quotes are removed, and null becomes an empty quoted argument.
        string s = (value ?? "").Replace("\"", "");
        // A trailing backslash is doubled so that it does not escape the closing quote: C:\out\ is
        // passed as "C:\out\\".
        if (s.EndsWith("\\"))
        {
            s += "\\";
        }
        return "\"" + s + "\"";
    }


    /// <summary>
    /// 返回目录下的所有目录
    /// </summary>
    /// <param name="dir"></param>
    /// <returns></returns>
    public static string[] SearchFolder(string dir)
    {
        // Returns physical paths of every folder at any depth, not virtual paths.
        return Directory.GetDirectories(HttpContext.Current.Server.MapPath(dir), "*", SearchOption.AllDirectories);
    }

    /// <summary>
    /// 返回目录下的所有文件
    /// </summary>
    /// <param name="dir"></param>
    /// <returns></returns>
    public static string[] SearchFile(string dir)
    {
        // Returns physical paths of every file at any depth.
        return Directory.GetFiles(HttpContext.Current.Server.MapPath(dir), "*", SearchOption.AllDirectories);
    }

    public static string GetUserName(string strUser)
    {
        string strRetUser = "";
        // The input must contain a backslash; the text from the first backslash on is kept and
        // then every backslash is removed, so "a\b\c" gives "bc".
        strRetUser = strUser.Substring(strUser.IndexOf("\\"), strUser.Length - strUser.IndexOf("\\"));
        strRetUser = strRetUser.Replace("\\", "");
        return strRetUser;
    }

    //定义对 AD 的查询方法
    public static System.DirectoryServices.SearchResultCollection FindADName(string UserID)
    {
        //定义 DirectoryEntry 
        System.DirectoryServices.DirectoryEntry objDE = GetDirectoryEntry();
        string accountName = "";
        //定义查询中的过滤字符串
        if (string.IsNullOrEmpty(UserID))
            accountName = "*";
        else
            accountName = UserID.Replace("quaderix\\", "");
        try
        {
            //创建过滤器   
            System.DirectoryServices.DirectorySearcher objSearcher = new System.DirectoryServices.DirectorySearcher(objDE);
            //判断用户ID是否为空，则查询所有

            if (string.IsNullOrEmpty(UserID))
            {
                // With no user ID every person user object is returned.
                objSearcher.Filter = "(&(objectClass=user)(objectCategory=person))";
            }
            else
            {
                // The account name is escaped so that characters with meaning in LDAP filters
                // match literally.
                objSearcher.Filter = "(SAMAccountName=" + EscapeLdapValue(accountName) + ")";
            }
            //执行查询
            System.DirectoryServices.SearchResultCollection objResult = objSearcher.FindAll();
            //判断是否查询到结果
            if (objResult != null ) 
            {
                // The caller owns the returned collection and should dispose it.
                return objResult;
            }
            return null;
        }
        catch (Exception Err)
        {
            throw Err;
        }
    }

    private static string EscapeLdapValue(string value)
    {
        // Backslash is replaced first so the escapes added after it are not escaped again: "a*b"
        // becomes "a\2ab".
        return value.Replace("\\", "\\5c").Replace("*", "\\2a").Replace("(", "\\28").Replace(")", "\\29").Replace("\0", "\\00");
    }

    //实例化一个 DirectoryEntry
    private static System.DirectoryServices.DirectoryEntry GetDirectoryEntry()
    {
        System.DirectoryServices.DirectoryEntry objDE = new System.DirectoryServices.DirectoryEntry();
        // A missing adPath, adUsername or adPassword setting makes the ToString call throw
        // NullReferenceException.
        objDE.Path = System.Configuration.ConfigurationManager.AppSettings["adPath"].ToString();
        objDE.AuthenticationType = System.DirectoryServices.AuthenticationTypes.Secure;
        objDE.Username = System.Configuration.ConfigurationManager.AppSettings["adUsername"].ToString();
        objDE.Password = System.Configuration.ConfigurationManager.AppSettings["adPassword"].ToString();
        return objDE;
    }
    //── AD用户名─────────────────────────────────────
    public static string GetFullUserName(string username)
    {
        // The session key is the full account string, so each account is looked up in the
        // directory at most once per session once a name is found.
        if (System.Web.HttpContext.Current.Session[username] == null)
        {

            // The name must hold a backslash; without one domainAndName[1] throws
            // IndexOutOfRangeException.
            string[] domainAndName = username.Split(new Char[] { '\\' });
            //存储查询到的 AD 记录  
            System.DirectoryServices.SearchResultCollection objADResult = FindADName(domainAndName[1]);
            using (objADResult)
            foreach (System.DirectoryServices.SearchResult objResult in objADResult)
            {
                try
                {
                    // Only the first result is used; its name property is cached and returned.
                    System.Web.HttpContext.Current.Session[username] = objResult.Properties["name"][0].ToString();
                    return objResult.Properties["name"][0].ToString();
                }
                catch
                {
                    // If the result has no name property, the raw account string is returned and
                    // nothing is cached.
                    return username;
                }
            } return "";
        }
        else
        { return System.Web.HttpContext.Current.Session[username].ToString(); }
    }

    /// <summary>
    /// 公共提示信息
    /// </summary>
    /// <param name="pg">Page对象</param>
    /// <param name="message">要显示的内容</param>
    public static void Result(Page pg, string message)
    {
        // Same as Alert, but its key "ok" lets one of each register on the same page.
        pg.RegisterClientScriptBlock("ok", "<script language='javascript'>alert('" + message + "')</script>");

    }
    //──FormatDate─────────────────────────────────────
    public static string FormatDate(DateTime inDate)
    {
        // The time is shifted back by a fixed eight hours and then labelled with Z.
        inDate = inDate.AddHours(-8);
        string result = "";
        // Month, day, hour and minute are padded to two digits, and seconds are always written as
        // 00.000, so 9:05 in the shifted time is written as 09:05:00.000Z.
        result = result + inDate.Year + "-";
        if (inDate.Month < 10)
            result = result + "0" + inDate.Month + "-";
        else result = result + inDate.Month + "-";
        if (inDate.Day < 10)
            result = result + "0" + inDate.Day + "T";
        else result = result + inDate.Day + "T";
        if (inDate.Hour < 10)
            result = result + "0" + inDate.Hour + ":";
        else result = result + inDate.Hour + ":";
        if (inDate.Minute < 10)
            result = result + "0" + inDate.Minute + ":00.000Z";
        else result = result + inDate.Minute + ":00.000Z";
        return result;
    }
    public static void RemoveCacheItems(string pre)
    {
        RemoveCacheItems();
    }
    public static void RemoveCacheItems()
    {
        // Keys are copied first so that the cache is not changed while it is being enumerated.
        List<string> keys = new List<string>();

        // retrieve application Cache enumerator
        IDictionaryEnumerator enumerator = HttpContext.Current.Cache.GetEnumerator();

        // copy all keys that currently exist in Cache
        while (enumerator.MoveNext())
        {
            keys.Add(enumerator.Key.ToString());
        }

        // delete every key from cache
        foreach (string key in keys)
            HttpContext.Current.Cache.Remove(key);
    }

    /// <summary>
    /// 缓存查询结果：a DataSet kept in HttpContext.Cache under key for a minute, or until the code removes the key
    /// </summary>
    public static object GetCache(string key, string sql)
    {
        // The key alone decides reuse, so two different SQL strings must not share a key.
        object ds = HttpContext.Current.Cache[key];
        if (ds == null)
        {
            ds = DBHelper.Instance.ExeDataSet(sql);
            // Absolute expiry one minute after insertion; reading the item does not extend it.
            HttpContext.Current.Cache.Insert(key, ds, null, DateTime.Now.AddMinutes(1), System.Web.Caching.Cache.NoSlidingExpiration);
        }
        return ds;
    }

    /// <summary>
    /// 分页绑定：binds the pager's current page of ds to the list
    /// </summary>
    public static void PagedList(SiteUtils.CollectionPager pager, Control list, System.Data.DataSet ds)
    {
        // Only the first table is paged, and the pager gets the full view before the list reads
        // its paged source.
        pager.DataSource = ds.Tables[0].DefaultView;
        if (list is System.Web.UI.WebControls.Repeater)
            ((System.Web.UI.WebControls.Repeater)list).DataSource = pager.DataSourcePaged;
        else
            ((System.Web.UI.WebControls.BaseDataList)list).DataSource = pager.DataSourcePaged;
        list.DataBind();
    }

    public static System.Data.DataTable ReadConfigXml(string virtualPath)
    {
        System.Data.DataSet ds = new System.Data.DataSet();
        ds.ReadXml(HttpContext.Current.Server.MapPath(virtualPath));
        // Only the first table read from the XML file is returned.
        return ds.Tables[0];
    }

    public static object ReadConfigValue(System.Data.DataTable table, string key)
    {
        foreach (System.Data.DataRow row in table.Rows)
        {
            // Rows are scanned in order and the first exact, case-sensitive key match wins.
            if (row["key"].ToString() == key) return row["value"];
        }
        // A missing key gives an empty string, not null.
        return "";
    }

    public static string GetCon()
    {
        // A missing edoc entry makes this throw NullReferenceException.
        return ConfigurationManager.ConnectionStrings["edoc"].ConnectionString;
    }

    /// <summary>
    /// 分页链接：urlPrefix + "currentpage=K"
    /// </summary>
    public static string Pagination(int total, int pageSize, int currentPage, string urlPrefix)
    {
        // Rounds up: total 25 with pageSize 10 gives 3 pages; total 0 gives no links at all, and
        // pageSize 0 throws DivideByZeroException.
        int pages = (total + pageSize - 1) / pageSize;
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int page = 1; page <= pages; page++)
        {
            if (page == currentPage)
                sb.Append("<span class=current>" + page + "</span> ");
            else
                sb.Append("<a href='" + urlPrefix + "currentpage=" + page + "'>" + page + "</a> ");
        }
        return sb.ToString();
    }

    /// <summary>
    /// 分页SQL：one page of a query that carries "row_number() over (...) as rowindex"
    /// </summary>
    public static string PrepareSql(string sql, int currentPage, int pageSize, ref int n)
    {
        // n returns the number of rows skipped: page 3 with pageSize 10 gives n = 20 and selects
        // rowindex 21 to 30.
        n = (currentPage - 1) * pageSize;
        // The inner SQL must expose a rowindex column; the outer query filters and orders on it.
        return " select * from (" + sql + ") as paged where rowindex > " + n + " and rowindex <= " + (n + pageSize) + " order by rowindex ";
    }

}
