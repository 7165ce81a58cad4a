/*
 * Builds SQL Server connection strings from registry settings located through SolnoRenSettings. It
 * also reports whether the server path and database name are both present.
 */
using System.Data.SqlClient;

namespace BelraRel.SVData.DAL
{
    internal class SolnoRenDbConfiguration
    {
        /// <summary>
        /// Both values must be non-empty. A missing key or value returns null from the registry
        /// reader, which also counts as absent.
        /// </summary>
        internal static bool CheckConnectionRegistryValuesExist(IRegistrySystem registry)
        {
            return !string.IsNullOrEmpty(registry.ReadRegistryValueString(SolnoRenSettings.DATASERVER_REG_ROOT, SolnoRenSettings.DATASERVER_INI_SERVERPATH)) &&
                   !string.IsNullOrEmpty(registry.ReadRegistryValueString(SolnoRenSettings.DATABASE_REG_ROOT, SolnoRenSettings.DATABASE_INI_DBNAME));
        }

        /// <summary>
        /// Only DataSource comes from the registry; the catalog is whatever the caller passes in.
        /// </summary>
        internal static string GetConnectionString(IRegistrySystem registry, string databaseName)
        {
            var sqlBuilder = new SqlConnectionStringBuilder
                                 {
                                     DataSource = registry.ReadRegistryValueString(SolnoRenSettings.DATASERVER_REG_ROOT, SolnoRenSettings.DATASERVER_INI_SERVERPATH),
                                     InitialCatalog = databaseName
                                 };
            SVStaticLogger.AddLogEntry(string.Format("Attempting connection to {0}, database {1}", sqlBuilder.DataSource, sqlBuilder.InitialCatalog), LogLevel.Information);
            // Credentials are set after the log entry, which formats only DataSource and
            // InitialCatalog.
            sqlBuilder.UserID = "<SQL_USER>";
            sqlBuilder.Password = "<SQL_PASSWORD>";

            return sqlBuilder.ToString();
        }

        /// <summary>
        /// Falls back to the database name stored in the registry.
        /// </summary>
        internal static string GetConnectionString(IRegistrySystem registry)
        {
            return GetConnectionString(registry, registry.ReadRegistryValueString(SolnoRenSettings.DATABASE_REG_ROOT, SolnoRenSettings.DATABASE_INI_DBNAME));
        }
    }
}
