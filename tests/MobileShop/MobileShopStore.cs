using Enterprise.Tests.Common;
using JalviNo.Dinner.MobileShop.ClientMiddleware.Common;
using JalviNo.Dinner.MobileShop.ClientService.Services;
using System.Data.SqlClient;

namespace Enterprise.Tests.MobileShop
{
    /// <summary>
    /// The store database of the mobile-shop tests, made fresh from db/store.sql once per run and reached by the
    /// service through the SQL Server stand-in that its StoreConnectionString names; each test puts in rows of its own.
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
                    StoreService.ConnectionString = new SqlConnectionStringBuilder(ClientContext.Setting("StoreConnectionString")) { InitialCatalog = Name }.ConnectionString;
                    ready = true;
                }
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
