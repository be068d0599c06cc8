/*
 * Finds the form type id the same way the form page does. It then runs the open.aspx in that
 * type's template folder with Server.Execute, passing bid on. With no template row it falls back
 * to Template/default.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Bussiness;

namespace mitevia.web
{
	/// <summary>
	/// open 的摘要说明。
	/// </summary>
	public class open : System.Web.UI.Page
	{
        private string bid = "";
		protected void Page_Load(object sender, System.EventArgs e)
		{
            if (Request["bid"] != null)
            {
                bid = Request.Params["bid"].ToString();
            }
            else
            {
                bid = new Buss_FormType().GetOneFormTypeId();
            }
            // 默认一个bid
            int template_id = Convert.ToInt32(new Buss_Template().getSeletetemplate_id(bid));
            DataSet ds=new  Buss_Template().ToViewAllTemplate(template_id);
            if (ds.Tables[0].Rows.Count > 0)
            {
                // Example: Folder "blue" and bid 3 run Template/blue/open.aspx?bid=3.
                Server.Execute("Template/" + (ds.Tables[0].Rows[0]["Folder"]).ToString()+"/open.aspx?bid="+bid);
            }
            else
            {
                Server.Execute("Template/default/open.aspx?bid="+bid);
            }
		}
	}
}
