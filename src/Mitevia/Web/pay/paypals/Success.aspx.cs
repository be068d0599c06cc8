/*
 * Shows a payment success page that echoes the orderId request parameter, HTML-encoded, on first
 * load.
 */
using System;
using System.Web.UI;
using System.Data.OleDb;
using Bussiness;
namespace mitevia.web.pay.paypals
{
    public class Success : System.Web.UI.Page
    {
        #region Private Variable

        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label OrderId;
        protected System.Web.UI.WebControls.Label Label3;

        #endregion

        #region Event Handling
        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                // An absent or empty orderId leaves the label unchanged.
                if (!string.IsNullOrEmpty(Request.Params["orderId"]))
                {
                    OrderId.Text = Server.HtmlEncode(Request.Params["orderId"].ToString());
                }
            }
        }
        #endregion

        #region Web 窗体设计器生成的代码
        /// <summary>
        /// Page_Load is private, so InitializeComponent hooks it to Load by hand before the base
        /// initialization runs.
        /// </summary>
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
