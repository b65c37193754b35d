using System.Data.SqlClient;

namespace JalviNo.Dinner.WCT3.ClientMiddleWare.Config
{
    /// <summary>
    /// The store database (SQL Server) or, for sq10, the address of its web API.
    /// </summary>
    public class DataBaseConfig
    {
        public string WebApi { get; set; }
        public string DataSource { get; set; }
        public string InitialCatalog { get; set; }
        public string UserID { get; set; }
        public string Password { get; set; }
        public string ProductCode { get; set; }

        public string GetConnectionString()
        {
            return new SqlConnectionStringBuilder
            {
                DataSource = DataSource,
                InitialCatalog = InitialCatalog,
                UserID = UserID,
                Password = Password
            }.ConnectionString;
        }
    }
}
