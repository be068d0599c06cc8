/*
 * Admin page for building one form type's fields; the type's id and display name arrive in the
 * query string and are kept in ViewState across postbacks. btnSub_Click adds a field through
 * Buss_Form, with sizes for text, multi-line and date fields and without them for radio, check and
 * list fields, which are then sent on to add_formList.aspx to enter their options. DataBin lists
 * the fields in GridView1, and GridView1_RowDataBound renders a preview control for each row.
 * Button1_Click saves a new sort order, and GridView1_RowCommand deletes a field or opens it for
 * editing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.OleDb;
using Bussiness;

namespace mitevia.web.admin
{
    public partial class Form : Mitevia.Web.admin.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            // The user's permission list must contain page ID "4".
            if (!IsVisitCurrentPage("4"))
            {
                Response.Redirect("VisitError.aspx");
                Response.End();
            }

            // Hidden on every request, so the server never renders the field-name box.
            txtFieldName.Visible = false;


            if (!IsPostBack)
            {
                // Set only on the first load; control attributes are kept in view state, so
                // postbacks keep the handler.
                ddlType.Attributes.Add("onchange", "typeChange()");
                if (Request["id"] != null)
                {
                    ViewState["id"] = Request.Params["id"].ToString();
                    ViewState["name"] = Convert.ToString(Request.Params["name"]);
                    // Encoded because the name comes from the query string and is written out as
                    // label text.
                    Label1.Text = Server.HtmlEncode(ViewState["name"].ToString());
                    DataBin();
                }
            }
        }

        private void DataBin()
        {
            DataSet ds = new Buss_Form().ViewAllForm(ViewState["id"].ToString());
            GridView1.DataSource = ds.Tables[0];
            GridView1.DataBind();
            
        }

       

        private void BindNoRecords(GridView gridView, DataTable dt)
        {
            if (dt.Rows.Count == 0)
            {
               
                dt.Rows.Add(dt.NewRow());
                gridView.DataSource = dt;
                gridView.DataBind();
                int count = gridView.Rows[0].Cells.Count;
                gridView.Rows[0].Cells.Clear();
                gridView.Rows[0].Cells.Add(new TableCell());
                gridView.Rows[0].Cells[0].ColumnSpan = count;
                gridView.Rows[0].Cells[0].Text = "暂无数据";
                gridView.RowStyle.Height = 25;
                gridView.RowStyle.HorizontalAlign = HorizontalAlign.Center;
            }
        }

        protected void btnSub_Click(object sender, EventArgs e)
        {
            string label = txtLabel.Text.Trim();
            string type = ddlType.SelectedValue.Trim();
            string fieldName = txtFieldName.Text.Trim();
            string label2 = txtLabe2.Text.Trim();
            

            string result;
            
            string height = txtheight.Text.Trim();
            string width = txtwidth.Text.Trim();
            string gaoji = ddlgaoji.SelectedValue.Trim();
            // Date fields always get gaoji "4", whatever was picked.
            if (type == "shortTime")
                gaoji = "4";
            string tmaxlength = txttmaxlength.Text.Trim();
            // An empty max length defaults to "20".
            if (tmaxlength == "")
            {
                tmaxlength = "20";
            }
            string kq = ddlkq.SelectedValue.Trim();
            string bid = ViewState["id"].ToString();
            string IsRequired = ddlRequired.SelectedValue.Trim();
            
            if (type == "t" || type == "m"||type=="shortTime")
            {
                result = new Buss_Form().AddForm(label, type, IsRequired, fieldName, height, width, label2, gaoji, tmaxlength, kq, bid);
                
                // Success is detected by an exact match on the business layer's success message;
                // either way the page alerts the result and reloads with the same id and name.
                if (result == "添加成功.")
                {
                    ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>alert('" + result + "');location.href='form.aspx?id=" + Server.UrlEncode(ViewState["id"].ToString()) + "&name=" + Server.UrlEncode(ViewState["name"].ToString()) + "'</script>");
                }
                else
                {
                    ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>alert('" + result + "');location.href='form.aspx?id=" + Server.UrlEncode(ViewState["id"].ToString()) + "&name=" + Server.UrlEncode(ViewState["name"].ToString()) + "'</script>");
                }
            }
            else if (type == "r" || type == "c" || type == "l")
            {
                // Radio, check and list fields are stored without height, width, gaoji, max length
                // or kq.
                result = new Buss_Form().AddForm(label, type, IsRequired, fieldName, label2, bid);
                if (result == "添加成功.")
                {
                    // The new field's id is looked up by its label within this form type, and the
                    // browser is then sent to enter its options.
                    int ExtendID = new Buss_Form().GetNewInfoMaxID(label,bid);
                    Response.Write("<script>location.href='add_formList.aspx?id=" + ExtendID + "&fid=" + Server.UrlEncode(ViewState["id"].ToString()) + "&FieldName=" + Server.UrlEncode(fieldName) + "&typeName=" + Server.UrlEncode(ViewState["name"].ToString()) + "'</script>");
                }
                else
                {
                    ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>alert('" + result + "')</script>");
                }
            }
            // Runs after any branch, including a type outside the six handled ones that adds
            // nothing, so the grid shows the current fields.
            DataBin();
         
        }

        protected void GridView1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// For each data row, puts a preview of the field in the grid's third cell, choosing the
        /// control by the row's type column.
        /// </summary>
        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView rowView = (DataRowView)e.Row.DataItem;
                // Options are fetched for every row, but only the r, c and l controls bind to
                // them, using their label and value columns.
                DataSet ds = new Buss_Form().ViewAllFormList(rowView["id"].ToString());//第一个传过来的参数，应该是id参数
                string strType = rowView["type"].ToString();//获取这一行的type源值
                string width = rowView["width"].ToString();
                string height = rowView["height"].ToString();
                string tmaxlength = rowView["tmaxlength"].ToString();

                //如果包含下面类型，则在第二个单元格控件里插入相应控件
                Table tableListDropdowns = new Table();
                TableRow tableRowDropdowns = new TableRow();
                TableCell tableCellDropdowns = new TableCell();
                if (strType == "t")
                {
                    TextBox txt = new TextBox();

                    // width and tmaxlength must be numeric for t, m and shortTime rows, since
                    // Convert.ToInt32 throws on an empty or non-numeric string; r, c and l rows
                    // are stored without them and never reach these conversions.
                    txt.Columns = Convert.ToInt32(width);

                    txt.MaxLength = Convert.ToInt32(tmaxlength);

                    tableCellDropdowns.Controls.Add(txt);
                }
                else if (strType == "r")
                {
                    RadioButtonList radiolist = new RadioButtonList();
                    radiolist.DataTextField = "label";
                    radiolist.DataValueField = "value";
                    radiolist.DataSource = ds.Tables[0];
                    radiolist.DataBind();
                    tableCellDropdowns.Controls.Add(radiolist);
                }
                else if (strType == "c")
                {
                    CheckBoxList checkboxlist = new CheckBoxList();
                    checkboxlist.DataTextField = "label";
                    checkboxlist.DataValueField = "value";
                    checkboxlist.DataSource = ds.Tables[0];
                    checkboxlist.DataBind();
                    tableCellDropdowns.Controls.Add(checkboxlist);
                }
                else if (strType == "l")
                {
                    DropDownList ddlist = new DropDownList();
                    ddlist.DataTextField = "label";
                    ddlist.DataValueField = "value";
                    ddlist.DataSource = ds.Tables[0];
                    ddlist.DataBind();
                    tableCellDropdowns.Controls.Add(ddlist);
                }
                else if (strType == "m")
                {
                    TextBox txtList = new TextBox();
                    txtList.TextMode = TextBoxMode.MultiLine;
                    txtList.Rows = Convert.ToInt32(height);
                    txtList.Columns = Convert.ToInt32(width);

                    txtList.MaxLength = Convert.ToInt32(tmaxlength);

                    tableCellDropdowns.Controls.Add(txtList);
                }
                else if (strType == "shortTime")
                {

                    TextBox txt_Ad_Time = new TextBox();
                    // Prefilled with today's date as yyyy-MM-dd; the Wdate class and the
                    // WdatePicker() click handler are client-side hooks.
                    txt_Ad_Time.Text = DateTime.Now.ToString("yyyy-MM-dd");
                    txt_Ad_Time.Columns = Convert.ToInt32(width);
                    txt_Ad_Time.MaxLength = Convert.ToInt32(tmaxlength);
                    txt_Ad_Time.CssClass = "Wdate";
                    txt_Ad_Time.Attributes.Add("onclick", "WdatePicker()");
                    txt_Ad_Time.Style.Add("cursor", "hand");
                    tableCellDropdowns.Controls.Add(txt_Ad_Time);
                }

                tableRowDropdowns.Cells.Add(tableCellDropdowns);
                tableListDropdowns.Rows.Add(tableRowDropdowns);

                e.Row.Cells[2].Controls.Add(tableListDropdowns);
            }
        }

        /// <summary>
        /// Pairs the comma-separated posted fields px_value and id_value by position, so px "3,1"
        /// with id "10,11" calls SetOrder("10","3") and then SetOrder("11","1"); both fields must
        /// be posted, and the id list must have at least as many entries as the order list.
        /// </summary>
        protected void Button1_Click(object sender, EventArgs e)
        {
            string px_value = Request.Form["px_value"].ToString();
            string id_value = Request.Form["id_value"].ToString();
            string[] px_arry = px_value.Split(',');
            string[] id_arry = id_value.Split(',');
            for (int i = 0; i < px_arry.Length; i++)
            {
                new Buss_Form().SetOrder(id_arry[i], px_arry[i]);
            }
            DataBin();
        }

        /// <summary>
        /// "del" deletes the field whose id is the command argument and alerts the result; "upd"
        /// leaves for updateForm.aspx with the field id, the form type id and the name.
        /// </summary>
        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "del")
            {

                string strResult = string.Empty;
                string id = e.CommandArgument.ToString();
                strResult = new Buss_Form().DeleteForm(id);
                ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>alert('" + strResult + "')</script>");
            }
            else if (e.CommandName == "upd")
            {
                Response.Redirect("updateForm.aspx?id=" + e.CommandArgument.ToString() + "&fid="+ViewState["id"].ToString()+"&name="+ViewState["name"].ToString());
            }
            // Reached after "del", since Response.Redirect ends the request in the "upd" case.
            DataBin();
        }
    }
}
