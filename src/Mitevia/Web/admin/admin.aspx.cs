/*
 * Lists administrator accounts in GridView1 for holders of permission "9" and handles the per-row
 * delete and edit commands. DataBin reloads the full user table each time, so every command and
 * page change ends with a rebind.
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

namespace Mitevia.Web.admin
{
    public class admin : BasePage
    {
        protected GridView GridView1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (this.IsVisitCurrentPage("9") == false)
            {
                Response.Redirect("VisitError.aspx");
                Response.End();
            }
            if (!IsPostBack)
            {
                DataBin();

            }
        }

        private void DataBin()
        {
            DataSet ds = new Buss_User().ViewAllUser();
            this.GridView1.DataSource = ds.Tables[0];
            this.GridView1.DataBind();
        }

        ///<summary>
        ///说明：当GridView控件数据源为空的时候显示表格及列头
        ///参数：gridview 绑定数据源的控件
        ///参数：dt 数据集
        ///<summary>
        private void BindNoRecords(GridView gridView, DataTable dt)
        {
            // When the table is empty, one blank row is added so the grid still renders its
            // header. That row's cells are then replaced by a single cell spanning all columns
            // with the text 暂无数据. The added row stays in dt.
            if (dt.Rows.Count == 0)
            {
                dt.Rows.Add(dt.NewRow());
                gridView.DataSource = dt;
                gridView.DataBind();
                Int32 TotalColumns = gridView.Rows[0].Cells.Count;
                gridView.Rows[0].Cells.Clear();
                gridView.Rows[0].Cells.Add(new TableCell());
                gridView.Rows[0].Cells[0].ColumnSpan = TotalColumns;
                gridView.Rows[0].Cells[0].Text = "暂无数据";
                gridView.RowStyle.Height = Unit.Pixel(25);
                gridView.RowStyle.HorizontalAlign = HorizontalAlign.Center;

            }

        }


        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // CommandArgument carries the user id, and the message set by DeleteUser is shown in
            // an alert.
            if (e.CommandName == "deleteing")//删除
            {
                string returnmessage = string.Empty;
                string id = e.CommandArgument.ToString();
                new Buss_User().DeleteUser(ref returnmessage, id);
                ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>alert('" + returnmessage + "')</script>");

            }
            if (e.CommandName == "updateing")//修改
            {
                // Editing opens add_admin.aspx with the same id in the query.
                ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>location.href='add_admin.aspx?id=" + e.CommandArgument.ToString() + "'</script>");
            }
            // Rows.Count is read before rebinding. When the current page showed a single row and
            // is not the first page, the grid steps back one page, for example from index 2 to 1,
            // so a delete does not leave an empty page.
            if (GridView1.Rows.Count == 1)
            {
                if (GridView1.PageIndex != 0)
                {
                    GridView1.PageIndex = GridView1.PageIndex - 1;
                }
            }
            DataBin();
        }

        protected void GridView1_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // The grid is bound in code, so the new index needs an explicit rebind.
            GridView1.PageIndex = e.NewPageIndex;
            DataBin();

        }



    }
}
