/*
 * Calls data-layer queries inside the site's application domain through InSite.Call, then compares
 * their comma-joined results with rows the tests insert directly into the database.
 */
using System.Data;
using System.Linq;
using Bussiness;
using DataAccess;
using Xunit;

namespace Mitevia.Tests
{
    /// <summary>Run inside the site's application domain through InSite.Call; each returns text to check. Each test file may add its own part.</summary>
    public static partial class Rules
    {
        public static string TopQuery()
        {
            DataSet ds = new Buss_FormType().ViewAllFormType(2);
            // Returns the names of the rows ViewAllFormType(2) gives, in its order.
            return string.Join(",", ds.Tables[0].Rows.Cast<DataRow>().Select(r => r["name"].ToString()));
        }

        public static string NamedMarkers(string name, string bid)
        {
            // getInfo filters on both name and bid, so only matching rows' ids come back.
            DataTable dt = new Buss_Form().getInfo(name, int.Parse(bid));
            return string.Join(",", dt.Rows.Cast<DataRow>().Select(r => r["id"].ToString()));
        }
    }

    [Collection("site")]
    public class DataTests
    {
        readonly Site site;
        public DataTests(Site site) { this.site = site; }

        [Fact]
        public void AccessTopQueryReturnsFirstRowsInOrder()
        {
            // Negative px values put these rows ahead of any others; the expected "topA,topB"
            // means two rows come back in ascending px.
            site.Exec("insert into bd_stype(name,px,see) values('topC',-7,0),('topA',-9,0),('topB',-8,0)");
            Assert.Equal("topA,topB", InSite.Call(site, "TopQuery"));
        }

        [Fact]
        public void NamedMarkersAreBoundByPosition()
        {
            // Of the three rows only N1 with bid 7 matches both values, so exactly one id is
            // expected.
            site.Exec("insert into info(name,bid) values('N1',7),('N1',8),('N2',7)");
            string id = site.Scalar("select id from info where name='N1' and bid=7");
            Assert.Equal(id, InSite.Call(site, "NamedMarkers", "N1", "7"));
        }
    }
}
