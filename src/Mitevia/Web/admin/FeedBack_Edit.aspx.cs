/*
 * Edits one saved feedback entry through a dynamic form. The field definitions for the form named
 * by the bid query value are bound to Repeater1, and each row shows the input that its Type code
 * selects, prefilled from the record saved for the name query value and that row's Label.
 * Page_Load copies both query values into ViewState so they survive the postback, binds the
 * repeater, then fills the TB_goodstate box found in the repeater's last child control.
 * Bt_Edit_Click writes every row's current input back by label, saves the TB_goodstate text, and
 * returns the browser to the feedback list for the same bid.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Bussiness;

namespace mitevia.web.admin
{
    public class FeedBack_Edit : Mitevia.Web.admin.BasePage
    {
        protected HtmlForm form1;
        protected Repeater Repeater1;
        protected Button Bt_Edit;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Two separate permission codes, "0" and "1", must both pass; failing either one sends
            // the browser to VisitError.aspx.
            if (this.IsVisitCurrentPage("0") == false)
            {
                Response.Redirect("VisitError.aspx");
                Response.End();
            }
            if (this.IsVisitCurrentPage("1") == false)
            {
                Response.Redirect("VisitError.aspx");
                Response.End();
            }
            // Query values are captured only on the first request. On postback the rows are
            // rebuilt from view state, and the ViewState copies keep name and bid available to
            // Bt_Edit_Click. Both values must be supplied, because Bind and the lookup below call
            // ToString on them.
            if (!IsPostBack)
            {
                if (Request.Params["name"] != null)
                {
                    ViewState["name"] = Request.Params["name"].ToString();
                }
                if (Request.Params["bid"] != null)
                {
                    ViewState["bid"] = Request.Params["bid"].ToString();
                }
                Bind();
                // This must run after Bind, because the repeater's child controls exist only after
                // data binding; the last child is the one that holds TB_goodstate.
                TextBox tb = (TextBox)Repeater1.Controls[Repeater1.Controls.Count - 1].FindControl("TB_goodstate");
                tb.Text = new Buss_Records().GetGoodStateByName(ViewState["name"].ToString());
                // Without permission "3" the state is shown but cannot be edited; Bt_Edit_Click
                // still saves whatever text the box holds.
                if (this.IsVisitCurrentPage("3") == false)
                {
                    tb.Enabled = false;
                }
            }
        }


        /// <summary>
        /// Loads the field definitions of the form named by bid. Each row of the first table
        /// becomes one repeater item and raises Repeater1_ItemDataBound.
        /// </summary>
        private void Bind()
        {
            DataSet ds = new Buss_Form().ViewAllForm(ViewState["bid"].ToString());
            Repeater1.DataSource = ds.Tables[0].DefaultView;
            Repeater1.DataBind();
        }

        protected void Repeater1_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            #region  # 绑定数据到Repeater控件
            // Header and footer items have no data row, so only Item and AlternatingItem are
            // filled.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                // The option list for choice fields is looked up by the row's ID. It is fetched
                // for every row, including text rows that never use it.
                DataRowView dr = (DataRowView)(e.Item.DataItem);
                //判断数据类型
                DataSet dsvalue = new Buss_Form().ViewAllFormList(dr["ID"].ToString());
                string label = dr["Label"].ToString();//标签
                string name = ViewState["name"].ToString();
                // The saved value for this name and label is read once. With no matching record it
                // stays empty, and every control below starts blank or unselected. The reader is
                // closed before any control is touched.
                OleDbDataReader objread = new Buss_Records().GetOneRecord(name, label);
                string record = "";//数据模型该记录的值
                if (objread.Read())
                {
                    record = objread["Record"].ToString();
                }
                objread.Close();
                string type = dr["Type"].ToString();//数据类型
                // Type codes: t is single-line text, r a radio list, c a check list, l a drop-down
                // and m multi-line text; any other code fills nothing.
                if (type == "t")//文本框single
                {
                    TextBox txt = e.Item.FindControl("txt") as TextBox;
                    txt.Visible = true;
                    // width and tmaxlength must hold integers, or Convert.ToInt32 throws.
                    txt.Columns = Convert.ToInt32(dr["width"].ToString());
                    txt.MaxLength = Convert.ToInt32(dr["tmaxlength"].ToString());
                    txt.Text = record;
                }
                if (type == "r")//单选
                {
                    RadioButtonList r1 = e.Item.FindControl("rbl") as RadioButtonList;
                    r1.Visible = true;
                    r1.RepeatDirection = RepeatDirection.Horizontal;
                    r1.DataTextField = "label";
                    r1.DataValueField = "value";
                    r1.SelectedIndex = 0;
                    r1.DataSource = dsvalue.Tables[0];
                    r1.DataBind();
                    // Matching is by displayed text, not by value, because Bt_Edit_Click stores
                    // SelectedItem.Text.
                    for (int i = 0; i < r1.Items.Count; i++)
                    {
                        if (r1.Items[i].Text == record)
                        {
                            r1.Items[i].Selected = true;
                        }
                    }
                }
                if (type == "c")//复选
                {
                    CheckBoxList cb2 = e.Item.FindControl("cbl") as CheckBoxList;
                    cb2.Visible = true;
                    cb2.RepeatDirection = RepeatDirection.Horizontal;
                    cb2.DataTextField = "label";
                    cb2.DataValueField = "value";
                    cb2.DataSource = dsvalue.Tables[0];
                    cb2.DataBind();
                    // Saved check-list values are joined with the full-width comma '，', the same
                    // separator Bt_Edit_Click uses. For example, "A，B" checks the items whose text
                    // is A and B, and an empty record checks none.
                    string[] valueone = record.Split('，');
                    for (int i = 0; i < valueone.Length; i++)
                    {
                        for (int j = 0; j < cb2.Items.Count; j++)
                        {
                            if (cb2.Items[j].Text.ToString() == valueone[i].ToString())
                            {
                                cb2.Items[j].Selected = true;
                            }
                        }
                    }
                }
                if (type == "l")//下拉
                {
                    DropDownList dpl = e.Item.FindControl("ddl") as DropDownList;
                    dpl.Visible = true;
                    dpl.DataTextField = "label";
                    dpl.DataValueField = "value";
                    dpl.DataSource = dsvalue.Tables[0];
                    dpl.DataBind();
                    // Uses the same text match as the radio list; if no item text equals the
                    // record, the drop-down keeps its default selection.
                    for (int i = 0; i < dpl.Items.Count; i++)
                    {
                        if (dpl.Items[i].Text.ToString() == record.ToString())
                        {
                            dpl.Items[i].Selected = true;
                        }
                    }
                }
                if (type == "m")//多行
                {
                    TextBox txt = e.Item.FindControl("txt") as TextBox;
                    txt.Visible = true;
                    txt.TextMode = TextBoxMode.MultiLine;
                    txt.Rows = Convert.ToInt32(dr["height"].ToString());
                    // The multi-line box is 8 columns narrower than the width value, so width 60
                    // gives 52 columns; its row count comes from height.
                    txt.Columns = Convert.ToInt32(dr["width"].ToString()) - 8;
                    txt.MaxLength = Convert.ToInt32(dr["tmaxlength"].ToString());
                    txt.Text = record;
                }
            }
            #endregion
        }
        /// <summary>
        /// Writes every row back through UpdateRecords, keyed by name and the row's LabelName text.
        /// The control is chosen by the type code held in HField. It then saves the state text and
        /// redirects.
        /// </summary>
        protected void Bt_Edit_Click(object sender, EventArgs e)
        {
            string goodstate = "修改";
            #region  遍历repeater 控件 元素
            for (int i = 0; i < Repeater1.Items.Count; i++)
            {
                if (Repeater1.Items[i].ItemType == ListItemType.Item || Repeater1.Items[i].ItemType == ListItemType.AlternatingItem)
                {
                    Label LabelName = (Label)Repeater1.Items[i].FindControl("LabelName");
                    HiddenField HField = (HiddenField)Repeater1.Items[i].FindControl("HField");
                    if (HField.Value.ToString() == "t")//文本框
                    {
                        TextBox tb = (TextBox)Repeater1.Items[i].FindControl("txt");
                        new Buss_Records().UpdateRecords(ViewState["name"].ToString(), tb.Text.ToString(), LabelName.Text.ToString());
                    }
                    if (HField.Value.ToString() == "r")//单选
                    {
                        RadioButtonList r1 = (RadioButtonList)Repeater1.Items[i].FindControl("rbl");
                        // SelectedItem is null when no item is selected, so every radio and
                        // drop-down row needs a selection before saving.
                        new Buss_Records().UpdateRecords(ViewState["name"].ToString(), r1.SelectedItem.Text.ToString(), LabelName.Text.ToString());
                    }
                    if (HField.Value.ToString() == "c")
                    {
                        string str = "";
                        CheckBoxList cb = (CheckBoxList)Repeater1.Items[i].FindControl("cbl");
                        foreach (ListItem li in cb.Items)
                        {
                            if (li.Selected == true)
                            {
                                // Checked texts are joined with '，' and the trailing separator is
                                // cut off. Checking A and B gives "A，B"; checking none saves an
                                // empty string.
                                str = str + li.Text.ToString() + "，";
                            }
                        }
                        if (str.Length > 0)
                        {
                            str = str.Substring(0, str.Length - 1);
                        }
                        new Buss_Records().UpdateRecords(ViewState["name"].ToString(), str, LabelName.Text.ToString());
                    }
                    if (HField.Value.ToString() == "l")
                    {
                        DropDownList dpl = (DropDownList)Repeater1.Items[i].FindControl("ddl");
                        new Buss_Records().UpdateRecords(ViewState["name"].ToString(), dpl.SelectedItem.Text.ToString(), LabelName.Text.ToString());
                    }
                    if (HField.Value.ToString() == "m")
                    {
                        TextBox tb = (TextBox)Repeater1.Items[i].FindControl("txt");
                        new Buss_Records().UpdateRecords(ViewState["name"].ToString(), tb.Text.ToString(), LabelName.Text.ToString());
                    }
                }
            }
            #endregion
            // The state box is found the same way as in Page_Load, in the repeater's last child
            // control.
            TextBox tb1 = (TextBox)Repeater1.Controls[Repeater1.Controls.Count - 1].FindControl("TB_goodstate");
            goodstate = tb1.Text;
            new Buss_Records().UpdateInfoByGoodState(ViewState["name"].ToString(), goodstate);
            // The redirect passes bid back as bId so the list reopens for the same form.
            Response.Redirect("feedback.aspx?bId=" + ViewState["bid"].ToString());

        }


    }
}
