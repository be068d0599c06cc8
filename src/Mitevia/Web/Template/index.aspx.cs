/*
 * Shows a public form for one form type, lets the user fill it in, and stores the entry. It works
 * out the type id and its stylesheet path. On the first load it fills the header, body, field
 * grid, payment list and links to other types. For each grid row, DataGrid1_ItemDataBound reads
 * the hidden metadata cells and sets up the matching input control. On submit,
 * ValidateAndGetRecord reads the same cells back, checks the input and builds "data,name,column"
 * entries. The submit handler relies on state left by the first load (ViewState["bid"],
 * ViewState["advshow"], panel visibility), stores the record, then redirects to the open page or a
 * payment page.
 */
namespace mitevia.web.Template
{
	using System;
	using System.Collections;
	using System.Data;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Bussiness;
	using System.Data.OleDb;
	using System.Configuration;
	using URLRewriter;

	/// <summary>
	/// index 的摘要说明。
	/// </summary>
	public class index : System.Web.UI.Page
	{
		/// <summary>
		/// One row per form field. Cells are read by index: 0 field id, 1 type tag, 2 width, 4
		/// height, 5 name, 7 required flag, 9 validation code, 10 length limit, 12 target column.
		/// Cell 6 holds the input controls.
		/// </summary>
		protected System.Web.UI.WebControls.DataGrid DataGrid1;
		protected System.Web.UI.WebControls.Label lbName;

		protected string title = "";
		protected System.Web.UI.WebControls.Label lbBody;
		protected System.Web.UI.WebControls.TextBox txtPg;
		/// <summary>
		/// Worked out again on every load. The submit path uses ViewState["bid"] instead.
		/// </summary>
		private string typeId = "";
		protected System.Web.UI.WebControls.DropDownList ddlJk;
		protected System.Web.UI.HtmlControls.HtmlInputFile myfile;
		protected System.Web.UI.WebControls.Button tbnSub;
		protected System.Web.UI.WebControls.Panel plzf;
		protected System.Web.UI.WebControls.Panel plUpload;
		protected System.Web.UI.WebControls.Label lbAllTypeName;
		protected System.Web.UI.WebControls.Button btnRest;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		/// <summary>
		/// Relative stylesheet path. It is rebuilt on every request, postbacks included, and also
		/// stored in Session["Template_css"].
		/// </summary>
		protected string CSS_Template = "";

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Column indexes here and in the handlers below must match the grid's declared column
			// order.
			DataGrid1.Columns[5].ItemStyle.CssClass = "list1"; 
			DataGrid1.Columns[6].ItemStyle.CssClass = "list2"; 
			DataGrid1.Columns[7].ItemStyle.CssClass = "list3"; 
			DataGrid1.Columns[8].ItemStyle.CssClass = "list4";

			ddlJk.Attributes.Add("onchange","mychange()");

			// A typeId in the request wins; otherwise the business layer supplies a default. That
			// default can be empty, which is checked below.
			if(Request["typeId"]!=null) typeId = Request.Params["typeId"].ToString(); else typeId = new Buss_FormType().GetOneFormTypeId();

			/********************在此实现了根据typeID查找相应的模版，然后为CSS_Template赋值********************/
			int template_id=System.Convert.ToInt32(new Buss_Template().getSeletetemplate_id(typeId));//查找typeId对应的模版Id
			DataSet ds=new Buss_Template().ToViewAllTemplate(template_id);//根据模版Id找到相应模版
			if(ds.Tables[0].Rows.Count>0)
			{
				// Example: Folder "blue" and Name "style.css" give "Template/blue/style.css".
				CSS_Template="Template/"+ds.Tables[0].Rows[0]["Folder"].ToString()+"/"+ds.Tables[0].Rows[0]["Name"].ToString();//为CSS_Template赋值
			}
			else
			{
                //根据模版Id没有找到模版，没有模版Id所对应的模版，只好查找默认的模版
				string folder=new Buss_Template().getSeleteFolder();
                string filename=new Buss_Template().getSeleteFileName();
				CSS_Template="Template/"+folder+"/"+filename;//为CSS_Template赋值
			}
			Session.Add("Template_css",CSS_Template);
			/*****************************************************************************************************/


