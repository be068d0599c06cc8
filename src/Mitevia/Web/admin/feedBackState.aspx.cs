/*
 * Shows the records submitted for one feedback entry and lets permitted users edit its goodState
 * text. Permission "0" is needed to view the page and permission "3" to edit it. name and bid come
 * from the query string on first load and are kept in ViewState for the save postback. Saving
 * returns to the feedback list only when the update reports success.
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

namespace mitevia.web.admin
{
    public class FeedBackState : BasePage
    {
        #region 声明
        protected string db_type_Title;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.DataList DataList1;
        protected System.Web.UI.WebControls.TextBox TB_goodState;
        protected System.Web.UI.WebControls.Button Bt_Save;
        #endregion
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsVisitCurrentPage("0"))
            {
                Response.Redirect("VisitError.aspx");
                Response.End();
            }
            // Without permission "3" the page still loads, but the state box is disabled.
            if (!this.IsVisitCurrentPage("3"))
            {
                TB_goodState.Enabled = false;
            }
            if (!IsPostBack)
            {

                // bid is read only when name is present. If either is absent, the integer
                // conversion below fails.
                if (Request.Params["name"] != null)
                {
                    this.ViewState["name"] = Request.Params["name"].ToString();
                    this.ViewState["bid"] = Request.Params["bid"].ToString();
                }
                //表单类型
                OleDbDataReader dr = new Buss_FormType().GetOneFormType(Convert.ToInt32(this.ViewState["bid"].ToString()));
                // db_type_Title is set only on the first request. It is not kept in ViewState, so
                // it is null on postbacks.
                if (dr.Read())
                {
                    db_type_Title = dr["name"].ToString();
                }
                dr.Close();
                Bind();
            }
        }
        #region 绑定信息
        /// <summary>
        /// Binds every record for the stored name, then loads that entry's current goodState into
        /// the text box.
        /// </summary>
        private void Bind()
        {
            DataSet ds = new Buss_Records().ViewAllRecords(this.ViewState["name"].ToString());
            DataList1.DataSource = ds.Tables[0];
            DataList1.DataBind();

            OleDbDataReader dr = null;
            dr = new Buss_Records().GetOneInfo(this.ViewState["name"].ToString());
            if (dr.Read())
            {
                TB_goodState.Text = dr["goodState"].ToString();
            }
            dr.Close();
        }

        #endregion

        #region 保存
        protected void Bt_Save_Click(object sender, EventArgs e)
        {
            string m_goodstate = this.TB_goodState.Text.Trim();
            // When the update returns false, no redirect happens and no message is shown.
            if (new Buss_Records().UpdateInfoByGoodState(this.ViewState["name"].ToString(), m_goodstate))
            {

                Response.Redirect("feedBack.aspx?bid=" + this.ViewState["bid"].ToString());
            }
        }
        #endregion

    }
}
