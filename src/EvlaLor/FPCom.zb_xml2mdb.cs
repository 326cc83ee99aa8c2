/*
 * Reads an XML document into a DataSet, turns its rows into SQL INSERT statements, and runs them
 * all in one call to BaseCom.ExcSql against the database named by mdb. zb_xml2mdb walks a fixed
 * list of tables in order. For each table it keeps the columns that are not nesting keys, writes
 * one statement per row, and adds trailing values found by following DataSet parent relations up
 * to the owning table. All statements are queued before any runs, so a failure while building them
 * executes nothing. QuoteName brackets each column name, and any exception makes the method return
 * 0.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using BaseClass;

namespace EvlaLor
{
    public partial class FPCom : FPComInterface
    {

        /// <summary>
        /// Returns 1 when ExcSql answers "ok" for the queued statements. Returns 0 when ExcSql
        /// answers anything else or any step throws, for example unreadable XML, a missing parent
        /// row or relation, a non-numeric title id, or a bracket in a column name. mdb goes to
        /// ExcSql unchanged; xml goes to DataSet.ReadXml.
        /// </summary>
        public int zb_xml2mdb(string mdb, string xml)
        {
            // sql1 holds one table's statement head, up to the opening quote of the first value.
            // sql2 is one row's statement built from that head. sql3 queues the finished
            // statements from all tables.
            string sql1 = "";
            string sql2 = "";
            ArrayList sql3 = new ArrayList();
            try
            {
                DataSet ds = new DataSet();
                // ReadXml infers the tables, their <Parent>_Id key columns and the nested
                // relations named Parent_Child. The GetParentRow calls below depend on those
                // relation names.
                ds.ReadXml(xml);
                // These are the tables that receive rows, in the order their statements are
                // queued; a name absent from the XML is skipped. Each name also decides, further
                // down, which trailing columns (gc, gc,btid or gc,qdbm) its statement gets and how
                // their values are found.
                string[] tabnames = new string[]{
                    "ConstructProject",
                    "TendereeInfo",
                    "JobList",
                    "SummaryItem",
                    "LawfeeAndTaxItem",

                    "BQTitle",
                    "BQItem",

                    "NormItem",

                    "ResUsageItem",

                    "MeasureTitle",
                    "MeasureItem1",
                    "MeasureItem2",

                    "OtherTitle",
                    "OtherItem",

                    "DayWorkTitle",
                    "DayWorkItem",

                    "ResourceItem",

                    "ExamMaterialItem"
                    
                };


                // Every table name, including the wrapper tables that are never inserted. A column
                // whose name matches one of these, ignoring case, is not copied.
                string[] tabnames2 = new string[]{
                    "ConstructProject",
                    "TendereeInfo",
                    "JobList",
                    "SummaryTable",
                    "SummaryItem",

                    "LawfeeAndTaxTable",
                    "LawfeeAndTaxItem",

                    "BQTable",
                    "BQTitle",
                    "BQItem",

                    "NormTable",
                    "NormItem",

                    "ResUsageTable",
                    "ResUsageItem",

                    "MeasureTable",
                    "MeasureTitle",
                    "MeasureItem1",
                    "MeasureItem2",

                    "OtherTable",
                    "OtherTitle",
                    "OtherItem",

                    "DayWorkTable",
                    "DayWorkTitle",
                    "DayWorkItem",

                    "Resource",
                    "ResourceItem",

                    "ExamMaterial",
                    "ExamMaterialItem"
                    
                };

                // Key column names produced by the nesting. Columns matching these, ignoring case,
                // are left out of the copied set, because the owning ids are written through the
                // trailing columns instead. The suffixed LawfeeAndTaxItem_Id_0 is listed so that
                // column is dropped too.
                string[] tabridnames = new string[]{
                    "ConstructProject_Id",
                    "TendereeInfo_Id",
                    "JobList_Id",

                    "SummaryTable_Id",
                    "SummaryItem_Id",

                    "LawfeeAndTaxTable_Id",
                    "LawfeeAndTaxItem_Id",

                    "BQTable_Id",
                    "BQTitle_Id",
                    "BQItem_Id",

                    "NormTable_Id",
                    "NormItem_Id",

                    "ResUsageTable_Id",
                    "ResUsageItem_Id",

                    "MeasureTable_Id",
                    "MeasureTitle_Id",
                    "MeasureItem1_Id",
                    "MeasureItem2_Id",

                    "OtherTable_Id",
                    "OtherTitle_Id",
                    "OtherItem_Id",

                    "DayWorkTable_Id",
                    "DayWorkTitle_Id",
                    "DayWorkItem_Id",

                    "Resource_Id",
                    "ResourceItem_Id",

                    "ExamMaterial_Id",
                    "ExamMaterialItem_Id",

                    "LawfeeAndTaxItem_Id_0"

                };

                // Lowercased copies let the column filter below match without regard to case.
                ArrayList lowTableName = new ArrayList();
                for (int z = 0; z < tabnames2.Length; z++)
                {
                    lowTableName.Add(tabnames2[z].ToLower());
                }

                ArrayList lowParentTable = new ArrayList();
                for (int z = 0; z < tabridnames.Length; z++)
                {
                    lowParentTable.Add(tabridnames[z].ToLower());
                }


                for (int i = 0; i < tabnames.Length; i++)
                {
                    DataTable tb = ds.Tables[tabnames[i]];
                    if (tb != null)
                    {
                        // alist holds the columns to copy. blist holds every column name as
                        // written and is used below to test whether an id column exists in this
                        // table.
                        int cc = tb.Columns.Count;
                        ArrayList alist = new ArrayList();

                        ArrayList blist = new ArrayList();
                        for (int ii = 0; ii < cc; ii++)
                        {
                            blist.Add(tb.Columns[ii].ColumnName);
                            if (!(lowTableName.Contains(tb.Columns[ii].ColumnName.ToLower()) || lowParentTable.Contains(tb.Columns[ii].ColumnName.ToLower())))
                            {
                                alist.Add(tb.Columns[ii].ColumnName);
                            }

                        }

                        // Example head for BQTitle with copied columns A and B: insert  into
                        // BQTitle([A],[B],gc,btid)  values(' — the trailing names follow the comma
                        // left after the last copied column.
                        sql1 = "insert  into  " + tabnames[i] + "(";
                        for (int ii = 0; ii < alist.Count; ii++)
                        {
                            // ResUsageItem columns are written under names prefixed with i, so
                            // Code becomes [iCode]. The empty-value check below builds the same
                            // prefixed name so it can find the column again.
                            if (tabnames[i] == "ResUsageItem")
                            {
                                sql1 = sql1 + QuoteName("i" + alist[ii].ToString()) + ",";
                            }
                            else
                            {
                                sql1 = sql1 + QuoteName(alist[ii].ToString()) + ",";
                            }
                        }
                        // These two tables get no trailing columns, so the comma after the last
                        // copied column is cut before the list is closed.
                        if (tabnames[i] == "ConstructProject")
                        {
                            sql1 = sql1.Substring(0, sql1.Length - 1) + ")  values('";
                        }
                        if (tabnames[i] == "TendereeInfo")
                        {
                            sql1 = sql1.Substring(0, sql1.Length - 1) + ")  values('";
                        }
                        // Each remaining table appends its trailing column names after the last
                        // comma; their values are added after the value loop.
                        if (tabnames[i] == "JobList")
                        {
                            sql1 += "gc)  values('";
                        }
                        if (tabnames[i] == "SummaryItem")
                        {
                            sql1 += "gc)  values('";
                        }
                        if (tabnames[i] == "LawfeeAndTaxItem")
                        {
                            sql1 += "gc)  values('";
                        }
                        if (tabnames[i] == "BQTitle")
                        {
                            sql1 += "gc,btid)  values('";
                        }
                        if (tabnames[i] == "BQItem")
                        {
                            sql1 += "gc,btid)  values('";
                        }
                        if (tabnames[i] == "NormItem")
                        {
                            sql1 += "gc,qdbm)  values('";
                        }
                        if (tabnames[i] == "ResUsageItem")
                        {
                            sql1 += "gc,qdbm)  values('";
                        }
                        if (tabnames[i] == "MeasureTitle")
                        {
                            sql1 += "gc,btid)  values('";
                        }
                        if (tabnames[i] == "MeasureItem1")
                        {
                            sql1 += "gc,btid)  values('";
                        }
                        if (tabnames[i] == "MeasureItem2")
                        {
                            sql1 += "gc,btid)  values('";
                        }
                        if (tabnames[i] == "OtherTitle")
                        {
                            sql1 += "gc,btid)  values('";
                        }
                        if (tabnames[i] == "OtherItem")
                        {
                            sql1 += "gc,btid)  values('";
                        }
                        if (tabnames[i] == "DayWorkTitle")
                        {
                            sql1 += "gc,btid)  values('";
                        }
                        if (tabnames[i] == "DayWorkItem")
                        {
                            sql1 += "gc,btid)  values('";
                        }
                        if (tabnames[i] == "ResourceItem")
                        {
                            sql1 += "gc)  values('";
                        }
                        if (tabnames[i] == "ExamMaterialItem")
                        {
                            sql1 += "gc)  values('";
                        }

                        // One statement is built per row, and bl decides whether the finished
                        // statement is queued.
                        int cr = tb.Rows.Count;
                        for (int rr = 0; rr < cr; rr++)
                        {
                            bool bl = true;
                            sql2 = sql1;
                            for (int rt = 0; rt < alist.Count; rt++)
                            {

                                // An empty value removes that column from the column list instead
                                // of inserting an empty string, so columns and values stay aligned
                                // (a DBNull field also prints as empty). Example: columns
                                // [A],[B],[C] with B empty give ([A],[C],gc) values('x','y','.
                                if (tb.Rows[rr][alist[rt].ToString()].ToString() == "")
                                {
                                    string column = QuoteName((tabnames[i] == "ResUsageItem" ? "i" : "") + alist[rt].ToString());
                                    // Only columns after the first are preceded by a comma. The
                                    // first column follows the opening parenthesis, so it is never
                                    // matched here.
                                    if (sql2.IndexOf("," + column) >= 0)
                                    {
                                        sql2 = sql2.Replace("," + column, "");
                                    }
                                    else
                                    {
                                        if (sql2.IndexOf("," + column) >= 0)
                                        {
                                            sql2 = sql2.Replace("," + column, "");
                                        }
                                        else
                                        {
                                            // An unmatched first column gets an empty string value
                                            // and leaves the row queued. An unmatched later column
                                            // is written as 0, and the row is not queued.
                                            if (rt > 0)
                                            {
                                                sql2 = sql2 + "0','";
                                                bl = false;
                                            }
                                            else
                                            {
                                                sql2 = sql2 + "','";
                                                bl = true;
                                            }
                                        }
                                    }

                                }
                                else if (tb.Rows[rr][alist[rt].ToString()].ToString().ToLower() == "true")
                                {
                                    sql2 = sql2 + "1','";
                                }
                                else if (tb.Rows[rr][alist[rt].ToString()].ToString().ToLower() == "false")
                                {
                                    sql2 = sql2 + "0','";
                                }
                                else
                                {
                                    // Any other value is inserted as quoted text with single
                                    // quotes doubled. Each value ends with ',' so the next value
                                    // can follow it.
                                    sql2 = sql2 + tb.Rows[rr][alist[rt].ToString()].ToString().Replace("'", "''") + "','";
                                }

                            }

                            // Without trailing columns the final ',' is cut and the statement
                            // closed, so values('x','y',' becomes values('x','y').
                            if (tabnames[i] == "ConstructProject")
                            {
                                sql2 = sql2.Substring(0, sql2.Length - 3) + "')";
                            }
                            if (tabnames[i] == "TendereeInfo")
                            {
                                sql2 = sql2.Substring(0, sql2.Length - 3) + "')";
                            }

                            // JobList writes its own JobList_Id as gc, or 0 when the XML has no
                            // such column.
                            if (tabnames[i] == "JobList")
                            {
                                string jobList_Id = "0";
                                if (blist.Contains("JobList_Id"))
                                {
                                    jobList_Id = tb.Rows[rr]["JobList_Id"].ToString();
                                }
                                sql2 = sql2 + jobList_Id.Replace("'", "''") + "')";
                            }

                            // Trailing values come from the owning table row's JobList_Id, reached
                            // through parent relations. With no parent, GetParentRow returns null
                            // and the indexer throws, which ends the whole import with 0.
                            if (tabnames[i] == "SummaryItem")
                            {
                                string summaryItemList_Id = tb.Rows[rr].GetParentRow("SummaryTable_SummaryItem")["JobList_Id"].ToString();
                                sql2 = sql2 + summaryItemList_Id.Replace("'", "''") + "')";
                            }

                            // LawfeeAndTaxItem rows can nest inside each other. Each attempt
                            // climbs one more LawfeeAndTaxItem level before reaching the table,
                            // from zero up to four levels. A failed attempt, with no parent row or
                            // no such relation, falls through to the next one. If the four-level
                            // attempt also fails, the exception reaches the outer catch.
                            if (tabnames[i] == "LawfeeAndTaxItem")
                            {
                                string lawfeeAndTaxItemList_Id = "0";
                                try
                                {
                                    lawfeeAndTaxItemList_Id = tb.Rows[rr].GetParentRow("LawfeeAndTaxTable_LawfeeAndTaxItem")["JobList_Id"].ToString();

                                }
                                catch (Exception)
                                {
                                    try
                                    {
                                        lawfeeAndTaxItemList_Id = tb.Rows[rr].GetParentRow("LawfeeAndTaxItem_LawfeeAndTaxItem").GetParentRow("LawfeeAndTaxTable_LawfeeAndTaxItem")["JobList_Id"].ToString();

                                    }
                                    catch (Exception)
                                    {
                                        try
                                        {
                                            lawfeeAndTaxItemList_Id = tb.Rows[rr].GetParentRow("LawfeeAndTaxItem_LawfeeAndTaxItem").GetParentRow("LawfeeAndTaxItem_LawfeeAndTaxItem").GetParentRow("LawfeeAndTaxTable_LawfeeAndTaxItem")["JobList_Id"].ToString();

                                        }
                                        catch (Exception)
                                        {
                                            try
                                            {
                                                lawfeeAndTaxItemList_Id = tb.Rows[rr].GetParentRow("LawfeeAndTaxItem_LawfeeAndTaxItem").GetParentRow("LawfeeAndTaxItem_LawfeeAndTaxItem").GetParentRow("LawfeeAndTaxItem_LawfeeAndTaxItem").GetParentRow("LawfeeAndTaxTable_LawfeeAndTaxItem")["JobList_Id"].ToString();

                                            }
                                            catch (Exception)
                                            {
                                                lawfeeAndTaxItemList_Id = tb.Rows[rr].GetParentRow("LawfeeAndTaxItem_LawfeeAndTaxItem").GetParentRow("LawfeeAndTaxItem_LawfeeAndTaxItem").GetParentRow("LawfeeAndTaxItem_LawfeeAndTaxItem").GetParentRow("LawfeeAndTaxItem_LawfeeAndTaxItem").GetParentRow("LawfeeAndTaxTable_LawfeeAndTaxItem")["JobList_Id"].ToString();

                                            }
                                        }
                                    }
                                }
                                sql2 = sql2 + lawfeeAndTaxItemList_Id.Replace("'", "''") + "')";
                            }

                            if (tabnames[i] == "BQTitle")
                            {
                                // btid is the title's generated index plus one, so BQTitle_Id 0
                                // gives 1; it is 1 when the column is absent. A non-numeric value
                                // makes ToInt32 throw, and the import returns 0.
                                string bqItemList_Id = tb.Rows[rr].GetParentRow("BQTable_BQTitle")["JobList_Id"].ToString();

                                string BQTitle_Id = "1";
                                if (blist.Contains("BQTitle_Id"))
                                {
                                    BQTitle_Id = System.Convert.ToString(System.Convert.ToInt32(tb.Rows[rr]["BQTitle_Id"].ToString()) + 1);
                                }
                                sql2 = sql2 + bqItemList_Id.Replace("'", "''") + "','" + BQTitle_Id + "')";
                            }
                            if (tabnames[i] == "BQItem")
                            {
                                //BQItemList_Id,BQTitle_Id
                                string bqItemList_Id = "0";
                                string BQTitle_Id = "0";
                                if (blist.Contains("BQTitle_Id") && (tb.Rows[rr]["BQTitle_Id"].ToString() != ""))
                                {
                                    bqItemList_Id = tb.Rows[rr].GetParentRow("BQTitle_BQItem").GetParentRow("BQTable_BQTitle")["JobList_Id"].ToString();
                                    BQTitle_Id = System.Convert.ToString(System.Convert.ToInt32(tb.Rows[rr]["BQTitle_Id"].ToString()) + 1);
                                }
                                else
                                {
                                    bqItemList_Id = tb.Rows[rr].GetParentRow("BQTable_BQItem")["JobList_Id"].ToString();
                                }
                                sql2 = sql2 + bqItemList_Id.Replace("'", "''") + "','" + BQTitle_Id + "')";

                            }

                            if (tabnames[i] == "NormItem")
                            {
                                //NormItemList_Id,ItemGCBH


                                string NormItemList_Id = "";
                                string ItemGCBH = "";
                                if (tb.Rows[rr].GetParentRow("NormTable_NormItem")["BQItem_Id"].ToString() == "")
                                {
                                    try
                                    {
                                        NormItemList_Id = tb.Rows[rr].GetParentRow("NormTable_NormItem").GetParentRow("MeasureItem2_NormTable").GetParentRow("MeasureTitle_MeasureItem2").GetParentRow("MeasureTable_MeasureTitle")["JobList_Id"].ToString();

                                    }
                                    catch (Exception)
                                    {
                                        // The title chain fails when the MeasureItem2 sits
                                        // directly in its table, so the direct MeasureTable
                                        // relation is tried instead.
                                        NormItemList_Id = tb.Rows[rr].GetParentRow("NormTable_NormItem").GetParentRow("MeasureItem2_NormTable").GetParentRow("MeasureTable_MeasureItem2")["JobList_Id"].ToString();

                                    }
                                    ItemGCBH = tb.Rows[rr].GetParentRow("NormTable_NormItem").GetParentRow("MeasureItem2_NormTable")["OrdCode"].ToString();
                                }
                                else
                                {
                                    try
                                    {
                                        NormItemList_Id = tb.Rows[rr].GetParentRow("NormTable_NormItem").GetParentRow("BQItem_NormTable").GetParentRow("BQTitle_BQItem").GetParentRow("BQTable_BQTitle")["JobList_Id"].ToString();

                                    }
                                    catch (Exception)
                                    {
                                        // Same fallback for a BQItem with no BQTitle parent.
                                        NormItemList_Id = tb.Rows[rr].GetParentRow("NormTable_NormItem").GetParentRow("BQItem_NormTable").GetParentRow("BQTable_BQItem")["JobList_Id"].ToString();

                                    }

                                    ItemGCBH = tb.Rows[rr].GetParentRow("NormTable_NormItem").GetParentRow("BQItem_NormTable")["Code"].ToString();
                                }
                                sql2 = sql2 + NormItemList_Id.Replace("'", "''") + "','" + ItemGCBH.Replace("'", "''") + "')";

                            }

                            if (tabnames[i] == "ResUsageItem")
                            {
                                //UsageItemList_Id,ItemGCBH
                                string UsageItemList_Id = "";
                                if (tb.Rows[rr].GetParentRow("ResUsageTable_ResUsageItem")["BQItem_Id"].ToString() == "")
                                {
                                    try
                                    {
                                        UsageItemList_Id = tb.Rows[rr].GetParentRow("ResUsageTable_ResUsageItem").GetParentRow("MeasureItem2_ResUsageTable").GetParentRow("MeasureTitle_MeasureItem2").GetParentRow("MeasureTable_MeasureTitle")["JobList_Id"].ToString();

                                    }
                                    catch (Exception)
                                    {
                                        UsageItemList_Id = tb.Rows[rr].GetParentRow("ResUsageTable_ResUsageItem").GetParentRow("MeasureItem2_ResUsageTable").GetParentRow("MeasureTable_MeasureItem2")["JobList_Id"].ToString();

                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        UsageItemList_Id = tb.Rows[rr].GetParentRow("ResUsageTable_ResUsageItem").GetParentRow("BQItem_ResUsageTable").GetParentRow("BQTitle_BQItem").GetParentRow("BQTable_BQTitle")["JobList_Id"].ToString();

                                    }
                                    catch (Exception)
                                    {
                                        UsageItemList_Id = tb.Rows[rr].GetParentRow("ResUsageTable_ResUsageItem").GetParentRow("BQItem_ResUsageTable").GetParentRow("BQTable_BQItem")["JobList_Id"].ToString();


                                    }
                                }
                                // ItemGCBH becomes qdbm: OrdCode from a measure item or Code from
                                // a bill item, quotes doubled when appended.
                                string ItemGCBH = "";
                                if (tb.Rows[rr].GetParentRow("ResUsageTable_ResUsageItem")["BQItem_Id"].ToString() == "")
                                {
                                    ItemGCBH = tb.Rows[rr].GetParentRow("ResUsageTable_ResUsageItem").GetParentRow("MeasureItem2_ResUsageTable")["OrdCode"].ToString();
                                }
                                else
                                {
                                    ItemGCBH = tb.Rows[rr].GetParentRow("ResUsageTable_ResUsageItem").GetParentRow("BQItem_ResUsageTable")["Code"].ToString();
                                }
                                sql2 = sql2 + UsageItemList_Id.Replace("'", "''") + "','" + ItemGCBH.Replace("'", "''") + "')";

                            }

                            // The Measure, Other and DayWork titles and items follow the same
                            // pattern as BQTitle and BQItem, each through its own relation names.
                            // Titles get btid as index plus one, or 1 when there is no id column.
                            if (tabnames[i] == "MeasureTitle")
                            {
                                string measureItemList_Id = tb.Rows[rr].GetParentRow("MeasureTable_MeasureTitle")["JobList_Id"].ToString();

                                string MeasureTitle_Id = "1";
                                if (blist.Contains("MeasureTitle_Id"))
                                {
                                    MeasureTitle_Id = System.Convert.ToString(System.Convert.ToInt32(tb.Rows[rr]["MeasureTitle_Id"].ToString()) + 1);
                                }
                                sql2 = sql2 + measureItemList_Id.Replace("'", "''") + "','" + MeasureTitle_Id + "')";
                            }
                            if (tabnames[i] == "MeasureItem1")
                            {
                                //MeasureItemList_Id,MeasureTitle_Id
                                string MeasureItemList_Id = "0";
                                string MeasureTitle_Id = "0";
                                if (blist.Contains("MeasureTitle_Id") && (tb.Rows[rr]["MeasureTitle_Id"].ToString() != ""))
                                {
                                    MeasureItemList_Id = tb.Rows[rr].GetParentRow("MeasureTitle_MeasureItem1").GetParentRow("MeasureTable_MeasureTitle")["JobList_Id"].ToString();

                                    MeasureTitle_Id = System.Convert.ToString(System.Convert.ToInt32(tb.Rows[rr]["MeasureTitle_Id"].ToString()) + 1);
                                }
                                else
                                {
                                    MeasureItemList_Id = tb.Rows[rr].GetParentRow("MeasureTable_MeasureItem1")["JobList_Id"].ToString();

                                }
                                sql2 = sql2 + MeasureItemList_Id.Replace("'", "''") + "','" + MeasureTitle_Id + "')";

                            }

                            if (tabnames[i] == "MeasureItem2")
                            {
                                //MeasureItemList_Id,MeasureTitle_Id
                                string MeasureItemList_Id = "0";
                                string MeasureTitle_Id = "0";
                                if (blist.Contains("MeasureTitle_Id") && (tb.Rows[rr]["MeasureTitle_Id"].ToString() != ""))
                                {
                                    MeasureItemList_Id = tb.Rows[rr].GetParentRow("MeasureTitle_MeasureItem2").GetParentRow("MeasureTable_MeasureTitle")["JobList_Id"].ToString();
                                    MeasureTitle_Id = System.Convert.ToString(System.Convert.ToInt32(tb.Rows[rr]["MeasureTitle_Id"].ToString()) + 1);
                                }
                                else
                                {
                                    MeasureItemList_Id = tb.Rows[rr].GetParentRow("MeasureTable_MeasureItem2")["JobList_Id"].ToString();
                                }
                                sql2 = sql2 + MeasureItemList_Id.Replace("'", "''") + "','" + MeasureTitle_Id + "')";

                            }
                            if (tabnames[i] == "OtherTitle")
                            {

                                string otherItemList_Id = tb.Rows[rr].GetParentRow("OtherTable_OtherTitle")["JobList_Id"].ToString();


                                string OtherTitle_Id = "1";
                                if (blist.Contains("OtherTitle_Id"))
                                {
                                    OtherTitle_Id = System.Convert.ToString(System.Convert.ToInt32(tb.Rows[rr]["OtherTitle_Id"].ToString()) + 1);
                                }
                                sql2 = sql2 + otherItemList_Id.Replace("'", "''") + "','" + OtherTitle_Id + "')";
                            }
                            if (tabnames[i] == "OtherItem")
                            {
                                //OtherItemList_Id,OtherTitle_Id
                                string otherItemList_Id = "0";
                                string OtherTitle_Id = "0";
                                if (blist.Contains("OtherTitle_Id") && (tb.Rows[rr]["OtherTitle_Id"].ToString() != ""))
                                {
                                    otherItemList_Id = tb.Rows[rr].GetParentRow("OtherTitle_OtherItem").GetParentRow("OtherTable_OtherTitle")["JobList_Id"].ToString();

                                    OtherTitle_Id = System.Convert.ToString(System.Convert.ToInt32(tb.Rows[rr]["OtherTitle_Id"].ToString()) + 1);
                                }
                                else
                                {
                                    otherItemList_Id = tb.Rows[rr].GetParentRow("OtherTable_OtherItem")["JobList_Id"].ToString();
                                }
                                sql2 = sql2 + otherItemList_Id.Replace("'", "''") + "','" + OtherTitle_Id + "')";

                            }

                            if (tabnames[i] == "DayWorkTitle")
                            {

                                string dayWorkItemList_Id = tb.Rows[rr].GetParentRow("DayWorkTable_DayWorkTitle")["JobList_Id"].ToString();


                                string DayWorkTitle_Id = "1";
                                if (blist.Contains("DayWorkTitle_Id"))
                                {
                                    DayWorkTitle_Id = System.Convert.ToString(System.Convert.ToInt32(tb.Rows[rr]["DayWorkTitle_Id"].ToString()) + 1);
                                }
                                sql2 = sql2 + dayWorkItemList_Id.Replace("'", "''") + "','" + DayWorkTitle_Id + "')";
                            }
                            if (tabnames[i] == "DayWorkItem")
                            {
                                //DayWorkItemList_Id,DayWorkTitle_Id
                                string dayWorkItemList_Id = "0";
                                string DayWorkTitle_Id = "0";
                                if (blist.Contains("DayWorkTitle_Id") && (tb.Rows[rr]["DayWorkTitle_Id"].ToString() != ""))
                                {
                                    dayWorkItemList_Id = tb.Rows[rr].GetParentRow("DayWorkTitle_DayWorkItem").GetParentRow("DayWorkTable_DayWorkTitle")["JobList_Id"].ToString();

                                    DayWorkTitle_Id = System.Convert.ToString(System.Convert.ToInt32(tb.Rows[rr]["DayWorkTitle_Id"].ToString()) + 1);
                                }
                                else
                                {
                                    dayWorkItemList_Id = tb.Rows[rr].GetParentRow("DayWorkTable_DayWorkItem")["JobList_Id"].ToString();
                                }
                                sql2 = sql2 + dayWorkItemList_Id.Replace("'", "''") + "','" + DayWorkTitle_Id + "')";

                            }

                            // ResourceItem and ExamMaterialItem take gc from their single wrapper
                            // row.
                            if (tabnames[i] == "ResourceItem")
                            {

                                string resourceList_Id = tb.Rows[rr].GetParentRow("Resource_ResourceItem")["JobList_Id"].ToString();
                                sql2 = sql2 + resourceList_Id.Replace("'", "''") + "')";
                            }

                            if (tabnames[i] == "ExamMaterialItem")
                            {

                                string examMaterialList_Id = tb.Rows[rr].GetParentRow("ExamMaterial_ExamMaterialItem")["JobList_Id"].ToString();
                                sql2 = sql2 + examMaterialList_Id.Replace("'", "''") + "')";
                            }
                            // Rows marked false by an unmatched empty later column are built but
                            // not queued.
                            if (bl == true)
                            {
                                sql3.Add(sql2);
                            }
                        }
                    }
                }
                // ExcSql receives a plain string array. When no listed table had rows, the array
                // is empty.
                string[] values = new string[sql3.Count];
                for (int i = 0; i < sql3.Count; i++)
                {
                    values[i] = sql3[i].ToString();
                }

                // Only the reply text is checked, and any answer other than "ok" counts as
                // failure.
                if (BaseCom.ExcSql(values, mdb) != "ok")
                {
                    return 0;
                }

                return 1;
            }
            catch (Exception)
            {
                // Every exception from reading, building or executing becomes 0, and no detail is
                // kept.
                return 0;
            }
        }

        /// <summary>
        /// Wraps a column name in square brackets for the SQL column list. A name containing either
        /// bracket would break that quoting, so it throws ArgumentException, which zb_xml2mdb's
        /// catch turns into a 0 result.
        /// </summary>
        private static string QuoteName(string name)
        {
            if (name.IndexOf(']') >= 0 || name.IndexOf('[') >= 0)
            {
                throw new ArgumentException("Invalid column name: " + name);
            }
            return "[" + name + "]";
        }



    }
}
