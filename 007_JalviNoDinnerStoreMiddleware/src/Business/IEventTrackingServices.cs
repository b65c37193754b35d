namespace JalviNo.Dinner.Store.Middleware.Business
{
    /// <summary>
    /// Writes usage tracking records; no result is returned.
    /// </summary>
    public interface IEventTrackingServices
    {
        /// <summary>
        /// 插入埋点日志
        /// </summary>
        /// <param name="operId"></param>
        /// <param name="tenantId"></param>
        /// <param name="branchno"></param>
        /// <param name="functionTypeName"></param>
        /// <param name="functionName"></param>
        void InsertEventTracking(string tenantId, string branchno, string operid, string functionTypeName, string functionName);
    }
}
