namespace JalviNo.Dinner.Store.Middleware.Models
{
    /// <summary>
    /// One permission of a permission tree (Permissions.level); value is "Y" when granted, "N" when not.
    /// The lowercase names are the JSON field names the back office reads and sends back.
    /// </summary>
    public class PermissionsItem
    {
        public string id { get; set; }
        public string text { get; set; }
        public string code { get; set; }
        public string value { get; set; }
        public string parentId { get; set; }
    }
}
