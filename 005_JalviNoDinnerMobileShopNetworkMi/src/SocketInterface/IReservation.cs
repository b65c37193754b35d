using JalviNo.SocketBase;

namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.SocketInterface
{
    /// <summary>
    /// 预定单
    /// </summary>
    public interface IReservation : ISocketServiceBase
    {
        /// <summary>
        /// 获取所有预定桌台
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="busType">0=餐厅 1=KTV</param>
        /// <param name="querDate">查询日期yyyy-MM-dd</param>
        /// <returns></returns>
        APIResult QuerReservationTableData(string uuid, string busType,string querDate);
        /// <summary>
        /// 查询对应桌台预定数据
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="querDate">查询日期yyyy-MM-dd</param>
        /// <param name="queryType">预定查询类型 WeekDate=一周内预定数据 ALL=所有预定数据</param>
        /// <returns></returns>
        APIResult QuerReservationListData(string uuid, string querDate, string queryType);
        /// <summary>
        /// marketerId is optional with default null. Compile-time defaults are copied into callers,
        /// so changing the default only reaches them when they are rebuilt.
        /// </summary>
        APIResult ReservationNew(string uuid, string tableNo, string resDate, string city, string resPresonName, string resPhone, string presonNum, string arriveDate, string saveDate, string showResInfoTime, string operId, string memo, string marketerId = null);
        /// <summary>
        /// ReservationCheck and ReservationCancelCheck take the same arguments. The shibie value
        /// from one has to be passed to the other for the same reservation.
        /// </summary>
        APIResult ReservationCheck(string tableNo, string resDate, string shibie, string operId);
        APIResult ReservationCancelCheck(string tableNo, string resDate, string shibie, string operId);
        /// <summary>
        /// Same parameters as ReservationNew except showResInfoTime. Both are kept so callers of
        /// either keep compiling.
        /// </summary>
        APIResult Reservation(string uuid, string tableNo, string resDate, string city, string resPresonName, string resPhone, string presonNum, string arriveDate, string saveDate, string operId, string memo, string marketerId = null);
        /// <summary>
        /// 预定单转开台
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="tableNo"></param>
        /// <param name="reservaNo"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult ReservationOperTable(string uuid, string tableNo, string reservaNo, string operId);
        /// <summary>
        /// 取消预定单
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="reservaNo"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult CancelReservation(string uuid, string reservaNo, string operId,string reson);
        /// <summary>
        /// Takes a wct3ResNo rather than the local reservaNo used by CancelReservation. The two
        /// numbers belong to different reservation sources and are not interchangeable.
        /// </summary>
        APIResult CancelWct3Reservation(string uuid, string wct3ResNo, string operId, string reson);
        /// <summary>
        /// Turns a wct3ResNo into a local reservation on tableNo. Afterwards the local reservaNo
        /// calls apply.
        /// </summary>
        APIResult Wct3ReservationToLocalRes(string uuid, string wct3ResNo, string tableNo, string operId);

        /// <summary>
        /// 获取预定相关设置
        /// </summary>
        /// <returns></returns>
        APIResult QueryReservationSettingInfo();
    }
}
