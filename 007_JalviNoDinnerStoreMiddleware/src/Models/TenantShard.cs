namespace JalviNo.Dinner.Store.Middleware.Models
{
    /// <summary>
    /// A tenant of the platform and the database server that holds its data (the session's current store).
    /// </summary>
    public class TenantShard
    {
        public long Id { get; set; }
        public DatabaseServer DatabaseServer { get; set; }
    }

    public class DatabaseServer
    {
        public string Server { get; set; }
        public string DataBaseName { get; set; }
        public string UserId { get; set; }
        public string Pwd { get; set; }
    }
}
