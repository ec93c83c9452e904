namespace edoc.edoc
{
    public partial class Doc_viewlog
    {
        protected global::System.Web.UI.WebControls.Repeater rpt_list;

        protected global::SiteUtils.CollectionPager cp1;
    }
}
