/*
 * Prepares a PayPal payment page for the record number passed as orderId. The amount comes from
 * the price of the record's form type, and the merchant account and currency from the stored
 * "paypal" config row. The form target comes from the PayPalHost setting. Results go into
 * protected fields; nothing is set on postback or when orderId is empty.
 */
using System;
using System.Configuration;
using System.Web.UI;
using System.Data.OleDb;
using Bussiness;
namespace mitevia.web.pay.paypals
{
    public class pay : System.Web.UI.Page
    {
        #region Private Variable

        protected System.Web.UI.WebControls.Label lbOrderId;
        protected System.Web.UI.WebControls.Label lbAmount;
        protected string action = "";
        protected string business = "";
        protected string invoice = "";
        protected string amount = "";
        protected string currency_code = "";
        protected string return_url = "";

        #endregion

        #region Event Handling
        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                if (!string.IsNullOrEmpty(Request.Params["orderId"]))
                {
                    invoice = Request.Params["orderId"].ToString();
                    //金额取自订单所属类别的价格，不取地址栏
                    OleDbDataReader order = new Buss_Records().GetOneInfo(invoice);
                    // An unknown record gives bid 0. A type lookup that finds no row leaves the
                    // amount empty.
                    int bid = order.Read() ? Convert.ToInt32(order["bid"]) : 0;
                    order.Close();
                    OleDbDataReader type = new Buss_FormType().GetOneFormType(bid);
                    amount = type.Read() ? type["jg"].ToString() : "";
                    type.Close();
                    lbOrderId.Text = Server.HtmlEncode(invoice);
                    lbAmount.Text = amount;

                    OleDbDataReader dr = new Buss_Config().GetOneConfig("paypal");
                    if (dr.Read())
                    {
                        business = dr["user"].ToString();
                        //Config.aspx 保存为 "CNY,USD"、"CNY," 或 ",USD"，取第一个选中的币种
                        currency_code = dr["vendor"].ToString().Trim(',').Split(',')[0];
                    }
                    dr.Close();

                    // Anything after a '?' in the setting is dropped.
                    action = ConfigurationManager.AppSettings["PayPalHost"].Split('?')[0].Trim();
                    string m_url = Request.Url.ToString();
                    // Example: .../pay/paypals/pay.aspx?orderId=12 becomes
                    // .../pay/paypals/Success.aspx?orderId=12.
                    return_url = m_url.Substring(0, m_url.LastIndexOf('/')) + "/Success.aspx?orderId=" + invoice;
                }
            }
        }
        #endregion

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