			if(!IsPostBack)
			{
				// Only the first request binds data; postbacks keep the grid and lists through
				// view state. ViewState["bid"] is set only in the else branch, and tbnSub_Click
				// needs it.
				if(typeId == "") Response.Write("<script>alert('还没有表单请登陆后台设置')</script>"); 
				else
				{
					DataBin(typeId);
					this.ViewState["bid"] = typeId;
				}
			}	
		}

		/// <summary>
		/// Binds everything for one type id: header and body from the type record, the field grid
		/// (which fires DataGrid1_ItemDataBound for each row), the payment list, and the row of
		/// type links in lbAllTypeName.
		/// </summary>
		private void DataBin(string typeId)
		{
			Mitevia.xml.XmlSetSiteInfo item = new Mitevia.xml.XmlSetSiteInfo();
			item.FilePath=Server.MapPath("SetInfo/SetSiteInfo.xml");
			// A WebIsHTML value of 1 makes type links use the rewritten index_{id}{postfix} form.
			// Any other integer uses index.aspx?typeId=.
			string ishtml=item.GetSelectNodeText("WebIsHTML");
				
			OleDbDataReader dr = null;
			// typeId must be an integer string. The reader is read once and closed below.
			dr = new Buss_FormType().GetOneFormType(System.Convert.ToInt32(typeId));
			if(dr.Read())
			{
				title = dr["title"].ToString();
				lbName.Text=dr["name"].ToString();
				Mitevia.DesEncrypt.UserAuthorize ua=new Mitevia.DesEncrypt.UserAuthorize();
				ua.XmlPath = Server.MapPath("SetInfo/Authorized_pelletro.xml");
				
				// When the authorization check returns false, a powered-by footer is appended to
				// the body HTML.
				if(!ua.IsUserAuthorize())	//判断是否授权
				{
					lbBody.Text = dr["body"].ToString()+ "<br><div class='foot'>Powered by <a href='http://www.product.example' class='thisclass' target='_blank'>miteVia</a> 2.5&nbsp;&nbsp;Copyright &copy;  2008-2010&nbsp;&nbsp; <a href='http://www.vendor.example' target='_blank'>Pelletro</a> <span>Inc.</span></div>";
				}
				else
				{
					lbBody.Text = dr["body"].ToString();
				}


				//显示网上支付
				if(dr["advshow"].ToString() == "1")
				{
					plzf.Visible = true;
				}
				// Kept for tbnSub_Click, which sends the user to a payment page only when this is
				// "1".
				this.ViewState["advshow"] = dr["advshow"].ToString();
				if(dr["fj"].ToString() == "1")
				{
					// Panel visibility is carried in view state, so tbnSub_Click sees these flags
					// on postback without DataBin running again.
					plUpload.Visible = true;
				}
				
				// Prefills the amount box with the type's jg value. On submit, an empty box skips
				// payment, and a non-empty one must be numeric.
				txtPg.Text = dr["jg"].ToString();
			}
			dr.Close();

			DataSet ds = new Buss_Form().ViewAllForm(typeId);
			DataGrid1.DataSource = ds.Tables[0];
			// DataBind raises ItemDataBound for each row; that is where the input controls get
			// configured.
			DataGrid1.DataBind();
			ds.Dispose();

			//绑定类别
			ds = new Buss_Config().GetConfig();
			// Payment choices: the text comes from jk and the value from id. The submit handler
			// uses only the selected text.
			ddlJk.DataTextField = "jk";
			ddlJk.DataValueField = "id";
			ddlJk.DataSource = ds;
			ddlJk.DataBind();

			//绑定所有的表单分类
			ds = new Buss_FormType().ViewAllFormType(int.Parse(ConfigurationManager.AppSettings["showTypeCount"].ToString()));
			string tmp = "";
			// With more than ten types and a failed authorization check, only rows 0 to 9 are
			// considered; otherwise every row is.
			if(ds.Tables[0].Rows.Count > 10)
			{
				Mitevia.DesEncrypt.UserAuthorize ua=new Mitevia.DesEncrypt.UserAuthorize();
				ua.XmlPath = Server.MapPath("SetInfo/Authorized_pelletro.xml");
				if(!ua.IsUserAuthorize())//判断是否授权
				{
					//显示前十个
					for(int i=0; i<10; i++ )
					{
						// Here i is the row index, so class 'one' goes to row 0 only if that row
						// has see = "1".
						if(ds.Tables[0].Rows[i]["see"].ToString() == "1")
							if(System.Convert.ToInt32(ishtml) == 1)
							{
								if(i == 0)
								{
									// Example with rewriting on, id 7 and a postfix of ".html":
									// the link is index_7.html.
									tmp = tmp + "<a href='index_"+ds.Tables[0].Rows[i]["id"].ToString()+SearchDir.GetPostfix("SetInfo/URLRewriter.xml")+"' class='one'>"+ds.Tables[0].Rows[i]["name"].ToString()+"</a>&nbsp;&nbsp;";
								}
								else
								{
									tmp = tmp + "<a href='index_"+ds.Tables[0].Rows[i]["id"].ToString()+SearchDir.GetPostfix("SetInfo/URLRewriter.xml")+"'>"+ds.Tables[0].Rows[i]["name"].ToString()+"</a>&nbsp;&nbsp;";
								}
							}
							else
							{
								if(i == 0)
								{
									tmp = tmp + "<a href='index.aspx?typeId="+ds.Tables[0].Rows[i]["id"].ToString()+"' class='one'>"+ds.Tables[0].Rows[i]["name"].ToString()+"</a>&nbsp;&nbsp;";

								}
								else
								{
									tmp = tmp + "<a href='index.aspx?typeId="+ds.Tables[0].Rows[i]["id"].ToString()+"'>"+ds.Tables[0].Rows[i]["name"].ToString()+"</a>&nbsp;&nbsp;";
								}
							}
					}
				}
				else
				{
					//显示所有
					int i = 0;
					foreach(DataRow myrow in ds.Tables[0].Rows)
					{
						// Rows whose see is not "1" are skipped but still advance i, so only the
						// very first row can get class 'one'.
						if(myrow["see"].ToString() == "1")
							if(System.Convert.ToInt32(ishtml) == 1)
							{
								if(i == 0)
								{
									tmp = tmp + "<a href='index_"+myrow["id"].ToString()+SearchDir.GetPostfix("SetInfo/URLRewriter.xml")+"' class='one'>"+myrow["name"].ToString()+"</a>&nbsp;&nbsp;";
								}
								else
								{
									tmp = tmp + "<a href='index_"+myrow["id"].ToString()+SearchDir.GetPostfix("SetInfo/URLRewriter.xml")+"'>"+myrow["name"].ToString()+"</a>&nbsp;&nbsp;";
								}
							}
							else
							{
								if(i == 0)
								{
									tmp = tmp + "<a href='index.aspx?typeId="+myrow["id"].ToString()+"' class='one'>"+myrow["name"].ToString()+"</a>&nbsp;&nbsp;";
								}
								else
								{
									tmp = tmp + "<a href='index.aspx?typeId="+myrow["id"].ToString()+"'>"+myrow["name"].ToString()+"</a>&nbsp;&nbsp;";
								}
							}
						i++;
					}
				}
			}
			else//类别不多于10个时
			{
				// Ten or fewer types: every row is considered, with the same link rules as above.
				int i = 0;
				foreach(DataRow myrow in ds.Tables[0].Rows)
				{
					if(myrow["see"].ToString() == "1")
						if(System.Convert.ToInt32(ishtml) == 1)
						{	
							if(i == 0)
							{
								tmp = tmp + "<a href='index_"+myrow["id"].ToString()+SearchDir.GetPostfix("SetInfo/URLRewriter.xml")+"' class='one'>"+myrow["name"].ToString()+"</a>&nbsp;&nbsp;";
							}
							else
							{
								tmp = tmp + "<a href='index_"+myrow["id"].ToString()+SearchDir.GetPostfix("SetInfo/URLRewriter.xml")+"'>"+myrow["name"].ToString()+"</a>&nbsp;&nbsp;";
							}
						}
						else
						{
							if(i == 0)
							{
								tmp = tmp + "<a href='index.aspx?typeId="+myrow["id"].ToString()+"' class='one'>"+myrow["name"].ToString()+"</a>&nbsp;&nbsp;";
							}
							else
							{
								tmp = tmp + "<a href='index.aspx?typeId="+myrow["id"].ToString()+"'>"+myrow["name"].ToString()+"</a>&nbsp;&nbsp;";
							}
						}
					i++;
				}
			}
			// Each link is followed by two non-breaking spaces, and the whole string is assigned
			// as HTML.
			lbAllTypeName.Text = tmp;
			
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.DataGrid1.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.DataGrid1_ItemDataBound);
			this.tbnSub.Click += new System.EventHandler(this.tbnSub_Click);
			this.btnRest.Click += new System.EventHandler(this.btnRest_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Runs once per grid row during DataBind. It reads the field's metadata from the hidden
		/// cells, then makes one of the template's controls (txt, rbl, cbl or ddl) visible and
		/// configures it for the type tag.
		/// </summary>
		private void DataGrid1_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			// Header, footer and separator rows are skipped.
			if(e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				string tag = e.Item.Cells[1].Text.Trim();
				string cols = e.Item.Cells[2].Text.Trim();
				string fid = e.Item.Cells[0].Text.Trim();

				string rows = e.Item.Cells[4].Text.Trim();
				string maxlenght = e.Item.Cells[10].Text.Trim();
				
				DataSet ds;

				TextBox txt;
				// Option rows are looked up by the field id in cell 0. The lookup runs for every
				// row, text fields included.
				ds = new Buss_Form().ViewAllFormList(fid);
				if(tag == "t")
				{
					txt = e.Item.Cells[6].FindControl("txt") as TextBox; 
					txt.Visible = true;
					txt.CssClass = "inputbg";
					// For text-like fields, cells 2 and 10 must hold integers, or Convert.ToInt32
					// throws.
					txt.Columns = System.Convert.ToInt32(cols);
					txt.MaxLength = System.Convert.ToInt32(maxlenght);
				} 
				else if(tag == "r")
				{
					RadioButtonList rbl = e.Item.Cells[6].FindControl("rbl") as RadioButtonList; 
					rbl.Visible = true;
					rbl.CssClass = "RadionButton";
					rbl.RepeatDirection = RepeatDirection.Horizontal;
					rbl.DataTextField = "label";
					rbl.DataValueField = "value";
					rbl.SelectedIndex = 0;
					rbl.DataSource = ds.Tables[0];
					rbl.DataBind();
				}
				else if(tag == "c")
				{
					CheckBoxList cbl = e.Item.Cells[6].FindControl("cbl") as CheckBoxList;
					cbl.Visible = true;
					cbl.CssClass = "Checkbox";
					cbl.RepeatDirection = RepeatDirection.Horizontal;
					cbl.DataTextField = "label";
					cbl.DataValueField = "value";
					cbl.SelectedIndex = 0;
					cbl.DataSource = ds.Tables[0];
					cbl.DataBind();
				}
				else if(tag == "l")
				{
					DropDownList ddl = e.Item.Cells[6].FindControl("ddl") as DropDownList;
					ddl.Visible = true;
					ddl.CssClass = "DropDownList";
					ddl.DataTextField = "label";
					ddl.DataValueField = "value";
					ddl.DataSource = ds.Tables[0];
					ddl.DataBind();
				}
				else if(tag == "m")
				{
					txt = e.Item.Cells[6].FindControl("txt") as TextBox; 
					txt.Visible = true;
					txt.CssClass = "inputbox";
					txt.TextMode = TextBoxMode.MultiLine;
					txt.Rows = System.Convert.ToInt32(rows);
					// Multiline boxes are narrowed by 8 columns: a width of 50 becomes 42.
					txt.Columns = System.Convert.ToInt32(cols)-8;
					txt.MaxLength = System.Convert.ToInt32(maxlenght);
				}
				else if(tag == "shortTime")
				{
					txt = e.Item.Cells[6].FindControl("txt") as TextBox; 
					txt.Visible = true;
					// Date fields start with a fixed non-empty text, so the required check passes
					// unless the user clears it. Clicking opens the WdatePicker script.
					txt.Text="1990-01-01";
					txt.Columns = System.Convert.ToInt32(cols);
					txt.MaxLength = System.Convert.ToInt32(maxlenght);
					txt.CssClass = "Wdate";
					txt.Attributes.Add("onclick" ,"WdatePicker()");
					txt.Style.Add("cursor","hand");

				}
				// Replaces the stored boolean text with "是" or "否". ValidateAndGetRecord compares
				// cell 7 with "是" to decide whether a field is required, so both places must use
				// the same word.
				if(e.Item.Cells[7].Text.Trim() == "True")
				{
					e.Item.Cells[7].Text = "是";
				}
				else
				{
					 e.Item.Cells[7].Text = "否";
				}
			}
		}

