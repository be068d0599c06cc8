/*
 * Front-page dispatcher: takes typeId from the request or a business-layer default, looks up its
 * template, and renders that template folder's index.aspx. It falls back to the default template
 * when no template row is found, and redirects to Error.aspx when the template id is negative.
 */
using System;
using URLRewriter.Config;
using Bussiness;

namespace mitevia.web
{
	public class index : OLPage
	{
		private string typeId="";
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(Request["typeId"]!=null)
				typeId=Request.Params["typeId"].ToString();
			else
				typeId=new Buss_FormType().GetOneFormTypeId();
			int template_id=Convert.ToInt32(new Buss_Template().getSeletetemplate_id(typeId));
			if(template_id>-1)
			{
				System.Data.DataSet ds=new Buss_Template().ToViewAllTemplate(template_id);
				if(ds.Tables[0].Rows.Count>0)
				{
					// Server.Execute runs the template page inside the current request, passing
					// typeId URL-encoded.
					Server.Execute("Template/"+ds.Tables[0].Rows[0]["Folder"].ToString()+"/index.aspx?typeId="+Server.UrlEncode(typeId));
				}
				else//显示默认模板
				{
					Server.Execute("Template/default/index.aspx?typeId="+Server.UrlEncode(typeId));
				}
			}
			else
			{
				Response.Redirect("Error.aspx");
			}
		}
	}
}
