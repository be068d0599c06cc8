/*
 * Drives the admin content pages through a client logged in as admin, then checks both the
 * returned HTML and the database rows each post leaves behind. Every test makes data under a fresh
 * GUID-based name. It removes that data, or puts back what it changed, in a finally block or in
 * Dispose, because all tests share one site through the "site" collection. Post and Command fetch
 * a page before posting back to it. CommandResponse clicks a grid row's LinkButton by finding the
 * row's marker text in the HTML. NewCategory records each id it makes so Dispose can delete the
 * category together with its fields and their options.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace Mitevia.Tests
{
    /// <summary>Admin content: templates, gateway settings, categories, fields and options.</summary>
    [Collection("site")]
    public class AdminContentTests : IDisposable
    {
        readonly Site site;
        readonly Client c;
        /// <summary>
        /// Ids of categories made by NewCategory; Dispose deletes each of them with its fields and
        /// options.
        /// </summary>
        readonly List<string> made = new List<string>();
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own client and logs in
        /// again.
        /// </summary>
        public AdminContentTests(Site site)
        {
            this.site = site;
            c = site.NewClient();
            c.LogIn("admin", "admin");
        }

        string Post(string path, Dictionary<string, string> fields)
        {
            // The page is fetched just before the postback so the post is built from that page's
            // current markup; the body is read synchronously.
            return c.PostBack("admin/" + path, c.GetText("admin/" + path), fields).Content.ReadAsStringAsync().Result;
        }

        string Command(string path, string marker, string button)
        {
            return CommandResponse(path, marker, button).Content.ReadAsStringAsync().Result;
        }

        // Posts the LinkButton `button` of the grid row that shows `marker`.
        System.Net.Http.HttpResponseMessage CommandResponse(string path, string marker, string button)
        {
            // The row is found by text: the marker must appear in the page before its button, or
            // the assertion stops the test.
            string page = c.GetText("admin/" + path);
            int at = page.IndexOf(marker, StringComparison.Ordinal);
            Assert.True(at >= 0, marker + " not listed on " + path);
            // Searching only from the marker onward makes the first matching __doPostBack the
            // button of that row. For example, button "lbDel" gives a target such as
            // GridView1$ctl03$lbDel. The page writes the quotes as &#39;. With no match the target
            // is an empty string.
            string target = Regex.Match(page.Substring(at), @"__doPostBack\(&#39;(GridView1\$ctl\d+\$" + button + ")&#39;").Groups[1].Value;
            // Only __EVENTTARGET is set, as a LinkButton click sends it.
            return c.PostBack("admin/" + path, page, new Dictionary<string, string> { { "__EVENTTARGET", target } });
        }

        string NewCategory(string name)
        {
            // The row goes straight into bd_stype, so Add_FormType.aspx and its count check are
            // not involved; the id is then read back by name, which the callers keep unique.
            site.Exec("insert into bd_stype(name,title,body) values('" + name + "','t','b')");
            made.Add(site.Scalar("select id from bd_stype where name='" + name + "'"));
            return made[made.Count - 1];
        }

        // Categories count against the unlicensed limit of ten, so the ones made here go again.
        public void Dispose()
        {
            foreach (string bid in made)
            {
                // Options first, then the fields they belong to (Lists.FieldName holds a
                // Definitons id), then the category, so no row is left pointing at a deleted
                // parent.
                site.Exec("delete from Lists where FieldName in (select id from Definitons where bid=" + bid + ")");
                site.Exec("delete from Definitons where bid=" + bid);
                site.Exec("delete from bd_stype where id=" + bid);
            }
        }

        /// <summary>
        /// The form post for Add_FormType.aspx. Each radio group is sent as the id of the chosen
        /// button: the Y buttons are saved as 1 and the N buttons as 0, and the price as 12.5, as
        /// the add test's expected row shows.
        /// </summary>
        static Dictionary<string, string> CategoryFields(string name)
        {
            return new Dictionary<string, string> {
                { "txtName", name }, { "txtTitle", "标题" }, { "txtJg", "12.5" }, { "advshow", "rdbAdvshowY" }, { "see", "rdbSeeY" },
                { "fj", "rdbFjN" }, { "ad_view", "rdbAd_viewN" }, { "ddl_Templates", "0" }, { "txtBody", "简介" }, { "ad", "<p>谢谢</p>" }, { "btnSub", "保存" } };
        }

        /// <summary>
        /// Adds a template, makes it the default, then deletes it, checking first that a folder
        /// missing under Template is refused.
        /// </summary>
        [Fact]
        public void TemplateIsAddedSetAsDefaultAndDeleted()
        {
            string folder = "t6_" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // The current default is kept so the finally block can make it the only selected row
            // again.
            string oldDefault = site.Scalar("select id from template where sel=1");
            var add = new Dictionary<string, string> { { "txtUserName", folder + ".css" }, { "txtPassWord", folder }, { "Button1", "添加" } };
            // The folder does not exist yet, so the add is refused and no row is written.
            Assert.Contains("不存在此文件夹", Post("AddTemplate.aspx", add));
            Assert.Equal("0", site.Scalar("select count(*) from template where folder='" + folder + "'"));
            // With the folder on disk, the same post is accepted.
            Directory.CreateDirectory(site.WebPath("Template/" + folder));
            try
            {
                Assert.Contains("alert('添加成功.');location.href='template.aspx'", Post("AddTemplate.aspx", add));
                string id = site.Scalar("select id from template where folder='" + folder + "'");

                string page = Command("Template.aspx", "<td>" + folder + "</td>", "lbSelect");
                Assert.Equal("1", site.Scalar("select sel from template where id=" + id));
                // Exactly one row with sel=1 remains, so selecting a template clears the previous
                // default.
                Assert.Equal("1", site.Scalar("select count(*) from template where sel=1"));
                // The mark is on the new default row only.
                Assert.Matches("<td>" + folder + "</td><td><img id=\"[^\"]*image1", page);
                // The page holds the image1 mark once, on the new default's row.
                Assert.Single(Regex.Matches(page, "image1").Cast<Match>());

                Command("Template.aspx", "<td>" + folder + "</td>", "lbDel");
                Assert.Equal("0", site.Scalar("select count(*) from template where id=" + id));
            }
            finally
            {
                site.Exec("delete from template where folder='" + folder + "'");
                // Sets sel back to 1 on the old default and 0 on every other row.
                site.Exec("update template set sel=case when id=" + oldDefault + " then 1 else 0 end");
            }
        }

        /// <summary>
        /// Saves the merchant settings of three payment gateways from one form, then reloads the
        /// form to see them shown again.
        /// </summary>
        [Fact]
        public void GatewaySettingsAreSavedAndReadBack()
        {
            var restore = new List<string>();
            // For every config id, SQLite's quote() builds a complete UPDATE statement that
            // restores that row's current values. For example, id 3 gives "update config set
            // merchant_id='…',… where id=3". look is written unquoted, as a number.
            foreach (string id in site.Scalar("select group_concat(id) from config").Split(','))
                restore.Add(site.Scalar("select 'update config set merchant_id='||quote(merchant_id)||',merchant_key='||quote(merchant_key)||',seller_email='||quote(seller_email)||',look='||look||',[user]='||quote([user])||',vendor='||quote(vendor)||',partner='||quote(partner)||',[password]='||quote([password])||' where id='||id from config where id=" + id));
            try
            {
                string page = c.GetText("admin/Config.aspx");
                // The DataList item prefix, such as DataList1$ctl00, is used to name that item's
                // fields.
                string item = Regex.Match(page, @"name=""(DataList1\$ctl\d+)\$txtConfigId""").Groups[1].Value;
                // The item's config row id comes from its hidden txtConfigId value; the pattern
                // expects value to come before name in the tag.
                string kqId = Regex.Match(page, @"value=""(\d+)"" name=""" + Regex.Escape(item) + @"\$txtConfigId""").Groups[1].Value;
                // The key "k'ey" checks that a quote is stored as typed. Checking only
                // cb_currcode$1 is expected to store ",USD" as the vendor.
                var f = new Dictionary<string, string> {
                    { item + "$txtId", "M-42" }, { item + "$txtKey", "k'ey" }, { item + "$ddlIsView", "1" },
                    { "txtzfbId", "2088" }, { "txtzfbKey", "zfbkey" }, { "txtzfbSel", "s@x.cn" }, { "ddlzfbShow", "1" },
                    { "txtUser", "pp@x.cn" }, { "cb_currcode$1", "1" }, { "ddlpayShow", "0" }, { "ddlhuodao", "1" }, { "tbnSub", "保存" } };
                string saved = c.PostBack("admin/Config.aspx", page, f).Content.ReadAsStringAsync().Result;
                Assert.Contains("alert('修改成功.')", saved);
                Assert.Equal("M-42|k'ey|1", site.Scalar("select merchant_id||'|'||merchant_key||'|'||look from config where id=" + kqId));
                Assert.Equal("2088|zfbkey|s@x.cn|1", site.Scalar("select merchant_id||'|'||merchant_key||'|'||seller_email||'|'||look from config where jk='支付宝'"));
                // ddlpayShow "0" ends up as look 0 on the paypal row.
                Assert.Equal("pp@x.cn|,USD|0", site.Scalar("select [user]||'|'||vendor||'|'||look from config where jk='paypal'"));

                string again = c.GetText("admin/Config.aspx");
                Assert.Contains("value=\"M-42\"", again);
                // The saved key is written back into the password box's value.
                Assert.Matches("type=\"password\" name=\"txtzfbKey\"[^>]*value=\"zfbkey\"", again);
                Assert.Matches("name=\"cb_currcode\\$1\" checked=\"checked\"", again);
                // Only the checked currency box is checked again after the reload.
                Assert.DoesNotMatch("name=\"cb_currcode\\$0\" checked", again);
            }
            finally
            {
                foreach (string sql in restore) site.Exec(sql);
            }
        }

        /// <summary>
        /// Adds a category, refuses the same name twice, checks its links in the list, edits it and
        /// deletes it by its row.
        /// </summary>
        [Fact]
        public void CategoryIsAddedEditedAndDeleted()
        {
            string name = "cat6_" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // At most ten categories can be added unlicensed; others' rows are set aside meanwhile.
            bool stash = int.Parse(site.Scalar("select count(*) from bd_stype")) >= 10;
            // The rows are copied to stash6 and the table is emptied, so this add stays under the
            // limit; the finally block copies them back.
            if (stash) { site.Exec("create table stash6 as select * from bd_stype"); site.Exec("delete from bd_stype"); }
            try
            {
                string added = Post("Add_FormType.aspx", CategoryFields(name));
                string id = site.Scalar("select id from bd_stype where name='" + name + "'");
                // After the add, the page redirects to the new category's field page, carrying its
                // id and name.
                Assert.Contains("alert('添加成功.');location.href='form.aspx?id=" + id + "&name=" + name + "'", added);
                // url comes back as "aa" and template_id as 0, although neither is among the
                // posted fields.
                Assert.Equal("12.5|1|1|0|0|<p>谢谢</p>|aa|0", site.Scalar("select jg||'|'||advshow||'|'||see||'|'||fj||'|'||ad_view||'|'||ad||'|'||url||'|'||template_id from bd_stype where id=" + id));
                // A second add with the same name is refused.
                Assert.Contains("此分类已存在", Post("Add_FormType.aspx", CategoryFields(name)));

                string list = c.GetText("admin/FormType.aspx");
                Assert.Contains("Add_FormType.aspx?id=" + id + "'", list);
                Assert.Contains("form.aspx?id=" + id + "&amp;name=" + name + "'", list);
                Assert.Contains("feedback.aspx?bid=" + id + "'", list);

                string edit = c.GetText("admin/Add_FormType.aspx?id=" + id);
                Assert.Contains("value=\"" + name + "\"", edit);
                // The stored HTML is shown encoded inside the textarea, not as markup.
                Assert.Contains("&lt;p&gt;谢谢&lt;/p&gt;</textarea>", edit);
                var f = CategoryFields(name + "e");
                // Flips the two Y/N choices and changes the ad text, so the save must write
                // changed values, not the old ones.
                f["advshow"] = "rdbAdvshowN"; f["ad_view"] = "rdbAd_viewY"; f["ad"] = "<b>新</b>";
                Assert.Contains("alert('修改成功.');location.href='FormType.aspx'", c.PostBack("admin/Add_FormType.aspx?id=" + id, edit, f).Content.ReadAsStringAsync().Result);
                // The new name and the flipped choices are saved (advshow 0, ad_view 1), and
                // template_id stays 0.
                Assert.Equal(name + "e|0|1|<b>新</b>|0", site.Scalar("select name||'|'||advshow||'|'||ad_view||'|'||ad||'|'||template_id from bd_stype where id=" + id));

                Assert.Contains("alert('删除成功.')", Command("FormType.aspx", "<td>" + name + "e</td>", "lbDel"));
                Assert.Equal("0", site.Scalar("select count(*) from bd_stype where id=" + id));
            }
            finally
            {
                // The LIKE pattern matches both the original name and the edited name with "e"
                // appended, whichever is still there.
                site.Exec("delete from bd_stype where name like '" + name + "%'");
                if (stash) { site.Exec("insert into bd_stype select * from stash6"); site.Exec("drop table stash6"); }
            }
        }

        /// <summary>
        /// Fills bd_stype up to ten rows and checks that one more add is refused.
        /// </summary>
        [Fact]
        public void EleventhCategoryIsRefusedUnlicensed()
        {
            string tag = "lim6_" + Guid.NewGuid().ToString("N").Substring(0, 6);
            try
            {
                // Adds padding rows until there are ten; if there are already ten or more, none
                // are added.
                while (int.Parse(site.Scalar("select count(*) from bd_stype")) < 10)
                    site.Exec("insert into bd_stype(name) values('" + tag + "')");
                string count = site.Scalar("select count(*) from bd_stype");
                Assert.Contains("alert('未授权只能上传10个产品！')", Post("Add_FormType.aspx", CategoryFields(tag + "x")));
                // The refused post leaves the row count unchanged.
                Assert.Equal(count, site.Scalar("select count(*) from bd_stype"));
            }
            finally
            {
                site.Exec("delete from bd_stype where name like '" + tag + "%'");
            }
        }

        /// <summary>
        /// Adds one field of every type to a category, then checks the stored settings and the
        /// preview of each control.
        /// </summary>
        [Fact]
        public void FieldOfEachTypeIsAddedAndPreviewed()
        {
            string bid = NewCategory("fld6_" + Guid.NewGuid().ToString("N").Substring(0, 6));
            string path = "form.aspx?id=" + bid + "&name=fields";
            // Six field types: t, m, shortTime, r, c and l.
            foreach (string type in new[] { "t", "m", "shortTime", "r", "c", "l" })
            {
                string html = Post(path, new Dictionary<string, string> {
                    { "txtLabel", "F_" + type }, { "ddlType", type }, { "ddlRequired", "1" }, { "txtLabe2", "说明" },
                    { "txtheight", "4" }, { "txtwidth", "33" }, { "txttmaxlength", "" }, { "ddlgaoji", "1" }, { "ddlkq", "2" }, { "btnSub", "添加字段" } });
                string id = site.Scalar("select id from Definitons where bid=" + bid + " and Label='F_" + type + "'");
                Assert.NotNull(id);
                // The one-letter check lets only r, c and l through. Those three redirect to the
                // option page, carrying the new field's id, the category id and the name from the
                // query as typeName; the other types only show an alert.
                if (type.Length == 1 && "rcl".Contains(type))
                    Assert.Contains("location.href='add_formList.aspx?id=" + id + "&fid=" + bid + "&FieldName=&typeName=fields'", html);
                else
                    Assert.Contains("alert('添加成功.')", html);
            }
            // a category name with markup and a quote is shown as text and goes on in the scripts' addresses encoded
            string odd = "<b>x'y</b>", oddPath = "form.aspx?id=" + bid + "&name=" + Uri.EscapeDataString(odd);
            Assert.Contains("&lt;b&gt;x&#39;y&lt;/b&gt;", c.GetText("admin/" + oddPath));
            Func<string, string> addOdd = type => Post(oddPath, new Dictionary<string, string> {
                { "txtLabel", "G_" + type }, { "ddlType", type }, { "ddlRequired", "0" }, { "btnSub", "添加字段" } });
            // Both links are checked in HttpUtility.UrlEncode form: text fields carry it as name,
            // list fields as typeName.
            Assert.Contains("&name=" + HttpUtility.UrlEncode(odd) + "'", addOdd("t"));
            Assert.Contains("&typeName=" + HttpUtility.UrlEncode(odd) + "'", addOdd("r"));
            // The G_ fields are removed so the summary below covers only the six F_ fields.
            site.Exec("delete from Definitons where bid=" + bid + " and Label like 'G_%'");
            // Rows are in id order, which is the order they were added. The blank maximum length
            // is saved as 20. gaoji becomes 4 for shortTime, though 1 was posted. The r, c and l
            // fields keep zeros for size, gaoji and kq.
            Assert.Equal("t|1|4|33|20|1|2,m|1|4|33|20|1|2,shortTime|1|4|33|20|4|2,r|1|0|0|0|0|0,c|1|0|0|0|0|0,l|1|0|0|0|0|0",
                site.Scalar("select group_concat(Type||'|'||Required||'|'||height||'|'||width||'|'||tmaxlength||'|'||gaoji||'|'||kq) from (select * from Definitons where bid=" + bid + " order by id)"));

            foreach (string type in new[] { "r", "c", "l" })
                site.Exec("insert into Lists(FieldName,[Value],Label) select id,'v','opt_" + type + "' from Definitons where bid=" + bid + " and Type='" + type + "'");
            string page = c.GetText("admin/" + path);
            // The text box takes the stored width 33 as its size and 20 as its maxlength; the
            // multi-line box takes 33 columns and 4 rows.
            Assert.Matches("F_t</td><td><table>\\s*<tr>\\s*<td><input type=\"text\" size=\"33\" maxlength=\"20\"", page);
            Assert.Matches("F_m</td><td><table>\\s*<tr>\\s*<td><textarea cols=\"33\" rows=\"4\"", page);
            // The shortTime field is pre-filled with today's date in yyyy-MM-dd form.
            Assert.Matches("F_shortTime</td><td><table>\\s*<tr>\\s*<td><input type=\"text\" value=\"" + DateTime.Now.ToString("yyyy-MM-dd"), page);
            Assert.Matches("type=\"radio\"[^>]*value=\"v\" /><label[^>]*>opt_r<", page);
            Assert.Matches("type=\"checkbox\"[^>]*value=\"v\" /><label[^>]*>opt_c<", page);
            Assert.Matches("<option value=\"v\">opt_l</option>", page);
            // Front form: its view (Template/default/index.aspx) is tested with the visitor's pages; the rows above are what it binds.
        }

        /// <summary>
        /// Saves a new field order from the px_value and id_value lists, then deletes one field.
        /// </summary>
        [Fact]
        public void FieldsAreReorderedAndDeleted()
        {
            string bid = NewCategory("ord6_" + Guid.NewGuid().ToString("N").Substring(0, 6));
            // Three text fields, A6, B6 and C6, at px 0, 1 and 2.
            site.Exec("insert into Definitons(Label,Type,bid,px,width,height,tmaxlength) values('A6','t'," + bid + ",0,10,1,20),('B6','t'," + bid + ",1,10,1,20),('C6','t'," + bid + ",2,10,1,20)");
            string ids = site.Scalar("select group_concat(id) from (select id from Definitons where bid=" + bid + " order by px)");
            string path = "form.aspx?id=" + bid + "&name=ord";
            // The lists are paired by position: A6 gets 1, B6 gets 2 and C6 gets 0, so the order
            // becomes C6, A6, B6.
            string html = Post(path, new Dictionary<string, string> { { "px_value", "1,2,0" }, { "id_value", ids }, { "Button1", "保存排序" } });
            // The check starts at the grid, so only the rows' order counts and not text that comes
            // earlier in the page.
            Assert.Matches("C6</td>[\\s\\S]*A6</td>[\\s\\S]*B6</td>", html.Substring(html.IndexOf("id=\"GridView1\"")));
            Assert.Equal("C6,A6,B6", site.Scalar("select group_concat(Label) from (select Label from Definitons where bid=" + bid + " order by px)"));

            // The leading ">" keeps the marker from matching other text that ends in A6.
            Assert.Contains("alert('删除成功.')", Command(path, ">A6</td>", "lbDel"));
            Assert.Equal("C6,B6", site.Scalar("select group_concat(Label) from (select Label from Definitons where bid=" + bid + " order by px)"));
        }

        /// <summary>
        /// Adds options to a drop-down field, refuses bad ones, deletes one, then goes back to the
        /// field page.
        /// </summary>
        [Fact]
        public void OptionsAreAddedAndDeleted()
        {
            string bid = NewCategory("opt6_" + Guid.NewGuid().ToString("N").Substring(0, 6));
            site.Exec("insert into Definitons(Label,Type,bid) values('L6','l'," + bid + ")");
            string fid = site.Scalar("select id from Definitons where bid=" + bid);
            // The field page links each list field to its option page, with the ampersands
            // HTML-encoded.
            Assert.Contains("add_FormList.aspx?id=" + fid + "&amp;fid=" + bid + "&amp;FieldName=&amp;typeName=opt", c.GetText("admin/form.aspx?id=" + bid + "&name=opt"));
            string path = "add_FormList.aspx?id=" + fid + "&fid=" + bid + "&FieldName=&typeName=opt";
            Func<string, string, string> add = (label, value) => Post(path, new Dictionary<string, string> { { "txtLabel", label }, { "txtValue", value }, { "btnSub", "添加选项" } });
            // An empty label and then an empty value are each refused before anything is saved.
            Assert.Contains("alert('请输入文本。')", add("", "1"));
            Assert.Contains("alert('请输入值')", add("一", ""));
            Assert.Contains("alert('添加成功.')", add("一", "1"));
            Assert.Contains("alert('添加成功.')", add("二", "2"));
            // A value already used is refused even under a new label.
            Assert.Contains("此变量名已存在", add("三", "2"));
            Assert.Equal("一=1,二=2", site.Scalar("select group_concat(Label||'='||[Value]) from (select * from Lists where FieldName='" + fid + "' order by id)"));

            string page = Command(path, "<td>一</td>", "lbDel");
            Assert.Contains("alert('删除成功.')", page);
            Assert.DoesNotContain("<td>一</td>", page);
            Assert.Equal("二=2", site.Scalar("select group_concat(Label||'='||[Value]) from Lists where FieldName='" + fid + "'"));

            // LinkButton1 answers with a redirect to the category's field page, so the Location
            // header is checked rather than a body.
            var back = c.PostBack("admin/" + path, c.GetText("admin/" + path), new Dictionary<string, string> { { "__EVENTTARGET", "LinkButton1" } });
            Assert.EndsWith("form.aspx?id=" + bid + "&name=opt", back.Headers.Location.ToString());
        }

        /// <summary>
        /// Opens a field's edit page from its row button, checks that the stored values are shown,
        /// and saves new ones.
        /// </summary>
        [Fact]
        public void FieldIsEdited()
        {
            string bid = NewCategory("upd6_" + Guid.NewGuid().ToString("N").Substring(0, 6));
            site.Exec("insert into Definitons(Label,Type,Required,bid,width,height,tmaxlength,gaoji,kq) values('E6','t',1," + bid + ",10,1,20,0,0)");
            string id = site.Scalar("select id from Definitons where bid=" + bid);
            string path = "updateForm.aspx?id=" + id + "&fid=" + bid + "&name=upd";
            // The lbUpd button redirects to updateForm.aspx, carrying the field id, the category
            // id and the name.
            Assert.EndsWith(path, CommandResponse("form.aspx?id=" + bid + "&name=upd", ">E6</td>", "lbUpd").Headers.Location.ToString());
            string page = c.GetText("admin/" + path);
            Assert.Contains("value=\"E6\"", page);
            // The stored Required value 1 is the selected option.
            Assert.Matches("<option selected=\"selected\" value=\"1\">是</option>", page);
            string saved = c.PostBack("admin/" + path, page, new Dictionary<string, string> {
                { "txtLabel", "E6b" }, { "ddlType", "m" }, { "ddlRequired", "0" }, { "txtLabe2", "备注" }, { "txtheight", "5" },
                { "txtwidth", "40" }, { "txttmaxlength", "" }, { "ddlgaoji", "2" }, { "ddlkq", "1" }, { "btnSub", "保存" } }).Content.ReadAsStringAsync().Result;
            Assert.Contains("alert('修改成功.');location.href='form.aspx?id=" + bid + "&name=upd'", saved);
            // Every posted value is saved; the blank maximum length keeps the earlier 20.
            Assert.Equal("E6b|m|0|备注|5|40|20|2|1", site.Scalar("select Label||'|'||Type||'|'||Required||'|'||Labe2||'|'||height||'|'||width||'|'||tmaxlength||'|'||gaoji||'|'||kq from Definitons where id=" + id));
        }
    }
}
