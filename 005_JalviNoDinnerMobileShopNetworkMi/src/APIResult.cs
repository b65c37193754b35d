namespace JalviNo.Dinner.MobileShop.NetworkMiddleware
{
    /// <summary>
    /// The answer of every service and controller action. Code is a string: the client ID, a
    /// paging flag such as "notend", or a data type name. DataCount is the number of rows in Data.
    /// </summary>
    public class APIResult
    {
        public bool State { get; set; }
        public string Code { get; set; }
        public object Data { get; set; }
        public string Msg { get; set; }
        public int DataCount { get; set; }
    }
}
