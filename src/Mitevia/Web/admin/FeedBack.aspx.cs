/*
 * Lists the submitted records of one form, chosen by bid, in a paged grid, and lets an admin
 * switch the shown column, filter by keyword or date range, reveal submitter IPs and delete
 * records. Page_Load copies bid and recName from the request into ViewState and calls DataBin,
 * which builds the column links and binds GridView1 through one of three queries.
 * GridView1_RowDataBound then fills each row from Buss_Records and Buss_IpRecords. Search and date
 * filters travel in the query string: Bt_Search_Click and Button1_Click redirect, and DataBin
 * reads KeyName, KeyNameType, btime and etime back out of the request. Paging, deletion and IP
 * commands are postbacks that either rebind through DataBin or change row visibility.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Collections;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Bussiness;

namespace mitevia.web.admin
{
    /// <summary>
    /// FeedBack 的摘要说明。        
    /// </summary>
    public class FeedBack : Mitevia.Web.admin.BasePage
    {
        protected HtmlForm Form1;
        protected HyperLink HyperLink1;
        protected Label lbForm;
        protected GridView GridView1;
        protected Wuqi.Webdiyer.AspNetPager AspInfoList;
        protected Button btnDelete;
        protected DropDownList DDL_FormList;
        protected TextBox TB_KeyWord;
        protected Button Bt_Search;
        protected RadioButton rbtnSelect;
        protected TextBox txtBegin;
        protected TextBox txtEnd;
        protected RadioButton rbtnTime;
        protected DropDownList ddlTime;
        protected Button Button1;

        /// <summary>
        /// Kept in ViewState so the show/hide state of the IP column survives postbacks; a missing
        /// entry reads as false.
        /// </summary>
        private bool ipShown { get { return ViewState["ipShown"] != null && (bool)ViewState["ipShown"]; } set { ViewState["ipShown"] = value; } }
        /// <summary>
        /// Running counter for GetCount; as a plain field it starts at zero on every request.
        /// </summary>
        private int count;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Viewing the page needs the BasePage check for "0"; the check for "2" below only
            // controls whether deletion is offered.
            if (!IsVisitCurrentPage("0"))
            {
                Response.Redirect("VisitError.aspx");
                Response.End();
            }
            if (!IsVisitCurrentPage("2"))
            {
                btnDelete.Enabled = false;
            }
            if (!IsPostBack)
            {
                // A value that fails TryParse leaves DateTime.MinValue, which is then what the box
                // shows.
                if (Request.QueryString["btime"] != null && Request.QueryString["etime"] != null)
                {
                    DateTime beginTime, endTime;
                    DateTime.TryParse(Request.QueryString["btime"], out beginTime);
                    DateTime.TryParse(Request.QueryString["etime"], out endTime);
                    txtBegin.Text = beginTime.ToString("yyyy-MM-dd");
                    txtEnd.Text = endTime.ToString("yyyy-MM-dd");
                }
                else
                {
                    // Without a range in the URL, both boxes default to today.
                    txtBegin.Text = DateTime.Now.ToString("yyyy-MM-dd");
                    txtEnd.Text = DateTime.Now.ToString("yyyy-MM-dd");
                }
                if (Request.Params["bid"] != null)
                {
                    // bid must be present: DataBin and the list below call
                    // ViewState["bid"].ToString(), which throws when it was never stored.
                    ViewState["bid"] = Request.Params["bid"].ToString();
                }
                if (Request["recName"] != null)
                {
                    ViewState["recName"] = Request.Params["recName"].ToString();
                }

                // Binding happens before the dropdown is filled; DataBin does not read
                // DDL_FormList.
                DataBin();
                // Returning false from confirm cancels the delete postback.
                btnDelete.Attributes.Add("onclick", "return confirm('是否确认删除所选?')");


                DataSet set = new Buss_Form().ViewAllForm(ViewState["bid"].ToString());
                DDL_FormList.Items.Clear();
                // Bt_Search_Click tests this fixed first value to choose the order-number search
                // instead of a redirect with KeyName.
                DDL_FormList.Items.Add(new ListItem("订单号", "订单号"));
                foreach (DataRow row in set.Tables[0].Rows)
                {
                    ListItem item = new ListItem();
                    item.Value = row["label"].ToString();
                    item.Text = row["label"].ToString();
                    DDL_FormList.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Builds one link per form label into lbForm and sets the header of grid column 1. It then
        /// picks a data source: keyword search when KeyName and KeyNameType are both in the
        /// request, otherwise a date-bounded page when btime and etime are present, otherwise the
        /// newest-first page of all cc=1 rows for the bid.
        /// </summary>
        private void DataBin()
        {
            string str = "";
            DataSet set = new Buss_Form().ViewAllForm(ViewState["bid"].ToString());
            foreach (DataRow row in set.Tables[0].Rows)
            {
                // str is empty only on the first pass, so the first label becomes the default
                // header of column 1.
                if (str == "")
                {
                    GridView1.Columns[1].HeaderText = row["label"].ToString();
                }
                // During a keyword search the links repeat KeyName and KeyNameType, so switching
                // columns keeps the search.
                if (Request.Params["KeyName"] != null && Request.Params["KeyNameType"] != null)
                {
                    // Each value is URL-encoded, the whole URL is attribute-encoded for the
                    // single-quoted href, and the label text is HTML-encoded.
                    str = str + "<a href='" + HttpUtility.HtmlAttributeEncode("feedback.aspx?bid=" + Server.UrlEncode(ViewState["bid"].ToString()) + "&recName=" + Server.UrlEncode(row["label"].ToString()) + "&page=" + Server.UrlEncode(Request.QueryString["page"]) + "&KeyName=" + Server.UrlEncode(Request.Params["KeyName"].ToString()) + "&KeyNameType=" + Server.UrlEncode(Request.Params["KeyNameType"].ToString())) + "'>" + Server.HtmlEncode(row["label"].ToString()) + "</a>&nbsp;&nbsp;&nbsp;";
                }
                else
                {
                    str = str + "<a href='" + HttpUtility.HtmlAttributeEncode("feedback.aspx?bid=" + Server.UrlEncode(ViewState["bid"].ToString()) + "&recName=" + Server.UrlEncode(row["label"].ToString()) + "&page=" + Server.UrlEncode(Request.QueryString["page"])) + "'>" + Server.HtmlEncode(row["label"].ToString()) + "</a>&nbsp;&nbsp;&nbsp;";
                }
            }
            // recName=00 selects the order number itself as the shown column: below it maps to the
            // order-number header, and RowDataBound writes the row name instead of a looked-up
            // record.
            HyperLink1.NavigateUrl = "feedback.aspx?bid=" + Server.UrlEncode(ViewState["bid"].ToString()) + "&recName=00&page=" + Server.UrlEncode(Request.QueryString["page"]);
            lbForm.Text = str;
            // A recName from the request overrides the default header set in the loop above.
            if (ViewState["recName"] != null)
            {
                string strLabel = ViewState["recName"].ToString();
                if (strLabel == "00")
                {
                    strLabel = "订单号";
                }
                GridView1.Columns[1].HeaderText = strLabel;
            }

            // Search results are bound whole and the pager is hidden, so RecordCount here does not
            // drive paging.
            if (Request.Params["KeyName"] != null && Request.Params["KeyNameType"] != null)
            {
                DataSet searchResults = new Buss_Records().GetSearchResults(Request.Params["KeyName"].ToString(), Request.Params["KeyNameType"].ToString());
                AspInfoList.RecordCount = searchResults.Tables[0].Rows.Count;
                GridView1.DataSource = searchResults.Tables[0];
                GridView1.DataBind();
                AspInfoList.Visible = false;
            }
            else
            {
                if (Request.QueryString["btime"] != null && Request.QueryString["etime"] != null)
                {

                    DateTime beginTime, endTime;
                    DateTime.TryParse(Request.QueryString["btime"], out beginTime);
                    DateTime.TryParse(Request.QueryString["etime"], out endTime);
                    // Invariant culture keeps the yyyy-MM-dd HH:mm:ss text independent of the
                    // server culture before it goes into the SQL text.
                    string btimes = beginTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    string etimes = endTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

                    // Convert.ToInt32 throws on a non-numeric bid, so only an integer reaches the
                    // where clause; ranges are listed oldest first.
                    DataTable dt = new Buss_FormType().DataTablePageSplit("*", "[info]", "cc=1 and  bid=" + Convert.ToInt32(ViewState["bid"].ToString()) + " and (riqi >= '" + btimes + "' and riqi <= '" + etimes + "')", "riqi asc", AspInfoList.CurrentPageIndex.ToString(), AspInfoList.PageSize.ToString(), "");

                    // RecordCount lets the pager work out the page count for the same cc, bid and
                    // date conditions.
                    AspInfoList.RecordCount = Buss_FormType.getCount("select count(*) from info where cc=1 and  bid=" + Convert.ToInt32(ViewState["bid"].ToString()) + " and (riqi >=#" + btimes + "# and riqi <=#" + etimes + "#)");

                    GridView1.DataSource = dt;
                    GridView1.DataBind();

                }
                else
                {
                    // Without a range the list is newest first, and the count uses the
                    // table-and-condition overload of getCount.
                    DataTable dt = new Buss_FormType().DataTablePageSplit("*", "[info]", "cc=1 and bid=" + Convert.ToInt32(ViewState["bid"].ToString()), "riqi desc", AspInfoList.CurrentPageIndex.ToString(), AspInfoList.PageSize.ToString(), "");
                    AspInfoList.RecordCount = Buss_FormType.getCount("info", "cc=1 and bid=" + Convert.ToInt32(ViewState["bid"].ToString()));
                    GridView1.DataSource = dt;
                    GridView1.DataBind();
                }
            }

        }

        /// <summary>
        /// Makes an empty table render: one blank row is added to dt so the grid produces a row,
        /// and that row's cells are then replaced by a single cell spanning all columns with a
        /// placeholder text; dt keeps the added row.
        /// </summary>
        private void BindNoRecords(GridView gridView, DataTable dt)
        {
            if (dt.Rows.Count == 0)
            {
                dt.Rows.Add(dt.NewRow());
                gridView.DataSource = dt;
                gridView.DataBind();
                // The cell count is read before clearing, e.g. 6 bound columns give a span of 6.
                int columnCount = gridView.Rows[0].Cells.Count;
                gridView.Rows[0].Cells.Clear();
                gridView.Rows[0].Cells.Add(new TableCell());
                gridView.Rows[0].Cells[0].ColumnSpan = columnCount;
                gridView.Rows[0].Cells[0].Text = "暂无数据";
                gridView.RowStyle.Height = 25;
                gridView.RowStyle.HorizontalAlign = HorizontalAlign.Center;
            }

        }

        /// <summary>
        /// Returns 1, 2, 3 on successive calls within one request, since count is not persisted.
        /// </summary>
        protected int GetCount()
        {
            return count = count + 1;
        }

        protected void AspInfoList_PageChanged(object src, Wuqi.Webdiyer.PageChangedEventArgs e)
        {
            // The new index must be set before DataBin, which reads CurrentPageIndex to fetch the
            // page.
            AspInfoList.CurrentPageIndex = e.NewPageIndex;
            DataBin();
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows carry no data item, so only data rows are filled.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView drv = (DataRowView)e.Row.DataItem;
                string record = "";
                string name = drv["name"].ToString();
                OleDbDataReader reader = null;
                // Without recName the one-argument lookup is used; otherwise the record for that
                // label is fetched.
                if (ViewState["recName"] == null)
                    reader = new Buss_Records().GetOneRecord(name);
                else
                    reader = new Buss_Records().GetOneRecord(name, ViewState["recName"].ToString());
                // Only the first reader row is used; no row leaves record empty.
                if (reader.Read())
                {
                    record = reader["record"].ToString();
                }
                // Each row's reader is closed before the next row's lookup opens another.
                reader.Close();
                // For the 00 selection the cell shows the row name; otherwise it shows the record
                // text, HTML-encoded.
                if (ViewState["recName"] != null && ViewState["recName"].ToString() == "00")
                {
                    e.Row.Cells[1].Text = name;
                }
                else
                {
                    e.Row.Cells[1].Text = Server.HtmlEncode(record);
                }

                #region IP
                // The IP is loaded for every row but stays hidden until an IP command in
                // GridView1_RowCommand reveals it.
                Label lb = (Label)e.Row.FindControl("lb_ip");
                lb.Text = new Buss_IpRecords().Get_IP(drv["ID"].ToString());
                lb.Visible = false;
                #endregion

                HyperLink hlkView = (HyperLink)e.Row.FindControl("hlkView");
                hlkView.NavigateUrl = "FeedBack_Record.aspx?name=" + Server.UrlEncode(name) + "&bid=" + Server.UrlEncode(ViewState["bid"].ToString());
                e.Row.ToolTip = "订单号：" + name;
            }
        }



        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // i_value is a posted comma-separated list of record names; with none selected, only
            // an alert is shown.
            if (Request.Form["i_value"] == null || Request.Form["i_value"] == string.Empty)
            {
                this.ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>alert('未选删除项！')</script>");
            }
            else
            {
                ArrayList list = new ArrayList();
                string names = Request.Form["i_value"].ToString();
                foreach (string name in names.Split(new char[] { ',' }))
                {
                    list.Add(name);
                }
                string msg = new Buss_Records().DeleteInfo(list);
                // The alert is written straight into the response, ahead of the page markup.
                Response.Write("<script>alert('" + msg + "')</script>");
                // Rows still holds the page shown before deletion. When it had one row, that page
                // would be empty afterwards, so the pager steps back (index 3 becomes 2) unless
                // already on the first page.
                if (GridView1.Rows.Count == 1)
                {
                    if (AspInfoList.CurrentPageIndex != 0)
                    {
                        AspInfoList.CurrentPageIndex = AspInfoList.CurrentPageIndex - 1;
                    }
                }
                DataBin();
            }
        }

        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // "IP" toggles every row between showing its IP label and its linkbut link, flipping
            // ipShown each time.
            if (e.CommandName == "IP")
            {
                if (ipShown == false)//显示ip
                {

                    foreach (GridViewRow item in GridView1.Rows)
                    {
                        Label lb_ip = (Label)item.FindControl("lb_ip");
                        lb_ip.Visible = true;
                        LinkButton linkbut = (LinkButton)item.FindControl("linkbut");
                        linkbut.Visible = false;
                    }

                    ipShown = true;
                }
                else //隐藏ip
                {
                    foreach (GridViewRow item in GridView1.Rows)
                    {
                        Label lb_ip = (Label)item.FindControl("lb_ip");
                        lb_ip.Visible = false;
                        LinkButton linkbut = (LinkButton)item.FindControl("linkbut");
                        linkbut.Visible = true;
                    }
                    ipShown = false;
                }
            }
            else if (e.CommandName == "OnlyIP")
            {
                // "OnlyIP" reveals one row: the argument is compared with DataItemIndex + 1, so
                // "3" matches the row with data index 2.
                foreach (GridViewRow item in GridView1.Rows)
                {
                    if (Convert.ToString(item.DataItemIndex + 1) == e.CommandArgument.ToString())
                    {
                        Label lb_ip = (Label)item.FindControl("lb_ip");
                        lb_ip.Visible = true;
                        LinkButton linkbut = (LinkButton)item.FindControl("linkbut");
                        linkbut.Visible = false;
                    }
                }
            }
        }
        protected void Bt_Search_Click(object sender, EventArgs e)
        {
            // An empty keyword clears any filter by redirecting with only bId; request lookups
            // ignore case, so bId also finds bid.
            string keyword = TB_KeyWord.Text.Trim();
            if (keyword == "")
            {
                Response.Redirect("feedback.aspx?bId=" + Request.Params["bId"].ToString());
            }
            else
            {
                string url;
                // Columns other than the order number are searched through a redirect that DataBin
                // handles; the order number is searched directly below.
                if (DDL_FormList.SelectedItem.Value != "订单号")
                {
                    url = "feedback.aspx?bId=" + Request.Params["bId"].ToString();
                    if (Request.Params["recName"] != null)
                    {
                        url = url + "&recName=" + Server.UrlEncode(Request.Params["recName"].ToString());
                    }
                    url = url + "&KeyName=" + Server.UrlEncode(keyword) + "&KeyNameType=" + Server.UrlEncode(DDL_FormList.SelectedValue.ToString());
                    Response.Redirect(url);
                }
                else
                {
                    Buss_Form form = new Buss_Form();
                    string name = TB_KeyWord.Text;
                    if (name == "")
                    {
                        Response.Redirect("feedback.aspx?bId=" + Request.Params["bId"].ToString());
                    }
                    else
                    {
                        // The order-number result is bound for this response only, with the pager
                        // hidden; a later postback that calls DataBin returns to the regular list.
                        AspInfoList.Visible = false;
                        // int.Parse throws when bid is missing or not numeric.
                        int bid = int.Parse(Request.QueryString["bid"]);
                        DataTable ds = form.getInfo(name, bid);
                        GridView1.DataSource = ds;
                        GridView1.DataBind();
                    }

                }
            }
        }

        protected void DDL_FormList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clears the keyword whenever the searched column changes.
            TB_KeyWord.Text = "";
        }


        /// <summary>
        /// Maps payment fields to a status text. isok "0" with jk equal to the cash-on-delivery
        /// text returns that text, isok "0" otherwise returns unpaid, and any other isok returns
        /// paid.
        /// </summary>
        public string setzhuangtai(object isok, object jk)
        {
            string str = "";
            if (isok.ToString() == "0")
            {
                if (jk.ToString() == "货到付款")
                {
                    str = "货到付款";
                }
                else
                {
                    str = "未支付";
                }
            }
            else
            {
                str = "已支付";
            }
            return str;

        }

        /// <summary>
        /// Puts the range into the query string and redirects, so Page_Load and DataBin read it
        /// back as btime and etime.
        /// </summary>
        protected void Button1_Click(object sender, EventArgs e)//查询订单时间段
        {
            string cc = Request.QueryString["cc"];
            string bid = Request.QueryString["bid"];
            // For a custom range, the typed days are widened to run from midnight to 23:59:59.
            if (rbtnSelect.Checked)
            {
                string timebegin;
                string timeend;
                timebegin = txtBegin.Text;
                timeend = txtEnd.Text;
                timebegin += " 00:00:00";
                timeend += " 23:59:59";

                Response.Redirect("FeedBack.aspx?cc=" + cc + "&bid=" + bid + "&btime=" + timebegin + "&etime=" + timeend);
            }
            else
            {

                // For a preset range, the end is today at 23:59:59; "week" starts seven days back
                // and "mm" one month back, both at midnight.
                DateTime time = System.DateTime.Now;
                string timeend = time.ToString("yyyy-MM-dd");
                timeend += " 23:59:59";
                string timebegin = "";

                if (ddlTime.SelectedValue == "week")
                {
                    time = System.DateTime.Now;
                    time = time.AddDays(-7);
                    timebegin = time.ToString("yyyy-MM-dd");

                }
                else if (ddlTime.SelectedValue == "mm")
                {
                    time = System.DateTime.Now;
                    time = time.AddMonths(-1);
                    timebegin = time.ToString("yyyy-MM-dd");
                }

                timebegin += " 00:00:00";

                Response.Redirect("FeedBack.aspx?cc=" + cc + "&bid=" + bid + "&btime=" + timebegin + "&etime=" + timeend);


            }
        }
    }
}
