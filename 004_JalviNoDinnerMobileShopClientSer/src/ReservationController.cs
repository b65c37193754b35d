using JalviNo.Dinner.MobileShop.NetworkMiddleware;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.SocketInterface;
using JalviNo.SocketBase;
using System.Net.Http;
using System.Web.Http;

namespace JalviNo.Dinner.MobileShop.ClientService.ClientController
{
    /// <summary>
    /// Table reservation endpoints, forwarding to the reservation service.
    /// </summary>
    public class ReservationController : ApiController, IReservation, ISocketServiceBase
    {
        IReservationService _reservationService = null;

        public ReservationController()
        {
            _reservationService = ServiceFactory.CreateService<IReservationService>();
        }

        /// <summary>
        /// 取消预约
        /// </summary>
        /// <param name="reservaNo"></param>
        /// <param name="operId"></param>
        /// <param name="reson"></param>
        /// <returns></returns>
        [HttpGet]
        public APIResult CancelReservation(string uuid, string reservaNo, string operId, string reson)
        {
            // The reason parameter is spelled reson; callers must use that name because binding
            // matches it by name.
            return _reservationService.CancelReservation(uuid, reservaNo, operId,reson);
        }

        /// <summary>
        /// 取消三方订单
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="wct3ResNo"></param>
        /// <param name="operId"></param>
        /// <param name="reson"></param>
        /// <returns></returns>
        [HttpGet]
        public APIResult CancelWct3Reservation(string uuid, string wct3ResNo, string operId, string reson)
        {
            // Cancels a third-party reservation by its own number, not by the local reservation
            // number.
            return _reservationService.CancelWct3Reservation(uuid, wct3ResNo, operId, reson);
        }

        /// <summary>
        /// 获取预约列表
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="querDate"></param>
        /// <param name="queryType"></param>
        /// <returns></returns>
        [HttpGet]
        public APIResult QuerReservationListData(string uuid, string querDate, string queryType)
        {
            return _reservationService.QuerReservationListData(uuid, querDate,queryType);
        }

        /// <summary>
        /// 按date（类型时间）查询桌台预定数据
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="busType"></param>
        /// <param name="querDate"></param>
        /// <returns></returns>
        [HttpGet]
        public APIResult QuerReservationTableData(string uuid, string busType, string querDate)
        {
            // busType selects the business period used when looking up table bookings for the
            // date.
            return _reservationService.QuerReservationTableData(uuid, busType, querDate);
        }

        /// <summary>
        /// 台预定，有就餐时间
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
        [HttpGet]
        public APIResult ReservationNew(string uuid, string tableNo, string resDate, string city, string resPresonName, string resPhone, string presonNum, string arriveDate, string saveDate, string showResInfoTime, string operId, string memo, string marketerId = null)
        {
            // 创建本地预约订单
            return _reservationService.ReservationNew(uuid, tableNo, resDate, city, resPresonName, resPhone, presonNum, arriveDate, saveDate, showResInfoTime, operId, memo, marketerId);
        }

        /// <summary>
        ///  台预定校验
        /// </summary>
        /// <param name="tableNo"></param>
        /// <param name="resDate">就餐时间</param>
        /// <param name="shibie">时间段标识（0午市，1晚市）</param>
        /// <param name="operId"></param>
        /// <returns></returns>
        [HttpGet]
        public APIResult ReservationCheck(string tableNo, string resDate, string shibie, string operId)
        {
            // shibie marks the time slot, 0 for lunch and 1 for dinner per the parameter doc; no
            // uuid is sent.
            return _reservationService.ReservationCheck(tableNo, resDate, shibie, operId);
        }

        /// <summary>
        /// 取消预约确认
        /// </summary>
        /// <param name="tableNo"></param>
        /// <param name="resDate">就餐时间</param>
        /// <param name="shibie"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        [HttpGet]
        public APIResult ReservationCancelCheck(string tableNo, string resDate, string shibie, string operId)
        {
            // Takes the same slot flag as the booking check, for confirming a cancellation.
            return _reservationService.ReservationCancelCheck(tableNo, resDate, shibie, operId);
        }

        /// <summary>
        /// 预约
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
        /// <param name="marketerId"></param>
        /// <returns></returns>
        [HttpGet]
        public APIResult Reservation(string uuid, string tableNo, string resDate, string city, string resPresonName, string resPhone, string presonNum, string arriveDate, string saveDate, string operId, string memo, string marketerId = null)
        {
            // 创建本地预约订单
            return _reservationService.Reservation(uuid, tableNo, resDate, city, resPresonName, resPhone, presonNum, arriveDate, saveDate, operId, memo, marketerId);
        }

        /// <summary>
        /// 使用预约数据开台
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="tableNo"></param>
        /// <param name="reservaNo"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        [HttpGet]
        public APIResult ReservationOperTable(string uuid, string tableNo, string reservaNo, string operId)
        {
            // Opens the table from an existing local reservation number.
            return _reservationService.ReservationOperTable(uuid, tableNo, reservaNo, operId);
        }

        /// <summary>
        /// 三方数据管理数据操作桌台（开台）
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="wct3ResNo"></param>
        /// <param name="tableNo"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        [HttpGet]
        public APIResult Wct3ReservationToLocalRes(string uuid, string wct3ResNo, string tableNo, string operId)
        {
            // Turns a third-party reservation into a local one on the given table.
            return _reservationService.Wct3ReservationToLocalRes(uuid, wct3ResNo, tableNo, operId);
        }

        /// <summary>
        /// 查询预约设置模块的设置
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public APIResult QueryReservationSettingInfo()
        {
            // Takes no arguments, so the same settings come back for every caller.
            return _reservationService.QueryReservationSettingInfo();
        }
    }
}
