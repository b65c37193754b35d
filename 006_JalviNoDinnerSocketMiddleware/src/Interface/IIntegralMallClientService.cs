using System;
using JALVINO.BCP;
using JalviNo.Dinner.SocketMiddleware.Model;

namespace JalviNo.Dinner.SocketMiddleware.Interface
{
    /// <summary>
    /// 积分商城
    /// </summary>
    public interface IIntegralMallClientService : ISocketServiceBase
    {
        /// <summary> 
        /// 生成订单
        /// </summary> 
        APIResult CreateOrderNoPay(WxSimMiddleOrder pushWxSimOrder);

        /// <summary> 
        /// 订单详情
        /// </summary> 
        APIResult GetOrderDetail(string order_sn);

        /// <summary> 
        /// 订单列表
        /// </summary> 
        APIResult GetOrders(string userid, DateTime? begindata, DateTime? enddata);

        /// <summary> 
        /// 保存订单
        /// </summary> 
        APIResult SaveNewOrder(JFSCNewMiddleOrder order);
        /// <summary> 
        /// 订单退货
        /// </summary> 
        APIResult ApplyRefund(string order_sn, string apply_mark);
    }
}
