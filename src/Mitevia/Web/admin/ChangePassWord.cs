using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Bussiness;
namespace mitevia.web.admin
{
    public class ChangePassWord : global::Mitevia.Web.admin.BasePage
    {
        protected HtmlForm Form1;
        protected Label lbUserName;
        protected TextBox txtOldPss;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected TextBox txtNewPss;
        protected RequiredFieldValidator RequiredFieldValidator2;
        protected TextBox txtSubPss;
        protected RequiredFieldValidator RequiredFieldValidator3;
        protected Button btnSub;
        protected ValidationSummary ValidationSummary1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsVisitCurrentPage("6"))
            {
                Response.Redirect("VisitError.aspx");
                Response.End();
            }
            if (!IsPostBack)
            {
                if (Session["userName"] != null)
                {
                    this.lbUserName.Text = Session["userName"].ToString();
                }
            }
        }

        protected void btnSub_Click(object sender, EventArgs e)
        {
            string text = Session["userName"].ToString().Trim();
            string oldPsw = this.txtOldPss.Text.Trim();
            string str3 = this.txtNewPss.Text.Trim();
            string str4 = this.txtSubPss.Text.Trim();
            string info = string.Empty;
            if (str3 == str4)
            {
                new Buss_User().ChangePssWord(ref info, oldPsw, text, str3);
            }
            else
            {
                this.ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>alert('两次输入的密码不同.')</script>");
            }
            this.ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>alert('" + info + "')</script>");
        }
    }
}
