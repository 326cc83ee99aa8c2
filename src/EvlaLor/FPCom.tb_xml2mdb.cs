using System;
using System.Data;
using System.Collections;
using System.Runtime.InteropServices;

namespace EvlaLor
{
    public partial class FPCom : FPComInterface
    {
        /// <summary>
        /// 导XML文件中的数据到MDB中(添加Insert)
        /// </summary>
        public int tb_xml2mdb(string mdb, string xml)
        {
            string strSql = "";
            string str = "";


            ArrayList ar = new ArrayList();

            // Tables are inserted in this order, parents before children, and the statements run
            // in the same order. A table missing from the XML is skipped.
            string[] strTable = { "ConstructProject", "TenderInfo", "JobList", 
                                    "SummaryItem", "LawfeeAndTaxItem", 
                                  "BQTitle", "BQItem", 
                                  "NormItem", "ResUsageItem", 
                                  "MeasureTitle", "MeasureItem1", "MeasureItem2", 
                                  "OtherTitle","OtherItem", 
                                  "DayWorkTitle","DayWorkItem",
                                  "ResourceItem", "ExamMaterialItem" };  //按主外键关系

            // Used only to filter link columns. It includes the container tables (SummaryTable,
            // BQTable and the like), which get no insert of their own but nest the item elements.
            string[] strTable1 = { "ConstructProject", "TenderInfo", "JobList", 
                                    "SummaryTable","SummaryItem", 
                                   "LawfeeAndTaxTable","LawfeeAndTaxItem", 
                                    "BQTable","BQTitle","BQItem", 
                                    "NormTable","NormItem", "ResUsageTable", "ResUsageItem", 
                                   "MeasureTable","MeasureTitle","MeasureItem1","MeasureItem2",
                                   "OtherTable","OtherTitle","OtherItem",
                                   "DayWorkTable","DayWorkTitle","DayWorkItem", 
                                    "Resource","ResourceItem","ExamMaterial", "ExamMaterialItem" };//XML则该工作表中字段可作为父主键（自动编号）

            // Key column names that are filtered out the same way, including the extra
            // LawfeeAndTaxItem_Id_0 column.
            string[] strTable2 = { "ConstructProject_Id", "TenderInfo_Id", "JobList_Id", 
                                    "SummaryTable_Id","SummaryItem_Id", 
                                   "LawfeeAndTaxTable_Id","LawfeeAndTaxItem_Id", 
                                    "BQTable_Id","BQTitle_Id","BQItem_Id", 
                                    "NormTable_Id","NormItem_Id", "ResUsageTable_Id", "ResUsageItem_Id", 
                                   "MeasureTable_Id","MeasureTitle_Id","MeasureItem1_Id","MeasureItem2_Id",
                                   "OtherTable_Id","OtherTitle_Id","OtherItem_Id",
                                   "DayWorkTable_Id","DayWorkTitle_Id","DayWorkItem_Id", 
                                    "Resource_Id","ResourceItem_Id","ExamMaterial_Id","ExamMaterialItem_Id",
                                "LawfeeAndTaxItem_Id_0"} ;//XML则该工作表中字段可作为父主键

            ArrayList lowTableName = new ArrayList();
            for (int i = 0; i < strTable1.Length; i++)
            {
                lowTableName.Add(strTable1[i].ToLower());
            }

            ArrayList lowParentTable = new ArrayList();
            for (int i = 0; i < strTable2.Length; i++)
            {
                lowParentTable.Add(strTable2[i].ToLower());
            }


            try
            {

                DataSet ds = new DataSet();
                ds.ReadXml(xml);
                for (int i = 0; i < strTable.Length; i++)
                {
                    DataTable dt;
                    dt = ds.Tables[strTable[i]];
                    if (dt != null)
                    {
                        int FieldCount = dt.Columns.Count;
                        ArrayList FieldNames = new ArrayList();
                        ArrayList XmlFieldNames = new ArrayList();


                        FieldNames.Clear();
                        XmlFieldNames.Clear();
                        for (int t = 0; t < FieldCount; t++)
                        {
                            XmlFieldNames.Add(dt.Columns[t].ColumnName);//XML字段名
                            // Columns named after an XML table or an _Id key are link columns that
                            // ReadXml adds for nested elements. They are not table fields and stay
                            // out of the insert. The match ignores case.
                            if (!lowTableName.Contains(dt.Columns[t].ColumnName.ToLower())
                                 && !lowParentTable.Contains(dt.Columns[t].ColumnName.ToLower()))
                            {//表的字段，不包含Xml文件名，父主键
                                FieldNames.Add(dt.Columns[t].ColumnName);//表的字段
                            }

                        }

                        strSql = "insert  into  " + strTable[i] + "(";
                        for (int s = 0; s < FieldNames.Count; s++)
                        {
                            if (strTable[i] == "ResUsageItem")
                            {
                                // ResUsageItem fields go into columns with an "i" prefix. The same
                                // prefix is applied when an empty column is removed, or the
                                // removal would not find it.
                                strSql = strSql + QuoteName("i" + FieldNames[s].ToString()) + ",";
                            }
                            else
                            {
                                strSql = strSql + QuoteName(FieldNames[s].ToString()) + ",";
                            }
                        }

                        //去最后的字符“,”
                        if (strTable[i] == "ConstructProject")
                        {
                            // ConstructProject and TenderInfo get no extra key column, so the
                            // loop's last comma is dropped. The value list opens with a quote, and
                            // each value later appends "','".
                            strSql = strSql.Substring(0, strSql.Length - 1) + ")  values('";
                        }
                        if (strTable[i] == "TenderInfo")
                        {
                            strSql = strSql.Substring(0, strSql.Length - 1) + ")  values('";
                        }
                        if (strTable[i] == "JobList")
                        {
                            // The loop's trailing comma is kept here because gc follows as the
                            // last column. Each row appends the matching gc value after its field
                            // values.
                            strSql += "gc)  values('";
                        }
                        if (strTable[i] == "SummaryItem")
                        {
                            strSql += "gc)  values('";
                        }
                        if (strTable[i] == "LawfeeAndTaxItem")
                        {
                            strSql += "gc)  values('";
                        }
                        if (strTable[i] == "BQTitle")
                        {
                            strSql += "gc,btid)  values('";
                        }
                        if (strTable[i] == "BQItem")
                        {
                            strSql += "gc,btid)  values('";
                        }
                        if (strTable[i] == "NormItem")
                        {
                            strSql += "gc,qdbm)  values('";
                        }
                        if (strTable[i] == "ResUsageItem")
                        {
                            strSql += "gc,qdbm)  values('";
                        }
                        if (strTable[i] == "MeasureTitle")
                        {
                            strSql += "gc,btid)  values('";
                        }
                        if (strTable[i] == "MeasureItem1")
                        {
                            strSql += "gc,btid)  values('";
                        }
                        if (strTable[i] == "MeasureItem2")
                        {
                            strSql += "gc,btid)  values('";
                        }
                        if (strTable[i] == "OtherTitle")
                        {
                            strSql += "gc,btid)  values('";
                        }
                        if (strTable[i] == "OtherItem")
                        {
                            strSql += "gc,btid)  values('";
                        }
                        if (strTable[i] == "DayWorkTitle")
                        {
                            strSql += "gc,btid)  values('";
                        }
                        if (strTable[i] == "DayWorkItem")
                        {
                            strSql += "gc,btid)  values('";
                        }
                        if (strTable[i] == "ResourceItem")
                        {
                            strSql += "gc)  values('";
                        }
                        if (strTable[i] == "ExamMaterialItem")
                        {
                            strSql += "gc)  values('";
                        }

                        int count1 = dt.Rows.Count;
                        for (int j = 0; j < count1; j++)
                        {
                            // Each row starts again from the shared header. Columns removed for
                            // one row's empty values are still there for the next row.
                            str = strSql;
                            for (int f = 0; f < FieldNames.Count; f++)
                            {
                                // An empty value is not inserted as ''. DBNull also prints as "",
                                // so a missing value counts as empty. The column is cut out of
                                // this row's column list instead, so column and value counts stay
                                // equal and the column is simply omitted from the insert.
                                if (dt.Rows[j][FieldNames[f].ToString()].ToString() == "")//去除''中空值部分
                                {
                                    string column = QuoteName((strTable[i] == "ResUsageItem" ? "i" : "") + FieldNames[f].ToString());
                                    // In the header every field column is followed by a comma,
                                    // except the last one of ConstructProject and TenderInfo. So
                                    // "col," is tried first, and that last column can only be
                                    // removed as ",col".
                                    if (str.IndexOf(column + ",") >= 0)
                                    {
                                        str = str.Replace(column + ",", "");
                                    }
                                    else
                                    {
                                        str = str.Replace("," + column, "");
                                    }
                                }
                                else
                                {
                                  
                                // True and false, in any case, are written as 1 and 0 rather than
                                // as words.
                                if (dt.Rows[j][FieldNames[f].ToString()].ToString().ToLower() == "true")//防止True和False被转化为数字。是表面约定。。
                                    {
                                        str += "1','";
                                    }
                                    else if (dt.Rows[j][FieldNames[f].ToString()].ToString().ToLower() == "false")
                                    {
                                        str += "0','";
                                    }
                                    else
                                    {
                                        // Single quotes are doubled so a value cannot close its
                                        // literal early, e.g. it's becomes 'it''s'.
                                        str = str + dt.Rows[j][FieldNames[f].ToString()].ToString().Replace("'", "''") + "','";
                                    }
                                }

                            }

                            //去最后的字符','
                            if (strTable[i] == "ConstructProject")
                            {
                                // Each value was appended as value',' so the row ends in "','".
                                // Cutting those three characters and adding "')" closes the list,
                                // e.g. values('a','b',' becomes values('a','b').
                                str = str.Substring(0, str.Length - 3) + "')";
                            }
                            if (strTable[i] == "TenderInfo")
                            {
                                str = str.Substring(0, str.Length - 3) + "')";
                            }
                            if (strTable[i] == "JobList")
                            {
                                string parentPK1 = "0";
                                if (XmlFieldNames.Contains("JobList_Id"))
                                {
                                    parentPK1 = dt.Rows[j]["JobList_Id"].ToString();
                                }

                                // The other tables leave the trailing "','" open and finish with
                                // their key values, e.g. values('a',' plus 3 plus ') gives
                                // values('a','3'). Here gc is the row's own JobList_Id, or 0 when
                                // the XML produced no such column.
                                str = str + parentPK1 + "')";//保证JobList里的数目列表完整性


                            }
                            if (strTable[i] == "SummaryItem")
                            {
                                // gc is the JobList_Id of the enclosing SummaryTable. Relation
                                // names follow ReadXml's Parent_Child pattern. A row without that
                                // parent makes the indexer throw and the import returns 0.
                                string fk = dt.Rows[j].GetParentRow("SummaryTable_SummaryItem")["JobList_Id"].ToString();
                                str = str + fk + "')";

                            }
                            if (strTable[i] == "LawfeeAndTaxItem")
                            {
                                string fk = "0";
                                int counts1 = 0;
                                // Walks up the self-nested LawfeeAndTaxItem chain one level more
                                // on each attempt. Attempt 0 looks for the item directly under
                                // LawfeeAndTaxTable, and attempt 4 goes four item levels up first.
                                // A wrong depth meets a null parent or a missing relation and
                                // throws, which moves on to the next depth. A failure at depth 4
                                // rethrows, so the whole import returns 0.
                                while (counts1 < 7)
                                {
                                    try
                                    {
                                        switch (counts1)
                                        {
                                            case 0:
                                                fk = dt.Rows[j].GetParentRow("LawfeeAndTaxTable_LawfeeAndTaxItem")["JobList_Id"].ToString();
                                                break;
                                            case 1:
                                                fk = dt.Rows[j].GetParentRow("LawfeeAndTaxItem_LawfeeAndTaxItem").GetParentRow("LawfeeAndTaxTable_LawfeeAndTaxItem")["JobList_Id"].ToString();
                                                break;
                                            case 2:
                                                fk = dt.Rows[j].GetParentRow("LawfeeAndTaxItem_LawfeeAndTaxItem").GetParentRow("LawfeeAndTaxItem_LawfeeAndTaxItem").GetParentRow("LawfeeAndTaxTable_LawfeeAndTaxItem")["JobList_Id"].ToString();
                                                break;
                                            case 3:
                                                fk = dt.Rows[j].GetParentRow("LawfeeAndTaxItem_LawfeeAndTaxItem").GetParentRow("LawfeeAndTaxItem_LawfeeAndTaxItem").GetParentRow("LawfeeAndTaxItem_LawfeeAndTaxItem").GetParentRow("LawfeeAndTaxTable_LawfeeAndTaxItem")["JobList_Id"].ToString();
                                                break;
                                            case 4:
                                                fk = dt.Rows[j].GetParentRow("LawfeeAndTaxItem_LawfeeAndTaxItem").GetParentRow("LawfeeAndTaxItem_LawfeeAndTaxItem").GetParentRow("LawfeeAndTaxItem_LawfeeAndTaxItem").GetParentRow("LawfeeAndTaxItem_LawfeeAndTaxItem").GetParentRow("LawfeeAndTaxTable_LawfeeAndTaxItem")["JobList_Id"].ToString();
                                                break;
                                            default:
                                                break;
                                        }

                                        // Leaves the retry loop as soon as one depth yields a
                                        // JobList_Id.
                                        break;
                                    }
                                    catch (Exception)
                                    {
                                        if (counts1 >= 4)
                                        {
                                            throw;
                                        }
                                        counts1++;
                                    }

                                }

                                str = str + fk + "')";

                            }
                            if (strTable[i] == "BQTitle")
                            {
                                string fk = dt.Rows[j].GetParentRow("BQTable_BQTitle")["JobList_Id"].ToString();

                                // ReadXml numbers BQTitle_Id from 0, so adding 1 makes btid start
                                // at 1: id 0 gives 1, id 4 gives 5. A non-numeric id throws in
                                // Convert.ToInt32 and fails the import.
                                string parentPk = "1";//默认从1开始编号
                                if (XmlFieldNames.Contains("BQTitle_Id"))
                                {
                                    parentPk = System.Convert.ToString(System.Convert.ToInt32(dt.Rows[j]["BQTitle_Id"].ToString()) + 1);
                                }

                                str = str + fk + "','" + parentPk + "')";
                            }
                            if (strTable[i] == "BQItem")
                            {
                                string fk = "0";
                                // btid equals the parent title's btid (BQTitle_Id + 1). Items
                                // directly under BQTable get 0, which no title uses because titles
                                // start at 1. gc is read from the BQTable above the title, or the
                                // one directly above the item.
                                string ptk = "0";//默认从0开始编号
                                if (XmlFieldNames.Contains("BQTitle_Id") && dt.Rows[j]["BQTitle_Id"].ToString() != "")
                                {
                                    fk = dt.Rows[j].GetParentRow("BQTitle_BQItem").GetParentRow("BQTable_BQTitle")["JobList_Id"].ToString();
                                    ptk = System.Convert.ToString(System.Convert.ToInt32(dt.Rows[j]["BQTitle_Id"].ToString()) + 1);
                                }
                                else
                                {
                                    fk = dt.Rows[j].GetParentRow("BQTable_BQItem")["JobList_Id"].ToString();
                                }
                                str = str + fk + "','" + ptk + "')";
                            }
                            if (strTable[i] == "NormItem")
                            {
                                string fk = "";
                                string ptk = "";
                                // An empty BQItem_Id on the NormTable means it hangs under a
                                // MeasureItem2, not a BQItem. qdbm is then the MeasureItem2's
                                // OrdCode; otherwise it is the BQItem's Code.
                                if (dt.Rows[j].GetParentRow("NormTable_NormItem")["BQItem_Id"].ToString() == "")
                                {
                                    // A MeasureItem2 may sit under a MeasureTitle or directly
                                    // under MeasureTable. When there is no title parent the chain
                                    // throws, and the catch takes the direct path.
                                    try
                                    {
                                        fk = dt.Rows[j].GetParentRow("NormTable_NormItem").GetParentRow("MeasureItem2_NormTable").GetParentRow("MeasureTitle_MeasureItem2").GetParentRow("MeasureTable_MeasureTitle")["JobList_Id"].ToString();
                                    }
                                    catch (Exception)
                                    {
                                        fk = dt.Rows[j].GetParentRow("NormTable_NormItem").GetParentRow("MeasureItem2_NormTable").GetParentRow("MeasureTable_MeasureItem2")["JobList_Id"].ToString();
                                    }
                                    ptk = dt.Rows[j].GetParentRow("NormTable_NormItem").GetParentRow("MeasureItem2_NormTable")["OrdCode"].ToString();

                                }
                                else
                                {
                                    // Same for the BQItem: it sits either under a BQTitle or
                                    // directly under BQTable.
                                    try
                                    {
                                        fk = dt.Rows[j].GetParentRow("NormTable_NormItem").GetParentRow("BQItem_NormTable").GetParentRow("BQTitle_BQItem").GetParentRow("BQTable_BQTitle")["JobList_Id"].ToString();
                                    }
                                    catch (Exception)
                                    {
                                        fk = dt.Rows[j].GetParentRow("NormTable_NormItem").GetParentRow("BQItem_NormTable").GetParentRow("BQTable_BQItem")["JobList_Id"].ToString();
                                    }

                                    ptk = dt.Rows[j].GetParentRow("NormTable_NormItem").GetParentRow("BQItem_NormTable")["Code"].ToString();

                                }
                                // qdbm is text from another table, so its quotes are doubled like
                                // field values.
                                str = str + fk + "','" + ptk.Replace("'", "''") + "')";
                            }

                            // gc and qdbm are resolved as for NormItem, starting from the parent
                            // ResUsageTable.
                            if (strTable[i] == "ResUsageItem")
                            {
                                string fk = "";
                                if (dt.Rows[j].GetParentRow("ResUsageTable_ResUsageItem")["BQItem_Id"].ToString() == "")
                                {
                                    try
                                    {
                                        fk = dt.Rows[j].GetParentRow("ResUsageTable_ResUsageItem").GetParentRow("MeasureItem2_ResUsageTable").GetParentRow("MeasureTitle_MeasureItem2").GetParentRow("MeasureTable_MeasureTitle")["JobList_Id"].ToString();
                                    }
                                    catch (Exception)
                                    {
                                        fk = dt.Rows[j].GetParentRow("ResUsageTable_ResUsageItem").GetParentRow("MeasureItem2_ResUsageTable").GetParentRow("MeasureTable_MeasureItem2")["JobList_Id"].ToString();
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        fk = dt.Rows[j].GetParentRow("ResUsageTable_ResUsageItem").GetParentRow("BQItem_ResUsageTable").GetParentRow("BQTitle_BQItem").GetParentRow("BQTable_BQTitle")["JobList_Id"].ToString();
                                    }
                                    catch (Exception)
                                    {
                                        fk = dt.Rows[j].GetParentRow("ResUsageTable_ResUsageItem").GetParentRow("BQItem_ResUsageTable").GetParentRow("BQTable_BQItem")["JobList_Id"].ToString();
                                    }

                                }
                                string ptk = "";
                                if (dt.Rows[j].GetParentRow("ResUsageTable_ResUsageItem")["BQItem_Id"].ToString() == "")
                                {
                                    ptk = dt.Rows[j].GetParentRow("ResUsageTable_ResUsageItem").GetParentRow("MeasureItem2_ResUsageTable")["OrdCode"].ToString();
                                }
                                else
                                {
                                    ptk = dt.Rows[j].GetParentRow("ResUsageTable_ResUsageItem").GetParentRow("BQItem_ResUsageTable")["Code"].ToString();
                                }
                                str = str + fk + "','" + ptk.Replace("'", "''") + "')";
                            }
                            // Numbered like BQTitle: btid is MeasureTitle_Id + 1, or 1 when the
                            // column is absent.
                            if (strTable[i] == "MeasureTitle")
                            {
                                string fk = dt.Rows[j].GetParentRow("MeasureTable_MeasureTitle")["JobList_Id"].ToString();

                                string parentPk = "1";//默认从1开始编号
                                if (XmlFieldNames.Contains("MeasureTitle_Id"))
                                {
                                    parentPk = System.Convert.ToString(System.Convert.ToInt32(dt.Rows[j]["MeasureTitle_Id"].ToString()) + 1);
                                }

                                str = str + fk + "','" + parentPk + "')";
                            }
                            // Numbered like BQItem: btid is the title's MeasureTitle_Id + 1, or 0
                            // when the item sits directly under MeasureTable.
                            if (strTable[i] == "MeasureItem1")
                            {
                                string fk = "0";
                                string ptk = "0";//默认从0开始编号
                                if (XmlFieldNames.Contains("MeasureTitle_Id") && dt.Rows[j]["MeasureTitle_Id"].ToString() != "")
                                {
                                    fk = dt.Rows[j].GetParentRow("MeasureTitle_MeasureItem1").GetParentRow("MeasureTable_MeasureTitle")["JobList_Id"].ToString();
                                    ptk = System.Convert.ToString(System.Convert.ToInt32(dt.Rows[j]["MeasureTitle_Id"].ToString()) + 1);
                                }
                                else
                                {
                                    fk = dt.Rows[j].GetParentRow("MeasureTable_MeasureItem1")["JobList_Id"].ToString();
                                }


                                str = str + fk + "','" + ptk + "')";
                            }
                            // Same rule as MeasureItem1, using the MeasureItem2 relations.
                            if (strTable[i] == "MeasureItem2")
                            {
                                string fk = "0";
                                string ptk = "0";//默认从0开始编号
                                if (XmlFieldNames.Contains("MeasureTitle_Id") && dt.Rows[j]["MeasureTitle_Id"].ToString() != "")
                                {
                                    fk = dt.Rows[j].GetParentRow("MeasureTitle_MeasureItem2").GetParentRow("MeasureTable_MeasureTitle")["JobList_Id"].ToString();
                                    ptk = System.Convert.ToString(System.Convert.ToInt32(dt.Rows[j]["MeasureTitle_Id"].ToString()) + 1);
                                }
                                else
                                {
                                    fk = dt.Rows[j].GetParentRow("MeasureTable_MeasureItem2")["JobList_Id"].ToString();
                                }
                                str = str + fk + "','" + ptk + "')";
                            }
                            // Same numbering as MeasureTitle, within OtherTable.
                            if (strTable[i] == "OtherTitle")
                            {
                                string fk = dt.Rows[j].GetParentRow("OtherTable_OtherTitle")["JobList_Id"].ToString();

                                string parentPk = "1";//默认从1开始编号OtherTitle_Id
                                if (XmlFieldNames.Contains("OtherTitle_Id"))
                                {
                                    parentPk = System.Convert.ToString(System.Convert.ToInt32(dt.Rows[j]["OtherTitle_Id"].ToString()) + 1);
                                }
                                str = str + fk + "','" + parentPk + "')";
                            }
                            // Same numbering as MeasureItem1: 0 marks an item directly under
                            // OtherTable.
                            if (strTable[i] == "OtherItem")
                            {
                                string fk = "0";
                                string ptk = "0";//默认从0开始编号OtherTitle_Id 
                                if (XmlFieldNames.Contains("OtherTitle_Id") && dt.Rows[j]["OtherTitle_Id"].ToString() != "")
                                {
                                    fk = dt.Rows[j].GetParentRow("OtherTitle_OtherItem").GetParentRow("OtherTable_OtherTitle")["JobList_Id"].ToString();
                                    ptk = System.Convert.ToString(System.Convert.ToInt32(dt.Rows[j]["OtherTitle_Id"].ToString()) + 1);
                                }
                                else
                                {
                                    fk = dt.Rows[j].GetParentRow("OtherTable_OtherItem")["JobList_Id"].ToString();
                                }


                                str = str + fk + "','" + ptk + "')";
                            }
                            // Same numbering as MeasureTitle, within DayWorkTable.
                            if (strTable[i] == "DayWorkTitle")
                            {
                                string fk = dt.Rows[j].GetParentRow("DayWorkTable_DayWorkTitle")["JobList_Id"].ToString();

                                string parentPk = "1";//默认从1开始编号DayWorkTitle_Id
                                if (XmlFieldNames.Contains("DayWorkTitle_Id"))
                                {
                                    parentPk = System.Convert.ToString(System.Convert.ToInt32(dt.Rows[j]["DayWorkTitle_Id"].ToString()) + 1);
                                }

                                str = str + fk + "','" + parentPk + "')";
                            }
                            // Same numbering as MeasureItem1: 0 marks an item directly under
                            // DayWorkTable.
                            if (strTable[i] == "DayWorkItem")
                            {
                                string fk = "0";
                                string ptk = "0";//默认从0开始编号DayWorkTitle_Id
                                if (XmlFieldNames.Contains("DayWorkTitle_Id") && dt.Rows[j]["DayWorkTitle_Id"].ToString() != "")
                                {
                                    fk = dt.Rows[j].GetParentRow("DayWorkTitle_DayWorkItem").GetParentRow("DayWorkTable_DayWorkTitle")["JobList_Id"].ToString();
                                    ptk = System.Convert.ToString(System.Convert.ToInt32(dt.Rows[j]["DayWorkTitle_Id"].ToString()) + 1);
                                }
                                else
                                {
                                    fk = dt.Rows[j].GetParentRow("DayWorkTable_DayWorkItem")["JobList_Id"].ToString();
                                }

                                str = str + fk + "','" + ptk + "')";
                            }
                            // gc is the JobList_Id of the enclosing Resource element.
                            if (strTable[i] == "ResourceItem")
                            {
                                string fk = dt.Rows[j].GetParentRow("Resource_ResourceItem")["JobList_Id"].ToString();
                                str = str + fk + "')";
                            }
                            // gc is the JobList_Id of the enclosing ExamMaterial element.
                            if (strTable[i] == "ExamMaterialItem")
                            {
                                string fk = dt.Rows[j].GetParentRow("ExamMaterial_ExamMaterialItem")["JobList_Id"].ToString();
                                str = str + fk + "')";
                            }

                            ar.Add(str);//insert into语句加入动态数组
                        }

                    }
                }


                // Every statement is built before any is sent. An exception while building returns
                // 0 with nothing executed.
                string[] str2 = new string[ar.Count];
                int count3 = ar.Count;
                for (int j = 0; j < count3; j++)
                {
                    str2[j] = ar[j].ToString();
                }

                // Returns 1 only when ExcSql reports "ok" for the whole batch.
                if (BaseClass.BaseCom.ExcSql(str2, mdb) == "ok")
                {
                    return 1;
                }
                else
                {
                    return 0;
                }

            }
            catch (Exception)
            {
                // Any failure, such as unreadable XML, a missing parent row or a non-numeric id,
                // is reported only as 0.
                return 0;
            }
        }



    }
}
