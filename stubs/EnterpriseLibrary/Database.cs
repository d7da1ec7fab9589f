// Stand-in for Enterprise Library's data block (Microsoft.Practices.EnterpriseLibrary.Data), which no
// registry here serves: only what DataAccess.DataBase calls, handed on to Npgsql and the PostgreSQL
// stand-in of SQL Server. The database comes from the DATAACCESS_DB environment variable, by default
// the local stand-in that stubs/start-db.sh starts.
using System;
using System.Data.Common;
using System.Text.RegularExpressions;
using Npgsql;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public static class DatabaseFactory
    {
        public static Database CreateDatabase()
        {
            return new Database(Environment.GetEnvironmentVariable("DATAACCESS_DB")
                ?? "Host=localhost;Username=postgres;Password=postgres;Database=dataaccess");
        }
    }

    public class Database
    {
        // T-SQL table hints, which PostgreSQL does not know.
        static readonly Regex tableHint = new Regex(@"(\bWITH\s*)?\(\s*NOLOCK\s*\)", RegexOptions.IgnoreCase);

        readonly string connectionString;

        public Database(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public DbConnection CreateConnection()
        {
            return new NpgsqlConnection(connectionString);
        }

        public DbCommand GetSqlStringCommand(string query)
        {
            return new NpgsqlCommand(tableHint.Replace(query, " "));
        }

        public DbDataAdapter GetDataAdapter()
        {
            return new NpgsqlDataAdapter();
        }
    }
}
