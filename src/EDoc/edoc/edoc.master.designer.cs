namespace edoc.edoc
{
    public partial class Edoc
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder head;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.PlaceHolder pl_unlogin;

        protected global::System.Web.UI.WebControls.PlaceHolder pl_login;

        protected global::System.Web.UI.WebControls.Literal lt_username;

        protected global::System.Web.UI.WebControls.PlaceHolder pl_admin;

        protected global::System.Web.UI.WebControls.PlaceHolder pl_view;

        protected global::System.Web.UI.WebControls.PlaceHolder pl_edit;

        protected global::System.Web.UI.WebControls.Literal lt_nav;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;
    }
}
