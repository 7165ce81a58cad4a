// Part of the SQL Server stand-in: SQL Server can't be had here, so EF6 works on SQLite files instead.
// The host's configuration names this class as EF's default connection factory.
using System.Data.Common;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.IO;

namespace SqlServerStandIn
{
    public class SQLiteConnectionFactory : IDbConnectionFactory
    {
        /// <summary>
        /// Opens the SQLite file &lt;Data Source&gt;/&lt;Initial Catalog&gt;.db for a SQL Server connection
        /// string; the user and password are not used.
        /// </summary>
        public DbConnection CreateConnection(string nameOrConnectionString)
        {
            var sqlServer = new SqlConnectionStringBuilder(nameOrConnectionString);
            var sqlite = new SQLiteConnectionStringBuilder
            {
                DataSource = Path.Combine(sqlServer.DataSource, sqlServer.InitialCatalog + ".db"),
                FailIfMissing = true
            };
            return new SQLiteConnection(sqlite.ToString());
        }
    }
}
