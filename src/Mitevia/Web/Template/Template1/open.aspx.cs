/*
 * Displays one form type chosen by the bid query value, along with a navigation bar of form types.
 * DataBin fills the title, name, body and ad label from the form-type row, and adds a footer when
 * the licence check fails. It reads WebIsHTML from the site settings to choose between
 * index_{id}-plus-postfix links and index.aspx?typeId= links for each form type whose see flag is
 * "1". Without a licence, a list longer than ten rows is cut to its first ten. Button2 sends the
 * visitor to the index page for the same bid.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Mitevia.DesEncrypt;
using Bussiness;
using System.Data.OleDb;
using Mitevia.xml;


namespace mitevia.web.Template.Template1
{
	public class open : System.Web.UI.Page
	{
        protected Label lbBody;
        protected Label Label1;
        protected Label Label2;
        protected Button Button2;
        protected Label lbAllTypeName;
        protected Label lbName;
        protected HtmlForm Form1;

        protected string title = "";
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
				if(Request["bid"]!=null)
				{
					DataBin();
				}
			}
		}

		/// <summary>
		/// 绑定主要内容
		/// </summary>
		private void DataBin()
		{
			
			#region   显示内容详情
			OleDbDataReader dr=null;
			int bid;
			// A non-numeric bid leaves bid at 0, and that id is still looked up.
			int.TryParse(Request["bid"].ToString(), out bid);
			dr=new Buss_FormType().GetOneFormType(bid);
			if(dr.Read())
			{
                title = dr["title"].ToString();
				lbName.Text=dr["name"].ToString();
				UserAuthorize UserAuthorize1=new UserAuthorize();
				UserAuthorize1.XmlPath=Server.MapPath("SetInfo/Authorized_pelletro.xml");
				// An unlicensed page keeps the body and appends the footer after it.
				if(UserAuthorize1.IsUserAuthorize()==false)
				{
					lbBody.Text=dr["body"].ToString() + "<br><div class='foot'>Powered by <a href='http://www.mitevia.example' class='thisclass' target='_blank'>miteVia</a> 2.0&nbsp;&nbsp;Copyright &copy;  2008-2010&nbsp;&nbsp; <a href='http://www.pelletro.example' target='_blank'>Pelletro</a> <span>Inc.</span></div>";
				}
				else
				{
					lbBody.Text=dr["body"].ToString() ;
				}
                string url = dr["url"].ToString();
                // Label2 shows the form type's ad text.
                Label2.Text = dr["ad"].ToString();
			}
            dr.Close();
			#endregion
			#region 导航
            XmlSetSiteInfo xml = new XmlSetSiteInfo();
            xml.FilePath = Server.MapPath("SetInfo/SetSiteInfo.xml");
            // Convert.ToInt32 below throws FormatException for non-numeric text. Only the value 1
            // selects the index_{id} links.
            string ishtml = xml.GetSelectNodeText("WebIsHTML");

            DataSet ds = new Buss_FormType().ViewAllFormType();
			string lbAllType="";
            // The bar is limited only when there are more than ten form types and the licence
            // check fails. Ten or fewer rows are all listed either way.
            if (ds.Tables[0].Rows.Count > 10)
            {
                UserAuthorize UserAuthorize2 = new UserAuthorize();
                UserAuthorize2.XmlPath = Server.MapPath("SetInfo/Authorized_pelletro.xml");
                if (UserAuthorize2.IsUserAuthorize() == false)
                {
                    // Takes rows 0 to 9 only. The branch condition guarantees those rows exist.
                    for (int i = 0; i < 10; i++)
                    {
                        if (ds.Tables[0].Rows[i]["see"].ToString() == "1")
                            if (Convert.ToInt32(ishtml) == 1)
                            {
                                // class 'one' is tied to row index 0, not to the first visible
                                // link. If row 0 has see "0", no link gets the class.
                                if (i == 0)
                                {
                                    lbAllType = lbAllType + "<a href='index_" + ds.Tables[0].Rows[i]["id"].ToString() + URLRewriter.SearchDir.GetPostfix("SetInfo/URLRewriter.xml") + "' class='one'>" + ds.Tables[0].Rows[i]["name"].ToString() + "</a>&nbsp;&nbsp;";
                                }
                                else
                                {
                                    lbAllType = lbAllType + "<a href='index_" + ds.Tables[0].Rows[i]["id"].ToString() + URLRewriter.SearchDir.GetPostfix("SetInfo/URLRewriter.xml") + "'>" + ds.Tables[0].Rows[i]["name"].ToString() + "</a>&nbsp;&nbsp;";
                                }
                            }
                            else
                            {
                                if (i == 0)
                                {
                                    lbAllType = lbAllType + "<a href='index.aspx?typeId=" + ds.Tables[0].Rows[i]["id"].ToString() + "' class='one'>" + ds.Tables[0].Rows[i]["name"].ToString() + "</a>&nbsp;&nbsp;";
                                }
                                else
                                {
                                    lbAllType = lbAllType + "<a href='index.aspx?typeId=" + ds.Tables[0].Rows[i]["id"].ToString() + "'>" + ds.Tables[0].Rows[i]["name"].ToString() + "</a>&nbsp;&nbsp;";
                                }
                            }
                    }
                }
                else
                {
                    // j counts every row, hidden or not, so only row 0, when visible, gets class
                    // 'one'.
                    int j = 0;
                    foreach (DataRow dr1 in ds.Tables[0].Rows)
                    {
                        if (dr1["see"].ToString() == "1")
                            if (Convert.ToInt32(ishtml) == 1)
                            {
                                if (j == 0)
                                {
                                    lbAllType = lbAllType + "<a href='index_" + dr1["id"].ToString() + URLRewriter.SearchDir.GetPostfix("SetInfo/URLRewriter.xml") + "' class='one'>" + dr1["name"].ToString() + "</a>&nbsp;&nbsp;";
                                }
                                else
                                {
                                    lbAllType = lbAllType + "<a href='index_" + dr1["id"].ToString() + URLRewriter.SearchDir.GetPostfix("SetInfo/URLRewriter.xml") + "'>" + dr1["name"].ToString() + "</a>&nbsp;&nbsp;";
                                }
                            }
                            else
                            {
                                if (j == 0)
                                {
                                    lbAllType = lbAllType + "<a href='index.aspx?typeId=" + dr1["id"].ToString() + "' class='one'>" + dr1["name"].ToString() + "</a>&nbsp;&nbsp;";
                                }
                                else
                                {
                                    lbAllType = lbAllType + "<a href='index.aspx?typeId=" + dr1["id"].ToString() + "'>" + dr1["name"].ToString() + "</a>&nbsp;&nbsp;";
                                }
                            }
                        j++;
                    }
                }
            }
            else
            {
                // With ten or fewer rows, every visible row is linked whatever the licence state.
                int j = 0;
                foreach (DataRow dr1 in ds.Tables[0].Rows)
                {
                    if (dr1["see"].ToString() == "1")
                        if (Convert.ToInt32(ishtml) == 1)
                        {
                            if (j == 0)
                            {
                                lbAllType = lbAllType + "<a href='index_" + dr1["id"].ToString() + URLRewriter.SearchDir.GetPostfix("SetInfo/URLRewriter.xml") + "' class='one'>" + dr1["name"].ToString() + "</a>&nbsp;&nbsp;";
                            }
                            else
                            {
                                lbAllType = lbAllType + "<a href='index_" + dr1["id"].ToString() + URLRewriter.SearchDir.GetPostfix("SetInfo/URLRewriter.xml") + "'>" + dr1["name"].ToString() + "</a>&nbsp;&nbsp;";
                            }
                        }
                        else
                        {
                            if (j == 0)
                            {
                                lbAllType = lbAllType + "<a href='index.aspx?typeId=" + dr1["id"].ToString() + "' class='one'>" + dr1["name"].ToString() + "</a>&nbsp;&nbsp;";
                            }
                            else
                            {
                                lbAllType = lbAllType + "<a href='index.aspx?typeId=" + dr1["id"].ToString() + "'>" + dr1["name"].ToString() + "</a>&nbsp;&nbsp;";
                            }
                        }
                    j++;
                }
            }
            // Each link is followed by two non-breaking spaces, including after the last one.
            lbAllTypeName.Text = lbAllType;
			#endregion
			
		}
		#region Web Form Designer generated code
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
			this.Button2.Click += new System.EventHandler(this.Button2_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

        /// <summary>
        /// 源文件页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void Button2_Click(object sender, System.EventArgs e)
		{
            XmlSetSiteInfo xml = new XmlSetSiteInfo();
            // The path is resolved two folders above this page's folder.
            xml.FilePath = Server.MapPath("../../SetInfo/SetSiteInfo.xml");
            string ishtml = xml.GetSelectNodeText("WebIsHTML");

            if (Convert.ToInt32(ishtml) == 1)
            {
                // bid is read again from the request on postback and inserted without parsing. If
                // it is missing, ToString throws NullReferenceException.
                Response.Redirect("../../index_" + Request["bid"].ToString() + URLRewriter.SearchDir.GetPostfix("../../SetInfo/URLRewriter.xml"));
            }
            else
            {
                Response.Redirect("../../index.aspx?typeid=" + Request["bid"].ToString());
            }
		}
	}
}
