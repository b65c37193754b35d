namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface
{
    /// <summary>
    /// Report queries for a business period. Most methods take a begin and end date plus the
    /// caller's uuid, and each returns its result wrapped in an APIResult.
    /// </summary>
    public interface IBusinessReportService : IBaseBusiness
    {
        /// <summary>
        /// 根据菜品查看
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="dtBegin"></param>
        /// <param name="dtEnd"></param>
        /// <param name="uuid"></param>
        /// <returns></returns>
        APIResult ReportDishSale(string dataType, System.DateTime dtBegin, System.DateTime dtEnd, string uuid);
        /// <summary>
        /// 查看结算记录
        /// </summary>
        /// <param name="dtBegin"></param>
        /// <param name="dtEnd"></param>
        /// <param name="uuid"></param>
        /// <returns></returns>
        APIResult ReportCheckout(string dataType, System.DateTime dtBegin, System.DateTime dtEnd,string uuid);
        /// <summary>
        /// 综合查询
        /// </summary>
        /// <param name="dtBegin"></param>
        /// <param name="dtEnd"></param>
        /// <param name="uuid"></param>
        /// <returns></returns>
        APIResult QuerySummaryInfo(System.DateTime dtBegin, System.DateTime dtEnd, string uuid);
        /// <summary>
        /// 营业总单
        /// </summary>
        /// <param name="dtBegin"></param>
        /// <param name="dtEnd"></param>
        /// <param name="filter"></param>
        /// <param name="uuid"></param>
        /// <returns></returns>
        APIResult GetBusinessSheetList(System.DateTime dtBegin, System.DateTime dtEnd, string filter, string uuid,string queryType);
        /// <summary>
        /// 营业总单菜品销售
        /// </summary>
        /// <param name="payno"></param>
        /// <returns></returns>
        APIResult GetBusinessSheetDishList(string payno);
        /// <summary>
        /// 获取交班数据
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="handoverType">交班类型 FULL：接班填写 PART：交班勾选'DayOfChange' </param>
        /// <param name="isAllowInputCash"></param>
        /// <param name="inputCash"></param>
        /// <param name="memo"></param>
        /// <returns></returns>
        APIResult GetHandoverData(string uuid, string handoverType, string isAllowInputCash, double inputCash, string memo);
        /// <summary>
        /// 交班
        /// </summary>
        /// <param name="handoverData"></param>
        /// <param name="uuid"></param>
        /// <returns></returns>
        APIResult Handover(object handoverData, string uuid);
        /// <summary>
        /// 获取扫码点单异常订单
        /// </summary>
        /// <param name="branchno"></param>
        /// <returns></returns>
        APIResult GetCodePayExceptionOrder(string branchno,int pageindex);
        /// <summary>
        /// 二次查询扫码点单异常订单
        /// </summary>
        /// <param name="key"></param>
        /// <param name="branchno"></param>
        /// <param name="payno"></param>
        /// <param name="billno"></param>
        /// <param name="out_trade_no"></param>
        /// <returns></returns>
        APIResult ReGetCodePayExceptionOrder(string key,string branchno, string payno, string billno, string out_trade_no);
        /// <summary>
        /// 设置扫码点单订单为支付成功
        /// </summary>
        /// <param name="branchno"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        APIResult SetCodePayExceptionOrderSuccess(string branchno, string key);
        /// <summary>
        /// 异常订单退款
        /// </summary>
        /// <param name="branchno"></param>
        /// <param name="key"></param>
        /// <param name="payway"></param>
        /// <param name="out_trade_no"></param>
        /// <param name="amt"></param>
        /// <returns></returns>
        APIResult CodePayExceptionOrderRefund(string branchno, string key,string payway,string out_trade_no, decimal amt);
        /// <summary>
        /// 查询异常订单信息
        /// </summary>
        /// <param name="out_trade_no"></param>
        /// <returns></returns>
        APIResult QueryExceptionOrderIfo(string out_trade_no);

        /// <summary>
        /// 查询云打印补单为止
        /// </summary>
        /// <param name="branchno"></param>
        /// <param name="pageindex"></param>
        /// <returns></returns>
        APIResult QueryCloudPrintExceptionOrder(string branchno, int pageindex);
        /// <summary>
        /// 补单
        /// </summary>
        /// <param name="branchno"></param>
        /// <param name="amt"></param>
        /// <param name="payno"></param>
        /// <param name="getfoodno"></param>
        /// <param name="payway_name"></param>
        /// <returns></returns>
        APIResult RePrintExceptionOrder(string branchno, decimal amt,string payno,string getfoodno, string payway_name);

        /// <summary>
        /// 查询门店对应的云打印机
        /// </summary>
        /// <param name="branchno"></param>
        /// <returns></returns>
        APIResult QueryCloudPrinterInfo(string branchno);
    }
}
