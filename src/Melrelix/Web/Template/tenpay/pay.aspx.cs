/*
 * Tenpay (财付通) checkout page that works in two steps. The first request with an orderId binds the
 * order's records and form type into labels. The postback from btnSub then reads merchant id and
 * key from the "财付通" config row and fills an Md5Pay from the labels. It either redirects to the
 * signed gateway URL or writes an alert when GetPayUrl reports missing settings. The labels, kept
 * through view state, are the only link between the two steps.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Bussiness;
using Mitevia.DesEncrypt;
using System.Data.OleDb;

namespace Melrelix.Web.Template.tenpay
{
    public class pay : System.Web.UI.Page
    {
        #region 声明
        protected System.Web.UI.WebControls.Label lbName;
        protected System.Web.UI.WebControls.Label lbOrderId;
        protected System.Web.UI.WebControls.Label lbAmount;
        protected System.Web.UI.WebControls.Label lbPname;
        protected System.Web.UI.WebControls.Label lbProductDes;
        protected System.Web.UI.WebControls.Label lbBody;
        protected System.Web.UI.WebControls.Label lb_name;
        protected System.Web.UI.WebControls.Label lb_product;
        protected System.Web.UI.WebControls.Button btnSub;
        protected string title = "";
        #endregion
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // The labels are not rebound on postback. btnSub_Click relies on the text kept from
            // this first bind.
            if (!IsPostBack)
            {
                if (Request["orderId"] != null)
                {
                    this.DataBin();
                }
            }
        }

        #region 绑定数据
        private void DataBin()
        {
            //商品类型
            //金额和类别取自订单，不取地址栏
            string m_orderId = Request["orderId"].ToString();
            OleDbDataReader order = new Buss_Records().GetOneInfo(m_orderId);
            // bid is "0" when the order is not found.
            string m_bid = order.Read() ? order["bid"].ToString() : "0";
            order.Close();
            this.ViewState["bid"] = m_bid;
            lbOrderId.Text = Server.HtmlEncode(m_orderId);

            //循环正常字段
            DataSet ds = new Buss_Records().ViewAllRecords(m_orderId);
            // kq "1" rows fill the name labels and kq "2" rows fill the product labels. Later rows
            // overwrite earlier ones.
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                //正常字段
                if (dr["kq"].ToString() == "1")
                {
                    lb_name.Text = dr["name"].ToString();
                    lbPname.Text = dr["record"].ToString();
                }
                //商品字段
                else if (dr["kq"].ToString() == "2")
                {
                    lb_product.Text = dr["name"].ToString();
                    lbProductDes.Text = dr["record"].ToString();
                }
            }

            //表单类型
            OleDbDataReader dr1 = null;
            dr1 = new Buss_FormType().GetOneFormType(Convert.ToInt32(this.ViewState["bid"].ToString()));
            if (dr1.Read())
            {
                this.title = dr1["title"].ToString();
                lbName.Text = dr1["name"].ToString();
                lbAmount.Text = dr1["jg"].ToString();
                UserAuthorize m_objlinceser = new UserAuthorize();
                m_objlinceser.XmlPath = Server.MapPath("../../SetInfo/Authorized_pelletro.xml");
                // The licence check decides between showing the stored body and the fixed footer.
                if (!m_objlinceser.IsUserAuthorize())
                {
                    lbBody.Text = "<div class='foot'>Powered by <a href='http://www.product.example' class='thisclass' target='_blank'>miteVia</a> 2.0&nbsp;&nbsp;Copyright &copy;  2008-2010&nbsp;&nbsp; <a href='http://www.company.example' target='_blank'>Pelletro</a> <span>Inc.</span></div>";
                }
                else
                {
                    lbBody.Text = dr1["body"].ToString();
                }
                this.ViewState["url"] = dr1["url"].ToString();
            }
            dr1.Close();
        }
        #endregion


        #region 创建表单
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
            this.btnSub.Click += new System.EventHandler(this.btnSub_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        private void btnSub_Click(object sender, System.EventArgs e)
        {
            // Both stay empty when the config row is missing. GetPayUrl then returns false, which
            // triggers the alert below.
            string m_parter = "";
            string m_key = "";
            OleDbDataReader dr1 = null;
            dr1 = new Buss_Config().GetOneConfig("财付通");
            if (dr1.Read())
            {
                m_parter = dr1["merchant_id"].ToString();
                m_key = dr1["merchant_key"].ToString();
            }
            dr1.Close();

            Md5Pay pay = new Md5Pay();
            pay.Bargainor_id = m_parter;
            pay.Key = m_key;
            pay.Paygateurl = "https://www.tenpay.com/cgi-bin/v1.0/pay_gate.cgi";

            //获得url，返回后的会执行URL
            string m_url = Request.Url.ToString();
            // Keeps the request URL up to its last '/', so receive.aspx is addressed next to this
            // page.
            m_url = m_url.Substring(0, m_url.LastIndexOf('/'));

            pay.Return_url = m_url + "/receive.aspx";
            pay.Desc = lbPname.Text.Trim();
            // Uses the server's local date, and the same string goes into Transaction_id.
            pay.Date = DateTime.Now.ToString("yyyyMMdd");
            // The label holds the HTML-encoded order id. long.Parse throws FormatException unless
            // that text is purely numeric.
            pay.Sp_billno = long.Parse(lbOrderId.Text.Trim());
            // Converts the price to hundredths: "12.34" gives 1234. Convert.ToInt32 rounds half to
            // even, so "12.345" becomes 1234.5 and then 1234.
            pay.Total_fee = Convert.ToInt32(Convert.ToDecimal(lbAmount.Text.Trim()) * 100);

            //附加数据 商品描述
            pay.Attach=lbProductDes.Text.Trim();

            string m_payUrl = "";
            // m_payUrl holds the gateway URL only when this returns true.
            bool isSucess = pay.GetPayUrl(out m_payUrl);
            if (!isSucess)
            {
                Response.Write("<script>alert('财付通商户号或密钥未设置，无法付款.')</script>");
            }
            else
            {
                // Response.Redirect(string) ends the response here.
                Response.Redirect(m_payUrl);
            }
        }
    }
}
