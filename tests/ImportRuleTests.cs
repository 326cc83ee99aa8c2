using Xunit;

namespace EvlaLor.Tests
{
    /// <summary>The rules the two imports rest on.</summary>
    public class ImportRuleTests
    {
        [Fact]
        public void tb_xml2mdb_drops_only_the_empty_Rate_column()
        {
            using (TestDatabase db = new TestDatabase())
            {
                string xml = db.DataWith("bid.xml", " Rate=\"1.85\"", " Rate=\"\"");
                Assert.Equal(1, TestDatabase.Call("tb_xml2mdb", db.Mdb, xml));
                Assert.Equal(new[] { "|1.20|0.00" }, db.Column("select ifnull(Rate, '')||'|'||LaborRate||'|'||MaterialRate from BQItem where Code = '010101001001'"));
            }
        }
    }
}
