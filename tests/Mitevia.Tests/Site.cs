using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Web.Hosting;
using Xunit;

namespace Mitevia.Tests
{
    /// <summary>
    /// The site started by start.sh from a temporary copy of the application root, with its own
    /// database and port, so no tracked file changes. Shared by every test class.
    /// </summary>
    public class Site : IDisposable
    {
        public static readonly string Repo = FindRepo();
        public readonly string Root;
        public readonly string Run;
        public readonly string BaseUrl;
        readonly int port;

        public Site()
        {
            string temp = Path.Combine(Path.GetTempPath(), "mitevia-test-" + Guid.NewGuid().ToString("N"));
            Root = Path.Combine(temp, "root");
            Run = Path.Combine(temp, "run");
            Copy(Path.Combine(Repo, "src/Mitevia"), Root);
            port = FreePortPair();
            BaseUrl = "http://127.0.0.1:" + port + "/Web/";
            Shell("start.sh");
        }

        public string Db { get { return Path.Combine(Root, "Web/database/data.mdb"); } }

        public string WebPath(string relative) { return Path.Combine(Root, "Web", relative); }

        /// <summary>A client with its own cookies; redirects are not followed so tests can see them.</summary>
        public Client NewClient() { return new Client(BaseUrl); }

        /// <summary>Runs a query on the site's database and returns the first column of the first row.</summary>
        public string Scalar(string sql)
        {
            // WAL as the site's connections use it: the default open would switch the file back to
            // a rollback journal, which fails while the site holds a reader open.
            using (var conn = new Mono.Data.Sqlite.SqliteConnection("Data Source=" + Db + ";Journal Mode=WAL"))
            {
                conn.Open();
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    object o = cmd.ExecuteScalar();
                    return o == null || o is DBNull ? null : Convert.ToString(o, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
        }

        public void Exec(string sql) { Scalar(sql); }

        void Shell(string args)
        {
            var psi = new ProcessStartInfo("bash", Path.Combine(Repo, "start.sh") + (args == "start.sh" ? "" : " " + args));
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            psi.EnvironmentVariables["MITEVIA_ROOT"] = Root;
            psi.EnvironmentVariables["MITEVIA_RUN"] = Run;
            psi.EnvironmentVariables["MITEVIA_PORT"] = port.ToString();
            using (var p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0)
                    throw new Exception("start.sh failed: " + output);
            }
        }

        public void Dispose()
        {
            Shell("stop");
            try { Directory.Delete(Path.GetDirectoryName(Root), true); } catch (IOException) { }
        }

        static int FreePortPair()
        {
            for (int i = 0; i < 50; i++)
            {
                var l = new TcpListener(IPAddress.Loopback, 0);
                l.Start();
                int p = ((IPEndPoint)l.LocalEndpoint).Port;
                l.Stop();
                if (p >= 65535) continue;
                try { var l2 = new TcpListener(IPAddress.Loopback, p + 1); l2.Start(); l2.Stop(); return p; }
                catch (SocketException) { }
            }
            throw new Exception("no free port pair");
        }

        static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from))
            {
                string name = Path.GetFileName(f);
                if (name.StartsWith("data.mdb") || name == "error.txt") continue;
                File.Copy(f, Path.Combine(to, name));
            }
            foreach (string d in Directory.GetDirectories(from))
            {
                if (Path.GetFileName(d) == "Upload") { Directory.CreateDirectory(Path.Combine(to, "Upload")); continue; }
                Copy(d, Path.Combine(to, Path.GetFileName(d)));
            }
        }

        static string FindRepo()
        {
            string d = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(d, "start.sh")))
                d = Path.GetDirectoryName(d);
            return d;
        }
    }

    /// <summary>Small helpers the test files share.</summary>
    public static class Check
    {
        public static string Text(HttpResponseMessage r) { return r.Content.ReadAsStringAsync().Result; }

        /// <summary>Upper-case hex MD5 of the text's UTF-8 bytes.</summary>
        public static string Md5(string s)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
                return string.Concat(System.Linq.Enumerable.Select(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(s)), b => b.ToString("X2")));
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<Site> { }

    /// <summary>An HTTP client that keeps cookies and posts ASP.NET forms back with their hidden fields.</summary>
    public class Client
    {
        public readonly HttpClient Http;
        public readonly CookieContainer Cookies = new CookieContainer();
        readonly string baseUrl;

        public Client(string baseUrl)
        {
            this.baseUrl = baseUrl;
            Http = new HttpClient(new HttpClientHandler { CookieContainer = Cookies, AllowAutoRedirect = false });
            Http.Timeout = TimeSpan.FromMinutes(3);
        }

        public Uri Url(string path) { return new Uri(new Uri(baseUrl), path); }

        public HttpResponseMessage Get(string path) { return Http.GetAsync(Url(path)).Result; }

        public string GetText(string path)
        {
            var r = Get(path);
            return r.Content.ReadAsStringAsync().Result;
        }

        /// <summary>Posts the page's form back: its hidden fields plus the given fields.</summary>
        public HttpResponseMessage PostBack(string path, string page, IDictionary<string, string> fields)
        {
            var all = HiddenFields(page);
            foreach (var kv in fields) all[kv.Key] = kv.Value;
            return Http.PostAsync(Url(path), new FormUrlEncodedContent(all)).Result;
        }

        public static Dictionary<string, string> HiddenFields(string page)
        {
            var d = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                d[m.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[2].Value);
            return d;
        }

        public HttpResponseMessage PostLogin(string user, string pass, string code)
        {
            return PostBack("admin/login.aspx", GetText("admin/login.aspx"), new Dictionary<string, string> {
                { "txtUserName", user }, { "txtPassWord", pass }, { "txtCode", code }, { "ImageButton1.x", "3" }, { "ImageButton1.y", "3" } });
        }

        /// <summary>Logs in through the login page, reading the captcha NumCode.aspx put in this client's session.</summary>
        public HttpResponseMessage LogIn(string user, string pass)
        {
            for (int i = 0; ; i++)
            {
                var r = PostLogin(user, pass, Captcha.Read(Get("admin/NumCode.aspx").Content.ReadAsByteArrayAsync().Result));
                // The login cookie's VisitList holds raw commas, which a CookieContainer refuses (a
                // browser keeps them): it goes on as a header of its own beside the container's cookies.
                IEnumerable<string> set;
                string cookie = r.Headers.TryGetValues("Set-Cookie", out set) ? set.FirstOrDefault(v => v.StartsWith("userInfo=")) : null;
                if (cookie != null)
                {
                    Http.DefaultRequestHeaders.Remove("Cookie");
                    Http.DefaultRequestHeaders.Add("Cookie", cookie.Split(';')[0]);
                }
                if (i == 2 || !Check.Text(r).Contains("请输入正确的验证码..")) return r;
            }
        }
    }
}

