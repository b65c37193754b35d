using System;
using System.Collections.Generic;
using JALVINO.BCP;
using JalviNo.Dinner.SocketMiddleware.Model;

namespace JalviNo.Dinner.SocketMiddleware.Interface
{
    /// <summary>
    /// Contract for table reservations. ReserveId is the string key that ties state, info, update,
    /// cancel, order upload and return together.
    /// </summary>
    public interface IReserveClientService : ISocketServiceBase
    {
        /// <summary>
        /// 获取预定桌台信息
        /// </summary>
        /// <param name="begin"></param>
        /// <returns></returns>
        APIResult GetReserveStateList(DateTime begin);
        /// <summary>
        /// 获取时间段
        /// </summary>
        /// <returns></returns>
        APIResult GetShiBie(string ReserveDateTime);
        /// <summary>
        /// 获取桌型
        /// </summary>
        /// <returns></returns>
        APIResult GetTableType();
        /// <summary>
        /// 提交预定
        /// </summary>
        /// <returns></returns>
        APIResult SubmitReserve(ReserveTableInfo tableInfo);
        /// <summary>
        /// 修改预定
        /// </summary>
        /// <returns></returns>
        APIResult UpdateReserve(ReserveTableInfo tableInfo);
        /// <summary>
        /// 获取预定状态
        /// </summary>
        /// <param name="ReserveId"></param>
        /// <returns></returns>
        APIResult GetReserveState(string ReserveId);
        /// <summary>
        /// 获取预定信息
        /// </summary>
        /// <param name="ReserveId"></param>
        /// <returns></returns>
        APIResult GetReserveInfo(string ReserveId);
        /// <summary>
        /// 取消预订
        /// </summary>
        /// <param name="ReserveId"></param>
        /// <returns></returns>
        APIResult CancelReserve(string ReserveId);


        /// <summary>
        /// 上传预定订单
        /// </summary>
        /// <param name="list"></param>
        /// <param name="memos"></param>
        /// <returns></returns>
        APIResult Confirm(List<cybr_u_tmp_orderdish> list, List<cybr_u_orderdish_memo> memos, string ReserveId);
        /// <summary>
        /// 退房
        /// </summary>
        /// <param name="ReserveId"></param>
        /// <returns></returns>
        APIResult ReturnOrder(string ReserveId);
    }
}
