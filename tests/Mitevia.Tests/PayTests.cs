/*
 * Drives each gateway's pay page over HTTP against the shared running site, then checks the signed
 * form it shows or the signed address it redirects to. Order writes a category, an info row and
 * its records straight into the database. Gateway swaps in known merchant settings for one
 * gateway. Each test then opens pay.aspx through ShowsOrder. Expected signatures are rebuilt here
 * with Md5 over each gateway's plain text, so any change in the site's field order or encoding
 * fails the comparison. ShowsOrder and PayPath read the bid field that Order sets, so they only
 * work inside Order's body.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;
using static Mitevia.Tests.Check;

namespace Mitevia.Tests
{
    /// <summary>
    /// The pay pages the order form sends to (pay/&lt;gateway&gt;/pay.aspx?orderId=&amp;amount=&amp;bid=), on an
    /// order written the way the order form writes it (info row, records with kq 1 = name field,
    /// kq 2 = product field). Expected signatures are computed here from the gateways' plain texts.
    /// </summary>
    [Collection("site")]
    public class PayTests
    {
        /// <summary>
        /// The collection fixture gives every test in the "site" collection the same running site,
        /// and xUnit runs those tests one after another, which matters because they change shared
        /// database rows and files.
        /// </summary>
        readonly Site site;
        public PayTests(Site site) { this.site = site; }

        /// <summary>
        /// xUnit makes a new instance for each test, so the counter is static to stay unique across
        /// instances. It is added to the tick count so that two orders made in the same millisecond
        /// still get different numbers.
        /// </summary>
        static int serial;
        /// <summary>
        /// Order writes these as the kq 1 and kq 2 records, and the pages are expected to show them
        /// back as the buyer and the product.
        /// </summary>
        const string Buyer = "王五", Product = "红玫瑰 x 9";

        [Fact]
        public void AlipayPageShowsOrderAndRedirectsToSignedGatewayUrl()
        {
            // 88 is the category price (jg). The pay address below names 0.01 instead, so a page
            // that shows or signs 88 has taken the price from the category and not from the
            // address.
            Order("88", num => Gateway("支付宝", "2088000000000001", "alikey", "seller@example.com", () =>
            {
                var c = site.NewClient();
                string page = ShowsOrder(c, "alipay", num, "88");
                // Posts the page back as though its Button1 were clicked, with amount 0.01 still
                // in the address. The answer must be a redirect whose query the test then checks.
                var r = c.PostBack(PayPath("alipay", num, "0.01"), page, new Dictionary<string, string> { { "Button1", "x" } });
                Assert.Equal(HttpStatusCode.Found, r.StatusCode);
                string url = r.Headers.Location.ToString();
                Assert.StartsWith("https://www.alipay.com/cooperate/gateway.do?", url);

                // The plain text lists the parameters in ascending key order, unescaped and joined
                // by '&'; the signature is taken over this text followed by the key. The price in
                // it is 88 from the category, not the 0.01 in the address.
                string here = site.BaseUrl + "pay/alipay/";
                string plain = "_input_charset=utf-8&body=" + Product + "&logistics_fee=0&logistics_fee_1=0"
                    + "&logistics_payment=BUYER_PAY&logistics_payment_1=BUYER_PAY&logistics_type=POST&logistics_type_1=EXPRESS"
                    + "&notify_url=" + here + "Receive_notify.aspx&out_trade_no=" + num + "&partner=2088000000000001"
                    + "&payment_type=1&price=88&quantity=1&return_url=www.alipay.com&seller_email=seller@example.com"
                    + "&service=trade_create_by_buyer&show_url=" + here + "Receive.aspx&subject=" + Buyer;
                // Splitting each pair on the first '=' only keeps any later '=' inside the value.
                // Each parameter is then compared on its own after the address is decoded.
                var expected = plain.Split('&').Select(p => p.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1]);
                // sign and sign_type are not part of the signed text; the sign must equal the
                // lowercase form of Md5 over plain with the key appended.
                expected["sign"] = Md5(plain + "alikey").ToLowerInvariant();
                expected["sign_type"] = "MD5";
                // Sorting both sides by key ignores the order of parameters in the address, but an
                // extra or missing parameter still fails.
                Assert.Equal(expected.OrderBy(p => p.Key), Query(url).OrderBy(p => p.Key));
            }));
        }

        [Fact]
        public void KqPayFormPostsItsFieldsWithTheirMac()
        {
            Order("88", num => Gateway("快钱支付", "100000000001", "kqkey", "", () =>
            {
                // This gateway is set up with an empty seller e-mail, since its form has no use
                // for one here.
                string page = ShowsOrder(site.NewClient(), "kq", num, "88");
                Assert.Contains("action=\"https://www.99bill.com/", page);
                string back = site.BaseUrl + "pay/kq/receive.aspx";
                Assert.Equal("100000000001", Field(page, "merchant_id"));
                Assert.Equal(num, Field(page, "orderid"));
                Assert.Equal("88", Field(page, "amount"));
                Assert.Equal(back, Field(page, "merchant_url"));
                // pname and commodity_info arrive URL-encoded inside the value attribute, so they
                // are decoded twice: HTML by Field, then URL here.
                Assert.Equal(Buyer, HttpUtility.UrlDecode(Field(page, "pname")));
                Assert.Equal(Product, HttpUtility.UrlDecode(Field(page, "commodity_info")));
                // This mac covers merchant_id, orderid, amount, merchant_url and merchant_key in
                // that fixed order, not alphabetically, and is compared exactly as Md5 returns it.
                Assert.Equal(Md5("merchant_id=100000000001&orderid=" + num + "&amount=88&merchant_url=" + back + "&merchant_key=kqkey"),
                    Field(page, "mac"));
            }));
        }

        [Fact]
        public void KqReceiveRecordsPaymentOnlyWhenMacMatches()
        {
            Order("88", num => Gateway("快钱支付", "100000000001", "kqkey", "", () =>
            {
                var c = site.NewClient();
                // receive calls the notification page as the gateway would, always with the same
                // fixed time stamp, and returns the page text.
                Func<string, string, string, string> receive = (amount, succeed, sign) =>
                    c.GetText("pay/kq/receive.aspx?orderid=" + num + "&amount=" + amount + "&date=20240131153000&succeed="
                        + succeed + "&mac=" + sign + "&merchant_param=&couponid=&couponvalue=");
                // mac signs the same fields as receive sends, except mac itself, in that order,
                // with merchant_key appended.
                Func<string, string, string> mac = (amount, succeed) => Md5("merchant_id=100000000001&orderid=" + num
                    + "&amount=" + amount + "&date=20240131153000&succeed=" + succeed + "&merchant_key=kqkey");
                // Joining amount, v_result, jk and zfrq with '|' lets one scalar compare check all
                // four. ifnull turns a missing payment time into an empty string.
                string state = "select amount||'|'||v_result||'|'||jk||'|'||ifnull(zfrq,'') from info where name='" + num + "'";

                // the mac of another amount, a mac in another key, and a good mac of an unpaid result change nothing
                Assert.Contains(">失败<", receive("1", "Y", mac("88", "Y")));
                Assert.Contains(">失败<", receive("88", "Y", Md5("merchant_id=100000000001&orderid=" + num
                    + "&amount=88&date=20240131153000&succeed=Y&merchant_key=other")));
                Assert.Contains(">失败<", receive("88", "N", mac("88", "N")));
                // Order wrote the row with jk '' and no amount or payment time, so "0|0||" shows
                // that none of the three refused notifications wrote anything.
                Assert.Equal("0|0||", site.Scalar(state));
                // Markup in orderid must come back HTML-encoded, and the amount markup must not
                // appear raw at all.
                string marked = c.GetText("pay/kq/receive.aspx?orderid=<b>1</b>&amount=<i>2</i>&date=1&succeed=Y&mac=x&couponid=&couponvalue=");
                Assert.Contains("&lt;b&gt;1&lt;/b&gt;", marked);
                Assert.DoesNotContain("<i>2</i>", marked);

                string ok = receive("88", "Y", mac("88", "Y"));
                Assert.Contains(">成功<", ok);
                Assert.Contains(">" + num + "<", ok);
                // A good notification stores the amount as text, sets v_result to 1, puts the
                // gateway's name in jk and stores the time stamp reformatted as a readable date
                // and time.
                Assert.Equal("88|1|快钱支付|2024-01-31 15:30:00", site.Scalar(state));

                // prices are text that may hold decimals
                Assert.Contains(">成功<", receive("66.5", "Y", mac("66.5", "Y")));
                Assert.Equal("66.5|1|快钱支付|2024-01-31 15:30:00", site.Scalar(state));
            }));
        }

        [Fact]
        public void ChinaBankPayFormPostsItsFieldsWithTheirMd5()
        {
            // 12.50 keeps its trailing zero throughout, so the page must pass the category price
            // on as text rather than reformat it.
            Order("12.50", num => Gateway("网银在线", "20001", "cbkey", "", () =>
            {
                string page = ShowsOrder(site.NewClient(), "chinabank", num, "12.50");
                Assert.Contains("action=\"https://pay3.chinabank.com.cn/PayGate\"", page);
                string back = site.BaseUrl + "pay/chinabank/Receive.aspx";
                Assert.Equal("20001", Field(page, "v_mid"));
                Assert.Equal(num, Field(page, "v_oid"));
                Assert.Equal("12.50", Field(page, "v_amount"));
                Assert.Equal("CNY", Field(page, "v_moneytype"));
                Assert.Equal(back, Field(page, "v_url"));
                Assert.Equal(Buyer, Field(page, "remark1"));
                Assert.Equal(Product, Field(page, "remark2"));
                // v_md5info is Md5 over amount, currency, order id, merchant id, return address
                // and key, concatenated with no separators.
                Assert.Equal(Md5("12.50CNY" + num + "20001" + back + "cbkey"), Field(page, "v_md5info"));
            }));
        }

        [Fact]
        public void TenpayPageShowsOrderAndRedirectsToSignedGatewayUrl()
        {
            Order("12.50", num => Gateway("财付通", "1200000001", "tpkey", "", () =>
            {
                var c = site.NewClient();
                string page = ShowsOrder(c, "tenpay", num, "12.50");
                // This page's submit button is btnSub. The address still names 0.01, while every
                // fee below comes from the category price.
                var r = c.PostBack(PayPath("tenpay", num, "0.01"), page, new Dictionary<string, string> { { "btnSub", "x" } });
                Assert.Equal(HttpStatusCode.Found, r.StatusCode);
                string url = r.Headers.Location.ToString();
                Assert.StartsWith("https://www.tenpay.com/cgi-bin/v1.0/pay_gate.cgi?", url);
                var q = Query(url);
                // The date comes from the redirect itself and is only required to be within a day
                // of today, so the test still passes across midnight. Every later expectation uses
                // the returned value.
                string date = q["date"];
                Assert.True(Math.Abs((DateTime.ParseExact(date, "yyyyMMdd", null) - DateTime.Today).TotalDays) <= 1, date);

                string back = site.BaseUrl + "pay/tenpay/receive.aspx";
                // The transaction id is the merchant id, then the date, then the order number
                // left-padded with zeros to 10 characters. Order's numbers run from 1000000000 to
                // 1999999998, so they already have 10 digits and no padding is added.
                string tid = "1200000001" + date + num.PadLeft(10, '0');
                Assert.Equal(tid, q["transaction_id"]);
                // total_fee is the price in hundredths: 12.50 becomes 1250.
                Assert.Equal("1250", q["total_fee"]);
                Assert.Equal(num, q["sp_billno"]);
                Assert.Equal(Buyer, q["desc"]);
                Assert.Equal(back, q["return_url"]);
                Assert.Equal(Product, q["attach"]);
                // The sign covers the fields in this fixed order, with key=tpkey last, and uses
                // the unescaped product text.
                Assert.Equal(Md5("cmdno=1&date=" + date + "&bargainor_id=1200000001&transaction_id=" + tid + "&sp_billno=" + num
                    + "&total_fee=1250&fee_type=1&return_url=" + back + "&attach=" + Product + "&key=tpkey"), q["sign"]);
            }));
        }

        [Fact]
        public void PaypalSuccessShowsOrderId()
        {
            // No order is needed here: the success page only echoes the orderId from the address
            // into the OrderId span.
            string html = site.NewClient().GetText("pay/paypals/Success.aspx?orderId=1231234567");
            Assert.Contains("<span id=\"OrderId\">1231234567</span>", html);
            // Markup in orderId must be shown HTML-encoded inside the span.
            Assert.Contains("<span id=\"OrderId\">&lt;b&gt;1&lt;/b&gt;</span>", site.NewClient().GetText("pay/paypals/Success.aspx?orderId=<b>1</b>"));
        }

        // ---- helpers ----

        /// <summary>Opens the pay page and checks that it shows the category, order, buyer, product and the
        /// category's amount, whatever amount the address names, and that markup in the address is not shown as such.</summary>
        string ShowsOrder(Client c, string gateway, string num, string amount)
        {
            // The first request carries markup instead of an order. The orderId markup must come
            // back encoded, and the amount markup must not appear, since the shown amount comes
            // from the category named by bid.
            string marked = c.GetText("pay/" + gateway + "/pay.aspx?orderId=<b>1</b>&amount=<i>2</i>&bid=" + bid);
            Assert.Contains("&lt;b&gt;1&lt;/b&gt;", marked);
            Assert.DoesNotContain("<i>2</i>", marked);
            // The real request names amount 0.01, yet lbAmount must show the amount passed in,
            // which is the category price that Order wrote.
            var r = c.Get(PayPath(gateway, num, "0.01"));
            Assert.Equal(HttpStatusCode.OK, r.StatusCode);
            string page = r.Content.ReadAsStringAsync().Result;
            Assert.Contains("<title>支付测试单</title>", page);
            // ">支付测试" followed by num is the category name that Order inserts, and the title is
            // that category's title.
            Assert.Contains(">支付测试" + num + "<", page);
            Assert.Contains("<span id=\"lbOrderId\">" + num + "</span>", page);
            Assert.Contains("<span id=\"lbAmount\">" + amount + "</span>", page);
            Assert.Contains("<span id=\"lbPname\">" + Buyer + "</span>", page);
            Assert.Contains("<span id=\"lbProductDes\">" + Product + "</span>", page);
            return page;
        }

        /// <summary>
        /// Set by Order to the id of the category it created and read by PayPath and ShowsOrder, so
        /// those only work inside Order's body.
        /// </summary>
        string bid;
        string PayPath(string gateway, string num, string amount)
        {
            return "pay/" + gateway + "/pay.aspx?orderId=" + num + "&amount=" + amount + "&bid=" + bid;
        }

        /// <summary>A category and an order in it as the order form writes them; removed afterwards.</summary>
        void Order(string amount, Action<string> body)
        {
            // Milliseconds plus serial, taken modulo 999999999 and added to 1000000000, always
            // give a 10-digit number; for example, a remainder of 42 gives 1000000042.
            string num = (1000000000 + (DateTime.Now.Ticks / 10000 + ++serial) % 999999999).ToString();
            // The category holds the price (jg) that the pay pages must show and sign, and the
            // name and title that ShowsOrder looks for.
            site.Exec("insert into bd_stype(name,title,jg,advshow,see) values('支付测试" + num + "','支付测试单','" + amount + "',1,0)");
            bid = site.Scalar("select id from bd_stype where name='支付测试" + num + "'");
            // jk starts empty, which is the unpaid state the kq receive test expects to see
            // unchanged after refused notifications.
            site.Exec("insert into info(name,bid,upload,cc,jk) values('" + num + "'," + bid + ",'',1,'')");
            string id = site.Scalar("select id from info where name='" + num + "'");
            // Records are tied to the order both by bid, which is the order number as text, and by
            // cid, which is the info id. The phone record has kq 0, so only the kq 1 and kq 2
            // records should reach the pages.
            site.Exec("insert into records(record,name,bid,kq,cid) values('" + Buyer + "','姓名','" + num + "',1," + id + "),('"
                + Product + "','商品','" + num + "',2," + id + "),('13800000000','电话','" + num + "',0," + id + ")");
            // The finally block deletes even when an assertion in body throws, and removes
            // children before the category they refer to.
            try { body(num); }
            finally
            {
                site.Exec("delete from records where bid='" + num + "'");
                site.Exec("delete from info where name='" + num + "'");
                site.Exec("delete from bd_stype where id=" + bid);
            }
        }

        /// <summary>Sets a gateway's merchant id, key and seller e-mail for the body, then puts the old ones back.</summary>
        void Gateway(string jk, string id, string key, string email, Action body)
        {
            string where = " from config where jk='" + jk + "'";
            string old = site.Scalar("select merchant_id||char(1)||merchant_key||char(1)||seller_email" + where);
            string[] o = old.Split('\u0001');
            // These values are only kept while body runs; the finally block writes the saved ones
            // back, doubling quotes so that old values containing them still restore.
            site.Exec("update config set merchant_id='" + id + "',merchant_key='" + key + "',seller_email='" + email + "' where jk='" + jk + "'");
            try { body(); }
            finally
            {
                site.Exec("update config set merchant_id='" + o[0].Replace("'", "''") + "',merchant_key='" + o[1].Replace("'", "''")
                    + "',seller_email='" + o[2].Replace("'", "''") + "' where jk='" + jk + "'");
            }
        }

        static Dictionary<string, string> Query(string url)
        {
            // The query is decoded as UTF-8 so that Chinese values compare equal to Buyer and
            // Product. A key that appears twice would come back as its values joined by commas.
            NameValueCollection q = HttpUtility.ParseQueryString(new Uri(url).Query, Encoding.UTF8);
            return q.AllKeys.ToDictionary(k => k, k => q[k]);
        }

        internal static string Field(string page, string name)
        {
            // The input's name must come before its value in the same tag, and only double-quoted
            // values match. The assert message names the field that was not found.
            Match m = Regex.Match(page, "<input[^>]*name=\"" + name + "\"[^>]*value=\"([^\"]*)\"");
            Assert.True(m.Success, name);
            // Values are HTML-decoded, so an encoded '&' in an address compares equal to the plain
            // text.
            return WebUtility.HtmlDecode(m.Groups[1].Value);
        }
    }
}
