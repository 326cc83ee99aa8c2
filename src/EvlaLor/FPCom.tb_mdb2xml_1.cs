/*
 * Exports one cost-estimate database, reached by a file path over OLE DB, into a single XML file
 * rooted at ConstructProject. tb_mdb2xml_1 reads the project and tender header rows. It then walks
 * the JobList rows and uses each row's gc value to query every section table, writing nested
 * elements for summaries, fee and tax items, bill items with their norm and resource-usage
 * children, measures, other items, day work, supplied materials and resources. All markup is
 * appended as text to one StringBuilder, with column values passed through
 * BaseClass.BaseCom.Filter. Only at the end is the text parsed by XmlDocument and saved, and the
 * method returns 1 for success or 0 for any exception.
 */
using System;
using System.Data.OleDb;
using System.Xml;
using System.Text;
using System.Data;
using System.Globalization;

namespace EvlaLor
{
	/// <summary>
	/// FPCom
	/// COM组件的类定义
	/// </summary>
	public partial class FPCom : FPComInterface
	{

		/// <summary>
		/// Builds the XML for the database at path mdb and writes it to the file path outxml. It
		/// returns 1 when the text was parsed and saved, and 0 when any step threw. The file is
		/// written only by the final Save, so a failure in any query, value parse or the XML parse
		/// writes no file. Tags are appended strictly in document order. Every element opened with
		/// '&gt;' must therefore be matched by a closing tag later on the same path, or LoadXml
		/// rejects the whole text.
		/// </summary>
		public int tb_mdb2xml_1(string mdb,string outxml)
		{
			// Stays 0 unless the build, the parse and the save all finish and reach the assignment
			// of 1 near the end of the try block.
			int result=0;
			// The mdb path is appended to the connection string as given. The connection is opened
			// inside the try and closed in finally, while every query below goes through
			// BaseClass.BaseCom.GetDataSet with the same mdb path.
			OleDbConnection myOleDbConnection = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data source=" + mdb);
			try
			{
				// The whole document accumulates here as one unbroken string, starting with a
				// declaration that names utf-8. Nothing here adds indentation or line breaks
				// between elements.
				StringBuilder sbXML = new StringBuilder("");
				
				//添加XML头
				sbXML.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?> ");

				// Reused for every query in turn; each query text is assigned just before the
				// GetDataSet call that runs it.
				string sSQL="";
				// Holds the current job's gc value with single quotes doubled, so it can sit
				// inside the quoted literal of every per-job WHERE clause. For example, a value
				// A'1 becomes A''1, which the SQL literal reads back as A'1. It is reassigned once
				// per JobList row.
				string gc="";

				// Opened before any query runs; the finally block closes it whether the build
				// succeeds or throws.
				myOleDbConnection.Open();	
			

				//清单
				string qdbm="";

				//项目信息=
				sSQL="select * from ConstructProject order by id";
				DataSet dsConstructProject=new DataSet(); 
				// Only the first row of ConstructProject supplies the root attributes, which with
				// the id ordering is the row with the lowest id; any further rows are ignored.
				BaseClass.BaseCom.GetDataSet(sSQL,out dsConstructProject,mdb);
				// An empty table still yields a root element carrying all four attributes with
				// empty values, so the document root has the same shape either way.
				if (dsConstructProject.Tables[0].Rows.Count==0)
				{
					// The root is left open here; it is closed only after all JobList output, just
					// before parsing.
					sbXML.Append("<ConstructProject xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:noNamespaceSchemaLocation=\"安徽省建设工程造价文件数据交换标准.xsd\" Code=\"\" Name=\"\" Version=\"\" ConstructVersion=\"\">");
				}
				else
				{
					// The schema attributes match the empty branch exactly; only the Code, Name,
					// Version and ConstructVersion values differ.
					sbXML.Append("<ConstructProject xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:noNamespaceSchemaLocation=\"安徽省建设工程造价文件数据交换标准.xsd\" ");
					sbXML.Append("Code=\"" + BaseClass.BaseCom.Filter(dsConstructProject.Tables[0].Rows[0]["Code"].ToString()) + "\" ");
					sbXML.Append("Name=\"" + BaseClass.BaseCom.Filter(dsConstructProject.Tables[0].Rows[0]["Name"].ToString()) + "\" ");				
					sbXML.Append("Version=\"" + BaseClass.BaseCom.Filter(dsConstructProject.Tables[0].Rows[0]["Version"].ToString()) + "\" ");						
					sbXML.Append("ConstructVersion=\"" + BaseClass.BaseCom.Filter(dsConstructProject.Tables[0].Rows[0]["ConstructVersion"].ToString()) + "\" ");	
					// The root stays open until the closing tag appended after all JobList
					// elements.
					sbXML.Append(">");
				}


				//招标报价总表=
				sSQL="select * from TenderInfo order by id";
				DataSet dsTenderInfo=new DataSet(); 
				BaseClass.BaseCom.GetDataSet(sSQL,out dsTenderInfo,mdb);
				// TenderInfo is always a single self-closed element. With no rows every attribute
				// is written empty; otherwise only the first row by id is used.
				if (dsTenderInfo.Tables[0].Rows.Count==0)
				{
					sbXML.Append("<TenderInfo Tenderer=\"\" Total=\"\" Duration=\"\" Deposit=\"\" QualityPromise=\"\" SuretyKind=\"\" ProjectManager=\"\" BudgeteerNO=\"\" />");
				}
				else
				{
					sbXML.Append("<TenderInfo ");
					sbXML.Append("Tenderer=\"" + BaseClass.BaseCom.Filter(dsTenderInfo.Tables[0].Rows[0]["Tenderer"].ToString()) + "\" ");
					sbXML.Append("Total=\"" + BaseClass.BaseCom.Filter(dsTenderInfo.Tables[0].Rows[0]["Total"].ToString()) + "\" ");
					sbXML.Append("Duration=\"" + BaseClass.BaseCom.Filter(dsTenderInfo.Tables[0].Rows[0]["Duration"].ToString()) + "\" ");
					sbXML.Append("Deposit=\"" + BaseClass.BaseCom.Filter(dsTenderInfo.Tables[0].Rows[0]["Deposit"].ToString()) + "\" ");
					sbXML.Append("QualityPromise=\"" + BaseClass.BaseCom.Filter(dsTenderInfo.Tables[0].Rows[0]["QualityPromise"].ToString()) + "\" ");
					sbXML.Append("SuretyKind=\"" + BaseClass.BaseCom.Filter(dsTenderInfo.Tables[0].Rows[0]["SuretyKind"].ToString()) + "\" ");
					sbXML.Append("ProjectManager=\"" + BaseClass.BaseCom.Filter(dsTenderInfo.Tables[0].Rows[0]["ProjectManager"].ToString()) + "\" ");
					sbXML.Append("BudgeteerNO=\"" + BaseClass.BaseCom.Filter(dsTenderInfo.Tables[0].Rows[0]["BudgeteerNO"].ToString()) + "\" ");
					sbXML.Append("/>");
				}


				//单项工程=
				sSQL="select * from JobList order by id";
				DataSet dsJobList=new DataSet(); 
				// Each JobList row becomes one JobList element, and its gc column scopes every
				// section query below.
				BaseClass.BaseCom.GetDataSet(sSQL,out dsJobList,mdb);
				// With no JobList rows, a placeholder job is written holding every section table
				// empty. The tables appear in the same order the loop below produces them, so the
				// output always contains at least one JobList.
				if (dsJobList.Tables[0].Rows.Count==0)
				{
					sbXML.Append("<JobList JobNo=\"\" Name=\"\" Speciality=\"\">");
					sbXML.Append("<SummaryTable></SummaryTable>");
					sbXML.Append("<LawfeeAndTaxTable></LawfeeAndTaxTable>");
					sbXML.Append("<BQTable></BQTable>");
					sbXML.Append("<MeasureTable></MeasureTable>");
					sbXML.Append("<OtherTable></OtherTable>");
					sbXML.Append("<DayWorkTable></DayWorkTable>");
					sbXML.Append("<ExamMaterial></ExamMaterial>");
					sbXML.Append("<Resource></Resource>");
					sbXML.Append("</JobList>");
				}
				else
				{

					//循环单项工程

					for(int _k7=0;_k7<dsJobList.Tables[0].Rows.Count;_k7++)
					{
						// The gc column keys all of this job's section queries; quote doubling
						// keeps the value intact inside the quoted SQL literals below.
						gc=dsJobList.Tables[0].Rows[_k7]["gc"].ToString().Replace("'","''");

						// The opening tag ends with '>' rather than '/>' because every section
						// table nests inside it; the matching close is appended after the Resource
						// section.
						sbXML.Append("<JobList ");
						sbXML.Append("JobNo=\"" + BaseClass.BaseCom.Filter(dsJobList.Tables[0].Rows[_k7]["JobNo"].ToString()) + "\" ");				
						sbXML.Append("Name=\"" + BaseClass.BaseCom.Filter(dsJobList.Tables[0].Rows[_k7]["Name"].ToString()) + "\" ");				
						sbXML.Append("Speciality=\"" + BaseClass.BaseCom.Filter(dsJobList.Tables[0].Rows[_k7]["Speciality"].ToString()) + "\" ");				
						sbXML.Append(">");


						//单项工程汇总表
						sSQL="select * from SummaryItem where gc='" + gc +  "' order by id";
						DataSet dsSummaryItem=new DataSet(); 
						// SummaryItem rows for this job form a flat list; each row becomes one
						// self-closed element with no children.
						BaseClass.BaseCom.GetDataSet(sSQL,out dsSummaryItem,mdb);

						// SummaryTable is written even when the job has no summary rows, giving an
						// empty element.
						sbXML.Append("<SummaryTable>");

						//循环单项工程汇总表
						for(int _k1=0;_k1<dsSummaryItem.Tables[0].Rows.Count;_k1++)
						{
							sbXML.Append("<SummaryItem ");
							// Each attribute value is the column's text passed through
							// BaseClass.BaseCom.Filter and placed between double quotes.
							sbXML.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(dsSummaryItem.Tables[0].Rows[_k1]["OrdCode"].ToString()) + "\" ");
							sbXML.Append("Name=\"" + BaseClass.BaseCom.Filter(dsSummaryItem.Tables[0].Rows[_k1]["Name"].ToString()) + "\" ");
							sbXML.Append("CostBase=\"" + BaseClass.BaseCom.Filter(dsSummaryItem.Tables[0].Rows[_k1]["CostBase"].ToString()) + "\" ");
							sbXML.Append("CostRate=\"" + BaseClass.BaseCom.Filter(dsSummaryItem.Tables[0].Rows[_k1]["CostRate"].ToString()) + "\" ");
							sbXML.Append("Total=\"" + BaseClass.BaseCom.Filter(dsSummaryItem.Tables[0].Rows[_k1]["Total"].ToString()) + "\" ");
							sbXML.Append("CostKind=\"" + BaseClass.BaseCom.Filter(dsSummaryItem.Tables[0].Rows[_k1]["CostKind"].ToString()) + "\" ");
							sbXML.Append("/>");
						}

						sbXML.Append("</SummaryTable>");


						//规费、税金

						sSQL="select * from LawfeeAndTaxItem where gc='" + gc +  "' order by id";
						DataSet dsLawfeeAndTaxItem=new DataSet(); 
						// The fee and tax rows for this job are read in id order, which the
						// nesting logic below relies on.
						BaseClass.BaseCom.GetDataSet(sSQL,out dsLawfeeAndTaxItem,mdb);

						// Fee and tax items nest by the length of CostKind. Length 1 is the top
						// level. Length 3 is a child whose first character matches its parent, and
						// length 5 is a grandchild whose first three characters match. The rows
						// must arrive in id order as a depth-first listing for the opening and
						// closing tags written below to balance.
						sbXML.Append("<LawfeeAndTaxTable>");

						//循环规费、税金			
						for(int _k2=0;_k2<dsLawfeeAndTaxItem.Tables[0].Rows.Count;_k2++)
						{			
							// kind, next and previous are compared only by length and prefix. The
							// marker "no" stands for a missing neighbour, and because it has
							// length 2, the tests below that exclude length 2 treat a first or
							// last row as having no neighbour.
							string kind=BaseClass.BaseCom.Filter(dsLawfeeAndTaxItem.Tables[0].Rows[_k2]["CostKind"].ToString());
							string next="";
							string previous="";
			
							// next comes from the following row, except on the last row, where it
							// is the "no" marker.
							if (_k2<(dsLawfeeAndTaxItem.Tables[0].Rows.Count-1))
							{
								next=BaseClass.BaseCom.Filter(dsLawfeeAndTaxItem.Tables[0].Rows[_k2+1]["CostKind"].ToString());
							}
							else
							{
								next="no";
							}

							// previous comes from the row before, except on the first row, where
							// it is the "no" marker.
							if (_k2>0)
							{
								previous=BaseClass.BaseCom.Filter(dsLawfeeAndTaxItem.Tables[0].Rows[_k2-1]["CostKind"].ToString());
							}
							else
							{
								previous="no";
							}

							// Top-level row. Take kinds 1, 101, 10101, 2 in that order. Row 1
							// stays open because next is 101, and row 101 stays open because next
							// is 10101. Row 10101 self-closes. Row 2 sees a previous kind of
							// length 5, so it first writes two closing tags, ending 101 and then
							// 1, before opening itself.
							if (kind.Length==1)
							{
								// A previous kind of length 3 means a self-closed child whose
								// top-level parent is still open, so one close is needed. Length 5
								// means a level-3 parent and a top-level parent are both still
								// open, so two closes are needed. A previous length-1 row had no
								// children and already self-closed, so nothing is closed.
								if ((previous.Length!=2)&&(previous.Length>1))
								{
									sbXML.Append("</LawfeeAndTaxItem>");
									if (previous.Length==5)
									{
										sbXML.Append("</LawfeeAndTaxItem>");
									}
								}
							
								sbXML.Append("<LawfeeAndTaxItem ");
								sbXML.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(dsLawfeeAndTaxItem.Tables[0].Rows[_k2]["OrdCode"].ToString()) + "\" ");
								sbXML.Append("Name=\"" + BaseClass.BaseCom.Filter(dsLawfeeAndTaxItem.Tables[0].Rows[_k2]["Name"].ToString()) + "\" ");
								sbXML.Append("CostBase=\"" + BaseClass.BaseCom.Filter(dsLawfeeAndTaxItem.Tables[0].Rows[_k2]["CostBase"].ToString()) + "\" ");
								sbXML.Append("CostRate=\"" + BaseClass.BaseCom.Filter(dsLawfeeAndTaxItem.Tables[0].Rows[_k2]["CostRate"].ToString()) + "\" ");
								sbXML.Append("Total=\"" + BaseClass.BaseCom.Filter(dsLawfeeAndTaxItem.Tables[0].Rows[_k2]["Total"].ToString()) + "\" ");
								sbXML.Append("CostKind=\"" + BaseClass.BaseCom.Filter(dsLawfeeAndTaxItem.Tables[0].Rows[_k2]["CostKind"].ToString()) + "\" ");
								// A top-level item stays open only when the next row is a length-3
								// kind starting with this kind's character. For example, kind 1
								// followed by 101 writes '>', while kind 1 followed by kind 2
								// writes '/>'.
								if ((next.Length==3)&&(next.Substring(0,1)==kind))
								{
									sbXML.Append(">");
								}
								else
								{
									sbXML.Append("/>");
								}
							}
							else if (kind.Length==3)
							{
								// A length-3 row closes one element only when the previous row had
								// length 5, which leaves the preceding level-3 parent still open.
								// A previous length-3 sibling already self-closed, and a previous
								// length-1 row is this row's own open parent.
								if ((previous.Length!=2)&&(previous.Length>3))
								{
									sbXML.Append("</LawfeeAndTaxItem>");
								}
							
								sbXML.Append("<LawfeeAndTaxItem ");
								sbXML.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(dsLawfeeAndTaxItem.Tables[0].Rows[_k2]["OrdCode"].ToString()) + "\" ");
								sbXML.Append("Name=\"" + BaseClass.BaseCom.Filter(dsLawfeeAndTaxItem.Tables[0].Rows[_k2]["Name"].ToString()) + "\" ");
								sbXML.Append("CostBase=\"" + BaseClass.BaseCom.Filter(dsLawfeeAndTaxItem.Tables[0].Rows[_k2]["CostBase"].ToString()) + "\" ");
								sbXML.Append("CostRate=\"" + BaseClass.BaseCom.Filter(dsLawfeeAndTaxItem.Tables[0].Rows[_k2]["CostRate"].ToString()) + "\" ");
								sbXML.Append("Total=\"" + BaseClass.BaseCom.Filter(dsLawfeeAndTaxItem.Tables[0].Rows[_k2]["Total"].ToString()) + "\" ");
								sbXML.Append("CostKind=\"" + BaseClass.BaseCom.Filter(dsLawfeeAndTaxItem.Tables[0].Rows[_k2]["CostKind"].ToString()) + "\" ");						
								// Stays open only when the next row is a length-5 kind starting
								// with these three characters. For example, 101 followed by 10101
								// writes '>', while 101 followed by 102 writes '/>'.
								if ((next.Length==5)&&(next.Substring(0,3)==kind))
								{
									sbXML.Append(">");
								}
								else
								{
									sbXML.Append("/>");
								}
							}
							else if (kind.Length==5)
							{
								// Length-5 rows are always leaves and always self-close. Their
								// open parents are closed later, by a following shallower row or
								// by the last-row step below. Kinds of any other length fall
								// through every branch and write nothing.
								sbXML.Append("<LawfeeAndTaxItem ");
								sbXML.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(dsLawfeeAndTaxItem.Tables[0].Rows[_k2]["OrdCode"].ToString()) + "\" ");
								sbXML.Append("Name=\"" + BaseClass.BaseCom.Filter(dsLawfeeAndTaxItem.Tables[0].Rows[_k2]["Name"].ToString()) + "\" ");
								sbXML.Append("CostBase=\"" + BaseClass.BaseCom.Filter(dsLawfeeAndTaxItem.Tables[0].Rows[_k2]["CostBase"].ToString()) + "\" ");
								sbXML.Append("CostRate=\"" + BaseClass.BaseCom.Filter(dsLawfeeAndTaxItem.Tables[0].Rows[_k2]["CostRate"].ToString()) + "\" ");
								sbXML.Append("Total=\"" + BaseClass.BaseCom.Filter(dsLawfeeAndTaxItem.Tables[0].Rows[_k2]["Total"].ToString()) + "\" ");
								sbXML.Append("CostKind=\"" + BaseClass.BaseCom.Filter(dsLawfeeAndTaxItem.Tables[0].Rows[_k2]["CostKind"].ToString()) + "\" ");	
								sbXML.Append("/>");
							}

							//最后一行：关闭仍未关闭的上级
							if ((_k2==(dsLawfeeAndTaxItem.Tables[0].Rows.Count-1))&&((kind.Length==3)||(kind.Length==5)))
							{
								// On the final row no later row triggers the pending closes. A
								// length-3 row therefore closes its top-level parent here, and a
								// length-5 row closes both its level-3 and top-level parents. For
								// example, kinds 1, 101 end with one close here, and kinds 1, 101,
								// 10101 end with two.
								sbXML.Append("</LawfeeAndTaxItem>");
								if (kind.Length==5)
								{
									sbXML.Append("</LawfeeAndTaxItem>");
								}
							}
						}

