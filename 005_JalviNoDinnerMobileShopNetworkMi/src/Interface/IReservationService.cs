namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface
{
    /// <summary>
    /// 预约相关
    /// </summary>
    public interface IReservationService : IBaseBusiness
    {
        /// <summary>
        /// 查询预约的桌位
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="busType">tablebus 为按桌位查询</param>
        /// <param name="querDate"></param>
        /// <returns></returns>
        APIResult QuerReservationTableData(string uuid,string busType,string querDate);
        /// <summary>
        /// 已预约列表 returnCode:400 需要加载第三方预约列表
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="querDate"></param>
        /// <param name="queryType">全部(空)/到期(queryDueTo)/过期(queryOverdue)</param>
        /// <returns></returns>
        APIResult QuerReservationListData(string uuid, string querDate, string queryType);
        /// <summary>
        /// 添加预约(新)
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="tableNo"></param>
        /// <param name="resDate"></param>
        /// <param name="city"></param>
        /// <param name="resPresonName"></param>
        /// <param name="resPhone"></param>
        /// <param name="presonNum"></param>
        /// <param name="arriveDate"></param>
        /// <param name="saveDate"></param>
        /// <param name="showResInfoTime"></param>
        /// <param name="operId"></param>
        /// <param name="memo"></param>
        /// <param name="marketerId"></param>
        /// <returns></returns>
        APIResult ReservationNew(string uuid, string tableNo, string resDate, string city, string resPresonName, string resPhone, string presonNum, string arriveDate,string saveDate,string showResInfoTime,string operId, string memo, string marketerId = null);
        /// <summary>
        /// 检查时间段是否被预约
        /// </summary>
        /// <param name="tableNo"></param>
        /// <param name="resDate"></param>
        /// <param name="shibie"></param>
        /// <returns></returns>
        APIResult ReservationCheck(string tableNo, string resDate, string shibie,string operId);
        /// <summary>
        /// 添加预约时 检查时间段是否被预约
        /// </summary>
        /// <param name="tableNo"></param>
        /// <param name="resDate"></param>
        /// <param name="shibie"></param>
        /// <returns></returns>
        APIResult ReservationCancelCheck(string tableNo, string resDate, string shibie, string operId);
        /// <summary>
        /// 添加预约
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="tableNo"></param>
        /// <param name="resDate"></param>
        /// <param name="city"></param>
        /// <param name="resPresonName"></param>
        /// <param name="resPhone"></param>
        /// <param name="presonNum"></param>
        /// <param name="arriveDate"></param>
        /// <param name="saveDate"></param>
        /// <param name="operId"></param>
        /// <param name="memo"></param>
        /// <returns></returns>
        APIResult Reservation(string uuid, string tableNo, string resDate, string city, string resPresonName, string resPhone, string presonNum, string arriveDate,string saveDate,string operId, string memo, string marketerId = null);

        /// <summary>
        /// 预约开台
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="tableNo"></param>
        /// <param name="reservaNo"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult ReservationOperTable(string uuid, string tableNo, string reservaNo, string operId);
        /// <summary>
        /// 取消预约
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="reservaNo"></param>
        /// <param name="operId"></param>
        /// <param name="reson"></param>
        /// <returns></returns>
        APIResult CancelReservation(string uuid, string reservaNo, string operId, string reson);

        /// <summary>
        /// 取消万才预约
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="wct3ResNo"></param>
        /// <param name="operId"></param>
        /// <param name="reson"></param>
        /// <returns></returns>
        APIResult CancelWct3Reservation(string uuid, string wct3ResNo, string operId, string reson);

        /// <summary>
        /// 将万才预约转换为本地预约
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="wct3ResNo"></param>
        /// <param name="tableNo"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult Wct3ReservationToLocalRes(string uuid, string wct3ResNo, string tableNo, string operId);
        /// <summary>
        /// 预约参数
        /// </summary>
        /// <returns></returns>
        APIResult QueryReservationSettingInfo();
    }
}