		//验证并组成记录sql
		private bool ValidateAndGetRecord(ref ArrayList alSql)
		{
			Mitevia.xml.XmlSetSiteInfo item = new Mitevia.xml.XmlSetSiteInfo();
			item.FilePath=Server.MapPath("../../SetInfo/SetSiteInfo.xml");
			string ishtml=item.GetSelectNodeText("WebIsHTML");

			//检验数字
			if(txtPg.Text.Trim() != "")
			{
				// The amount is optional, but if present it must pass IsNumeric.
				if(!SystemFrameWorks.DoString.IsNumeric(txtPg.Text.Trim()))
				{
					Response.Write("<script language='javascript'>alert('支付金额必须为数字!');window.history.go(-1);</script>");
					return false;
				}
			}

			//提交记录
			string name = "", data = "",option = "", validate = "",type = "", cols = "" , rows ="", validateText = "";
			int len = 0 , rowslen = 0;
			foreach(DataGridItem dgItem in DataGrid1.Items)
			{
				// Per-row values are reset so nothing carries over from the previous field.
				validateText = "";
				name = "";
				data = "";
				len = 0;
				rowslen = 0;
				name = dgItem.Cells[5].Text.Trim();
				type = dgItem.Cells[1].Text.Trim();
				validateText = dgItem.Cells[3].Text.Trim();
				option = dgItem.Cells[7].Text.Trim();
				validate = dgItem.Cells[9].Text.Trim();
				if(type == "t")
				{
					// Cell 10 is the length limit for t and m fields. Other types keep 0 and skip
					// the length checks below.
					len = System.Convert.ToInt32(dgItem.Cells[10].Text.Trim());
				}
				else if(type == "m")
				{
					rowslen = System.Convert.ToInt32(dgItem.Cells[10].Text.Trim());
				}
				// Cell 12 holds the target column written into the entry.
				cols = dgItem.Cells[12].Text.Trim();
				

				if(type == "t")
				{
					TextBox txtcols= dgItem.Cells[6].FindControl("txt") as TextBox; 
                    data = txtcols.Text.Trim();
				}
				else if(type == "r")
				{
					RadioButtonList rbl = dgItem.Cells[6].FindControl("rbl") as RadioButtonList; 
					// Radio and dropdown fields store the selected item's text, not its value.
					data = rbl.SelectedItem.Text.Trim();
				}
				else if(type == "c")
				{
					CheckBoxList cbl = dgItem.Cells[6].FindControl("cbl") as CheckBoxList;
					foreach(ListItem listItem in cbl.Items)
					{
						if(listItem.Selected)
						{
							// Selected checkbox texts are joined with the full-width comma "，", a
							// different character from the ASCII comma that separates data, name
							// and column. Example: A and B selected give "A，B" once the trailing
							// separator is removed below.
							data = data + listItem.Text.ToString() + "，";
						}
					}
					if(data.Length > 0)
					{
						data = data.Substring(0, data.Length - 1);
					}
				}
				else if(type == "l")
				{
					DropDownList ddl = dgItem.Cells[6].FindControl("ddl") as DropDownList;
					data = ddl.SelectedItem.Text.Trim();
				}
				else if(type == "m")
				{
					TextBox txtcols= dgItem.Cells[6].FindControl("txt") as TextBox; 
					data = txtcols.Text.Trim();
				}
				else if(type == "shortTime")
				{
					TextBox txtcol= dgItem.Cells[6].FindControl("txt") as TextBox; 
					data = txtcol.Text.Trim();
				}

				//验证数据是否为空
				if(option == "是" && data == "")
				{
					Response.Write("<script language='javascript'>alert('请填写 "+name+"');window.history.go(-1);</script>");
					return false;
				}
				//验证数据是否类型正确
				if(validate == "1" && data != "" && !SystemFrameWorks.DoString.IsNumber(data))
				{
					Response.Write("<script language='javascript'>alert('"+name+" 必须为数字.');window.history.go(-1);</script>");
					return false;
				}
				if(validate == "2" && data != "" && !SystemFrameWorks.DoString.IfMailFormat(data))
				{
					Response.Write("<script language='javascript'>alert('"+name+" 必须为email格式.');window.history.go(-1);</script>");
					return false;
				}
				// Code 3 checks only the length, so any 18-character string passes.
				if(validate == "3" && data != "" && data.Length != 18)
				{
					Response.Write("<script language='javascript'>alert('"+name+" 必须为身份证号码格式.');window.history.go(-1);</script>");
					return false;
				}
				if(validate == "4" && data != "")
				{
					DateTime dt;
					try
					{
						// DateTime.Parse uses the server's current culture.
						dt = System.DateTime.Parse(data);
					}
					catch
					{
						Response.Write("<script language='javascript'>alert('"+name+" 必须为日期格式.');window.history.go(-1);</script>");
						return false;
					}
				}

				//验证数据的长度是否超出
				if(type == "t" && data.Length > len)
				{
					Response.Write("<script language='javascript'>alert('"+name+" 长度不能大于"+len+"');window.history.go(-1);</script>");
					return false;
				}
				if(type == "m" && data.Length > rowslen)
				{
					Response.Write("<script language='javascript'>alert('"+name+" 长度不能大于"+rowslen+"');window.history.go(-1);</script>");
					return false;
				}
				//写入记录 数据,名称,列
				alSql.Add(data + "," + name + "," + cols);
			}
			return true;
		}