namespace Mitevia.Tests
{
    /// <summary>
    /// Runs a static method of this assembly inside an ASP.NET application domain on the site's
    /// copy, with a request of its own, so the project's classes find HttpContext, MapPath and the
    /// site's Web.config as they do when the site runs them.
    /// </summary>
    public class InSite : System.MarshalByRefObject
    {
        static InSite host;

        public static string Call(Site site, string method, params string[] args)
        {
            if (host == null)
            {
                System.IO.File.Copy(typeof(InSite).Assembly.Location, System.IO.Path.Combine(site.Root, "bin", "Mitevia.Tests.dll"), true);
                host = (InSite)System.Web.Hosting.ApplicationHost.CreateApplicationHost(typeof(InSite), "/", site.Root);
            }
            return host.Invoke(method, args);
        }

        public string Invoke(string method, string[] args)
        {
            System.Web.HttpContext.Current = new System.Web.HttpContext(new System.Web.Hosting.SimpleWorkerRequest("Web/index.aspx", "", System.IO.TextWriter.Null));
            var m = typeof(InSite).Assembly.GetType("Mitevia.Tests.Rules").GetMethod(method);
            return (string)m.Invoke(null, args);
        }

        public override object InitializeLifetimeService() { return null; }
    }
}

namespace Mitevia.Tests
{
    /// <summary>Reads NumCode.aspx's image by drawing candidate texts as NumCode draws them and keeping the closest.</summary>
    static class Captcha
    {
        const string Chars = "0123456789ABCDEFGHIJKLMNOPQRSTUWXYZ";

        static Bitmap Draw(string s)
        {
            var b = new Bitmap(46, 20);
            using (var g = Graphics.FromImage(b))
            using (var f = new Font("Arial", 9, FontStyle.Bold))
            {
                g.Clear(Color.White);
                g.DrawString(s, f, Brushes.Black, 6, 3);
            }
            return b;
        }

        // Squared difference, over the whole image or only up to the candidate's last inked column.
        static long Diff(Bitmap img, Bitmap cand, bool whole)
        {
            int right = 0;
            for (int x = 0; x < cand.Width; x++)
                for (int y = 0; y < cand.Height; y++)
                    if (cand.GetPixel(x, y).G < 128) right = x;
            long d = 0;
            for (int x = 0; x <= (whole ? img.Width - 1 : right); x++)
                for (int y = 0; y < img.Height; y++) { int v = img.GetPixel(x, y).G - cand.GetPixel(x, y).G; d += v * v; }
            return d;
        }

        public static string Read(byte[] jpeg)
        {
            using (var img = new Bitmap(new MemoryStream(jpeg)))
            {
                var beam = new List<string> { "" };
                for (int i = 0; i < 4; i++)
                {
                    var next = new List<Tuple<long, string>>();
                    foreach (string s in beam)
                        foreach (char ch in Chars)
                            using (var cand = Draw(s + ch)) next.Add(Tuple.Create(Diff(img, cand, i == 3), s + ch));
                    next.Sort();
                    beam = next.Take(12).Select(t => t.Item2).ToList();
                }
                return beam[0];
            }
        }
    }
}
