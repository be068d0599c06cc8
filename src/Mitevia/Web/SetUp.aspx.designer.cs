namespace mitevia.web
{
    public partial class SetUp
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Literal Literal1;
        protected global::System.Web.UI.WebControls.TextBox tb_filename;
        protected global::System.Web.UI.WebControls.Button BtSave;
    }
}
