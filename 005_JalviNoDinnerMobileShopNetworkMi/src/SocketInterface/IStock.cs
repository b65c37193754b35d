/*
 * Stock sheet calls over the socket service. Each sheet kind (refund, YH, SH, PD, price adjust,
 * CK, RK, direct and purchase) has a list call, a detail call by sheet number, a save call taking
 * a master model, and approve and cancel calls taking the operator. Alongside them are calls for
 * warehouse keepers, service providers, distribution prices, stock queries and dish materials.
 */
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Model;
using JalviNo.SocketBase;
using System;
using System.Collections.Generic;

namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.SocketInterface
{
    public interface IStock : ISocketServiceBase
    {
        /// <summary>
        /// 退货单列表
        /// </summary>
        /// <returns></returns>
        APIResult QueryRefundSheet();

        /// <summary>
        /// Refund sheets, like direct and purchase sheets, are addressed without a branch number.
        /// </summary>
        APIResult GetRefundSheetInfoByNo(string sheetNo);

        APIResult SaveRefundSheet(ThMaster data);

        APIResult AuthRefundSheet(string sheetNo, string operId);
        APIResult CancelRefundSheet(string sheetNo, string operId);
        /// <summary>
        /// Takes material numbers as one string; GetYHDistributionPrice also takes branchNo and
        /// operId.
        /// </summary>
        APIResult GetDistributionPrice(string materialNos);
        /// <summary>
        /// Takes no arguments, like the list calls for refund, YH, PD, direct and purchase sheets.
        /// </summary>
        APIResult GetWarehouseKeeper();
        /// <summary>
        /// 获取收货单基本信息列表
        /// </summary>
        /// <returns></returns>
        APIResult GetReceivedOrderData();
        APIResult SaveYHsheet(YhMaster data);
        APIResult GetYHsheet();
        APIResult GetYHsheetDetail(string SheetNo);
        /// <summary>
        /// Same as GetYHsheetDetail but paged, with pageIndex and pageSize passed as strings,
        /// unlike the ints QueryStockSelect takes.
        /// </summary>
        APIResult GetYHsheetDetail2(string SheetNo, string pageIndex, string pageSize);
        APIResult AuthYHSheet(string branchNo, string sheetNo, string operId);
        APIResult CancelYHSheet(string branchNo, string sheetNo, string operId);
        APIResult GetYHDistributionPrice(string branchNo, string marterialnos, string operId);
        APIResult GetSHsheet(string branchNo);
        APIResult GetSHDetail(string branchNo, string sheetNo);
        APIResult SavePDsheet(PdMaster data);
        APIResult GetPDsheet();
        APIResult GetPDsheetDetail(string SheetNo);
        APIResult AuthPDSheet(string branchNo, string sheetNo, string operId);
        /// <summary>
        /// Differs from AuthPDSheet only by the added deptNo.
        /// </summary>
        APIResult AuthPDSheetNew(string branchNo, string sheetNo, string deptNo, string operId);
        APIResult CancelPDSheet(string branchNo, string sheetNo, string operId);


        /// <summary>
        /// Takes only a department number, unlike QueryStockSelect with its class, item, warehouse
        /// and page filters.
        /// </summary>
        APIResult ManagerQueryBranchStockSelect(string DeptNo);

        /// <summary>
        /// Takes the same YhMaster model as SaveYHsheet.
        /// </summary>
        APIResult SavePriceAdjustSheet(YhMaster data);

        APIResult QueryAdjustSheet(string branchNo);
        APIResult GetAdjustSheetByNo(string branchNo, string sheetNo);
        APIResult ApproveAdjustSheet(string branchNo, string sheetNo, string operId);
        APIResult CancelAdjustSheet(string branchNo, string sheetNo, string operId);
        /// <summary>
        /// 库存查询
        /// </summary>
        /// <param name="ItemBigClsNo"></param>
        /// <param name="ItemSmallClsNo"></param>
        /// <param name="ItemCode"></param>
        /// <param name="WarehouseNo"></param>
        /// <param name="FilterContent">查询条件</param>
        /// <param name="PageIndex"></param>
        /// <param name="PageSize"></param>
        /// <returns></returns>
        APIResult QueryStockSelect(string ItemBigClsNo, string ItemSmallClsNo, string ItemCode, string WarehouseNo, string FilterContent, int PageIndex, int PageSize);

        APIResult GetCKSheet(string BranchNo, string BM, string Type);
        APIResult GetCKSheetDetail(string SheetNo, string BranchNo, string deptNo);
        APIResult SaveCKSheet(CkMaster data);
        APIResult AuthCKSheet(string branchNo, string sheetNo, string operId);
        /// <summary>
        /// UnAuthCKSheet takes no operId, while AuthCKSheet and CancelCKSheet do; CK is the only
        /// kind here with an un-approve call.
        /// </summary>
        APIResult UnAuthCKSheet(string branchNo, string sheetNo);
        APIResult CancelCKSheet(string branchNo, string sheetNo, string operId);
        APIResult GetCheckList(string branchNo);


        /// <summary>
        /// The list call is named GeRKSheet; its detail call, like GetStockPurchaseSheetDetail,
        /// takes an isRefreshPrice string.
        /// </summary>
        APIResult GeRKSheet(string BranchNo);
        APIResult GetRKSheetDetail(string SheetNo, string BranchNo, string isRefreshPrice);
        APIResult SaveRKSheet(RkMaster data);
        APIResult AuthRKSheet(string branchNo, string sheetNo, string operId);
        APIResult CancelRKSheet(string branchNo, string sheetNo, string operId);
        /// <summary>
        /// SH sheets save and approve through calls taking ShMaster or sheetNo, while GetSHsheet
        /// and GetSHDetail read them by branch.
        /// </summary>
        APIResult SaveShSheet(ShMaster data);
        APIResult AuthShSheet(string branchNo, string sheetNo, string operId);
        APIResult CancelShSheet(string branchNo, string sheetNo, string operId);
        /// <summary>
        /// 根据菜品查询相关私房物料
        /// </summary>
        /// <param name="dishModels"></param>
        /// <returns></returns>
        APIResult GetItemSelectedMaterial(List<PosDishModel> dishModels);


        /// <summary>
        /// Provider list; GetDirectStockSheetDetail takes a providerNo along with the sheet number.
        /// </summary>
        APIResult GetServiceProviderList();

        /// <summary>
        /// 获取直拨单列表
        /// </summary>
        /// <returns></returns>
        APIResult GetDirectStockSheet();
        APIResult GetDirectStockSheetDetail(string sheetNo, string providerNo);
        APIResult SaveDirectStockSheet(DirectMaster data);
        APIResult AuthDirectStockSheet(string sheetNo, string operId);
        APIResult CancelDirectStockSheet(string sheetNo, string operId);

        APIResult GetStockPurchaseSheet();
        APIResult GetStockPurchaseSheetDetail(string sheetNo, string isRefreshPrice);
        APIResult SaveStockPurchaseSheet(PurchaseMaster data);
        APIResult AuthStockPurchaseSheet(string sheetNo, string operId);
        APIResult CancelStockPurchaseSheet(string sheetNo, string operId);
    }
}
