// Stand-in for the Jet OLE DB provider (System.Data.OleDb), which cannot run here.
// It hands FPCom's database work to SQLite (Microsoft.Data.Sqlite): the Data Source
// of the connection string is a SQLite database file made from src/schema.sql.
// Only the members FPCom calls are here, and they keep Jet's behaviour where the
// code relies on it: a missing database file is not created, YESNO columns come
// back as Boolean, NULL as DBNull, and a failing statement throws.
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        internal readonly SqliteConnection Sqlite;

        public OleDbConnection(string connectionString)
        {
            DbConnectionStringBuilder jet = new DbConnectionStringBuilder();
            jet.ConnectionString = connectionString;
            SqliteConnectionStringBuilder sqlite = new SqliteConnectionStringBuilder();
            sqlite.DataSource = jet["Data Source"].ToString();
            sqlite.Mode = SqliteOpenMode.ReadWrite;
            sqlite.Pooling = false;
            Sqlite = new SqliteConnection(sqlite.ToString());
        }

        public ConnectionState State
        {
            get { return Sqlite.State; }
        }

        public void Open()
        {
            Sqlite.Open();
        }

        public void Close()
        {
            Sqlite.Close();
        }
    }

    public class OleDbCommand
    {
        public OleDbConnection Connection { get; set; }

        public string CommandText { get; set; }

        public CommandType CommandType { get; set; }

        public int ExecuteNonQuery()
        {
            // CommandType is ignored here, so the text always runs as SQL, unlike OleDbCommand,
            // which treats it as a procedure name under StoredProcedure.
            using (SqliteCommand command = Connection.Sqlite.CreateCommand())
            {
                command.CommandText = CommandText;
                return command.ExecuteNonQuery();
            }
        }
    }

    public class OleDbDataAdapter
    {
        private readonly string selectCommandText;
        private readonly OleDbConnection selectConnection;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            this.selectCommandText = selectCommandText;
            this.selectConnection = selectConnection;
        }

        public int Fill(DataSet dataSet)
        {
            bool openedHere = selectConnection.State == ConnectionState.Closed;
            if (openedHere)
            {
                selectConnection.Open();
            }
            try
            {
                using (SqliteCommand command = selectConnection.Sqlite.CreateCommand())
                {
                    command.CommandText = selectCommandText;
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        // Each call adds a new table named Table and throws if one exists, whereas
                        // OleDbDataAdapter appends rows to the existing table.
                        DataTable table = dataSet.Tables.Add("Table");
                        bool[] yesNo = new bool[reader.FieldCount];
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            yesNo[i] = string.Equals(reader.GetDataTypeName(i), "YESNO", StringComparison.OrdinalIgnoreCase);
                            // Columns other than YESNO are typed object here, unlike OleDb, which
                            // gives each column its provider type.
                            table.Columns.Add(reader.GetName(i), yesNo[i] ? typeof(bool) : typeof(object));
                        }
                        object[] values = new object[reader.FieldCount];
                        while (reader.Read())
                        {
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                if (reader.IsDBNull(i))
                                {
                                    values[i] = DBNull.Value;
                                }
                                else
                                {
                                    values[i] = yesNo[i] ? reader.GetBoolean(i) : reader.GetValue(i);
                                }
                            }
                            table.Rows.Add(values);
                        }
                        return table.Rows.Count;
                    }
                }
            }
            finally
            {
                if (openedHere)
                {
                    selectConnection.Close();
                }
            }
        }
    }
}
