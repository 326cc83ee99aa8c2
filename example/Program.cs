// Example host: does the pricing program's part. It creates EvlaLor.FPCom and calls one
// of its six methods by name, as a COM client does, with a database and an XML path.
using System;
using System.IO;
using System.Reflection;
using EvlaLor;
using Microsoft.Data.Sqlite;

class Program
{
    static int Main(string[] args)
    {
        MethodInfo method = args.Length == 3 ? typeof(FPComInterface).GetMethod(args[0]) : null;
        if (method == null)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- zb_xml2mdb|tb_xml2mdb|zb_mdb2xml|tb_mdb2xml|zb_mdb2xml_1|tb_mdb2xml_1 DATABASE XMLFILE");
            return 2;
        }

        // The host hands an import a database that has the tables.
        if (args[0].EndsWith("xml2mdb") && !File.Exists(args[1]))
        {
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + args[1]))
            {
                connection.Open();
                SqliteCommand command = connection.CreateCommand();
                command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql"));
                command.ExecuteNonQuery();
            }
        }

        FPComInterface com = new FPCom();
        int result = (int)method.Invoke(com, new object[] { args[1], args[2] });
        Console.WriteLine(result);
        return result == 1 ? 0 : 1;
    }
}
