/*
 * Table-side calls over the socket service: opening, changing, merging, modifying and cancelling
 * tables; reading a table's dishes, ready dishes, dish types and state; calling, urging and
 * refunding dishes; confirming weights; and paging tables by type or area. Most calls come in
 * pairs, where the Share form adds wayNo and billNo so that it names a bill on the table as well
 * as the table.
 */
using JalviNo.SocketBase;

namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.SocketInterface
{
    public interface ISocketTable : ISocketServiceBase
    {
        APIResult CallAllDishes(string uuid, string tableNo, string operId);
        APIResult ShareCallAllDishes(string uuid, string tableNo,string wayNo,string billNo,string operId);
        APIResult ChangeTable(string uuid, string tableNo, string targetTableNo, string operId);
        APIResult ChangeShareTable(string uuid, string tableNo, string wayNo, string billNo, string targetTableNo, string operId);
        APIResult GetClientData(string strParam);
        APIResult MergeTable(string uuid, string mainTableNo, string subTableNo, string operId);
        /// <summary>
        /// Both the main and the sub side carry their own wayNo and billNo, so a merge names two
        /// bills.
        /// </summary>
        APIResult MergeShareTable(string uuid, string mainTableNo, string mainWayNo, string mainBillNo, string subTableNo, string subWayNo, string subBillNo, string operId);
        APIResult ModifyTable(string uuid, string tableNo, int personNum, string remark, string operId);
        /// <summary>
        /// Unlike ModifyTable, this also takes manualBillNo.
        /// </summary>
        APIResult ModifyShareTable(string uuid, string tableNo, string wayNo, string billNo, int personNum, string remark, string operId ,string manualBillNo);
        /// <summary>
        /// billno is already passed here, so OpenShareTable adds only wayNo; original is a separate
        /// string in both.
        /// </summary>
        APIResult OpenTable(string uuid, string billno, string tableNo, int personNum, string remark, string operId,string original);
        APIResult OpenShareTable(string uuid, string billno, string tableNo, string wayNo, int personNum, string remark, string operId, string original);
        /// <summary>
        /// Urges one dish by dishno and dishIntId; UrgeDishes takes no dish arguments.
        /// </summary>
        APIResult UrgeOneDish(string uuid, string tableNo, string operId, string dishno, string dishIntId);
        APIResult ShareUrgeOneDish(string uuid, string tableNo , string wayNo , string billNo , string operId , string dishno , string dishIntId);
        APIResult UrgeDishes(string uuid, string tableNo, string operId);
        APIResult ShareUrgeDishes(string uuid, string tableNo, string wayNo, string billNo, string operId);
        /// <summary>
        /// CancelTable already takes billno, so its Share form adds only wayNo.
        /// </summary>
        APIResult CancelTable(string uuid, string tableNo,string billno, string operId);
        APIResult CancelShareTable(string uuid, string tableNo, string wayNo, string billno, string operId);
        APIResult GetTableDishs(string uuid, string tableNo, bool isAfter);
        APIResult GetShareTableDishs(string uuid, string tableNo,string wayNo,string billNo, bool isAfter);
        /// <summary>
        /// Uses snake_case names and no uuid, and has no plain form; it takes table, bill and way
        /// together.
        /// </summary>
        APIResult GetPrePayDishes(string bill_no, string table_no, string way_no);
        APIResult GetTableReadyDishs(string uuid, string tableNo, bool isAfter);
        APIResult GetShareTableReadyDishs(string uuid, string tableNo,string wayNo,string billNo, bool isAfter);
        APIResult CallDish(string uuid, string tableNo, string dishInitId, string dishNo, string operId);
        APIResult ShareCallDish(string uuid, string tableNo, string wayNo, string billNo, string dishInitId, string dishNo, string operId);
        /// <summary>
        /// weight is a decimal; ConfirmWeightAndPrice below also sets a decimal price and exists
        /// only in the shape that carries wayNo and billNo.
        /// </summary>
        APIResult ConfirmWeight(string uuid, string tableNo, string dishInitId, string dishNo, string operId, decimal weight);
        APIResult ShareConfirmWeight(string uuid, string tableNo, string wayNo, string billNo, string dishInitId, string dishNo, string operId, decimal weight);
        APIResult ConfirmWeightAndPrice(string uuid, string tableNo, string wayNo, string billNo, string dishInitId, string dishNo, string operId, decimal weight, decimal price);
        /// <summary>
        /// Filters by tableType with a pageIndex; GetTablesByAreaCondition takes the same arguments
        /// with tableArea in its place.
        /// </summary>
        APIResult GetTablesByCondition(string uuid, string tableType, string tableState, string filterValue,int pageIndex);
        APIResult GetTablesByAreaCondition(string uuid, string tableArea, string tableState, string filterValue, int pageIndex);
        APIResult GetTableInfoByNo(string uuid, string tableno);
        APIResult GetShareTableInfoByNo(string uuid, string tableno,string billNo, string wayNo);
        APIResult GetTableDishTypes(string uuid, string tableNo, bool isAfter);
        APIResult GetShareTableDishTypes(string uuid, string tableNo,string wayNo,string billNo, bool isAfter);
       
        /// <summary>
        /// Calls dishes by the types string rather than one dish or all dishes.
        /// </summary>
        APIResult CallDishesByTypes(string uuid, string operId, string tableNo, string types);
        APIResult ShareCallDishesByTypes(string uuid, string operId, string tableNo, string wayNo, string billNo, string types);
        /// <summary>
        /// 获取餐桌状态 isAfter 桌台是否已经清理
        /// </summary>
        /// <param name="tableNo"></param>
        /// <returns></returns>
        APIResult GetTableStateByNo(string uuid,string tableNo,bool isAfter);
        APIResult GetShareTableStateByNo(string uuid, string tableNo, string wayNo, string billNo, bool isAfter); 

        /// <summary>
        /// 释放桌台锁库存表锁
        /// </summary>
        /// <param name="tableNo"></param>
        /// <returns></returns>
        APIResult ReleaseTableLock(string tableNo);
        /// <summary>
        /// Takes operId along with tableNo, while ReleaseTableLock takes the table number alone.
        /// </summary>
        APIResult QueryTableLockState(string operId,string tableNo);

        /// <summary>
        /// Refund-all takes a reason string in both forms.
        /// </summary>
        APIResult ShareRefundAllDishes(string uuid, string tableNo, string wayNo, string billNo, string operId,string reason);
        APIResult RefundAllDishes(string uuid, string tableNo, string operId, string reason);

        /// <summary>
        /// Takes table_name as well as table_no, and no operId.
        /// </summary>
        APIResult CallWaiter(string uuid, string table_no, string table_name);

        APIResult get_cust_info(string uuid, string table_no);
    }
}
