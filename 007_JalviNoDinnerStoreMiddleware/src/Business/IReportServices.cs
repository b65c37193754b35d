using JalviNo.Dinner.Store.Middleware.Models;
using JalviNo.Dinner.Store.Middleware.Models.Reprot;

namespace JalviNo.Dinner.Store.Middleware.Business
{
    /// <summary>
    /// Report queries; the date bounds are strings parsed by the implementation.
    /// </summary>
    public interface IReportServices
    {
        /// <summary>
        /// 排行榜统计（时间排名）
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        object TimeStatistics(string tenantId, string branchId, string beginDate, string endDate);
        /// <summary>
        /// 商品统计（订单详情）
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        object OrderStatisticalDetail(OrderStatisticalDetailRequest request);

        /// <summary>
        /// 销售监控
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        object SaleMonitoring(string tenantId, string branchId, string beginDate, string endDate);

        /// <summary>
        /// 营业日报
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        object BusinessDay(string tenantId, string branchId, string beginDate, string endDate);


        /// <summary>
        /// 交班汇总报表
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        object JiaoBanReport(string tenantId, string branchId, string beginDate, string endDate);

        /// <summary>
        /// 交班汇总报表明细
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="masterId"></param>
        /// <returns></returns>
        object JiaoBanDetialReport(string tenantId, string branchId, string masterId);
        /// <summary>
        /// 排行榜（会员头像等显示）
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        object GetMember();

        /// <summary>
        /// 支付方式统计
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        object PaySummary(PaySummaryRequest request);

        /// <summary>
        /// 获取账单类型统计
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        object OrderChannel(BillTypeNumRequest request);

        /// <summary>
        /// 搞事情统计
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        object SpecLogActionCount(SpecLogTypeCountRequest request);

        /// <summary>
        /// 搞事情明细
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        object SpecLogList(SpecLogListRequest request);
    }

}
