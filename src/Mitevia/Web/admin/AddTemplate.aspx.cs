/*
 * Registers a new front-end template for administrators who hold permission "8". The page takes a
 * display name and a folder name. It accepts the template only when that folder already exists
 * under ../Template, and then passes both values to Buss_Template.AddTemplate. The message that
 * call returns is shown in an alert before the browser goes back to template.aspx.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Bussiness;
using System.IO;
using Mitevia.Web.admin;
namespace mitevia.web.admin
{
    public class AddTemplate : BasePage
    {
        #region 声明
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.TextBox txtUserName;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected System.Web.UI.WebControls.TextBox txtPassWord;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
        #endregion

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {

            // Users without permission "8" are sent to the error page, and the response ends
            // there.
            if (!this.IsVisitCurrentPage("8"))
            {
                Response.Redirect("VisitError.aspx");
                Response.End();
            }
        }

        /// <summary>
        /// 接收数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Button1_Click(object sender, EventArgs e)
        {
          // The box named txtUserName holds the template name, and the box named txtPassWord holds
          // the folder name relative to ../Template.
          String  t_name = txtUserName.Text.Trim();
          String  t_path = txtPassWord.Text.Trim();
            string path = Server.MapPath("../Template/"+t_path);
            string result = "";
                // The folder must already exist. Otherwise nothing is stored and only an alert is
                // shown.
                if (Directory.Exists(path))
                {
                    new Buss_Template().AddTemplate(ref result, t_name, t_path);
                    // AddTemplate fills result by reference, and that text is placed inside the
                    // alert script.
                    ClientScript.RegisterClientScriptBlock(Page.GetType(), "", "<script>alert('" + result + "');location.href='template.aspx';</script>");
                }
                else
                {
                    ClientScript.RegisterClientScriptBlock(GetType(), "", "<script>alert('不存在此文件夹！请创建文件！')</script>");
                 
                }
               
            
           
        }
    }
}
