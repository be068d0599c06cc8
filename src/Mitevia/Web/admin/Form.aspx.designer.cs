namespace mitevia.web.admin
{
    public partial class Form
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox txtLabel;
        protected global::System.Web.UI.WebControls.TextBox txtFieldName;
        protected global::System.Web.UI.WebControls.DropDownList ddlType;
        protected global::System.Web.UI.WebControls.DropDownList ddlRequired;
        protected global::System.Web.UI.WebControls.TextBox txtheight;
        protected global::System.Web.UI.WebControls.TextBox txtwidth;
        protected global::System.Web.UI.WebControls.TextBox txttmaxlength;
        protected global::System.Web.UI.WebControls.DropDownList ddlgaoji;
        protected global::System.Web.UI.WebControls.TextBox txtLabe2;
        protected global::System.Web.UI.WebControls.RadioButtonList ddlkq;
        protected global::System.Web.UI.WebControls.Button btnSub;
        protected global::System.Web.UI.WebControls.GridView GridView1;
        protected global::System.Web.UI.WebControls.Button Button1;
    }
}
