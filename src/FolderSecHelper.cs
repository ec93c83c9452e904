/*
 * Gathers per-folder permissions and manages portal tabs, module definitions and modules, on top
 * of DataSets that Helper.GetCache holds under fixed keys (edoc_foldersecurity, portal_tabs,
 * portal_moduledefinitions, v_modules). Each read wraps the cached table in a new DataView with
 * its own RowFilter, so callers share one cached copy while each gets its own filter. Each write
 * goes straight to the database through DBHelper.Instance and then removes the matching cache key,
 * so the next read reloads it. Right must run on an instance before its six public arrays are
 * read, because they stay null until then. GetNav turns the top tabs into an HTML list of links,
 * and GetUrl builds each item.
 */
using System;
using System.Data;
using System.Collections;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DNHelper;
using System.Data.SqlClient;
using System.Web.Caching;
using System.Collections.Generic;

/// <summary>
/// FolderSecHelper 的摘要说明
/// </summary>
public class FolderSecHelper
{
    /// <summary>
    /// Lower-cased group names for each level, filled by Right: read from roletype 0, write from
    /// roletype 1 and design from roletype 2.
    /// </summary>
    public string[] _readRoles;
    public string[] _writeRoles;
    public string[] _designRoles;

    /// <summary>
    /// Lower-cased user names for the same three levels, also filled by Right.
    /// </summary>
    public string[] _readUsers;
    public string[] _writeUsers;
    public string[] _designUsers;


    /// <summary>
    /// Sorts one folder's security rows into the six arrays and replaces whatever they held before.
    /// A row whose attribute is exactly "group" goes to the role lists and any other row goes to
    /// the user lists; roletype picks the level, and a value other than "0", "1" or "2" puts the
    /// row in no list. Example: a group row named "Editors" with roletype 1 ends up as "editors" in
    /// _writeRoles. A name repeated in the table is repeated in the array.
    /// </summary>
    public void Right(int treeid)
    {




        ArrayList alreadRoles = new ArrayList();
        ArrayList alwriteRoles = new ArrayList();
        ArrayList aldesignRoles = new ArrayList();

        ArrayList alreadUsers = new ArrayList();
        ArrayList alwriteUsers = new ArrayList();
        ArrayList aldesignUsers = new ArrayList();


        // Only rows for this treeid are seen; an id with no rows leaves all six arrays empty
        // rather than null.
        DataView dv = GetFolderSecurityRoles(treeid);
            foreach (DataRowView securityRow in dv)
            {

                string roletype = securityRow["roletype"].ToString();
                // Lower-casing here lets PageSecurity compare these names with its own lower-cased
                // roles.
                string name = securityRow["name"].ToString().ToLower();

                if (securityRow["attribute"].ToString() == "group")
                {
                    if (roletype == "0")
                    {
                        //可读
                        alreadRoles.Add(name);
                    }
                    if (roletype == "1")
                    {
                        // can edit roles  can read
                        alwriteRoles.Add(name);
                    }
                    if (roletype == "2")
                    {
                        // can design  canread
                        aldesignRoles.Add(name);
                    }
                }
                else
                {
                     if (roletype == "0")
                    {
                        //可读
                        alreadUsers.Add(name);
                    }
                    if (roletype == "1")
                    {
                        // can edit roles  can read
                        alwriteUsers.Add(name);
                    }
                    if (roletype == "2")
                    {
                        // can design  canread
                        aldesignUsers.Add(name);
                    }
                }


            }

            _readRoles  = (string[])alreadRoles.ToArray(typeof(string));
            _writeRoles   = (string[])alwriteRoles.ToArray(typeof(string));
            _designRoles   = (string[])aldesignRoles.ToArray(typeof(string));

             _readUsers   = (string[])alreadUsers.ToArray(typeof(string));
             _writeUsers   = (string[])alwriteUsers.ToArray(typeof(string));
             _designUsers   = (string[])aldesignUsers.ToArray(typeof(string));
            


    }




    /// <summary>
    /// Returns a new view restricted to one folder; the cached table itself stays unfiltered for
    /// other callers.
    /// </summary>
    public static DataView GetFolderSecurityRoles(int treeid)
    {

        DataView dv = new DataView(GetAllFolderSecurity().Tables[0]);
        //filter出当前这个栏目id拥有的权限
        dv.RowFilter =   " treeid=" + treeid  ;

        return dv;
    }


    /// <summary>
    /// The whole security table is loaded once under its own cache key. The result is null when
    /// GetCache yields something other than a DataSet, and the callers then fail when they read
    /// Tables[0].
    /// </summary>
    public static DataSet GetAllFolderSecurity()
    {
        string sql = "select * from edoc_foldersecurity  ";

        return Helper.GetCache("edoc_foldersecurity", sql) as DataSet;

    }


