public partial class more
{
    protected global::System.Web.UI.WebControls.HyperLink hl_pfolder;

    protected global::System.Web.UI.WebControls.Label lb_pfolder;

    protected global::System.Web.UI.WebControls.DataList dl_subfolder;
}
