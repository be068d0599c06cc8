/*
 * Manages the option list of one form field for administrators with permission "4". The field id,
 * parent form id, type name and field name arrive on the query string and are kept in ViewState,
 * so they survive postbacks. Adding or deleting an option goes through Buss_Form, shows the
 * returned message and rebinds GridView1 from the stored field id. The back link rebuilds the
 * parent form URL from the same ViewState values.
 */
using System;
using System.Data;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Mitevia.Web.admin;

namespace mitevia.web.admin
{
    public class Add_FormList : BasePage
    {
        #region 声明
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.TextBox txtLabel;
        protected System.Web.UI.WebControls.TextBox txtValue;
        protected System.Web.UI.WebControls.Button btnSub;
        protected System.Web.UI.WebControls.LinkButton LinkButton1;
        protected System.Web.UI.WebControls.GridView GridView1;
        #endregion

        /// <summary>
        /// Holds the message returned by the last AddFormList call.
        /// </summary>
        private string outStr = null;
        #region 创建表单
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsVisitCurrentPage("4"))
            {
                Response.Redirect("VisitError.aspx");
                Response.End();
            }
            if (!IsPostBack)
            {

                // Only the presence of fid is checked. id, typeName and FieldName are then read
                // without checks, so they must arrive together with it.
                if (Request["fid"] != null)
                {
                    this.ViewState["id"] = Request["id"].ToString();
                    this.ViewState["fid"] = Request["fid"].ToString();
                    this.ViewState["typeName"] = Request["typeName"].ToString();
                    this.ViewState["FieldName"] = Request["FieldName"].ToString();

                }

                this.DataBin();
            }
        }

        #endregion

        #region 绑定
        private void DataBin()
        {
            // This needs ViewState "id". Opening the page without fid leaves it null, and this
            // line throws.
            string fieldId = this.ViewState["id"].ToString();
            DataSet ds = new Bussiness.Buss_Form().ViewAllFormList(fieldId);
            GridView1.DataSource = ds.Tables[0];
            GridView1.DataBind();
        }
        #endregion

        #region 保存
        protected void btnSub_Click(object sender, EventArgs e)
        {
            string m_label = this.txtLabel.Text.Trim();
            string m_value = this.txtValue.Text.Trim();
            // An empty label is reported first. The value is checked only when a label is present.
            if (m_label == "")
            {
                ClientScript.RegisterClientScriptBlock(GetType(), "", "<script>alert('请输入文本。')</script>");
            }
            else if (m_value == "")
            {
                ClientScript.RegisterClientScriptBlock(GetType(), "", "<script>alert('请输入值')</script>");
            }
            else
            {
                this.outStr = new Bussiness.Buss_Form().AddFormList(this.ViewState["id"].ToString(), m_value, m_label);
                // The boxes are cleared only when the message matches this exact success text. Any
                // other reply keeps the input for correction.
                if (this.outStr == "添加成功.")
                {
                    this.txtLabel.Text = "";
                    this.txtValue.Text = "";

                }
                ClientScript.RegisterClientScriptBlock(GetType(), "", "<script>alert('" + this.outStr + "')</script>");
                this.DataBin();
            }
        }
        #endregion

        #region 返回连接
        protected void LinkButton1_Click(object sender, EventArgs e)
        {
            // The URL reuses the form id and type name saved on first load. The field name is not
            // passed back.
            Response.Redirect("form.aspx?id=" + this.ViewState["fid"].ToString() + "&name=" + this.ViewState["typeName"].ToString() + "");
        }
        #endregion

        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {

            if (e.CommandName == "del")
            {
                string outstr = string.Empty;

                // CommandArgument carries the id of the option row to delete.
                string formid = e.CommandArgument.ToString();
                outstr = new Bussiness.Buss_Form().DeleteFormList(formid);
                ClientScript.RegisterClientScriptBlock(GetType(), "", "<script>alert('" + outstr + "')</script>");
                DataBin();
            }
        }

        
    }
}
