/*
 * Calls each of FPComInterface's six methods directly on a new FPCom, not through reflection, and
 * checks the full result. The two import tests load the tender and bid data files and compare each
 * table's rows, read as SQL-concatenated text so one string per row covers several columns. The
 * four export tests share AssertBillExport, which seeds TestDatabase.SeedBill. It then checks the
 * root Code, one info field, the JobList Name, one Rate and the placement of every item.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Xunit;

namespace EvlaLor.Tests
{
    /// <summary>One test for each of FPComInterface's six calls.</summary>
    public class JobTests
    {
        [Fact]
        public void zb_xml2mdb_imports_a_tender_file()
        {
            using (TestDatabase db = new TestDatabase())
            {
                FPComInterface com = new FPCom();
                Assert.Equal(1, com.zb_xml2mdb(db.Mdb, TestDatabase.Data("tender.xml")));

                // Columns are joined with spaces in SQL. The gc values "0" and "1" of the two
                // JobList rows reappear on the LawfeeAndTaxItem, BQItem, NormItem and ResourceItem
                // rows expected below.
                Assert.Equal(new[] { "ZB-2026-017 2009" }, db.Column("select Code||' '||ConstructVersion from ConstructProject"));
                Assert.Equal(new[] { "合肥市教育局" }, db.Column("select Tenderee from TendereeInfo"));
                Assert.Equal(new[] { "01 0", "02 1" }, db.Column("select JobNo||' '||gc from JobList order by id"));
                Assert.Equal(new[] { "1 0", "101 0", "10101 0", "102 0", "2 0", "2 1" }, db.Column("select CostKind||' '||gc from LawfeeAndTaxItem order by id"));
                Assert.Equal(new[] { "010101001001 0 0", "010302001001 0 1", "040201001001 1 0" }, db.Column("select Code||' '||gc||' '||btid from BQItem order by id"));
                // qdbm is expected to hold the BQItem Code "010101001001" for the first NormItem
                // and ResUsageItem, and "3.2" for NormItem 12-58 and ResUsageItem R002.
                Assert.Equal(new[] { "1-1 0 010101001001", "12-58 0 3.2", "2-98 1 040201001001" }, db.Column("select Code||' '||gc||' '||qdbm from NormItem order by id"));
                Assert.Equal(new[] { "R001 0 010101001001", "R002 0 3.2" }, db.Column("select iResourceID||' '||gc||' '||qdbm from ResUsageItem order by id"));
                Assert.Equal(new[] { "00001 0", "05001 0", "04001 1" }, db.Column("select Code||' '||gc from ResourceItem order by id"));
                Assert.Equal(new[] { "钢筋 0" }, db.Column("select Name||' '||gc from ExamMaterialItem"));
            }
        }

        [Fact]
        public void tb_xml2mdb_imports_a_bid_file()
        {
            using (TestDatabase db = new TestDatabase())
            {
                FPComInterface com = new FPCom();
                Assert.Equal(1, com.tb_xml2mdb(db.Mdb, TestDatabase.Data("bid.xml")));

                Assert.Equal(new[] { "TB-2026-017" }, db.Column("select Code from ConstructProject"));
                Assert.Equal(new[] { "安徽建工集团 1286540.00 皖2340012" }, db.Column("select Tenderer||' '||Total||' '||BudgeteerNO from TenderInfo"));
                Assert.Equal(new[] { "01 0", "02 1" }, db.Column("select JobNo||' '||gc from JobList order by id"));
                Assert.Equal(new[] { "1 0", "101 0", "2 0", "2 1" }, db.Column("select CostKind||' '||gc from LawfeeAndTaxItem order by id"));
                // Bid files carry Rate, stored as text with its trailing zeros, such as "412.60"
                // and "140.00".
                Assert.Equal(new[] { "010101001001 1.85 0 0", "010302001001 412.60 0 1", "040201001001 140.00 1 0" }, db.Column("select Code||' '||Rate||' '||gc||' '||btid from BQItem order by id"));
                Assert.Equal(new[] { "1-1 0 010101001001", "12-58 0 2.1", "2-98 1 040201001001" }, db.Column("select Code||' '||gc||' '||qdbm from NormItem order by id"));
                // Here qdbm is "2.1", the same value stored as the MeasureItem2's OrdCode below.
                Assert.Equal(new[] { "R001 0.032 010101001001", "R002 0.24 2.1" }, db.Column("select iResourceID||' '||iUsage||' '||qdbm from ResUsageItem order by id"));
                Assert.Equal(new[] { "2.1 0 1" }, db.Column("select OrdCode||' '||gc||' '||btid from MeasureItem2"));
                Assert.Equal(new[] { "00001 0", "05001 0", "04001 1" }, db.Column("select Code||' '||gc from ResourceItem order by id"));
            }
        }

        [Fact]
        public void zb_mdb2xml_exports_a_tender_file()
        {
            // zb exports are expected to read the tenderee from TendereeInfo and tb exports the
            // tenderer from TenderInfo. SeedBill fills both tables, so one seed serves all four
            // exports.
            AssertBillExport((com, mdb, xml) => com.zb_mdb2xml(mdb, xml), "TendereeInfo", "Tenderee", "合肥市教育局");
        }

        [Fact]
        public void tb_mdb2xml_exports_a_bid_file()
        {
            AssertBillExport((com, mdb, xml) => com.tb_mdb2xml(mdb, xml), "TenderInfo", "Tenderer", "安徽建工集团");
        }

        [Fact]
        public void zb_mdb2xml_1_exports_a_tender_file()
        {
            AssertBillExport((com, mdb, xml) => com.zb_mdb2xml_1(mdb, xml), "TendereeInfo", "Tenderee", "合肥市教育局");
        }

        [Fact]
        public void tb_mdb2xml_1_exports_a_bid_file()
        {
            AssertBillExport((com, mdb, xml) => com.tb_mdb2xml_1(mdb, xml), "TenderInfo", "Tenderer", "安徽建工集团");
        }

        /// <summary>Exports TestDatabase.SeedBill through FPComInterface on a real FPCom and checks the file written.</summary>
        private static void AssertBillExport(Func<FPComInterface, string, string, int> export, string info, string attribute, string value)
        {
            using (TestDatabase db = new TestDatabase())
            {
                db.SeedBill();
                // Passes a new FPCom to the export delegate, which calls the one interface method
                // under test.
                Assert.Equal(1, export(new FPCom(), db.Mdb, db.OutXml));
                XDocument xml = XDocument.Load(db.OutXml);
                XElement project = xml.Root;
                Assert.Equal("ConstructProject", project.Name.LocalName);
                Assert.Equal("ZB-2026-017", (string)project.Attribute("Code"));
                Assert.Equal(value, (string)project.Element(info).Attribute(attribute));
                Assert.Equal("教学楼土建", (string)project.Element("JobList").Attribute("Name"));
                // The first BQItem inside the first BQTitle is 010302001001, whose Rate was stored
                // as "412.60", so the trailing zero must survive.
                Assert.Equal("412.60", (string)project.Element("JobList").Element("BQTable").Element("BQTitle").Element("BQItem").Attribute("Rate"));
                // Listed in the ordinal order Placement returns. Seed rows with btid "0" sit
                // directly under JobList 01 and the one with btid "1" under BQTitle 0103. NormItem
                // 1-1 and ResUsageItem R001 sit under BQItem 010101001001, matching their qdbm,
                // and ResourceItems are keyed by Code.
                List<string> expected = new List<string>
                {
                    "JobList 01/BQItem 010101001001",
                    "JobList 01/BQItem 010101001001/NormItem 1-1",
                    "JobList 01/BQItem 010101001001/ResUsageItem R001",
                    "JobList 01/BQItem 010103001001",
                    "JobList 01/BQTitle 0103",
                    "JobList 01/BQTitle 0103/BQItem 010302001001",
                    "JobList 01/MeasureItem2 2",
                    "JobList 01/ResourceItem 00001",
                    "JobList 01/ResourceItem 04001",
                    "JobList 01/ResourceItem 05001",
                };
                Assert.Equal(expected, TestDatabase.Placement(xml));
            }
        }
    }
}
