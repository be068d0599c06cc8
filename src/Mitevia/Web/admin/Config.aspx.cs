/*
 * Edits the payment settings kept in the config table. It is open to administrators with
 * permission "7". On first load it makes sure config has rows, selects the cash-on-delivery option
 * from the first row, and binds every setting into the form. On submit it builds one UPDATE
 * statement per gateway row, plus fixed-name statements for three named rows. It passes the whole
 * list to Buss_Config.UpdateConfig, rebinds the form and shows the returned message.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Bussiness;
using Mitevia.Web.admin;
using System.Data.OleDb;
using System.Collections;

namespace mitevia.web.admin
{
    public class Config : BasePage
    {
        #region 声明
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.DataList DataList1;
        protected System.Web.UI.WebControls.Label txtzfbName;
        protected System.Web.UI.WebControls.TextBox txtzfbId;
        protected System.Web.UI.WebControls.DropDownList ddlzfbShow;
        protected System.Web.UI.WebControls.TextBox txtzfbKey;
        protected System.Web.UI.WebControls.TextBox txtzfbSel;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.TextBox txtUser;
        protected System.Web.UI.WebControls.DropDownList ddlpayShow;
        protected System.Web.UI.WebControls.CheckBoxList cb_currcode;
        protected System.Web.UI.WebControls.DropDownList ddlhuodao;
        protected System.Web.UI.WebControls.Button tbnSub;
        #endregion

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {

            if (!this.IsVisitCurrentPage("7"))
            {
                Response.Redirect("VisitError.aspx");
                Response.End();
            }
            if (!IsPostBack)
            {
                Buss_Config buss = new Buss_Config();
                DataSet ds = buss.getLook();

                // An empty config table is seeded with insertconfig, and the option defaults to
                // "0". Otherwise column index 6 of the first row must hold an integer string, or
                // int.Parse throws.
                if (ds.Tables[0].Rows.Count == 0)
                {
                    buss.insertconfig();
                    ddlhuodao.SelectedValue = "0";

                }
                else
                {
                    int look = int.Parse(ds.Tables[0].Rows[0][6].ToString());
                    ddlhuodao.SelectedValue = look.ToString();
                }
                // Binding happens only on the first request, so values the user edits survive
                // postbacks until they are saved.
                DataBin();
            }
        }

        #region 数据绑定
        /// <summary>
        /// Binds the generic gateway rows into DataList1, then fills the dedicated controls from
        /// two rows looked up by name. Each reader is closed before the next lookup.
        /// </summary>
        private void DataBin()
        {

            DataSet ds = new Buss_Config().GetConfigInfo();
            DataList1.DataSource = ds.Tables[0];
            DataList1.DataBind();


            OleDbDataReader dr = null;
            dr = new Buss_Config().GetOneConfig("支付宝");
            if (dr.Read())
            {
                txtzfbId.Text = dr["merchant_id"].ToString();
                txtzfbKey.TextMode = TextBoxMode.Password;
                // A TextBox in password mode does not render its Text. Writing the key into the
                // value attribute lets the stored key round-trip unchanged.
                txtzfbKey.Attributes.Add("value", dr["merchant_key"].ToString());
                txtzfbName.Text = dr["jk"].ToString();
                txtzfbSel.Text = dr["seller_email"].ToString();
                ddlzfbShow.SelectedValue = dr["look"].ToString();
            }
            dr.Close();

            dr = new Buss_Config().GetOneConfig("paypal");
            if (dr.Read())
            {
                Label1.Text = dr["jk"].ToString();
                txtUser.Text = dr["user"].ToString();



                string vendors = dr["vendor"].ToString();
                // Only exact "CNY" and "USD" entries tick items 0 and 1. cb_currcode must
                // therefore have at least two items in that order. Any other entry, including an
                // empty one, is ignored.
                string[] arry = vendors.Split(',');
                for (int i = 0; i < arry.Length; i++)
                {
                    if (arry[i].Equals("CNY"))
                    {
                        cb_currcode.Items[0].Selected = true;

                    }
                    if (arry[i].Equals("USD"))
                    {
                        cb_currcode.Items[1].Selected = true;
                    }

                }

                ddlpayShow.SelectedValue = dr["look"].ToString();
            }
            dr.Close();


        }
        #endregion

        /// <summary>
        /// Doubles single quotes so the text can sit inside a quoted SQL literal. For example,
        /// O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlText(string value)
        {
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Collects every UPDATE statement first and then sends them all in one UpdateConfig call.
        /// </summary>
        protected void tbnSub_Click(object sender, EventArgs e)
        {
            ArrayList ar = new ArrayList();
            foreach (DataListItem item in DataList1.Items)
            {
                string txtConfigId = ((TextBox)item.FindControl("txtConfigId")).Text.Trim();
                string txtId = ((TextBox)item.FindControl("txtId")).Text.Trim();
                string txtKey = ((TextBox)item.FindControl("txtKey")).Text.Trim();
                string ddlIsView = ((DropDownList)item.FindControl("ddlIsView")).SelectedValue;
                int configId;
                // When the hidden id does not parse, configId stays 0 and the statement targets
                // id=0.
                int.TryParse(txtConfigId, out configId);
                // The visibility value is inserted unquoted, so the dropdown values must be
                // numeric.
                string sql = "update config set merchant_id='" + SqlText(txtId) + "',merchant_key='" + SqlText(txtKey) + "' ,look=" + ddlIsView + " where id=" + configId;
                ar.Add(sql);
            }

            string zfbId = txtzfbId.Text.Trim();
            string zfbKey = txtzfbKey.Text.Trim();
            string zfbSel = txtzfbSel.Text.Trim();
            string zfbIsView = ddlzfbShow.SelectedValue.Trim();
            string zfbSql = "update config set merchant_id='" + SqlText(zfbId) + "',merchant_key='" + SqlText(zfbKey) + "',seller_email='" + SqlText(zfbSel) + "' ,look=" + zfbIsView + " where jk='支付宝'";
            ar.Add(zfbSql);

            // The selected value must parse as an integer, or the click throws before anything is
            // saved.
            string ddhdsql = "update config set look=" + int.Parse(this.ddlhuodao.SelectedItem.Value) + " where jk='货到付款'";
            ar.Add(ddhdsql);

            string paypay = txtUser.Text.Trim();
            string vendor = "";
            string vendor1 = "";
            for (int i = 0; i < cb_currcode.Items.Count; i++)
            {
                if (cb_currcode.Items[i].Selected)
                {
                    if (cb_currcode.Items[i].Value == "0")
                    {
                        vendor = "CNY";
                    }
                    if (cb_currcode.Items[i].Value == "1")
                    {
                        vendor1 = "USD";
                    }
                }
            }
            // The string always contains the comma. Both boxes ticked gives "CNY,USD", only USD
            // gives ",USD", and none gives ",". DataBin's split tolerates the empty parts.
            String str = vendor + "," + vendor1;
            string partner = "";
            string password = "";
            string payPayIsView = ddlpayShow.SelectedValue.Trim();
            // partner and password are always written as empty strings.
            string paypaysql = "update config set [user]='" + SqlText(paypay) + "', vendor='" + str + "',partner='" + partner + "',[password]='" + password + "',look=" + payPayIsView + " where jk='paypal'";
            ar.Add(paypaysql);

            string result = new Buss_Config().UpdateConfig(ar);
            // Rebinding reloads the stored values, including the re-masked keys.
            DataBin();
            ClientScript.RegisterClientScriptBlock(GetType(), "", "<script>alert('" + result + "')</script>");


        }
        protected void DataList1_ItemDataBound(object sender, DataListItemEventArgs e)
        {
            // Header and footer items are skipped because they carry none of these controls.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                string m_txtState = ((TextBox)e.Item.FindControl("TextBox11")).Text.Trim();
                DropDownList drop = (DropDownList)e.Item.FindControl("ddlIsView");

                // The stored state copied into TextBox11 selects the dropdown entry. Any value
                // other than "1" or "0" leaves the dropdown's default selection.
                if (m_txtState == "1")
                {
                    drop.SelectedValue = "1";
                }
                else if (m_txtState == "0")
                {
                    drop.SelectedValue = "0";
                }
                TextBox txtKey = (TextBox)e.Item.FindControl("txtKey");
                txtKey.Attributes.Add("value", txtKey.Text.Trim());
                txtKey.TextMode = TextBoxMode.Password;
            }
        }
    }
}
