/*
 * Covers the setup page, the one-time upload-column update, the XML settings and rewrite-rule
 * helpers, the shop product import and the DES and licence helpers. Rules holds methods that must
 * run inside the site process, because they use HttpContext and the site's own libraries; the
 * tests reach them through InSite.Call by name and get a string back. Tests that edit the shared
 * rules file save its bytes first and write them back in finally. The setup test starts a Site of
 * its own, because writing Web.config restarts the site it runs on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;
using DataAccess;
using Xunit;

namespace Mitevia.Tests
{
    public static partial class Rules
    {
        /// <summary>
        /// The path is resolved through the current request's HttpContext, so Rule and the methods
        /// that use it only work while a request is running in the site.
        /// </summary>
        static string UrlXml { get { return System.Web.HttpContext.Current.Server.MapPath("~/Web/SetInfo/URLRewriter.xml"); } }

        /// <summary>
        /// The file is loaded again on every call so that it shows what a change has just written;
        /// "//" returns the first matching node anywhere in the document.
        /// </summary>
        static string Rule(string node)
        {
            var doc = new XmlDocument();
            doc.Load(UrlXml);
            return doc.SelectSingleNode("//" + node).InnerText;
        }

        /// <summary>The first LookFor after the change, and the postfix the front pages add to their links.</summary>
        public static string ChangePostfix(string attribute, string postfix)
        {
            // Returning the stored rule and the postfix the pages use as one string lets the test
            // check both with one compare, for example "~/Web/index_(\d+).aspx .aspx".
            Mitevia.xml.XmlProvider.ChangeLookForNode("RewriterConfig", attribute, "LookFor", postfix);
            return Rule("LookFor") + " " + URLRewriter.SearchDir.GetPostfix("~/Web/SetInfo/URLRewriter.xml");
        }

        public static string MoveRules(string folder)
        {
            // Returns the first LookFor and SendTo after the move, separated by a space.
            Mitevia.xml.XmlProv.LookForAndSendToNode("LookFor", "SendTo", folder);
            return Rule("LookFor") + " " + Rule("SendTo");
        }

        public static string AlterUpload(string type)
        {
            // Runs the ALTER through the site's own data layer so that a test can put the upload
            // column back to an older type before calling IosUpdate. Its result comes back as
            // "True" or "False".
            return DataExecutor.PlExeSqlcomm(new ArrayList { "ALTER TABLE info ALTER COLUMN upload " + type }).ToString();
        }

        public static string ImportProducts() { return new ShopProductSync().ImportProducts().ToString(); }

        public static string ImportProductsIn(string culture)
        {
            // The import runs under another culture, such as de-DE with its decimal comma, and the
            // old culture is restored in finally even if the import throws.
            var before = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(culture);
            try { return ImportProducts(); }
            finally { Thread.CurrentThread.CurrentCulture = before; }
        }

        public static string ApplyDiscount() { return new ShopProductSync().ApplyDiscount().ToString(); }

        public static string Licence(string file)
        {
            var ua = new Mitevia.DesEncrypt.UserAuthorize();
            ua.XmlPath = file;
            // Both checks are joined with '|', so a file that is no licence gives "False|False".
            return ua.IsUserAuthorize() + "|" + SystemFrameWorks.DoString.IsShouQuan();
        }
    }

    [Collection("site")]
    public class SetupAndLibraryTests
    {
        readonly Site site;
        public SetupAndLibraryTests(Site site) { this.site = site; }

        /// <summary>
        /// The IV the test encrypts with; DesDecryptsWhatTheTestEncrypted expects Decrypt to
        /// recover text encrypted under it.
        /// </summary>
        static readonly byte[] CodeIV = { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };

        /// <summary>
        /// Polls up to 60 times at 500 ms, about 30 seconds. An AggregateException, which is a
        /// request lost while the site restarts, counts as not yet. The final assert calls done
        /// once more without the catch, so a lasting failure shows its own exception.
        /// </summary>
        static void Until(Func<bool> done)
        {
            Func<bool> ask = () => { try { return done(); } catch (AggregateException) { return false; } };
            for (int i = 0; i < 60 && !ask(); i++) Thread.Sleep(500);
            Assert.True(done());
        }

        /// <summary>
        /// A 302 to Error.aspx shows that a rewrite rule caught an address naming an unknown
        /// category; the tests read a 404 as no rule matching.
        /// </summary>
        static bool SentToErrorPage(HttpResponseMessage r)
        {
            return r.StatusCode == HttpStatusCode.Found && r.Headers.Location.ToString().EndsWith("Error.aspx");
        }

        // Mono restarts the site as soon as Web.config changes, without letting running requests end:
        // a request at that moment (even the one that wrote it) may fail. So each change is given time
        // to settle, and an answer lost that way is asked again (running SetUp again changes nothing).
        static HttpResponseMessage SetUp(Client c, string folder)
        {
            // At most five tries. Exceptions are swallowed only on tries 0 to 3, so on the fifth
            // try a failure propagates, and an answer that is not a redirect is returned as it is.
            for (int i = 0; ; i++)
            {
                HttpResponseMessage r = null;
                try { r = c.PostBack("SetUp.aspx", c.GetText("SetUp.aspx"), new Dictionary<string, string> { { "tb_filename", folder }, { "BtSave", "保存" } }); }
                catch (AggregateException) when (i < 4) { }
                // Waiting after every try lets a restart caused by the write settle before the
                // next request or check.
                Thread.Sleep(1500);
                if ((r != null && r.StatusCode == HttpStatusCode.Found) || i == 4) return r;
            }
        }

        // SetUp, on a site of its own: its Web.config change restarts that site.
        [Fact]
        public void SetUpWritesTheSettingsOnceAndTheSiteRunsOnThem()
        {
            using (var fresh = new Site())
            {
                string config = Path.Combine(fresh.Root, "Web.config");
                var doc = new XmlDocument();
                doc.Load(config);
                // Removing these three sections leaves the site without the rewriter section, the
                // settings and the module, which is the state SetUp must rebuild.
                foreach (string x in new[] { "configSections", "appSettings", "system.web/httpModules" })
                {
                    XmlNode n = doc.DocumentElement.SelectSingleNode(x);
                    n.ParentNode.RemoveChild(n);
                }
                doc.Save(config);
                // A stub Web.config in the Web folder; SetUp is expected to delete it.
                File.WriteAllText(fresh.WebPath("Web.config"), "<configuration />");
                var c = fresh.NewClient();
                Thread.Sleep(1500);
                // Without the rewriter, an index_N.html address is a plain 404.
                Until(() => c.Get("index_987654.html").StatusCode == HttpStatusCode.NotFound);

                // The spaces and the quote are expected to be gone from what is written:
                // SetFileName must end up as Web.
                var r = SetUp(c, " W'eb ");
                Assert.Equal(HttpStatusCode.Found, r.StatusCode);
                Assert.EndsWith("admin/login.aspx", r.Headers.Location.ToString());
                Assert.False(File.Exists(fresh.WebPath("Web.config")));
                string written = File.ReadAllText(config);
                Assert.Contains("<section name=\"RewriterConfig\"", written);
                Assert.Contains("<add key=\"accessPath\" value=\"~/Web/database/data.mdb\" />", written);
                Assert.Contains("<add key=\"SetFileName\" value=\"Web\" />", written);
                Assert.Contains("<add name=\"BaseHttpModule\" type=\"mitevia.web.BaseHttpModule,mitevia.web\" />", written);
                // The rewriter, the URLXmlDoc and database settings and the IP module now come from what it wrote.
                Until(() => SentToErrorPage(c.Get("index_987654.html")));

                // A second run with another folder still redirects but must leave Web.config
                // exactly as it was, so the settings are written only once.
                Assert.Equal(HttpStatusCode.Found, SetUp(c, "Other").StatusCode);
                Assert.Equal(written, File.ReadAllText(config));
            }
        }

        [Fact]
        public void IosUpdateTurnsTheUploadColumnIntoMemoOnce()
        {
            // A random name lets the test find its own row among rows left by other tests.
            string name = "ios" + Guid.NewGuid().ToString("N").Substring(0, 8);
            site.Exec("insert into info(name,bid,upload) values('" + name + "',1,'a.txt')");
            // The column is first forced back to VARCHAR(255), so IosUpdate has something to
            // convert whatever earlier runs did.
            Assert.Equal("True", InSite.Call(site, "AlterUpload", "VARCHAR(255)"));
            Assert.Matches(@"upload\s+VARCHAR\(255\)", site.Scalar("select sql from sqlite_master where name='info'"));
            var c = site.NewClient();
            Assert.Contains("更新成功", c.GetText("IosUpdate.aspx"));
            // The update turns upload into TEXT NOT NULL and keeps the values already in it.
            Assert.Matches(@"upload\s+TEXT\s+NOT NULL", site.Scalar("select sql from sqlite_master where name='info'"));
            Assert.Equal("a.txt", site.Scalar("select upload from info where name='" + name + "'"));
            // A second run reports failure, so the page does the change only once.
            Assert.Contains("更新失败", c.GetText("IosUpdate.aspx"));
        }

        // XmlSetSiteInfo, on a copy of SetSiteInfo.xml.
        [Fact]
        public void SiteInfoNodesAreCreatedChangedAndRead()
        {
            // Works on a temporary copy so the site's own settings file is never touched.
            string file = Path.GetTempFileName();
            File.Copy(site.WebPath("SetInfo/SetSiteInfo.xml"), file, true);
            try
            {
                var x = new Mitevia.xml.XmlSetSiteInfo { FilePath = file };
                Assert.True(x.ValidateNode());
                // Adds Extra and two empty Ip nodes under SetSiteInfo. Ip[1] and Ip[2] are XPath
                // positions counted from 1.
                x.CreateNode("SetSiteInfo", new[,] { { "Extra", "a" }, { "Ip", "" }, { "Ip", "" } });
                x.CreateNode("SetSiteInfo/Ip[1]", new[,] { { "Key", "2" }, { "Val", "b" } });
                x.CreateNode("SetSiteInfo/Ip[2]", new[,] { { "Key", "1" }, { "Val", "a" } });
                // Changes an existing node (Extra, from a to c) and sets WebIsHTML in the same
                // call.
                x.ChangeNode("SetSiteInfo", new[,] { { "Extra", "c" }, { "WebIsHTML", "1" } });
                // A new instance reads the file, which proves the changes were saved and not only
                // held in memory.
                DataRow row = new Mitevia.xml.XmlSetSiteInfo { FilePath = file }.ReadNode("SetSiteInfo/Ip[2]");
                Assert.Equal("1a", row["Key"] + "" + row["Val"]);
                // The SortedList is keyed by each Ip's Key, so Ip[2] with Key 1 comes first with
                // a, then Ip[1] with Key 2 with b.
                SortedList ips = x.ReadNode("SetSiteInfo/Ip", "Key", "Val");
                Assert.Equal("a,b", ips.GetByIndex(0) + "," + ips.GetByIndex(1));
                Assert.Equal("c", x.GetSelectNodeText("Extra"));
                Assert.Equal("1", x.GetSelectNodeText("WebIsHTML"));
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void SiteInfoMissingNodesLeaveTheFileAsItWas()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<R></R>");
            try
            {
                var x = new Mitevia.xml.XmlSetSiteInfo { FilePath = file };
                // "<R></R>" has no SetSiteInfo node, so validation fails.
                Assert.False(x.ValidateNode());
                // Reading a path that is not there gives null instead of throwing.
                Assert.Null(x.ReadNode("R/None"));
                // The file must stay exactly as written, so neither call saved anything.
                Assert.Equal("<R></R>", File.ReadAllText(file));
            }
            finally { File.Delete(file); }
        }

        // XmlProvider.ChangeLookForNode on the site's rules file; the rewriter and the links follow.
        [Fact]
        public void PostfixChangeMovesTheRewriteAndTheLinks()
        {
            string file = site.WebPath("SetInfo/URLRewriter.xml");
            byte[] before = File.ReadAllBytes(file);
            try
            {
                // The first LookFor now ends in .aspx and GetPostfix gives ".aspx", which is what
                // the front pages add to their links.
                Assert.Equal(@"~/Web/index_(\d+).aspx .aspx", InSite.Call(site, "ChangePostfix", "postfix", "aspx"));
                var c = site.NewClient();
                // The rewriter follows the changed file straight away: the .aspx address is
                // caught, while the old .html address is a 404.
                Assert.True(SentToErrorPage(c.Get("index_987654.aspx")));
                Assert.Equal(HttpStatusCode.NotFound, c.Get("index_987654.html").StatusCode);
            }
            finally { File.WriteAllBytes(file, before); }
        }

        // XmlProv.LookForAndSendToNode moves the rules under another folder, and back.
        [Fact]
        public void RulesMoveUnderAnotherFolderAndBack()
        {
            string file = site.WebPath("SetInfo/URLRewriter.xml");
            byte[] before = File.ReadAllBytes(file);
            try
            {
                // Moving to Shop changes the folder in both LookFor and SendTo.
                Assert.Equal(@"~/Shop/index_(\d+).html ~/Shop/index.aspx?typeId=$1", InSite.Call(site, "MoveRules", "Shop"));
                // Under Shop the Web address no longer matches any rule and gives a 404.
                Assert.Equal(HttpStatusCode.NotFound, site.NewClient().Get("index_987654.html").StatusCode);
                // Moving back restores the Web rules, and the rewrite catches the address again.
                Assert.Equal(@"~/Web/index_(\d+).html ~/Web/index.aspx?typeId=$1", InSite.Call(site, "MoveRules", "Web"));
                Assert.True(SentToErrorPage(site.NewClient().Get("index_987654.html")));
            }
            finally { File.WriteAllBytes(file, before); }
        }

        void AddContent(string name, int market)
        {
            // The content text has surrounding spaces and a quote doubled for SQL; the import is
            // expected to trim it and turn the quote into a double quote.
            site.Exec("insert into content(shopxpptname,zhuang,isbn,shopxpptcontent,shichangjia,shopxphyjia,shopxpvjia,shopxpse_id,shopxpbe_id,upfilepic,bh) " +
                "values('" + name + "','Z1','I1',' it''s ','" + market + "',45,40,3,4,'P1.jpg','B1')");
        }

        [Fact]
        public void ProductsAreImportedThenDiscounted()
        {
            string name = "sps" + Guid.NewGuid().ToString("N").Substring(0, 8);
            AddContent(name, 50);
            try
            {
                Assert.Equal("True", InSite.Call(site, "ImportProducts"));
                string where = " from shopxp_product where shopxpptname='" + name + "'";
                // Expected import: dazhe 9.0 for a market price of 50, stock 100, trimmed text
                // with the quote replaced, the picture kept, p1 to p4 each set from zhuang, and
                // both ids and the code carried over.
                Assert.Equal("9.0|100|it\"s|P1.jpg|Z1Z1Z1Z1|3|4|B1", site.Scalar("select dazhe||'|'||kucun||'|'||shopxpptcontent||'|'||upfilepic||'|'||p1||p2||p3||p4||'|'||shopxpse_id||'|'||shopxpbe_id||'|'||bh" + where));
                Assert.Equal("True", InSite.Call(site, "ApplyDiscount"));
                // ApplyDiscount turns dazhe 9.0 into 0.9, rounded here to two places, and fills
                // the unit and bh1.
                Assert.Equal("0.9|件|商品编号", site.Scalar("select round(dazhe,2)||'|'||productdanwei||'|'||bh1" + where));
            }
            finally { site.Exec("delete from content where shopxpptname='" + name + "'"); }
        }

        [Fact]
        public void ImportWithAZeroMarketPriceOrACommaCultureImportsEveryRow()
        {
            // bad is good with a prefix, so both names are unique and one IN clause finds both
            // rows.
            string good = "spg" + Guid.NewGuid().ToString("N").Substring(0, 8), bad = "spz" + good;
            AddContent(good, 50);
            AddContent(bad, 0);
            try
            {
                // Under de-DE the decimal separator is a comma. Both rows must still be imported:
                // 50 gives 9.0, and a market price of 0 gives 10.0 rather than stopping the
                // import.
                Assert.Equal("True", InSite.Call(site, "ImportProductsIn", "de-DE"));
                Assert.Equal("9.0|10.0", site.Scalar("select group_concat(dazhe,'|') from (select dazhe from shopxp_product where shopxpptname in ('" + good + "','" + bad + "') order by dazhe)"));
            }
            finally { site.Exec("delete from content where shopxpptname in ('" + good + "','" + bad + "')"); }
        }

        static string Des(string value, string key, byte[] iv)
        {
            byte[] b = Encoding.UTF8.GetBytes(value);
            // DESCryptoServiceProvider uses CBC with PKCS7 padding by default; the key must be
            // exactly 8 bytes, which "k9Tz!q2w" is in UTF-8.
            return Convert.ToBase64String(new DESCryptoServiceProvider().CreateEncryptor(Encoding.UTF8.GetBytes(key), iv).TransformFinalBlock(b, 0, b.Length));
        }

        // DES with keys and values made here.
        [Fact]
        public void DesDecryptsWhatTheTestEncrypted()
        {
            // The text was encrypted under "k9Tz!q2w" but Decrypt is given "k9Tz!q2wMORE", so
            // Decrypt is expected to use only the first 8 characters of its key.
            Assert.Equal("订单 order", new Mitevia.DesEncrypt.DesEncrypt().Decrypt(Des("订单 order", "k9Tz!q2w", CodeIV), "k9Tz!q2wMORE"));
            // DESDecrypt pads key and IV with 12345678 and drops one filler after each of the first eight characters.
            string b64 = Des("order 2", "ab123456", Encoding.UTF8.GetBytes("cd123456"));
            var filled = new StringBuilder();
            // Puts '*' after each of the first eight Base64 characters, so "AbCdEfGh..." becomes
            // "A*b*C*d*E*f*G*h*...".
            for (int i = 0; i < 8; i++) filled.Append(b64[i]).Append('*');
            Assert.Equal("order 2", Mitevia.DesEncrypt.DesEncrypt.DESDecrypt(filled + b64.Substring(8), "ab", "cd"));
        }

        [Fact]
        public void DesFailuresReturnTextAndNeverThrow()
        {
            // Input too short to hold the fillers gives an empty string instead of an exception.
            Assert.Equal("", Mitevia.DesEncrypt.DesEncrypt.DESDecrypt("tooShort", "ab", "cd"));
            // After the fillers are dropped, 24 '*' leave text that is not Base64, and the result
            // is again an empty string.
            Assert.Equal("", Mitevia.DesEncrypt.DesEncrypt.DESDecrypt(new string('*', 24), "ab", "cd"));
            string b64 = Des("order 3", "k9Tz!q2w", CodeIV);
            // With a wrong key, Decrypt returns the runtime's padding error message as its result
            // instead of throwing.
            Assert.Equal("Bad PKCS7 padding. Invalid length 9.", new Mitevia.DesEncrypt.DesEncrypt().Decrypt(b64, "other!!k"));
        }

        // The shipped licence file holds no licence, and one holding values that don't decrypt is no licence either.
        [Fact]
        public void SiteIsUnlicensed()
        {
            // The shipped file must fail both checks.
            Assert.Equal("False|False", InSite.Call(site, "Licence", site.WebPath("SetInfo/Authorized_pelletro.xml")));
            string file = Path.GetTempFileName();
            // Well-formed licence XML whose values don't decrypt must fail both checks as well.
            File.WriteAllText(file, "<Authorized><AuthorizedInfo><AuthorizedIP>not a licence, just text</AuthorizedIP>" +
                "<PoweredBy>x</PoweredBy><WebServerIP>y</WebServerIP></AuthorizedInfo></Authorized>");
            try { Assert.Equal("False|False", InSite.Call(site, "Licence", file)); }
            finally { File.Delete(file); }
        }
    }
}
