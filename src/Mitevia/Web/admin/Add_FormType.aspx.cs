/*
 * Admin page that creates or edits one form type record. Page_Load checks access level "4". On
 * first load it fills the template dropdown and, when an id is given, loads that record into the
 * controls and keeps the id in ViewState. The submit button calls Add. Add turns each radio pair
 * into a "1"/"0" flag and then either inserts or updates the record. Inserts are capped at 10
 * records when the authorization check fails, and the business layer's message is shown through an
 * alert script.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using Mitevia.Web.admin;
using Bussiness;
using System.Data.OleDb;

namespace mitevia.web.admin
{
	/// <summary>
	/// Add_FormType 增加
	/// </summary>
	public class Add_FormType : BasePage
	{
		#region 控件绑定
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
		protected System.Web.UI.WebControls.RadioButton rdbAdvshowY;
		protected System.Web.UI.WebControls.RadioButton rdbAdvshowN;
		protected System.Web.UI.WebControls.TextBox txtJg;
		protected System.Web.UI.WebControls.RadioButton rdbSeeY;
		protected System.Web.UI.WebControls.RadioButton rdbSeeN;
		protected System.Web.UI.WebControls.RadioButton rdbFjY;
		protected System.Web.UI.WebControls.RadioButton rdbFjN;
		protected System.Web.UI.WebControls.RadioButton rdbAd_viewY;
		protected System.Web.UI.WebControls.RadioButton rdbAd_viewN;
		protected System.Web.UI.WebControls.DropDownList ddl_Templates;
		protected System.Web.UI.WebControls.TextBox txtTitle;
		protected System.Web.UI.WebControls.TextBox txtZt;
		protected System.Web.UI.WebControls.TextBox txtBody;
		protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
		protected FredCK.FCKeditorV2.FCKeditor ad;
		protected System.Web.UI.WebControls.Button btnSub;
		#endregion
		#region 页面事件
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Users without level "4" are redirected before any data is bound.
			if(!IsVisitCurrentPage("4"))
			{
				Response.Redirect("VisitError.aspx");
				Response.End();
			}
			if(!IsPostBack)
			{
	 		
				// The template list is bound before FillForm, so SelectTemplate can find the
				// stored template id among the items.
				BindTemplate(ddl_Templates);//绑定模板
				if(Request["id"]!=null)
				{
					FillForm(Request["id"].ToString());
					// The id is kept in ViewState so that the submit postback updates this record;
					// without it, Add would insert a new one.
					ViewState["id"]=Request["id"].ToString();
				}
			}
		}

		protected void btnSub_Click(object sender, System.EventArgs e)
		{
			Add();
		}
		#endregion
		#region 函数
		/// <summary>
		/// Restores the default choices: ad view off, the other flags on, and every text box empty.
		/// </summary>
		private void Reset()
		{
			rdbAd_viewN.Checked=true;
			rdbAdvshowY.Checked=true;
			rdbFjY.Checked=true;
			rdbSeeY.Checked=true;
			txtJg.Text="";
			txtBody.Text="";
			txtZt.Text="";
			txtTitle.Text="";
			txtName.Text="";
		}

		//绑定模版
		private void BindTemplate(DropDownList ddl)
		{
			DataSet ds=new Buss_Template().NotDefaultViewAllTemplate();
			// When the query returns no rows, the dropdown keeps its existing items; otherwise it
			// is rebuilt with "0" (default template) first.
			if(ds.Tables[0].Rows.Count > 0)
			{
				ddl.Items.Clear();
				ddl.Items.Add(new ListItem("默认模板","0"));
				ListItem li;
				foreach(DataRow row in ds.Tables[0].Rows)
				{
					li=new ListItem();
					li.Text=row["name"].ToString();
					li.Value=row["id"].ToString();
					ddl.Items.Add(li);
				}
			}
		}

		//添充模版
		private void SelectTemplate(DropDownList ddl,string SelectValue)
		{
			// Selects every item whose value equals SelectValue and deselects none, so a value
			// absent from the list leaves the selection unchanged.
			foreach(ListItem li in ddl.Items)
			{
				if(li.Value==SelectValue)
				{
					li.Selected=true;
				}
			}
		}

		//填充表单属性到控件
		private void FillForm(string id)
		{
			OleDbDataReader dr=null;
			// Convert.ToInt32 throws on a non-numeric id.
			dr=new Buss_FormType().GetOneFormType(Convert.ToInt32(id));
			if(dr.Read())
			{
				txtJg.Text=dr["jg"].ToString();
				txtBody.Text=dr["body"].ToString();
				txtZt.Text=dr["zt"].ToString();
				txtTitle.Text=dr["title"].ToString();
				txtName.Text=dr["name"].ToString();
				if(dr["advshow"].ToString()=="1")
					rdbAdvshowY.Checked=true;
				else
					rdbAdvshowN.Checked=true;
				if(dr["see"].ToString()=="1")
					rdbSeeY.Checked=true;
				else
					rdbSeeN.Checked=true;
				if(dr["ad_view"].ToString()=="1")
				{
					rdbAd_viewY.Checked=true;
					rdbAd_viewN.Checked=false;
				}
				else
					rdbAd_viewN.Checked=true;
				SelectTemplate(ddl_Templates,dr["template_id"].ToString());
				if(dr["fj"].ToString()=="1")
					rdbFjY.Checked=true;
				else
					rdbFjN.Checked=true;
				ad.Value=dr["ad"].ToString();
			}
			dr.Close();
		}

		//添加
		private void Add()
		{
			string id="-1";
			string jg,advshow,see;
			string template_id;
			string ad_view;
			string ad;
			string fj;
			// Each "Y" radio becomes "1" and anything else "0", matching the "1" tests in
			// FillForm.
			if(rdbAdvshowY.Checked)
				advshow="1";
			else
				advshow="0";

			if(rdbSeeY.Checked)
				see="1";
			else
				see="0";

			if(rdbAd_viewY.Checked)
				ad_view="1";
			else
				ad_view="0";
			ad=this.ad.Value.Trim();
			if(rdbFjY.Checked)
				fj="1";
			else
				fj="0";
			jg=txtJg.Text.Trim();
			// template_id is always the fixed value "aa"; the dropdown's selected value is passed
			// as the url argument instead.
			template_id="aa";
			string body=txtBody.Text.Trim();
			string zt=txtZt.Text.Trim();
			string title=txtTitle.Text.Trim();
			string name=txtName.Text.Trim();
			string url=ddl_Templates.SelectedValue;
			string msg;
			// No id in ViewState means a new record is inserted; otherwise the stored id is
			// updated.
			if(ViewState["id"]==null)//添加一个分类
			{
				Mitevia.DesEncrypt.UserAuthorize RegNum=new Mitevia.DesEncrypt.UserAuthorize();
				RegNum.XmlPath = Server.MapPath("../SetInfo/Authorized_pelletro.xml");
				// When the authorization file check fails, an insert is allowed only while
				// GetFormTypeCount is below 10: with 9 records it proceeds, with 10 the alert is
				// shown.
				if(!RegNum.IsUserAuthorize())
				{
				   
					int result=new Buss_FormType().GetFormTypeCount();
					if(result<10)
					{
						// AddFormType sets id through ref. If id stays "-1", only the message is
						// shown; otherwise the browser moves to form.aspx with the new id and
						// name.
						msg=new Buss_FormType().AddFormType(ref id,jg,advshow,see,template_id,ad_view,ad,fj,body,zt,title,name,url);
						if(id!="-1")
						{
							// Apostrophes that survive UrlEncode are turned into %27 so they
							// cannot close the JavaScript string literal.
							Response.Write("<script language='javascript'>alert('"+msg+"');location.href='form.aspx?id="+Server.UrlEncode(id).Replace("'","%27")+"&name="+Server.UrlEncode(name).Replace("'","%27")+"'</script>");
						}
						else
							Response.Write("<script language='javascript'>alert('"+msg+"');</script>");
					}
					else
					{
						Response.Write("<script>alert('未授权只能上传10个产品！')</script>");
					}
				}
				else
				{
					msg=new Buss_FormType().AddFormType(ref id,jg,advshow,see,template_id,ad_view,ad,fj,body,zt,title,name,url);
					if(id!="-1")
					{
						Response.Write("<script language='javascript'>alert('"+msg+"');location.href='form.aspx?id="+Server.UrlEncode(id).Replace("'","%27")+"&name="+Server.UrlEncode(name).Replace("'","%27")+"'</script>");
					}
					else
						Response.Write("<script language='javascript'>alert('"+msg+"');</script>");
				}
			}
			else//修改一个分类
			{
				// After an update, the browser always returns to FormType.aspx.
				msg=new Buss_FormType().UpdateFormType(ViewState["id"].ToString(),jg,advshow,see,template_id,ad_view,ad,fj,body,zt,title,name,url);
				Response.Write("<script language='javascript'>alert('"+msg+"');location.href='FormType.aspx'</script>");
			}
		}
		#endregion
	}
}
