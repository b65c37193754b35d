namespace JalviNo.Dinner.MobileShop.NetworkMiddleware
{
    /// <summary>A request of a device: who asks, for which page, and its payload.</summary>
    public class Request<T>
    {
        public T Data { get; set; }
        public string DeviceId { get; set; }
        public string DeviceName { get; set; }
        public string DeviceType { get; set; }
        public string Version { get; set; }
        public string TimeStamp { get; set; }
        public int PageIndex { get; set; } = 1;
        public int PageSize { get; set; } = 100;
    }

    /// <summary>The payload of most requests: one JSON string.</summary>
    public class DefaultRequest
    {
        public string Content { get; set; }
    }

    /// <summary>The envelope of a scan-code order posted by a handheld or the cloud relay.</summary>
    public class RequestBase<T>
    {
        public T Data { get; set; }
        public string evmetor_uuid { get; set; }
        public string evmetor_tno { get; set; }
        public string sxid { get; set; }
        public string phoneno { get; set; }
        public string reserveId { get; set; }
    }
}
