/*
 * Reads a database file through query helpers and writes one XML document to a file, returning 1
 * on success and 0 if any step throws. zb_mdb2xml_1 appends the project and tenderee header, then
 * calls AppendJob once per JobList row; each job's sections come from queries filtered by that
 * job's gc value, all written as raw text into one shared StringBuilder. In the BQ, measure, other
 * and day-work sections, items whose btid is '0' are written first, then each title element wraps
 * the items whose btid matches that title. The finished text is parsed by XmlDocument before it is
 * saved, so broken markup throws, returns 0 and never reaches Save.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Xml;
using BaseClass;
using System.Globalization;

namespace EvlaLor
{
    public partial class FPCom : FPComInterface
    {
        /// <summary>
        /// The mdb path is used both for the connection string and for every QueryTable call;
        /// outxml receives the saved document only when every query and the parse succeed.
        /// </summary>
        public int zb_mdb2xml_1(string mdb, string outxml)
        {
            int result;
            // Closed in the finally block whether or not the export succeeds; calling Close on a
            // connection that never opened does not throw.
            OleDbConnection connection = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data source=" + mdb);
            try
            {
                StringBuilder xml = new StringBuilder("");
                // XmlDocument.Save takes its output encoding from this declaration, so the file is
                // written as UTF-8.
                xml.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?> ");
                connection.Open();

                // Only the first row in id order supplies the root attributes; an empty table
                // still produces the root element with empty attributes, so the document always
                // has a root.
                DataTable project = QueryTable("select * from ConstructProject order by id", mdb);
                if (project.Rows.Count == 0)
                {
                    xml.Append("<ConstructProject xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:noNamespaceSchemaLocation=\"安徽省建设工程造价文件数据交换标准.xsd\" Code=\"\" Name=\"\" Version=\"\" ConstructVersion=\"\">");
                }
                else
                {
                    xml.Append("<ConstructProject xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:noNamespaceSchemaLocation=\"安徽省建设工程造价文件数据交换标准.xsd\" ");
                    AppendAttributes(xml, project.Rows[0], "Code", "Name", "Version", "ConstructVersion");
                    xml.Append(">");
                }

                // One TendereeInfo element is written, self-closed, from the first row or with
                // empty attributes.
                DataTable tenderee = QueryTable("select * from TendereeInfo order by id", mdb);
                if (tenderee.Rows.Count == 0)
                {
                    xml.Append("<TendereeInfo Tenderee=\"\" TendereeProxy=\"\" BuildUnit=\"\" />");
                }
                else
                {
                    xml.Append("<TendereeInfo ");
                    AppendAttributes(xml, tenderee.Rows[0], "Tenderee", "TendereeProxy", "BuildUnit");
                    xml.Append("/>");
                }

                DataTable jobs = QueryTable("select * from JobList order by id", mdb);
                // With no jobs, a single placeholder JobList holding all eight empty section
                // elements is written so the output keeps the same shape; the root is closed in
                // both branches.
                if (jobs.Rows.Count == 0)
                {
                    xml.Append("<JobList JobNo=\"\" Name=\"\" Speciality=\"\">");
                    xml.Append("<SummaryTable></SummaryTable>");
                    xml.Append("<LawfeeAndTaxTable></LawfeeAndTaxTable>");
                    xml.Append("<BQTable></BQTable>");
                    xml.Append("<MeasureTable></MeasureTable>");
                    xml.Append("<OtherTable></OtherTable>");
                    xml.Append("<DayWorkTable></DayWorkTable>");
                    xml.Append("<ExamMaterial></ExamMaterial>");
                    xml.Append("<Resource></Resource>");
                    xml.Append("</JobList>");
                    xml.Append("</ConstructProject>");
                }
                else
                {
                    // Each JobList row becomes one complete JobList element, in id order.
                    foreach (DataRow job in jobs.Rows)
                    {
                        AppendJob(xml, job, mdb);
                    }
                    xml.Append("</ConstructProject>");
                }

                XmlDocument document = new XmlDocument();
                // A null resolver stops the parser from fetching external resources while it loads
                // the string.
                document.XmlResolver = null;
                // This parse is the only well-formedness check: a value with an unescaped markup
                // character or a mismatched tag throws here, and the method returns 0.
                document.LoadXml(xml.ToString());
                document.Save(outxml);
                result = 1;
            }
            catch (Exception)
            {
                result = 0;
            }
            finally
            {
                connection.Close();
            }
            return result;
        }

        /// <summary>
        /// Writes the sections in a fixed order: summary, law fees and taxes, BQ, measures, other,
        /// day work, exam materials, resources. Every child query uses the same escaped gc, so each
        /// section holds only this job's rows.
        /// </summary>
        private static void AppendJob(StringBuilder xml, DataRow job, string mdb)
        {
            // Escaped once and reused in every query below; for example a'b becomes a''b inside
            // the quoted literal.
            string gc = SqlLiteral(job["gc"].ToString());
            xml.Append("<JobList ");
            AppendAttributes(xml, job, "JobNo", "Name", "Speciality");
            xml.Append(">");

            DataTable summary = QueryTable("select * from SummaryItem where gc='" + gc + "' order by id", mdb);
            xml.Append("<SummaryTable>");
            foreach (DataRow item in summary.Rows)
            {
                xml.Append("<SummaryItem ");
                AppendAttributes(xml, item, "OrdCode", "Name", "CostBase", "CostRate", "Total", "CostKind");
                xml.Append("/>");
            }
            xml.Append("</SummaryTable>");

            AppendLawfeeAndTaxTable(xml, gc, mdb);

            // Titles are fetched first but written after the untitled items, so items with btid
            // '0' always come before any BQTitle.
            DataTable bqTitles = QueryTable("select * from BQTitle where gc='" + gc + "' order by id", mdb);
            xml.Append("<BQTable>");
            // btid is compared as the text literal '0', not as a number.
            DataTable bqItems = QueryTable("select * from BQItem where gc='" + gc + "' and btid='0'  order by id", mdb);
            foreach (DataRow item in bqItems.Rows)
            {
                AppendBQItem(xml, item, gc, mdb);
            }
            foreach (DataRow title in bqTitles.Rows)
            {
                // The title's own btid selects its items; a title with no matching items is
                // written as an empty element.
                string titleId = SqlLiteral(title["btid"].ToString());
                xml.Append("<BQTitle ");
                AppendAttributes(xml, title, "Code", "Name", "Remark");
                xml.Append(">");
                bqItems = QueryTable("select * from BQItem where gc='" + gc + "' and btid='" + titleId + "'  order by id", mdb);
                foreach (DataRow item in bqItems.Rows)
                {
                    AppendBQItem(xml, item, gc, mdb);
                }
                xml.Append("</BQTitle>");
            }
            xml.Append("</BQTable>");

            DataTable measureTitles = QueryTable("select * from MeasureTitle where gc='" + gc + "' order by id", mdb);
            xml.Append("<MeasureTable>");
            // At the top level and inside each title, MeasureItem1 rows are written before
            // MeasureItem2 rows.
            DataTable measureItems1 = QueryTable("select * from MeasureItem1 where gc='" + gc + "' and btid='0'  order by id", mdb);
            AppendMeasureItems1(xml, measureItems1);
            DataTable measureItems2 = QueryTable("select * from MeasureItem2 where gc='" + gc + "' and btid='0'  order by id", mdb);
            foreach (DataRow item in measureItems2.Rows)
            {
                AppendMeasureItem2(xml, item, gc, mdb);
            }
            foreach (DataRow title in measureTitles.Rows)
            {
                string titleId = SqlLiteral(title["btid"].ToString());
                xml.Append("<MeasureTitle ");
                AppendAttributes(xml, title, "OrdCode", "Name", "Remark");
                xml.Append(">");
                measureItems1 = QueryTable("select * from MeasureItem1 where gc='" + gc + "' and btid='" + titleId + "'  order by id", mdb);
                AppendMeasureItems1(xml, measureItems1);
                measureItems2 = QueryTable("select * from MeasureItem2 where gc='" + gc + "' and btid='" + titleId + "'  order by id", mdb);
                foreach (DataRow item in measureItems2.Rows)
                {
                    AppendMeasureItem2(xml, item, gc, mdb);
                }
                xml.Append("</MeasureTitle>");
            }
            xml.Append("</MeasureTable>");

            DataTable otherTitles = QueryTable("select * from OtherTitle where gc='" + gc + "' order by id", mdb);
            xml.Append("<OtherTable>");
            DataTable otherItems = QueryTable("select * from OtherItem where gc='" + gc + "' and btid='0'  order by id", mdb);
            AppendOtherItems(xml, otherItems);
            foreach (DataRow title in otherTitles.Rows)
            {
                string titleId = SqlLiteral(title["btid"].ToString());
                xml.Append("<OtherTitle ");
                AppendAttributes(xml, title, "OrdCode", "Name", "CostKind");
                xml.Append(">");
                otherItems = QueryTable("select * from OtherItem where gc='" + gc + "' and btid='" + titleId + "'  order by id", mdb);
                AppendOtherItems(xml, otherItems);
                xml.Append("</OtherTitle>");
            }
            xml.Append("</OtherTable>");

            DataTable dayWorkTitles = QueryTable("select * from DayWorkTitle where gc='" + gc + "' order by id", mdb);
            xml.Append("<DayWorkTable>");
            DataTable dayWorkItems = QueryTable("select * from DayWorkItem where gc='" + gc + "' and btid='0'  order by id", mdb);
            AppendDayWorkItems(xml, dayWorkItems);
            foreach (DataRow title in dayWorkTitles.Rows)
            {
                string titleId = SqlLiteral(title["btid"].ToString());
                xml.Append("<DayWorkTitle ");
                AppendAttributes(xml, title, "OrdCode", "Name");
                xml.Append(">");
                dayWorkItems = QueryTable("select * from DayWorkItem where gc='" + gc + "' and btid='" + titleId + "'  order by id", mdb);
                AppendDayWorkItems(xml, dayWorkItems);
                xml.Append("</DayWorkTitle>");
            }
            xml.Append("</DayWorkTable>");

            DataTable materials = QueryTable("select * from ExamMaterialItem where gc='" + gc + "' order by id", mdb);
            xml.Append("<ExamMaterial>");
            foreach (DataRow item in materials.Rows)
            {
                xml.Append("<ExamMaterialItem ");
                AppendAttributes(xml, item, "OrdCode", "Name", "Specification", "Unit", "Quantity", "Rate", "Addup", "ProducingArea", "Supplier", "Remark");
                xml.Append("/>");
            }
            xml.Append("</ExamMaterial>");

            DataTable resources = QueryTable("select * from ResourceItem where gc='" + gc + "' order by id", mdb);
            xml.Append("<Resource>");
            // CurrentInfo is read-only, so it is cloned before its digit count is set; the "F"
            // format then uses five decimals, e.g. 2.5 becomes "2.50000", with the current
            // culture's decimal separator.
            NumberFormatInfo quantityFormat = NumberFormatInfo.CurrentInfo.Clone() as NumberFormatInfo;
            quantityFormat.NumberDecimalDigits = 5;
            foreach (DataRow item in resources.Rows)
            {
                xml.Append("<ResourceItem ");
                AppendAttributes(xml, item, "ResourceID", "Code", "Name", "Specification", "Unit", "Rate");
                // An empty Quantity gives an empty attribute; any other value is parsed with the
                // current culture, and text that is not a number throws and ends the export with
                // 0.
                string quantity = item["Quantity"].ToString() == "" ? "" : decimal.Parse(BaseCom.Filter(item["Quantity"].ToString())).ToString("F", quantityFormat);
                xml.Append("Quantity=\"" + quantity + "\" ");
                AppendAttributes(xml, item, "Addup", "CostKind");
                // Attribute order follows the schema sequence: Quantity sits between Rate and
                // Addup, and MainMaterialFlag sits between CostKind and Remark.
                AppendFlag(xml, item, "MainMaterialFlag");
                AppendAttributes(xml, item, "Remark", "ProducingArea", "Supplier", "Provider");
                xml.Append("/>");
            }
            xml.Append("</Resource>");
            xml.Append("</JobList>");
        }

        /// <summary>
        /// Builds nesting from the length of CostKind: length 1 is top level, 3 a child, 5 a
        /// grandchild. An item stays open only when the next row is one level deeper and starts
        /// with its code; closing tags are written when a shallower row arrives or at the last row.
        /// Trace for 1, 101, 10101, 2: open 1, open 101, self-close 10101, then row 2 sees a
        /// previous length of 5 and closes two tags, giving 1 containing 101 containing 10101, then
        /// 2.
        /// </summary>
        private static void AppendLawfeeAndTaxTable(StringBuilder xml, string gc, string mdb)
        {
            DataTable fees = QueryTable("select * from LawfeeAndTaxItem where gc='" + gc + "' order by id", mdb);
            xml.Append("<LawfeeAndTaxTable>");
            for (int n = 0; n < fees.Rows.Count; n++)
            {
                DataRow item = fees.Rows[n];
                string kind = BaseCom.Filter(item["CostKind"].ToString());
                // The sentinel "no" has length 2, which never counts as a level, and the
                // previous-row checks exclude length 2 explicitly.
                string next = n < fees.Rows.Count - 1 ? BaseCom.Filter(fees.Rows[n + 1]["CostKind"].ToString()) : "no";
                string previous = n > 0 ? BaseCom.Filter(fees.Rows[n - 1]["CostKind"].ToString()) : "no";

                if (kind.Length == 1)
                {
                    // A previous row of length 3 leaves one ancestor open and a previous row of
                    // length 5 leaves two; both must close before a new top-level item opens.
                    if (previous.Length != 2 && previous.Length > 1)
                    {
                        xml.Append(previous.Length == 5 ? "</LawfeeAndTaxItem></LawfeeAndTaxItem>" : "</LawfeeAndTaxItem>");
                    }
                    xml.Append("<LawfeeAndTaxItem ");
                    AppendAttributes(xml, item, "OrdCode", "Name", "CostBase", "CostRate", "Total", "CostKind");
                    xml.Append(next.Length == 3 && next.Substring(0, 1) == kind ? ">" : "/>");
                }
                else if (kind.Length == 3)
                {
                    // Only a previous grandchild leaves a sibling child open that must close
                    // before this child starts.
                    if (previous.Length != 2 && previous.Length > 3)
                    {
                        xml.Append("</LawfeeAndTaxItem>");
                    }
                    xml.Append("<LawfeeAndTaxItem ");
                    AppendAttributes(xml, item, "OrdCode", "Name", "CostBase", "CostRate", "Total", "CostKind");
                    xml.Append(next.Length == 5 && next.Substring(0, 3) == kind ? ">" : "/>");
                }
                else if (kind.Length == 5)
                {
                    xml.Append("<LawfeeAndTaxItem ");
                    AppendAttributes(xml, item, "OrdCode", "Name", "CostBase", "CostRate", "Total", "CostKind");
                    xml.Append("/>");
                }

                // At the last row, any ancestors still open from a deeper item are closed so the
                // table element can close.
                if (n == fees.Rows.Count - 1 && (kind.Length == 3 || kind.Length == 5))
                {
                    xml.Append(kind.Length == 5 ? "</LawfeeAndTaxItem></LawfeeAndTaxItem>" : "</LawfeeAndTaxItem>");
                }
            }
            xml.Append("</LawfeeAndTaxTable>");
        }

        /// <summary>
        /// The raw Code links the item to its norms and resource usages; AppendNormAndResUsage
        /// escapes it before querying.
        /// </summary>
        private static void AppendBQItem(StringBuilder xml, DataRow item, string gc, string mdb)
        {
            string code = item["Code"].ToString();
            xml.Append("<BQItem ");
            AppendAttributes(xml, item, "Code", "Name", "AttrAndWork", "Unit", "Quantity", "Rate", "LaborRate", "MaterialRate", "MachineRate", "OverheadRate", "ProfitRate", "RiskRate", "Addup");
            // Writes MainBQItem as true or false, after the other attributes and before the
            // children.
            AppendFlag(xml, item, "MainBQItem");
            xml.Append(">");
            AppendNormAndResUsage(xml, gc, code, mdb);
            xml.Append("</BQItem>");
        }

        private static void AppendMeasureItems1(StringBuilder xml, DataTable items)
        {
            foreach (DataRow item in items.Rows)
            {
                xml.Append("<MeasureItem1 ");
                AppendAttributes(xml, item, "OrdCode", "Name", "CostBase", "CostRate", "Total", "CostKind");
                xml.Append("/>");
            }
        }

        private static void AppendMeasureItem2(StringBuilder xml, DataRow item, string gc, string mdb)
        {
            string code = item["OrdCode"].ToString();
            xml.Append("<MeasureItem2 ");
            AppendAttributes(xml, item, "OrdCode", "Name", "Unit", "Quantity", "Rate", "Total", "LaborRate", "MaterialRate", "MachineRate", "OverheadRate", "ProfitRate", "RiskRate");
            xml.Append(">");
            AppendNormAndResUsage(xml, gc, code, mdb);
            xml.Append("</MeasureItem2>");
        }

        private static void AppendOtherItems(StringBuilder xml, DataTable items)
        {
            foreach (DataRow item in items.Rows)
            {
                xml.Append("<OtherItem ");
                AppendAttributes(xml, item, "OrdCode", "Name", "Total");
                xml.Append("/>");
            }
        }

        private static void AppendDayWorkItems(StringBuilder xml, DataTable items)
        {
            foreach (DataRow item in items.Rows)
            {
                xml.Append("<DayWorkItem ");
                AppendAttributes(xml, item, "OrdCode", "Name", "Unit", "Quantity", "Rate", "Addup");
                xml.Append("/>");
            }
        }

        /// <summary>
        /// Norms and resource usages belong to a bill when gc matches and qdbm equals the bill
        /// code; each wrapper table is written only if it has rows.
        /// </summary>
        private static void AppendNormAndResUsage(StringBuilder xml, string gc, string billCode, string mdb)
        {
            string code = SqlLiteral(billCode);

            DataTable norms = QueryTable("select * from NormItem where gc='" + gc + "' and qdbm='" + code + "'  order by id", mdb);
            if (norms.Rows.Count > 0)
            {
                xml.Append("<NormTable>");
                foreach (DataRow norm in norms.Rows)
                {
                    xml.Append("<NormItem ");
                    AppendAttributes(xml, norm, "Code", "Name", "Unit", "Quantity", "Rate", "Total", "LaborRate", "MaterialRate", "MachineRate", "OverheadRate", "ProfitRate", "RiskRate", "Remark");
                    xml.Append("/>");
                }
                xml.Append("</NormTable>");
            }

            DataTable usages = QueryTable("select * from ResUsageItem where gc='" + gc + "' and qdbm='" + code + "'  order by id", mdb);
            if (usages.Rows.Count > 0)
            {
                xml.Append("<ResUsageTable>");
                foreach (DataRow usage in usages.Rows)
                {
                    xml.Append("<ResUsageItem ");
                    // Column names iResourceID and iUsage are written as the attribute names
                    // ResourceID and Usage.
                    AppendAttribute(xml, "ResourceID", usage, "iResourceID");
                    AppendAttribute(xml, "Usage", usage, "iUsage");
                    xml.Append("/>");
                }
                xml.Append("</ResUsageTable>");
            }
        }

        private static void AppendFlag(StringBuilder xml, DataRow row, string column)
        {
            string value = row[column].ToString();
            // An empty value, which includes a DBNull cell, gives false; other text goes to
            // bool.Parse, which accepts True or False in any case and throws on anything else.
            if (value != "" && bool.Parse(value))
            {
                xml.Append(column + "=\"true\" ");
            }
            else
            {
                xml.Append(column + "=\"false\" ");
            }
        }

        private static void AppendAttributes(StringBuilder xml, DataRow row, params string[] columns)
        {
            foreach (string column in columns)
            {
                AppendAttribute(xml, column, row, column);
            }
        }

        /// <summary>
        /// Each attribute ends with a space so the next attribute or the closing bracket can follow
        /// directly; the value is taken through BaseCom.Filter before insertion.
        /// </summary>
        private static void AppendAttribute(StringBuilder xml, string name, DataRow row, string column)
        {
            xml.Append(name + "=\"" + BaseCom.Filter(row[column].ToString()) + "\" ");
        }

        /// <summary>
        /// Returns only the first table of the DataSet that BaseCom.GetDataSet fills for this query
        /// and file.
        /// </summary>
        private static DataTable QueryTable(string sql, string mdb)
        {
            DataSet data;
            BaseCom.GetDataSet(sql, out data, mdb);
            return data.Tables[0];
        }

        private static string SqlLiteral(string value)
        {
            // Doubles each single quote so the value can sit inside a '...' literal in the query
            // text; for example it's becomes it''s.
            return value.Replace("'", "''");
        }
    }
}
