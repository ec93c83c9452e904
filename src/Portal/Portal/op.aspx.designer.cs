namespace Portal.Portal
{
    public partial class op
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