						// Closes the fee and tax wrapper, which is written even when the job has
						// no such rows.
						sbXML.Append("</LawfeeAndTaxTable>");


						//分部工程

						sSQL="select * from BQTitle where gc='" + gc +  "' order by id";
						DataSet dsBQTitle=new DataSet(); 
						// BQTitle rows are fetched now but written only after the untitled bill
						// items, so untitled BQItem elements come first inside BQTable.
						BaseClass.BaseCom.GetDataSet(sSQL,out dsBQTitle,mdb);

						sbXML.Append("<BQTable>");


						//提取子节点=0的分部分项工程
						
						sSQL="select * from BQItem where gc='" + gc +  "' and btid='0'  order by id";
						DataSet dsBQItem=new DataSet(); 
						// btid '0' selects the bill items that belong to no title; they are
						// written directly under BQTable.
						BaseClass.BaseCom.GetDataSet(sSQL,out dsBQItem,mdb);
			
						for(int i111=0;i111<dsBQItem.Tables[0].Rows.Count;i111++)
						{
							// qdbm is this item's Code with single quotes doubled. Together with
							// gc, it matches the item to its NormItem and ResUsageItem rows. The
							// variable is shared with the titled-item and MeasureItem2 loops and
							// is reassigned at the start of each item.
							qdbm=dsBQItem.Tables[0].Rows[i111]["Code"].ToString().Replace("'","''");

							sbXML.Append("<BQItem ");
							sbXML.Append("Code=\"" + BaseClass.BaseCom.Filter(dsBQItem.Tables[0].Rows[i111]["Code"].ToString()) + "\" ");
							sbXML.Append("Name=\"" + BaseClass.BaseCom.Filter(dsBQItem.Tables[0].Rows[i111]["Name"].ToString()) + "\" ");
							sbXML.Append("AttrAndWork=\"" + BaseClass.BaseCom.Filter(dsBQItem.Tables[0].Rows[i111]["AttrAndWork"].ToString()) + "\" ");
							sbXML.Append("Unit=\"" + BaseClass.BaseCom.Filter(dsBQItem.Tables[0].Rows[i111]["Unit"].ToString()) + "\" ");
							sbXML.Append("Quantity=\"" + BaseClass.BaseCom.Filter(dsBQItem.Tables[0].Rows[i111]["Quantity"].ToString()) + "\" ");
							sbXML.Append("Rate=\"" + BaseClass.BaseCom.Filter(dsBQItem.Tables[0].Rows[i111]["Rate"].ToString()) + "\" ");
							sbXML.Append("LaborRate=\"" + BaseClass.BaseCom.Filter(dsBQItem.Tables[0].Rows[i111]["LaborRate"].ToString()) + "\" ");
							sbXML.Append("MaterialRate=\"" + BaseClass.BaseCom.Filter(dsBQItem.Tables[0].Rows[i111]["MaterialRate"].ToString()) + "\" ");
							sbXML.Append("MachineRate=\"" + BaseClass.BaseCom.Filter(dsBQItem.Tables[0].Rows[i111]["MachineRate"].ToString()) + "\" ");
							sbXML.Append("OverheadRate=\"" + BaseClass.BaseCom.Filter(dsBQItem.Tables[0].Rows[i111]["OverheadRate"].ToString()) + "\" ");
							sbXML.Append("ProfitRate=\"" + BaseClass.BaseCom.Filter(dsBQItem.Tables[0].Rows[i111]["ProfitRate"].ToString()) + "\" ");
							sbXML.Append("RiskRate=\"" + BaseClass.BaseCom.Filter(dsBQItem.Tables[0].Rows[i111]["RiskRate"].ToString()) + "\" ");
							sbXML.Append("Addup=\"" + BaseClass.BaseCom.Filter(dsBQItem.Tables[0].Rows[i111]["Addup"].ToString())+ "\" ");

							// An empty MainBQItem, which includes a database null because DBNull's
							// ToString gives an empty string, is written as false. Other text goes
							// through bool.Parse, which accepts True or False in any letter case
							// and throws on anything else. The outer catch then turns that into a
							// result of 0 with no file written.
							if (dsBQItem.Tables[0].Rows[i111]["MainBQItem"].ToString()!="")
							{
								if (bool.Parse(dsBQItem.Tables[0].Rows[i111]["MainBQItem"].ToString()))
								{
									sbXML.Append("MainBQItem=\"true\" ");
								}
								else
								{
									sbXML.Append("MainBQItem=\"false\" ");
								}
							}
							else
							{
								sbXML.Append("MainBQItem=\"false\" ");
							}

							// BQItem is left open for its optional NormTable and ResUsageTable
							// children and is closed after them.
							sbXML.Append(">");


							//定额子目
							sSQL="select * from NormItem where gc='" + gc +  "' and qdbm='" + qdbm + "'  order by id";
							DataSet dsNormItem=new DataSet(); 
							BaseClass.BaseCom.GetDataSet(sSQL,out dsNormItem,mdb);
							// NormTable is written only when the item has norm rows, unlike the
							// section tables, which appear even when empty.
							if(dsNormItem.Tables[0].Rows.Count>0)
							{

								sbXML.Append("<NormTable>");

								// Each norm row becomes one self-closed NormItem carrying a Total
								// and a Remark, which the bill item itself does not have.
								for(int i22=0;i22<dsNormItem.Tables[0].Rows.Count;i22++)
								{
									sbXML.Append("<NormItem ");
									sbXML.Append("Code=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i22]["Code"].ToString()) + "\" ");
									sbXML.Append("Name=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i22]["Name"].ToString()) + "\" ");
									sbXML.Append("Unit=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i22]["Unit"].ToString()) + "\" ");
									sbXML.Append("Quantity=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i22]["Quantity"].ToString()) + "\" ");
									sbXML.Append("Rate=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i22]["Rate"].ToString()) + "\" ");
									sbXML.Append("Total=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i22]["Total"].ToString()) + "\" ");
									sbXML.Append("LaborRate=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i22]["LaborRate"].ToString()) + "\" ");
									sbXML.Append("MaterialRate=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i22]["MaterialRate"].ToString()) + "\" ");
									sbXML.Append("MachineRate=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i22]["MachineRate"].ToString()) + "\" ");
									sbXML.Append("OverheadRate=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i22]["OverheadRate"].ToString()) + "\" ");
									sbXML.Append("ProfitRate=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i22]["ProfitRate"].ToString()) + "\" ");
									sbXML.Append("RiskRate=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i22]["RiskRate"].ToString()) + "\" ");
									sbXML.Append("Remark=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i22]["Remark"].ToString())+ "\" ");	
									sbXML.Append("/>");
								}

								sbXML.Append("</NormTable>");
							}

							//定额耗消量			
							sSQL="select * from ResUsageItem where gc='" + gc +  "' and qdbm='" + qdbm + "'  order by id";
							DataSet dsResUsageItem=new DataSet(); 
							BaseClass.BaseCom.GetDataSet(sSQL,out dsResUsageItem,mdb);
							// ResUsageTable likewise appears only when usage rows exist. Its
							// source columns iResourceID and iUsage are written under the
							// attribute names ResourceID and Usage.
							if(dsResUsageItem.Tables[0].Rows.Count>0)
							{
								sbXML.Append("<ResUsageTable>");
								for(int i77=0;i77<dsResUsageItem.Tables[0].Rows.Count;i77++)
								{
									sbXML.Append("<ResUsageItem ");
									sbXML.Append("ResourceID=\"" + BaseClass.BaseCom.Filter(dsResUsageItem.Tables[0].Rows[i77]["iResourceID"].ToString()) + "\" ");
									sbXML.Append("Usage=\"" + BaseClass.BaseCom.Filter(dsResUsageItem.Tables[0].Rows[i77]["iUsage"].ToString()) + "\" ");
									sbXML.Append("/>");
								}
								sbXML.Append("</ResUsageTable>");
							}


							// Closes the BQItem opened above whether or not it gained any
							// children.
							sbXML.Append("</BQItem>");
						}
						//提取子节点=0的分部分项工程


