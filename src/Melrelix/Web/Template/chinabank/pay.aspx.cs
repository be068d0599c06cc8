/*
 * Prepares the fields for a 网银在线 payment form in a single pass, with no postback handler. On the
 * first request with an orderId, DataBin reads the order's form type and records into labels. It
 * then fills the protected v_* and remark fields: merchant id and key from the config row, the
 * return URL beside this page, order id, amount, currency, and an MD5 over them. These fields are
 * set only by DataBin, so they stay null on a postback or when orderId is missing.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Bussiness;
using Mitevia.DesEncrypt;
using cn.com.chinabank.CBSecurity;


namespace Melrelix.Web.Template.chinabank
{
    /// <summary>
    /// pay 的摘要说明。
    /// </summary>
    public class pay : System.Web.UI.Page
    {
        protected string title = "";
        protected System.Web.UI.WebControls.Label lbName;
        protected System.Web.UI.WebControls.Label lbOrderId;
        protected System.Web.UI.WebControls.Label lbAmount;
        protected System.Web.UI.WebControls.Label lbPname;
        protected System.Web.UI.WebControls.Label lbProductDes;
        protected System.Web.UI.WebControls.Label lbBody;
        protected System.Web.UI.WebControls.Label lb_name;
        protected System.Web.UI.WebControls.Label lb_product;
        private string url = "";
        protected string v_amount;
        protected string v_moneytype;
        protected string v_md5info;
        protected string v_mid;
        protected string v_url;
        protected string v_oid;

        protected string remark1;
        protected string remark2;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            if (!IsPostBack)
            {
                if (Request["orderId"] != null)
                {
                    DataBin();
                }
            }
        }

        private void DataBin()
        {
            //金额和类别取自订单，不取地址栏
            string orderId = Request["orderId"].ToString();
            OleDbDataReader order = new Buss_Records().GetOneInfo(orderId);
            string bid = order.Read() ? order["bid"].ToString() : "0";
            order.Close();
            // Stored in view state and parsed back below. A missing order yields bid "0".
            this.ViewState["bid"] = bid;
            this.lbOrderId.Text = Server.HtmlEncode(orderId);


            DataSet ds = new Buss_Records().ViewAllRecords(orderId);
            // kq "1" rows fill lb_name/lbPname and kq "2" rows fill lb_product/lbProductDes. The
            // last row of each kind wins.
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                if (dr["kq"].ToString() == "1")// 1代表是留言项，2代表是购物车链接项
                {
                    lb_name.Text = dr["name"].ToString();
                    lbPname.Text = dr["record"].ToString();
                }
                else if (dr["kq"].ToString() == "2")// 1代表是留言项，2代表是购物车链接项
                {
                    lb_product.Text = dr["name"].ToString();
                    lbProductDes.Text = dr["record"].ToString();
                }
            }

            OleDbDataReader reader = null;
            reader = new Buss_FormType().GetOneFormType(Convert.ToInt32(ViewState["bid"].ToString()));
            if (reader.Read())
            {
                this.title = reader["title"].ToString();
                lbName.Text = reader["name"].ToString();
                this.lbAmount.Text = reader["jg"].ToString();
                UserAuthorize a = new UserAuthorize();
                a.XmlPath = Server.MapPath("../../SetInfo/Authorized_pelletro.xml");
                // The stored body is shown only when the licence check passes; otherwise the fixed
                // footer takes its place.
                if (!a.IsUserAuthorize())
                {
                    lbBody.Text = "<div class='foot'>Powered by <a href='http://www.mitevia.example' class='thisclass' target='_blank'>miteVia</a> 2.0&nbsp;&nbsp;Copyright &copy;  2008-2010&nbsp;&nbsp; <a href='http://www.pelletro.example' target='_blank'>Pelletro</a> <span>Inc.</span></div>";
                }
                else
                {
                    lbBody.Text = reader["body"].ToString();
                }
                this.url = reader["url"].ToString();
            }
            reader.Close();

            OleDbDataReader reader2 = null;
            // When no config row is found, v_key stays "test" and v_mid stays null, and both still
            // feed the hash.
            string v_key = "test";
            reader2 = new Buss_Config().GetOneConfig("网银在线");
            if (reader2.Read())
            {
                v_key = reader2["merchant_key"].ToString();
                v_mid = reader2["merchant_id"].ToString();
            }
            reader2.Close();

            string m_url = Request.Url.ToString();
            m_url = m_url.Substring(0, m_url.LastIndexOf('/'));
            v_url = m_url + "/Receive.aspx";


            v_oid = orderId;
            // orderId cannot be null here because Page_Load checks it. An empty orderId gets a
            // generated id of the form yyyyMMdd + v_mid + HHmmss from the server clock, while
            // lbOrderId still shows the empty value.
            if (v_oid == null || v_oid.Equals(""))
            {
                DateTime orderTime = System.DateTime.Now; //获取订单时间
                string date = orderTime.ToString("yyyyMMdd", System.Globalization.DateTimeFormatInfo.InvariantInfo);//获取当前年月日，转成string
                string time = orderTime.ToString("HHmmss", System.Globalization.DateTimeFormatInfo.InvariantInfo); //获取当前时分秒，转成string
                v_oid = date + v_mid + time;
            }

            // The price text is used exactly as stored and hashed in that form, so "10" and
            // "10.00" give different hashes.
            v_amount = this.lbAmount.Text;
            v_moneytype = "CNY";



            //md5拼凑串,注意顺序不能变
            String plain =
                v_amount
                + v_moneytype
                + v_oid
                + v_mid
                + v_url
                + v_key;
            // The six values are joined with no separators: amount, currency, order id, merchant
            // id, URL, key. For example, "10.00" + "CNY" + "123" + mid + url + key.
            v_md5info = MD5Util.getMD5(plain);

            // remark1 and remark2 carry the product name and description but are not part of the
            // hashed string.
            remark1 = lbPname.Text.Trim();
            remark2 = lbProductDes.Text.Trim();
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
