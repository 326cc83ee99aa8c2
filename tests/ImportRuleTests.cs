using Xunit;

namespace EvlaLor.Tests
{
    /// <summary>The rules the two imports rest on.</summary>
    public class ImportRuleTests
    {
        [Theory]
        [InlineData("zb_xml2mdb")]
        [InlineData("tb_xml2mdb")]
        public void A_MeasureItem2_outside_any_MeasureTitle_keeps_its_ResUsageItem(string import)
        {
            using (TestDatabase db = new TestDatabase())
            {
                string xml = db.DataWith("tender.xml", "RiskRate=\"\" />\n      <MeasureTitle",
                    "RiskRate=\"\"><ResUsageTable><ResUsageItem ResourceID=\"R003\" Usage=\"1\" /></ResUsageTable></MeasureItem2>\n      <MeasureTitle");
                Assert.Equal(1, TestDatabase.Call(import, db.Mdb, xml));
                Assert.Equal(new[] { "R001 0 010101001001", "R003 0 2", "R002 0 3.2" }, db.Column("select iResourceID||' '||gc||' '||qdbm from ResUsageItem order by id"));
            }
        }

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
