/*
 * Handles the return from an online payment gateway and shows the outcome for one order. It loads
 * this merchant's id and key from the config table, then reads the order fields and the mac from
 * the request. It rebuilds the signing string and compares its MD5 with the mac. Only a matching
 * mac together with a success flag records the payment, and the result is then shown in three
 * labels.
 */
using System;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Bussiness;
using System.Data.OleDb;

namespace Melrelix.Web.Template.kq
{
    public class receive : System.Web.UI.Page
    {
        #region 声明
        protected System.Web.UI.WebControls.Label Lab_orderid;
        protected System.Web.UI.WebControls.Label Lab_amount;
        protected System.Web.UI.WebControls.Label Lab_result;
        #endregion

        private void Page_Load(object sender, System.EventArgs e)
        {

            //支付key
            string m_key = "MERCHANT_KEY_PLACEHOLDER";
            string m_merchant_id = "test";
            OleDbDataReader dr = null;
            // Looks up the config row for this gateway. When the row exists, its merchant id and
            // key replace the defaults above; otherwise the defaults go into the signature.
            dr = new Buss_Config().GetOneConfig("快钱支付");
            if (dr.Read())
            {
                m_merchant_id = dr["merchant_id"].ToString();
                m_key = dr["merchant_key"].ToString();
            }
            dr.Close();


            //订单号
            string m_orderID = Request["orderid"].ToString();
            //支付金额
            string m_amount = Request["amount"].ToString();

            //支付日期
            string m_date = Request["date"].ToString();

            //成功标志
            string m_succeed = Request["succeed"].ToString();

            //mac值
            string m_mac = Request["mac"].ToString();

            string m_param = "";
            // Only merchant_param is checked for null. Every other parameter is read directly, so
            // a request missing any of them throws before anything is verified.
            if (Request["merchant_param"] != null)
            {
                m_param = Request["merchant_param"].ToString();
            }


            string m_couponid = Request["couponid"].ToString();//抵扣券或红包代码	
            string m_couponvalue = Request["couponvalue"].ToString();//抵扣券或红包金额

           
            //格式化签名数据
            string m_MD5toFormat = "merchant_id=" + m_merchant_id
                + "&orderid=" + m_orderID
                + "&amount=" + m_amount
                + "&date=" + m_date
                + "&succeed=" + m_succeed
                + "&merchant_key=" + m_key;

            //签名
            string m_signmd5 = FormsAuthentication.HashPasswordForStoringInConfigFile(m_MD5toFormat, "MD5").ToUpper();
          // The result stays at the failure text unless both checks below pass.
          string  m_result = "失败";
            // The mac must equal the uppercase hex MD5 of merchant_id, orderid, amount, date,
            // succeed and merchant_key, joined in exactly that order. String comparison is
            // case-sensitive, so a lowercase mac never matches.
            if (m_mac == m_signmd5)
            {

                if (m_succeed == "Y")
                {
                   m_result = "成功";

                    // This runs only for a verified success. A repeated notification for the same
                    // order calls UpdatePay again with the same values.
                    new Buss_Records().UpdatePay(m_amount,m_date,"1","快钱支付",m_orderID);
                    
                }
                else
                {
                    //未成功
                }

            }
            else
            {
                //验证失败
            }


            // The order id and amount come straight from the request, so they are HTML-encoded
            // before display. The result label only ever holds one of two fixed literals.
            this.Lab_orderid.Text = Server.HtmlEncode(m_orderID);
            this.Lab_amount.Text = Server.HtmlEncode(m_amount);
            this.Lab_result.Text = m_result;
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
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
