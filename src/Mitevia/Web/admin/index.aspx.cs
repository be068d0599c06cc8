/*
 * Handles logout from the admin home page. With action=exit it clears the session user name,
 * expires the userInfo cookie and sends the browser to the site front page. The front-page address
 * depends on the WebIsHTML setting in SetSiteInfo.xml.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Bussiness;
using Mitevia.xml;

namespace Mitevia.Web.admin
{
    public class index : BasePage
    {
        /// <summary>
        /// 后台首页加载信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request["action"] != null)
            {
                if (Request["action"].ToString() == "exit")
                {
                    Session["userName"] = null;
                    // A past expiry makes the browser drop the cookie.
                    Response.Cookies["userInfo"].Expires = DateTime.Now.AddDays(-1);

                    Mitevia.xml.XmlSetSiteInfo setSiteInfo = new XmlSetSiteInfo();
                    setSiteInfo.FilePath = Server.MapPath("../SetInfo/SetSiteInfo.xml");
                    string WebIsHTML = setSiteInfo.GetSelectNodeText("WebIsHTML");

                    // Convert.ToInt32 turns a missing setting into 0 and throws on non-numeric
                    // text. A value of 1 selects the index page with the postfix from
                    // URLRewriter.xml; anything else selects index.aspx.
                    if (Convert.ToInt32(WebIsHTML) == 1)
                    {
                        Response.Write("<script>location.href='../index" + URLRewriter.SearchDir.GetPostfix("../SetInfo/URLRewriter.xml") + "';</script>");
                    }
                    else
                    {
                        Response.Write("<script>location.href='../index.aspx';</script>");
                    }
                }
            }
        }
    }
}
