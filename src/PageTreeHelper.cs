/*
 * Builds folder trees and dropdowns from v_folder data and writes folder rows to edoc_folder. The
 * UI builders work on a DataTable the caller passes in, and the reads here query the database
 * directly. Each write removes both the edoc_folder and v_folder cache keys so cached readers
 * reload. Top-level folders have parentid 0, and each folder carries a dotted path of ancestor
 * ids.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using DNHelper;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web;
using System.Web.Caching;

public class PageTreeHelper
{
    /// <summary>
    /// 获取栏目的DataTable
    /// </summary>
    /// <returns></returns>
    public static DataTable GetPageTreeDataTable()
    {
        // Queries the database on every call instead of going through the cache.
        string strSql = "  select * from v_folder";
        return DBHelper.Instance.ExeDataSet(strSql).Tables[0];
    }

    /// <summary>
    /// 递归生成栏目tree
    /// </summary>
    /// <param name="tv"></param>
    /// <param name="parentid"></param>
    public static void CreateTreeViewRecursive(TreeView tv, DataTable dataSource, int parentid, string url)
    {
        CreateTreeViewRecursive(tv.Nodes, dataSource, parentid, url);
    }
    /// <summary>
    /// Adds a node for each row whose parentid equals the given id, then recurses with that node's
    /// id to add its children. Passing 0 builds the whole tree. Each node links to
    /// url?treeid=&lt;id&gt;.
    /// </summary>
    private static void CreateTreeViewRecursive(TreeNodeCollection nodes, DataTable dataSource, int parentid, string url)
    {

        string strFilter = string.Format("parentid={0}", parentid);
        DataRow[] rows = dataSource.Select(strFilter);
        TreeNode treenode;
        foreach (DataRow row in rows)
        {
            string types = row["types"].ToString();


            treenode = new TreeNode();
            treenode.Text = row["foldername"].ToString();
            treenode.Value = row["id"].ToString();

            treenode.NavigateUrl = url + "?treeid=" + row["id"].ToString();
            nodes.Add(treenode);
            CreateTreeViewRecursive(treenode.ChildNodes, dataSource, int.Parse(treenode.Value), url);

        }
    }



    /// <summary>
    /// 递归地生成栏目的级联Dropdown
    /// </summary>
    /// <param name="ddlst"></param>
    /// <param name="dt"></param>
    public static void CreateLevelDropDown(DropDownList ddlst, DataTable dt)
    {
        // Walks each top-level folder depth first and collects the items in display order before
        // adding them in one call. The helper marks every visited row as deleted, so the DataTable
        // passed in loses those rows as current rows.
        ArrayList items = new ArrayList();

        DataRow[] topRows = dt.Select("parentid=0");
        foreach (DataRow topRow in topRows)
        {
            CreateLevelDropDownAssistant(dt, ref items, topRow, string.Empty);
        }

        ListItem[] li = new ListItem[items.Count];
        items.CopyTo(li);
        ddlst.Items.AddRange(li);
    }

    /// <summary>
    /// Adds the row with its prefix, marks the row deleted so later Select calls skip it, and
    /// recurses into its children. Each non-last child gets the parent prefix with ├ turned into │
    /// and └ turned into ├, plus ├; the last child gets the same plus └. Example: under a top
    /// folder the children read "├A" and "└B", A's children start with "│├" and B's children start
    /// with "├├" or "├└".
    /// </summary>
    public static void CreateLevelDropDownAssistant(DataTable dt, ref ArrayList items, DataRow parentRow, string curHeader)
    {
        ListItem li = new ListItem(curHeader + parentRow["foldername"].ToString(), parentRow["id"].ToString());
        items.Add(li);
        parentRow.Delete();

        DataRow[] curRows = dt.Select("parentid='" + li.Value + "'");
        for (int i = 0; i < curRows.Length - 1; i++)
            CreateLevelDropDownAssistant(dt, ref items, curRows[i], curHeader.Replace("├", "│").Replace("└", "├") + "├");

        if (curRows.Length > 0)
            CreateLevelDropDownAssistant(dt, ref items, curRows[curRows.Length - 1], curHeader.Replace("├", "│").Replace("└", "├") + "└");
    }

    /// <summary>
    /// 获取某父项下面的栏目数
    /// </summary>
    /// <param name="pid"></param>
    /// <returns></returns>
    public static int GetPageChildCount(int pid)
    {

        // Counts rows in the database rather than the cache, so the count reflects changes at
        // once.
        string strSql = " select count(*) from v_folder where parentid=" + pid;
        return int.Parse(DBHelper.Instance.ExeScalar(strSql).ToString());

    }

    /// <summary>
    /// 删除某ID的栏目项
    /// </summary>
    /// <param name="id"></param>

    public static void DelPage(int id)
    {
        // Marks the folder as deleted instead of removing the row.
        DBHelper.Instance.ExeNonquery("update  edoc_folder set isdelete=1 where id=" + id);

        HttpContext.Current.Cache.Remove("edoc_folder");
        HttpContext.Current.Cache.Remove("v_folder");
    }


    public static void UpdateFoldername(string foldername, int treeid, string note)
    {

        SqlParameter[] parm = {
                                    new SqlParameter("@note", note ?? ""),
                                    new SqlParameter("@foldername", foldername ?? "")
                               };

        // The text values go in as parameters, with null turned into an empty string.
        DBHelper.Instance.ExeNonquery("update  edoc_folder set note=@note, foldername=@foldername where id=" + treeid, parm);

        HttpContext.Current.Cache.Remove("edoc_folder");
        HttpContext.Current.Cache.Remove("v_folder");
    }




    /// <summary>
    /// 插入栏目项
    /// </summary>

    public static object InsertPage(int parentId, string foldername, string pageurl, int orderid, string types,string mid , string tabid,  string note)
    {
         SqlParameter outParm = new SqlParameter("@id", SqlDbType.Int);
        outParm.Direction = ParameterDirection.Output;
       

        // Inserts the row and returns its new id from scope_identity in the same batch.
        string strSql = @"
insert into edoc_folder 
(foldername,parentid,orderid,note,types,moduleid,tabid)
values(
@foldername, @parentid,@orderid,@note,@types,@moduleid,@tabid
)  select scope_identity();
";


        SqlParameter[] parm = {
                                    new SqlParameter("@foldername",foldername),
                                     new SqlParameter("@ParentID",parentId),
                                     new SqlParameter("@orderid",orderid),

                                       new SqlParameter("@pageurl",pageurl),
                                    new SqlParameter("@note",note), 
                                     new SqlParameter("@types",types),
                                      new SqlParameter("@moduleid ",mid),
                                       new SqlParameter("@tabid",tabid),

                                    outParm
                                    
                                   };

        object id = DBHelper.Instance.ExeScalar(strSql, parm);
        // Builds the dotted ancestor path from the new id. Example: a top folder with id 7 gets
        // ".7.", and a child with id 12 under a parent whose path is ".7." gets ".7.12.".
        if (parentId == 0)
            DBHelper.Instance.ExeNonquery(" update edoc_folder set path='." + id + ".' where id=" + id);
        else
            DBHelper.Instance.ExeNonquery(" declare @path nvarchar(200)  select @path=path from edoc_folder where id=" + parentId + " ; update edoc_folder set path=@path+'" + id + ".' where id=" + id);


        HttpContext.Current.Cache.Remove("edoc_folder");
        HttpContext.Current.Cache.Remove("v_folder");



        return id;
    }


    /// <summary>
    /// 更新栏目记录
    /// </summary>

    public static object UpdatePage(int id, int parentId, string foldername, string pageurl, int orderid, string types, string note)
    {
        // A missing types value defaults to "pages", and an empty pageurl takes the folder name; a
        // null pageurl is passed through unchanged.
        if (string.IsNullOrEmpty(types))
            types = "pages";

        if (pageurl == "")
        {
            pageurl = foldername;
        }




        // The stored procedure receives these values and reports @CataPath through the output
        // parameter. That parameter's Value is returned after the call and after the cache clears.
        string pro = "sp_movepage";
        
        SqlParameter   outParm = new SqlParameter("@CataPath", SqlDbType.NVarChar, 200);
        outParm.Direction    = ParameterDirection.Output;
        

        SqlParameter[] parm = {
                                   new SqlParameter("@ParentID",parentId),
                                     new SqlParameter("@id",id),
                                      new SqlParameter("@orderid",orderid),
                                    
                                   new SqlParameter("@note",note), 
                                       new SqlParameter("@types",types),
                                      new SqlParameter("@foldername",foldername),

                                       new SqlParameter("@pageurl",pageurl),

                                    outParm

                                 
                               };

        DBHelper.Instance.ExeNonquery(pro, parm, CommandType.StoredProcedure);

        HttpContext.Current.Cache.Remove("edoc_folder");
        HttpContext.Current.Cache.Remove("v_folder");

        return outParm.Value;


    }

}
