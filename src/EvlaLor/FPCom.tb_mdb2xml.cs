/*
 * Reads tables from the Jet database file named by mdb and writes them to outxml as one nested XML
 * document: a ConstructProject root holding TenderInfo and one JobList per job, each job holding
 * summary, fee, bill, measure, other, day-work, material and resource sections. The text is built
 * in a StringBuilder from queries run through BaseClass.BaseCom.GetDataSet, and each copied value
 * passes through BaseClass.BaseCom.Filter. Rows are tied to their job by gc, to their title by
 * btid, and norm and usage rows to their item by qdbm. The string is parsed and saved only at the
 * end, and any exception yields 0 instead of 1.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Data;
using System.Xml;

namespace EvlaLor
{
    [Guid("A59FC973-E40A-4405-A583-7E4EE520CF1E")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]  
    public partial class FPCom : FPComInterface
    {
        /// <summary>
        /// Returns 1 when the XML file was written and 0 when anything threw, from opening the
        /// database through parsing and saving. The exception itself is swallowed, so callers see
        /// only the flag. Each section is read with its own query, so one export runs several
        /// queries per job, plus two more for every bill item and every MeasureItem2 row.
        /// </summary>
        public int tb_mdb2xml(string mdb, string outxml)
        {
            // Starts as failure and becomes 1 only after Save returns, so any earlier exception
            // leaves it at 0.
            int result = 0;
            System.Data.OleDb.OleDbConnection cnnDB;
            // The connection string is built by appending mdb directly, and the same path is also
            // passed separately to every GetDataSet call below. A wrong or missing file does not
            // fail here, because the file is only touched when Open runs inside the try.
            cnnDB = new System.Data.OleDb.OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data source=" + mdb);
            try
            {
                System.Text.StringBuilder sb;
                // Holds the entire document text, starting with a declaration that names utf-8.
                // The text is checked for well-formedness only when LoadXml runs at the end, so an
                // unbalanced tag or bad attribute text anywhere shows up there as a failure of the
                // whole export.
                sb = new System.Text.StringBuilder("");
                //生成XML数据
                sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?> ");
                // sql is reassigned before every query. gc holds the current job's key, already
                // quote-doubled for use inside the SQL string literals below.
                string sql = "", gc = "";
                // If Open throws, for example on a missing or locked file or an unavailable
                // provider, the catch below turns it into 0, and the finally block closes the
                // connection in every case.
                cnnDB.Open();


                sql = "select * from ConstructProject order by id";
                DataSet ds_ConstructProject = new DataSet();
                // Tables[0] is read right after this call, so it must yield a dataset with at
                // least one table. Anything else throws, and the export returns 0.
                BaseClass.BaseCom.GetDataSet(sql, out ds_ConstructProject, mdb);
                // Only the first ConstructProject row is used for the root attributes; order by id
                // makes that the row with the smallest id, and any further rows are ignored. With
                // no row the root is still written, with all four attributes empty, so the export
                // goes on with the same root element.
                if (ds_ConstructProject.Tables[0].Rows.Count == 0)
                {
                    sb.Append("<ConstructProject xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:noNamespaceSchemaLocation=\"安徽省建设工程造价文件数据交换标准.xsd\" Code=\"\" Name=\"\" Version=\"\" ConstructVersion=\"\">");
                }
                else
                {
                    // The opening tag is written in pieces and closed with > only after all four
                    // attributes. Its matching close tag is appended once, either in the
                    // empty-JobList branch or after the job loop.
                    sb.Append("<ConstructProject xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:noNamespaceSchemaLocation=\"安徽省建设工程造价文件数据交换标准.xsd\" ");
                    // Each value is read with ToString, so a DBNull becomes an empty string. It
                    // then passes through Filter before being placed between the double quotes.
                    sb.Append("Code=\"" + BaseClass.BaseCom.Filter(ds_ConstructProject.Tables[0].Rows[0]["Code"].ToString()) + "\" ");
                    sb.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_ConstructProject.Tables[0].Rows[0]["Name"].ToString()) + "\" ");
                    sb.Append("Version=\"" + BaseClass.BaseCom.Filter(ds_ConstructProject.Tables[0].Rows[0]["Version"].ToString()) + "\" ");
                    sb.Append("ConstructVersion=\"" + BaseClass.BaseCom.Filter(ds_ConstructProject.Tables[0].Rows[0]["ConstructVersion"].ToString()) + "\" ");
                    sb.Append(">");
                }


                // Like the root, TenderInfo takes only its first row and is written as a
                // self-closing element. With no rows it still appears, with all eight attributes
                // empty.
                sql = "select * from TenderInfo order by id";
                DataSet ds_TenderInfo = new DataSet();
                BaseClass.BaseCom.GetDataSet(sql, out ds_TenderInfo, mdb);
                if (ds_TenderInfo.Tables[0].Rows.Count == 0)
                {
                    sb.Append("<TenderInfo Tenderer=\"\" Total=\"\" Duration=\"\" Deposit=\"\" QualityPromise=\"\" SuretyKind=\"\" ProjectManager=\"\" BudgeteerNO=\"\" />");
                }
                else
                {
                    sb.Append("<TenderInfo ");
                    sb.Append("Tenderer=\"" + BaseClass.BaseCom.Filter(ds_TenderInfo.Tables[0].Rows[0]["Tenderer"].ToString()) + "\" ");
                    sb.Append("Total=\"" + BaseClass.BaseCom.Filter(ds_TenderInfo.Tables[0].Rows[0]["Total"].ToString()) + "\" ");
                    sb.Append("Duration=\"" + BaseClass.BaseCom.Filter(ds_TenderInfo.Tables[0].Rows[0]["Duration"].ToString()) + "\" ");
                    sb.Append("Deposit=\"" + BaseClass.BaseCom.Filter(ds_TenderInfo.Tables[0].Rows[0]["Deposit"].ToString()) + "\" ");
                    sb.Append("QualityPromise=\"" + BaseClass.BaseCom.Filter(ds_TenderInfo.Tables[0].Rows[0]["QualityPromise"].ToString()) + "\" ");
                    sb.Append("SuretyKind=\"" + BaseClass.BaseCom.Filter(ds_TenderInfo.Tables[0].Rows[0]["SuretyKind"].ToString()) + "\" ");
                    sb.Append("ProjectManager=\"" + BaseClass.BaseCom.Filter(ds_TenderInfo.Tables[0].Rows[0]["ProjectManager"].ToString()) + "\" ");
                    sb.Append("BudgeteerNO=\"" + BaseClass.BaseCom.Filter(ds_TenderInfo.Tables[0].Rows[0]["BudgeteerNO"].ToString()) + "\" ");
                    sb.Append("/>");
                }

                // Jobs are read in id order. Each row becomes one JobList element, and its gc
                // value selects the rows of every table written inside that element.
                sql = "select * from JobList order by id";
                DataSet ds_JobList = new DataSet();
                BaseClass.BaseCom.GetDataSet(sql, out ds_JobList, mdb);
                // An empty JobList table still yields one JobList with empty attributes and all
                // eight section elements present but empty. The root is closed here in that case,
                // so the document keeps the same skeleton either way.
                if (ds_JobList.Tables[0].Rows.Count == 0)
                {
                    sb.Append("<JobList JobNo=\"\" Name=\"\" Speciality=\"\">");
                    sb.Append("<SummaryTable></SummaryTable>");
                    sb.Append("<LawfeeAndTaxTable></LawfeeAndTaxTable>");
                    sb.Append("<BQTable></BQTable>");
                    sb.Append("<MeasureTable></MeasureTable>");
                    sb.Append("<OtherTable></OtherTable>");
                    sb.Append("<DayWorkTable></DayWorkTable>");
                    sb.Append("<ExamMaterial></ExamMaterial>");
                    sb.Append("<Resource></Resource>");
                    sb.Append("</JobList>");
                    sb.Append("</ConstructProject>");
                }
                else
                {

                    //JobList
                    int JobList_ROWS = ds_JobList.Tables[0].Rows.Count;
                    // Each pass writes one complete JobList element, from the opening tag to the
                    // close. Nothing carries over between jobs except sb and the reused sql, gc
                    // and nfi-free locals; every dataset is created anew inside the pass.
                    for (int i1 = 0; i1 < JobList_ROWS; i1++)
                    {

                        // Single quotes are doubled because gc is pasted between single quotes in
                        // the where clauses below: a value a'b becomes a''b, which the query reads
                        // back as a'b. gc itself is never written into the XML.
                        gc = ds_JobList.Tables[0].Rows[i1]["gc"].ToString().Replace("'", "''");
                        sb.Append("<JobList ");
                        sb.Append("JobNo=\"" + BaseClass.BaseCom.Filter(ds_JobList.Tables[0].Rows[i1]["JobNo"].ToString()) + "\" ");
                        sb.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_JobList.Tables[0].Rows[i1]["Name"].ToString()) + "\" ");
                        sb.Append("Speciality=\"" + BaseClass.BaseCom.Filter(ds_JobList.Tables[0].Rows[i1]["Speciality"].ToString()) + "\" ");
                        sb.Append(">");


                        //SummaryTable
                        sql = "select * from SummaryItem where gc='" + gc + "' order by id";
                        // Summary rows for this job are written in id order, each as a
                        // self-closing SummaryItem with six attributes. SummaryTable is written
                        // even when there are no rows, giving an empty element.
                        DataSet ds_SummaryItem = new DataSet();
                        BaseClass.BaseCom.GetDataSet(sql, out ds_SummaryItem, mdb);
                        sb.Append("<SummaryTable>");
                        for (int i2 = 0; i2 < ds_SummaryItem.Tables[0].Rows.Count; i2++)
                        {
                            sb.Append("<SummaryItem ");
                            sb.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(ds_SummaryItem.Tables[0].Rows[i2]["OrdCode"].ToString()) + "\" ");
                            sb.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_SummaryItem.Tables[0].Rows[i2]["Name"].ToString()) + "\" ");
                            sb.Append("CostBase=\"" + BaseClass.BaseCom.Filter(ds_SummaryItem.Tables[0].Rows[i2]["CostBase"].ToString()) + "\" ");
                            sb.Append("CostRate=\"" + BaseClass.BaseCom.Filter(ds_SummaryItem.Tables[0].Rows[i2]["CostRate"].ToString()) + "\" ");
                            sb.Append("Total=\"" + BaseClass.BaseCom.Filter(ds_SummaryItem.Tables[0].Rows[i2]["Total"].ToString()) + "\" ");
                            sb.Append("CostKind=\"" + BaseClass.BaseCom.Filter(ds_SummaryItem.Tables[0].Rows[i2]["CostKind"].ToString()) + "\" ");
                            sb.Append("/>");
                        }
                        sb.Append("</SummaryTable>");

                        //LawfeeAndTax
                        sql = "select * from LawfeeAndTaxItem where gc='" + gc + "' order by id";
                        // Same shape as SummaryTable, read from LawfeeAndTaxItem: six attributes
                        // per self-closing item, and an empty LawfeeAndTaxTable when the job has
                        // none.
                        DataSet ds_LawfeeAndTaxItem = new DataSet();
                        BaseClass.BaseCom.GetDataSet(sql, out ds_LawfeeAndTaxItem, mdb);
                        sb.Append("<LawfeeAndTaxTable>");
                        for (int i3 = 0; i3 < ds_LawfeeAndTaxItem.Tables[0].Rows.Count; i3++)
                        {
                            sb.Append("<LawfeeAndTaxItem ");
                            sb.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(ds_LawfeeAndTaxItem.Tables[0].Rows[i3]["OrdCode"].ToString()) + "\" ");
                            sb.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_LawfeeAndTaxItem.Tables[0].Rows[i3]["Name"].ToString()) + "\" ");
                            sb.Append("CostBase=\"" + BaseClass.BaseCom.Filter(ds_LawfeeAndTaxItem.Tables[0].Rows[i3]["CostBase"].ToString()) + "\" ");
                            sb.Append("CostRate=\"" + BaseClass.BaseCom.Filter(ds_LawfeeAndTaxItem.Tables[0].Rows[i3]["CostRate"].ToString()) + "\" ");
                            sb.Append("Total=\"" + BaseClass.BaseCom.Filter(ds_LawfeeAndTaxItem.Tables[0].Rows[i3]["Total"].ToString()) + "\" ");
                            sb.Append("CostKind=\"" + BaseClass.BaseCom.Filter(ds_LawfeeAndTaxItem.Tables[0].Rows[i3]["CostKind"].ToString()) + "\" ");
                            sb.Append("/>");
                        }
                        sb.Append("</LawfeeAndTaxTable>");

                        //BQTable
                        sql = "select * from BQTitle where gc='" + gc + "' order by id";
                        // Titles are fetched first but written last. Items with btid '0' go
                        // directly under BQTable before any BQTitle, and each title then wraps the
                        // items whose btid matches its own.
                        DataSet ds_BQTitle = new DataSet();
                        BaseClass.BaseCom.GetDataSet(sql, out ds_BQTitle, mdb);
                        sb.Append("<BQTable>");

                        // btid '0' selects the items written without a title. Items whose btid
                        // matches neither '0' nor any BQTitle row of this job are not written at
                        // all.
                        sql = "select * from BQItem where gc='" + gc + "' and btid='0'  order by id";
                        DataSet ds_BQItem = new DataSet();
                        BaseClass.BaseCom.GetDataSet(sql, out ds_BQItem, mdb);
                        for (int i4 = 0; i4 < ds_BQItem.Tables[0].Rows.Count; i4++)
                        {
                            // Code is kept quote-doubled for the NormItem and ResUsageItem queries
                            // below. The Code attribute itself is written from the raw column
                            // through Filter.
                            string Code = ds_BQItem.Tables[0].Rows[i4]["Code"].ToString().Replace("'", "''");
                            sb.Append("<BQItem ");
                            sb.Append("Code=\"" + BaseClass.BaseCom.Filter(ds_BQItem.Tables[0].Rows[i4]["Code"].ToString()) + "\" ");
                            sb.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_BQItem.Tables[0].Rows[i4]["Name"].ToString()) + "\" ");
                            sb.Append("AttrAndWork=\"" + BaseClass.BaseCom.Filter(ds_BQItem.Tables[0].Rows[i4]["AttrAndWork"].ToString()) + "\" ");
                            sb.Append("Unit=\"" + BaseClass.BaseCom.Filter(ds_BQItem.Tables[0].Rows[i4]["Unit"].ToString()) + "\" ");
                            sb.Append("Quantity=\"" + BaseClass.BaseCom.Filter(ds_BQItem.Tables[0].Rows[i4]["Quantity"].ToString()) + "\" ");
                            sb.Append("Rate=\"" + BaseClass.BaseCom.Filter(ds_BQItem.Tables[0].Rows[i4]["Rate"].ToString()) + "\" ");
                            sb.Append("LaborRate=\"" + BaseClass.BaseCom.Filter(ds_BQItem.Tables[0].Rows[i4]["LaborRate"].ToString()) + "\" ");
                            sb.Append("MaterialRate=\"" + BaseClass.BaseCom.Filter(ds_BQItem.Tables[0].Rows[i4]["MaterialRate"].ToString()) + "\" ");
                            sb.Append("MachineRate=\"" + BaseClass.BaseCom.Filter(ds_BQItem.Tables[0].Rows[i4]["MachineRate"].ToString()) + "\" ");
                            sb.Append("OverheadRate=\"" + BaseClass.BaseCom.Filter(ds_BQItem.Tables[0].Rows[i4]["OverheadRate"].ToString()) + "\" ");
                            sb.Append("ProfitRate=\"" + BaseClass.BaseCom.Filter(ds_BQItem.Tables[0].Rows[i4]["ProfitRate"].ToString()) + "\" ");
                            sb.Append("RiskRate=\"" + BaseClass.BaseCom.Filter(ds_BQItem.Tables[0].Rows[i4]["RiskRate"].ToString()) + "\" ");
                            sb.Append("Addup=\"" + BaseClass.BaseCom.Filter(ds_BQItem.Tables[0].Rows[i4]["Addup"].ToString()) + "\" ");
                            // MainBQItem is always written. An empty value, including DBNull,
                            // gives false. Otherwise bool.Parse needs text such as True or false,
                            // which is written in lowercase; any other text throws a
                            // FormatException and aborts the whole export with 0.
                            if (ds_BQItem.Tables[0].Rows[i4]["MainBQItem"].ToString() != "")
                            {
                                if (bool.Parse(ds_BQItem.Tables[0].Rows[i4]["MainBQItem"].ToString()) == true)
                                {
                                    sb.Append("MainBQItem=\"true\" ");
                                }
                                else
                                {
                                    sb.Append("MainBQItem=\"false\" ");
                                }
                            }
                            else
                            {
                                sb.Append("MainBQItem=\"false\" ");
                            }

                            // The BQItem is left open here because its NormTable and ResUsageTable
                            // children follow; it is closed after them.
                            sb.Append(">");

                            //写入清单_综合单价人材机表NormTable
                            sql = "select * from NormItem where gc='" + gc + "' and qdbm='" + Code + "'  order by id";
                            // Norm rows are matched to the item by both job (gc) and item code
                            // (qdbm equal to Code), in id order. Unlike SummaryTable, NormTable is
                            // left out entirely when no row matches, instead of being written
                            // empty.
                            DataSet ds_NormItem = new DataSet();
                            BaseClass.BaseCom.GetDataSet(sql, out ds_NormItem, mdb);
                            if (ds_NormItem.Tables[0].Rows.Count > 0)
                            {
                                sb.Append("<NormTable>");
                                for (int i5 = 0; i5 < ds_NormItem.Tables[0].Rows.Count; i5++)
                                {
                                    sb.Append("<NormItem ");
                                    sb.Append("Code=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["Code"].ToString()) + "\" ");
                                    sb.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["Name"].ToString()) + "\" ");
                                    sb.Append("Unit=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["Unit"].ToString()) + "\" ");
                                    sb.Append("Quantity=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["Quantity"].ToString()) + "\" ");
                                    sb.Append("Rate=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["Rate"].ToString()) + "\" ");
                                    sb.Append("Total=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["Total"].ToString()) + "\" ");
                                    sb.Append("LaborRate=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["LaborRate"].ToString()) + "\" ");
                                    sb.Append("MaterialRate=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["MaterialRate"].ToString()) + "\" ");
                                    sb.Append("MachineRate=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["MachineRate"].ToString()) + "\" ");
                                    sb.Append("OverheadRate=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["OverheadRate"].ToString()) + "\" ");
                                    sb.Append("ProfitRate=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["ProfitRate"].ToString()) + "\" ");
                                    sb.Append("RiskRate=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["RiskRate"].ToString()) + "\" ");
                                    sb.Append("Remark=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["Remark"].ToString()) + "\" ");
                                    sb.Append("/>");
                                }

                                sb.Append("</NormTable>");
                            }
                            //写入清单_资源消耗量表ResUsageTable
                            sql = "select * from ResUsageItem where gc='" + gc + "' and qdbm='" + Code + "'  order by id";
                            // Usage rows use the same gc and qdbm match, and their iResourceID and
                            // iUsage columns are written as ResourceID and Usage. As with
                            // NormTable, the wrapper appears only when at least one row matches.
                            DataSet ds_ResUsageItem = new DataSet();
                            BaseClass.BaseCom.GetDataSet(sql, out ds_ResUsageItem, mdb);
                            if (ds_ResUsageItem.Tables[0].Rows.Count > 0)
                            {
                                sb.Append("<ResUsageTable>");
                                for (int i6 = 0; i6 < ds_ResUsageItem.Tables[0].Rows.Count; i6++)
                                {
                                    sb.Append("<ResUsageItem ");
                                    sb.Append("ResourceID=\"" + BaseClass.BaseCom.Filter(ds_ResUsageItem.Tables[0].Rows[i6]["iResourceID"].ToString()) + "\" ");
                                    sb.Append("Usage=\"" + BaseClass.BaseCom.Filter(ds_ResUsageItem.Tables[0].Rows[i6]["iUsage"].ToString()) + "\" ");
                                    sb.Append("/>");

                                }
                                sb.Append("</ResUsageTable>");
                            }
                            // Closes the item opened above, after its optional child tables.
                            sb.Append("</BQItem>");



                        }

                        //带子目
                        for (int i3 = 0; i3 < ds_BQTitle.Tables[0].Rows.Count; i3++)
                        {
                            // The title's btid is quote-doubled because it is placed inside a SQL
                            // literal to select this title's items. It is not written as an
                            // attribute.
                            string btid = ds_BQTitle.Tables[0].Rows[i3]["btid"].ToString().Replace("'", "''");
                            sb.Append("<BQTitle ");
                            sb.Append("Code=\"" + BaseClass.BaseCom.Filter(ds_BQTitle.Tables[0].Rows[i3]["Code"].ToString()) + "\" ");
                            sb.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_BQTitle.Tables[0].Rows[i3]["Name"].ToString()) + "\" ");
                            sb.Append("Remark=\"" + BaseClass.BaseCom.Filter(ds_BQTitle.Tables[0].Rows[i3]["Remark"].ToString()) + "\" ");

                            sb.Append(">");

                            // ds_BQItem is reused for each title's items. Clear empties whatever
                            // dataset the variable held before GetDataSet assigns it again through
                            // the out parameter.
                            sql = "select * from BQItem where gc='" + gc + "' and btid='" + btid + "'  order by id";
                            ds_BQItem.Clear();
                            BaseClass.BaseCom.GetDataSet(sql, out ds_BQItem, mdb);
                            // Each titled item is written exactly like an untitled one above, with
                            // the same attributes, the same MainBQItem rule and the same optional
                            // NormTable and ResUsageTable.
                            for (int i4 = 0; i4 < ds_BQItem.Tables[0].Rows.Count; i4++)
                            {
                                string Code = ds_BQItem.Tables[0].Rows[i4]["Code"].ToString().Replace("'", "''");

                                sb.Append("<BQItem ");
                                sb.Append("Code=\"" + BaseClass.BaseCom.Filter(ds_BQItem.Tables[0].Rows[i4]["Code"].ToString()) + "\" ");
                                sb.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_BQItem.Tables[0].Rows[i4]["Name"].ToString()) + "\" ");
                                sb.Append("AttrAndWork=\"" + BaseClass.BaseCom.Filter(ds_BQItem.Tables[0].Rows[i4]["AttrAndWork"].ToString()) + "\" ");
                                sb.Append("Unit=\"" + BaseClass.BaseCom.Filter(ds_BQItem.Tables[0].Rows[i4]["Unit"].ToString()) + "\" ");
                                sb.Append("Quantity=\"" + BaseClass.BaseCom.Filter(ds_BQItem.Tables[0].Rows[i4]["Quantity"].ToString()) + "\" ");
                                sb.Append("Rate=\"" + BaseClass.BaseCom.Filter(ds_BQItem.Tables[0].Rows[i4]["Rate"].ToString()) + "\" ");
                                sb.Append("LaborRate=\"" + BaseClass.BaseCom.Filter(ds_BQItem.Tables[0].Rows[i4]["LaborRate"].ToString()) + "\" ");
                                sb.Append("MaterialRate=\"" + BaseClass.BaseCom.Filter(ds_BQItem.Tables[0].Rows[i4]["MaterialRate"].ToString()) + "\" ");
                                sb.Append("MachineRate=\"" + BaseClass.BaseCom.Filter(ds_BQItem.Tables[0].Rows[i4]["MachineRate"].ToString()) + "\" ");
                                sb.Append("OverheadRate=\"" + BaseClass.BaseCom.Filter(ds_BQItem.Tables[0].Rows[i4]["OverheadRate"].ToString()) + "\" ");
                                sb.Append("ProfitRate=\"" + BaseClass.BaseCom.Filter(ds_BQItem.Tables[0].Rows[i4]["ProfitRate"].ToString()) + "\" ");
                                sb.Append("RiskRate=\"" + BaseClass.BaseCom.Filter(ds_BQItem.Tables[0].Rows[i4]["RiskRate"].ToString()) + "\" ");
                                sb.Append("Addup=\"" + BaseClass.BaseCom.Filter(ds_BQItem.Tables[0].Rows[i4]["Addup"].ToString()) + "\" ");
                                // Same MainBQItem rule as for untitled items: an empty value means
                                // false, and text that cannot be parsed throws and fails the
                                // export.
                                if (ds_BQItem.Tables[0].Rows[i4]["MainBQItem"].ToString() != "")
                                {
                                    if (bool.Parse(ds_BQItem.Tables[0].Rows[i4]["MainBQItem"].ToString()) == true)
                                    {
                                        sb.Append("MainBQItem=\"true\" ");
                                    }
                                    else
                                    {
                                        sb.Append("MainBQItem=\"false\" ");
                                    }
                                }
                                else
                                {
                                    sb.Append("MainBQItem=\"false\" ");
                                }
                                sb.Append(">");


                                //写入清单_综合单价人材机表NormTable
                                sql = "select * from NormItem where gc='" + gc + "' and qdbm='" + Code + "'  order by id";
                                // Same NormItem lookup as for untitled items, keyed by gc and this
                                // item's quote-doubled Code.
                                DataSet ds_NormItem = new DataSet();
                                BaseClass.BaseCom.GetDataSet(sql, out ds_NormItem, mdb);
                                if (ds_NormItem.Tables[0].Rows.Count > 0)
                                {
                                    sb.Append("<NormTable>");
                                    for (int i5 = 0; i5 < ds_NormItem.Tables[0].Rows.Count; i5++)
                                    {
                                        sb.Append("<NormItem ");
                                        sb.Append("Code=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["Code"].ToString()) + "\" ");
                                        sb.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["Name"].ToString()) + "\" ");
                                        sb.Append("Unit=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["Unit"].ToString()) + "\" ");
                                        sb.Append("Quantity=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["Quantity"].ToString()) + "\" ");
                                        sb.Append("Rate=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["Rate"].ToString()) + "\" ");
                                        sb.Append("Total=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["Total"].ToString()) + "\" ");
                                        sb.Append("LaborRate=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["LaborRate"].ToString()) + "\" ");
                                        sb.Append("MaterialRate=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["MaterialRate"].ToString()) + "\" ");
                                        sb.Append("MachineRate=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["MachineRate"].ToString()) + "\" ");
                                        sb.Append("OverheadRate=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["OverheadRate"].ToString()) + "\" ");
                                        sb.Append("ProfitRate=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["ProfitRate"].ToString()) + "\" ");
                                        sb.Append("RiskRate=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["RiskRate"].ToString()) + "\" ");
                                        sb.Append("Remark=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["Remark"].ToString()) + "\" ");
                                        sb.Append("/>");
                                    }

                                    sb.Append("</NormTable>");
                                }
                                //写入清单_资源消耗量表ResUsageTable
                                sql = "select * from ResUsageItem where gc='" + gc + "' and qdbm='" + Code + "'  order by id";
                                // Same usage lookup as above; the ResUsageTable wrapper is left
                                // out when no row matches.
                                DataSet ds_ResUsageItem = new DataSet();
                                BaseClass.BaseCom.GetDataSet(sql, out ds_ResUsageItem, mdb);
                                if (ds_ResUsageItem.Tables[0].Rows.Count > 0)
                                {
                                    sb.Append("<ResUsageTable>");
                                    for (int i6 = 0; i6 < ds_ResUsageItem.Tables[0].Rows.Count; i6++)
                                    {
                                        sb.Append("<ResUsageItem ");
                                        sb.Append("ResourceID=\"" + BaseClass.BaseCom.Filter(ds_ResUsageItem.Tables[0].Rows[i6]["iResourceID"].ToString()) + "\" ");
                                        sb.Append("Usage=\"" + BaseClass.BaseCom.Filter(ds_ResUsageItem.Tables[0].Rows[i6]["iUsage"].ToString()) + "\" ");
                                        sb.Append("/>");

                                    }
                                    sb.Append("</ResUsageTable>");
                                }
                                sb.Append("</BQItem>");
                            }

                            // Every BQTitle gets both its open and close tags even when no item
                            // carries its btid, so a title with no items becomes an empty element.
                            sb.Append("</BQTitle>");
                        }

                        sb.Append("</BQTable>");


                        //MeasureTable
                        sql = "select * from MeasureTitle where gc='" + gc + "' order by id";
                        // MeasureTable follows the same plan as BQTable: untitled rows (btid '0')
                        // first, then each MeasureTitle wrapping its own rows. Within each group,
                        // all MeasureItem1 rows come before all MeasureItem2 rows.
                        DataSet ds_MeasureTitle = new DataSet();
                        BaseClass.BaseCom.GetDataSet(sql, out ds_MeasureTitle, mdb);
                        sb.Append("<MeasureTable>");

                        sql = "select * from MeasureItem1 where gc='" + gc + "' and btid='0'  order by id";
                        DataSet ds_MeasureItem1 = new DataSet();
                        BaseClass.BaseCom.GetDataSet(sql, out ds_MeasureItem1, mdb);
                        // MeasureItem1 rows are flat, self-closing elements with six attributes
                        // and no child tables.
                        for (int i4 = 0; i4 < ds_MeasureItem1.Tables[0].Rows.Count; i4++)
                        {
                            sb.Append("<MeasureItem1 ");
                            sb.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem1.Tables[0].Rows[i4]["OrdCode"].ToString()) + "\" ");
                            sb.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem1.Tables[0].Rows[i4]["Name"].ToString()) + "\" ");
                            sb.Append("CostBase=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem1.Tables[0].Rows[i4]["CostBase"].ToString()) + "\" ");
                            sb.Append("CostRate=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem1.Tables[0].Rows[i4]["CostRate"].ToString()) + "\" ");
                            sb.Append("Total=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem1.Tables[0].Rows[i4]["Total"].ToString()) + "\" ");
                            sb.Append("CostKind=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem1.Tables[0].Rows[i4]["CostKind"].ToString()) + "\" ");
                            sb.Append("/>");
                        }

                        sql = "select * from MeasureItem2 where gc='" + gc + "' and btid='0'  order by id";
                        DataSet ds_MeasureItem2 = new DataSet();
                        BaseClass.BaseCom.GetDataSet(sql, out ds_MeasureItem2, mdb);
                        for (int i4 = 0; i4 < ds_MeasureItem2.Tables[0].Rows.Count; i4++)
                        {
                            // For MeasureItem2 the key into NormItem and ResUsageItem is OrdCode,
                            // quote-doubled here, while BQItem used its Code column.
                            string Code = ds_MeasureItem2.Tables[0].Rows[i4]["OrdCode"].ToString().Replace("'", "''");

                            sb.Append("<MeasureItem2 ");
                            sb.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem2.Tables[0].Rows[i4]["OrdCode"].ToString()) + "\" ");
                            sb.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem2.Tables[0].Rows[i4]["Name"].ToString()) + "\" ");
                            sb.Append("Unit=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem2.Tables[0].Rows[i4]["Unit"].ToString()) + "\" ");
                            sb.Append("Quantity=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem2.Tables[0].Rows[i4]["Quantity"].ToString()) + "\" ");
                            sb.Append("Rate=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem2.Tables[0].Rows[i4]["Rate"].ToString()) + "\" ");
                            sb.Append("Total=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem2.Tables[0].Rows[i4]["Total"].ToString()) + "\" ");
                            sb.Append("LaborRate=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem2.Tables[0].Rows[i4]["LaborRate"].ToString()) + "\" ");
                            sb.Append("MaterialRate=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem2.Tables[0].Rows[i4]["MaterialRate"].ToString()) + "\" ");
                            sb.Append("MachineRate=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem2.Tables[0].Rows[i4]["MachineRate"].ToString()) + "\" ");
                            sb.Append("OverheadRate=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem2.Tables[0].Rows[i4]["OverheadRate"].ToString()) + "\" ");
                            sb.Append("ProfitRate=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem2.Tables[0].Rows[i4]["ProfitRate"].ToString()) + "\" ");
                            sb.Append("RiskRate=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem2.Tables[0].Rows[i4]["RiskRate"].ToString()) + "\" ");
                            // Left open because the optional NormTable and ResUsageTable go inside
                            // it; it is closed after them.
                            sb.Append(">");

                            //写入清单_综合单价人材机表NormTable
                            sql = "select * from NormItem where gc='" + gc + "' and qdbm='" + Code + "'  order by id";
                            // Same NormItem lookup as for bill items, keyed by gc and this row's
                            // OrdCode through qdbm.
                            DataSet ds_NormItem = new DataSet();
                            BaseClass.BaseCom.GetDataSet(sql, out ds_NormItem, mdb);
                            if (ds_NormItem.Tables[0].Rows.Count > 0)
                            {
                                sb.Append("<NormTable>");
                                for (int i5 = 0; i5 < ds_NormItem.Tables[0].Rows.Count; i5++)
                                {
                                    sb.Append("<NormItem ");
                                    sb.Append("Code=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["Code"].ToString()) + "\" ");
                                    sb.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["Name"].ToString()) + "\" ");
                                    sb.Append("Unit=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["Unit"].ToString()) + "\" ");
                                    sb.Append("Quantity=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["Quantity"].ToString()) + "\" ");
                                    sb.Append("Rate=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["Rate"].ToString()) + "\" ");
                                    sb.Append("Total=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["Total"].ToString()) + "\" ");
                                    sb.Append("LaborRate=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["LaborRate"].ToString()) + "\" ");
                                    sb.Append("MaterialRate=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["MaterialRate"].ToString()) + "\" ");
                                    sb.Append("MachineRate=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["MachineRate"].ToString()) + "\" ");
                                    sb.Append("OverheadRate=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["OverheadRate"].ToString()) + "\" ");
                                    sb.Append("ProfitRate=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["ProfitRate"].ToString()) + "\" ");
                                    sb.Append("RiskRate=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["RiskRate"].ToString()) + "\" ");
                                    sb.Append("Remark=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["Remark"].ToString()) + "\" ");
                                    sb.Append("/>");
                                }

                                sb.Append("</NormTable>");
                            }
                            //写入清单_资源消耗量表ResUsageTable
                            sql = "select * from ResUsageItem where gc='" + gc + "' and qdbm='" + Code + "'  order by id";
                            // Same usage lookup; the wrapper is left out when no row matches.
                            DataSet ds_ResUsageItem = new DataSet();
                            BaseClass.BaseCom.GetDataSet(sql, out ds_ResUsageItem, mdb);
                            if (ds_ResUsageItem.Tables[0].Rows.Count > 0)
                            {
                                sb.Append("<ResUsageTable>");
                                for (int i6 = 0; i6 < ds_ResUsageItem.Tables[0].Rows.Count; i6++)
                                {
                                    sb.Append("<ResUsageItem ");
                                    sb.Append("ResourceID=\"" + BaseClass.BaseCom.Filter(ds_ResUsageItem.Tables[0].Rows[i6]["iResourceID"].ToString()) + "\" ");
                                    sb.Append("Usage=\"" + BaseClass.BaseCom.Filter(ds_ResUsageItem.Tables[0].Rows[i6]["iUsage"].ToString()) + "\" ");
                                    sb.Append("/>");

                                }
                                sb.Append("</ResUsageTable>");
                            }
                            sb.Append("</MeasureItem2>");



                        }

                        //带子目
                        for (int i3 = 0; i3 < ds_MeasureTitle.Tables[0].Rows.Count; i3++)
                        {
                            // Title key used in the MeasureItem1 and MeasureItem2 queries for this
                            // title.
                            string btid = ds_MeasureTitle.Tables[0].Rows[i3]["btid"].ToString().Replace("'", "''");
                            sb.Append("<MeasureTitle ");
                            sb.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(ds_MeasureTitle.Tables[0].Rows[i3]["OrdCode"].ToString()) + "\" ");
                            sb.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_MeasureTitle.Tables[0].Rows[i3]["Name"].ToString()) + "\" ");
                            sb.Append("Remark=\"" + BaseClass.BaseCom.Filter(ds_MeasureTitle.Tables[0].Rows[i3]["Remark"].ToString()) + "\" ");

                            sb.Append(">");
                            sql = "select * from MeasureItem1 where gc='" + gc + "' and btid='" + btid + "'  order by id";
                            // ds_MeasureItem1, and ds_MeasureItem2 further down, are reused for
                            // each title, each cleared before being given this title's rows.
                            ds_MeasureItem1.Clear();
                            BaseClass.BaseCom.GetDataSet(sql, out ds_MeasureItem1, mdb);
                            for (int i4 = 0; i4 < ds_MeasureItem1.Tables[0].Rows.Count; i4++)
                            {
                                sb.Append("<MeasureItem1 ");
                                sb.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem1.Tables[0].Rows[i4]["OrdCode"].ToString()) + "\" ");
                                sb.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem1.Tables[0].Rows[i4]["Name"].ToString()) + "\" ");
                                sb.Append("CostBase=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem1.Tables[0].Rows[i4]["CostBase"].ToString()) + "\" ");
                                sb.Append("CostRate=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem1.Tables[0].Rows[i4]["CostRate"].ToString()) + "\" ");
                                sb.Append("Total=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem1.Tables[0].Rows[i4]["Total"].ToString()) + "\" ");
                                sb.Append("CostKind=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem1.Tables[0].Rows[i4]["CostKind"].ToString()) + "\" ");
                                sb.Append("/>");
                            }//MeasureItem1

                            sql = "select * from MeasureItem2 where gc='" + gc + "' and btid='" + btid + "'  order by id";
                            ds_MeasureItem2.Clear();
                            BaseClass.BaseCom.GetDataSet(sql, out ds_MeasureItem2, mdb);
                            // Titled MeasureItem2 rows repeat the untitled layout, including the
                            // nested norm and usage tables.
                            for (int i4 = 0; i4 < ds_MeasureItem2.Tables[0].Rows.Count; i4++)
                            {
                                string Code = ds_MeasureItem2.Tables[0].Rows[i4]["OrdCode"].ToString().Replace("'", "''");

                                sb.Append("<MeasureItem2 ");
                                sb.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem2.Tables[0].Rows[i4]["OrdCode"].ToString()) + "\" ");
                                sb.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem2.Tables[0].Rows[i4]["Name"].ToString()) + "\" ");
                                sb.Append("Unit=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem2.Tables[0].Rows[i4]["Unit"].ToString()) + "\" ");
                                sb.Append("Quantity=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem2.Tables[0].Rows[i4]["Quantity"].ToString()) + "\" ");
                                sb.Append("Rate=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem2.Tables[0].Rows[i4]["Rate"].ToString()) + "\" ");
                                sb.Append("Total=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem2.Tables[0].Rows[i4]["Total"].ToString()) + "\" ");
                                sb.Append("LaborRate=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem2.Tables[0].Rows[i4]["LaborRate"].ToString()) + "\" ");
                                sb.Append("MaterialRate=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem2.Tables[0].Rows[i4]["MaterialRate"].ToString()) + "\" ");
                                sb.Append("MachineRate=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem2.Tables[0].Rows[i4]["MachineRate"].ToString()) + "\" ");
                                sb.Append("OverheadRate=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem2.Tables[0].Rows[i4]["OverheadRate"].ToString()) + "\" ");
                                sb.Append("ProfitRate=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem2.Tables[0].Rows[i4]["ProfitRate"].ToString()) + "\" ");
                                sb.Append("RiskRate=\"" + BaseClass.BaseCom.Filter(ds_MeasureItem2.Tables[0].Rows[i4]["RiskRate"].ToString()) + "\" ");
                                sb.Append(">");

                                //写入清单_综合单价人材机表NormTable
                                sql = "select * from NormItem where gc='" + gc + "' and qdbm='" + Code + "'  order by id";
                                DataSet ds_NormItem = new DataSet();
                                BaseClass.BaseCom.GetDataSet(sql, out ds_NormItem, mdb);
                                if (ds_NormItem.Tables[0].Rows.Count > 0)
                                {
                                    sb.Append("<NormTable>");
                                    for (int i5 = 0; i5 < ds_NormItem.Tables[0].Rows.Count; i5++)
                                    {
                                        sb.Append("<NormItem ");
                                        sb.Append("Code=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["Code"].ToString()) + "\" ");
                                        sb.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["Name"].ToString()) + "\" ");
                                        sb.Append("Unit=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["Unit"].ToString()) + "\" ");
                                        sb.Append("Quantity=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["Quantity"].ToString()) + "\" ");
                                        sb.Append("Rate=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["Rate"].ToString()) + "\" ");
                                        sb.Append("Total=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["Total"].ToString()) + "\" ");
                                        sb.Append("LaborRate=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["LaborRate"].ToString()) + "\" ");
                                        sb.Append("MaterialRate=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["MaterialRate"].ToString()) + "\" ");
                                        sb.Append("MachineRate=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["MachineRate"].ToString()) + "\" ");
                                        sb.Append("OverheadRate=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["OverheadRate"].ToString()) + "\" ");
                                        sb.Append("ProfitRate=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["ProfitRate"].ToString()) + "\" ");
                                        sb.Append("RiskRate=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["RiskRate"].ToString()) + "\" ");
                                        sb.Append("Remark=\"" + BaseClass.BaseCom.Filter(ds_NormItem.Tables[0].Rows[i5]["Remark"].ToString()) + "\" ");
                                        sb.Append("/>");
                                    }

                                    sb.Append("</NormTable>");
                                }
                                //写入清单_资源消耗量表ResUsageTable
                                sql = "select * from ResUsageItem where gc='" + gc + "' and qdbm='" + Code + "'  order by id";
                                DataSet ds_ResUsageItem = new DataSet();
                                BaseClass.BaseCom.GetDataSet(sql, out ds_ResUsageItem, mdb);
                                if (ds_ResUsageItem.Tables[0].Rows.Count > 0)
                                {
                                    sb.Append("<ResUsageTable>");
                                    for (int i6 = 0; i6 < ds_ResUsageItem.Tables[0].Rows.Count; i6++)
                                    {
                                        sb.Append("<ResUsageItem ");
                                        sb.Append("ResourceID=\"" + BaseClass.BaseCom.Filter(ds_ResUsageItem.Tables[0].Rows[i6]["iResourceID"].ToString()) + "\" ");
                                        sb.Append("Usage=\"" + BaseClass.BaseCom.Filter(ds_ResUsageItem.Tables[0].Rows[i6]["iUsage"].ToString()) + "\" ");
                                        sb.Append("/>");

                                    }
                                    sb.Append("</ResUsageTable>");
                                }
                                sb.Append("</MeasureItem2>");



                            }

                            // Each MeasureTitle closes after both of its item lists, whether they
                            // are empty or not.
                            sb.Append("</MeasureTitle>");
                        }

                        sb.Append("</MeasureTable>");
                        //OtherTable
                        sql = "select * from OtherTitle where gc='" + gc + "' order by id";
                        // OtherTable uses the same untitled-then-titled layout, but OtherItem rows
                        // carry only OrdCode, Name and Total and have no child tables.
                        DataSet ds_OtherTitle = new DataSet();
                        BaseClass.BaseCom.GetDataSet(sql, out ds_OtherTitle, mdb);

                        sb.Append("<OtherTable>");
                        sql = "select * from OtherItem where gc='" + gc + "' and btid='0'  order by id";
                        DataSet ds_OtherItem = new DataSet();
                        BaseClass.BaseCom.GetDataSet(sql, out ds_OtherItem, mdb);
                        for (int i4 = 0; i4 < ds_OtherItem.Tables[0].Rows.Count; i4++)
                        {
                            sb.Append("<OtherItem ");
                            sb.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(ds_OtherItem.Tables[0].Rows[i4]["OrdCode"].ToString()) + "\" ");
                            sb.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_OtherItem.Tables[0].Rows[i4]["Name"].ToString()) + "\" ");
                            sb.Append("Total=\"" + BaseClass.BaseCom.Filter(ds_OtherItem.Tables[0].Rows[i4]["Total"].ToString()) + "\" ");
                            sb.Append("/>");
                        }
                        //带子目
                        for (int i3 = 0; i3 < ds_OtherTitle.Tables[0].Rows.Count; i3++)
                        {
                            string btid = ds_OtherTitle.Tables[0].Rows[i3]["btid"].ToString().Replace("'", "''");
                            sb.Append("<OtherTitle ");
                            sb.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(ds_OtherTitle.Tables[0].Rows[i3]["OrdCode"].ToString()) + "\" ");
                            sb.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_OtherTitle.Tables[0].Rows[i3]["Name"].ToString()) + "\" ");
                            // OtherTitle carries a CostKind attribute, where BQTitle and
                            // MeasureTitle carry Remark.
                            sb.Append("CostKind=\"" + BaseClass.BaseCom.Filter(ds_OtherTitle.Tables[0].Rows[i3]["CostKind"].ToString()) + "\" ");

                            sb.Append(">");
                            sql = "select * from OtherItem where gc='" + gc + "' and btid='" + btid + "'  order by id";
                            // The reused dataset is emptied before each title's OtherItem rows are
                            // loaded.
                            ds_OtherItem.Clear();
                            BaseClass.BaseCom.GetDataSet(sql, out ds_OtherItem, mdb);
                            for (int i4 = 0; i4 < ds_OtherItem.Tables[0].Rows.Count; i4++)
                            {
                                sb.Append("<OtherItem ");
                                sb.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(ds_OtherItem.Tables[0].Rows[i4]["OrdCode"].ToString()) + "\" ");
                                sb.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_OtherItem.Tables[0].Rows[i4]["Name"].ToString()) + "\" ");
                                sb.Append("Total=\"" + BaseClass.BaseCom.Filter(ds_OtherItem.Tables[0].Rows[i4]["Total"].ToString()) + "\" ");
                                sb.Append("/>");
                            }//OtherItem

                            sb.Append("</OtherTitle>");
                        }

                        sb.Append("</OtherTable>");



                        //DayWorkTable
                        sql = "select * from DayWorkTitle where gc='" + gc + "' order by id";
                        // DayWorkTable again writes untitled rows (btid '0') first and then each
                        // DayWorkTitle with its matching rows. Items carry six attributes; titles
                        // carry only OrdCode and Name.
                        DataSet ds_DayWorkTitle = new DataSet();
                        BaseClass.BaseCom.GetDataSet(sql, out ds_DayWorkTitle, mdb);

                        sb.Append("<DayWorkTable>");
                        sql = "select * from DayWorkItem where gc='" + gc + "' and btid='0'  order by id";
                        DataSet ds_DayWorkItem = new DataSet();
                        BaseClass.BaseCom.GetDataSet(sql, out ds_DayWorkItem, mdb);
                        for (int i4 = 0; i4 < ds_DayWorkItem.Tables[0].Rows.Count; i4++)
                        {
                            sb.Append("<DayWorkItem ");
                            sb.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(ds_DayWorkItem.Tables[0].Rows[i4]["OrdCode"].ToString()) + "\" ");
                            sb.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_DayWorkItem.Tables[0].Rows[i4]["Name"].ToString()) + "\" ");
                            sb.Append("Unit=\"" + BaseClass.BaseCom.Filter(ds_DayWorkItem.Tables[0].Rows[i4]["Unit"].ToString()) + "\" ");
                            sb.Append("Quantity=\"" + BaseClass.BaseCom.Filter(ds_DayWorkItem.Tables[0].Rows[i4]["Quantity"].ToString()) + "\" ");
                            sb.Append("Rate=\"" + BaseClass.BaseCom.Filter(ds_DayWorkItem.Tables[0].Rows[i4]["Rate"].ToString()) + "\" ");
                            sb.Append("Addup=\"" + BaseClass.BaseCom.Filter(ds_DayWorkItem.Tables[0].Rows[i4]["Addup"].ToString()) + "\" ");
                            sb.Append("/>");

                        }
                        //带子目
                        for (int i3 = 0; i3 < ds_DayWorkTitle.Tables[0].Rows.Count; i3++)
                        {
                            // Title key for this title's DayWorkItem query. The title element is
                            // always closed, even when no item matches.
                            string btid = ds_DayWorkTitle.Tables[0].Rows[i3]["btid"].ToString().Replace("'", "''");
                            sb.Append("<DayWorkTitle ");
                            sb.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(ds_DayWorkTitle.Tables[0].Rows[i3]["OrdCode"].ToString()) + "\" ");
                            sb.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_DayWorkTitle.Tables[0].Rows[i3]["Name"].ToString()) + "\" ");
                            sb.Append(">");
                            sql = "select * from DayWorkItem where gc='" + gc + "' and btid='" + btid + "'  order by id";
                            // The dataset from the untitled query, or from the previous title, is
                            // cleared before this title's rows are loaded.
                            ds_DayWorkItem.Clear();
                            BaseClass.BaseCom.GetDataSet(sql, out ds_DayWorkItem, mdb);
                            for (int i4 = 0; i4 < ds_DayWorkItem.Tables[0].Rows.Count; i4++)
                            {

                                sb.Append("<DayWorkItem ");
                                sb.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(ds_DayWorkItem.Tables[0].Rows[i4]["OrdCode"].ToString()) + "\" ");
                                sb.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_DayWorkItem.Tables[0].Rows[i4]["Name"].ToString()) + "\" ");
                                sb.Append("Unit=\"" + BaseClass.BaseCom.Filter(ds_DayWorkItem.Tables[0].Rows[i4]["Unit"].ToString()) + "\" ");
                                sb.Append("Quantity=\"" + BaseClass.BaseCom.Filter(ds_DayWorkItem.Tables[0].Rows[i4]["Quantity"].ToString()) + "\" ");
                                sb.Append("Rate=\"" + BaseClass.BaseCom.Filter(ds_DayWorkItem.Tables[0].Rows[i4]["Rate"].ToString()) + "\" ");
                                sb.Append("Addup=\"" + BaseClass.BaseCom.Filter(ds_DayWorkItem.Tables[0].Rows[i4]["Addup"].ToString()) + "\" ");
                                sb.Append("/>");

                            }//DayWorkItem

                            sb.Append("</DayWorkTitle>");
                        }

                        sb.Append("</DayWorkTable>");







                        //ExamMaterialTable
                        sql = "select * from ExamMaterialItem where gc='" + gc + "' order by id";
                        // Examined materials have no title grouping: every row for the job goes
                        // straight under an element named ExamMaterial, with ten attributes per
                        // item.
                        DataSet ds_ExamMaterialItem = new DataSet();
                        BaseClass.BaseCom.GetDataSet(sql, out ds_ExamMaterialItem, mdb);

                        // Written even when the job has no such rows, giving an empty ExamMaterial
                        // element.
                        sb.Append("<ExamMaterial>");
                        for (int i4 = 0; i4 < ds_ExamMaterialItem.Tables[0].Rows.Count; i4++)
                        {
                            sb.Append("<ExamMaterialItem ");
                            sb.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(ds_ExamMaterialItem.Tables[0].Rows[i4]["OrdCode"].ToString()) + "\" ");
                            sb.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_ExamMaterialItem.Tables[0].Rows[i4]["Name"].ToString()) + "\" ");
                            sb.Append("Specification=\"" + BaseClass.BaseCom.Filter(ds_ExamMaterialItem.Tables[0].Rows[i4]["Specification"].ToString()) + "\" ");
                            sb.Append("Unit=\"" + BaseClass.BaseCom.Filter(ds_ExamMaterialItem.Tables[0].Rows[i4]["Unit"].ToString()) + "\" ");
                            sb.Append("Quantity=\"" + BaseClass.BaseCom.Filter(ds_ExamMaterialItem.Tables[0].Rows[i4]["Quantity"].ToString()) + "\" ");
                            sb.Append("Rate=\"" + BaseClass.BaseCom.Filter(ds_ExamMaterialItem.Tables[0].Rows[i4]["Rate"].ToString()) + "\" ");
                            sb.Append("Addup=\"" + BaseClass.BaseCom.Filter(ds_ExamMaterialItem.Tables[0].Rows[i4]["Addup"].ToString()) + "\" ");
                            sb.Append("ProducingArea=\"" + BaseClass.BaseCom.Filter(ds_ExamMaterialItem.Tables[0].Rows[i4]["ProducingArea"].ToString()) + "\" ");
                            sb.Append("Supplier=\"" + BaseClass.BaseCom.Filter(ds_ExamMaterialItem.Tables[0].Rows[i4]["Supplier"].ToString()) + "\" ");
                            sb.Append("Remark=\"" + BaseClass.BaseCom.Filter(ds_ExamMaterialItem.Tables[0].Rows[i4]["Remark"].ToString()) + "\" ");
                            sb.Append("/>");
                        }
                        sb.Append("</ExamMaterial>");

                        //ResourceTable
                        sql = "select * from ResourceItem where gc='" + gc + "' order by id";
                        // Resource rows for the job are written in id order under a Resource
                        // element, which is written even when there are none.
                        DataSet ds_ResourceItem = new DataSet();
                        BaseClass.BaseCom.GetDataSet(sql, out ds_ResourceItem, mdb);

                        sb.Append("<Resource>");
                        // CurrentInfo can be read-only, and setting a property on a read-only
                        // NumberFormatInfo throws, so a writable clone is made. The clone keeps
                        // the current culture's separators, and it is made once per job and shared
                        // by all of that job's resource rows.
                        System.Globalization.NumberFormatInfo nfi = System.Globalization.NumberFormatInfo.CurrentInfo.Clone() as System.Globalization.NumberFormatInfo;
                        // With the F format and no precision given, NumberDecimalDigits sets the
                        // number of digits after the point, so Quantity is written with exactly
                        // five: 12.3 becomes 12.30000 and 0.1234567 becomes 0.12346.
                        nfi.NumberDecimalDigits = 5;
                        for (int i4 = 0; i4 < ds_ResourceItem.Tables[0].Rows.Count; i4++)
                        {
                            sb.Append("<ResourceItem ");
                            sb.Append("ResourceID=\"" + BaseClass.BaseCom.Filter(ds_ResourceItem.Tables[0].Rows[i4]["ResourceID"].ToString()) + "\" ");
                            sb.Append("Code=\"" + BaseClass.BaseCom.Filter(ds_ResourceItem.Tables[0].Rows[i4]["Code"].ToString()) + "\" ");
                            sb.Append("Name=\"" + BaseClass.BaseCom.Filter(ds_ResourceItem.Tables[0].Rows[i4]["Name"].ToString()) + "\" ");
                            sb.Append("Specification=\"" + BaseClass.BaseCom.Filter(ds_ResourceItem.Tables[0].Rows[i4]["Specification"].ToString()) + "\" ");
                            sb.Append("Unit=\"" + BaseClass.BaseCom.Filter(ds_ResourceItem.Tables[0].Rows[i4]["Unit"].ToString()) + "\" ");
                            sb.Append("Rate=\"" + BaseClass.BaseCom.Filter(ds_ResourceItem.Tables[0].Rows[i4]["Rate"].ToString()) + "\" ");
                            // Quantity is the only value reformatted; every other resource
                            // attribute is copied as read. An empty Quantity stays empty.
                            // Otherwise the filtered text must parse as a decimal under the
                            // current culture, and text that does not throws and fails the export.
                            sb.Append("Quantity=\"" + (ds_ResourceItem.Tables[0].Rows[i4]["Quantity"].ToString() == "" ? "" : decimal.Parse(BaseClass.BaseCom.Filter(ds_ResourceItem.Tables[0].Rows[i4]["Quantity"].ToString())).ToString("F",nfi)) + "\" ");
                            sb.Append("Addup=\"" + BaseClass.BaseCom.Filter(ds_ResourceItem.Tables[0].Rows[i4]["Addup"].ToString()) + "\" ");
                            sb.Append("CostKind=\"" + BaseClass.BaseCom.Filter(ds_ResourceItem.Tables[0].Rows[i4]["CostKind"].ToString()) + "\" ");
                            // MainMaterialFlag follows the same rule as MainBQItem: an empty value
                            // gives false, True or False text becomes lowercase true or false, and
                            // any other text throws.
                            if (ds_ResourceItem.Tables[0].Rows[i4]["MainMaterialFlag"].ToString() != "")
                            {
                                if (bool.Parse(ds_ResourceItem.Tables[0].Rows[i4]["MainMaterialFlag"].ToString()) == true)
                                {
                                    sb.Append("MainMaterialFlag=\"true\" ");
                                }
                                else
                                {
                                    sb.Append("MainMaterialFlag=\"false\" ");
                                }
                            }
                            else
                            {
                                sb.Append("MainMaterialFlag=\"false\" ");
                            }
                            // Remark and the three supply attributes come after the flag; the
                            // attribute order in the output follows the order of the Append calls.
                            sb.Append("Remark=\"" + BaseClass.BaseCom.Filter(ds_ResourceItem.Tables[0].Rows[i4]["Remark"].ToString()) + "\" ");
                            sb.Append("ProducingArea=\"" + BaseClass.BaseCom.Filter(ds_ResourceItem.Tables[0].Rows[i4]["ProducingArea"].ToString()) + "\" ");
                            sb.Append("Supplier=\"" + BaseClass.BaseCom.Filter(ds_ResourceItem.Tables[0].Rows[i4]["Supplier"].ToString()) + "\" ");
                            sb.Append("Provider=\"" + BaseClass.BaseCom.Filter(ds_ResourceItem.Tables[0].Rows[i4]["Provider"].ToString()) + "\" ");
                            sb.Append("/>");
                        }
                        // Closes the last section of the job. The JobList itself is closed right
                        // after, and the root only once the loop over all jobs has ended.
                        sb.Append("</Resource>");






                        //结束JobList
                        sb.Append("</JobList>");
                    }
                    //结束ConstructProject
                    sb.Append("</ConstructProject>");

                }






                //开始保存XML文档
                XmlDocument xml = new XmlDocument();

                //加载XML
                xml.LoadXml(sb.ToString());

                //保存XML
                xml.Save(outxml);


                
                // Reached only after LoadXml has parsed the whole string and Save has written
                // outxml. Any parse error or write error throws first and skips this line.
                result = 1;

            }
            catch (Exception)
            {
                // Every exception type is caught and discarded, so a bad value, a missing column
                // (which throws when its name is looked up in a row), a query failure and a write
                // failure all look the same to the caller. When the failure came before Save,
                // outxml is not touched by this call.
                result = 0;

            }
            finally
            {
                // Runs on success and failure alike; Close on a connection whose Open failed does
                // nothing harmful.
                cnnDB.Close();
            }
            // 1 for a written file, 0 otherwise; no other value is returned.
            return result;
        }
    }
}
