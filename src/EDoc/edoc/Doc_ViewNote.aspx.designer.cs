namespace edoc.edoc
{
    public partial class Doc_ViewNote
    {
        protected global::System.Web.UI.WebControls.TextBox txt_note;

        protected global::System.Web.UI.WebControls.Button btnsave;
    }
}
