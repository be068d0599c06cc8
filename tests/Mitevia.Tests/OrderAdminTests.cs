/*
 * Tests the admin order pages: list, paging, date filters, search, delete, IP display, detail,
 * file removal, edit and state. The orders are saved by calling the business layer inside the
 * site. NewCategory builds a category with five fields and their options. Order saves an order
 * under a unique number and IP taken from a static counter. Post builds a postback from a page's
 * hidden fields, letting the chosen fields replace them. Follow takes one redirect. Results are
 * read from table cells through Cells and from the database.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web;
using Bussiness;
using Xunit;
using static Mitevia.Tests.Check;

namespace Mitevia.Tests
{
    public static partial class Rules
    {
        /// <summary>Saves an order as the order form does: info, IP, then records ("value,label,kq|...").</summary>
        public static string AddOrder(string bid, string num, string upload, string jk, string ip, string records)
        {
            // AddInfo returns the new info id, which the IP record and the records are both saved
            // under. The records string is split on '|' into "value,label,kq" items.
            int id = new Buss_Records().AddInfo(num, bid, upload, jk);
            new Buss_IpRecords().Add_IpRecords(id.ToString(), ip);
            new Buss_Records().AddRecords(new ArrayList(records.Split('|')), id.ToString(), num);
            return id.ToString();
        }

        /// <summary>"Ip|category name" of each IP record of a category, from Get_IpRecords.</summary>
        public static string IpRecords(string bid)
        {
            // The category is picked out with DataTable.Select on bid, and the rows are sorted so
            // the text does not depend on row order.
            var rows = new Buss_IpRecords().Get_IpRecords("ip").Select("bid=" + bid);
            return string.Join(",", rows.Select(r => r["Ip"] + "|" + r["name"]).OrderBy(s => s));
        }
    }

    [Collection("site")]
    public class OrderAdminTests
    {
        readonly Site site;
        /// <summary>
        /// Static, so each order in the run gets a distinct number and IP across test instances.
        /// </summary>
        static int seq;
        public OrderAdminTests(Site site) { this.site = site; }

        // A category whose fields are a text box, radio, check boxes, drop-down and multi-line box.
        string NewCategory()
        {
            string name = "orders-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            site.Exec("insert into bd_stype(name) values('" + name + "')");
            string bid = site.Scalar("select id from bd_stype where name='" + name + "'");
            // Field types t, r, c, l and m, with px 1 to 5 setting their order on the pages.
            site.Exec("insert into Definitons(Label,Type,width,tmaxlength,height,bid,px) values" +
                "('Name','t',20,50,0," + bid + ",1),('Sex','r',0,0,0," + bid + ",2),('Hobby','c',0,0,0," + bid + ",3)," +
                "('City','l',0,0,0," + bid + ",4),('Note','m',40,200,3," + bid + ",5)");
            foreach (string o in new[] { "Sex:M", "Sex:F", "Hobby:Read", "Hobby:Music", "Hobby:Swim", "City:Paris", "City:Rome" })
            {
                string[] p = o.Split(':');
                // FieldName is written as text via cast; each "Field:Value" pair becomes an option
                // whose label and value are both the value.
                site.Exec("insert into Lists(FieldName,Value,Label) select cast(id as text),'" + p[1] + "','" + p[1] + "' from Definitons where bid=" + bid + " and Label='" + p[0] + "'");
            }
            return bid;
        }

        string Order(string bid, string customer, string jk = "", string upload = "")
        {
            // "77" plus seq padded to seven digits; for example, seq 5 gives "770000005" and the
            // IP 10.7.0.5.
            string num = "77" + (++seq).ToString("D7");
            InSite.Call(site, "AddOrder", bid, num, upload, jk, "10.7.0." + seq,
                customer + ",Name,1|M,Sex,0|Read，Music,Hobby,0|Paris,City,0|note,Note,0");
            return num;
        }

        Client Admin()
        {
            var c = site.NewClient();
            c.LogIn("admin", "admin");
            return c;
        }

        static string[] Cells(string html, string pattern)
        {
            // Returns, in page order, the text of each cell whose whole content matches the
            // pattern.
            return Regex.Matches(html, "<td>(" + pattern + ")</td>").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        static HttpResponseMessage Follow(Client c, HttpResponseMessage r)
        {
            Assert.Equal(HttpStatusCode.Found, r.StatusCode);
            // The Location header is resolved against the request's address, so a relative
            // redirect also works.
            return c.Http.GetAsync(new Uri(r.RequestMessage.RequestUri, r.Headers.Location.OriginalString)).Result;
        }

        static HttpResponseMessage Post(Client c, string path, string page, params string[] pairs)
        {
            // Keys in pairs replace hidden fields of the same name. A key may appear more than
            // once in pairs, as i_value does when several orders are chosen, and each occurrence
            // is added.
            var keys = new HashSet<string>(pairs.Where((p, i) => i % 2 == 0));
            var all = Client.HiddenFields(page).Where(h => !keys.Contains(h.Key)).ToList();
            for (int i = 0; i < pairs.Length; i += 2) all.Add(new KeyValuePair<string, string>(pairs[i], pairs[i + 1]));
            return c.Http.PostAsync(c.Url(path), new FormUrlEncodedContent(all)).Result;
        }

        /// <summary>
        /// Checks the column header, ten rows a page, the payment states shown, and the second page
        /// from the pager.
        /// </summary>
        [Fact]
        public void ListShowsFirstFieldAndPayStateTenOrdersAPage()
        {
            string bid = NewCategory();
            // each a second older than the one before, so the list (newest first) keeps c1 to c9 on page 1
            for (int i = 1; i <= 12; i++)
                site.Exec("update info set riqi='2090-01-01 00:00:" + (60 - i) + "' where name='" + Order(bid, "c" + i, i == 2 ? "货到付款" : "") + "'");
            // The paid order is dated latest, so page 1 holds it and c1 to c9, and page 2 holds
            // c10 to c12.
            site.Exec("update info set v_result=1, jk='支付宝', riqi='2099-01-01 00:00:00' where name='" + Order(bid, "paid") + "'");
            var c = Admin();
            string path = "admin/FeedBack.aspx?bid=" + bid, page = c.GetText(path);
            Assert.Contains("<th scope=\"col\">Name</th>", page);
            Assert.Equal(10, Regex.Matches(page, "name=\"i_value\"").Count);
            Assert.Contains("paid", Cells(page, "[^<]*"));
            Assert.Contains("已支付", page);
            Assert.Contains("货到付款", page);
            Assert.Contains("未支付", page);

            // The pager posts AspInfoList with argument 2, and the answer marks page 2 in bold.
            string page2 = Text(Post(c, path, page, "__EVENTTARGET", "AspInfoList", "__EVENTARGUMENT", "2"));
            Assert.Equal(3, Regex.Matches(page2, "name=\"i_value\"").Count);
            Assert.Contains("<b>2</b>", page2);
        }

        [Fact]
        public void DateRangeTakesWholeDaysAndWeekChoiceTakesLastSevenDays()
        {
            // Dates just before, on the edges of, and after a three-day range, plus one three days
            // ago for the week choice.
            string bid = NewCategory();
            var at = new Dictionary<string, string> {
                { "before", "2001-03-04 23:59:59" }, { "first", "2001-03-05 00:00:00" },
                { "last", "2001-03-07 23:59:59" }, { "after", "2001-03-08 00:00:00" },
                { "recent", DateTime.Now.AddDays(-3).ToString("yyyy-MM-dd HH:mm:ss") } };
            foreach (var kv in at)
                site.Exec("update info set riqi='" + kv.Value + "' where name='" + Order(bid, kv.Key) + "'");
            var c = Admin();
            string path = "admin/FeedBack.aspx?bid=" + bid, page = c.GetText(path);

            string range = Text(Follow(c, Post(c, path, page, "time", "rbtnSelect", "txtBegin", "2001-03-05", "txtEnd", "2001-03-07", "Button1", "查询")));
            // Only the orders at 00:00:00 on the first day and 23:59:59 on the last day are
            // inside, so both end dates count as whole days.
            Assert.Equal(new[] { "first", "last" }, Cells(range, "[a-z]+"));
            Assert.Contains("value=\"2001-03-05\"", range);

            string week = Text(Follow(c, Post(c, path, page, "time", "rbtnTime", "ddlTime", "week", "Button1", "查询")));
            Assert.Equal(new[] { "recent" }, Cells(week, "[a-z]+"));

            // a begin date that is no date sets no lower bound instead of failing
            string typo = Text(Follow(c, Post(c, path, page, "time", "rbtnSelect", "txtBegin", "2001-13-45", "txtEnd", "2001-03-07", "Button1", "查询")));
            Assert.DoesNotContain("Page Error", typo);
            // With no lower bound, the order before the range is listed too, while the end date
            // still keeps "after" out.
            Assert.Equal(new[] { "before", "first", "last" }, Cells(typo, "[a-z]+"));
        }

        [Fact]
        public void SearchFindsByFieldValueAndByOrderNumber()
        {
            string bid = NewCategory();
            Order(bid, "alice");
            string bob = Order(bid, "bob");
            Order(bid, "<i>eve</i>");
            var c = Admin();
            string path = "admin/FeedBack.aspx?bid=" + bid, page = c.GetText(path);
            // Markup in a field value is shown encoded in the list.
            Assert.Contains("<td>&lt;i&gt;eve&lt;/i&gt;</td>", page);

            // Choosing the field is its own postback; the search then posts from the page that
            // postback returned and is followed through its redirect.
            string chosen = Text(Post(c, path, page, "__EVENTTARGET", "DDL_FormList", "DDL_FormList", "Name"));
            var found = Follow(c, Post(c, path, chosen, "DDL_FormList", "Name", "TB_KeyWord", "alice", "Bt_Search", "搜索"));
            Assert.Equal(new[] { "alice" }, Cells(Text(found), "alice|bob"));

            // Searching by order number answers directly, with no redirect, and "000" matches no
            // order.
            string byNumber = Text(Post(c, path, page, "DDL_FormList", "订单号", "TB_KeyWord", bob, "Bt_Search", "搜索"));
            Assert.Equal(new[] { "bob" }, Cells(byNumber, "alice|bob"));
            Assert.Empty(Cells(Text(Post(c, path, page, "DDL_FormList", "订单号", "TB_KeyWord", "000", "Bt_Search", "搜索")), "alice|bob"));
        }

        [Fact]
        public void DeleteRemovesChosenOrdersAndRefusesNone()
        {
            string bid = NewCategory();
            string a = Order(bid, "a"), b = Order(bid, "b"), keep = Order(bid, "keep");
            var c = Admin();
            string path = "admin/FeedBack.aspx?bid=" + bid, page = c.GetText(path);

            // Posting the button with no i_value chosen is refused with an alert.
            Assert.Contains("alert('未选删除项！')", Text(Post(c, path, page, "btnDelete", "删除所选")));
            string after = Text(Post(c, path, page, "i_value", a, "i_value", b, "btnDelete", "删除所选"));
            Assert.Contains("删除成功", after);
            Assert.Equal(new[] { "keep" }, Cells(after, "a|b|keep"));
            // records.bid holds the order number, so none of the two orders' records are left.
            Assert.Equal("0", site.Scalar("select count(*) from records where bid in ('" + a + "','" + b + "')"));

            // The only order of the first page: the list goes back to page 1, not to a page 0.
            page = c.GetText(path);
            after = Text(Post(c, path, page, "i_value", keep, "btnDelete", "删除所选"));
            Assert.Contains("删除成功", after);
            // The pager shows page 1 in bold after the last order is gone.
            Assert.Contains("<b>1</b>", after);
            Assert.Equal("0", site.Scalar("select count(*) from info where bid=" + bid));
        }

        [Fact]
        public void IpsShowForOneOrderOrForAll()
        {
            string bid = NewCategory();
            Order(bid, "x");
            Order(bid, "y");
            // The IPs are read from db_ip through each order's info id, so the list page can be
            // checked for them.
            string[] ips = site.Scalar("select group_concat(Ip) from db_ip where Iid in (select id from info where bid=" + bid + ")").Split(',');
            string name = site.Scalar("select name from bd_stype where id=" + bid);
            Assert.Equal(string.Join(",", ips.Select(ip => ip + "|" + name).OrderBy(s => s)), InSite.Call(site, "IpRecords", bid));
            var c = Admin();
            string path = "admin/FeedBack.aspx?bid=" + bid, page = c.GetText(path);
            // Counts the IPs shown as the text of an element.
            Func<string, int> shown = html => ips.Count(ip => html.Contains(">" + ip + "<"));
            Assert.Equal(0, shown(page));

            // The linkbut of grid row ctl03 shows the IP of that one order.
            var link = Regex.Match(page, "__doPostBack\\(&#39;(GridView1\\$ctl03\\$linkbut)&#39;").Groups[1].Value;
            string one = Text(Post(c, path, page, "__EVENTTARGET", link));
            Assert.Equal(1, shown(one));

            // "IP" in the header shows every order's IP, and the next click on that page hides them.
            string all = Text(Post(c, path, page, "__EVENTTARGET", "GridView1$ctl01$lbtIP"));
            Assert.Equal(2, shown(all));
            // Posting from the page where all IPs are shown hides them again.
            Assert.Equal(0, shown(Text(Post(c, path, all, "__EVENTTARGET", "GridView1$ctl01$lbtIP"))));
        }

        [Fact]
        public void DetailShowsRecordsAndPayStateAndMarksOrderRead()
        {
            string bid = NewCategory();
            string paid = Order(bid, "p"), cod = Order(bid, "q", "货到付款"), unpaid = Order(bid, "r");
            // Only the paid order gets v_result 1, an amount and a gateway.
            site.Exec("update info set v_result=1, amount=25, jk='支付宝' where name='" + paid + "'");
            var c = Admin();
            Func<string, string> detail = n => c.GetText("admin/FeedBack_Record.aspx?name=" + n + "&bid=" + bid);

            string html = detail(paid);
            Assert.Contains("Name：p", html);
            Assert.Contains("Hobby：Read，Music", html);
            Assert.Contains("支付方式</span>：<span id=\"lblfangshi\">支付宝", html);
            Assert.Contains("<span id=\"lbAmount\">25</span>", html);
            Assert.Contains("支付方式</span>：<span id=\"lblfangshi\">货到付款", detail(cod));
            Assert.Contains("支付状态</span>：<span id=\"lblfangshi\">未支付", detail(unpaid));
            // Opening the detail page sets [view] to 1; an order that has not been opened stays 0.
            Assert.Equal("1", site.Scalar("select [view] from info where name='" + paid + "'"));
            Assert.Equal("0", site.Scalar("select [view] from info where name='" + Order(bid, "s") + "'"));
        }

        [Fact]
        public void DeletingAnUploadRemovesTheFile()
        {
            string bid = NewCategory();
            string file = "order" + Guid.NewGuid().ToString("N") + ".txt";
            File.WriteAllText(site.WebPath("Upload/" + file), "x");
            // A quote in the order number checks that it is encoded in the redirect script and
            // doubled in the SQL literal below.
            string num = "u'" + Guid.NewGuid().ToString("N").Substring(0, 6); // a quote, which the script after the delete must not take raw
            InSite.Call(site, "AddOrder", bid, num, file, "", "10.7.0.9", "u,Name,1");
            var c = Admin();
            string path = "admin/FeedBack_Record.aspx?name=" + Uri.EscapeDataString(num) + "&bid=" + bid, page = c.GetText(path);
            // The HyperLink1 address, taken without its "../", serves the uploaded file.
            Assert.Equal(HttpStatusCode.OK, c.Get(Regex.Match(page, "id=\"HyperLink1\" href=\"\\.\\./([^\"]+)\"").Groups[1].Value).StatusCode);

            string deleted = Text(Post(c, path, page, "Button1", "删除文件"));
            Assert.Contains("删除成功。');location.href='FeedBack_Record.aspx?bid=" + bid + "&name=" + HttpUtility.UrlEncode(num) + "'", deleted);
            Assert.False(File.Exists(site.WebPath("Upload/" + file)));
            // The order's upload column is cleared to an empty string.
            Assert.Equal("", site.Scalar("select upload from info where name='" + num.Replace("'", "''") + "'"));
        }

        [Fact]
        public void EditSavesEveryFieldTypeAndTheState()
        {
            string bid = NewCategory();
            string num = Order(bid, "old");
            var c = Admin();
            string path = "admin/FeedBack_Edit.aspx?name=" + num + "&bid=" + bid, page = c.GetText(path);
            Assert.Contains("value=\"old\"", page);

            // Repeater items ctl01 to ctl05 follow the five fields in px order, and ctl06 holds
            // the state box. Only checkbox 2 (Swim) is sent, so Hobby becomes Swim alone.
            var r = Post(c, path, page, "Repeater1$ctl01$txt", "new", "Repeater1$ctl02$rbl", "F",
                "Repeater1$ctl03$cbl$2", "Swim", "Repeater1$ctl04$ddl", "Rome", "Repeater1$ctl05$txt", "new note",
                "Repeater1$ctl06$TB_goodstate", "shipped", "Bt_Edit", "修改");
            Assert.Equal(HttpStatusCode.Found, r.StatusCode);
            Assert.Equal("Name=new;Sex=F;Hobby=Swim;City=Rome;Note=new note",
                site.Scalar("select group_concat(name || '=' || record, ';') from (select * from records where bid='" + num + "' order by id)"));
            Assert.Equal("shipped", site.Scalar("select goodState from info where name='" + num + "'"));
        }

        [Fact]
        public void StatePageSavesTheState()
        {
            string bid = NewCategory();
            string num = Order(bid, "st");
            var c = Admin();
            string path = "admin/feedBackState.aspx?name=" + num + "&bid=" + bid, page = c.GetText(path);
            Assert.Contains("Name：st", page);

            // The save answers with a redirect, and goodState holds the posted text.
            var r = Post(c, path, page, "TB_goodState", "done", "Bt_Save", "保存");
            Assert.Equal(HttpStatusCode.Found, r.StatusCode);
            Assert.Equal("done", site.Scalar("select goodState from info where name='" + num + "'"));
        }
    }
}
