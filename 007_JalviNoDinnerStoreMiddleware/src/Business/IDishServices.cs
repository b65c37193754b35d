using System.Collections.Generic;
using JalviNo.Dinner.Store.Middleware.Models;

namespace JalviNo.Dinner.Store.Middleware.Business
{
    /// <summary>
    /// Dish, discount, stock, table and recharge-gift management for a branch.
    /// </summary>
    public interface IDishServices
    {
        #region 【菜品管理】
        /// <summary>
        /// 获取菜品库菜品列表
        /// </summary>
        /// <param name="operId"></param>
        /// <param name="branchNo"></param>
        /// <param name="tenantId"></param>
        /// <returns></returns>
        object GetSeriesList(string operId, string branchNo, string tenantId);

        /// <summary>
        /// 获取菜品列表
        /// </summary>
        /// <param name="operId"></param>
        /// <param name="branchno"></param>
        /// <param name="tenantId"></param>
        /// <returns></returns>
        object GetDishList(string operId, string branchno, string tenantId);

        /// <summary>
        /// 删除菜品列表
        /// </summary>
        /// <param name="operId"></param>
        /// <param name="branchNo"></param>
        /// <param name="tenantId"></param>
        /// <returns></returns>
        WebResponseModel DeleteDish(string operId, string tenantId, string branchno, string dishId);

        /// <summary>
        /// 添加,修改菜品
        /// </summary>
        /// <param name="operId"></param>
        /// <param name="branchno"></param>
        /// <param name="tenantId"></param>
        /// <returns></returns>
        WebResponseModel DishAction(string operId, string branchno, string tenantId, Dish dishModel);

        /// <summary>
        /// 获取菜品编码
        /// </summary>
        /// <param name="operId"></param>
        /// <param name="branchno"></param>
        /// <param name="tenantId"></param>
        /// <returns></returns>
        string GetDishCode(string branchno, string tenantId);


        #endregion




        #region 【单品折扣（即时特价）】
        /// <summary>
        /// 单品折扣列表数据
        /// </summary>
        /// <param name="operId"></param>
        /// <param name="branchNo"></param>
        /// <param name="tenantId"></param>
        /// <returns></returns>
        object GetItemSpecialOfferData(string operId, string branchNo, string tenantId, string beginDate, string endDate);
        /// <summary>
        /// 新增单品折扣
        /// </summary>
        /// <param name="operId"></param>
        /// <param name="branchNo"></param>
        /// <param name="tenantId"></param>
        /// <param name="specialList"></param>
        /// <returns></returns>
        WebResponseModel AddItemSpecialOffer(string operId, string branchno, string tenantId, SpecialSheetModel specialList);
        /// <summary>
        /// 停用单品折扣
        /// </summary>
        /// <param name="operId"></param>
        /// <param name="branchNo"></param>
        /// <param name="tenantId"></param>
        /// <param name="itemID"></param>
        /// <returns></returns>
        WebResponseModel StopSpecialOffer(string operId, string branchno, string tenantId, string masterId, string dishId);
        #endregion


        /// <summary>
        /// 库存盘点
        /// </summary>
        /// <param name="operId"></param>
        /// <param name="branchno"></param>
        /// <param name="tenantId"></param>
        /// <param name="serachType"></param>
        /// <param name="categoryId"></param>
        /// <returns></returns>
        object StockQuery(string operId, string branchno, string tenantId, string serachType, string categoryId);


        #region 【2020年3月新需求：桌台统计、池台明细、估清管理、充值赠送】



        /// <summary>
        /// 桌台统计
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchno"></param>
        /// <returns></returns>
        object QueryTableStatistics(string operId, string branchno, string tenantId);

        /// <summary>
        /// 桌台明细
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchno"></param>
        /// <returns></returns>
        List<TableDetail> QueryTableDetail(string branchno, string tenantId);

        /// <summary>
        /// 估清管理
        /// </summary>
        /// <param name="operId"></param>
        /// <param name="branchno"></param>
        /// <param name="tenantId"></param>
        /// <returns></returns>
        object QueryWarnItemList(string operId, string branchno, string tenantId);

        /// <summary>
        /// 添加估清
        /// </summary>
        /// <param name="operId"></param>
        /// <param name="branchno"></param>
        /// <param name="tenantId"></param>
        /// <param name="warnItems"></param>
        /// <returns></returns>
        WebResponseModel AddWarn(string operId, string branchno, string tenantId, List<WarnModel> warnItems);

        /// <summary>
        /// 取消估清
        /// </summary>
        /// <param name="operId"></param>
        /// <param name="branchno"></param>
        /// <param name="tenantId"></param>
        /// <param name="dishIdList"></param>
        /// <returns></returns>
        WebResponseModel CancelWarn(string operId, string branchno, string tenantId, string dishId);


        /// <summary>
        /// Dates and type are passed as strings; the implementation does the parsing.
        /// </summary>
        object DishSaleTotal(string branchno, string tenantId, string begin, string end, string type);


        /// <summary>
        /// 获取充值赠送单
        /// </summary>
        /// <param name="branchno"></param>
        /// <param name="tenantId"></param>
        /// <param name="sheetName"></param>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        WebResponseModel GetRechargeSheetData(string branchno, string tenantId, string sheetName, string begin, string end);

        /// <summary>
        /// 添加充值赠送单
        /// </summary>
        /// <param name="sheetParam"></param>
        /// <returns></returns>
        WebResponseModel AddRechargePressent(RechargePresentSheet sheetParam);

        /// <summary>
        /// 充值赠送单启用禁用
        /// </summary>
        /// <param name="branchno"></param>
        /// <param name="tenantId"></param>
        /// <param name="sheeId"></param>
        /// <param name="operId"></param>
        /// <param name="enableState"></param>
        /// <param name="doType"></param>
        /// <returns></returns>
        WebResponseModel RechargePressentEanble(string branchno, string tenantId, string sheeId, string operId, string enableState, string doType);
        #endregion

    }

}
