namespace edoc.edoc
{
    public partial class FolderMgr
    {
        protected global::System.Web.UI.WebControls.TreeView TreeView1;

        protected global::System.Web.UI.WebControls.Label lbl_currentpath;

        protected global::System.Web.UI.WebControls.DataList dl_topcategory;

        protected global::System.Web.UI.WebControls.DataList dl_files;

        protected global::SiteUtils.CollectionPager cp1;
    }
}
