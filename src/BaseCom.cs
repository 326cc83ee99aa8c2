/*
 * Runs SQL against a Jet OLE DB database file named by path, reporting "ok" or the exception
 * message as a string instead of throwing. Each data call builds its connection string with
 * GetDBconnection and uses its own connection, so no state is shared between calls. ExcSql runs
 * write statements, GetDataSet fills a DataSet from a query, and Filter rewrites markup characters
 * as entities.
 */
using System;
using System.Data;
using System.Data.OleDb;
namespace BaseClass
{
    class BaseCom
    {
        /// <summary>
        /// 执行除查询以外的SQL语句;
        /// </summary>
        /// <param name="sqllist"></param>
        /// <param name="dbpath"></param>
        /// <returns>成功返回"ok"，失败返回错误信息</returns>
        static public string ExcSql(string[] sqllist,string dbpath)
        {
            OleDbConnection conn = new OleDbConnection(GetDBconnection(dbpath));
            OleDbCommand com;
            string backMessage;
            try
            {
                if (conn.State == ConnectionState.Closed)
                {
                    conn.Open();
                }
                com = new OleDbCommand();
                com.Connection = conn;
                // Statements run in array order. If one fails, the rest are skipped and those
                // already run stay applied, since no transaction is used.
                foreach (string sql in sqllist)
                {
                    
                    com.CommandText = sql.Trim();
                    com.CommandType = CommandType.Text;
                    com.ExecuteNonQuery();
                }
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
            }
            catch (Exception error)
            {
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                // Any failure, including a null list, is returned as its message text.
                backMessage=error.Message;
                return backMessage;
            }
            backMessage="ok";
            return backMessage;
        }
        /// <summary>
        /// 过滤SQL中的非法字符：单引号、双引号、和号、尖括；
        /// </summary>
        /// <param name="str"></param>
        /// <returns>返回转变为字符实体的字符串</returns>
        static public string Filter(string str)
        {
            string newstr = str;
            // "&" is replaced first so the ampersands in the inserted entities are not escaped
            // again, e.g. "a'b" becomes "a&apos;b".
            newstr = newstr.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("'", "&apos;").Replace("\"", "&quot;");
            return newstr;
        }
        static public string GetDataSet(string sql, out DataSet ds, string dbpath)
        {
            OleDbConnection conn = new OleDbConnection(GetDBconnection(dbpath));
            OleDbDataAdapter da;
            DataSet readds;
            try
            {
                da = new OleDbDataAdapter(sql, conn);
                readds = new DataSet();
                // Fill opens the closed connection itself and closes it afterwards.
                da.Fill(readds);
                ds = readds;
            }
            catch (Exception error)
            {
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                // ds is null on failure, so callers check for "ok" first.
                ds = null;
                return error.Message;
            }
            return "ok";
        }
        static public string GetDBconnection(string dbpath)
        {

            string str_conn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=";
            // The path is appended as is, e.g. "data.mdb" ends the string with "Data
            // Source=data.mdb".
            string str_finall = str_conn + dbpath;
            return str_finall;
        }
    }
}