						//分部明细
						
						for(int _k3=0;_k3<dsBQTitle.Tables[0].Rows.Count;_k3++)
						{
							// Each title's btid selects its own bill items; single quotes are
							// doubled for the same literal embedding used with gc.
							string btid=dsBQTitle.Tables[0].Rows[_k3]["btid"].ToString().Replace("'","''");

							// Title elements follow all untitled items and each wraps the items
							// whose btid matches its own.
							sbXML.Append("<BQTitle ");
							sbXML.Append("Code=\"" + BaseClass.BaseCom.Filter(dsBQTitle.Tables[0].Rows[_k3]["Code"].ToString()) + "\" ");
							sbXML.Append("Name=\"" + BaseClass.BaseCom.Filter(dsBQTitle.Tables[0].Rows[_k3]["Name"].ToString()) + "\" ");
							sbXML.Append("Remark=\"" + BaseClass.BaseCom.Filter(dsBQTitle.Tables[0].Rows[_k3]["Remark"].ToString()) + "\" ");						
							sbXML.Append(">");

							sSQL="select * from BQItem where gc='" + gc +  "' and btid='" + btid + "'  order by id";
							// The earlier DataSet is emptied before the query; the out argument
							// then supplies the DataSet read by the loop below.
							dsBQItem.Clear();

							BaseClass.BaseCom.GetDataSet(sSQL,out dsBQItem,mdb);

							// This loop repeats the untitled BQItem markup attribute for
							// attribute. An attribute added to one loop has to be added to the
							// other, or the two kinds of bill item will differ.
							for(int i11=0;i11<dsBQItem.Tables[0].Rows.Count;i11++)
							{
								qdbm=dsBQItem.Tables[0].Rows[i11]["Code"].ToString().Replace("'","''");

								sbXML.Append("<BQItem ");
								sbXML.Append("Code=\"" + BaseClass.BaseCom.Filter(dsBQItem.Tables[0].Rows[i11]["Code"].ToString()) + "\" ");
								sbXML.Append("Name=\"" + BaseClass.BaseCom.Filter(dsBQItem.Tables[0].Rows[i11]["Name"].ToString()) + "\" ");
								sbXML.Append("AttrAndWork=\"" + BaseClass.BaseCom.Filter(dsBQItem.Tables[0].Rows[i11]["AttrAndWork"].ToString()) + "\" ");
								sbXML.Append("Unit=\"" + BaseClass.BaseCom.Filter(dsBQItem.Tables[0].Rows[i11]["Unit"].ToString()) + "\" ");
								sbXML.Append("Quantity=\"" + BaseClass.BaseCom.Filter(dsBQItem.Tables[0].Rows[i11]["Quantity"].ToString()) + "\" ");
								sbXML.Append("Rate=\"" + BaseClass.BaseCom.Filter(dsBQItem.Tables[0].Rows[i11]["Rate"].ToString()) + "\" ");
								sbXML.Append("LaborRate=\"" + BaseClass.BaseCom.Filter(dsBQItem.Tables[0].Rows[i11]["LaborRate"].ToString()) + "\" ");
								sbXML.Append("MaterialRate=\"" + BaseClass.BaseCom.Filter(dsBQItem.Tables[0].Rows[i11]["MaterialRate"].ToString()) + "\" ");
								sbXML.Append("MachineRate=\"" + BaseClass.BaseCom.Filter(dsBQItem.Tables[0].Rows[i11]["MachineRate"].ToString()) + "\" ");
								sbXML.Append("OverheadRate=\"" + BaseClass.BaseCom.Filter(dsBQItem.Tables[0].Rows[i11]["OverheadRate"].ToString()) + "\" ");
								sbXML.Append("ProfitRate=\"" + BaseClass.BaseCom.Filter(dsBQItem.Tables[0].Rows[i11]["ProfitRate"].ToString()) + "\" ");
								sbXML.Append("RiskRate=\"" + BaseClass.BaseCom.Filter(dsBQItem.Tables[0].Rows[i11]["RiskRate"].ToString()) + "\" ");
								sbXML.Append("Addup=\"" + BaseClass.BaseCom.Filter(dsBQItem.Tables[0].Rows[i11]["Addup"].ToString()) + "\" ");
								if (dsBQItem.Tables[0].Rows[i11]["MainBQItem"].ToString()!="")
								{
									if (bool.Parse(dsBQItem.Tables[0].Rows[i11]["MainBQItem"].ToString()))
									{
										sbXML.Append("MainBQItem=\"true\" ");
									}
									else
									{
										sbXML.Append("MainBQItem=\"false\" ");
									}
								}
								else
								{
									sbXML.Append("MainBQItem=\"false\" ");
								}
								sbXML.Append(">");

								//定额子目
								sSQL="select * from NormItem where gc='" + gc +  "' and qdbm='" + qdbm + "'  order by id";
								DataSet dsNormItem=new DataSet(); 
								// Same norm lookup as for untitled items, keyed by gc and the qdbm
								// just taken from this item's Code.
								BaseClass.BaseCom.GetDataSet(sSQL,out dsNormItem,mdb);
								if(dsNormItem.Tables[0].Rows.Count>0)
								{

									sbXML.Append("<NormTable>");

									for(int i44=0;i44<dsNormItem.Tables[0].Rows.Count;i44++)
									{
										sbXML.Append("<NormItem ");
										sbXML.Append("Code=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i44]["Code"].ToString()) + "\" ");
										sbXML.Append("Name=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i44]["Name"].ToString()) + "\" ");
										sbXML.Append("Unit=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i44]["Unit"].ToString()) + "\" ");
										sbXML.Append("Quantity=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i44]["Quantity"].ToString()) + "\" ");
										sbXML.Append("Rate=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i44]["Rate"].ToString()) + "\" ");
										sbXML.Append("Total=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i44]["Total"].ToString()) + "\" ");
										sbXML.Append("LaborRate=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i44]["LaborRate"].ToString()) + "\" ");
										sbXML.Append("MaterialRate=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i44]["MaterialRate"].ToString()) + "\" ");
										sbXML.Append("MachineRate=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i44]["MachineRate"].ToString()) + "\" ");
										sbXML.Append("OverheadRate=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i44]["OverheadRate"].ToString()) + "\" ");
										sbXML.Append("ProfitRate=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i44]["ProfitRate"].ToString()) + "\" ");
										sbXML.Append("RiskRate=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i44]["RiskRate"].ToString()) + "\" ");
										sbXML.Append("Remark=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i44]["Remark"].ToString()) + "\" ");	
										sbXML.Append("/>");
									}

									sbXML.Append("</NormTable>");
								}
								
								//定额耗消量			
								sSQL="select * from ResUsageItem where gc='" + gc +  "' and qdbm='" + qdbm + "'  order by id";
								// Same usage lookup as for untitled items; the table is again
								// written only when at least one row matches.
								DataSet dsResUsageItem=new DataSet(); 
								BaseClass.BaseCom.GetDataSet(sSQL,out dsResUsageItem,mdb);
								if(dsResUsageItem.Tables[0].Rows.Count>0)
								{
									sbXML.Append("<ResUsageTable>");
									for(int i25=0;i25<dsResUsageItem.Tables[0].Rows.Count;i25++)
									{
										sbXML.Append("<ResUsageItem ");
										sbXML.Append("ResourceID=\"" + BaseClass.BaseCom.Filter(dsResUsageItem.Tables[0].Rows[i25]["iResourceID"].ToString()) + "\" ");
										sbXML.Append("Usage=\"" + BaseClass.BaseCom.Filter(dsResUsageItem.Tables[0].Rows[i25]["iUsage"].ToString()) + "\" ");
										sbXML.Append("/>");
									}
									sbXML.Append("</ResUsageTable>");
								}
								sbXML.Append("</BQItem>");
							}

							// Closes the title after all of its items, including when it matched
							// none.
							sbXML.Append("</BQTitle>");
						}
						sbXML.Append("</BQTable>");






