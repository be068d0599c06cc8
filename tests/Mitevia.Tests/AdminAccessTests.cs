/*
 * Runs the admin area of the live site end to end through the shared Site fixture. It covers the
 * captcha image and login form, the userInfo cookie and its VisitList rights, the frame menu, the
 * error page, the expired-session answer, logout, password change, and adding, editing and
 * deleting administrators. Each test makes its own account with a random name, so no test depends
 * on another's users. Results are checked in the returned HTML and headers and also directly in
 * the admin table. Rules.CheckUser wraps Buss_User.CheckUser and returns its bool as text, which
 * the tests reach by name through InSite.Call and compare with "True" and "False".
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Bussiness;
using Xunit;
using static Mitevia.Tests.Check;

namespace Mitevia.Tests
{
    public static partial class Rules
    {
        public static string CheckUser(string user, string pass)
        {
            return new Buss_User().CheckUser(user, pass).ToString();
        }
    }

    /// <summary>
    /// Because these tests are in the xUnit "site" collection, they do not run in parallel with
    /// other tests of that collection, and each gets the same Site instance through its
    /// constructor.
    /// </summary>
    [Collection("site")]
    public class AdminAccessTests
    {
        /// <summary>
        /// This is the page text for a refused captcha; tests look for it to tell a captcha failure
        /// from a password failure.
        /// </summary>
        const string WrongCode = "请输入正确的验证码..";
        readonly Site site;
        public AdminAccessTests(Site site) { this.site = site; }

        /// <summary>
        /// Builds the name from "u" plus ten hex digits of a new GUID and stores Md5(pass), the
        /// form the site compares at login. The values are spliced into the SQL text, so pass and
        /// visits must hold no single quote.
        /// </summary>
        string NewUser(string pass, string visits)
        {
            string name = "u" + Guid.NewGuid().ToString("N").Substring(0, 10);
            site.Exec("insert into admin(admin,pass,Visits) values('" + name + "','" + Md5(pass) + "','" + visits + "')");
            return name;
        }

        /// <summary>
        /// Pairs alternate arguments into form fields: Fields("a","1","b","2") gives a=1 and b=2. A
        /// repeated key keeps its last value, and an odd count throws IndexOutOfRangeException on
        /// the last key.
        /// </summary>
        static Dictionary<string, string> Fields(params string[] kv)
        {
            var d = new Dictionary<string, string>();
            for (int i = 0; i < kv.Length; i += 2) d[kv[i]] = kv[i + 1];
            return d;
        }

        [Fact]
        public void CaptchaIsAnImageAndAWrongCodeIsRefused()
        {
            var c = site.NewClient();
            var img = c.Get("admin/NumCode.aspx");
            Assert.Equal("image/jpeg", img.Content.Headers.ContentType.MediaType.ToLowerInvariant());
            // Decoding the bytes shows that the answer is a real bitmap, not an error page
            // labelled as JPEG.
            using (var bmp = new Bitmap(new MemoryStream(img.Content.ReadAsByteArrayAsync().Result)))
                Assert.Equal(46, bmp.Width);
            var r = c.PostLogin("admin", "admin", "####");
            Assert.Contains(WrongCode, Text(r));
            // A refused login must not set a userInfo cookie, so the client stays logged out.
            Assert.False(r.Headers.Contains("Set-Cookie") && r.Headers.GetValues("Set-Cookie").Any(v => v.StartsWith("userInfo")));
            // without a code in the session (no image loaded, or the session ended) the code is wrong
            Assert.Contains(WrongCode, Text(site.NewClient().PostLogin("admin", "admin", "ABCD")));
        }

        [Fact]
        public void LoginRefusesAWrongPasswordAndAGoodOneSetsTheCookie()
        {
            string user = NewUser("pw1", "0,6");
            var c = site.NewClient();
            // a wrong password is refused, and the code read for it is good for that one try only
            string code = null;
            // Captcha.Read can misread, so up to three images are tried. Only a post that gets
            // past the captcha to the password message proves that the code was read right.
            for (int i = 0; i < 3 && code == null; i++)
            {
                string read = Captcha.Read(c.Get("admin/NumCode.aspx").Content.ReadAsByteArrayAsync().Result);
                if (Text(c.PostLogin(user, "nope", read)).Contains("用户名或密码错误.")) code = read;
            }
            Assert.NotNull(code);
            Assert.Contains(WrongCode, Text(c.PostLogin(user, "pw1", code)));
            var r = c.LogIn(user, "pw1");
            Assert.Equal(HttpStatusCode.Found, r.StatusCode);
            Assert.EndsWith("/admin/index.aspx", r.Headers.Location.ToString());
            string cookie = r.Headers.GetValues("Set-Cookie").Single(v => v.StartsWith("userInfo="));
            // The cookie holds an eight-digit master_cookies value, the user name and the rights
            // exactly as given to NewUser, in that order.
            Assert.Matches("^userInfo=master_cookies=\\d{8}&username=" + user + "&VisitList=0,6;", cookie);
        }

        [Fact]
        public void CheckUserAcceptsOnlyTheRightPassword()
        {
            string user = NewUser("secret", "0");
            Assert.Equal("True", InSite.Call(site, "CheckUser", user, "secret"));
            // "Secret" differs only in case, so the password check is case-sensitive; a name with
            // an extra x matches no row.
            Assert.Equal("False", InSite.Call(site, "CheckUser", user, "Secret"));
            Assert.Equal("False", InSite.Call(site, "CheckUser", user + "x", "secret"));
        }

        [Fact]
        public void FrameMenuExpiredLoginAndMissingRight()
        {
            var c = site.NewClient();
            c.LogIn("admin", "admin");
            string frame = c.GetText("admin/index.aspx");
            Assert.Contains("src=\"top.aspx\"", frame);
            Assert.Contains("src=\"left.aspx\"", frame);
            string menu = c.GetText("admin/left.aspx");
            // Logged in as admin, the menu must link all of these pages, including the logout
            // link.
            foreach (string page in new[] { "FormType.aspx", "Template.aspx", "Config.aspx", "admin.aspx", "ChangePassWord.aspx", "index.aspx?action=exit" })
                Assert.Contains("href=\"" + page + "\"", menu);
            Assert.DoesNotContain("页面已过期", menu);
            // a page that fails shows the message as text and leaves the stack trace to the error log
            string error = c.GetText("admin/FeedBack.aspx?bid=<b>1</b>");
            Assert.Contains("Page Error", error);
            // The markup sent in the query must not come back unescaped in the page.
            Assert.DoesNotContain("<b>1</b>", error);
            Assert.DoesNotContain("Stack Trace", error);
            // The log line holds the requested path with its query, followed by the exception,
            // whose type name starts with "System.".
            Assert.Contains("FeedBack.aspx?bid=<b>1</b> System.", File.ReadAllText(site.WebPath("error.txt")));

            // A fresh client has no cookie, so left.aspx answers only with the expiry alert that
            // moves the top frame to login.aspx, and it shows no menu.
            string expired = site.NewClient().GetText("admin/left.aspx");
            Assert.Contains("页面已过期，请重新登录。');top.location.href='login.aspx'", expired);
            Assert.DoesNotContain("FormType.aspx", expired);

            var limited = site.NewClient();
            // Rights "0,6" lack the right that admin.aspx and add_FormList.aspx need, so both
            // answer with a 302 to VisitError.aspx.
            limited.LogIn(NewUser("pw6", "0,6"), "pw6");
            var r = limited.Get("admin/admin.aspx");
            Assert.Equal(HttpStatusCode.Found, r.StatusCode);
            Assert.EndsWith("VisitError.aspx", r.Headers.Location.ToString());
            Assert.EndsWith("VisitError.aspx", limited.Get("admin/add_FormList.aspx?id=1&fid=1&FieldName=&typeName=a").Headers.Location.ToString());
            Assert.Contains("没有访问此页面的权限", limited.GetText("admin/VisitError.aspx"));

            // Rights come from the logged-in user, not from a VisitList written into the cookie.
            var forged = site.NewClient();
            forged.Cookies.Add(forged.Url("/"), new Cookie("userInfo", "master_cookies=12345678&username=admin&VisitList=9"));
            Assert.EndsWith("VisitError.aspx", forged.Get("admin/admin.aspx").Headers.Location.ToString());
        }

        [Fact]
        public void LogoutClearsTheCookieAndGoesToTheFrontPage()
        {
            var c = site.NewClient();
            c.LogIn("admin", "admin");
            // The answer to exit is a script to the front page plus a Set-Cookie that empties
            // userInfo and carries an expires attribute.
            var r = c.Get("admin/index.aspx?action=exit");
            Assert.Contains("location.href='../index.aspx'", Text(r));
            Assert.Contains(r.Headers.GetValues("Set-Cookie"), v => v.StartsWith("userInfo=;") && v.Contains("expires="));

            // WebIsHTML is switched in the settings file that the whole site shares, so the saved
            // text is written back in finally even when an assertion fails.
            string file = site.WebPath("SetInfo/SetSiteInfo.xml"), saved = File.ReadAllText(file);
            try
            {
                File.WriteAllText(file, saved.Replace("<WebIsHTML>0<", "<WebIsHTML>1<"));
                // The client logs in again because the exit above cleared its cookie.
                c.LogIn("admin", "admin");
                Assert.Contains("location.href='../index.html'", c.GetText("admin/index.aspx?action=exit"));
                // index.html is rewritten to index.aspx: the same answer (first category, or Error.aspx when there is none)
                var direct = c.Get("index.aspx");
                var html = c.Get("index.html");
                Assert.Equal(direct.StatusCode, html.StatusCode);
                Assert.Equal(direct.Headers.Location, html.Headers.Location);
            }
            finally { File.WriteAllText(file, saved); }
        }

        [Fact]
        public void ChangePasswordChecksOldAndRepeatedPassword()
        {
            // With rights "6" the user can open ChangePassWord.aspx, which shows the logged-in
            // name in a span.
            string user = NewUser("old1", "6");
            var c = site.NewClient();
            Assert.Equal(HttpStatusCode.Found, c.LogIn(user, "old1").StatusCode);
            string page = c.GetText("admin/ChangePassWord.aspx");
            Assert.Contains(">" + user + "</span>", page);
            // Every post uses the same fetched page. The order of the calls below matters: after
            // the successful change, old1 no longer works, so that case must come last.
            Func<string, string, string, string> post = (old, n1, n2) => Text(c.PostBack("admin/ChangePassWord.aspx", page,
                Fields("txtOldPss", old, "txtNewPss", n1, "txtSubPss", n2, "btnSub", "修改")));
            Assert.Contains("alert('旧密码输入错误.')", post("bad", "new1", "new1"));
            Assert.Contains("alert('两次输入的密码不同.')", post("old1", "new1", "new2"));
            Assert.Contains("alert('修改成功.')", post("old1", "new1", "new1"));
            // A new client logs in with the new password, which shows that the change was stored.
            Assert.Equal(HttpStatusCode.Found, site.NewClient().LogIn(user, "new1").StatusCode);
        }

        /// <summary>
        /// Finds the postback target of a grid link: the first __doPostBack after the cell holding
        /// the user's name whose target ends with command, such as a name ending in lbtnEdit. The
        /// &amp;#39; is the HTML-encoded quote, and Singleline lets .*? cross rows. A missing row
        /// or link fails the test.
        /// </summary>
        static string RowCommand(string list, string user, string command)
        {
            var m = Regex.Match(list, "<td>" + user + "</td>.*?__doPostBack\\(&#39;([^&]+" + command + ")&#39;", RegexOptions.Singleline);
            Assert.True(m.Success, command + " of " + user);
            return m.Groups[1].Value;
        }

        [Fact]
        public void AdministratorsAddListEditDelete()
        {
            var c = site.NewClient();
            c.LogIn("admin", "admin");
            string name = "a" + Guid.NewGuid().ToString("N").Substring(0, 10);
            string add = c.GetText("admin/add_admin.aspx");
            // Posts the add or edit form for name with both password boxes, one CBList_Visit$n box
            // per ticked right, and HF_Pwd copied from a fresh GET of the page. A null password
            // resends whatever the edit form shows, so the stored password is kept.
            Func<string, string, string, string[], string> save = (page, p1, p2, rights) =>
            {
                var f = Fields("txtUserName", name, "txtPassWord", p1, "txtSubPass", p2, "Button1", "保存");
                foreach (string v in rights) f["CBList_Visit$" + v] = v;
                string html = c.GetText(page);
                f["HF_Pwd"] = Regex.Match(html, "name=\"HF_Pwd\" value=\"([^\"]*)\"").Groups[1].Value; // id comes before name here
                if (p1 == null) // the password as the edit form shows it, left unchanged
                    f["txtPassWord"] = f["txtSubPass"] = Regex.Match(html, "name=\"txtPassWord\"[^>]*value=\"([^\"]*)\"").Groups[1].Value;
                return Text(c.PostBack(page, html, f));
            };
            // These run in order: the successful add must come before the duplicate check, which
            // needs the user to exist already.
            Assert.Contains("alert('用户名或者密码错误！')", save("admin/add_admin.aspx", "", "", new string[0]));
            Assert.Contains("alert('两次输入的密码不一致！')", save("admin/add_admin.aspx", "p1", "p2", new string[0]));
            Assert.Contains("alert('添加成功.')", save("admin/add_admin.aspx", "p1", "p1", new[] { "0", "6" }));
            // The row must hold the MD5 of p1 and the ticked rights joined by a comma; || is
            // SQLite's string concatenation.
            Assert.Equal(Md5("p1") + "|0,6", site.Scalar("select pass||'|'||Visits from admin where admin='" + name + "'"));
            Assert.Contains("alert('用户已存在.')", save("admin/add_admin.aspx", "p1", "p1", new string[0]));

            string list = c.GetText("admin/admin.aspx");
            string id = site.Scalar("select id from admin where admin='" + name + "'");
            // Clicking the row's edit link answers with a script that moves to add_admin.aspx with
            // that row's id.
            var edit = c.PostBack("admin/admin.aspx", list, Fields("__EVENTTARGET", RowCommand(list, name, "lbtnEdit")));
            Assert.Contains("location.href='add_admin.aspx?id=" + id + "'", Text(edit));
            string form = c.GetText("admin/add_admin.aspx?id=" + id);
            Assert.Contains("value=\"" + name + "\"", form);
            Assert.Contains("checked=\"checked\" value=\"6\"", form);
            // The edit form must not show the stored hash.
            Assert.DoesNotContain(Md5("p1"), form);
            // Resending the password as shown changes only the rights, to 9; the hash of p1 must
            // stay unchanged.
            Assert.Contains("alert('修改成功.')", save("admin/add_admin.aspx?id=" + id, null, null, new[] { "9" }));
            Assert.Equal(Md5("p1") + "|9", site.Scalar("select pass||'|'||Visits from admin where id=" + id));

            list = c.GetText("admin/admin.aspx");
            Assert.Contains("alert('删除成功.')", Text(c.PostBack("admin/admin.aspx", list, Fields("__EVENTTARGET", RowCommand(list, name, "lbtnDel")))));
            Assert.Equal("0", site.Scalar("select count(*) from admin where admin='" + name + "'"));
        }

        [Fact]
        public void EditingYourselfClearsTheCookie()
        {
            // Rights "9" let this user open add_admin.aspx for their own row.
            string user = NewUser("me", "9");
            string id = site.Scalar("select id from admin where admin='" + user + "'");
            var c = site.NewClient();
            c.LogIn(user, "me");
            string page = "admin/add_admin.aspx?id=" + id;
            // Saving your own record with a new password sends the whole frame to Login.aspx and
            // empties the userInfo cookie; the new password is then accepted by CheckUser.
            var r = c.PostBack(page, c.GetText(page), Fields("txtUserName", user, "txtPassWord", "me2", "txtSubPass", "me2", "CBList_Visit$9", "9", "Button1", "保存"));
            Assert.Contains("top.window.location.href='Login.aspx'", Text(r));
            Assert.Contains(r.Headers.GetValues("Set-Cookie"), v => v.StartsWith("userInfo=;"));
            Assert.Equal("True", InSite.Call(site, "CheckUser", user, "me2"));
        }
    }
}
