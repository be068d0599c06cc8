/*
 * Admin editor for one form field. The first load copies id, fid and name from the query string
 * into ViewState and fills the controls from the stored field. Saving sends the edited values
 * through Buss_Form.UpdateForm and returns to the parent form's field list.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Data.OleDb;
using Bussiness;

namespace mitevia.web.admin
{
    /// <summary>
    /// updateForm 修改一个表单字段
    /// </summary>
    public class updateForm : Mitevia.Web.admin.BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.TextBox txtLabel;
        protected System.Web.UI.WebControls.DropDownList ddlType;
        protected System.Web.UI.WebControls.DropDownList ddlRequired;
        protected System.Web.UI.WebControls.TextBox txtheight;
        protected System.Web.UI.WebControls.TextBox txtwidth;
        protected System.Web.UI.WebControls.TextBox txttmaxlength;
        protected System.Web.UI.WebControls.DropDownList ddlgaoji;
        protected System.Web.UI.WebControls.TextBox txtLabe2;
        protected System.Web.UI.WebControls.RadioButtonList ddlkq;
        protected System.Web.UI.WebControls.Button btnSub;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsVisitCurrentPage("4"))
            {
                Response.Redirect("VisitError.aspx");
                Response.End();
            }
            if (!IsPostBack)
            {
                ddlType.Attributes.Add("onchange", "typeChange()");
                // All three query values are required; a missing one throws on ToString. fid and
                // name are used only to build the return link after saving.
                ViewState["id"] = Request.Params["id"].ToString();
                ViewState["fid"] = Request.Params["fid"].ToString();
                ViewState["name"] = Request.Params["name"].ToString();
                FillForm();
            }
        }

        private void FillForm()
        {
            OleDbDataReader dr = new Buss_Form().GetOneForm(Convert.ToInt32(ViewState["id"]));
            if (dr.Read())
            {
                txtLabel.Text = dr["Label"].ToString();
                ddlType.SelectedValue = dr["Type"].ToString();
                // Required is stored as boolean text: "True" selects item "1", anything else
                // selects "0".
                ddlRequired.SelectedValue = dr["Required"].ToString() == "True" ? "1" : "0";
                txtheight.Text = dr["height"].ToString();
                txtwidth.Text = dr["width"].ToString();
                txttmaxlength.Text = dr["tmaxlength"].ToString();
                // Setting SelectedValue to a value not in the list throws, so stored Type, gaoji
                // and kq values must match the list items.
                ddlgaoji.SelectedValue = dr["gaoji"].ToString();
                txtLabe2.Text = dr["Labe2"].ToString();
                ddlkq.SelectedValue = dr["kq"].ToString();
                // The column name cannot be edited here. It is kept in ViewState and sent back
                // unchanged.
                ViewState["FieldName"] = dr["FieldName"].ToString();
            }
            dr.Close();
        }

        protected void btnSub_Click(object sender, EventArgs e)
        {
            string id = ViewState["id"].ToString();
            string label = txtLabel.Text.Trim();
            string type = ddlType.SelectedValue.Trim();
            string fieldName = ViewState["FieldName"].ToString();
            string IsRequired = ddlRequired.SelectedValue.Trim();
            string label2 = txtLabe2.Text.Trim();
            string gaoji = ddlgaoji.SelectedValue.Trim();
            // Date fields always get gaoji "4", whatever the dropdown says.
            if (type == "shortTime")
                gaoji = "4";
            string tmaxlength = txttmaxlength.Text.Trim();
            if (tmaxlength == "")
            {
                // An empty max length defaults to 20.
                tmaxlength = "20";
            }
            string result;
            // Only t, m and shortTime fields send size, gaoji, max length and kq. Other types
            // update only the label, type, required flag, column and second label.
            if (type == "t" || type == "m" || type == "shortTime")
                result = new Buss_Form().UpdateForm(id, label, type, IsRequired, fieldName, txtheight.Text.Trim(), txtwidth.Text.Trim(), label2, gaoji, tmaxlength, ddlkq.SelectedValue.Trim());
            else
                result = new Buss_Form().UpdateForm(id, label, type, IsRequired, fieldName, label2);
            // Shows the returned message, then goes back to form.aspx. The name is URL-encoded so
            // spaces or non-ASCII text survive the query string.
            ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>alert('" + result + "');location.href='form.aspx?id=" + ViewState["fid"].ToString() + "&name=" + HttpUtility.UrlEncode(ViewState["name"].ToString()) + "'</script>");
        }
    }
}
