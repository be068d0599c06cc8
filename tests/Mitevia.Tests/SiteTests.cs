using System.Net;
using Xunit;

namespace Mitevia.Tests
{
    [Collection("site")]
    public class SiteTests
    {
        readonly Site site;
        public SiteTests(Site site) { this.site = site; }

        [Fact]
        public void LoginPageIsServed()
        {
            var r = site.NewClient().Get("admin/login.aspx");
            Assert.Equal(HttpStatusCode.OK, r.StatusCode);
            string html = r.Content.ReadAsStringAsync().Result;
            Assert.Contains("txtUserName", html);
            Assert.Contains("NumCode.aspx", html);
        }

        [Fact]
        public void FrontPageOfMissingCategorySendsToErrorPage()
        {
            var c = site.NewClient();
            var r = c.Get("index.aspx?typeId=987654");
            Assert.Equal(HttpStatusCode.Found, r.StatusCode);
            Assert.EndsWith("Error.aspx", r.Headers.Location.ToString());
            Assert.Equal(HttpStatusCode.OK, c.Get("Error.aspx").StatusCode);
        }
    }
}
