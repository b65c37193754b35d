using JalviNo.Dinner.MobileShop.NetworkMiddleware.Model;
using System.Collections.Generic;
namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface
{
    /// <summary>
    /// 库存相关
    /// </summary>
    public interface IStockServices : IBaseBusiness
    {
        /// <summary>
        /// 退货单列表--查询
        /// </summary>
        /// <returns></returns>
        APIResult QueryRefundSheet();
        /// <summary>
        /// 退货单列表--查看详情
        /// </summary>
        /// <param name="sheetNo"></param>
        /// <returns></returns>
        APIResult GetRefundSheetInfoByNo(string sheetNo);
        /// <summary>
        /// 保存退货单
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        APIResult SaveRefundSheet(ThMaster data);
        /// <summary>
        /// 退货单列表--审核
        /// </summary>
        /// <param name="sheetNo"></param>
        /// <returns></returns>
        APIResult AuthRefundSheet(string sheetNo, string operId);
        /// <summary>
        /// 退货单列表--取消
        /// </summary>
        /// <param name="sheetNo"></param>
        /// <returns></returns>
        APIResult CancelRefundSheet(string sheetNo, string operId);
        /// <summary>
        /// 库存单据参考采购价
        /// </summary>
        /// <param name="materialNos"></param>
        /// <returns></returns>
        APIResult GetDistributionPrice(string materialNos);
        /// <summary>
        /// 获取仓管员
        /// </summary>
        /// <returns></returns>
        APIResult GetWarehouseKeeper();
        /// <summary>
        /// 获取要货收货单-未完成
        /// </summary>
        /// <returns></returns>
        APIResult GetReceivedOrderData();
        /// <summary>
        /// 保存 验货单
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        APIResult SaveYHsheet(YhMaster data);
        /// <summary>
        /// 查询 验货单列表查看
        /// </summary>
        /// <returns></returns>
        APIResult GetYHsheet();
        /// <summary>
        /// 验货明细 （按SheetNo）
        /// </summary>
        /// <param name="SheetNo"></param>
        /// <returns></returns>
        APIResult GetYHsheetDetail(string SheetNo);
        /// <summary>
        /// 验货明细 （按 物料编号 + 收货单号）
        /// </summary>
        /// <param name="SheetNo">收货单号</param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        APIResult GetYHsheetDetail2(string SheetNo,string pageIndex,string pageSize);
        /// <summary>
        /// 审核 验货单列表查看
        /// </summary>
        /// <param name="sheetNo"></param>
        /// <returns></returns>
        APIResult AuthYHSheet(string branchNo, string sheetNo, string operId);
        /// <summary>
        /// 作废 验货单列表查看
        /// </summary>
        /// <param name="sheetNo"></param>
        /// <returns></returns>
        APIResult CancelYHSheet(string branchNo, string sheetNo, string operId);
        /// <summary>
        /// 获取 验货单参考采购价
        /// </summary>
        /// <returns></returns>
        APIResult GetYHDistributionPrice(string branchNo, string marterialnos, string operId);
        /// <summary>
        /// 门店收货  -  门店查询 收货单  列表 （包含审核退回）
        /// </summary>
        /// <returns></returns>
        APIResult GetSHsheet(string branchNo);
        /// <summary>
        /// 门店收货  -  门店查询 收货单  详情
        /// </summary>
        /// <returns></returns>
        APIResult GetSHDetail(string branchNo, string sheetNo);
        /// <summary>
        /// 门店盘点 --- 保存 
        /// </summary>
        /// <returns></returns>
        APIResult SavePDsheet(PdMaster data);
        /// <summary>
        /// 门店盘点 --- 查看 
        /// </summary>
        /// <returns></returns>
        APIResult GetPDsheet();
        /// <summary>
        /// 门店盘点 --- 查看详情 
        /// </summary>
        /// <returns></returns>
        APIResult GetPDsheetDetail(string SheetNo);

        /// <summary>
        /// 门店盘点--- 审核
        /// </summary>
        /// <param name="sheetNo"></param>
        /// <returns></returns>
        APIResult AuthPDSheet(string branchNo, string sheetNo, string operId);
        /// <summary>
        /// Form of AuthPDSheet that also takes a department number.
        /// </summary>
        APIResult AuthPDSheetNew(string branchNo, string sheetNo, string deptNo, string operId);
        /// <summary>
        /// 门店盘点--- 取消
        /// </summary>
        /// <param name="sheetNo"></param>
        /// <returns></returns>
        APIResult CancelPDSheet(string branchNo, string sheetNo, string operId);
        /// <summary>
        /// 门店库存查询
        /// </summary>
        /// <param name="DeptNo"></param>
        /// <returns></returns>
        APIResult ManagerQueryBranchStockSelect(string DeptNo);
        /// <summary>
        /// 调价单保存
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        APIResult SavePriceAdjustSheet(YhMaster data);
        /// <summary>
        /// 调价单列表 查看
        /// </summary>
        /// <param name="branchNo"></param>
        /// <returns></returns>
        APIResult QueryAdjustSheet(string branchNo);
        /// <summary>
        /// 调价单 查看详情
        /// </summary>
        /// <param name="branchNo"></param>
        /// <param name="sheetNo"></param>
        /// <returns></returns>
        APIResult GetAdjustSheetByNo(string branchNo, string sheetNo);
        /// <summary>
        /// 调价单列表 审核
        /// </summary>
        /// <param name="branchNo"></param>
        /// <param name="sheetNo"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult ApproveAdjustSheet(string branchNo, string sheetNo, string operId);
        /// <summary>
        /// 调价单列表 取消
        /// </summary>
        /// <param name="branchNo"></param>
        /// <param name="sheetNo"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult CancelAdjustSheet(string branchNo, string sheetNo, string operId);

        /// <summary>
        /// 查询库存
        /// </summary>
        /// <param name="ItemBigClsNo"></param>
        /// <param name="ItemSmallClsNo"></param>
        /// <param name="ItemCode"></param>
        /// <param name="WarehouseNo"></param>
        /// <param name="FilterContent"></param>
        /// <param name="PageIndex"></param>
        /// <param name="PageSize"></param>
        /// <returns></returns>
        APIResult QueryStockSelect(string ItemBigClsNo, string ItemSmallClsNo, string ItemCode, string WarehouseNo, string FilterContent,
            int PageIndex, int PageSize);
        /// <summary>
        /// 出库单-获取列表 
        /// </summary>
        /// <param name="BranchNo">门店code 也就是BranchNo(select * from data_branchinfo)</param>
        /// <param name="BM">单别 需要动态获取：select * from billno_syntax where model='material' and modelkind='ck'</param>
        /// <param name="Type">单据状态 1：已审核 2：未审核 </param>
        /// <returns></returns>
        APIResult GetCKSheet(string BranchNo, string BM,string Type);
        /// <summary>
        /// 出库单详情
        /// </summary>
        /// <param name="SheetNo"></param> 
        /// <param name="BranchNo"></param>
        /// <param name="deptNo">默认中央营业库</param>
        /// <returns></returns>
        APIResult GetCKSheetDetail(string SheetNo, string BranchNo, string deptNo);
        /// <summary>
        /// 出库单保存
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        APIResult SaveCKSheet(CkMaster data);
        /// <summary>
        /// 出库单审核
        /// </summary>
        /// <returns></returns>
        APIResult AuthCKSheet(string branchNo, string sheetNo, string operId);
        /// <summary>
        /// 出库单反审核
        /// </summary>
        /// <returns></returns>
        APIResult UnAuthCKSheet(string branchNo, string sheetNo);
        /// <summary>
        /// 出库单取消
        /// </summary>
        /// <returns></returns>
        APIResult CancelCKSheet(string branchNo, string sheetNo, string operId);
        /// <summary>
        /// 查看库存最新数据
        /// </summary>
        /// <returns></returns>
        APIResult GetCheckList(string branchNo);
        /// <summary>
        /// 入库单-获取列表 
        /// </summary>
        /// <param name="BranchNo">门店code 也就是BranchNo(select * from data_branchinfo)</param>
        /// <returns></returns>
        APIResult GeRKSheet(string BranchNo);
        /// <summary>
        /// 入库单详情
        /// </summary>
        /// <param name="SheetNo"></param> 
        /// <returns></returns>
        APIResult GetRKSheetDetail(string SheetNo, string BranchNo, string isRefreshPrice);
        /// <summary>
        /// 入库单保存
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        APIResult SaveRKSheet(RkMaster data);
        /// <summary>
        /// 入库单审核
        /// </summary>
        /// <returns></returns>
        APIResult AuthRKSheet(string branchNo, string sheetNo, string operId);
        /// <summary>
        /// 入库单取消
        /// </summary>
        /// <returns></returns>
        APIResult CancelRKSheet(string branchNo, string sheetNo, string operId);
        /// <summary>
        /// 转货单保存
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        APIResult SaveShSheet(ShMaster data);
        /// <summary>
        /// 转货单审核
        /// </summary>
        /// <returns></returns>
        APIResult AuthShSheet(string branchNo, string sheetNo, string operId);
        /// <summary>
        /// 转货单取消
        /// </summary>
        /// <returns></returns>
        APIResult CancelShSheet(string branchNo, string sheetNo, string operId);

        /// <summary>
        /// 沽清获取原材料
        /// </summary>
        /// <param name="dishModels"></param>
        /// <returns></returns>
        APIResult GetItemSelectedMaterial(List<PosDishModel> dishModels);
        /// <summary>
        /// Service providers for direct stock sheets.
        /// </summary>
        APIResult GetServiceProviderList();
        /// <summary>
        /// Lists direct stock sheets.
        /// </summary>
        APIResult GetDirectStockSheet();
        /// <summary>
        /// A direct sheet is looked up by both its sheet number and its provider number.
        /// </summary>
        APIResult GetDirectStockSheetDetail(string sheetNo,string providerNo);
        /// <summary>
        /// Saves a direct stock sheet.
        /// </summary>
        APIResult SaveDirectStockSheet(DirectMaster data);
        /// <summary>
        /// Approves a direct stock sheet. Unlike most sheet methods here, it takes no branch
        /// number.
        /// </summary>
        APIResult AuthDirectStockSheet(string sheetNo, string operId);
        /// <summary>
        /// Cancels a direct stock sheet, with no branch number.
        /// </summary>
        APIResult CancelDirectStockSheet(string sheetNo, string operId);

        /// <summary>
        /// Lists purchase sheets.
        /// </summary>
        APIResult GetStockPurchaseSheet();
        /// <summary>
        /// isRefreshPrice is a string flag, as in GetRKSheetDetail.
        /// </summary>
        APIResult GetStockPurchaseSheetDetail(string sheetNo, string isRefreshPrice);
        /// <summary>
        /// Saves a purchase sheet.
        /// </summary>
        APIResult SaveStockPurchaseSheet(PurchaseMaster data);
        /// <summary>
        /// Approves a purchase sheet.
        /// </summary>
        APIResult AuthStockPurchaseSheet(string sheetNo, string operId);
        /// <summary>
        /// Cancels a purchase sheet.
        /// </summary>
        APIResult CancelStockPurchaseSheet(string sheetNo, string operId);
    }
}
