/*
 * Creates a new administrator or edits an existing one, including the set of permission codes the
 * account holds. The permission check list is bound first. When an id query value is given,
 * FillUser fills in the name, places a random placeholder in both password boxes and checks the
 * stored permissions. ViewState["id"] holds that id, or "-1" for a new account. Button1_Click
 * validates the input, joins the checked permission values and either adds the user or updates it,
 * keeping the stored password when the placeholder was left unchanged.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.OleDb;
using Bussiness;

namespace Mitevia.Web.admin
{
    /// <summary>
    /// 添加管理员
    /// </summary>
    public class add_admin : BasePage
    {
        protected TextBox txtUserName;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected TextBox txtPassWord;
        protected TextBox txtSubPass;
        protected HiddenField HF_Pwd;
        protected CheckBoxList CBList_Visit;
        protected Button Button1;
        protected Button Button2;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Only holders of permission "9" may use this page.
            if (this.IsVisitCurrentPage("9") == false)
            {
                Response.Redirect("VisitError.aspx");
                Response.End();
            }
            if (!IsPostBack)
            {
                // The list must be bound before FillUser, which can only check items that already
                // exist. Each item's Value is a permission key and its Text is the shown name.
                this.CBList_Visit.DataSource = Buss_User.VisitList();
                this.CBList_Visit.DataValueField = "key";
                this.CBList_Visit.DataTextField = "value";
                this.CBList_Visit.DataBind();

                if (Request["id"] != null)
                {
                    this.FillUser(Request["id"].ToString());
                    this.ViewState["id"] = Request["id"].ToString();
                }
                else
                {
                    // "-1" marks a new account for Button1_Click.
                    this.ViewState["id"] = "-1";
                }

            }
        }

        private void FillUser(string id)
        {
            string visitlist = "";
            OleDbDataReader dr = null;
            dr = new Buss_User().GetOneUser(id);
            if (dr.Read())
            {
                this.txtUserName.Text = dr["admin"].ToString();
                // The loaded name is kept so Button1_Click can tell whether the signed-in user is
                // editing their own account.
                this.ViewState["name"] = dr["admin"].ToString();
                //页面上只放一个随机占位值，不放保存的密码；保存时占位值未改即沿用原密码
                string mask = Guid.NewGuid().ToString("N");
                // Password boxes do not render their Text, so the 32-character hex placeholder is
                // set through the value attribute. HF_Pwd keeps the same string for comparison on
                // save.
                this.txtPassWord.Attributes.Add("value", mask);
                this.txtSubPass.Attributes.Add("value", mask);

                this.HF_Pwd.Value = mask;
                visitlist = dr["Visits"].ToString();
            }
            dr.Close();
            this.CheckBoxListVisit(visitlist);
        }
        /// <summary>
        /// Checks every item whose Value equals one of the comma-separated codes; for example,
        /// "1,3" checks values 1 and 3. It never clears a box, and an empty list checks nothing
        /// unless some item's value is empty.
        /// </summary>
        private void CheckBoxListVisit(string VisitList)
        {
            string[] str = VisitList.Split(',');
            for (int i = 0; i < str.Length; i++)
            {
                for (int j = 0; j < this.CBList_Visit.Items.Count; j++)
                {
                    if (this.CBList_Visit.Items[j].Value.ToString() == str[i].ToString())
                    {
                        this.CBList_Visit.Items[j].Selected = true;
                    }
                }
            }
        }
        protected void Button1_Click(object sender, EventArgs e)
        {

            string userName = this.txtUserName.Text.Trim();
            string passWord1 = this.txtPassWord.Text.Trim();
            string passWord2 = this.txtSubPass.Text.Trim();

            // Both password boxes are trimmed before these checks, so a password made only of
            // spaces counts as empty.
            if (userName.Length <= 0 || passWord1.Length <= 0 || passWord2.Length <= 0)
            {
                ClientScript.RegisterClientScriptBlock(this.Page.GetType(), "admin", "<script>alert('用户名或者密码错误！')</script>");
                return;
            }
            if (passWord1 != passWord2)
            {
                ClientScript.RegisterClientScriptBlock(this.Page.GetType(), "pwd", "<script>alert('两次输入的密码不一致！')</script>");
                return;
            }

            string returnValue = string.Empty;

            #region 得到权限数据
            //得到权限数组
            string VisitList = "";
            // Checked permission values are joined with commas and the trailing comma is dropped.
            // Checking 2 and 5 gives "2,5"; checking none gives an empty string.
            for (int i = 0; i < this.CBList_Visit.Items.Count; i++)
            {
                if (this.CBList_Visit.Items[i].Selected)
                {
                    VisitList = VisitList + this.CBList_Visit.Items[i].Value + ",";
                }
            }
            if (VisitList.Length > 0)
            {
                VisitList = VisitList.Substring(0, VisitList.Length - 1);
            }
            #endregion

            if (passWord1 == passWord2)//密码必须一致
            {

                if (this.ViewState["id"].ToString() == "-1")
                {
                    new Buss_User().AddUser(ref returnValue, userName, passWord2, VisitList);

                }
                else
                {
                    bool ischange = false;
                    // An unchanged placeholder means the password was left alone: the stored
                    // password is read back and passed on, and ischange stays false. Any other
                    // text is sent as the new password with ischange set to true.
                    if (passWord2 != this.HF_Pwd.Value)//密码已经被修改了，需要更新cookie
                    {
                        ischange = true;
                    }
                    else
                    {
                        OleDbDataReader dr = new Buss_User().GetOneUser(this.ViewState["id"].ToString());
                        passWord2 = dr.Read() ? dr["pass"].ToString() : passWord2;
                        dr.Close();
                    }
                    new Buss_User().UpdateUser(ref returnValue, this.ViewState["id"].ToString(), userName, passWord2, VisitList, ischange);
                    //如果当前用户正好是被修改的用户，清除cookie
                    HttpCookie cook = Request.Cookies["userInfo"];
                    // Reads the userInfo cookie written at login and expects its username key.
                    // When the edited account is the signed-in one, the cookie is expired, the top
                    // frame is sent to Login.aspx and the response ends, so the final alert never
                    // runs.
                    if (Convert.ToString(this.ViewState["name"]) == cook["username"].ToString())
                    {
                        Response.Cookies["userInfo"].Expires = DateTime.Now.AddDays(-1);
                        Response.Write("<script>top.window.location.href='Login.aspx'</script>");
                        Response.End();
                    }
                }
            }
            else
            {
                ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>alert('两次输入的密码不同.')</script>");
            }

            // Reached after an add, or after editing another account. Shows the message the
            // business call put in returnValue, then opens admin.aspx.
            ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>alert('" + returnValue + "');location.href='admin.aspx';</script>");

        }

        /// <summary>
        /// Clears only the name and password boxes; checked permissions stay as they are.
        /// </summary>
        protected void Button2_Click(object sender, EventArgs e)
        {
            txtUserName.Text = "";
            txtPassWord.Text = "";
            txtSubPass.Text = "";
        }
        /// <summary>
        /// Checks every permission box without saving; saving still needs Button1.
        /// </summary>
        protected void Bt_AllSelect_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < CBList_Visit.Items.Count; i++)
            {
                CBList_Visit.Items[i].Selected = true;
            }
        }
    }
}