						//措施项目

						sSQL="select * from MeasureTitle where gc='" + gc +  "' order by id";
						DataSet dsMeasureTitle=new DataSet(); 
						// The measure section follows the same two-stage pattern as the bills:
						// untitled items with btid '0' first, then one MeasureTitle per title row
						// wrapping its own items.
						BaseClass.BaseCom.GetDataSet(sSQL,out dsMeasureTitle,mdb);

						sbXML.Append("<MeasureTable>");


						//提取子节点=0的措施项目

						//一行子目

						sSQL="select * from MeasureItem1 where gc='" + gc +  "' and btid='0'  order by id";
						DataSet dsMeasureItem1=new DataSet(); 
						// MeasureItem1 rows carry a base, a rate and a total. Each is always
						// self-closed with no children.
						BaseClass.BaseCom.GetDataSet(sSQL,out dsMeasureItem1,mdb);
			
						for(int i212=0;i212<dsMeasureItem1.Tables[0].Rows.Count;i212++)
						{
							sbXML.Append("<MeasureItem1 ");
							sbXML.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(dsMeasureItem1.Tables[0].Rows[i212]["OrdCode"].ToString()) + "\" ");
							sbXML.Append("Name=\"" + BaseClass.BaseCom.Filter(dsMeasureItem1.Tables[0].Rows[i212]["Name"].ToString()) + "\" ");
							sbXML.Append("CostBase=\"" + BaseClass.BaseCom.Filter(dsMeasureItem1.Tables[0].Rows[i212]["CostBase"].ToString()) + "\" ");
							sbXML.Append("CostRate=\"" + BaseClass.BaseCom.Filter(dsMeasureItem1.Tables[0].Rows[i212]["CostRate"].ToString()) + "\" ");
							sbXML.Append("Total=\"" + BaseClass.BaseCom.Filter(dsMeasureItem1.Tables[0].Rows[i212]["Total"].ToString()) + "\" ");
							sbXML.Append("CostKind=\"" + BaseClass.BaseCom.Filter(dsMeasureItem1.Tables[0].Rows[i212]["CostKind"].ToString()) + "\" ");
							sbXML.Append("/>");

						}

