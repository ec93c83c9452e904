namespace ELibrary
{
    public partial class master
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead HeadElement;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder head;

        protected global::edoc.UserControls.menu menu1;

        protected global::System.Web.UI.WebControls.TextBox SearchTermTextBox;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;

        protected global::System.Web.UI.WebControls.Button SearchButton;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl pnl_cache;

        protected global::System.Web.UI.WebControls.Button btn_removecache;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder2;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;
    }
}
