/*
 * Admin page that shows the records for one feedback entry, identified by name and form type bid
 * from the query string, along with any uploaded file and payment details. Page_Load checks
 * permission "0", keeps name and bid in ViewState for later postbacks, marks the entry read and
 * fills the payment labels. DataBin binds the record list and fills the upload and payment panels,
 * and Button1_Click deletes the uploaded file using the URL that DataBin stored.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace mitevia.web.admin
{
    public partial class FeedBack_Record : Mitevia.Web.admin.BasePage
    {
        protected string db_type_Title;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsVisitCurrentPage("0"))
            {
                Response.Redirect("VisitError.aspx");
                Response.End();
            }

            if (!IsPostBack)
            {
                // bid is read only together with name, and both are used below, so the first
                // request must carry both.
                if (Request["name"] != null)
                {
                    ViewState["name"] = Request["name"].ToString();
                    ViewState["bid"] = Request["bid"].ToString();
                }
                System.Data.OleDb.OleDbDataReader dr = new Bussiness.Buss_FormType().GetOneFormType(Convert.ToInt32((ViewState["bid"].ToString())));
                if (dr.Read())
                {
                    this.db_type_Title = dr["name"].ToString();
                }
                dr.Close();
                DataBin();
                new Bussiness.Buss_Records().UpdateIsRead(ViewState["name"].ToString());
                Bussiness.Buss_Records db_rr = new Bussiness.Buss_Records();
                System.Data.OleDb.OleDbDataReader dr_order = db_rr.GetOneInfo(Request.QueryString["name"]);
                // Column 8 holds the payment style and column 9 its text; a missing row counts as
                // style 0.
                int paystyle = dr_order.Read() ? dr_order.GetInt32(8) : 0;
                if (paystyle == 1)
                {
                    lblzhuangtai.Text = "支付方式";
                    lblfangshi.Text = dr_order.GetString(9);
                }
                else
                {
                    // Any style other than 1 shows cash on delivery only when column 9 says so;
                    // when column 9 can't be read as a string, as for a database null or no row,
                    // the catch shows the entry as unpaid.
                    try
                    {
                        string jk = dr_order.GetString(9);
                        if (jk == "货到付款")
                        {
                            lblzhuangtai.Text = "支付方式";
                            lblfangshi.Text = "货到付款";
                        }
                        else
                        {
                            lblzhuangtai.Text = "支付状态";
                            lblfangshi.Text = "未支付";
                        }
                    }
                    catch
                    {
                        lblzhuangtai.Text = "支付状态";
                        lblfangshi.Text = "未支付";
                    }
                }
                dr_order.Close();
            }

        }
        private void DataBin()
        {
            DataSet ds = new Bussiness.Buss_Records().ViewAllRecords(ViewState["name"].ToString());
            DataList1.DataSource = ds.Tables[0];
            DataList1.DataBind();
            System.Data.OleDb.OleDbDataReader dr = null;
            dr = new Bussiness.Buss_Records().GetOneInfo(ViewState["name"].ToString());
            string Upload = "";
            string v_result = "";
            string amount = "";
            string nameC = "";
            string riqi = "";
            if (dr.Read())
            {
                Upload = dr["upload"].ToString();
                v_result = dr["v_result"].ToString();
                amount = dr["amount"].ToString();
                nameC = dr["name"].ToString();
                riqi = dr["riqi"].ToString();
            }
            dr.Close();
            if (Upload == null || Upload == "")
            {
            }
            else
            {
                // The link and ViewState["url"] point under ../Upload/; Button1_Click relies on
                // that URL, which is set only here.
                Panel2.Visible = true;
                HyperLink1.NavigateUrl = "../Upload/" + Upload;
                ViewState["url"] = "../Upload/" + Upload;
            }
            // The name, date and amount panel is shown only when v_result is "1".
            if (v_result == "1")
            {
                Panel1.Visible = true;
                lbName.Text = nameC;
                lbDate.Text = riqi;
                lbAmount.Text = amount;
            }
        }

        protected void lkbBack_Click(object sender, EventArgs e)
        {
            Response.Redirect("feedBack.aspx?bid=" + ViewState["bid"].ToString());
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            // Server.MapPath turns the stored relative URL back into a disk path; the record's
            // upload field is cleared even when the file is already gone.
            if (System.IO.File.Exists(HttpContext.Current.Server.MapPath(ViewState["url"].ToString())))
                System.IO.File.Delete(HttpContext.Current.Server.MapPath(ViewState["url"].ToString()));
            new Bussiness.Buss_Records().UpdateUpload(ViewState["name"].ToString());
            // Reloads this page with the same bid and name so the upload panel is rebuilt.
            Response.Write("<script>alert('删除成功。');location.href='FeedBack_Record.aspx?bid=" + Server.UrlEncode(ViewState["bid"].ToString()) + "&name=" + Server.UrlEncode(ViewState["name"].ToString()) + "'</script>");
        }
    }
}
