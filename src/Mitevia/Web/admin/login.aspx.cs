/*
 * Signs an administrator in after checking a one-time verification code held in session. A valid
 * name and password set Session["userName"] and write a userInfo cookie. That cookie holds a
 * random number, the name and the user's permission list, which the admin pages read later. The
 * browser is then sent to index.aspx.
 */
using System;
using System.Data;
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
    /// 这是一个登录页面
    /// </summary>
    public class Login : System.Web.UI.Page
    {
        protected HtmlForm Form1;
        protected TextBox txtUserName;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected TextBox txtPassWord;
        protected RequiredFieldValidator RequiredFieldValidator2;
        protected TextBox txtCode;
        protected RequiredFieldValidator RequiredFieldValidator3;
        protected ImageButton ImageButton1;
        protected ValidationSummary ValidationSummary1;

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void ImageButton1_Click(object sender, ImageClickEventArgs e)
        {
            string userName = this.txtUserName.Text.Trim();
            string psw = this.txtPassWord.Text.Trim();
            //验证码只能用一次
            object checkCode = Session["CheckCode"];
            // Removing the code at once makes each code good for a single attempt, whether it
            // matches or not.
            Session.Remove("CheckCode");
            // Input is trimmed and upper-cased before the comparison, so the stored code must be
            // upper case to match; a missing session code always fails.
            if (checkCode == null || checkCode.ToString() != txtCode.Text.Trim().ToUpper())
            {
                ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>alert('请输入正确的验证码..')</script>");
            }
            else
            {
                #region 判断是否存在该用户
                if (new Buss_User().CheckUser(userName, psw))
                {
                    Session["userName"] = userName;//session
                    #region cookies
                    #region 写入cookies
                    byte[] bytes = new byte[4];
                    using (System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
                    {
                        rng.GetBytes(bytes);
                    }
                    // Four random bytes form an unsigned integer. Taking it modulo 89999999 and
                    // adding 10000000 gives an 8-digit value from 10000000 to 99999998; for
                    // example, 123 becomes 10000123.
                    string masterCookie = (10000000 + BitConverter.ToUInt32(bytes, 0) % 89999999).ToString();
                    HttpCookie cook = new HttpCookie("userInfo");
                    cook["master_cookies"] = masterCookie;
                    cook["username"] = userName;
                    cook["VisitList"] = new Buss_User().GetVisitList(userName);
                    // The cookie expires 20 minutes after sign-in.
                    cook.Expires = DateTime.Now.AddMinutes(20);
                    Response.Cookies.Add(cook);
                    #endregion
                    #endregion
                    Response.Redirect("index.aspx");
                }
                else ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>alert('用户名或密码错误.')</script>");

                #endregion
            }
            
            
        }
    }
}
