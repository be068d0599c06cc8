/*
 * Handles an admin password change. Page_Load checks page access through the BasePage test for "6"
 * and shows the session user name. btnSub_Click compares the two new-password boxes, passes old
 * password, user name and new password to Buss_User, then reports the outcome with a browser
 * alert.
 */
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
    public class ChangePassWord : Mitevia.Web.admin.BasePage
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
            // When the BasePage check fails, the visitor is sent to VisitError.aspx before any
            // form logic runs.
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
            // The user name comes from session; if that entry is missing, ToString throws here.
            string userName = Session["userName"].ToString().Trim();
            string oldPsw = this.txtOldPss.Text.Trim();
            string newPsw = this.txtNewPss.Text.Trim();
            string confirmPsw = this.txtSubPss.Text.Trim();
            string info = string.Empty;
            if (newPsw == confirmPsw)
            {
                // info is passed by ref so ChangePssWord can set the message alerted below.
                new Buss_User().ChangePssWord(ref info, oldPsw, userName, newPsw);
            }
            else
            {
                this.ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>alert('两次输入的密码不同.')</script>");
            }
            // Both alerts register under the same type and empty key, and ClientScriptManager
            // keeps only the first block for a key, so after a mismatch only the mismatch alert
            // reaches the browser.
            this.ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>alert('" + info + "')</script>");
        }
    }
}
