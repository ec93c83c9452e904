/*
 * Renders a folder browser for the picture gallery: a tree of all folders, a breadcrumb for the
 * selected folder, its subfolders and a paged list of its files. The folder comes from the treeid
 * query value and is stored in _treeid, set to "0" when absent or not an integer. Every binding
 * method and the pre-render selection read that field. Page_Load builds the tree and breadcrumb
 * first, then binds subfolders and files. At pre-render checkNode finds the node whose value
 * equals _treeid, selects it and expands its ancestors.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using SiteUtils;






namespace edoc.edoc
{
    /// <summary>
    /// 文件管理
    /// </summary>
    public partial class FolderMgr : System.Web.UI.Page
    {
      



        /// <summary>
        /// Id of the selected folder as text; after Page_Load it always holds an integer string,
        /// with "0" for the top level.
        /// </summary>
        public string _treeid = "0";
        /// <summary>
        /// Holds the foldername query value as received, null when the query has none.
        /// </summary>
        public string foldername ="";
       


        protected void Page_Load(object sender, EventArgs e)
        {

            _treeid = Request.QueryString["treeid"];
            if (string.IsNullOrEmpty(_treeid))
            {
                _treeid = "0";
            }

            int treeNumber;
            // A value such as abc is replaced by "0" as well, so the queries that splice _treeid
            // into SQL always get a number.
            if (!int.TryParse(_treeid, out treeNumber))
            {
                _treeid = "0";
            }

            foldername = Request.QueryString["foldername"];




            // The tree and breadcrumb are built before the two lists; all three read _treeid as
            // set above.
            InitTree();

           BindFold();//绑定文件夹

             BindFile();//绑定文件
            
        }


        public void BindFile()
        {
            // Only files not flagged deleted and having a previewdocs value are listed, newest id
            // first.
            string cmd = " select id,filename,treeid  from edoc_docs where  (treeid=" + _treeid + ") and isdelete=0 and  previewdocs is not  null order by id desc ";

            DataSet ds = DBHelper.Instance.ExeDataSet(cmd);

            Helper.PagedList(cp1, dl_files, ds);



        }
        public void InitTree()
        {



            // BuildTree returns all folders in one table; the recursive builder filters it level
            // by level on parentid.
            DataTable dt = EDoc.BLL.TreeHelper.BuildTree();

            // The tree starts from parent id 0 at level 1, and its node links point to
            // picgallery.aspx.
            CreateTreeViewRecursive(TreeView1, dt, 0, "~/edoc/picgallery.aspx", 1);

            InitBreadMenu();

        }

        /// <summary>
        /// Writes the breadcrumb HTML for the selected folder into lbl_currentpath, using the
        /// folder's stored path of ancestor ids.
        /// </summary>
        public void InitBreadMenu()
        {
            string selecttreeid = "0";

            if (_treeid != null)
                selecttreeid = _treeid;

            string sql = @" select  foldername, parentid as pid, id as treeid from v_folder where parentid=" + selecttreeid;

            // Both statements run as one batch and come back as two tables: table 0 holds the
            // child folders, table 1 the path of the selected folder.
            sql = sql + "  select path from edoc_folder where id=" + selecttreeid;

            DataSet ds = DBHelper.Instance.ExeDataSet(sql);



            // At the top level only the gallery root link is shown.
            if (selecttreeid == "0")
            {
                lbl_currentpath.Text = "  <a href=picgallery.aspx>公司图片库</a>";
            }
            else
            {
                // When the folder id has no row, no breadcrumb is appended.
                if (ds.Tables[1].Rows.Count > 0)
                {





                    string path = ds.Tables[1].Rows[0]["path"].ToString();

                    path = path.Replace(".", ",");


                    // For a stored path such as .3.7. the replace gives ,3,7, and this line gives
                    // -1,3,7,-1, a well-formed IN list whose -1 values fill the places beside the
                    // leading and trailing commas.
                    string idlist = "-1" + path + "-1";

                    string breadcrumb = " <a href=picgallery.aspx>总公司文档</a> ";
                    // The ancestors come back in ascending id order, and the breadcrumb links
                    // follow that order.
                    string pathSql = " select id,foldername   from  v_folder  where id in (" + idlist + ") order by id asc  ";
                    DataSet pathDs = DBHelper.Instance.ExeDataSet(pathSql);

                    for (int j = pathDs.Tables[0].Rows.Count, k = 0; k < j; k++)
                    {

                        DataRow datarow = pathDs.Tables[0].Rows[k];

                        // Folder names are HTML-encoded because the label text is written out as
                        // raw HTML.
                        breadcrumb = breadcrumb + " &nbsp;>&nbsp;  <a href=picgallery.aspx?treeid=" + datarow["id"].ToString() + ">" + HttpUtility.HtmlEncode(datarow["foldername"].ToString()) + "</a>    ";

                    }

                    // Appends to whatever text the label already holds.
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
            // The recursion works on a copy of the table. The url argument is replaced by the
            // fixed picgallery.aspx link.
            DataTable temp = dataSource.Copy();

            // Nodes are added under the first existing root node, so the tree must already hold at
            // least one node or this throws.
            CreateTreeViewRecursive(tv.Nodes[0].ChildNodes, temp,
                                    parentid, "~/edoc/picgallery.aspx", level);
        }

        private static void CreateTreeViewRecursive(TreeNodeCollection nodes, DataTable dataSource,
                                        int parentid, string url, int level)
        {
            // level is raised before children are added: from the initial 1, top folders are added
            // at 2 and recursion continues while level <= 4, so four levels of folders are built
            // at most.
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

                // The name is HTML-encoded before it becomes the node text.
                child.Text = HttpUtility.HtmlEncode(dr["foldername"].ToString());
                child.ImageToolTip = dr["id"].ToString();
                child.Value = dr["id"].ToString();
                //设置URL属性
                child.NavigateUrl = url + "?treeid=" + dr["id"].ToString();

                nodes.Add(child);

                if (level <= 4)
                {
                    // Each child's id becomes the parent filter for the next level down.
                    CreateTreeViewRecursive(child.ChildNodes, dataSource, int.Parse(child.Value), url, level);
                }


            }
        }//end fa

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


        /// <summary>
        /// Runs before the tree renders, after Page_Load has set _treeid.
        /// </summary>
        protected void tvFolders_PreRender(object sender, EventArgs e)
        {

            checkNode(TreeView1.Nodes);
           

        }

        /// <summary>
        /// Depth-first search for the node whose value equals _treeid; on a match it expands every
        /// ancestor, selects and expands the node, then returns. The return only leaves the current
        /// level, so outer levels keep scanning their remaining nodes.
        /// </summary>
        private void checkNode(TreeNodeCollection tv)
        {
            if (_treeid == null)
            {
                TreeView1.Nodes[0].Select();
            }
            else
            {
                foreach (TreeNode node in tv)
                {
                   
                     TreeNode pnode = node.Parent;

                    if (node.Value == _treeid)
                    {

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


        public void BindFold()
        {
            // Lists the direct subfolders of the current folder for dl_topcategory.
            string cmd = " select  foldername, parentid as pid, id as treeid from v_folder where parentid=" + _treeid;

            DataSet ds = DBHelper.Instance.ExeDataSet(cmd);

            dl_topcategory.DataSource = ds;
            dl_topcategory.DataBind();
        }





    }
}