    #region nav
    /// <summary>
    /// 获取默认的tabid
    /// </summary>
    /// <returns></returns>

    public static int GetDefaultTab()
    {
        // Takes the tabid of the first tab in ascending taborder, or 0 when there are no tabs.
        // int.Parse throws if that cell is empty or not numeric.
        int tabid=0;
        DataView dv = new DataView(GetAllTabs().Tables[0]);

        if ( dv.Count > 0 )
        {
            DataRowView drv = dv[0];
            tabid = int.Parse(drv["tabid"].ToString());
            return tabid;
            
        }

        return tabid;
    }




    /// <summary>
    /// Holds the cached tabs limited to one tabid; the view is empty when the id is unknown.
    /// </summary>
    public static DataView GetTabsById(int tabid)
    {

        DataView dv = new DataView(GetAllTabs().Tables[0]);
        dv.RowFilter = "tabid=" + tabid;


        return dv;



    }


    /// <summary>
    /// Keeps only tabs with istop equal to 1, still in the ascending taborder of the cached query.
    /// </summary>
    public static DataView GetTopTabs()
    {

        DataView dv = new DataView(GetAllTabs().Tables[0]);
        dv.RowFilter =" istop=1 " ;


        return dv;



    }


    /// <summary>
    /// Builds the top navigation as concatenated li items. The current tab comes from the tabid
    /// query string, which defaults to "0". The lower-cased request path is normalised: a path
    /// containing "homepage" becomes "/portal", and one containing "forums" becomes "forums.aspx".
    /// The forums test runs second, so it wins when both appear. Example: a request for
    /// /homepage.aspx with no tabid marks the tab whose url is "/portal".
    /// </summary>
    public static string GetNav( )
    {
        string tabid = "0";

        string curURL = "";

        // Outside a request both values keep their defaults, so only a tab with tabid "0" can be
        // marked current.
        if (HttpContext.Current != null)
        {

            if (HttpContext.Current.Request.QueryString["tabid"] != null)
            {
                tabid = HttpContext.Current.Request.QueryString["tabid"];

            }


            curURL = HttpContext.Current.Request.CurrentExecutionFilePath.ToLower();

        }



        if (curURL.Contains("homepage"))
        {
            curURL = "/portal";
        }


        // 论坛和首页特殊处理

        if (curURL.Contains("forums"))
        {
            curURL = "forums.aspx";
        }






        bool iscurHome = false;
        bool iscurForum = false;


        StringBuilder sbNav = new StringBuilder();

        DataView dv = GetTopTabs();
        int i = 0;

        foreach (DataRowView tabInfoRow in dv)
        {




            string ctabid = tabInfoRow["tabid"].ToString();
            string css = "menu";
            string fname = tabInfoRow["tabname"].ToString();
            string url = tabInfoRow["url"].ToString();
            string target = tabInfoRow["target"].ToString();
            string istop = tabInfoRow["istop"].ToString();
            string roles = tabInfoRow["accessroles"].ToString();





            string rewritename = tabInfoRow["rewritename"].ToString();
            string newtabid = tabInfoRow["newtabid"].ToString();


            // The comparison is exact and case-sensitive against the lower-cased path, so only the
            // two normalised values can set these flags.
            if (curURL == url)
            {
                if (curURL == "/portal")
                {
                    iscurHome = true;
                }

                if (curURL == "forums.aspx")
                {
                    iscurForum = true;
                }
            }







            // Both branches emit the same markup through GetUrl; only the css value differs,
            // "current" here and "menu" otherwise.
            if (tabid == ctabid || iscurHome || iscurForum)
            {
                css = "current";



                sbNav.Append(GetUrl(url, target, css, fname, ctabid, rewritename, newtabid));
            }
            else
            {
                sbNav.Append(GetUrl(url, target, css, fname, ctabid, rewritename, newtabid));
            }



            // Without this reset, every tab after a home or forum match would also be marked
            // current.
            iscurHome = false;
            iscurForum = false;
        }






        return sbNav.ToString();
    }





