using Enterprise.Tests.Common;
using JalviNo.Dinner.MobileShop.ClientMiddleware.Common;
using JalviNo.Dinner.MobileShop.ClientService.Services;
using System.Data.SqlClient;

namespace Enterprise.Tests.MobileShop
{
    /// <summary>
    /// The store database of these mobile-shop tests, made fresh from db/store.sql once per run and named again before
    /// each test (other test classes name databases of their own); the service reaches it through the SQL Server
    /// stand-in that its StoreConnectionString names. Each test puts in rows of its own.
    /// </summary>
    public static class MobileShopStore
    {
        private const string Name = "mobileshop_store";
        private static readonly object made = new object();
        private static bool ready;

        public static void Ensure()
        {
            lock (made)
            {
                if (!ready)
                {
                    TestDatabases.CreateFresh(Name, "db/store.sql");
                    ready = true;
                }
                StoreService.ConnectionString = new SqlConnectionStringBuilder(ClientContext.Setting("StoreConnectionString")) { InitialCatalog = Name }.ConnectionString;
            }
        }

        public static void Sql(string sql) => TestDatabases.Psql(Name, "-c", sql);

        public static string Scalar(string sql)
        {
            var file = System.IO.Path.GetTempFileName();
            TestDatabases.Psql(Name, "-At", "-o", file, "-c", sql);
            return System.IO.File.ReadAllText(file).Trim();
        }
    }
}
