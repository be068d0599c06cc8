/*
 * Prepares a 快钱支付 payment form by filling hidden inputs instead of redirecting. On the first
 * request with an orderId, DataBin loads the order's form type and records into labels. It then
 * copies the merchant id, order id, amount, return URL and encoded product text into hidden
 * fields. Finally it computes mac, an upper-case MD5 over the merchant id, order id, amount,
 * return URL and merchant key. No postback handler exists here, so the hidden fields hold values
 * only after that first bind.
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

namespace Melrelix.Web.Template.kq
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
        /// <summary>
        /// merchant_id, orderid, amount and merchant_url are also the inputs of mac. Changing any
        /// of them after the hash is computed leaves mac out of step.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden merchant_id;
        protected System.Web.UI.HtmlControls.HtmlInputHidden orderid;
        protected System.Web.UI.HtmlControls.HtmlInputHidden amount;
        protected System.Web.UI.HtmlControls.HtmlInputHidden currency;
        protected System.Web.UI.HtmlControls.HtmlInputHidden isSupportDES;
        protected System.Web.UI.HtmlControls.HtmlInputHidden mac;
        protected System.Web.UI.HtmlControls.HtmlInputHidden merchant_url;
        protected System.Web.UI.HtmlControls.HtmlInputHidden pname;
        protected System.Web.UI.HtmlControls.HtmlInputHidden commodity_info;
        protected System.Web.UI.HtmlControls.HtmlInputHidden merchant_param;
        protected System.Web.UI.HtmlControls.HtmlInputHidden pemail;
        protected System.Web.UI.HtmlControls.HtmlInputHidden pid;
        protected System.Web.UI.WebControls.Label lb_name;
        protected System.Web.UI.WebControls.Label lb_product;
        private string url;
        protected string title = "";
        #endregion

        private void Page_Load(object sender, System.EventArgs e)
        {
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
            // No order row means bid "0", which is then used as the form-type id.
            string m_bid = order.Read() ? order["bid"].ToString() : "0";
            order.Close();
            this.ViewState["bid"] = m_bid;
            lbOrderId.Text = Server.HtmlEncode(m_orderId);

            //循环正常字段
            DataSet ds = new Buss_Records().ViewAllRecords(m_orderId);
            // kq "1" rows fill lb_name/lbPname and kq "2" rows fill lb_product/lbProductDes. The
            // last row of each kind wins.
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
                title = dr1["title"].ToString();
                lbName.Text = dr1["name"].ToString();
                lbAmount.Text = dr1["jg"].ToString();

                UserAuthorize m_objlinceser = new UserAuthorize();
                m_objlinceser.XmlPath = Server.MapPath("../../SetInfo/Authorized_pelletro.xml");
                // The stored body is shown only when the licence check passes; otherwise the fixed
                // footer replaces it.
                if (!m_objlinceser.IsUserAuthorize())
                {
                    lbBody.Text = "<div class='foot'>Powered by <a href='http://www.product.example' class='thisclass' target='_blank'>miteVia</a> 2.0&nbsp;&nbsp;Copyright &copy;  2008-2010&nbsp;&nbsp; <a href='http://www.company.example' target='_blank'>Pelletro</a> <span>Inc.</span></div>";
                }
                else
                {
                    lbBody.Text = dr1["body"].ToString();
                }


                url = dr1["url"].ToString();
            }
            dr1.Close();



            //支付平台
            OleDbDataReader dr2 = null;
            // Stays "test" when no "快钱支付" config row is found, and merchant_id is then not
            // assigned here.
            string m_key = "test";
            dr2 = new Buss_Config().GetOneConfig("快钱支付");
            if (dr2.Read())
            {
                merchant_id.Value = dr2["merchant_id"].ToString();

                m_key = dr2["merchant_key"].ToString();

            }
            dr2.Close();


            string m_url = Request.Url.ToString();
            m_url = m_url.Substring(0, m_url.LastIndexOf('/'));
            orderid.Value = m_orderId;
            // The form type's price text, unchanged. It goes into mac in this same text form.
            amount.Value = lbAmount.Text;
            currency.Value = "1";
            isSupportDES.Value = "2";
            merchant_url.Value = m_url + "/receive.aspx";

            // HttpUtility.UrlEncode(string) uses UTF-8. pname and commodity_info are not covered
            // by mac.
            pname.Value = HttpUtility.UrlEncode(lbPname.Text.Trim());
            commodity_info.Value = HttpUtility.UrlEncode(lbProductDes.Text.Trim());
            merchant_param.Value = "";
            pemail.Value = "";
            pid.Value = "";

            // Fields are joined in this fixed order with the key last, e.g.
            // "merchant_id=M&orderid=9&amount=10&merchant_url=U&merchant_key=K". Values are not
            // URL-encoded here.
            string m_MD5toFormat = "merchant_id=" + merchant_id.Value
               + "&orderid=" + orderid.Value
               + "&amount=" + amount.Value
               + "&merchant_url=" + merchant_url.Value
               + "&merchant_key=" + m_key;

            // HashPasswordForStoringInConfigFile returns the MD5 as hex text, and ToUpper
            // guarantees upper case.
            mac.Value = FormsAuthentication.HashPasswordForStoringInConfigFile(m_MD5toFormat, "MD5").ToUpper();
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
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
