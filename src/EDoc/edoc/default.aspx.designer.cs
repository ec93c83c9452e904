namespace edoc.edoc
{
    public partial class Default
    {
        protected global::System.Web.UI.WebControls.Repeater rpt_topfolder;
    }
}
