/*
 * Lists, pages, deletes and selects templates for administrators with permission "8". GridView1 is
 * filled from Buss_Template.ViewAllTemplate, and every command or page change rebinds it from the
 * database. Row binding shows a marker image on the row whose sel column is "1". The row commands
 * "del" and "select" carry the template key in CommandArgument.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Mitevia.Web.admin;
using System.Data.OleDb;

namespace mitevia.web.admin
{
    public class Template : BasePage
    {
        #region 声明
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.GridView GridView1;
        #endregion

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {

            // Users without permission "8" are redirected to the error page before any data loads.
            if (!this.IsVisitCurrentPage("8"))
            {
                Response.Redirect("VisitError.aspx");
                Response.End();
            }
            if (!IsPostBack)
            {
                DataBin();
            }
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        private void DataBin()
        {
            DataSet ds = new Bussiness.Buss_Template().ViewAllTemplate();
            GridView1.DataSource = ds.Tables[0];
            GridView1.DataBind();
        }

        /// <summary>
        /// For an empty table, it adds one blank row, binds it and merges that row's cells into a
        /// single cell that spans the grid and shows a no-data text. The call changes the caller's
        /// DataTable by adding the row.
        /// </summary>
        private void BindNoRecords(GridView gridView, DataTable dt)
        {
            if (dt.Rows.Count == 0)
            {
                dt.Rows.Add(dt.NewRow());
                gridView.DataSource = dt;
                gridView.DataBind();
                int totalCols = gridView.Rows[0].Cells.Count;
                gridView.Rows[0].Cells.Clear();
                gridView.Rows[0].Cells.Add(new TableCell());
                gridView.Rows[0].Cells[0].ColumnSpan = totalCols;
                gridView.Rows[0].Cells[0].Text = "暂无数据";
                gridView.RowStyle.Height = 25;
                gridView.RowStyle.HorizontalAlign = HorizontalAlign.Center;
            }
        }
        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "del")
            {
                string outstr = string.Empty;
                // The message DeleteTemplate writes into outstr is not shown to the user.
                new Bussiness.Buss_Template().DeleteTemplate(ref outstr, e.CommandArgument.ToString());
            }
            else if (e.CommandName == "select")
            {
                new Bussiness.Buss_Template().UpdateTemplate(e.CommandArgument.ToString());
            }

            // When the current page shows a single row, the grid moves back one page before
            // rebinding, so a deletion does not leave an empty page. For example, index 2 becomes
            // 1. Index 0 stays as it is. The same step also runs after "select".
            if (GridView1.Rows.Count == 1)
            {
                if (GridView1.PageIndex != 0)
                {
                    GridView1.PageIndex = GridView1.PageIndex - 1;
                }
            }
            DataBin();
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // 具体栏位操作
                DataRowView drv = (DataRowView)e.Row.DataItem;
                // Only a row whose sel value is "1" makes its image1 control visible.
                if (drv["sel"].ToString() == "1")
                {
                    
                    System.Web.UI.WebControls.Image myimage = (System.Web.UI.WebControls.Image)e.Row.FindControl("image1");
                    myimage.Visible = true;
                }
            }
       }
        
        protected void GridView1_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // The grid is rebound after the index changes, because its data is not cached.
            GridView1.PageIndex = e.NewPageIndex;
            DataBin();
        }
    }

}
