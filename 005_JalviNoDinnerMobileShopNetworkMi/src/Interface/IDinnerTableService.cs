/*
 * Declares the dining service's table operations: locking, opening, editing, cancelling, merging
 * and moving tables, urging, calling and weighing dishes, querying tables and their dishes,
 * refunds and waiter calls. Many operations come in pairs: the Share-prefixed twin adds wayNo and
 * billNo arguments to address one bill among those sharing a table, while the plain form names the
 * table by tableNo alone. Every member returns an APIResult, and the interface also inherits
 * IBaseBusiness.
 */
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Model;

namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface
{
    /// <summary>
    /// 餐厅桌台服务
    /// </summary>
    public interface IDinnerTableService : IBaseBusiness
    {
        /// <summary>
        /// The lock is taken with a billNo, but ReleaseTableLock takes only tableNo, so a release
        /// names the table and not the bill.
        /// </summary>
        APIResult TableLock(string uuid, string tableNo, string billNo);
        /// <summary>
        /// Takes only uuid and tableNo, so it can run before OpenTable, which also needs billno,
        /// personNum and operId.
        /// </summary>
        APIResult OpenTableCheck(string uuid, string tableNo);
        /// <summary>
        /// The caller supplies billno here; OpenTable does not return it as an input.
        /// </summary>
        APIResult OpenTable(string uuid, string billno, string tableNo, int personNum, string remark, string operId, bool isReserve, string original);

        /// <summary>
        /// Same arguments as OpenTable, plus wayNo to pick the position on a shared table.
        /// </summary>
        APIResult OpenShareTable(string uuid, string billno, string tableNo, string wayNo, int personNum, string remark, string operId, bool isReserve, string original);
        APIResult ModifyOpenedTable(string uuid, string tableNo, int preson, string bookNo, string operId, string markid, string waiter, string memo);
        /// <summary>
        /// Unlike ModifyOpenedTable, this form also takes billNo and manualBillNo.
        /// </summary>
        APIResult ModifyShareOpenedTable(string uuid, string tableNo, string wayNo, string billNo, int preson, string bookNo, string operId, string markid, string waiter, string memo, string manualBillNo);
        APIResult CancelOpenedTable(string uuid, string tableNo, string billNo, string operId);
        APIResult CancelOpenedShareTable(string uuid, string tableNo, string wayNo, string billno, string operId);
        /// <summary>
        /// Only the main and sub table numbers are given; the share form needs way and bill on both
        /// sides.
        /// </summary>
        APIResult MergeTable(string uuid, string mainTableNo, string subTableNo, string operId);
        APIResult MergeShareTable(string uuid, string mainTableNo, string mainWayNo, string mainBillNo, string subTableNo, string subWayNo, string subBillNo, string operId);
        APIResult ChangeTable(string uuid, string originalTableNo, string newTableNo, string operId);
        /// <summary>
        /// The source is given as table, way and bill, but the target only as targetTableNo.
        /// </summary>
        APIResult ChangeShareTable(string uuid, string tableNo, string wayNo, string billNo, string targetTableNo, string operId);

        /// <summary>
        /// Targets one dish by dishno and dishIntId; UrgeDishes below covers the whole table.
        /// </summary>
        APIResult UrgeOneDish(string uuid, string tableNo, string operId, string dishno, string dishIntId);
        APIResult ShareUrgeOneDish(string uuid, string tableNo, string wayNo, string billNo, string operId, string dishno, string dishIntId);

        APIResult UrgeDishes(string uuid, string tableNo, string operId);
        APIResult ShareUrgeDishes(string uuid, string tableNo, string wayNo, string billNo, string operId);

        /// <summary>
        /// Calls every dish on the table; CallDish and CallDishesByTypes narrow this to one dish or
        /// to chosen types.
        /// </summary>
        APIResult CallAllDishes(string uuid, string tableNo, string operId);
        APIResult ShareCallAllDishes(string uuid, string tableNo, string wayNo, string billNo, string operId);

        /// <summary>
        /// The isAfter flag recurs in the ready-dish, dish-type and table-state queries and in
        /// their share forms.
        /// </summary>
        APIResult GetTableDishs(string uuid, string tableNo, bool isAfter);
        APIResult GetShareTableDishs(string uuid, string tableNo, string wayNo, string billNo, bool isAfter);

        /// <summary>
        /// Unlike its neighbours, this takes no uuid and needs bill, table and way numbers
        /// together.
        /// </summary>
        APIResult GetPrePayDishes(string bill_no, string table_no, string way_no);

        APIResult GetTableReadyDishs(string uuid, string tableNo, bool isAfter);
        APIResult GetShareTableReadyDishs(string uuid, string tableNo, string wayNo, string billNo, bool isAfter);
        APIResult CallDish(string uuid, string tableNo, string dishInitId, string dishNo, string operId);
        APIResult ShareCallDish(string uuid, string tableNo, string wayNo, string billNo, string dishInitId, string dishNo, string operId);
        /// <summary>
        /// 确定称重
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="tableNo"></param>
        /// <param name="dishInitId"></param>
        /// <param name="dishNo"></param>
        /// <param name="operId"></param>
        /// <param name="weight"></param>
        /// <returns></returns>
        APIResult ConfirmWeight(string uuid, string tableNo, string dishInitId, string dishNo, string operId, decimal weight);

        /// <summary>
        /// 确定称重
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="tableNo"></param>
        /// <param name="wayNo"></param>
        /// <param name="billNo"></param>
        /// <param name="dishInitId"></param>
        /// <param name="dishNo"></param>
        /// <param name="operId"></param>
        /// <param name="weight"></param>
        /// <returns></returns>
        APIResult ShareConfirmWeight(string uuid, string tableNo, string wayNo, string billNo, string dishInitId, string dishNo, string operId, decimal weight);

        /// <summary>
        /// 确定称重
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="tableNo"></param>
        /// <param name="wayNo"></param>
        /// <param name="billNo"></param>
        /// <param name="dishInitId"></param>
        /// <param name="dishNo"></param>
        /// <param name="operId"></param>
        /// <param name="weight"></param>
        /// <param name="price"></param>
        /// <returns></returns>
        APIResult ConfirmWeightAndPrice(string uuid, string tableNo, string wayNo, string billNo, string dishInitId, string dishNo, string operId, decimal weight,decimal price);

        /// <summary>
        /// Filters by table type, state and free text, and pages with pageIndex.
        /// </summary>
        APIResult GetTablesByCondition(string uuid, string tableType, string tableState, string filterValue, int pageIndex);
        /// <summary>
        /// Same as GetTablesByCondition, but filters by area instead of type.
        /// </summary>
        APIResult GetTablesByAreaCondition(string uuid, string tableArea, string tableState, string filterValue, int pageIndex);
        APIResult GetTableInfoByNo(string uuid, string tableno);
        APIResult GetShareTableInfoByNo(string uuid, string tableno, string billNo, string wayNo);
        APIResult GetTableDishTypes(string uuid, string tableNo, bool isAfter);
        APIResult GetShareTableDishTypes(string uuid, string tableNo, string wayNo, string billNo, bool isAfter);
        /// <summary>
        /// types is one string, so several dish types travel in a single argument.
        /// </summary>
        APIResult CallDishesByTypes(string uuid, string operId, string tableNo, string types);
        APIResult ShareCallDishesByTypes(string uuid, string operId, string tableNo, string wayNo, string billNo, string types);
        APIResult GetTableStateByNo(string uuid, string tableNo, bool isAfter);
        APIResult GetShareTableStateByNo(string uuid, string tableNo, string wayNo, string billNo, bool isAfter);
        /// <summary>
        /// QueryTableLockState below reads the lock by operId and tableNo.
        /// </summary>
        APIResult ReleaseTableLock(string tableNo);
        APIResult QueryTableLockState(string operId, string tableNo);
        /// <summary>
        /// Refunds every dish on one bill of a shared table and records a reason.
        /// </summary>
        APIResult ShareRefundAllDishes(string uuid, string tableNo, string wayNo, string billNo, string operId, string reason);
        APIResult RefundAllDishes(string uuid, string tableNo, string operId, string reason);
        /// <summary>
        /// Takes no operId, unlike the table-changing methods above.
        /// </summary>
        APIResult CallWaiter(string uuid, string table_no, string table_name);
        APIResult get_cust_info(string uuid, string table_no);
    }
}
