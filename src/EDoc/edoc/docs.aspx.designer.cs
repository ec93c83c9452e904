namespace edoc.edoc
{
    public partial class docs
    {
        protected global::System.Web.UI.WebControls.TreeView TreeView1;

        protected global::System.Web.UI.WebControls.Literal lbl_currentpath;

        protected global::System.Web.UI.WebControls.TextBox txt_key;

        protected global::System.Web.UI.WebControls.Image btn_search;

        protected global::System.Web.UI.WebControls.PlaceHolder pl_note;

        protected global::System.Web.UI.WebControls.Label lbl_note;

        protected global::System.Web.UI.WebControls.Repeater rpt_list;

        protected global::System.Web.UI.WebControls.Literal lbl_pagesize;

        protected global::System.Web.UI.WebControls.HiddenField hf_pagesize;

        protected global::System.Web.UI.HtmlControls.HtmlTableCell td_right;

        protected global::System.Web.UI.WebControls.PlaceHolder pl_upload;
    }
}
