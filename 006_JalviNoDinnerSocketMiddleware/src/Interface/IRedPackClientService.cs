using System.Collections.Generic;
using JALVINO.BCP;
using JalviNo.Dinner.SocketMiddleware.Model;

namespace JalviNo.Dinner.SocketMiddleware.Interface
{
    /// <summary>
    /// 类名：IRedPackClientService
    /// 描述：供电视使用，包括查询交易记录，提现申请
    /// </summary>
    public interface IRedPackClientService : ISocketServiceBase
    {
        /// <summary>
        /// 查询交易记录
        /// </summary>
        /// <param name="memberno">微会员</param>
        /// <param name="pageIndex">页码从1开始</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="queryType">类型 0：余额交易记录 1：余额提现记录</param>
        /// <returns></returns>
        APIResult QueryTradeInfos(string memberno, int pageIndex, int pageSize, string queryType);

        /// <summary>
        /// 提现
        /// </summary>
        /// <param name="tradeid">交易编号</param>
        /// <param name="appid">公众号</param>
        /// <param name="sub_openid">会员openid</param>
        /// <param name="sxid">操作人</param>
        /// <param name="memberno">会员编号</param>
        /// <param name="membername">会员昵称</param>
        /// <param name="isretry">是否重试</param>
        /// <returns></returns>
        APIResult SendCash(string tradeid,string appid, string sub_openid, string sxid, string memberno, string membername, bool isretry);

        /// <summary>
        /// 获取SendCashRecord中提现成功的那个数据
        /// </summary>
        /// <param name="tradeid"></param>
        /// <returns></returns>
        SendCashRecord GetSendCashTradeInfoForSuccess(string tradeid);
        /// <summary>
        /// 提现,成功时同步减本地库存
        /// </summary>
        /// <param name="tradeinfo"></param>
        /// <returns></returns>
        APIResult SubCashAmount(SendCashRecord tradeinfo);
        /// <summary>
        /// 更新SendCash表
        /// </summary>
        /// <param name="tradeinfo"></param>
        /// <returns></returns>
        APIResult UpdateSendCash(SendCashRecord tradeinfo);

        /// <summary>
        /// 手机端绑定工号
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        APIResult BindEmp(EmpBindInfo info);

        /// <summary>
        /// 获取是否要运行红包
        /// </summary>
        /// <returns></returns>
        List<EmployeeRedPackage> GetEmployeeRedPackage();

        /// <summary>
        /// Updates the count for the red packet identified by redpagno.
        /// </summary>
        void RedPagageCntUpdate(string redpagno);

        /// <summary>
        /// Records the outcome of an employee red packet: the result, its reason, the packet number
        /// and the order number.
        /// </summary>
        void EmpRedPagageUpdate(string result, string reason, string redpagno, string orderno);

        /// <summary>
        /// Returns the WeChat red packets to process.
        /// </summary>
        List<WXRedPackage> GetWXRedPackage();

        /// <summary>
        /// Updates the WeChat red packet count, keyed by the pair of branch number and payment
        /// number.
        /// </summary>
        void WXRedPagageCntUpdate(string branchno, string payno);

        /// <summary>
        /// Sets the flag on the WeChat red packet keyed by branch number and payment number.
        /// </summary>
        void WXRedPagageFlag(string branchno, string payno);

        /// <summary>
        /// Records one payout line for a WeChat red packet. The line is addressed by branch,
        /// payment number, order number and the integer order, and it carries the amount, status
        /// and openid.
        /// </summary>
        void WXRedPagageDetailFlag(string branchno, string payno, string orderno, int intorder, decimal amount, string status, string openid);
    }
}
