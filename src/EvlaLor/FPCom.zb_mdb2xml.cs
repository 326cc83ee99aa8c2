/*
 * Exports the contents of an Access database file into one XML file whose root element is
 * ConstructProject. Each table is read through BaseClass.BaseCom.GetDataSet, and the markup is
 * built as text in a StringBuilder. Project and tenderee attributes come from the first row of
 * their tables, and one JobList element is written per JobList row, with every later query
 * filtered by that row's gc value. Within a job, rows with btid '0' go directly under their table,
 * ahead of the title groups, and bill and measure items pull NormItem and ResUsageItem children by
 * code through qdbm. The finished string is parsed by XmlDocument and saved to the output path.
 */
using System;
using System.Runtime.InteropServices;
using System.Data;
using System.Xml;
using System.Data.OleDb;
using System.Text;
using System.Globalization;


namespace EvlaLor
{
    public partial class FPCom : FPComInterface
    {
        /// <summary>
        /// Takes the path of the source database and the path of the XML file to write. Returns 1
        /// after the document has been parsed and saved. Returns 0 when anything inside the try
        /// block throws: a failed open, a query, a parse of a Quantity or flag value, malformed
        /// markup, or the file write. The exception itself is discarded, and when the throw comes
        /// before Save no file is written.
        /// </summary>
        public int zb_mdb2xml(string mdb, string outxml)
        {
            // Assigned on both paths, 1 at the end of the try and 0 in the catch, so the return
            // after the finally always has a value.
            int result;
            // Jet OLE DB 4.0 connection string made by appending the database path. The connection
            // is opened inside the try and closed in the finally.
            OleDbConnection conn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data source=" + mdb);
            StringBuilder xml;
            string sqlstr, gc;
            DataSet dts, dts1;
            int iii;
            DataSet ds_syt;
            int ii;
            DataSet dszf;
            int kk;
            DataSet ds_bq, ds_bqt;
            // Works on a copy of the current culture's number format, so setting
            // NumberDecimalDigits below changes only this copy and not the shared culture object.
            // Decimal separator and group symbols remain those of the current culture, the same
            // culture decimal.Parse uses further down.
            NumberFormatInfo nfi = NumberFormatInfo.CurrentInfo.Clone() as NumberFormatInfo;
            int k;
            string code;
            DataSet ds_norm, ds_resuse;
            int kn;
            int kr;
            int kk3;
            string btid;
            int iv,iv3;
            DataSet ds_meb, ds_mei;
            int ip,ip1,m, m1 ;
            string mmid,qdbm;
            DataSet ds_ot,ds_otd;
            int ot,otd;
            string qfbm;
            DataSet ds_dwt,ds_dwd;
            int iw,iw1;
            string dwbm;
            DataSet ds_emt;
            int jj9;
            DataSet ds_rs;
            int jjn;
            XmlDocument xd;
            try
            {
                // The whole document is kept in memory as one string and is only parsed once it is
                // complete, so every element opened below must be closed on every branch for
                // LoadXml to accept it.
                xml = new StringBuilder("");
                // Declares utf-8. XmlDocument reads this declaration back in LoadXml and uses it
                // when saving the file.
                xml.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?> ");
                sqlstr = "";
                gc = "";
                // Opened inside the try, so a bad path or a missing provider lands in the catch
                // and returns 0 rather than escaping to the caller.
                conn.Open();
                //工程项目表
                sqlstr = "select * from ConstructProject order by id";
                dts = new DataSet();
                // GetDataSet fills the DataSet through its out parameter. The code here reads only
                // Tables[0] of the result, both for its row count and for its values.
                BaseClass.BaseCom.GetDataSet(sqlstr, out dts,mdb);
                // With no project row the root element still gets all four attributes, left empty.
                // Otherwise only row 0, the lowest id under the order by, supplies them, and any
                // further rows are ignored.
                if (dts.Tables[0].Rows.Count == 0)
                {
                    xml.Append("<ConstructProject xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:noNamespaceSchemaLocation=\"安徽省建设工程造价文件数据交换标准.xsd\" Code=\"\" Name=\"\" Version=\"\" ConstructVersion=\"\">");
                }
                else
                {
                    // The schema attributes are the same fixed text in both branches; only the
                    // four value attributes differ between them.
                    xml.Append("<ConstructProject xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:noNamespaceSchemaLocation=\"安徽省建设工程造价文件数据交换标准.xsd\" ");
                    // Each column value is converted with ToString, so a DBNull becomes an empty
                    // string. It then passes through BaseClass.BaseCom.Filter before being placed
                    // between double quotes.
                    xml.Append("Code=\"" + BaseClass.BaseCom.Filter(dts.Tables[0].Rows[0]["Code"].ToString()) + "\" ");
                    xml.Append("Name=\"" + BaseClass.BaseCom.Filter(dts.Tables[0].Rows[0]["Name"].ToString()) + "\" ");
                    xml.Append("Version=\"" + BaseClass.BaseCom.Filter(dts.Tables[0].Rows[0]["Version"].ToString()) + "\" ");
                    xml.Append("ConstructVersion=\"" + BaseClass.BaseCom.Filter(dts.Tables[0].Rows[0]["ConstructVersion"].ToString()) + "\" ");
                    xml.Append(">");
                }
                //招标人信息表
                sqlstr = "select * from TendereeInfo order by id";
                dts1 = new DataSet();
                BaseClass.BaseCom.GetDataSet(sqlstr, out dts1, mdb);
                // Same first-row rule as the project table. TendereeInfo is self-closing and has
                // no children, so both branches emit it as a single tag.
                if (dts1.Tables[0].Rows.Count == 0)
                {
                    xml.Append("<TendereeInfo Tenderee=\"\" TendereeProxy=\"\" BuildUnit=\"\" />");
                }
                else
                {
                    xml.Append("<TendereeInfo ");
                    xml.Append("Tenderee=\"" + BaseClass.BaseCom.Filter(dts1.Tables[0].Rows[0]["Tenderee"].ToString()) + "\" ");
                    xml.Append("TendereeProxy=\"" + BaseClass.BaseCom.Filter(dts1.Tables[0].Rows[0]["TendereeProxy"].ToString()) + "\" ");
                    xml.Append("BuildUnit=\"" + BaseClass.BaseCom.Filter(dts1.Tables[0].Rows[0]["BuildUnit"].ToString()) + "\" ");
                    xml.Append("/>");
                }
                //标段表
                sqlstr = "select * from JobList order by id";
                DataSet dsjbl = new DataSet();
                BaseClass.BaseCom.GetDataSet(sqlstr, out dsjbl, mdb);
                // Both branches close the ConstructProject root, this one directly and the other
                // after its job loop. The placeholder job carries all eight child tables with
                // nothing inside them.
                if (dsjbl.Tables[0].Rows.Count == 0)//如果没有标段，生成一个空白标段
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
                // The job count is read once. Each iteration writes one complete JobList element
                // and its eight tables before the next job starts.
                int jobno_count = dsjbl.Tables[0].Rows.Count;
                for (iii = 0; iii < jobno_count; iii++)
                {
                // gc is the key for every query in this job. Single quotes are doubled so the
                // value can sit inside the quoted SQL literals below; for example a'b becomes
                // a''b.
                gc = dsjbl.Tables[0].Rows[iii]["gc"].ToString().Replace("'", "''");

                // The JobList attributes come from the same job row that supplied gc.
                xml.Append("<JobList ");
                xml.Append("JobNo=\"" + BaseClass.BaseCom.Filter(dsjbl.Tables[0].Rows[iii]["JobNo"].ToString()) + "\" ");
                xml.Append("Name=\"" + BaseClass.BaseCom.Filter(dsjbl.Tables[0].Rows[iii]["Name"].ToString()) + "\" ");
                xml.Append("Speciality=\"" + BaseClass.BaseCom.Filter(dsjbl.Tables[0].Rows[iii]["Speciality"].ToString()) + "\" ");
                xml.Append(">");
                //汇总表
                sqlstr = "select * from SummaryItem where gc='" + gc + "' order by id";
                ds_syt = new DataSet();
                BaseClass.BaseCom.GetDataSet(sqlstr, out ds_syt, mdb);
                xml.Append("<SummaryTable>");
                for (ii = 0; ii < ds_syt.Tables[0].Rows.Count; ii++)
                {
                    xml.Append("<SummaryItem ");
                    xml.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(ds_syt.Tables[0].Rows[ii]["OrdCode"].ToString()) + "\" ");
                    xml.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_syt.Tables[0].Rows[ii]["Name"].ToString()) + "\" ");
                    xml.Append("CostBase=\"" + BaseClass.BaseCom.Filter(ds_syt.Tables[0].Rows[ii]["CostBase"].ToString()) + "\" ");
                    xml.Append("CostRate=\"" + BaseClass.BaseCom.Filter(ds_syt.Tables[0].Rows[ii]["CostRate"].ToString()) + "\" ");
                    xml.Append("Total=\"" + BaseClass.BaseCom.Filter(ds_syt.Tables[0].Rows[ii]["Total"].ToString()) + "\" ");
                    xml.Append("CostKind=\"" + BaseClass.BaseCom.Filter(ds_syt.Tables[0].Rows[ii]["CostKind"].ToString()) + "\" ");
                    xml.Append("/>");
                }
                xml.Append("</SummaryTable>");
                //规费和税金表
                sqlstr = "select * from LawfeeAndTaxItem where gc='" + gc + "' order by id";
                dszf = new DataSet();
                BaseClass.BaseCom.GetDataSet(sqlstr, out dszf, mdb);
                xml.Append("<LawfeeAndTaxTable>");
                for (kk = 0; kk < dszf.Tables[0].Rows.Count; kk++)
                {
                    xml.Append("<LawfeeAndTaxItem ");
                    xml.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(dszf.Tables[0].Rows[kk]["OrdCode"].ToString()) + "\" ");
                    xml.Append("Name=\"" + BaseClass.BaseCom.Filter(dszf.Tables[0].Rows[kk]["Name"].ToString()) + "\" ");
                    xml.Append("CostBase=\"" + BaseClass.BaseCom.Filter(dszf.Tables[0].Rows[kk]["CostBase"].ToString()) + "\" ");
                    xml.Append("CostRate=\"" + BaseClass.BaseCom.Filter(dszf.Tables[0].Rows[kk]["CostRate"].ToString()) + "\" ");
                    xml.Append("Total=\"" + BaseClass.BaseCom.Filter(dszf.Tables[0].Rows[kk]["Total"].ToString()) + "\" ");
                    xml.Append("CostKind=\"" + BaseClass.BaseCom.Filter(dszf.Tables[0].Rows[kk]["CostKind"].ToString()) + "\" ");
                    xml.Append("/>");
                }
                xml.Append("</LawfeeAndTaxTable>");
                //清单表
                sqlstr = "select * from BQTitle where gc='" + gc + "' order by id";
                ds_bqt = new DataSet();
                BaseClass.BaseCom.GetDataSet(sqlstr, out ds_bqt, mdb);

