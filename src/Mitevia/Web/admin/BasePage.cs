/*
 * Base class for admin pages. It hooks a login-cookie check into every page load and an error
 * handler that logs the exception and shows a short error page. It also gives subclasses
 * IsVisitCurrentPage for testing page permissions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;


namespace Mitevia.Web.admin
{
    public class BasePage : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm f;
        /// <summary>
        /// Private, so it runs only because OnInit attaches it; a request lacking the userInfo
        /// cookie, or its username or master_cookies value, gets a script that sends the top frame
        /// to login.aspx, and the response ends there.
        /// </summary>
        private void EverestPage_Load(object sender, System.EventArgs e)
        {
            if (Request.Cookies["userInfo"] == null || Request.Cookies["userInfo"]["username"] == null || Request.Cookies["userInfo"]["master_cookies"] == null)
            {
                Response.Write("<script>alert('页面已过期，请重新登录。');top.location.href='login.aspx';</script>");
                Response.End();
            }

        }

        /// <summary>
        /// Needs both the userInfo cookie and Session["userName"]; the user's list must contain the
        /// ID exactly, so with "0,4,7" the ID "4" passes while "04" or " 4" fail.
        /// </summary>
        protected bool IsVisitCurrentPage(string CurrentPageID)//当前页权限
        {
            if (Request.Cookies["userInfo"] != null && Session["userName"] != null)
            {
                //权限取自登录时记下的用户，不取 cookie 中可被改写的 VisitList
                string strList = new Bussiness.Buss_User().GetVisitList(Session["userName"].ToString());

                string[] VisitListArray = strList.Split(',');//设置页面权限
                ArrayList VisitListArrayList = new ArrayList();
                for (int i = 0; i < VisitListArray.Length; i++)
                {
                    VisitListArrayList.Add(VisitListArray[i].ToString());
                }
                if (VisitListArrayList.Contains(CurrentPageID) == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            this.Load += new EventHandler(EverestPage_Load);
            this.Error += new EventHandler(EverestPage_Error);
        }

        /// <summary>
        /// The message and URL are HTML-encoded before writing, the full exception text goes to the
        /// log, and ClearError stops the default error page from replacing this output.
        /// </summary>
        protected void EverestPage_Error(object sender, EventArgs e)
        {
        	string ErrorString;
        	Exception exc = Server.GetLastError();
        	ErrorString  = "<link rel=\"stylesheet\" href=\"/Everest/Styles/Everest.CSS\">";
        	ErrorString += "<h1>Page Error</h1><hr/>";
        	ErrorString += "An unexpected error has occurred on this page. The system administrators have been notified. Please feel free to contact us with the information surrounding this error.";
        	ErrorString += "<br/>The error occurred in: " + Server.HtmlEncode(Request.Url.ToString());
        	ErrorString += "<br/>Error Message: <font class=\"ErrorMessage\">" + Server.HtmlEncode(exc.Message.ToString()) + "</font>";
        	ErrorString += "<hr/>";
        	new SystemFrameWorks.ApplicationLog().WriteError(Request.Url.ToString() + " " + exc.ToString());

        	Response.Write(ErrorString);
        	Server.ClearError();
        }
    }
}
