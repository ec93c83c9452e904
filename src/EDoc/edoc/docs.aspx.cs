/*
 * Shows the documents of one folder: a folder tree, a breadcrumb, the folder's note and a paged
 * document list. The folder comes from the treeid query value and is kept in _treeid, set to null
 * when absent or not an integer. With no folder the note and upload areas are hidden and no list
 * is bound. Page_Load builds the tree and breadcrumb, then, for a chosen folder, binds one page of
 * documents and loads the note. Paging uses the currentpage query value and the page size held in
 * hf_pagesize. At pre-render the matching tree node is selected and its ancestors expanded.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
  

namespace edoc.edoc
{
    public partial class docs : System.Web.UI.Page
    {
        public string url = "";
        /// <summary>
        /// Selected folder id as text; null means no folder was chosen.
        /// </summary>
        public string _treeid = "";

 
        /// <summary>
        /// Current user's id and name, copied from UserHelper on each load.
        /// </summary>
        public int uid = 0;
        public string username = "";
       /// <summary>
       /// Static and set once when the class is first used, so it holds the application path seen
       /// by that first request and is shared by all instances.
       /// </summary>
       public static string apppath = System.Web.HttpContext.Current.Request.ApplicationPath;

        protected void Page_Load(object sender, EventArgs e)
        {
            uid = UserHelper.GetUserId;
            username = UserHelper.GetUserName;
            // Cleared first because InitBreadMenu appends to it.
            lbl_currentpath.Text = "";

            _treeid = Request.QueryString["treeid"];

            int treeNumber;
            // A missing value stays null, and a non-integer value is turned into null, so both
            // mean no folder.
            if (_treeid != null && !int.TryParse(_treeid, out treeNumber))
            {
                _treeid = null;
            }

            InitTree();

            if (_treeid!=null)
            {
                
              

                    // The right-hand cell is shown only while EdocHelper.isedit is true.
                    if (EdocHelper.isedit)
                    {
                        td_right.Visible = true;
                    }
                    else
                    {
                        td_right.Visible = false;
                    }



                    InitData(_treeid, false);

                    GetComm();


                    // The folder note is read on its own; an empty note hides its panel, and a
                    // null result leaves label and panel as they were.
                    object noteobj = DBHelper.Instance.ExeScalar(" select note from edoc_folder where id=" + _treeid);

                    if (noteobj != null)
                    {
                        lbl_note.Text = noteobj.ToString();

                        if (lbl_note.Text == "")
                        {
                            pl_note.Visible = false;
                        }
                    }
                
            }
            else
            {
                pl_note.Visible = false;
               
                pl_upload.Visible = false;
            }
         
        }

        
        public void GetComm()
        {
          

        }
        public void InitTree()
        {



            DataTable dt = EDoc.BLL.TreeHelper.BuildTree();

            CreateTreeViewRecursive(TreeView1, dt,0, "~/edoc/docs.aspx", 1);

            InitBreadMenu();

        }

        /// <summary>
        /// Binds one page of the folder's documents and the pager links. currentpage defaults to 1
        /// and is read with int.Parse, so a non-numeric value throws.
        /// </summary>
        public void InitData(string treeid,bool canedit)
        {

            int currentpage = 1;
            int total = 0;
          
            if (Request.QueryString["currentpage"] != null)
            {
                currentpage = int.Parse(Request.QueryString["currentpage"]);
            }

         



            string sql = "";

                // row_number, ordered by id descending, gives each row a rowindex, newest document
                // first, for Helper.PrepareSql, which receives the page number and page size.
                sql = @" select guid, ispass,murl, filename,ext,size,username,createdate,id,click, row_number() over (order by id desc) as rowindex,note from edoc_docs where  isdelete=0  and  treeid=" + treeid + @"  ";




            // The page size is read from the hidden field on every call, so hf_pagesize must hold
            // an integer.
            sql = Helper.PrepareSql(sql, currentpage, int.Parse(hf_pagesize.Value), ref total);
            DataSet ds = DBHelper.Instance.ExeDataSet(sql);


            // Whatever PrepareSql put into total is replaced by this count over v_docs for the
            // same folder, and that count drives the pager text.
            sql = @" select count(*)  from v_docs where treeid=" + treeid;

            total = int.Parse(DBHelper.Instance.ExeScalar(sql).ToString());

            // The base link keeps treeid and ends with & so further query parameters can follow
            // it.
            lbl_pagesize.Text = Helper.Pagination(total,int.Parse(hf_pagesize.Value), currentpage, "?treeid=" + treeid + "&");


            rpt_list.DataSource = ds;
            rpt_list.DataBind();
        }

        /// <summary>
        /// Returns the text between the last backslash and the last dot, e.g. C:\a\report.docx
        /// gives report; a name without a dot comes back whole.
        /// </summary>
        public string RemoveExt(object i)
        {

            string name = i.ToString();

            if (name.Contains("."))
            {
                return name.Substring(name.LastIndexOf("\\") + 1, name.LastIndexOf(".") - name.LastIndexOf("\\") - 1);

            }
            else
                return name;
        }


        protected void rpt_list_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {

            // Only data rows carry a DataRowView; header, footer and separator items are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {

              

                DataRowView rowv = e.Item.DataItem as DataRowView;


                Label lblusername = e.Item.FindControl("lblusername") as Label;
                // The user name is HTML-encoded before it reaches the page.
                lblusername.Text = HttpUtility.HtmlEncode(rowv["username"].ToString());


                Label lbl_createdate = e.Item.FindControl("lbl_createdate") as Label;
                // The stored date is parsed from its string form and rewritten as four-digit year,
                // month and day with hyphens.
                lbl_createdate.Text = DateTime.Parse(rowv["createdate"].ToString()).ToString("yyyy-MM-dd");
  


            }
        }//end item



        /// <summary>
        /// Writes the breadcrumb into lbl_currentpath from the selected folder's stored path of
        /// ancestor ids, linking each step to docs.aspx.
        /// </summary>
        public void InitBreadMenu()
        {
            string selecttreeid = "0";

            if (_treeid != null)
                selecttreeid = _treeid;

            string sql = " select  foldername, parentid as pid, id as treeid from v_folder where parentid=" + selecttreeid;

            // Both statements run as one batch: table 0 holds the child folders, table 1 the path
            // of the selected folder.
            sql = sql + "  select path from edoc_folder where id=" + selecttreeid;

            DataSet ds = DBHelper.Instance.ExeDataSet(sql);



            // With no folder chosen only the root link is shown.
            if (selecttreeid == "0")
            {
                lbl_currentpath.Text = "  <a href=docs.aspx>总公司文档</a>";
            }
            else
            {
                // A folder id with no row adds no breadcrumb.
                if (ds.Tables[1].Rows.Count > 0)
                {





                    string path = ds.Tables[1].Rows[0]["path"].ToString();

                    path = path.Replace(".", ",");


                    // For a stored path such as .3.7. this gives -1,3,7,-1, a well-formed IN list;
                    // the -1 values fill the places beside the leading and trailing commas.
                    string idlist = "-1" + path + "-1";

                    string breadcrumb = " <a href=docs.aspx>总公司文档</a> ";
                    string pathSql = " select id,foldername   from  v_folder  where id in (" + idlist + ") order by id asc  ";
                    DataSet pathDs = DBHelper.Instance.ExeDataSet(pathSql);

                    for (int j = pathDs.Tables[0].Rows.Count, k = 0; k < j; k++)
                    {

                        DataRow datarow = pathDs.Tables[0].Rows[k];

                        // Each ancestor, in ascending id order, adds a slash and a link with its
                        // HTML-encoded name.
                        breadcrumb = breadcrumb + " /  <a href=docs.aspx?treeid=" + datarow["id"].ToString() + ">" + HttpUtility.HtmlEncode(datarow["foldername"].ToString()) + "</a>    ";

                    }

                    lbl_currentpath.Text = lbl_currentpath.Text + breadcrumb;


                   
                }


            }




        }



        /// <summary>
        /// 指定DataTable来展现某个树的部分或全部节点,
        /// </summary>
        /// <param name="tv">TreeView树</param>
        /// <param name="dataSource">数据源用于创建节点的DataTable</param>
        /// <param name="parentid">显示出来的节点的父节点ID</param>
        /// <param name="url">点击节点后该跳转到的URL</param>
        /// <param name="level">当前层级</param>
        public static void CreateTreeViewRecursive(TreeView tv, DataTable dataSource,
                                        int parentid, string url, int level)
        {
            // The recursion works on a copy of the table, and the url argument is replaced by the
            // fixed docs.aspx link.
            DataTable temp = dataSource.Copy();

            // Unlike the gallery tree in FolderMgr, top folders go straight into the tree's root
            // collection.
            CreateTreeViewRecursive(tv.Nodes, temp,
                                    parentid, "~/edoc/docs.aspx",level);
        }

        private static void CreateTreeViewRecursive(TreeNodeCollection nodes, DataTable dataSource,
                                        int parentid, string url,int level)
        {
            // From the initial level 1, top folders are added at 2 and recursion continues while
            // level <= 4, so at most four levels of folders are built.
            level++;

            //过滤出父节点为parentid的节点（子节点）

            string query = string.Format("parentid={0}", parentid);
            // The filter parentid=N returns the direct children of folder N.
            DataRow[] children = dataSource.Select(query);
            TreeNode child;
            foreach (DataRow dr in children)
            {
                //构建当前节点
                child = new TreeNode();
                child.ImageUrl = "~/edoc/images/folder.png";

                // The folder name is HTML-encoded before it becomes the node text.
                child.Text = HttpUtility.HtmlEncode(dr["foldername"].ToString());
                child.ImageToolTip = dr["id"].ToString();
                child.Value = dr["id"].ToString();
                //设置URL属性
                child.NavigateUrl =url+"?treeid="+ dr["id"].ToString();

                nodes.Add(child);

                if (level <= 4)
                {
                    // The child's id becomes the parent filter for the next level.
                    CreateTreeViewRecursive(child.ChildNodes, dataSource, int.Parse(child.Value), url,level);
                }


            }
        }//end fa


        protected void tvFolders_PreRender(object sender, EventArgs e)
        {

            // Any exception from the node search is caught and ignored.
            try
            {
                checkNode(TreeView1.Nodes);
            }
            catch
            {
                
            }
        }

        private void checkNode(TreeNodeCollection tv)
        {
            // With no folder chosen the first root node is selected; an empty tree throws here,
            // and the pre-render handler catches it.
            if (_treeid == null)
            {
                TreeView1.Nodes[0].Select();
            }
            else
            {
                // Depth-first search for the node whose value equals _treeid. The return on a
                // match only leaves the current level, so outer levels keep scanning.
                foreach (TreeNode node in tv)
                {
                    //如果找到父节点

                    TreeNode pnode = node.Parent;

                    if (node.Value == _treeid)
                    {

                        // Every ancestor is expanded so the selected node is visible in the
                        // rendered tree.
                        while (pnode != null)
                        {
                            pnode.Expand();
                            pnode = pnode.Parent;
                        }

                        node.Select();
                        node.Expand();

                        return;
                    }

                    if (node.ChildNodes != null)
                    {
                        this.checkNode(node.ChildNodes);
                    }
                }

            }
        }

      
    }
}