                xml.Append("<BQTable>");
                // btid is matched as the text '0'. These rows become BQItem elements directly
                // under BQTable, outside any BQTitle.
                sqlstr = "select * from BQItem where gc='" + gc + "' and btid='0'  order by id";
                ds_bq = new DataSet();
                BaseClass.BaseCom.GetDataSet(sqlstr, out ds_bq, mdb);
                // Used with the "F" format, which takes its digit count from NumberDecimalDigits.
                // For example, a Quantity of 12.3 is written as 12.30000 and 0.123456 as 0.12346.
                // The value is the same for every job, so setting it inside the loop changes
                // nothing between iterations.
                nfi.NumberDecimalDigits = 5;
                for (k = 0; k < ds_bq.Tables[0].Rows.Count; k++)
                {
                    // code holds the quote-doubled Code and is used only inside SQL literals. The
                    // Code attribute is written from the raw column value passed through Filter.
                    code = ds_bq.Tables[0].Rows[k]["Code"].ToString().Replace("'", "''");
                    xml.Append("<BQItem ");
                    xml.Append("Code=\"" + BaseClass.BaseCom.Filter(ds_bq.Tables[0].Rows[k]["Code"].ToString()) + "\" ");
                    xml.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_bq.Tables[0].Rows[k]["Name"].ToString()) + "\" ");
                    xml.Append("AttrAndWork=\"" + BaseClass.BaseCom.Filter(ds_bq.Tables[0].Rows[k]["AttrAndWork"].ToString()) + "\" ");
                    xml.Append("Unit=\"" + BaseClass.BaseCom.Filter(ds_bq.Tables[0].Rows[k]["Unit"].ToString()) + "\" ");
                    // An empty Quantity, including a DBNull, is written as an empty attribute. Any
                    // other value is parsed from Filter's output with the current culture; text
                    // that does not parse throws FormatException and ends the export with 0.
                    xml.Append("Quantity=\"" + (ds_bq.Tables[0].Rows[k]["Quantity"].ToString() == "" ? "" : decimal.Parse(BaseClass.BaseCom.Filter(ds_bq.Tables[0].Rows[k]["Quantity"].ToString())).ToString("F", nfi)) + "\" ");
                    xml.Append("Rate=\"" + BaseClass.BaseCom.Filter(ds_bq.Tables[0].Rows[k]["Rate"].ToString()) + "\" ");
                    xml.Append("LaborRate=\"" + BaseClass.BaseCom.Filter(ds_bq.Tables[0].Rows[k]["LaborRate"].ToString()) + "\" ");
                    xml.Append("MaterialRate=\"" + BaseClass.BaseCom.Filter(ds_bq.Tables[0].Rows[k]["MaterialRate"].ToString()) + "\" ");
                    xml.Append("MachineRate=\"" + BaseClass.BaseCom.Filter(ds_bq.Tables[0].Rows[k]["MachineRate"].ToString()) + "\" ");
                    xml.Append("OverheadRate=\"" + BaseClass.BaseCom.Filter(ds_bq.Tables[0].Rows[k]["OverheadRate"].ToString()) + "\" ");
                    xml.Append("ProfitRate=\"" + BaseClass.BaseCom.Filter(ds_bq.Tables[0].Rows[k]["ProfitRate"].ToString()) + "\" ");
                    xml.Append("RiskRate=\"" + BaseClass.BaseCom.Filter(ds_bq.Tables[0].Rows[k]["RiskRate"].ToString()) + "\" ");
                    xml.Append("Addup=\"" + BaseClass.BaseCom.Filter(ds_bq.Tables[0].Rows[k]["Addup"].ToString()) + "\" ");
                    // An empty flag, which includes DBNull, is written as false. bool.Parse
                    // accepts True or False in any case, which covers how a boolean column prints,
                    // and throws on anything else.
                    if (ds_bq.Tables[0].Rows[k]["MainBQItem"].ToString() != "")
                    {
                        if (bool.Parse(ds_bq.Tables[0].Rows[k]["MainBQItem"].ToString()))
                        {
                            xml.Append("MainBQItem=\"true\" ");
                        }
                        else
                        {
                            xml.Append("MainBQItem=\"false\" ");
                        }
                    }
                    else
                    {
                        xml.Append("MainBQItem=\"false\" ");
                    }
                    // The start tag is closed with ">" instead of "/>" because NormTable and
                    // ResUsageTable children may follow before the closing BQItem tag.
                    xml.Append(">");
                    // NormItem rows are tied to this bill item by matching qdbm against the item's
                    // code within the same gc. The lookup is repeated for every BQItem, so the
                    // cost grows with the number of items.
                    sqlstr = "select * from NormItem where gc='" + gc + "' and qdbm='" + code + "'  order by id";
                    ds_norm = new DataSet();
                    BaseClass.BaseCom.GetDataSet(sqlstr, out ds_norm, mdb);
                    // NormTable is written only when at least one row matches. The job-level
                    // tables, by contrast, always get their wrapper even when empty.
                    if (ds_norm.Tables[0].Rows.Count > 0)
                    {
                        xml.Append("<NormTable>");
                        for (kn = 0; kn < ds_norm.Tables[0].Rows.Count; kn++)
                        {
                        xml.Append("<NormItem ");
                        xml.Append("Code=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[kn]["Code"].ToString()) + "\" ");
                        xml.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[kn]["Name"].ToString()) + "\" ");
                        xml.Append("Unit=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[kn]["Unit"].ToString()) + "\" ");
                        xml.Append("Quantity=\"" + (ds_norm.Tables[0].Rows[kn]["Quantity"].ToString() == "" ? "" : decimal.Parse(BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[kn]["Quantity"].ToString())).ToString("F", nfi)) + "\" ");
                        xml.Append("Rate=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[kn]["Rate"].ToString()) + "\" ");
                        xml.Append("Total=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[kn]["Total"].ToString()) + "\" ");
                        xml.Append("LaborRate=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[kn]["LaborRate"].ToString()) + "\" ");
                        xml.Append("MaterialRate=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[kn]["MaterialRate"].ToString()) + "\" ");
                        xml.Append("MachineRate=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[kn]["MachineRate"].ToString()) + "\" ");
                        xml.Append("OverheadRate=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[kn]["OverheadRate"].ToString()) + "\" ");
                        xml.Append("ProfitRate=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[kn]["ProfitRate"].ToString()) + "\" ");
                        xml.Append("RiskRate=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[kn]["RiskRate"].ToString()) + "\" ");
                        xml.Append("Remark=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[kn]["Remark"].ToString()) + "\" ");
                        xml.Append("/>");
                        }
                        xml.Append("</NormTable>");
                    }
                    // ResUsageItem rows use the same gc and qdbm key as NormItem and come after
                    // the NormTable inside the same BQItem.
                    sqlstr = "select * from ResUsageItem where gc='" + gc + "' and qdbm='" + code + "'  order by id";
                    ds_resuse = new DataSet();
                    BaseClass.BaseCom.GetDataSet(sqlstr, out ds_resuse, mdb);
                    if (ds_resuse.Tables[0].Rows.Count > 0)
                    {
                        xml.Append("<ResUsageTable>");
                        for (kr = 0; kr < ds_resuse.Tables[0].Rows.Count; kr++)
                        {
                        xml.Append("<ResUsageItem ");
                        // The source columns are iResourceID and iUsage, and they are written out
                        // under the attribute names ResourceID and Usage.
                        xml.Append("ResourceID=\"" + BaseClass.BaseCom.Filter(ds_resuse.Tables[0].Rows[kr]["iResourceID"].ToString()) + "\" ");
                        xml.Append("Usage=\"" + BaseClass.BaseCom.Filter(ds_resuse.Tables[0].Rows[kr]["iUsage"].ToString()) + "\" ");
                        xml.Append("/>");
                        }
                        xml.Append("</ResUsageTable>");
                    }
                    // Every BQItem, ungrouped or grouped, is closed here, whether or not it
                    // received any children.
                    xml.Append("</BQItem>");
                }
                //清单表--分部
                for (kk3 = 0; kk3 < ds_bqt.Tables[0].Rows.Count; kk3++)
                {
                    // The title's btid selects which BQItem rows belong to it. It is quote-doubled
                    // for the SQL literal and is not itself written as an attribute.
                    btid = ds_bqt.Tables[0].Rows[kk3]["btid"].ToString().Replace("'", "''");
                    xml.Append("<BQTitle ");
                    xml.Append("Code=\"" + BaseClass.BaseCom.Filter(ds_bqt.Tables[0].Rows[kk3]["Code"].ToString()) + "\" ");
                    xml.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_bqt.Tables[0].Rows[kk3]["Name"].ToString()) + "\" ");
                    xml.Append("Remark=\"" + BaseClass.BaseCom.Filter(ds_bqt.Tables[0].Rows[kk3]["Remark"].ToString()) + "\" ");
                    xml.Append(">");
                    // Rows are picked by this title's btid, in id order. A row is placed under a
                    // BQTitle only if its btid matches that title's btid text.
                    sqlstr = "select * from BQItem where gc='" + gc + "' and btid='" + btid + "'  order by id";
                    ds_bq.Clear();
                    // GetDataSet assigns ds_bq again through the out parameter, so the loop below
                    // reads only this title's rows.
                    BaseClass.BaseCom.GetDataSet(sqlstr, out ds_bq, mdb);
                    // Grouped items use the same attribute set, flag rule and five-digit Quantity
                    // as the ungrouped BQItems above.
                    for (iv = 0; iv < ds_bq.Tables[0].Rows.Count; iv++)
                    {
                        code = ds_bq.Tables[0].Rows[iv]["Code"].ToString().Replace("'", "''");
                        xml.Append("<BQItem ");
                        xml.Append("Code=\"" + BaseClass.BaseCom.Filter(ds_bq.Tables[0].Rows[iv]["Code"].ToString()) + "\" ");
                        xml.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_bq.Tables[0].Rows[iv]["Name"].ToString()) + "\" ");
                        xml.Append("AttrAndWork=\"" + BaseClass.BaseCom.Filter(ds_bq.Tables[0].Rows[iv]["AttrAndWork"].ToString()) + "\" ");
                        xml.Append("Unit=\"" + BaseClass.BaseCom.Filter(ds_bq.Tables[0].Rows[iv]["Unit"].ToString()) + "\" ");
                        xml.Append("Quantity=\"" + (ds_bq.Tables[0].Rows[iv]["Quantity"].ToString() == "" ? "" : decimal.Parse(BaseClass.BaseCom.Filter(ds_bq.Tables[0].Rows[iv]["Quantity"].ToString())).ToString("F", nfi)) + "\" ");
                        xml.Append("Rate=\"" + BaseClass.BaseCom.Filter(ds_bq.Tables[0].Rows[iv]["Rate"].ToString()) + "\" ");
                        xml.Append("LaborRate=\"" + BaseClass.BaseCom.Filter(ds_bq.Tables[0].Rows[iv]["LaborRate"].ToString()) + "\" ");
                        xml.Append("MaterialRate=\"" + BaseClass.BaseCom.Filter(ds_bq.Tables[0].Rows[iv]["MaterialRate"].ToString()) + "\" ");
                        xml.Append("MachineRate=\"" + BaseClass.BaseCom.Filter(ds_bq.Tables[0].Rows[iv]["MachineRate"].ToString()) + "\" ");
                        xml.Append("OverheadRate=\"" + BaseClass.BaseCom.Filter(ds_bq.Tables[0].Rows[iv]["OverheadRate"].ToString()) + "\" ");
                        xml.Append("ProfitRate=\"" + BaseClass.BaseCom.Filter(ds_bq.Tables[0].Rows[iv]["ProfitRate"].ToString()) + "\" ");
                        xml.Append("RiskRate=\"" + BaseClass.BaseCom.Filter(ds_bq.Tables[0].Rows[iv]["RiskRate"].ToString()) + "\" ");
                        xml.Append("Addup=\"" + BaseClass.BaseCom.Filter(ds_bq.Tables[0].Rows[iv]["Addup"].ToString()) + "\" ");
                        if (ds_bq.Tables[0].Rows[iv]["MainBQItem"].ToString() != "")
                        {
                            if (bool.Parse(ds_bq.Tables[0].Rows[iv]["MainBQItem"].ToString()))
                            {
                                xml.Append("MainBQItem=\"true\" ");
                            }
                            else
                            {
                                xml.Append("MainBQItem=\"false\" ");
                            }
                        }
                        else
                        {
                            xml.Append("MainBQItem=\"false\" ");
                        }
                        xml.Append(">");
                        // Same code-to-qdbm lookup as for ungrouped items. code was just
                        // reassigned from this grouped row, so each item gets its own children.
                        sqlstr = "select * from NormItem where gc='" + gc + "' and qdbm='" + code + "'  order by id";
                        ds_norm = new DataSet();
                        BaseClass.BaseCom.GetDataSet(sqlstr, out ds_norm, mdb);
                        if (ds_norm.Tables[0].Rows.Count > 0)
                        {
                            xml.Append("<NormTable>");
                            for (iv3 = 0; iv3 < ds_norm.Tables[0].Rows.Count; iv3++)
                            {
                            xml.Append("<NormItem ");
                            xml.Append("Code=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[iv3]["Code"].ToString()) + "\" ");
                            xml.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[iv3]["Name"].ToString()) + "\" ");
                            xml.Append("Unit=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[iv3]["Unit"].ToString()) + "\" ");
                            xml.Append("Quantity=\"" + (ds_norm.Tables[0].Rows[iv3]["Quantity"].ToString() == "" ? "" : decimal.Parse(BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[iv3]["Quantity"].ToString())).ToString("F", nfi)) + "\" ");
                            xml.Append("Rate=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[iv3]["Rate"].ToString()) + "\" ");
                            xml.Append("Total=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[iv3]["Total"].ToString()) + "\" ");
                            xml.Append("LaborRate=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[iv3]["LaborRate"].ToString()) + "\" ");
                            xml.Append("MaterialRate=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[iv3]["MaterialRate"].ToString()) + "\" ");
                            xml.Append("MachineRate=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[iv3]["MachineRate"].ToString()) + "\" ");
                            xml.Append("OverheadRate=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[iv3]["OverheadRate"].ToString()) + "\" ");
                            xml.Append("ProfitRate=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[iv3]["ProfitRate"].ToString()) + "\" ");
                            xml.Append("RiskRate=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[iv3]["RiskRate"].ToString()) + "\" ");
                            xml.Append("Remark=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[iv3]["Remark"].ToString()) + "\" ");
                            xml.Append("/>");
                            }
                            xml.Append("</NormTable>");
                        }
                        // ResUsageItem lookup for the grouped item, again emitted only when rows
                        // exist.
                        sqlstr = "select * from ResUsageItem where gc='" + gc + "' and qdbm='" + code + "'  order by id";
                        ds_resuse = new DataSet();
                        BaseClass.BaseCom.GetDataSet(sqlstr, out ds_resuse, mdb);
                        if (ds_resuse.Tables[0].Rows.Count > 0)
                        {
                            xml.Append("<ResUsageTable>");
                            for (kr = 0; kr < ds_resuse.Tables[0].Rows.Count; kr++)
                            {
                            xml.Append("<ResUsageItem ");
                            xml.Append("ResourceID=\"" + BaseClass.BaseCom.Filter(ds_resuse.Tables[0].Rows[kr]["iResourceID"].ToString()) + "\" ");
                            xml.Append("Usage=\"" + BaseClass.BaseCom.Filter(ds_resuse.Tables[0].Rows[kr]["iUsage"].ToString()) + "\" ");
                            xml.Append("/>");
                            }
                            xml.Append("</ResUsageTable>");
                        }
                        xml.Append("</BQItem>");
                    }
                    // Closes the title after all of its items, so the nesting runs BQTable, then
                    // BQTitle, then BQItem, then the child tables.
                    xml.Append("</BQTitle>");
                }
                xml.Append("</BQTable>");
                //措施表
                sqlstr = "select * from MeasureTitle where gc='" + gc + "' order by id";
                ds_meb = new DataSet();
                BaseClass.BaseCom.GetDataSet(sqlstr, out ds_meb, mdb);
                xml.Append("<MeasureTable>");
                // Ungrouped MeasureItem1 rows (btid '0') are written as flat self-closing elements
                // with the same cost attributes as SummaryItem.
                sqlstr = "select * from MeasureItem1 where gc='" + gc + "' and btid='0'  order by id";
                ds_mei = new DataSet();
                BaseClass.BaseCom.GetDataSet(sqlstr, out ds_mei, mdb);
                for (ip = 0; ip < ds_mei.Tables[0].Rows.Count; ip++)
                {
                    xml.Append("<MeasureItem1 ");
                    xml.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip]["OrdCode"].ToString()) + "\" ");
                    xml.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip]["Name"].ToString()) + "\" ");
                    xml.Append("CostBase=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip]["CostBase"].ToString()) + "\" ");
                    xml.Append("CostRate=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip]["CostRate"].ToString()) + "\" ");
                    xml.Append("Total=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip]["Total"].ToString()) + "\" ");
                    xml.Append("CostKind=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip]["CostKind"].ToString()) + "\" ");
                    xml.Append("/>");
                }
                // ds_mei is reused for MeasureItem2. Its ungrouped rows follow all the ungrouped
                // MeasureItem1 rows, whatever their ids.
                sqlstr = "select * from MeasureItem2 where gc='" + gc + "' and btid='0'  order by id";
                ds_mei = new DataSet();
                BaseClass.BaseCom.GetDataSet(sqlstr, out ds_mei, mdb);
                for (ip1 = 0; ip1 < ds_mei.Tables[0].Rows.Count; ip1++)
                {
                    // For MeasureItem2 the key into NormItem and ResUsageItem is OrdCode,
                    // quote-doubled for SQL, rather than Code as for bill items.
                    qdbm = ds_mei.Tables[0].Rows[ip1]["OrdCode"].ToString().Replace("'", "''");
                    xml.Append("<MeasureItem2 ");
                    xml.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip1]["OrdCode"].ToString()) + "\" ");
                    xml.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip1]["Name"].ToString()) + "\" ");
                    xml.Append("Unit=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip1]["Unit"].ToString()) + "\" ");
                    // Quantity gets the same five-digit formatting and the same empty-string rule
                    // as in BQItem.
                    xml.Append("Quantity=\"" + (ds_mei.Tables[0].Rows[ip1]["Quantity"].ToString() == "" ? "" : decimal.Parse(BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip1]["Quantity"].ToString())).ToString("F", nfi)) + "\" ");
                    xml.Append("Rate=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip1]["Rate"].ToString()) + "\" ");
                    xml.Append("Total=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip1]["Total"].ToString()) + "\" ");
                    xml.Append("LaborRate=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip1]["LaborRate"].ToString()) + "\" ");
                    xml.Append("MaterialRate=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip1]["MaterialRate"].ToString()) + "\" ");
                    xml.Append("MachineRate=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip1]["MachineRate"].ToString()) + "\" ");
                    xml.Append("OverheadRate=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip1]["OverheadRate"].ToString()) + "\" ");
                    xml.Append("ProfitRate=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip1]["ProfitRate"].ToString()) + "\" ");
                    xml.Append("RiskRate=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip1]["RiskRate"].ToString()) + "\" ");
                    // Left open because NormTable and ResUsageTable children may follow.
                    xml.Append(">");
                    // NormItem is looked up by qdbm as for bill items, here using this measure
                    // item's OrdCode.
                    sqlstr = "select * from NormItem where gc='" + gc + "' and qdbm='" + qdbm + "'  order by id";
                    ds_norm = new DataSet();
                    BaseClass.BaseCom.GetDataSet(sqlstr, out ds_norm, mdb);
                    if (ds_norm.Tables[0].Rows.Count > 0)
                    {
                        xml.Append("<NormTable>");
                        for (m = 0; m < ds_norm.Tables[0].Rows.Count; m++)
                        {
                        xml.Append("<NormItem ");
                        xml.Append("Code=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[m]["Code"].ToString()) + "\" ");
                        xml.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[m]["Name"].ToString()) + "\" ");
                        xml.Append("Unit=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[m]["Unit"].ToString()) + "\" ");
                        xml.Append("Quantity=\"" + (ds_norm.Tables[0].Rows[m]["Quantity"].ToString() == "" ? "" : decimal.Parse(BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[m]["Quantity"].ToString())).ToString("F", nfi)) + "\" ");
                        xml.Append("Rate=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[m]["Rate"].ToString()) + "\" ");
                        xml.Append("Total=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[m]["Total"].ToString()) + "\" ");
                        xml.Append("LaborRate=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[m]["LaborRate"].ToString()) + "\" ");
                        xml.Append("MaterialRate=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[m]["MaterialRate"].ToString()) + "\" ");
                        xml.Append("MachineRate=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[m]["MachineRate"].ToString()) + "\" ");
                        xml.Append("OverheadRate=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[m]["OverheadRate"].ToString()) + "\" ");
                        xml.Append("ProfitRate=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[m]["ProfitRate"].ToString()) + "\" ");
                        xml.Append("RiskRate=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[m]["RiskRate"].ToString()) + "\" ");
                        xml.Append("Remark=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[m]["Remark"].ToString()) + "\" ");
                        xml.Append("/>");
                        }
                        xml.Append("</NormTable>");
                    }
                    // ResUsageItem for the measure item uses the same qdbm key.
                    sqlstr = "select * from ResUsageItem where gc='" + gc + "' and qdbm='" + qdbm + "'  order by id";
                    ds_resuse = new DataSet();
                    BaseClass.BaseCom.GetDataSet(sqlstr, out ds_resuse, mdb);
                    if (ds_resuse.Tables[0].Rows.Count > 0)
                    {
                        xml.Append("<ResUsageTable>");
                        for (kr = 0; kr < ds_resuse.Tables[0].Rows.Count; kr++)
                        {
                        xml.Append("<ResUsageItem ");
                        xml.Append("ResourceID=\"" + BaseClass.BaseCom.Filter(ds_resuse.Tables[0].Rows[kr]["iResourceID"].ToString()) + "\" ");
                        xml.Append("Usage=\"" + BaseClass.BaseCom.Filter(ds_resuse.Tables[0].Rows[kr]["iUsage"].ToString()) + "\" ");
                        xml.Append("/>");
                        }
                        xml.Append("</ResUsageTable>");
                    }
                    xml.Append("</MeasureItem2>");
                }
                // ip1 is free for reuse as the title index because the ungrouped MeasureItem2 loop
                // has already finished.
                for (ip1 = 0; ip1 < ds_meb.Tables[0].Rows.Count; ip1++)
                {
                    // mmid is the title's btid. It selects both the MeasureItem1 and the
                    // MeasureItem2 rows that belong under this MeasureTitle.
                    mmid = ds_meb.Tables[0].Rows[ip1]["btid"].ToString().Replace("'", "''");
                    xml.Append("<MeasureTitle ");
                    xml.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(ds_meb.Tables[0].Rows[ip1]["OrdCode"].ToString()) + "\" ");
                    xml.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_meb.Tables[0].Rows[ip1]["Name"].ToString()) + "\" ");
                    xml.Append("Remark=\"" + BaseClass.BaseCom.Filter(ds_meb.Tables[0].Rows[ip1]["Remark"].ToString()) + "\" ");
                    xml.Append(">");
                    // Within a title, every MeasureItem1 is written before any MeasureItem2. For
                    // example, MeasureItem2 id 1 and MeasureItem1 id 5 come out as the id 5
                    // element first.
                    sqlstr = "select * from MeasureItem1 where gc='" + gc + "' and btid='" + mmid + "'  order by id";
                    ds_mei.Clear();
                    // GetDataSet reassigns ds_mei through its out parameter, so only this title's
                    // MeasureItem1 rows are read.
                    BaseClass.BaseCom.GetDataSet(sqlstr, out ds_mei, mdb);
                    for (m = 0; m < ds_mei.Tables[0].Rows.Count; m++)
                    {
                        xml.Append("<MeasureItem1 ");
                        xml.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[m]["OrdCode"].ToString()) + "\" ");
                        xml.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[m]["Name"].ToString()) + "\" ");
                        xml.Append("CostBase=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[m]["CostBase"].ToString()) + "\" ");
                        xml.Append("CostRate=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[m]["CostRate"].ToString()) + "\" ");
                        xml.Append("Total=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[m]["Total"].ToString()) + "\" ");
                        xml.Append("CostKind=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[m]["CostKind"].ToString()) + "\" ");
                        xml.Append("/>");
                    }
                    // The second query for the same title, now against MeasureItem2.
                    sqlstr = "select * from MeasureItem2 where gc='" + gc + "' and btid='" + mmid + "'  order by id";
                    ds_mei.Clear();
                    BaseClass.BaseCom.GetDataSet(sqlstr, out ds_mei, mdb);
                    // ip is reused here, since the ungrouped MeasureItem1 loop that used it has
                    // already finished.
                    for (ip = 0; ip < ds_mei.Tables[0].Rows.Count; ip++)
                    {
                        // The OrdCode of the grouped item becomes qdbm for its NormItem and
                        // ResUsageItem lookups.
                        qdbm = ds_mei.Tables[0].Rows[ip]["OrdCode"].ToString().Replace("'", "''");
                        xml.Append("<MeasureItem2 ");
                        xml.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip]["OrdCode"].ToString()) + "\" ");
                        xml.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip]["Name"].ToString()) + "\" ");
                        xml.Append("Unit=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip]["Unit"].ToString()) + "\" ");
                        xml.Append("Quantity=\"" + (ds_mei.Tables[0].Rows[ip]["Quantity"].ToString() == "" ? "" : decimal.Parse(BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip]["Quantity"].ToString())).ToString("F", nfi)) + "\" ");
                        xml.Append("Rate=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip]["Rate"].ToString()) + "\" ");
                        xml.Append("Total=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip]["Total"].ToString()) + "\" ");
                        xml.Append("LaborRate=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip]["LaborRate"].ToString()) + "\" ");
                        xml.Append("MaterialRate=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip]["MaterialRate"].ToString()) + "\" ");
                        xml.Append("MachineRate=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip]["MachineRate"].ToString()) + "\" ");
                        xml.Append("OverheadRate=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip]["OverheadRate"].ToString()) + "\" ");
                        xml.Append("ProfitRate=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip]["ProfitRate"].ToString()) + "\" ");
                        xml.Append("RiskRate=\"" + BaseClass.BaseCom.Filter(ds_mei.Tables[0].Rows[ip]["RiskRate"].ToString()) + "\" ");
                        xml.Append(">");
                        // Same norm lookup as for the ungrouped MeasureItem2 rows; the child table
                        // is written only when rows match.
                        sqlstr = "select * from NormItem where gc='" + gc + "' and qdbm='" + qdbm + "'  order by id";
                        ds_norm = new DataSet();
                        BaseClass.BaseCom.GetDataSet(sqlstr, out ds_norm, mdb);
                        if (ds_norm.Tables[0].Rows.Count > 0)
                        {
                        xml.Append("<NormTable>");
                        for (m1 = 0; m1 < ds_norm.Tables[0].Rows.Count; m1++)
                        {
                            xml.Append("<NormItem ");
                            xml.Append("Code=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[m1]["Code"].ToString()) + "\" ");
                            xml.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[m1]["Name"].ToString()) + "\" ");
                            xml.Append("Unit=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[m1]["Unit"].ToString()) + "\" ");
                            xml.Append("Quantity=\"" + (ds_norm.Tables[0].Rows[m1]["Quantity"].ToString() == "" ? "" : decimal.Parse(BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[m1]["Quantity"].ToString())).ToString("F", nfi)) + "\" ");
                            xml.Append("Rate=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[m1]["Rate"].ToString()) + "\" ");
                            xml.Append("Total=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[m1]["Total"].ToString()) + "\" ");
                            xml.Append("LaborRate=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[m1]["LaborRate"].ToString()) + "\" ");
                            xml.Append("MaterialRate=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[m1]["MaterialRate"].ToString()) + "\" ");
                            xml.Append("MachineRate=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[m1]["MachineRate"].ToString()) + "\" ");
                            xml.Append("OverheadRate=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[m1]["OverheadRate"].ToString()) + "\" ");
                            xml.Append("ProfitRate=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[m1]["ProfitRate"].ToString()) + "\" ");
                            xml.Append("RiskRate=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[m1]["RiskRate"].ToString()) + "\" ");
                            xml.Append("Remark=\"" + BaseClass.BaseCom.Filter(ds_norm.Tables[0].Rows[m1]["Remark"].ToString()) + "\" ");
                            xml.Append("/>");
                        }
                        xml.Append("</NormTable>");
                        }
                        // Resource usage lookup for the grouped measure item; again written only
                        // when rows match.
                        sqlstr = "select * from ResUsageItem where gc='" + gc + "' and qdbm='" + qdbm + "'  order by id";
                        ds_resuse = new DataSet();
                        BaseClass.BaseCom.GetDataSet(sqlstr, out ds_resuse, mdb);
                        if (ds_resuse.Tables[0].Rows.Count > 0)
                        {
                        xml.Append("<ResUsageTable>");
                        for (kr = 0; kr < ds_resuse.Tables[0].Rows.Count; kr++)
                        {
                            xml.Append("<ResUsageItem ");
                            xml.Append("ResourceID=\"" + BaseClass.BaseCom.Filter(ds_resuse.Tables[0].Rows[kr]["iResourceID"].ToString()) + "\" ");
                            xml.Append("Usage=\"" + BaseClass.BaseCom.Filter(ds_resuse.Tables[0].Rows[kr]["iUsage"].ToString()) + "\" ");
                            xml.Append("/>");
                        }
                        xml.Append("</ResUsageTable>");
                        }
                        xml.Append("</MeasureItem2>");
                    }
                    // Closes the measure title after both kinds of child items.
                    xml.Append("</MeasureTitle>");
                }
                xml.Append("</MeasureTable>");
                //其他表
                sqlstr = "select * from OtherTitle where gc='" + gc + "' order by id";
                ds_ot = new DataSet();
                BaseClass.BaseCom.GetDataSet(sqlstr, out ds_ot, mdb);
                xml.Append("<OtherTable>");
                // OtherItem elements carry only OrdCode, Name and Total, and have no children.
                sqlstr = "select * from OtherItem where gc='" + gc + "' and btid='0'  order by id";
                ds_otd = new DataSet();
                BaseClass.BaseCom.GetDataSet(sqlstr, out ds_otd, mdb);
                for (ot = 0; ot < ds_otd.Tables[0].Rows.Count; ot++)
                {
                    xml.Append("<OtherItem ");
                    xml.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(ds_otd.Tables[0].Rows[ot]["OrdCode"].ToString()) + "\" ");
                    xml.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_otd.Tables[0].Rows[ot]["Name"].ToString()) + "\" ");
                    xml.Append("Total=\"" + BaseClass.BaseCom.Filter(ds_otd.Tables[0].Rows[ot]["Total"].ToString()) + "\" ");
                    xml.Append("/>");
                }
                // OtherTitle carries a CostKind attribute, which its items do not have.
                for (otd = 0; otd < ds_ot.Tables[0].Rows.Count; otd++)
                {
                    // qfbm is the title's btid, quote-doubled for the SQL literal.
                    qfbm = ds_ot.Tables[0].Rows[otd]["btid"].ToString().Replace("'", "''");
                    xml.Append("<OtherTitle ");
                    xml.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(ds_ot.Tables[0].Rows[otd]["OrdCode"].ToString()) + "\" ");
                    xml.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_ot.Tables[0].Rows[otd]["Name"].ToString()) + "\" ");
                    xml.Append("CostKind=\"" + BaseClass.BaseCom.Filter(ds_ot.Tables[0].Rows[otd]["CostKind"].ToString()) + "\" ");
                    xml.Append(">");
                    // ot is reused as the item index inside each title; the ungrouped loop that
                    // used it has already finished.
                    sqlstr = "select * from OtherItem where gc='" + gc + "' and btid='" + qfbm + "'  order by id";
                    ds_otd.Clear();
                    BaseClass.BaseCom.GetDataSet(sqlstr, out ds_otd, mdb);
                    for (ot = 0; ot < ds_otd.Tables[0].Rows.Count; ot++)
                    {
                        xml.Append("<OtherItem ");
                        xml.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(ds_otd.Tables[0].Rows[ot]["OrdCode"].ToString()) + "\" ");
                        xml.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_otd.Tables[0].Rows[ot]["Name"].ToString()) + "\" ");
                        xml.Append("Total=\"" + BaseClass.BaseCom.Filter(ds_otd.Tables[0].Rows[ot]["Total"].ToString()) + "\" ");
                        xml.Append("/>");
                    }
                    xml.Append("</OtherTitle>");
                }
                xml.Append("</OtherTable>");
                //计日工表
                sqlstr = "select * from DayWorkTitle where gc='" + gc + "' order by id";
                ds_dwt = new DataSet();
                BaseClass.BaseCom.GetDataSet(sqlstr, out ds_dwt, mdb);
                xml.Append("<DayWorkTable>");
                sqlstr = "select * from DayWorkItem where gc='" + gc + "' and btid='0'  order by id";
                ds_dwd = new DataSet();
                BaseClass.BaseCom.GetDataSet(sqlstr, out ds_dwd, mdb);
                for (iw = 0; iw < ds_dwd.Tables[0].Rows.Count; iw++)
                {
                    xml.Append("<DayWorkItem ");
                    xml.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(ds_dwd.Tables[0].Rows[iw]["OrdCode"].ToString()) + "\" ");
                    xml.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_dwd.Tables[0].Rows[iw]["Name"].ToString()) + "\" ");
                    xml.Append("Unit=\"" + BaseClass.BaseCom.Filter(ds_dwd.Tables[0].Rows[iw]["Unit"].ToString()) + "\" ");
                    // Unlike BQItem, MeasureItem2, NormItem and ResourceItem, this Quantity is
                    // written exactly as read through Filter, with no parsing and no five-digit
                    // formatting.
                    xml.Append("Quantity=\"" + BaseClass.BaseCom.Filter(ds_dwd.Tables[0].Rows[iw]["Quantity"].ToString()) + "\" ");
                    xml.Append("Rate=\"" + BaseClass.BaseCom.Filter(ds_dwd.Tables[0].Rows[iw]["Rate"].ToString()) + "\" ");
                    xml.Append("Addup=\"" + BaseClass.BaseCom.Filter(ds_dwd.Tables[0].Rows[iw]["Addup"].ToString()) + "\" ");
                    xml.Append("/>");
                }
                for (iw1 = 0; iw1 < ds_dwt.Tables[0].Rows.Count; iw1++)
                {
                    // dwbm is the title's btid and selects the DayWorkItem rows that are nested
                    // under this DayWorkTitle.
                    dwbm = ds_dwt.Tables[0].Rows[iw1]["btid"].ToString().Replace("'", "''");
                    xml.Append("<DayWorkTitle ");
                    xml.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(ds_dwt.Tables[0].Rows[iw1]["OrdCode"].ToString()) + "\" ");
                    xml.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_dwt.Tables[0].Rows[iw1]["Name"].ToString()) + "\" ");
                    xml.Append(">");
                    // Grouped day-work items have the same six attributes as the ungrouped ones.
                    sqlstr = "select * from DayWorkItem where gc='" + gc + "' and btid='" + dwbm + "'  order by id";
                    ds_dwd.Clear();
                    BaseClass.BaseCom.GetDataSet(sqlstr, out ds_dwd, mdb);
                    for (iw = 0; iw < ds_dwd.Tables[0].Rows.Count; iw++)
                    {
                        xml.Append("<DayWorkItem ");
                        xml.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(ds_dwd.Tables[0].Rows[iw]["OrdCode"].ToString()) + "\" ");
                        xml.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_dwd.Tables[0].Rows[iw]["Name"].ToString()) + "\" ");
                        xml.Append("Unit=\"" + BaseClass.BaseCom.Filter(ds_dwd.Tables[0].Rows[iw]["Unit"].ToString()) + "\" ");
                        xml.Append("Quantity=\"" + BaseClass.BaseCom.Filter(ds_dwd.Tables[0].Rows[iw]["Quantity"].ToString()) + "\" ");
                        xml.Append("Rate=\"" + BaseClass.BaseCom.Filter(ds_dwd.Tables[0].Rows[iw]["Rate"].ToString()) + "\" ");
                        xml.Append("Addup=\"" + BaseClass.BaseCom.Filter(ds_dwd.Tables[0].Rows[iw]["Addup"].ToString()) + "\" ");
                        xml.Append("/>");
                    }
                    xml.Append("</DayWorkTitle>");
                }
                xml.Append("</DayWorkTable>");
                //主要材料表
                sqlstr = "select * from ExamMaterialItem where gc='" + gc + "' order by id";
                ds_emt = new DataSet();
                BaseClass.BaseCom.GetDataSet(sqlstr, out ds_emt, mdb);
                xml.Append("<ExamMaterial>");
                for (jj9 = 0; jj9 < ds_emt.Tables[0].Rows.Count; jj9++)
                {
                    xml.Append("<ExamMaterialItem ");
                    xml.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(ds_emt.Tables[0].Rows[jj9]["OrdCode"].ToString()) + "\" ");
                    xml.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_emt.Tables[0].Rows[jj9]["Name"].ToString()) + "\" ");
                    xml.Append("Specification=\"" + BaseClass.BaseCom.Filter(ds_emt.Tables[0].Rows[jj9]["Specification"].ToString()) + "\" ");
                    xml.Append("Unit=\"" + BaseClass.BaseCom.Filter(ds_emt.Tables[0].Rows[jj9]["Unit"].ToString()) + "\" ");
                    xml.Append("Quantity=\"" + BaseClass.BaseCom.Filter(ds_emt.Tables[0].Rows[jj9]["Quantity"].ToString()) + "\" ");
                    xml.Append("Rate=\"" + BaseClass.BaseCom.Filter(ds_emt.Tables[0].Rows[jj9]["Rate"].ToString()) + "\" ");
                    xml.Append("Addup=\"" + BaseClass.BaseCom.Filter(ds_emt.Tables[0].Rows[jj9]["Addup"].ToString()) + "\" ");
                    xml.Append("ProducingArea=\"" + BaseClass.BaseCom.Filter(ds_emt.Tables[0].Rows[jj9]["ProducingArea"].ToString()) + "\" ");
                    xml.Append("Supplier=\"" + BaseClass.BaseCom.Filter(ds_emt.Tables[0].Rows[jj9]["Supplier"].ToString()) + "\" ");
                    xml.Append("/>");
                }
                xml.Append("</ExamMaterial>");
                //材机汇总表（人材机）
                sqlstr = "select * from ResourceItem where gc='" + gc + "' order by id";
                ds_rs = new DataSet();
                BaseClass.BaseCom.GetDataSet(sqlstr, out ds_rs, mdb);
                xml.Append("<Resource>");
                for (jjn = 0; jjn < ds_rs.Tables[0].Rows.Count; jjn++)
                {
                    xml.Append("<ResourceItem ");
                    xml.Append("ResourceID=\"" + BaseClass.BaseCom.Filter(ds_rs.Tables[0].Rows[jjn]["ResourceID"].ToString()) + "\" ");
                    xml.Append("Code=\"" + BaseClass.BaseCom.Filter(ds_rs.Tables[0].Rows[jjn]["Code"].ToString()) + "\" ");
                    xml.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_rs.Tables[0].Rows[jjn]["Name"].ToString()) + "\" ");
                    xml.Append("Specification=\"" + BaseClass.BaseCom.Filter(ds_rs.Tables[0].Rows[jjn]["Specification"].ToString()) + "\" ");
                    xml.Append("Unit=\"" + BaseClass.BaseCom.Filter(ds_rs.Tables[0].Rows[jjn]["Unit"].ToString()) + "\" ");
                    xml.Append("Rate=\"" + BaseClass.BaseCom.Filter(ds_rs.Tables[0].Rows[jjn]["Rate"].ToString()) + "\" ");
                    // Quantity follows the five-digit rule. An empty value gives an empty
                    // attribute, and text that does not parse makes the export return 0.
                    xml.Append("Quantity=\"" + (ds_rs.Tables[0].Rows[jjn]["Quantity"].ToString() == "" ? "" : decimal.Parse(BaseClass.BaseCom.Filter(ds_rs.Tables[0].Rows[jjn]["Quantity"].ToString())).ToString("F", nfi)) + "\" ");
                    xml.Append("Addup=\"" + BaseClass.BaseCom.Filter(ds_rs.Tables[0].Rows[jjn]["Addup"].ToString()) + "\" ");
                    xml.Append("CostKind=\"" + BaseClass.BaseCom.Filter(ds_rs.Tables[0].Rows[jjn]["CostKind"].ToString()) + "\" ");
                    // Same flag rule as MainBQItem: empty or DBNull gives false, True or False in
                    // any case is accepted, and any other text throws.
                    if (ds_rs.Tables[0].Rows[jjn]["MainMaterialFlag"].ToString() != "")
                    {
                        if (bool.Parse(ds_rs.Tables[0].Rows[jjn]["MainMaterialFlag"].ToString()))
                        {
                            xml.Append("MainMaterialFlag=\"true\" ");
                        }
                        else
                        {
                            xml.Append("MainMaterialFlag=\"false\" ");
                        }
                    }
                    else
                    {
                        xml.Append("MainMaterialFlag=\"false\" ");
                    }
                    xml.Append("Remark=\"" + BaseClass.BaseCom.Filter(ds_rs.Tables[0].Rows[jjn]["Remark"].ToString()) + "\" ");
                    xml.Append("ProducingArea=\"" + BaseClass.BaseCom.Filter(ds_rs.Tables[0].Rows[jjn]["ProducingArea"].ToString()) + "\" ");
                    xml.Append("Supplier=\"" + BaseClass.BaseCom.Filter(ds_rs.Tables[0].Rows[jjn]["Supplier"].ToString()) + "\" ");
                    xml.Append("Provider=\"" + BaseClass.BaseCom.Filter(ds_rs.Tables[0].Rows[jjn]["Provider"].ToString()) + "\" ");
                    xml.Append("/>");
                }
                xml.Append("</Resource>");
                // Closes the job. The next iteration opens a new JobList with its own gc-filtered
                // tables.
                xml.Append("</JobList>");
                }
                // The root is closed once, after the last job. It sits inside the else branch
                // because the empty-job branch has already closed it.
                xml.Append("</ConstructProject>");
                }
                //保存入文件
                xd = new System.Xml.XmlDocument();
                // Parsing the complete string checks well-formedness before anything reaches disk.
                // If any value leaves markup that does not parse, LoadXml throws and the method
                // returns 0 without writing the file.
                xd.LoadXml(xml.ToString());
                // Writes to outxml with the encoding taken from the declaration. A path that
                // cannot be written also ends in the catch and returns 0.
                xd.Save(outxml);
                // Reached only after both the parse and the save have succeeded.
                result = 1;
            }
            catch (System.Exception)
            {
                // Every exception type is caught and reduced to 0. Callers get no message, and
                // output already built in memory is dropped.
                result = 0;
            }
            finally
            {
                // Runs on every path, including when Open failed, so the connection never stays
                // open after the method returns.
                conn.Close();
            }
            // 1 for success, 0 for failure; the method has no other return values.
            return result;
        }
    }
}
