/*
 * Gives each test a throwaway SQLite project database and the helpers around it. The constructor
 * runs schema.sql from the build output into project.db inside a new temp folder. Execute, Column
 * and SeedBill then work on that file through short-lived unpooled connections, while Call hands
 * its path to FPCom. DataWith writes altered data copies into the same folder, and Dispose deletes
 * the folder with everything in it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Data.Sqlite;
using Xunit;

namespace EvlaLor.Tests
{
    /// <summary>
    /// A project database made from src/schema.sql in a temp folder of its own, removed on Dispose.
    /// </summary>
    public sealed class TestDatabase : IDisposable
    {
        /// <summary>
        /// Created per instance, so tests running in parallel get separate database and output
        /// files.
        /// </summary>
        public readonly string Folder = Directory.CreateTempSubdirectory("fpcom-").FullName;

        public TestDatabase()
        {
            // Opening the connection creates project.db, so afterwards the file exists and holds
            // the empty tables from schema.sql.
            Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")));
        }

        public string Mdb
        {
            get { return Path.Combine(Folder, "project.db"); }
        }

        public string OutXml
        {
            get { return Path.Combine(Folder, "out.xml"); }
        }

        public static string Data(string name)
        {
            return Path.Combine(AppContext.BaseDirectory, "data", name);
        }

        /// <summary>Writes a copy of a data file with one piece of text replaced, and returns its path.</summary>
        public string DataWith(string name, string oldText, string newText)
        {
            string text = File.ReadAllText(Data(name));
            // Failing here when the old text is absent keeps a changed data file from producing an
            // unchanged copy that passes for the wrong reason.
            Assert.Contains(oldText, text);
            // The copy keeps the data file's name inside this test's folder, so two DataWith calls
            // on one name overwrite each other.
            string path = Path.Combine(Folder, name);
            File.WriteAllText(path, text.Replace(oldText, newText));
            return path;
        }

        /// <summary>Calls one of FPComInterface's methods by name on a new FPCom, as a COM client does.</summary>
        public static int Call(string method, string mdb, string xml)
        {
            FPComInterface com = new FPCom();
            // GetMethod finds the interface method by its exact name, and Invoke returns the int
            // result boxed. An exception thrown inside FPCom arrives wrapped in
            // TargetInvocationException.
            return (int)typeof(FPComInterface).GetMethod(method).Invoke(com, new object[] { mdb, xml });
        }

        /// <summary>One job's bill: a BQItem with its NormItem and ResUsageItem, one in a BQTitle, a MeasureItem2, three ResourceItems.</summary>
        public void SeedBill()
        {
            // The values are chosen to expose formatting. Quantities 120.5, 1.205, 45.6 and 3.856
            // show padding, the flags cover 1, 0 and NULL, and the Rate text keeps its trailing
            // zeros.
            Execute(@"
INSERT INTO ConstructProject (Code, Name, Version, ConstructVersion) VALUES ('ZB-2026-017', '滨湖小学教学楼', '1.0', '2009');
INSERT INTO TendereeInfo (Tenderee, TendereeProxy, BuildUnit) VALUES ('合肥市教育局', '华建造价', '滨湖小学');
INSERT INTO TenderInfo (Tenderer, Total, Duration, Deposit, QualityPromise, SuretyKind, ProjectManager, BudgeteerNO) VALUES ('安徽建工集团', '1286540.00', '180', '20000', '合格', '银行保函', '王建国', '皖2340012');
INSERT INTO JobList (JobNo, Name, Speciality, gc) VALUES ('01', '教学楼土建', '建筑工程', '0');
INSERT INTO BQItem (Code, Name, Quantity, Rate, MainBQItem, gc, btid) VALUES ('010101001001', '平整场地', 120.5, '1.85', 1, '0', '0');
INSERT INTO BQItem (Code, Name, Quantity, Rate, MainBQItem, gc, btid) VALUES ('010103001001', '回填方', 8, '12.00', NULL, '0', '0');
INSERT INTO NormItem (Code, Name, Quantity, gc, qdbm) VALUES ('1-1', '人工平整场地', 1.205, '0', '010101001001');
INSERT INTO ResUsageItem (iResourceID, iUsage, gc, qdbm) VALUES ('R001', '0.032', '0', '010101001001');
INSERT INTO BQTitle (Code, Name, gc, btid) VALUES ('0103', '砌筑工程', '0', '1');
INSERT INTO BQItem (Code, Name, Quantity, Rate, MainBQItem, gc, btid) VALUES ('010302001001', '实心砖墙', 86, '412.60', 0, '0', '1');
INSERT INTO MeasureItem2 (OrdCode, Name, Quantity, gc, btid) VALUES ('2', '大型机械进出场', 45.6, '0', '0');
INSERT INTO ResourceItem (ResourceID, Code, Name, Quantity, MainMaterialFlag, gc) VALUES ('R001', '00001', '综合工日', 3.856, 1, '0');
INSERT INTO ResourceItem (ResourceID, Code, Name, Quantity, MainMaterialFlag, gc) VALUES ('R002', '05001', '复合木模板', 10, 0, '0');
INSERT INTO ResourceItem (ResourceID, Code, Name, Quantity, MainMaterialFlag, gc) VALUES ('R003', '04001', '碎石', 420, NULL, '0');");
        }

        public void Execute(string sql)
        {
            using (SqliteConnection connection = Open())
            {
                SqliteCommand command = connection.CreateCommand();
                command.CommandText = sql;
                // Microsoft.Data.Sqlite runs every statement in the text, so one call can apply a
                // whole script such as schema.sql.
                command.ExecuteNonQuery();
            }
        }

        /// <summary>The first column of every row the query returns, as text.</summary>
        public List<string> Column(string sql)
        {
            List<string> values = new List<string>();
            using (SqliteConnection connection = Open())
            {
                SqliteCommand command = connection.CreateCommand();
                command.CommandText = sql;
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // NULL becomes a C# null so tests can tell it apart. Other values go
                        // through ToString, so an integer 1 compares as "1".
                        values.Add(reader.IsDBNull(0) ? null : reader.GetValue(0).ToString());
                    }
                }
            }
            return values;
        }

        /// <summary>
        /// Where each item of a cost file sits: its JobList, title and bill item, one line each, sorted,
        /// e.g. "JobList 01/BQTitle 0103/BQItem 010302001001".
        /// </summary>
        public static List<string> Placement(XDocument document)
        {
            string[] placed = { "BQTitle", "BQItem", "NormItem", "ResUsageItem", "MeasureTitle", "MeasureItem1", "MeasureItem2", "OtherTitle", "OtherItem", "DayWorkTitle", "DayWorkItem", "ResourceItem" };
            List<string> lines = new List<string>();
            foreach (XElement item in document.Descendants().Where(e => placed.Contains(e.Name.LocalName)))
            {
                // Keeps only JobList and item ancestors, dropping wrappers such as BQTable or
                // ResUsageTable, so each line shows just job, title and item.
                IEnumerable<XElement> path = item.AncestorsAndSelf().Reverse().Where(e => e.Name.LocalName == "JobList" || placed.Contains(e.Name.LocalName));
                lines.Add(string.Join("/", path.Select(e => e.Name.LocalName + " " + Key(e))));
            }
            // Ordinal sorting makes the comparison independent of element order and culture.
            lines.Sort(StringComparer.Ordinal);
            return lines;
        }

        private static string Key(XElement element)
        {
            // Code wins over the other keys, so a ResourceItem with Code 00001 and ResourceID R001
            // is written as "ResourceItem 00001", while the expected ResUsageItem line shows R001
            // from its ResourceID.
            return (string)element.Attribute("Code") ?? (string)element.Attribute("OrdCode") ?? (string)element.Attribute("ResourceID") ?? (string)element.Attribute("JobNo");
        }

        private SqliteConnection Open()
        {
            // Pooling=False releases the file when the connection is disposed, so Dispose can
            // delete the folder.
            SqliteConnection connection = new SqliteConnection("Data Source=" + Mdb + ";Pooling=False");
            connection.Open();
            return connection;
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }
}