    /// <summary>
    /// Returns one li item holding a link. Each value is HTML-encoded before it is placed in a
    /// single-quoted attribute or in the span. The href is chosen in this order: url when it is
    /// non-empty, else rewritename when it is non-empty, else default.aspx?tabid=&lt;tabid&gt;.
    /// Example: url "" with rewritename "news" gives href 'news', and both empty with tabid 5 give
    /// default.aspx?tabid=5.
    /// </summary>
    public static string GetUrl(string url, string target, string css, string tabname, string tabid,string rewritename, string newtabid )
    {
        target = HttpUtility.HtmlAttributeEncode(target);
        css = HttpUtility.HtmlAttributeEncode(css);
        tabname = HttpUtility.HtmlEncode(tabname);
        tabid = HttpUtility.HtmlAttributeEncode(tabid);

        if (string.IsNullOrEmpty(url))
        {
            if (!string.IsNullOrEmpty(rewritename))
                return "<li><a href='" + HttpUtility.HtmlAttributeEncode(rewritename) + "'  target='" + target + "'  class='" + css + "'><span>" + tabname + "</span></a>  </li> ";


            else
                return "<li><a href='default.aspx?tabid=" + tabid + "'  target='" + target + "'  class='" + css + "'><span>" + tabname + "</span></a>  </li> ";

        }
        else
        {
            // 为框架页面准备的，框架页面始终从第一级开始
            return "<li><a href='" + HttpUtility.HtmlAttributeEncode(url) + "'  target='" + target + "'   class='" + css + "'><span>" + tabname + "</span></a>    </li> ";


        }



    }


    /// <summary>
    /// 从Cache里获取Nav
    /// </summary>
    /// <returns></returns>
    public static string GetNavFromCache()
    {
        // Builds the navigation on every call by delegating to GetNav.
        return GetNav();

    }




    /// <summary>
    /// Holds all tabs in ascending taborder under the portal_tabs cache key, which the tab write
    /// methods remove.
    /// </summary>
    public static DataSet GetAllTabs()
    {
        string sql = "select * from Portal_Tabs order by taborder asc ";

        return Helper.GetCache("portal_tabs", sql) as DataSet;

    }






    /// <summary>
    /// Deletes the tab row and all of its module rows in one batch. It then drops the tab,
    /// tab-security, module-view and tab-view cache entries so later reads reload them. The method
    /// needs HttpContext.Current, which is null outside a request.
    /// </summary>
    public static void DeleteTab(int tabid)
    {




        string sql = " delete  from portal_tabs where tabid=" + tabid + ";";
        sql += " delete from portal_modules where tabid=" + tabid + ";";

        DBHelper.Instance.ExeNonquery(sql);




        Cache _cache = HttpContext.Current.Cache;
        _cache.Remove("portal_tabs");
        _cache.Remove("portal_tabsecurity");

        _cache.Remove("v_modules");
        _cache.Remove("v_tab");

    }


    /// <summary>
    /// Overwrites every editable column of one tab, matched by tabid; a tabid with no row changes
    /// nothing. Afterwards only portal_tabs is removed from the cache, and that is the key
    /// GetAllTabs, GetNav and GetDefaultTab read.
    /// </summary>
    public static void UpdateTab(int tabid, string tabname, string accessroles, float taborder, int istop, string url, string target, string rewritename, string newtabid)
    {

        string strSql = @"      
   update portal_tabs set 
   tabname=@tabname,
   accessroles=@accessroles,
   taborder=@taborder,
   istop=@istop,
   url=@url,
   target=@target,rewritename=@rewritename , newtabid=@newtabid 
   where tabid=@tabid; 
";




        SqlParameter[] parm = { new SqlParameter("@tabid", tabid),

                                new SqlParameter("@tabname",tabname),
                                 new SqlParameter("@accessroles",accessroles),
                                  new SqlParameter("@taborder",taborder),
                                   new SqlParameter("@istop",istop),
                                   new SqlParameter("@url",url),

                                    new SqlParameter("@target",target)   ,
                                      new SqlParameter("@rewritename",rewritename)  ,
                                       new SqlParameter("@newtabid",newtabid)                                 
                               };

        DBHelper.Instance.ExeNonquery(strSql, parm);
        HttpContext.Current.Cache.Remove("portal_tabs");

 
    }

    /// <summary>
    /// Adds a tab and returns what ExeScalar reads from select scope_identity() in the same batch,
    /// which is the identity created by this insert.
    /// </summary>
    public static object InsertTab(string tabname, string accessroles, float taborder, int istop, string url, string target, string rewritename,  string newtabid)
    {


        string strSql = @"      
      insert into portal_tabs (tabname,accessroles,taborder,istop,url,target,rewritename,newtabid) 
     values(@tabname,@accessroles,@taborder,@istop,@url,@target,@rewritename,@newtabid) 
    select scope_identity()
    ";

 