						//两行子目

						sSQL="select * from MeasureItem2 where gc='" + gc +  "' and btid='0'  order by id";
						DataSet dsMeasureItem2=new DataSet(); 
						// MeasureItem2 rows carry a unit, a quantity and rate breakdowns, and may
						// own norm and usage rows. Under each parent all MeasureItem1 elements
						// come before all MeasureItem2 elements, whatever their relative ids.
						BaseClass.BaseCom.GetDataSet(sSQL,out dsMeasureItem2,mdb);
			
						for(int i213=0;i213<dsMeasureItem2.Tables[0].Rows.Count;i213++)
						{
							// qdbm is taken from OrdCode here rather than Code. NormItem and
							// ResUsageItem are then matched on the same qdbm column for measures
							// as for bill items.
							qdbm=dsMeasureItem2.Tables[0].Rows[i213]["OrdCode"].ToString().Replace("'","''");

							sbXML.Append("<MeasureItem2 ");
							sbXML.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(dsMeasureItem2.Tables[0].Rows[i213]["OrdCode"].ToString()) + "\" ");
							sbXML.Append("Name=\"" + BaseClass.BaseCom.Filter(dsMeasureItem2.Tables[0].Rows[i213]["Name"].ToString()) + "\" ");
							sbXML.Append("Unit=\"" + BaseClass.BaseCom.Filter(dsMeasureItem2.Tables[0].Rows[i213]["Unit"].ToString()) + "\" ");
							sbXML.Append("Quantity=\"" + BaseClass.BaseCom.Filter(dsMeasureItem2.Tables[0].Rows[i213]["Quantity"].ToString()) + "\" ");
							sbXML.Append("Rate=\"" + BaseClass.BaseCom.Filter(dsMeasureItem2.Tables[0].Rows[i213]["Rate"].ToString()) + "\" ");
							sbXML.Append("Total=\"" + BaseClass.BaseCom.Filter(dsMeasureItem2.Tables[0].Rows[i213]["Total"].ToString()) + "\" ");
							sbXML.Append("LaborRate=\"" + BaseClass.BaseCom.Filter(dsMeasureItem2.Tables[0].Rows[i213]["LaborRate"].ToString()) + "\" ");
							sbXML.Append("MaterialRate=\"" + BaseClass.BaseCom.Filter(dsMeasureItem2.Tables[0].Rows[i213]["MaterialRate"].ToString()) + "\" ");
							sbXML.Append("MachineRate=\"" + BaseClass.BaseCom.Filter(dsMeasureItem2.Tables[0].Rows[i213]["MachineRate"].ToString()) + "\" ");
							sbXML.Append("OverheadRate=\"" + BaseClass.BaseCom.Filter(dsMeasureItem2.Tables[0].Rows[i213]["OverheadRate"].ToString()) + "\" ");
							sbXML.Append("ProfitRate=\"" + BaseClass.BaseCom.Filter(dsMeasureItem2.Tables[0].Rows[i213]["ProfitRate"].ToString()) + "\" ");
							sbXML.Append("RiskRate=\"" + BaseClass.BaseCom.Filter(dsMeasureItem2.Tables[0].Rows[i213]["RiskRate"].ToString()) + "\" ");
							// Left open for the optional NormTable and ResUsageTable, and closed
							// after them.
							sbXML.Append(">");

							//定额子目
							sSQL="select * from NormItem where gc='" + gc +  "' and qdbm='" + qdbm + "'  order by id";
							DataSet dsNormItem=new DataSet(); 
							BaseClass.BaseCom.GetDataSet(sSQL,out dsNormItem,mdb);
							if(dsNormItem.Tables[0].Rows.Count>0)
							{

								sbXML.Append("<NormTable>");

								for(int i66=0;i66<dsNormItem.Tables[0].Rows.Count;i66++)
								{
									sbXML.Append("<NormItem ");
									sbXML.Append("Code=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i66]["Code"].ToString()) + "\" ");
									sbXML.Append("Name=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i66]["Name"].ToString()) + "\" ");
									sbXML.Append("Unit=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i66]["Unit"].ToString()) + "\" ");
									sbXML.Append("Quantity=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i66]["Quantity"].ToString()) + "\" ");
									sbXML.Append("Rate=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i66]["Rate"].ToString()) + "\" ");
									sbXML.Append("Total=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i66]["Total"].ToString()) + "\" ");
									sbXML.Append("LaborRate=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i66]["LaborRate"].ToString()) + "\" ");
									sbXML.Append("MaterialRate=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i66]["MaterialRate"].ToString()) + "\" ");
									sbXML.Append("MachineRate=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i66]["MachineRate"].ToString()) + "\" ");
									sbXML.Append("OverheadRate=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i66]["OverheadRate"].ToString()) + "\" ");
									sbXML.Append("ProfitRate=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i66]["ProfitRate"].ToString()) + "\" ");
									sbXML.Append("RiskRate=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i66]["RiskRate"].ToString()) + "\" ");
									sbXML.Append("Remark=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i66]["Remark"].ToString()) + "\" ");	
									sbXML.Append("/>");
								}

								sbXML.Append("</NormTable>");
							}
							
