/*
 * Empty admin page that gets only BasePage's login check and error handling.
 */
using System;
using System.Web;

using System.Web.UI;
using System.Web.UI.WebControls;

namespace Mitevia.Web.admin
{
    public class left : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
