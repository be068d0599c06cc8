/*
 * Admin list of form types, open only to users who pass the page-4 access check. The grid is bound
 * on the first load. A "del" row command deletes the type whose id is the command argument, shows
 * the returned message and binds the grid again.
 */
using System;
using System.Web.UI.WebControls;
using Mitevia.Web.admin;
using Bussiness;

namespace mitevia.web.admin
{
	/// <summary>
	/// FormType 订单分类列表
	/// </summary>
	public class FormType : BasePage
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.GridView GridView1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsVisitCurrentPage("4"))
			{
				Response.Redirect("VisitError.aspx");
				Response.End();
			}
			if(!IsPostBack)
			{
				DataBin();
			}
		}

		private void DataBin()
		{
			GridView1.DataSource=new Buss_FormType().ViewAllFormType().Tables[0];
			GridView1.DataBind();
		}

		protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
		{
			if(e.CommandName=="del")
			{
				string msg=new Buss_FormType().DeleteFormType(Convert.ToInt32(e.CommandArgument));
				ClientScript.RegisterClientScriptBlock(GetType(),"","<script>alert('"+msg+"')</script>");
				DataBin();
			}
		}
	}
}