        SqlParameter[] parm = { 
                             
                                new SqlParameter("@tabname",tabname),
                                 new SqlParameter("@accessroles",accessroles),
                                  new SqlParameter("@taborder",taborder),
                                   new SqlParameter("@istop",istop),
                                   new SqlParameter("@url",url),

                                    new SqlParameter("@target",target),
                                    new SqlParameter("@rewritename",rewritename),
                                       new SqlParameter("@newtabid",newtabid)

                               };

        object tabid = DBHelper.Instance.ExeScalar(strSql, parm);
        HttpContext.Current.Cache.Remove("portal_tabs");

        return tabid;
    }

    #endregion   nav


    #region modulescripts


    /// <summary>
    /// Holds all module definitions in ascending moduledefid order, cached under
    /// portal_moduledefinitions.
    /// </summary>
    public static DataSet GetModuleDefinition()
    {
        string sql = " select *  from portal_moduledefinitions order by moduledefid asc ";


        return Helper.GetCache("portal_moduledefinitions", sql) as DataSet;
    }


    /// <summary>
    /// Deletes by the row key id, not by moduledefid, and then clears the cached definitions.
    /// </summary>
    public static void DeleteModuleDefinition(int id)
    {
        string sql = " delete  from portal_moduledefinitions where id=" + id;

        DBHelper.Instance.ExeNonquery(sql);


        Cache _cache = HttpContext.Current.Cache;
        _cache.Remove("portal_moduledefinitions");
    }


    /// <summary>
    /// Rewrites every column of the row with this id, moduledefid included, and then clears the
    /// cached definitions.
    /// </summary>
    public static void UpdateModuleDefinition(int id, int moduledefid, string friendlyname, string sourcefile, string intro, int cachetime)
    {


        string sql = @"
      
   update portal_moduledefinitions set 
moduledefid=@moduledefid, 
friendlyname=@friendlyname,
sourcefile=@sourcefile,
intro=@intro,
cachetime=@cachetime where id=@id;
 
";


        SqlParameter[] parm = { new SqlParameter("@id", id),
                                  new SqlParameter("@moduledefid",moduledefid),
                                new SqlParameter("@friendlyname",friendlyname),
                                 new SqlParameter("@sourcefile",sourcefile),
                                  new SqlParameter("@intro",intro),
                                   new SqlParameter("@cachetime",cachetime)                                   
                               };

        DBHelper.Instance.ExeNonquery(sql, parm);


        Cache _cache = HttpContext.Current.Cache;
        _cache.Remove("portal_moduledefinitions");
    }




    /// <summary>
    /// Adds one definition row without returning its id; removing the cache entry makes
    /// GetModuleDefinition reload the rows.
    /// </summary>
    public static void InsertModuleDefinition(int moduledefid, string friendlyname, string sourcefile, string intro, int cachetime)
    {


        string sql = @"
            insert into portal_moduledefinitions (moduledefid,friendlyname,sourcefile,intro,cachetime) values(@moduledefid,@friendlyname,@sourcefile,@intro,@cachetime) 
           ";

        SqlParameter[] parm = {


                                  new SqlParameter("@moduledefid",moduledefid),
                                new SqlParameter("@friendlyname",friendlyname),
                                 new SqlParameter("@sourcefile",sourcefile),
                                  new SqlParameter("@intro",intro),
                                   new SqlParameter("@cachetime",cachetime)
                               };

        DBHelper.Instance.ExeNonquery(sql, parm);

        Cache _cache = HttpContext.Current.Cache;
        _cache.Remove("portal_moduledefinitions");
    }



    #endregion



    #region modules

    /// <summary>
    /// Filters the cached modules to one tab and one moduleid; the view is empty when the module
    /// belongs to another tab.
    /// </summary>
    public static DataView GetModulesByTabidAndMid(int tabid, int mid)
    {

        DataView dv = new DataView(GetAllModules().Tables[0]);
        dv.RowFilter = "  tabid=" + tabid + " and moduleid=" + mid;

        return dv;
    }



    public static DataView GetModulesById(int moduleid)
    {

        DataView dv = new DataView(GetAllModules().Tables[0]);
        dv.RowFilter = "moduleid=" + moduleid;

        return dv;
    }



    /// <summary>
    /// Holds all modules from v_modules ordered by tab, panel and moduleorder. The filtered views
    /// below set no Sort, so they follow this table order.
    /// </summary>
    public static DataSet GetAllModules()
    {

        string strSql = "   select * from v_modules  order by tabid asc, panelname asc,moduleorder asc    ";

        return Helper.GetCache("v_modules", strSql) as DataSet;

    }


