/*
 * Checks rules shared by the four exports. Each case seeds a fresh TestDatabase, calls the export
 * by name through TestDatabase.Call, then loads the written XML with LINQ to XML and compares
 * attribute text. Most cases run once per export through InlineData, so a difference between the
 * plain and _1 exports, or between zb and tb, shows up as its own expected value. Each test
 * disposes its database, which removes the folder holding both project.db and out.xml.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace EvlaLor.Tests
{
    /// <summary>The rules the four exports rest on.</summary>
    public class ExportRuleTests
    {
        [Theory]
        [InlineData("zb_mdb2xml", "1,101,10101,102,10201,2,201")]
        [InlineData("tb_mdb2xml", "1,101,10101,102,10201,2,201")]
        [InlineData("zb_mdb2xml_1", "1,1/101,1/101/10101,1/102,1/102/10201,2,2/201")]
        [InlineData("tb_mdb2xml_1", "1,1/101,1/101/10101,1/102,1/102/10201,2,2/201")]
        public void LawfeeAndTaxItems_nest_by_CostKind_in_the_1_exports_only(string export, string expected)
        {
            using (TestDatabase db = new TestDatabase())
            {
                // Seven fee rows whose CostKind codes grow by two digits per level: 1, then 101,
                // then 10101, and 1, then 102, then 10201, then 2 and 201. The _1 exports are
                // expected to nest them by that prefix, and the plain exports to keep them flat in
                // the same order.
                db.Execute(@"INSERT INTO JobList (JobNo, gc) VALUES ('01', '0');
INSERT INTO LawfeeAndTaxItem (OrdCode, Name, CostKind, gc) VALUES ('1', '规费', '1', '0'), ('1.1', '工程排污费', '101', '0'),
  ('1.1.1', '排污费', '10101', '0'), ('1.2', '社会保障费', '102', '0'), ('1.2.1', '养老保险', '10201', '0'),
  ('2', '税金', '2', '0'), ('2.1', '营业税', '201', '0');");
                Assert.Equal(1, TestDatabase.Call(export, db.Mdb, db.OutXml));
                // For each LawfeeAndTaxItem in document order, joins root-first the CostKind of it
                // and its LawfeeAndTaxItem ancestors, so a flat item gives "10101" and one nested
                // twice gives "1/101/10101".
                var kinds = XDocument.Load(db.OutXml).Descendants("LawfeeAndTaxItem")
                    .Select(item => string.Join("/", item.AncestorsAndSelf("LawfeeAndTaxItem").Reverse().Select(e => (string)e.Attribute("CostKind"))));
                Assert.Equal(expected.Split(','), kinds);
            }
        }

        [Theory]
        [InlineData("zb_mdb2xml")]
        [InlineData("tb_mdb2xml")]
        [InlineData("zb_mdb2xml_1")]
        [InlineData("tb_mdb2xml_1")]
        public void Flags_stored_true_come_out_true_and_false_or_null_come_out_false(string export)
        {
            using (TestDatabase db = new TestDatabase())
            {
                db.SeedBill();
                Assert.Equal(1, TestDatabase.Call(export, db.Mdb, db.OutXml));
                XDocument xml = XDocument.Load(db.OutXml);
                // SeedBill stores MainBQItem as 1, NULL and 0, and MainMaterialFlag as 1, 0 and
                // NULL, so only the rows holding 1 should read true. BQItems come out untitled
                // first, then the one inside BQTitle 0103. ResourceItems follow the insertion
                // order R001, R002, R003 rather than Code order.
                Assert.Equal(new[] { "010101001001 true", "010103001001 false", "010302001001 false" },
                    xml.Descendants("BQItem").Select(e => (string)e.Attribute("Code") + " " + (string)e.Attribute("MainBQItem")));
                Assert.Equal(new[] { "00001 true", "05001 false", "04001 false" },
                    xml.Descendants("ResourceItem").Select(e => (string)e.Attribute("Code") + " " + (string)e.Attribute("MainMaterialFlag")));
            }
        }

        [Theory]
        [InlineData("zb_mdb2xml", "120.50000 1.20500 45.60000 3.85600")]
        [InlineData("tb_mdb2xml", "120.5 1.205 45.6 3.85600")]
        [InlineData("zb_mdb2xml_1", "120.5 1.205 45.6 3.85600")]
        [InlineData("tb_mdb2xml_1", "120.5 1.205 45.6 3.85600")]
        public void Quantities_are_written_with_five_decimals_where_the_export_formats_them(string export, string expected)
        {
            using (TestDatabase db = new TestDatabase())
            {
                db.SeedBill();
                Assert.Equal(1, TestDatabase.Call(export, db.Mdb, db.OutXml));
                XDocument xml = XDocument.Load(db.OutXml);
                // Takes the first element of each kind. Only zb_mdb2xml pads 120.5, 1.205 and 45.6
                // to five decimals, while all four exports pad the ResourceItem's 3.856 to
                // "3.85600".
                string[] first = { "BQItem", "NormItem", "MeasureItem2", "ResourceItem" };
                Assert.Equal(expected, string.Join(" ", first.Select(name => (string)xml.Descendants(name).First().Attribute("Quantity"))));
            }
        }

        [Theory]
        [InlineData("zb_mdb2xml")]
        [InlineData("tb_mdb2xml")]
        [InlineData("zb_mdb2xml_1")]
        [InlineData("tb_mdb2xml_1")]
        public void A_null_quantity_is_written_empty(string export)
        {
            using (TestDatabase db = new TestDatabase())
            {
                db.SeedBill();
                db.Execute("UPDATE BQItem SET Quantity = NULL; UPDATE NormItem SET Quantity = NULL; UPDATE MeasureItem2 SET Quantity = NULL; UPDATE ResourceItem SET Quantity = NULL;");
                Assert.Equal(1, TestDatabase.Call(export, db.Mdb, db.OutXml));
                XDocument xml = XDocument.Load(db.OutXml);
                // SeedBill writes 3 BQItems, 1 NormItem, 1 MeasureItem2 and 3 ResourceItems, so
                // all 8 Quantity attributes must still be present, each empty rather than dropped.
                Assert.Equal(8, xml.Descendants().Attributes("Quantity").Count());
                Assert.All(xml.Descendants().Attributes("Quantity"), quantity => Assert.Equal("", quantity.Value));
            }
        }

        [Fact]
        public void Markup_characters_in_a_value_read_back_as_the_same_text()
        {
            using (TestDatabase db = new TestDatabase())
            {
                // The doubled '' is SQL's escaped quote, so the stored Name holds single and
                // double quotes, angle brackets and an ampersand that the export must escape and
                // the XML parser restore.
                db.Execute("INSERT INTO ConstructProject (Code, Name) VALUES ('A&B', '<楼> ''甲'' \"乙\" & 丙');");
                Assert.Equal(1, TestDatabase.Call("tb_mdb2xml", db.Mdb, db.OutXml));
                XElement project = XDocument.Load(db.OutXml).Root;
                Assert.Equal("A&B", (string)project.Attribute("Code"));
                Assert.Equal("<楼> '甲' \"乙\" & 丙", (string)project.Attribute("Name"));
            }
        }

        [Theory]
        [InlineData("zb_mdb2xml", "TendereeInfo")]
        [InlineData("tb_mdb2xml", "TenderInfo")]
        [InlineData("zb_mdb2xml_1", "TendereeInfo")]
        [InlineData("tb_mdb2xml_1", "TenderInfo")]
        public void An_empty_database_exports_the_blank_skeleton(string export, string info)
        {
            using (TestDatabase db = new TestDatabase())
            {
                // With no rows at all, the export still succeeds. It writes the root, its info
                // element and one JobList with eight empty tables in a fixed order, every
                // attribute empty.
                Assert.Equal(1, TestDatabase.Call(export, db.Mdb, db.OutXml));
                XElement project = XDocument.Load(db.OutXml).Root;
                Assert.All(new[] { "Code", "Name", "Version", "ConstructVersion" }, name => Assert.Equal("", (string)project.Attribute(name)));
                Assert.NotEmpty(project.Element(info).Attributes());
                Assert.All(project.Element(info).Attributes(), attribute => Assert.Equal("", attribute.Value));
                XElement job = Assert.Single(project.Elements("JobList"));
                Assert.Equal(new[] { "SummaryTable", "LawfeeAndTaxTable", "BQTable", "MeasureTable", "OtherTable", "DayWorkTable", "ExamMaterial", "Resource" },
                    job.Elements().Select(e => e.Name.LocalName));
                Assert.All(job.Elements(), table => Assert.False(table.HasElements));
            }
        }

        [Theory]
        [InlineData("zb_mdb2xml")]
        [InlineData("tb_mdb2xml")]
        [InlineData("zb_mdb2xml_1")]
        [InlineData("tb_mdb2xml_1")]
        public void An_export_from_a_missing_database_fails_and_creates_no_file(string export)
        {
            using (TestDatabase db = new TestDatabase())
            {
                string missing = Path.Combine(db.Folder, "missing.db");
                // Besides returning 0, the export must not leave an SQLite file at the missing
                // path, which opening a connection there could otherwise create, nor write any
                // XML.
                Assert.Equal(0, TestDatabase.Call(export, missing, db.OutXml));
                Assert.False(File.Exists(missing));
                Assert.False(File.Exists(db.OutXml));
            }
        }
    }
}
