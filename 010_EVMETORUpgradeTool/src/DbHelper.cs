using System.Data.Common;
using System.Data.SqlClient;

namespace EVMETOR.UpgradeTool
{
    /// <summary>
    /// Runs the upgrade tool's SQL on the site's SQL Server database.
    /// </summary>
    public static class DbHelper
    {
        public static DbProviderFactory DbFactory = SqlClientFactory.Instance;

        /// <summary>Runs the batch and returns the first column of the first row it selects (null when none).</summary>
        public static object ExecuteScalar(DbProviderFactory factory, string connectionString, string sql)
        {
            using (DbConnection connection = factory.CreateConnection())
            {
                connection.ConnectionString = connectionString;
                connection.Open();
                using (DbCommand command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    command.CommandTimeout = Global.SqlCmdTimeout;
                    return command.ExecuteScalar();
                }
            }
        }
    }
}