    /// <summary>
    /// Reads MAX(moduleorder) straight from the database, bypassing the cache. An empty table gives
    /// NULL, which is returned as 0. Example: orders 1, 3 and 7 give 7.
    /// </summary>
    public static int GetMaxModuleOrder()
    {
        string sql = @" SELECT     MAX(moduleorder)  FROM         portal_modules ";

        object max = DBHelper.Instance.ExeScalar(sql);
        if (max == null || max == DBNull.Value)
        {
            return 0;
        }
        else
        {
            return int.Parse(max.ToString());
        }
    }


    /// <summary>
    /// Returns the rows for one tab and one panel name, in moduleorder within that panel.
    /// </summary>
    public static DataView GetModules(string panel, int tabid)
    {


        DataView dv = new DataView(GetAllModules().Tables[0]);

        dv.RowFilter = "tabid=" + tabid + " and panelname='" + panel + "'";


        return dv;



    }

    /// <summary>
    /// Deletes one module row by id, passed as a parameter, and clears v_modules; the tab's other
    /// modules are untouched.
    /// </summary>
    public static void DeleteModule(string moduleId)
    {

        string sql = " delete from  portal_modules  where moduleid=@moduleid";

        DBHelper.Instance.ExeNonquery(sql, new SqlParameter[] { new SqlParameter("@moduleid", moduleId) });
        HttpContext.Current.Cache.Remove("v_modules");


    }





    /// <summary>
    /// Returns every module of one tab across all of its panels.
    /// </summary>
    public static DataView GetModulesByTabId(int tabId)
    {
        DataView dv = new DataView(GetAllModules().Tables[0]);
        dv.RowFilter = "tabid=" + tabId;
        return dv;
    }





    /// <summary>
    /// 更新模块
    /// </summary>
    public static void UpdateModule(int moduleId, string modulename, string editroles, int moduledefid, string panelname, int cachetimeout, int moduleorder, int tabid, int width, int height, string cssclass, int showhand)
    {
        // Every column is set from these values, so callers must pass the full current values and
        // not only the changed ones.
        SqlParameter[] parm = {
                                 new SqlParameter("@modulename",modulename),
                                   new SqlParameter("@editroles",editroles),
                                   new SqlParameter("@moduledefid",moduledefid),
                                    new SqlParameter("@panelname",panelname),
                                       new SqlParameter("@cachetimeout",cachetimeout),
                                         new SqlParameter("@moduleorder",moduleorder),
                                         new SqlParameter("@tabid",tabid),
                                          new SqlParameter("@width",width),
                                           new SqlParameter("@height",height),

                                          new SqlParameter("@cssclass",cssclass),
                                           new SqlParameter("@showhand",showhand),
                                          new SqlParameter("@moduleId",moduleId)
                               };


        string strSql = @"
update portal_modules set
modulename=@modulename,
editroles=@editroles,
moduledefid=@moduledefid,
panelname=@panelname,
cachetimeout=@cachetimeout,
moduleorder=@moduleorder,
tabid=@tabid,
width=@width,
height=@height,
cssclass=@cssclass,
showhand=@showhand
where moduleid=@moduleid
";

        DBHelper.Instance.ExeNonquery(strSql, parm);
        HttpContext.Current.Cache.Remove("v_modules");


    }



    /// <summary>
    /// 插入模块
    /// </summary>
    public static void InsertModule(string modulename, string editroles, int moduledefid, string panelname, int cachetimeout, int moduleorder, int tabid, int width, int height, string cssclass, int showhand)
    {


        // Uses the same column set as UpdateModule without the key. The new moduleid is not
        // returned, and removing v_modules lets the next GetAllModules call see the row.
        SqlParameter[] parm = {
                                 new SqlParameter("@modulename",modulename),
                                   new SqlParameter("@editroles",editroles),
                                   new SqlParameter("@moduledefid",moduledefid),
                                    new SqlParameter("@panelname",panelname),
                                       new SqlParameter("@cachetimeout",cachetimeout),
                                         new SqlParameter("@moduleorder",moduleorder),
                                         new SqlParameter("@tabid",tabid),
                                          new SqlParameter("@width",width),
                                           new SqlParameter("@height",height),

                                          new SqlParameter("@cssclass",cssclass),
                                           new SqlParameter("@showhand",showhand)

                               };


        string strSql = @"insert into portal_modules(modulename,editroles,moduledefid,panelname,cachetimeout,moduleorder,tabid,width,height,cssclass,showhand)
                                                   values( @modulename,@editroles,@moduledefid,@panelname,@cachetimeout,@moduleorder,@tabid,@width,@height,@cssclass,@showhand )
          ";



        DBHelper.Instance.ExeNonquery(strSql, parm);

        HttpContext.Current.Cache.Remove("v_modules");

    }



    #endregion modules


}