		//得到记录编号
		private string GetRecNum()
		{
			string num = "", day;
			DateTime tm = DateTime.Now;
			Random rnd = new Random();
			if(tm.Month > 9)
			{
				num = rnd.Next(999999).ToString();
			}
			else
			{
				num = rnd.Next(9999999).ToString();
			}

			if(tm.Day > 9)
			{
				day = tm.Day.ToString();
			}
			else
			{
				day = "0" + tm.Day.ToString();
			}

			return tm.Month.ToString() + day + num;
		}

		//改变上传的文件名
		private string GetUploadName(string extension, string uploadfile)
		{
			DateTime rq = DateTime.Now;
			string filename = rq.ToFileTime() + extension;
			myfile.PostedFile.SaveAs(Server.MapPath("../../" + uploadfile + filename));
			return filename;
		}

		/// <summary>
		/// Submit flow: read the upload and site settings, validate the fields into alSql, make a
		/// record number, then check and save any upload. After that it inserts the info row, logs
		/// the client IP against it, inserts the field records and redirects. Every failure writes
		/// an alert and stops without redirecting.
		/// </summary>
		private void tbnSub_Click(object sender, System.EventArgs e)
		{
			//得到上传信息
			Mitevia.xml.XmlSetSiteInfo item=new Mitevia.xml.XmlSetSiteInfo();
			item.FilePath=Server.MapPath("../../SetInfo/SetSiteInfo.xml");
			string uploadtype=item.GetSelectNodeText("WebUploadType");
			string  uploadsize=item.GetSelectNodeText("WebUploadSize");
			string uploadfile=item.GetSelectNodeText("WebUploadFile");
			string ishtml=item.GetSelectNodeText("WebIsHTML");
			string ip=item.GetSelectNodeText("WebProhibitionIps");

			string clientip = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString();

			ArrayList alSql = new ArrayList();
			// Stops before anything is written if any field fails. ValidateAndGetRecord has
			// already written the alert.
			if(!ValidateAndGetRecord(ref alSql)) return;
			string num = GetRecNum();
			// Requires the first load to have stored the type id; if it is missing, this line
			// throws.
			string bid = this.ViewState["bid"].ToString();

			//得到每一项数据
			string price = txtPg.Text.Trim();
			string payOption;
			int infoId;
			// Payment choice text. It is kept for the record only when it is "货到付款" and cleared
			// otherwise.
			string jk = ddlJk.SelectedItem.Text;
			string fj = "";
			//如果允许上传文件
			if(plUpload.Visible)
			{
				if(myfile.PostedFile.FileName == null || myfile.PostedFile.FileName == "")
				{
					fj = "";
				}
				else
				{
					string file = myfile.PostedFile.FileName;
					int dotIndex = file.LastIndexOf(".");
					// The extension keeps the dot and is lowercased: "Photo.JPG" gives ".jpg". So
					// WebUploadType entries must be dotted and lowercase, e.g. ".jpg|.gif". A name
					// without a dot gives "".
					string type = dotIndex >= 0 ? file.Substring(dotIndex).ToLower() : "";
					//检测文件格式是否有效
					bool pd = false;
					foreach(string tp in uploadtype.Split('|'))
					{
						if(tp == type)
						{
							pd = true;
						}
					}
					if(!pd)
					{
						Response.Write("<script language='javascript'>alert('上传文件格式错误.');window.history.go(-1);</script>");
						return;
					}
					//检测文件大小是否超过设值
					if(myfile.PostedFile.ContentLength > System.Convert.ToInt32(uploadsize))
					{
						Response.Write("<script language='javascript'>alert('上传文件大小不能超过"+System.Convert.ToInt32(uploadsize)/1024+"k');window.history.go(-1);</script>");
						return;
					}
					//改变上传文件名
					fj = GetUploadName(type,uploadfile);
				}
			}
			else
			{
				fj = "";
			}

			// Reads the same dropdown as jk, but only when the payment panel is shown.
			if(plzf.Visible) payOption =ddlJk.SelectedItem.Text.Trim(); else payOption = "";
			if(jk != "货到付款")
			{
				jk = "";
			}
			// AddInfo returns the new info id. Only a positive id counts as success.
			infoId = new Buss_Records().AddInfo(num, bid, fj, jk);
			//如果提交成功
			if(infoId > 0)//一般情况下这个不为0.
			{
				//添加用户记录，防止再次求情
				new Buss_IpRecords().Add_IpRecords(infoId.ToString(), clientip);
				// Stores the alSql entries under the new info id and the record number.
				if(new Buss_Records().AddRecords(alSql,infoId.ToString(),num))
				{
					//没填充优惠价格直接返回
					if(txtPg.Text.Trim() == "")
					{
						// Response.Redirect ends the response by default, so when the amount is
						// empty the payment branch below never runs.
						if(System.Convert.ToInt32(ishtml) == 1)//开启了伪静态
						{
							Response.Redirect("../../open_"+this.ViewState["bid"].ToString()+SearchDir.GetPostfix("../../SetInfo/URLRewriter.xml"));
						}
						else
						{
							Response.Redirect("../../open.aspx?bid="+this.ViewState["bid"].ToString());
						}
					}
					//判断是否在线支付
					if(this.ViewState["advshow"].ToString() == "1" && payOption != "货到付款")
					{
						// Each gateway page gets the record number, the amount from the text box
						// and the type id. A payOption that matches none of these issues no
						// redirect, and the page renders again.
						if(payOption == "支付宝")
						{
							Response.Redirect("../../pay/alipay/pay.aspx?orderId="+num+"&amount="+price+"&bid="+bid);
						}
						else if(payOption == "快钱支付")
						{
							Response.Redirect("../../pay/kq/pay.aspx?orderId="+num+"&amount="+price+"&bid="+bid);
						}
						else if(payOption == "网银在线")
						{
							Response.Redirect("../../pay/chinabank/pay.aspx?orderId="+num+"&amount="+price+"&bid="+bid);
						}
						else if(payOption == "财付通")
						{
							Response.Redirect("../../pay/tenpay/pay.aspx?orderId="+num+"&amount="+price+"&bid="+bid);
						}
						else if(payOption == "paypal")
						{
							Response.Redirect("../../pay/paypals/pay.aspx?orderId="+num+"&amount="+price+"&bid="+bid);
						}
					}
					else
					{
						if(System.Convert.ToInt32(ishtml) == 1)//开启了伪静态
						{
							Response.Redirect("../../open_"+bid+SearchDir.GetPostfix("../../SetInfo/URLRewriter.xml"));
						}
						else
						{
							Response.Redirect("../../open.aspx?bid="+bid);
						}
					}
				}
				else
				{
					Response.Write("<script>alert('没有完整的提交表单，不能实现网上支付！');</script>");
				}
			}
			else
			{
				Response.Write("<script language='javascript'>alert('提交失败.');window.history.go(-1);</script>");
			}
		}

		/// <summary>
		/// Resets the form by reloading the page for the stored type id from the client side. The
		/// lowercase typeid key still matches, since ASP.NET request collections ignore key case.
		/// </summary>
		private void btnRest_Click(object sender, System.EventArgs e)
		{
			Mitevia.xml.XmlSetSiteInfo item=new Mitevia.xml.XmlSetSiteInfo();
			item.FilePath=Server.MapPath("../../SetInfo/SetSiteInfo.xml");
			string ishtml=item.GetSelectNodeText("WebIsHTML");
			if(System.Convert.ToInt32(ishtml) == 1)
			{
				Response.Write("<script language='javascript'>window.location.href='../../index_"+this.ViewState["bid"].ToString()+SearchDir.GetPostfix("../../SetInfo/URLRewriter.xml")+"'</script>");
			}
			else
			{
				Response.Write("<script language='javascript'>window.location.href='../../index.aspx?typeid="+this.ViewState["bid"].ToString()+"'</script>");
			}
		}
	}
}
