/*
 * Exercises the visitor order form and the pages it leads to. Rules.AddVisitorCategory builds a
 * category with one field of each type inside the site; the form is then fetched and posted back
 * as a browser would, and the saved rows, redirect addresses and page markup are checked. Row
 * reads the generated DataGrid field prefixes from the page, Good fills a valid submission from
 * them, and PostMultipart sends it the way a browser sends a form holding a file input. Tests that
 * change gateway config or SetSiteInfo.xml put the old values back in finally, because the site is
 * shared by the whole collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Bussiness;
using Xunit;

namespace Mitevia.Tests
{
    public static partial class Rules
    {
        /// <summary>A category made as the admin pages make it, with one field of each type; returns its id.</summary>
        public static string AddVisitorCategory(string name, string advshow, string jg, string fj)
        {
            string id = "";
            // The category id comes back through the ref argument. The ad-, body- and title- texts
            // are built from the name so that the pages can be matched to this category.
            new Buss_FormType().AddFormType(ref id, jg, advshow, "1", "aa", "0", "ad-" + name, fj, "body-" + name, "", "title-" + name, name, "0");
            var f = new Buss_Form();
            // The argument before id matches the kq the answer is saved with: 姓名 is saved with kq
            // 1, and 数量 with 2.
            f.AddForm("姓名", "t", "1", name + "t", "0", "20", "", "0", "20", "1", id);
            f.AddForm("数量", "t", "0", name + "n", "0", "10", "", "1", "10", "2", id);
            f.AddForm("备注", "m", "0", name + "m", "4", "40", "", "0", "200", "0", id);
            f.AddForm("日期", "shortTime", "0", name + "d", "0", "12", "", "4", "10", "0", id);
            // Radio, checkbox and list fields each get options v1 and v2, with texts such as r甲
            // and r乙; saved records hold the text, not the value.
            foreach (string t in new[] { "r", "c", "l" })
            {
                f.AddForm("选" + t, t, "0", name + t, "", id);
                // The new field's id is found by its label within the category, so labels must
                // stay unique in a category.
                string fid = f.GetNewInfoMaxID("选" + t, id).ToString();
                f.AddFormList(fid, "v1", t + "甲");
                f.AddFormList(fid, "v2", t + "乙");
            }
            return id;
        }
    }

    [Collection("site")]
    public class VisitorTests
    {
        readonly Site site;
        public VisitorTests(Site site) { this.site = site; }

        string NewCategory(string advshow = "0", string jg = "", string fj = "0")
        {
            // A random ten-character name keeps the categories of different tests and runs apart.
            return InSite.Call(site, "AddVisitorCategory", "v" + Guid.NewGuid().ToString("N").Substring(0, 10), advshow, jg, fj);
        }

        /// <summary>The posted name prefix of the form row whose label is given.</summary>
        static string Row(string page, string label)
        {
            // Singleline lets ".*?" cross lines, and the lazy match takes the first input name
            // after the label cell, such as "DataGrid1$ctl03$"; if there is none, the result is an
            // empty string.
            return Regex.Match(page, ">" + label + "</td>.*?name=\"(DataGrid1\\$ctl\\d+\\$)", RegexOptions.Singleline).Groups[1].Value;
        }

        static string Action(string page)
        {
            // Decoding turns "&amp;" in the action back into '&' before the form is posted to it.
            return WebUtility.HtmlDecode(Regex.Match(page, "<form [^>]*action=\"([^\"]+)\"").Groups[1].Value);
        }

        static Dictionary<string, string> Good(string page)
        {
            // The radio and list fields post v2, and checkbox item 1 (cbl$1) posts v2. 备注 and 日期
            // are left as the form fills them, and tbnSub is the submit button.
            return new Dictionary<string, string> {
                { Row(page, "姓名") + "txt", "张三" }, { Row(page, "数量") + "txt", "12" },
                { Row(page, "选r") + "rbl", "v2" }, { Row(page, "选c") + "cbl$1", "v2" }, { Row(page, "选l") + "ddl", "v2" }, { "tbnSub", "提交" } };
        }

        /// <summary>Posts the form as a browser does when it holds a file input (multipart, file part always sent).</summary>
        static HttpResponseMessage PostMultipart(Client c, string page, IDictionary<string, string> fields, string fileName, byte[] file)
        {
            // Starts from the page's hidden fields so the post carries the page's state, then
            // overrides them with the given fields.
            var all = Client.HiddenFields(page);
            foreach (var kv in fields) all[kv.Key] = kv.Value;
            var content = new MultipartFormDataContent();
            foreach (var kv in all) content.Add(new StringContent(kv.Value), kv.Key);
            var part = new ByteArrayContent(file);
            // Name and file name are quoted by hand, as a browser sends them. The file part goes
            // even with an empty name and no bytes.
            part.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data") { Name = "\"myfile\"", FileName = "\"" + fileName + "\"" };
            content.Add(part);
            return c.Http.PostAsync(c.Url(Action(page)), content).Result;
        }

        string Title(string id) { return "<title>title-" + site.Scalar("select name from bd_stype where id=" + id) + "</title>"; }

        /// <summary>
        /// Counts the category's info rows; a non-null what adds an SQL condition, for example
        /// "jk='货到付款' and upload=''".
        /// </summary>
        string Submitted(string bid, string what) { return site.Scalar("select count(*) from info where bid=" + bid + (what == null ? "" : " and " + what)); }

        string SetSiteInfo(string node, string value)
        {
            string path = site.WebPath("SetInfo/SetSiteInfo.xml"), old = File.ReadAllText(path);
            // Replaces the text of every node with that name and returns the whole file as it was
            // before, so the caller can put it back.
            File.WriteAllText(path, Regex.Replace(old, "<" + node + ">[^<]*<", "<" + node + ">" + value + "<"));
            return old;
        }

        [Fact]
        public void FormShowsCategoryFieldsOfEachType()
        {
            string id = NewCategory();
            string page = site.NewClient().GetText("index.aspx?typeId=" + id);
            Assert.Contains(Title(id), page);
            Assert.Contains("Template/default/default.css", page);
            // The required 姓名 field is a 20-wide text box allowing 20 characters, as
            // AddVisitorCategory made it.
            Assert.Matches("姓名</td><td class=\"list2\">\\s*<input type=\"text\" size=\"20\" maxlength=\"20\"", page);
            Assert.Matches("<textarea[^>]*rows=\"4\"", page);
            Assert.Matches("type=\"radio\"[^>]*value=\"v1\" checked=\"checked\" /><label[^>]*>r甲", page);
            Assert.Matches("type=\"checkbox\"[^>]*value=\"v2\" /><label[^>]*>c乙", page);
            Assert.Matches("<option value=\"v2\">l乙</option>", page);
            // An empty date field shows 1990-01-01 and carries the Wdate class.
            Assert.Matches("value=\"1990-01-01\"[^>]*class=\"Wdate\"", page);
            // 是 marks the required field in the list3 column.
            Assert.Contains("<td class=\"list3\">是</td>", page);
            Assert.Contains("Template/default/index.aspx?typeId=" + id, Action(page));
            Assert.Equal(HttpStatusCode.OK, site.NewClient().Get("Template/default/default.css").StatusCode);
        }

        [Fact]
        public void GoodSubmissionSavesOrderRecordsAndIpThenOpensCategoryPage()
        {
            string id = NewCategory();
            var c = site.NewClient();
            string page = c.GetText("index.aspx?typeId=" + id);
            var r = c.PostBack(Action(page), page, Good(page));
            Assert.Equal(HttpStatusCode.Found, r.StatusCode);
            // With no payment chosen, a good post goes straight to the category's open page.
            Assert.Equal("/Web/open.aspx?bid=" + id, r.Headers.Location.ToString());
            string info = site.Scalar("select id from info where bid=" + id);
            string num = site.Scalar("select name from info where id=" + info);
            // Seven records, one for each field of the category, tied to the order by its number
            // in bid.
            Assert.Equal("7", site.Scalar("select count(*) from records where cid=" + info + " and bid='" + num + "'"));
            Assert.Equal("张三", site.Scalar("select record from records where cid=" + info + " and name='姓名' and kq=1"));
            Assert.Equal("c乙", site.Scalar("select record from records where cid=" + info + " and name='选c'"));
            Assert.Equal("r乙", site.Scalar("select record from records where cid=" + info + " and name='选r'"));
            Assert.Equal("l乙", site.Scalar("select record from records where cid=" + info + " and name='选l'"));
            // With no gateway chosen, the order is saved as 货到付款.
            Assert.Equal("货到付款", site.Scalar("select jk from info where id=" + info));
            // The sender's address is saved in db_ip under the info id.
            Assert.Equal("127.0.0.1", site.Scalar("select Ip from db_ip where Iid=" + info));
        }

        [Fact]
        public void MissingRequiredFieldAndWrongNumberAreRefused()
        {
            string id = NewCategory();
            var c = site.NewClient();
            string page = c.GetText("index.aspx?typeId=" + id);
            var f = Good(page);
            // Each case starts from a fresh good submission so that only one field is wrong at a
            // time.
            f[Row(page, "姓名") + "txt"] = "";
            Assert.Contains("alert('请填写 姓名')", c.PostBack(Action(page), page, f).Content.ReadAsStringAsync().Result);
            f = Good(page);
            f[Row(page, "数量") + "txt"] = "12a";
            Assert.Contains("alert('数量 必须为数字.')", c.PostBack(Action(page), page, f).Content.ReadAsStringAsync().Result);
            f = Good(page);
            f[Row(page, "日期") + "txt"] = "soon";
            Assert.Contains("alert('日期 必须为日期格式.')", c.PostBack(Action(page), page, f).Content.ReadAsStringAsync().Result);
            // None of the three refused posts saved an order.
            Assert.Equal("0", Submitted(id, null));
        }

        [Fact]
        public void OpenPageShowsCategoryAndBackReturnsToForm()
        {
            string id = NewCategory();
            var c = site.NewClient();
            string page = c.GetText("open.aspx?bid=" + id);
            Assert.Contains(Title(id), page);
            Assert.Contains("ad-v", page);
            Assert.Contains("Powered by", page);
            var r = c.PostBack(Action(page), page, new Dictionary<string, string> { { "Button2", "返回" } });
            // The back button returns to the form, with typeid in lower case.
            Assert.Equal("/Web/index.aspx?typeid=" + id, r.Headers.Location.ToString());
        }

        [Fact]
        public void PaymentChoiceAndUploadDecideWhatIsSaved()
        {
            // A category priced at 100, with the 1 flags set for advshow and fj.
            string id = NewCategory("1", "100", "1");
            // look is set to 1 for the alipay row during the test and back to 0 in finally.
            site.Exec("update config set look=1 where jk='支付宝'");
            try
            {
                var c = site.NewClient();
                string page = c.GetText("index.aspx?typeId=" + id);
                var f = Good(page);
                f["txtPg"] = "100";
                f["ddlJk"] = site.Scalar("select id from config where jk='支付宝'");
                // An .exe upload is refused with a format alert, and no redirect follows.
                Assert.Contains("alert('上传文件格式错误.')", PostMultipart(c, page, f, "x.exe", new byte[] { 1 }).Content.ReadAsStringAsync().Result);
                // A .txt upload with the alipay choice goes to its pay page, with the category
                // price 100 and the category's bid in the address.
                var r = PostMultipart(c, page, f, "a.txt", new byte[] { 65, 66 });
                Assert.StartsWith("/Web/pay/alipay/pay.aspx?orderId=", r.Headers.Location.ToString());
                Assert.EndsWith("&amount=100&bid=" + id, r.Headers.Location.ToString());
                string upload = site.Scalar("select upload from info where bid=" + id);
                Assert.EndsWith(".txt", upload);
                // The file is saved under Upload with a new name that keeps the .txt extension,
                // and its bytes 65 and 66 read back as "AB".
                Assert.Equal("AB", File.ReadAllText(site.WebPath("Upload/" + upload)));
                // Cash on delivery needs no gateway: the order goes to the category page.
                f["ddlJk"] = site.Scalar("select id from config where jk='货到付款'");
                // An empty file part with cash on delivery saves the order with upload '' and goes
                // to the open page.
                r = PostMultipart(c, page, f, "", new byte[0]);
                Assert.Equal("/Web/open.aspx?bid=" + id, r.Headers.Location.ToString());
                Assert.Equal("1", Submitted(id, "jk='货到付款' and upload=''"));
            }
            finally { site.Exec("update config set look=0 where jk='支付宝'"); }
        }

        // The PayPal page posts the order to PayPal's web checkout with the account and first currency of its settings.
        [Fact]
        public void PaypalChoiceOpensAFormForPaypalsCheckout()
        {
            string id = NewCategory("1", "66.5", "1");
            // The three paypal columns are read as one scalar joined by char(1), so finally can
            // write them back.
            string[] old = site.Scalar("select [user]||char(1)||vendor||char(1)||look from config where jk='paypal'").Split('\u0001');
            // vendor ",USD" has an empty first entry, yet the page is expected to give USD as
            // currency_code.
            site.Exec("update config set [user]='pp@example.com',vendor=',USD',look=1 where jk='paypal'");
            try
            {
                var c = site.NewClient();
                string page = c.GetText("index.aspx?typeId=" + id);
                var f = Good(page);
                f["ddlJk"] = site.Scalar("select id from config where jk='paypal'");
                string to = PostMultipart(c, page, f, "", new byte[0]).Headers.Location.ToString();
                string num = site.Scalar("select name from info where bid=" + id);
                Assert.Equal("/Web/pay/paypals/pay.aspx?orderId=" + num + "&amount=66.5&bid=" + id, to);
                string pay = c.GetText(to);
                Assert.Contains("<span id=\"lbOrderId\">" + num + "</span>", pay);
                Assert.Contains("<span id=\"lbAmount\">66.5</span>", pay);
                Assert.Contains("action=\"https://www.sandbox.paypal.com/cgi-bin/webscr\"", pay);
                Assert.Equal("pp@example.com", PayTests.Field(pay, "business"));
                Assert.Equal(num, PayTests.Field(pay, "invoice"));
                Assert.Equal("66.5", PayTests.Field(pay, "amount"));
                // With amount changed to 0.01 in the address, the form still posts 66.5, the
                // category price.
                Assert.Equal("66.5", PayTests.Field(c.GetText(to.Replace("amount=66.5", "amount=0.01")), "amount"));
                Assert.Equal("USD", PayTests.Field(pay, "currency_code"));
                Assert.Equal(site.BaseUrl + "pay/paypals/Success.aspx?orderId=" + num, PayTests.Field(pay, "return"));
            }
            finally { site.Exec("update config set [user]='" + old[0] + "',vendor='" + old[1] + "',look=" + old[2] + " where jk='paypal'"); }
        }

        [Fact]
        public void IpFilterBlocksMatchesOrAdmitsOnlyMatches()
        {
            // Only this first call's return is kept, so finally restores the file as it was before
            // any of the changes.
            string old = SetSiteInfo("WebProhibitionIps", "^127\\.0\\.0\\.1$");
            try
            {
                // Type 1 blocks the addresses that match: the local client matches ^127\.0\.0\.1$
                // and is refused.
                SetSiteInfo("WebProhibitionType", "1");
                Assert.Equal("<script>alert('你IP被禁用啦！')</script>", site.NewClient().GetText("index.aspx"));
                // Type 0 admits only the addresses that match, so the local client still gets
                // through while the pattern matches it.
                SetSiteInfo("WebProhibitionType", "0");
                Assert.DoesNotContain("alert(", site.NewClient().GetText("Error.aspx"));
                SetSiteInfo("WebProhibitionIps", "^10\\.");
                Assert.Equal("<script>alert('你的IP不在访问的范围！')</script>", site.NewClient().GetText("Error.aspx"));
            }
            finally { File.WriteAllText(site.WebPath("SetInfo/SetSiteInfo.xml"), old); }
        }

        [Fact]
        public void HtmlAddressesServeCategoryAndOpenPage()
        {
            string id = NewCategory();
            // With WebIsHTML set to 1, the pages are expected to answer and link by .html
            // addresses.
            string old = SetSiteInfo("WebIsHTML", "1");
            try
            {
                var c = site.NewClient();
                // index_ followed by the id and .html must serve the category's form.
                string page = c.GetText("index_" + id + ".html");
                Assert.Contains(Title(id), page);
                // Links on the page use index_N.html addresses.
                Assert.Matches("href='index_\\d+\\.html'", page);
                var r = c.PostBack(Action(page), page, Good(page));
                // After a good post, the redirect uses the open page's .html form.
                Assert.Equal("/Web/open_" + id + ".html", r.Headers.Location.ToString());
                Assert.Contains(Title(id), c.GetText("open_" + id + ".html"));
            }
            finally { File.WriteAllText(site.WebPath("SetInfo/SetSiteInfo.xml"), old); }
        }
    }
}
