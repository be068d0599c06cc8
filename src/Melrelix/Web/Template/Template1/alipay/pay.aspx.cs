/*
 * Alipay checkout page that works in two steps. On the first request with an orderId, DataBin
 * finds the order's form type (bid) and fills labels with the order records and the form type's
 * name, price and body. The labels then act as shared state: on the postback from Button1,
 * Button1_Click reads the order id, product name, description and amount back from them. It adds
 * the merchant settings from the "支付宝" config row, asks AliPay.CreatUrl for a signed gateway URL
 * and redirects there.
 */
namespace Melrelix.Web.Template.Template1.alipay
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Bussiness;
	using System.Data.OleDb;

	/// <summary>
	/// pay 的摘要说明。
	/// </summary>
	public class pay : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lbName;
		protected System.Web.UI.WebControls.Label lbOrderId;
		protected System.Web.UI.WebControls.Label lbAmount;
		protected System.Web.UI.WebControls.Label lbPname;
		protected System.Web.UI.WebControls.Label lbProductDes;
		protected System.Web.UI.WebControls.Button btnSub;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.Label lbBody;
		protected System.Web.UI.WebControls.Label lb_name;
		protected System.Web.UI.WebControls.Label lb_product;
	
		protected string title = "";
		string url = "";// 这个是跳转的链接

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Only the first GET binds data. On postback the labels keep their text through view
			// state, and Button1_Click depends on that text.
			if(!IsPostBack)
			{
				if(Request["orderId"] != null)
				{
					DataBin();
				}
			}	
		}

		/// <summary>
		/// 绑定数据
		/// </summary>
		private void DataBin()
		{
			//金额和类别取自订单，不取地址栏
			string orderId = Request["orderId"].ToString();
			OleDbDataReader order = new Buss_Records().GetOneInfo(orderId);
			// When no order row exists, bid falls back to "0", so the form-type lookup below runs
			// with id 0.
			string bid = order.Read() ? order["bid"].ToString() : "0";
			order.Close();

			this.ViewState["bid"] = bid;
			// out_trade_no is later read from this text, so the order id is sent in its
			// HTML-encoded form.
			lbOrderId.Text = Server.HtmlEncode(orderId);
			DataSet ds = new Buss_Records().ViewAllRecords(orderId);
			foreach(DataRow row in ds.Tables[0].Rows)
			{
				// Rows with kq "1" fill the name labels and rows with kq "2" fill the product
				// labels. If several rows share a kq value the last one wins, and other values are
				// ignored.
				if(row["kq"].ToString() == "1")
				{
					lb_name.Text = row["name"].ToString();
					lbPname.Text = row["record"].ToString();
				}
				else if(row["kq"].ToString() == "2")
				{
					lb_product.Text = row["name"].ToString();
					lbProductDes.Text = row["record"].ToString();
				}
			}
			OleDbDataReader dr = null;
			dr = new Buss_FormType().GetOneFormType(System.Convert.ToInt32(this.ViewState["bid"].ToString()));
			if(dr.Read())
			{
				title = dr["title"].ToString();
				lbName.Text = dr["name"].ToString();
				lbAmount.Text = dr["jg"].ToString();
				Mitevia.DesEncrypt.UserAuthorize ua=new Mitevia.DesEncrypt.UserAuthorize();
				ua.XmlPath = Server.MapPath("../../SetInfo/Authorized_pelletro.xml");
				// lbBody shows the stored body only when the licence check passes; otherwise the
				// fixed footer replaces it.
				if(!ua.IsUserAuthorize())	//判断是否授权
				{
					lbBody.Text = "<div class='foot'>Powered by <a href='http://www.product.example' class='thisclass' target='_blank'>miteVia</a> 2.0&nbsp;&nbsp;Copyright &copy;  2008-2010&nbsp;&nbsp; <a href='http://www.vendor.example' target='_blank'>Pelletro</a> <span>Inc.</span></div>";
				}
				else
				{
					lbBody.Text = dr["body"].ToString();
				}
			
				url = dr["url"].ToString();
				this.ViewState["url"] = url;
			}	
			dr.Close();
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
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void Button1_Click(object sender, System.EventArgs e)
		{
			string seller_email = "";//商户邮箱
			string merchant_id = "";//商户唯一标识		

			OleDbDataReader dr = null;
			// Without a config row the key stays "test" and merchant_id and seller_email stay
			// empty. CreatUrl then drops those two as empty parameters.
			string mkey = "test";
			dr = new Buss_Config().GetOneConfig("支付宝");
			if(dr.Read())
			{
				mkey = dr["merchant_key"].ToString();
				merchant_id = dr["merchant_id"].ToString();
				seller_email =dr["seller_email"].ToString();
			}
			dr.Close();

			// Ends in "?" because CreatUrl appends the first pair straight after the gateway.
			string alipay_url="https://www.alipay.com/cooperate/gateway.do?";				//支付宝网关 ***以下参数可根据需要进行改变，但每个参数必须与你提交到支付宝的参数一致。***
			string service="trade_create_by_buyer"; //服务，可修改
			string out_trade_no = lbOrderId.Text.Trim();				//你的订单号	
			string sign_type="MD5";
			string subject= lbPname.Text.Trim();				//商品名称（文章标题）
			string body= lbProductDes.Text.Trim();		//商品订单描述（文章str）
			string payment_type="1";
			// Passed to CreatUrl as price, with quantity fixed at "1".
			string total_fee=lbAmount.Text.Trim();				//支付金额
			string quantity="1";


			string return_url = "www.alipay.com";
			string m_url = Request.Url.ToString();
			m_url = m_url.Substring(0,m_url.LastIndexOf('/'));
              			
           string show_url= m_url+"/Receive.aspx";	//你网站商品地址
           string notify_url= m_url+"/Receive_notify.aspx";	//你网站商品地址


			
			string input_charset="utf-8";				//编码方式
			string logistics_type = "POST";				//物流配送方式：POST(平邮)、EMS（EMS）、EXPRESS（其他快递）
			string logistics_fee="0";
			string logistics_payment="BUYER_PAY";				//物流支付方式：SELLER_PAY（卖家承担运费）、BUYER_PAY（买家承担运费）、BUYER_PAY_AFTER_RECEIVE（货到付款）

			string logistics_type_1="EXPRESS";
			string logistics_fee_1="0";
			string logistics_payment_1="BUYER_PAY";




			AliPay pay = new AliPay();
			
			/***AlipayService类调用方法***/
	
		   string payUrl=pay.CreatUrl(alipay_url,service,merchant_id,
			   sign_type, out_trade_no,subject,body,payment_type,total_fee,return_url,seller_email,mkey,
			   show_url,input_charset,notify_url,
               logistics_type,logistics_fee,logistics_payment,logistics_type_1,logistics_fee_1,logistics_payment_1,quantity)
			   ;
			
			// Response.Redirect(string) ends the response, so nothing after this line runs.
			Response.Redirect(payUrl);
		}

	}
}
