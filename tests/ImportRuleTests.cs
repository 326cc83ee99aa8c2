/*
 * Checks the two imports. Each case loads a test data file, or a copy altered by
 * TestDatabase.DataWith, into a fresh database. It then reads the stored rows back with
 * TestDatabase.Column, or exports again and compares placement. DataWith asserts that the replaced
 * text is present, so an edited data file fails the test rather than silently testing the
 * unchanged file.
 */
using System.IO;
using System.Xml.Linq;
using Xunit;

namespace EvlaLor.Tests
{
    /// <summary>The rules the two imports rest on.</summary>
    public class ImportRuleTests
    {
        [Theory]
        [InlineData("zb_xml2mdb", "tender.xml", "zb_mdb2xml")]
        [InlineData("tb_xml2mdb", "bid.xml", "tb_mdb2xml")]
        public void Imported_items_export_again_under_their_own_job_title_and_bill_item(string import, string file, string export)
        {
            using (TestDatabase db = new TestDatabase())
            {
                Assert.Equal(1, TestDatabase.Call(import, db.Mdb, TestDatabase.Data(file)));
                Assert.Equal(1, TestDatabase.Call(export, db.Mdb, db.OutXml));
                // Placement lines are sorted and keyed only by JobList, titles and items. This
                // passes when every item lands under the same job, title and bill item as in the
                // source, whatever the sibling order.
                Assert.Equal(TestDatabase.Placement(XDocument.Load(TestDatabase.Data(file))), TestDatabase.Placement(XDocument.Load(db.OutXml)));
            }
        }

        [Theory]
        [InlineData("zb_xml2mdb", "tender.xml")]
        [InlineData("tb_xml2mdb", "bid.xml")]
        public void True_and_false_attributes_are_stored_as_1_and_0(string import, string file)
        {
            using (TestDatabase db = new TestDatabase())
            {
                Assert.Equal(1, TestDatabase.Call(import, db.Mdb, TestDatabase.Data(file)));
                Assert.Equal(new[] { "1", "0", "1" }, db.Column("select MainBQItem from BQItem order by id"));
                Assert.Equal(new[] { "0", "1", "1" }, db.Column("select MainMaterialFlag from ResourceItem order by id"));
            }
        }

        [Theory]
        [InlineData("zb_xml2mdb", "tender.xml")]
        [InlineData("tb_xml2mdb", "bid.xml")]
        public void An_import_fails_on_a_missing_file_or_an_attribute_with_no_column(string import, string file)
        {
            using (TestDatabase db = new TestDatabase())
            {
                // A missing XML path must return 0 before anything is stored. The same database is
                // reused for the second case, where one attribute with no matching column on a
                // BQItem must fail the whole import and keep no BQItem rows.
                Assert.Equal(0, TestDatabase.Call(import, db.Mdb, Path.Combine(db.Folder, "missing.xml")));
                Assert.Empty(db.Column("select id from ConstructProject"));

                string xml = db.DataWith(file, "<BQItem Code=", "<BQItem Colour=\"red\" Code=");
                Assert.Equal(0, TestDatabase.Call(import, db.Mdb, xml));
                Assert.Empty(db.Column("select id from BQItem"));
            }
        }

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
                // The injected ResUsageItem R003 is expected to be stored between R001 and R002,
                // with qdbm "2".
                Assert.Equal(new[] { "R001 0 010101001001", "R003 0 2", "R002 0 3.2" }, db.Column("select iResourceID||' '||gc||' '||qdbm from ResUsageItem order by id"));
            }
        }

        [Theory]
        [InlineData("zb_xml2mdb", "tender.xml")]
        [InlineData("tb_xml2mdb", "bid.xml")]
        public void A_ResUsageItem_with_an_empty_Usage_is_stored_with_iUsage_null(string import, string file)
        {
            using (TestDatabase db = new TestDatabase())
            {
                string xml = db.DataWith(file, "ResourceID=\"R001\" Usage=\"0.032\"", "ResourceID=\"R001\" Usage=\"\"");
                Assert.Equal(1, TestDatabase.Call(import, db.Mdb, xml));
                // ifnull is needed because SQLite's || yields NULL when any operand is NULL, which
                // would turn the whole row's text into null.
                Assert.Equal(new[] { "R001 0 010101001001 null" }, db.Column("select iResourceID||' '||gc||' '||qdbm||' '||ifnull(iUsage, 'null') from ResUsageItem where iResourceID = 'R001'"));
            }
        }

        [Fact]
        public void tb_xml2mdb_drops_only_the_empty_Rate_column()
        {
            using (TestDatabase db = new TestDatabase())
            {
                string xml = db.DataWith("bid.xml", " Rate=\"1.85\"", " Rate=\"\"");
                Assert.Equal(1, TestDatabase.Call("tb_xml2mdb", db.Mdb, xml));
                // Rate is wrapped in ifnull for the same reason. LaborRate "1.20" and MaterialRate
                // "0.00" must still be stored while the emptied Rate becomes NULL.
                Assert.Equal(new[] { "|1.20|0.00" }, db.Column("select ifnull(Rate, '')||'|'||LaborRate||'|'||MaterialRate from BQItem where Code = '010101001001'"));
            }
        }
    }
}