							//定额耗消量			
							sSQL="select * from ResUsageItem where gc='" + gc +  "' and qdbm='" + qdbm + "'  order by id";
							DataSet dsResUsageItem=new DataSet(); 
							BaseClass.BaseCom.GetDataSet(sSQL,out dsResUsageItem,mdb);
							if(dsResUsageItem.Tables[0].Rows.Count>0)
							{
								sbXML.Append("<ResUsageTable>");
								for(int i27=0;i27<dsResUsageItem.Tables[0].Rows.Count;i27++)
								{
									sbXML.Append("<ResUsageItem ");
									sbXML.Append("ResourceID=\"" + BaseClass.BaseCom.Filter(dsResUsageItem.Tables[0].Rows[i27]["iResourceID"].ToString()) + "\" ");
									sbXML.Append("Usage=\"" + BaseClass.BaseCom.Filter(dsResUsageItem.Tables[0].Rows[i27]["iUsage"].ToString()) + "\" ");
									sbXML.Append("/>");
								}
								sbXML.Append("</ResUsageTable>");
							}

							sbXML.Append("</MeasureItem2>");
						}


						//措施项目明细
						
						for(int _k4=0;_k4<dsMeasureTitle.Tables[0].Rows.Count;_k4++)
						{
							// The title's btid selects its measure items of both kinds.
							string btid=dsMeasureTitle.Tables[0].Rows[_k4]["btid"].ToString().Replace("'","''");

							sbXML.Append("<MeasureTitle ");
							sbXML.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(dsMeasureTitle.Tables[0].Rows[_k4]["OrdCode"].ToString()) + "\" ");
							sbXML.Append("Name=\"" + BaseClass.BaseCom.Filter(dsMeasureTitle.Tables[0].Rows[_k4]["Name"].ToString()) + "\" ");
							sbXML.Append("Remark=\"" + BaseClass.BaseCom.Filter(dsMeasureTitle.Tables[0].Rows[_k4]["Remark"].ToString()) + "\" ");						
							sbXML.Append(">");


							//一行子目

							sSQL="select * from MeasureItem1 where gc='" + gc +  "' and btid='" + btid + "'  order by id";
							// Under a title, every MeasureItem1 row is written before any
							// MeasureItem2 row, matching the untitled order above.
							dsMeasureItem1.Clear();

							BaseClass.BaseCom.GetDataSet(sSQL,out dsMeasureItem1,mdb);

							for(int i21=0;i21<dsMeasureItem1.Tables[0].Rows.Count;i21++)
							{
								sbXML.Append("<MeasureItem1 ");
								sbXML.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(dsMeasureItem1.Tables[0].Rows[i21]["OrdCode"].ToString()) + "\" ");
								sbXML.Append("Name=\"" + BaseClass.BaseCom.Filter(dsMeasureItem1.Tables[0].Rows[i21]["Name"].ToString()) + "\" ");
								sbXML.Append("CostBase=\"" + BaseClass.BaseCom.Filter(dsMeasureItem1.Tables[0].Rows[i21]["CostBase"].ToString()) + "\" ");
								sbXML.Append("CostRate=\"" + BaseClass.BaseCom.Filter(dsMeasureItem1.Tables[0].Rows[i21]["CostRate"].ToString()) + "\" ");
								sbXML.Append("Total=\"" + BaseClass.BaseCom.Filter(dsMeasureItem1.Tables[0].Rows[i21]["Total"].ToString()) + "\" ");
								sbXML.Append("CostKind=\"" + BaseClass.BaseCom.Filter(dsMeasureItem1.Tables[0].Rows[i21]["CostKind"].ToString()) + "\" ");
								sbXML.Append("/>");

							}

							
							//两行子目

							sSQL="select * from MeasureItem2 where gc='" + gc +  "' and btid='" + btid + "'  order by id";
							dsMeasureItem2.Clear();

							BaseClass.BaseCom.GetDataSet(sSQL,out dsMeasureItem2,mdb);

							// Repeats the untitled MeasureItem2 markup and child lookups for the
							// items under this title.
							for(int i22=0;i22<dsMeasureItem2.Tables[0].Rows.Count;i22++)
							{
								qdbm=dsMeasureItem2.Tables[0].Rows[i22]["OrdCode"].ToString().Replace("'","''");

								sbXML.Append("<MeasureItem2 ");
								sbXML.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(dsMeasureItem2.Tables[0].Rows[i22]["OrdCode"].ToString()) + "\" ");
								sbXML.Append("Name=\"" + BaseClass.BaseCom.Filter(dsMeasureItem2.Tables[0].Rows[i22]["Name"].ToString()) + "\" ");
								sbXML.Append("Unit=\"" + BaseClass.BaseCom.Filter(dsMeasureItem2.Tables[0].Rows[i22]["Unit"].ToString()) + "\" ");
								sbXML.Append("Quantity=\"" + BaseClass.BaseCom.Filter(dsMeasureItem2.Tables[0].Rows[i22]["Quantity"].ToString()) + "\" ");
								sbXML.Append("Rate=\"" + BaseClass.BaseCom.Filter(dsMeasureItem2.Tables[0].Rows[i22]["Rate"].ToString()) + "\" ");
								sbXML.Append("Total=\"" + BaseClass.BaseCom.Filter(dsMeasureItem2.Tables[0].Rows[i22]["Total"].ToString()) + "\" ");
								sbXML.Append("LaborRate=\"" + BaseClass.BaseCom.Filter(dsMeasureItem2.Tables[0].Rows[i22]["LaborRate"].ToString()) + "\" ");
								sbXML.Append("MaterialRate=\"" + BaseClass.BaseCom.Filter(dsMeasureItem2.Tables[0].Rows[i22]["MaterialRate"].ToString()) + "\" ");
								sbXML.Append("MachineRate=\"" + BaseClass.BaseCom.Filter(dsMeasureItem2.Tables[0].Rows[i22]["MachineRate"].ToString()) + "\" ");
								sbXML.Append("OverheadRate=\"" + BaseClass.BaseCom.Filter(dsMeasureItem2.Tables[0].Rows[i22]["OverheadRate"].ToString()) + "\" ");
								sbXML.Append("ProfitRate=\"" + BaseClass.BaseCom.Filter(dsMeasureItem2.Tables[0].Rows[i22]["ProfitRate"].ToString()) + "\" ");
								sbXML.Append("RiskRate=\"" + BaseClass.BaseCom.Filter(dsMeasureItem2.Tables[0].Rows[i22]["RiskRate"].ToString()) + "\" ");
								sbXML.Append(">");

								//定额子目
								sSQL="select * from NormItem where gc='" + gc +  "' and qdbm='" + qdbm + "'  order by id";
								DataSet dsNormItem=new DataSet(); 
								BaseClass.BaseCom.GetDataSet(sSQL,out dsNormItem,mdb);
								if(dsNormItem.Tables[0].Rows.Count>0)
								{

									sbXML.Append("<NormTable>");

									for(int i46=0;i46<dsNormItem.Tables[0].Rows.Count;i46++)
									{
										sbXML.Append("<NormItem ");
										sbXML.Append("Code=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i46]["Code"].ToString()) + "\" ");
										sbXML.Append("Name=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i46]["Name"].ToString()) + "\" ");
										sbXML.Append("Unit=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i46]["Unit"].ToString()) + "\" ");
										sbXML.Append("Quantity=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i46]["Quantity"].ToString()) + "\" ");
										sbXML.Append("Rate=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i46]["Rate"].ToString()) + "\" ");
										sbXML.Append("Total=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i46]["Total"].ToString()) + "\" ");
										sbXML.Append("LaborRate=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i46]["LaborRate"].ToString()) + "\" ");
										sbXML.Append("MaterialRate=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i46]["MaterialRate"].ToString()) + "\" ");
										sbXML.Append("MachineRate=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i46]["MachineRate"].ToString()) + "\" ");
										sbXML.Append("OverheadRate=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i46]["OverheadRate"].ToString()) + "\" ");
										sbXML.Append("ProfitRate=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i46]["ProfitRate"].ToString()) + "\" ");
										sbXML.Append("RiskRate=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i46]["RiskRate"].ToString()) + "\" ");
										sbXML.Append("Remark=\"" + BaseClass.BaseCom.Filter(dsNormItem.Tables[0].Rows[i46]["Remark"].ToString()) + "\" ");	
										sbXML.Append("/>");
									}

									sbXML.Append("</NormTable>");
								}
								
								//定额耗消量			
								sSQL="select * from ResUsageItem where gc='" + gc +  "' and qdbm='" + qdbm + "'  order by id";
								DataSet dsResUsageItem=new DataSet(); 
								BaseClass.BaseCom.GetDataSet(sSQL,out dsResUsageItem,mdb);
								if(dsResUsageItem.Tables[0].Rows.Count>0)
								{
									sbXML.Append("<ResUsageTable>");
									for(int i29=0;i29<dsResUsageItem.Tables[0].Rows.Count;i29++)
									{
										sbXML.Append("<ResUsageItem ");
										sbXML.Append("ResourceID=\"" + BaseClass.BaseCom.Filter(dsResUsageItem.Tables[0].Rows[i29]["iResourceID"].ToString()) + "\" ");
										sbXML.Append("Usage=\"" + BaseClass.BaseCom.Filter(dsResUsageItem.Tables[0].Rows[i29]["iUsage"].ToString()) + "\" ");
										sbXML.Append("/>");
									}
									sbXML.Append("</ResUsageTable>");
								}

								sbXML.Append("</MeasureItem2>");
							}

							// Closes the title after both item lists.
							sbXML.Append("</MeasureTitle>");
						}
						sbXML.Append("</MeasureTable>");

						






						//其他项目

						sSQL="select * from OtherTitle where gc='" + gc +  "' order by id";
						DataSet dsOtherTitle=new DataSet(); 
						// Other items use the same untitled-then-titled pattern. OtherItem has no
						// children, so every item self-closes.
						BaseClass.BaseCom.GetDataSet(sSQL,out dsOtherTitle,mdb);

						sbXML.Append("<OtherTable>");


						//提取子节点=0的其他项目

						sSQL="select * from OtherItem where gc='" + gc +  "' and btid='0'  order by id";
						DataSet dsOtherItem=new DataSet(); 
						// Untitled other items, selected by btid '0', sit directly under
						// OtherTable before any OtherTitle.
						BaseClass.BaseCom.GetDataSet(sSQL,out dsOtherItem,mdb);

						for(int i311=0;i311<dsOtherItem.Tables[0].Rows.Count;i311++)
						{
							sbXML.Append("<OtherItem ");
							sbXML.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(dsOtherItem.Tables[0].Rows[i311]["OrdCode"].ToString()) + "\" ");
							sbXML.Append("Name=\"" + BaseClass.BaseCom.Filter(dsOtherItem.Tables[0].Rows[i311]["Name"].ToString()) + "\" ");
							sbXML.Append("Total=\"" + BaseClass.BaseCom.Filter(dsOtherItem.Tables[0].Rows[i311]["Total"].ToString()) + "\" ");
							sbXML.Append("/>");
						}


						//其他项目明细
						
						for(int _k5=0;_k5<dsOtherTitle.Tables[0].Rows.Count;_k5++)
						{
							string btid=dsOtherTitle.Tables[0].Rows[_k5]["btid"].ToString().Replace("'","''");

							sbXML.Append("<OtherTitle ");
							sbXML.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(dsOtherTitle.Tables[0].Rows[_k5]["OrdCode"].ToString()) + "\" ");
							sbXML.Append("Name=\"" + BaseClass.BaseCom.Filter(dsOtherTitle.Tables[0].Rows[_k5]["Name"].ToString()) + "\" ");
							// OtherTitle carries CostKind but no Remark, unlike BQTitle and
							// MeasureTitle.
							sbXML.Append("CostKind=\"" + BaseClass.BaseCom.Filter(dsOtherTitle.Tables[0].Rows[_k5]["CostKind"].ToString()) + "\" ");			
							sbXML.Append(">");

							sSQL="select * from OtherItem where gc='" + gc +  "' and btid='" + btid + "'  order by id";
							dsOtherItem.Clear();

							BaseClass.BaseCom.GetDataSet(sSQL,out dsOtherItem,mdb);
							for(int i312=0;i312<dsOtherItem.Tables[0].Rows.Count;i312++)
							{
								sbXML.Append("<OtherItem ");
								sbXML.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(dsOtherItem.Tables[0].Rows[i312]["OrdCode"].ToString()) + "\" ");
								sbXML.Append("Name=\"" + BaseClass.BaseCom.Filter(dsOtherItem.Tables[0].Rows[i312]["Name"].ToString()) + "\" ");
								sbXML.Append("Total=\"" + BaseClass.BaseCom.Filter(dsOtherItem.Tables[0].Rows[i312]["Total"].ToString()) + "\" ");
								sbXML.Append("/>");
							}

							sbXML.Append("</OtherTitle>");
						}
						sbXML.Append("</OtherTable>");


						//计日工项目

						sSQL="select * from DayWorkTitle where gc='" + gc +  "' order by id";
						DataSet dsDayWorkTitle=new DataSet(); 
						// Day-work items use the same untitled-then-titled pattern; DayWorkTitle
						// has only OrdCode and Name.
						BaseClass.BaseCom.GetDataSet(sSQL,out dsDayWorkTitle,mdb);

						sbXML.Append("<DayWorkTable>");


						//提取子节点=0的计日工项目
			
						sSQL="select * from DayWorkItem where gc='" + gc +  "' and btid='0'  order by id";
						DataSet dsDayWorkItem=new DataSet(); 
						// Untitled day-work items, selected by btid '0', sit directly under
						// DayWorkTable.
						BaseClass.BaseCom.GetDataSet(sSQL,out dsDayWorkItem,mdb);

						for(int i411=0;i411<dsDayWorkItem.Tables[0].Rows.Count;i411++)
						{
							sbXML.Append("<DayWorkItem ");
							sbXML.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(dsDayWorkItem.Tables[0].Rows[i411]["OrdCode"].ToString()) + "\" ");
							sbXML.Append("Name=\"" + BaseClass.BaseCom.Filter(dsDayWorkItem.Tables[0].Rows[i411]["Name"].ToString()) + "\" ");
							sbXML.Append("Unit=\"" + BaseClass.BaseCom.Filter(dsDayWorkItem.Tables[0].Rows[i411]["Unit"].ToString()) + "\" ");
							sbXML.Append("Quantity=\"" + BaseClass.BaseCom.Filter(dsDayWorkItem.Tables[0].Rows[i411]["Quantity"].ToString()) + "\" ");
							sbXML.Append("Rate=\"" + BaseClass.BaseCom.Filter(dsDayWorkItem.Tables[0].Rows[i411]["Rate"].ToString()) + "\" ");
							sbXML.Append("Addup=\"" + BaseClass.BaseCom.Filter(dsDayWorkItem.Tables[0].Rows[i411]["Addup"].ToString()) + "\" ");
							sbXML.Append("/>");
						}




						//计日工项目明细
						
						for(int _k6=0;_k6<dsDayWorkTitle.Tables[0].Rows.Count;_k6++)
						{
							// The title's btid selects its day-work items, with quotes doubled as
							// for gc.
							string btid=dsDayWorkTitle.Tables[0].Rows[_k6]["btid"].ToString().Replace("'","''");

							sbXML.Append("<DayWorkTitle ");
							sbXML.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(dsDayWorkTitle.Tables[0].Rows[_k6]["OrdCode"].ToString()) + "\" ");
							sbXML.Append("Name=\"" + BaseClass.BaseCom.Filter(dsDayWorkTitle.Tables[0].Rows[_k6]["Name"].ToString()) + "\" ");			
							sbXML.Append(">");

							sSQL="select * from DayWorkItem where gc='" + gc +  "' and btid='" + btid + "'  order by id";
							dsDayWorkItem.Clear();

							BaseClass.BaseCom.GetDataSet(sSQL,out dsDayWorkItem,mdb);
							for(int i412=0;i412<dsDayWorkItem.Tables[0].Rows.Count;i412++)
							{
								sbXML.Append("<DayWorkItem ");
								sbXML.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(dsDayWorkItem.Tables[0].Rows[i412]["OrdCode"].ToString()) + "\" ");
								sbXML.Append("Name=\"" + BaseClass.BaseCom.Filter(dsDayWorkItem.Tables[0].Rows[i412]["Name"].ToString()) + "\" ");
								sbXML.Append("Unit=\"" + BaseClass.BaseCom.Filter(dsDayWorkItem.Tables[0].Rows[i412]["Unit"].ToString()) + "\" ");
								sbXML.Append("Quantity=\"" + BaseClass.BaseCom.Filter(dsDayWorkItem.Tables[0].Rows[i412]["Quantity"].ToString()) + "\" ");
								sbXML.Append("Rate=\"" + BaseClass.BaseCom.Filter(dsDayWorkItem.Tables[0].Rows[i412]["Rate"].ToString()) + "\" ");
								sbXML.Append("Addup=\"" + BaseClass.BaseCom.Filter(dsDayWorkItem.Tables[0].Rows[i412]["Addup"].ToString()) + "\" ");
								sbXML.Append("/>");
							}
							sbXML.Append("</DayWorkTitle>");
						}
						sbXML.Append("</DayWorkTable>");

						


						
						//甲供材

						sSQL="select * from ExamMaterialItem where gc='" + gc +  "' order by id";
						DataSet dsExamMaterialItem=new DataSet(); 
						// ExamMaterialItem rows form a flat list for the job with no title
						// grouping; the ExamMaterial wrapper is written even when empty.
						BaseClass.BaseCom.GetDataSet(sSQL,out dsExamMaterialItem,mdb);

						sbXML.Append("<ExamMaterial>");

						for(int _k8=0;_k8<dsExamMaterialItem.Tables[0].Rows.Count;_k8++)
						{
							sbXML.Append("<ExamMaterialItem ");
							sbXML.Append("OrdCode=\"" + BaseClass.BaseCom.Filter(dsExamMaterialItem.Tables[0].Rows[_k8]["OrdCode"].ToString()) + "\" ");				
							sbXML.Append("Name=\"" + BaseClass.BaseCom.Filter(dsExamMaterialItem.Tables[0].Rows[_k8]["Name"].ToString()) + "\" ");				
							sbXML.Append("Specification=\"" + BaseClass.BaseCom.Filter(dsExamMaterialItem.Tables[0].Rows[_k8]["Specification"].ToString()) + "\" ");				
							sbXML.Append("Unit=\"" + BaseClass.BaseCom.Filter(dsExamMaterialItem.Tables[0].Rows[_k8]["Unit"].ToString()) + "\" ");		
							sbXML.Append("Quantity=\"" + BaseClass.BaseCom.Filter(dsExamMaterialItem.Tables[0].Rows[_k8]["Quantity"].ToString()) + "\" ");											
							sbXML.Append("Rate=\"" + BaseClass.BaseCom.Filter(dsExamMaterialItem.Tables[0].Rows[_k8]["Rate"].ToString()) + "\" ");	
							sbXML.Append("Addup=\"" + BaseClass.BaseCom.Filter(dsExamMaterialItem.Tables[0].Rows[_k8]["Addup"].ToString()) + "\" ");	
							sbXML.Append("ProducingArea=\"" + BaseClass.BaseCom.Filter(dsExamMaterialItem.Tables[0].Rows[_k8]["ProducingArea"].ToString()) + "\" ");	
							sbXML.Append("Supplier=\"" + BaseClass.BaseCom.Filter(dsExamMaterialItem.Tables[0].Rows[_k8]["Supplier"].ToString()) + "\" ");	
							sbXML.Append("Remark=\"" + BaseClass.BaseCom.Filter(dsExamMaterialItem.Tables[0].Rows[_k8]["Remark"].ToString()) + "\" ");				
							sbXML.Append("/>");
						}

						sbXML.Append("</ExamMaterial>");




						
						//人材机

						sSQL="select * from ResourceItem where gc='" + gc +  "' order by id";
						DataSet dsResourceItem=new DataSet(); 
						// ResourceItem rows also form a flat list for the job; each becomes one
						// self-closed ResourceItem.
						BaseClass.BaseCom.GetDataSet(sSQL,out dsResourceItem,mdb);

						sbXML.Append("<Resource>");

						//数量格式化处理
						NumberFormatInfo numInfo = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
						// The "F" format with no precision uses NumberDecimalDigits, so Quantity
						// below always prints five decimals with the current culture's decimal
						// separator. Cloning gives a writable copy and leaves the culture's own
						// format object unchanged.
						numInfo.NumberDecimalDigits = 5;

						for(int _k9=0;_k9<dsResourceItem.Tables[0].Rows.Count;_k9++)
						{
							sbXML.Append("<ResourceItem ");
							sbXML.Append("ResourceID=\"" + BaseClass.BaseCom.Filter(dsResourceItem.Tables[0].Rows[_k9]["ResourceID"].ToString()) + "\" ");				
							sbXML.Append("Code=\"" + BaseClass.BaseCom.Filter(dsResourceItem.Tables[0].Rows[_k9]["Code"].ToString()) + "\" ");				
							sbXML.Append("Name=\"" + BaseClass.BaseCom.Filter(dsResourceItem.Tables[0].Rows[_k9]["Name"].ToString()) + "\" ");				
							sbXML.Append("Specification=\"" + BaseClass.BaseCom.Filter(dsResourceItem.Tables[0].Rows[_k9]["Specification"].ToString()) + "\" ");				
							sbXML.Append("Unit=\"" + BaseClass.BaseCom.Filter(dsResourceItem.Tables[0].Rows[_k9]["Unit"].ToString()) + "\" ");				
							sbXML.Append("Rate=\"" + BaseClass.BaseCom.Filter(dsResourceItem.Tables[0].Rows[_k9]["Rate"].ToString()) + "\" ");	
							// Quantity is the only reformatted value. An empty cell stays empty;
							// otherwise the filtered text is parsed as a decimal under the current
							// culture and rewritten, so 2.5 becomes 2.50000 and 1.234567 becomes
							// 1.23457. Text that does not parse throws, and the whole export then
							// returns 0.
							sbXML.Append("Quantity=\"" + (dsResourceItem.Tables[0].Rows[_k9]["Quantity"].ToString() == "" ? "" : decimal.Parse(BaseClass.BaseCom.Filter(dsResourceItem.Tables[0].Rows[_k9]["Quantity"].ToString())).ToString("F", numInfo)) + "\" ");				
							sbXML.Append("Addup=\"" + BaseClass.BaseCom.Filter(dsResourceItem.Tables[0].Rows[_k9]["Addup"].ToString()) + "\" ");	
							sbXML.Append("CostKind=\"" + BaseClass.BaseCom.Filter(dsResourceItem.Tables[0].Rows[_k9]["CostKind"].ToString()) + "\" ");	
							
							// Same rule as MainBQItem: an empty value is written as false,
							// otherwise bool.Parse decides, and text it rejects ends the export
							// with 0.
							if (dsResourceItem.Tables[0].Rows[_k9]["MainMaterialFlag"].ToString()!="")
							{
								if (bool.Parse(dsResourceItem.Tables[0].Rows[_k9]["MainMaterialFlag"].ToString()))
								{
									sbXML.Append("MainMaterialFlag=\"true\" ");
								}
								else
								{
									sbXML.Append("MainMaterialFlag=\"false\" ");
								}
							}
							else
							{
								sbXML.Append("MainMaterialFlag=\"false\" ");
							}
							
							sbXML.Append("Remark=\"" + BaseClass.BaseCom.Filter(dsResourceItem.Tables[0].Rows[_k9]["Remark"].ToString()) + "\" ");	
							sbXML.Append("ProducingArea=\"" + BaseClass.BaseCom.Filter(dsResourceItem.Tables[0].Rows[_k9]["ProducingArea"].ToString()) + "\" ");	
							sbXML.Append("Supplier=\"" + BaseClass.BaseCom.Filter(dsResourceItem.Tables[0].Rows[_k9]["Supplier"].ToString()) + "\" ");						
							// Provider is the last attribute before the element self-closes.
							sbXML.Append("Provider=\"" + BaseClass.BaseCom.Filter(dsResourceItem.Tables[0].Rows[_k9]["Provider"].ToString()) + "\" ");							
							sbXML.Append("/>");
						}

						sbXML.Append("</Resource>");







						// Closes this job; the loop then writes the next JobList as a sibling
						// under the root.
						sbXML.Append("</JobList>");
					}
				}

				// The root close is reached on both the placeholder path and the looped path.
				sbXML.Append("</ConstructProject>");


				XmlDocument doc = new XmlDocument();
				// LoadXml parses the whole string at once. Unbalanced tags or characters not
				// allowed in XML throw here, before any file is created, and the method then
				// returns 0.
				doc.LoadXml(sbXML.ToString());
				// Writes to the outxml path, replacing any existing file there.
				doc.Save(outxml);

				// Reached only after both the parse and the save succeed.
				result=1;
			}
			catch (Exception)
			{
				// Every exception type ends here, whether from a query, a bool or decimal parse,
				// the XML parse or the file write. The caller sees only 0, with no detail.
				result=0;
			}
			finally
			{
				// Runs on both paths so the connection is released; if Open itself threw, Close is
				// still called, and closing an unopened OleDbConnection does nothing.
				myOleDbConnection.Close();
			}

			// 1 means the file was written; 0 means an exception stopped the export.
			return result;
		}
		
	}
}
