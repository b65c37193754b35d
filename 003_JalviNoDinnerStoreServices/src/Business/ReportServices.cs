/*
 * Builds the store's sales, payment, shift-handover and special-operation reports from SQL Server
 * tables for one tenant and, when a branch id other than empty or "0" is given, for one branch.
 * Each report method composes its SQL text with string.Format, putting parameter names such as
 * @tenantId into the placeholders. It runs the text through Dapper's db.Query with an anonymous
 * object carrying the values, turns the rows into a DataTable or a model list by a JSON round
 * trip, and reads or totals them in C#. TimeStatistics and BusinessDay sort rows into hour slots
 * with getTimeSpan, and PaySummary merges local payment totals with the payment platform's
 * statistics, fetched through m_jalvinoPayApiServices and mapped by ConvertToPaySummaryModel. The
 * methods share no state besides db and that field, so they can be called in any order, and every
 * public method except GetMember catches its exceptions, logs them and returns null, an empty
 * model or whatever it had filled so far.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JalviNo.Dinner.Store.Middleware.Models;
using JalviNo.Dinner.Store.Middleware.Business;
using JalviNo.Dinner.Store.Middleware.Models.Reprot;
using JalviNo.Dinner.Store.Middleware;
using Newtonsoft.Json;
using System.Data;
using Dapper;
using JalviNo.Dinner.Store.Services.ApiRelate.JalvinoPay;

namespace JalviNo.Dinner.Store.Services.Business
{
    /// <summary>
    /// Every report method builds its own queries and a fresh result object on each call. The only
    /// field declared here is the platform client m_jalvinoPayApiServices, and only PaySummary
    /// reads it.
    /// </summary>
    public class ReportServices : BaseService, IReportServices
    {
        //支付对账
        JalvinoPayApiServices m_jalvinoPayApiServices = new JalvinoPayApiServices();

        /// <summary>
        /// 时段统计
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public object TimeStatistics(string tenantId, string branchId, string beginDate, string endDate)
        {
            // Hour-slot report. It builds 24 fixed slots and runs one query that totals payments
            // per minute of the range. Each minute row then goes into the slot whose time of day
            // contains it, so the same hour on different days of the range adds into one slot.
            // Only slots that received rows are returned, followed by a summary row holding the
            // grand totals. When no row falls into any slot, or anything throws, the result is
            // null rather than an empty list.
            try
            {

                // One entry per hour, in hour order. Item stays null until a matching row is
                // found, and that null Item later decides whether the slot is returned at all.
                List<TimeStatisticsModel> TimeStatisticsList = new List<TimeStatisticsModel>();
                // i runs from 0 to 23. The branches below only format the label, and each produces
                // "HH:00-HH:00" with both hours zero-padded to two digits.
                for (int i = 0; i < 24; i++)
                {
                    // Hours 0 to 9 give a one-digit string, so the format supplies a leading "0";
                    // e.g. i = 5 gives "05:00-06:00".
                    if (i.ToString().Length < 2)
                    {
                        // At i = 9 the end hour 10 already has two digits, so only the start is
                        // padded and the label is "09:00-10:00". The general single-digit format
                        // would have produced "09:00-010:00".
                        if (i == 9)
                        {
                            TimeStatisticsList.Add(new TimeStatisticsModel() { TimeStr = string.Format("0{0}:00-{1}:00", i.ToString(), (i + 1).ToString()), Item = null });
                        }
                        else
                        {
                            // e.g. i = 0 gives "00:00-01:00".
                            TimeStatisticsList.Add(new TimeStatisticsModel() { TimeStr = string.Format("0{0}:00-0{1}:00", i.ToString(), (i + 1).ToString()), Item = null });
                        }
                    }
                    else
                    {
                        // The last slot cannot end at "24:00", which the DateTime parsing in
                        // getTimeSpan would reject, so it is labelled "23:00-23:59".
                        if (i == 23)
                        {
                            TimeStatisticsList.Add(new TimeStatisticsModel() { TimeStr = string.Format("{0}:00-{1}:59", i.ToString(), i.ToString()), Item = null });
                        }
                        else
                        {
                            // Two-digit hours need no padding, e.g. i = 14 gives "14:00-15:00".
                            TimeStatisticsList.Add(new TimeStatisticsModel() { TimeStr = string.Format("{0}:00-{1}:00", i.ToString(), (i + 1).ToString()), Item = null });
                        }
                    }
                }
                // CONVERT style 14 cut to 5 characters gives the time as "HH:mm", and style 121
                // cut to 16 gives date plus minute, so grouping on both yields one row per minute
                // per day. Amt adds only PayFlag 0 and 2 payments, with SaleWay 1 bills made
                // negative, and PayFlag 1 rows are filtered out completely. orderCount counts the
                // joined payment rows of that minute. The derived table ff has one row per bill,
                // grouped by Id and TenantId, so joining it does not multiply the payment rows.
                var sqlSb = string.Format(@"select
							    CONVERT(varchar(5), sm.OperDate, 14) as  OperTime,
								convert(varchar(16),sm.OperDate,121) as OperDate,
								count(sm.BillNo) as 'orderCount',
						        sum(CASE WHEN p.PayFlag IN(0,2) THEN CASE sm.SaleWay WHEN 1 THEN -ABS(PayAmt) ELSE PayAmt END ELSE 0 END )as Amt--付款金额(实收金额,找零情况所以多一列付款金额)
						        FROM PayFlowsBak p WITH(NOLOCK)
                                INNER JOIN SaleMastersBak sm WITH(NOLOCK)ON  P.MasterId = sm.Id  AND p.TenantId = sm.TenantId
                                LEFT JOIN Payments pm ON  pm.Id = p.PaymentId
                                LEFT OUTER JOIN Currencies c  ON  p.CurrencyId = c.Id  AND p.TenantId = c.TenantId
                                LEFT OUTER JOIN Branchs b ON  b.Id = sm.BranchId AND b.TenantId = sm.TenantId
                                LEFT OUTER JOIN Operators o ON  o.Id = sm.OperId AND o.TenantId = sm.TenantId
                                LEFT OUTER JOIN Members m ON  sm.MemberId = m.Id AND sm.TenantId = m.TenantId
                                LEFT OUTER JOIN (SELECT sm.Id,sm.TenantId,
                                SUM(f.OriginalPrice*f.Qty+f.OriginalFlavorAddAmount+ISNULL(f.IngredientAmount,0)) AS OriginalAmount,
                                SUM(CASE WHEN f.DiscountType=5 THEN 1 ELSE 0 END) AS IsGift, --是否赠送标识
                                SUM(CASE WHEN f.DiscountType IN (2,3,4) THEN 1 ELSE 0 END) AS IsChangePrice, --是否改价菜标识
                                SUM(CASE WHEN f.ItemId=-1 THEN 1 ELSE 0 END) AS IsTempItem,--是否临时菜标识
                                SUM(CASE WHEN f.ItemSaleType=1 THEN 1 ELSE 0 END) AS IsPackage--是否套餐标识
                                FROM dbo.SaleMastersBak AS sm WITH(NOLOCK)
                                LEFT JOIN dbo.SaleFlowsBak AS f WITH(NOLOCK) ON sm.Id=f.MasterId AND sm.TenantId=f.TenantId
                                WHERE f.ItemSaleType<>2 AND f.Qty <> 0 AND sm.TenantId={0} AND (sm.OperDate BETWEEN {1} AND {2})
                                GROUP BY sm.Id,sm.TenantId) AS ff ON sm.Id=ff.Id AND sm.TenantId=ff.TenantId
                                WHERE  1 = 1
                                AND sm.TenantId={0} AND (sm.OperDate BETWEEN {1} AND {2})
                                AND p.PayFlag != 1 
                                     ", "@tenantId", "@beginDate", "@endDate");
                // An empty branch id or "0" means all branches. The condition is appended to the
                // WHERE clause, so it has to come before the GROUP BY text added next.
                if (!string.IsNullOrEmpty(branchId) && branchId != "0")
                {
                    sqlSb = sqlSb + "  and sm.BranchId=@branchId";
                }
                // Grouping must follow every WHERE condition, which is why it is appended last.
                // Ordering by minute keeps rows chronological, but slot assignment below does not
                // depend on row order.
                sqlSb = sqlSb + "  group by convert(varchar(16),sm.OperDate,121),CONVERT(varchar(5), sm.OperDate, 14)  order by convert(varchar(16),sm.OperDate,121) asc";
                // branchId is passed on every call, and the text only refers to it when the branch
                // condition above was appended. The three placeholders hold parameter names, so
                // the dates reach SQL Server as Dapper parameters.
                var reader = db.Query(sqlSb, new { tenantId, branchId, beginDate, endDate });
                // The dynamic rows are serialized to JSON and read back as a DataTable, so the
                // columns below are looked up by their SQL aliases, such as OperTime and Amt.
                var tableOne = reader.ToJson().ToObject<DataTable>();
                // Set inside the ForEach lambda when any row lands in a slot. Like the grand
                // totals, it is a captured local, so the lambda's updates are visible after the
                // loop.
                bool isDataExits = false;
                decimal totalAmt = 0;
                int totalCount = 0;
                if (tableOne != null)
                {
                    // Every slot scans every row, so the work grows as 24 times the number of
                    // minute rows. A row can match only one slot because the slot ranges do not
                    // overlap.
                    TimeStatisticsList.ForEach((TimeStatisticsModel dataItem) =>
                    {
                        // "09:00-10:00" splits into "09:00" and "10:00".
                        string beginTime = dataItem.TimeStr.Split('-')[0];
                        string endTime = dataItem.TimeStr.Split('-')[1];
                        // Today's date is prepended only so that the text parses as a DateTime.
                        // getTimeSpan compares time of day alone, so the date used has no effect.
                        string beginFullTime = DateTime.Now.ToString("yyyy-MM-dd") + " " + beginTime;
                        // The end "10:00" becomes today at 10:00 in the same way; for the last
                        // slot it is 23:59.
                        string endFullTime = DateTime.Now.ToString("yyyy-MM-dd") + " " + endTime;
                        int orderCount = 0;
                        decimal reciveAmt = 0;
                        foreach (DataRow dataItemNow in tableOne.Rows)
                        {
                            // A row with OperTime "09:37" becomes today plus " 09:37" and falls
                            // into the 09:00-10:00 slot.
                            string currentTime = DateTime.Now.ToString("yyyy-MM-dd") + " " + dataItemNow["OperTime"].ToString();
                            // The range includes its start and excludes its end, so a row at
                            // exactly "10:00" goes to the 10:00-11:00 slot, not the 09:00 one.
                            if (getTimeSpan(beginFullTime, endFullTime, currentTime))
                            {
                                isDataExits = true;
                                // The slot and the grand totals are increased by the same row
                                // values, so the summary row always equals the sum of the returned
                                // slots.
                                orderCount = orderCount + Convert.ToInt32(dataItemNow["orderCount"].ToString());
                                reciveAmt = reciveAmt + Convert.ToDecimal(dataItemNow["Amt"].ToString());
                                totalCount = totalCount + Convert.ToInt32(dataItemNow["orderCount"].ToString());
                                totalAmt = totalAmt + Convert.ToDecimal(dataItemNow["Amt"].ToString());
                            }
                        }
                        // A matched row carries a count of at least 1, so in practice any slot
                        // that matched a row gets an Item, even when its net amount is zero or
                        // negative.
                        if (orderCount > 0 || reciveAmt > 0)
                        {
                            // The Item holds only this slot's count and amount; the grand totals
                            // live in separate locals.
                            dataItem.Item = new TimeStatisticsDetialModel() { OrderCount = orderCount, ReciveAmt = reciveAmt };
                        }

                    });
                }
                // No matching row, which includes a null table, makes the whole report null
                // instead of a list holding only a zero summary row.
                if (!isDataExits)
                {
                    return null;
                }
                // Keeps only the filled slots, in their hour order.
                List<TimeStatisticsModel> FinshDataList = new List<TimeStatisticsModel>();
                TimeStatisticsList.ForEach((TimeStatisticsModel dataItem) =>
                {
                    if (dataItem.Item != null)
                    {
                        FinshDataList.Add(dataItem);
                    }
                });
                // The summary row is always added after the hour rows.
                FinshDataList.Add(new TimeStatisticsModel() { TimeStr = "汇总", Item = new TimeStatisticsDetialModel() { OrderCount = totalCount, ReciveAmt = totalAmt } });
                // The list holds the filled hour rows followed by the summary row, so a caller can
                // treat the last element as the totals.
                return FinshDataList;

            }
            catch (Exception ex)
            {
                // The exception is logged and the caller gets null, the same value as for an empty
                // result.
                Kernel.Logger.Error(ex, "");
                return null;
            }
        }

        /// <summary>
        /// 订单统计明细
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public object OrderStatisticalDetail(OrderStatisticalDetailRequest request)
        {
            // Order detail report. Two total queries split all matching orders into dine-in and
            // takeaway by FromType, a paged query lists the bills, and a fourth query fetches the
            // dish lines of every matching bill, which are then attached to the listed bills. All
            // four share the tenant, date range, optional branch, optional hour window and
            // optional member search, so their figures describe the same set of bills.
            try
            {
                var tenantId = request.tenantId;
                // The branch id comes from the request's branchno field and follows the same rule
                // as elsewhere: empty or "0" means every branch.
                var branchId = request.branchno;
                // Begin and end are passed to SQL as given and used with BETWEEN, so both ends are
                // included.
                var beginDate = request.StartDate;
                var endDate = request.EndDate;
                // Only the exact string "1" turns on the hour window; any other value, including
                // null, reports the whole date range.
                var doType = request.DoType;
                var timeStr = request.TimeStr;
                var memberFilter = request.MemberFilter;
                // The search text is wrapped as "%text%" so LIKE matches it anywhere in the member
                // code, phone or name. It is computed even when no search is given, and then no
                // clause refers to it.
                var memberKeyword = "%" + memberFilter + "%";
                // From here on memberFilter holds SQL text, not the user's text. That text only
                // names the @memberKeyword parameter, so the search value itself always travels as
                // a parameter.
                if (!string.IsNullOrWhiteSpace(memberFilter))
                {
                    memberFilter = " AND (m.Code LIKE @memberKeyword OR  m.Phone LIKE @memberKeyword  OR  m.Name LIKE @memberKeyword) ";
                }
                else
                {
                    // An empty string makes placeholder {4} add nothing to the queries.
                    memberFilter = "";
                }
                // These defaults cover the whole day. They are only used by SQL when DoType is
                // "1", where the time-of-day condition is inserted.
                var minTimeStr = "00:00:00";
                var maxTimeStr = "23:59:59";
                // timeStr is expected in the "HH:mm-HH:mm" form of the hour-slot labels. A value
                // without a '-' makes Split return one element, so the [1] index throws and the
                // catch returns an empty model.
                if (!string.IsNullOrEmpty(timeStr))
                {
                    // e.g. "09:00-10:00" gives a lower bound of "09:00:00".
                    minTimeStr = timeStr.Split('-')[0] + ":00";
                    var maxDate = DateTime.Now;
                    // The end time is parsed on today's date only to get a DateTime for the minute
                    // arithmetic below.
                    maxDate = Convert.ToDateTime(maxDate.ToString("yyyy-MM-dd") + " " + timeStr.Split('-')[1]);
                    // e.g. "10:00" becomes 09:59, so the hour read next is 09; for "23:00-23:59"
                    // it becomes 23:58 and stays in hour 23.
                    maxDate = maxDate.AddMinutes(-1);
                    // Only the hour is kept, so the upper bound is the last second of that hour:
                    // "09:59:59" for "09:00-10:00" and "23:59:59" for "23:00-23:59". Style 108 in
                    // the SQL gives zero-padded "HH:mm:ss", so comparing these as strings orders
                    // them like times.
                    maxTimeStr = maxDate.ToString("HH") + ":59:59";
                }
                // The model is filled section by section below and returned as a whole at the end.
                var detailModel = new OrderStatisticalDetailModel();
                // sqlSb is rebuilt for each of the four queries. The first, next, totals dine-in
                // orders, meaning FromType not 3 or 4 and outside 9 to 14. SaleWay 1 bills are
                // counted and summed as returns, with ABS so their amounts come out positive, and
                // every other bill counts as a normal order. Placeholder {3} puts the hour window
                // into both the inner per-bill table and the outer WHERE, and {4} adds the member
                // clause to the outer WHERE only.
                var sqlSb = "";
                //门店统计
                //正单总数
                sqlSb = string.Format(@"select
								isnull(sum(CASE sm.SaleWay WHEN 1 THEN 0 ELSE 1 END),0) CheckOrderCount,
								isnull(sum(CASE sm.SaleWay WHEN 1 THEN 0 ELSE PayAmt END),0) CheckOrderAmt,
								isnull(sum(CASE sm.SaleWay WHEN 1 THEN 1 ELSE 0 END),0) ReturnOrderCount,
								isnull(sum(CASE sm.SaleWay WHEN 1 THEN ABS(PayAmt) ELSE 0 END),0) ReturnOrderAmt
						        FROM PayFlowsBak p WITH(NOLOCK)
                                INNER JOIN SaleMastersBak sm WITH(NOLOCK)ON  P.MasterId = sm.Id  AND p.TenantId = sm.TenantId
                                LEFT JOIN Payments pm ON  pm.Id = p.PaymentId
                                LEFT OUTER JOIN Currencies c  ON  p.CurrencyId = c.Id  AND p.TenantId = c.TenantId
                                LEFT OUTER JOIN Branchs b ON  b.Id = sm.BranchId AND b.TenantId = sm.TenantId
                                LEFT OUTER JOIN Operators o ON  o.Id = sm.OperId AND o.TenantId = sm.TenantId
                                LEFT OUTER JOIN Members m ON  sm.MemberId = m.Id AND sm.TenantId = m.TenantId
                                LEFT OUTER JOIN (SELECT sm.Id,sm.TenantId,
                                SUM(f.OriginalPrice*f.Qty+f.OriginalFlavorAddAmount+ISNULL(f.IngredientAmount,0)) AS OriginalAmount,
                                SUM(CASE WHEN f.DiscountType=5 THEN 1 ELSE 0 END) AS IsGift, --是否赠送标识
                                SUM(CASE WHEN f.DiscountType IN (2,3,4) THEN 1 ELSE 0 END) AS IsChangePrice, --是否改价菜标识
                                SUM(CASE WHEN f.ItemId=-1 THEN 1 ELSE 0 END) AS IsTempItem,--是否临时菜标识
                                SUM(CASE WHEN f.ItemSaleType=1 THEN 1 ELSE 0 END) AS IsPackage--是否套餐标识
                                FROM dbo.SaleMastersBak AS sm WITH(NOLOCK)
                                LEFT JOIN dbo.SaleFlowsBak AS f WITH(NOLOCK) ON sm.Id=f.MasterId AND sm.TenantId=f.TenantId
                                WHERE f.ItemSaleType<>2 AND f.Qty <> 0 AND sm.TenantId={0} AND (sm.OperDate BETWEEN {1} AND {2}) {3}
                                GROUP BY sm.Id,sm.TenantId) AS ff ON sm.Id=ff.Id AND sm.TenantId=ff.TenantId
                                WHERE  1 = 1  
                                AND sm.TenantId={0} AND (sm.OperDate BETWEEN {1} AND {2})  {3}
                                AND p.PayFlag != 1 and sm.FromType NOT IN(3,4) and (sm.FromType<9 or sm.FromType>14)
                                {4} ", "@tenantId", "@beginDate", "@endDate", doType == "1"? "and (convert(char(8),sm.OperDate,108)>=@minTimeStr and convert(char(8),sm.OperDate,108)<@maxTimeStr)":"",memberFilter);
                // Appended after the member clause. Every condition is joined with AND, so their
                // order does not matter here.
                if (!string.IsNullOrEmpty(branchId) && branchId != "0")
                {
                    sqlSb = sqlSb + "  and sm.BranchId=@branchId";
                }
                // All seven values are sent every time, and the SQL only refers to those that its
                // optional clauses introduced.
                var reader = db.Query(sqlSb, new { tenantId, branchId, beginDate, endDate, minTimeStr, maxTimeStr, memberKeyword });
                var table = reader.ToJson().ToObject<DataTable>();
                if (table != null)
                {
                    // A result with no rows leaves the dine-in fields at their defaults.
                    if (table.Rows.Count > 0)
                    {
                        // These sums are wrapped in ISNULL, so with no matching rows they come back
                        // as 0 and the conversion succeeds.
                        detailModel.CheckOrderCount = Convert.ToInt32(table.Rows[0]["CheckOrderCount"].ToString());
                        detailModel.CheckOrderAmt = Convert.ToDecimal(table.Rows[0]["CheckOrderAmt"].ToString());
                        detailModel.ReturnOrderCount = Convert.ToInt32(table.Rows[0]["ReturnOrderCount"].ToString());
                        detailModel.ReturnOrderAmt = Convert.ToDecimal(table.Rows[0]["ReturnOrderAmt"].ToString());
                    }
                }


                //外卖
                //正单总数
                sqlSb = string.Format(@"--外卖
								select
								isnull(sum(CASE sm.SaleWay WHEN 1 THEN 0 ELSE 1 END),0) CheckOrderCount,
								isnull(sum(CASE sm.SaleWay WHEN 1 THEN 0 ELSE PayAmt END),0) CheckOrderAmt,
								isnull(sum(CASE sm.SaleWay WHEN 1 THEN 1 ELSE 0 END),0) ReturnOrderCount,
								isnull(sum(CASE sm.SaleWay WHEN 1 THEN ABS(PayAmt) ELSE 0 END),0) ReturnOrderAmt
						        FROM PayFlowsBak p WITH(NOLOCK)
                                INNER JOIN SaleMastersBak sm WITH(NOLOCK)ON  P.MasterId = sm.Id  AND p.TenantId = sm.TenantId
                                LEFT JOIN Payments pm ON  pm.Id = p.PaymentId
                                LEFT OUTER JOIN Currencies c  ON  p.CurrencyId = c.Id  AND p.TenantId = c.TenantId
                                LEFT OUTER JOIN Branchs b ON  b.Id = sm.BranchId AND b.TenantId = sm.TenantId
                                LEFT OUTER JOIN Operators o ON  o.Id = sm.OperId AND o.TenantId = sm.TenantId
                                LEFT OUTER JOIN Members m ON  sm.MemberId = m.Id AND sm.TenantId = m.TenantId
                                LEFT OUTER JOIN (SELECT sm.Id,sm.TenantId,
                                SUM(f.OriginalPrice*f.Qty+f.OriginalFlavorAddAmount+ISNULL(f.IngredientAmount,0)) AS OriginalAmount,
                                SUM(CASE WHEN f.DiscountType=5 THEN 1 ELSE 0 END) AS IsGift, --是否赠送标识
                                SUM(CASE WHEN f.DiscountType IN (2,3,4) THEN 1 ELSE 0 END) AS IsChangePrice, --是否改价菜标识
                                SUM(CASE WHEN f.ItemId=-1 THEN 1 ELSE 0 END) AS IsTempItem,--是否临时菜标识
                                SUM(CASE WHEN f.ItemSaleType=1 THEN 1 ELSE 0 END) AS IsPackage--是否套餐标识
                                FROM dbo.SaleMastersBak AS sm WITH(NOLOCK)
                                LEFT JOIN dbo.SaleFlowsBak AS f WITH(NOLOCK) ON sm.Id=f.MasterId AND sm.TenantId=f.TenantId
                                WHERE f.ItemSaleType<>2 AND f.Qty <> 0 AND sm.TenantId={0} AND (sm.OperDate BETWEEN {1} AND {2}) {3}
                                GROUP BY sm.Id,sm.TenantId) AS ff ON sm.Id=ff.Id AND sm.TenantId=ff.TenantId
                                WHERE  1 = 1  
                                AND sm.TenantId={0} AND (sm.OperDate BETWEEN {1} AND {2}) {3}
                                AND p.PayFlag != 1 and (sm.FromType IN(3,4) or sm.FromType>=9 and sm.FromType<=14)
                                {4} ", "@tenantId", "@beginDate", "@endDate", doType == "1" ? "and (convert(char(8),sm.OperDate,108)>=@minTimeStr and convert(char(8),sm.OperDate,108)<@maxTimeStr)" : "", memberFilter);
                // The takeaway query differs from the dine-in one only in its FromType test, which
                // is the opposite condition, so every order with a non-null FromType is counted in
                // exactly one of the two blocks. It keeps the same column aliases, which is why
                // the same names are read below.
                if (!string.IsNullOrEmpty(branchId) && branchId != "0")
                {
                    sqlSb = sqlSb + "  and sm.BranchId=@branchId";
                }
                var reader2 = db.Query(sqlSb, new { tenantId, branchId, beginDate, endDate, minTimeStr, maxTimeStr, memberKeyword });
                var table2 = reader2.ToJson().ToObject<DataTable>();
                if (table2 != null)
                {
                    if (table2.Rows.Count > 0)
                    {
                        // The takeaway figures go into the TackOut fields, even though the column
                        // names match those of the dine-in result.
                        detailModel.TackOutOrderCount = Convert.ToInt32(table2.Rows[0]["CheckOrderCount"].ToString());
                        detailModel.TackOutOrderAmt = Convert.ToDecimal(table2.Rows[0]["CheckOrderAmt"].ToString());
                        detailModel.TackOutReturnOrderCount = Convert.ToInt32(table2.Rows[0]["ReturnOrderCount"].ToString());
                        detailModel.TackOutReturnOrderAmt = Convert.ToDecimal(table2.Rows[0]["ReturnOrderAmt"].ToString());
                    }
                }

                //单据列表
                sqlSb = string.Format(@"select 
							  convert(varchar(19),sm.OperDate,121)as OperDate,
							  sm.BillNo,sm.Id as MasterId,
							  CASE WHEN sm.FromType IN(3,4) or sm.FromType>=9 and sm.FromType<=14 THEN '外卖' when sm.FromType NOT IN(3,4) and (sm.FromType<9 or sm.FromType>14) then '堂食'   ELSE '其它' END as FromType,
							  SUM(sm.OriginalAmount) as OrderAmount,
                              sm.FromType as BillType,
							  sm.SaleWay,--1退单
							  pm.Name as Payments,
							  isnull(sm.CardNo,'') as CardNo,--桌号,
							  sm.ClientType,
							  o.Name as OperName,
							  -------支付信息--------
							  ABS(SUM(sm.OriginalAmount)) AS OrderMoney,--订单金额
                              ABS(SUM(sm.SaleMoney)) AS SaleAmount, --售价金额
							  ABS(SUM(sm.OriginalAmount)) AS SaleMoney,--应收金额
							  SUM(p.PayAmt) AS PayAmt,--实收金额
							  cast(ABS(SUM(p.PayAmt)) as varchar)+'['+pm.Name+']' AS PayAmtStr,--实收金额
							  0 as ChangeZero,--找零
							  0 as DisAmt,--优惠金额
							  (select isnull(sum(PayAmt),0) From PayFlowsBak where MasterId=sm.Id and  (PayFlag=1 or PayFlag=4)) as MaLing,--抹零
							  m.Code as MemberCode,
							  m.Name as MemberName,
							  ---------免得信息-------------
							   p.Memo as LestInfo,isnull(sm.CustNum,0) as CustNum,isnull(sm.Memo,'') as Memo,sm.ReturnReason
							  From 
							  (select TenantId,MasterId,RowNo,PaymentId,CurrencyId,CurrencyRate,SUM(PayAmt)as PayAmt,PayCardNo,PaymentName,PayCode,Memo  From PayFlowsBak where TenantId={0}
							  group by TenantId,MasterId,RowNo,PaymentId,CurrencyId,CurrencyRate,PayCardNo,PaymentName,PayCode,Memo) p
                              INNER JOIN SaleMastersBak sm WITH(NOLOCK)ON  P.MasterId = sm.Id  AND p.TenantId = sm.TenantId
                              LEFT JOIN Payments pm ON  pm.Id = p.PaymentId
                              LEFT OUTER JOIN Currencies c  ON  p.CurrencyId = c.Id  AND p.TenantId = c.TenantId
                              LEFT OUTER JOIN Branchs b ON  b.Id = sm.BranchId AND b.TenantId = sm.TenantId
                              LEFT OUTER JOIN Operators o ON  o.Id = sm.OperId AND o.TenantId = sm.TenantId
                              LEFT OUTER JOIN Members m ON  sm.MemberId = m.Id AND sm.TenantId = m.TenantId
                              LEFT OUTER JOIN (SELECT sm.Id,sm.TenantId,
                              SUM(f.OriginalPrice*f.Qty+f.OriginalFlavorAddAmount+ISNULL(f.IngredientAmount,0)) AS OriginalAmount,
                              SUM(CASE WHEN f.DiscountType=5 THEN 1 ELSE 0 END) AS IsGift, --是否赠送标识
                              SUM(CASE WHEN f.DiscountType IN (2,3,4) THEN 1 ELSE 0 END) AS IsChangePrice, --是否改价菜标识
                              SUM(CASE WHEN f.ItemId=-1 THEN 1 ELSE 0 END) AS IsTempItem,--是否临时菜标识
                              SUM(CASE WHEN f.ItemSaleType=1 THEN 1 ELSE 0 END) AS IsPackage--是否套餐标识
                              FROM dbo.SaleMastersBak AS sm WITH(NOLOCK)
                              LEFT JOIN dbo.SaleFlowsBak AS f WITH(NOLOCK) ON sm.Id=f.MasterId AND sm.TenantId=f.TenantId
                              WHERE f.ItemSaleType<>2 AND f.Qty <> 0 AND sm.TenantId={0} AND (sm.OperDate BETWEEN {1} AND {2}) {3}
                              GROUP BY sm.Id,sm.TenantId) AS ff ON sm.Id=ff.Id AND sm.TenantId=ff.TenantId
                              WHERE  1 = 1  
                              AND sm.TenantId={0} AND (sm.OperDate BETWEEN {1} AND {2}) {3}
                              {4} 
							 ", "@tenantId", "@beginDate", "@endDate", doType == "1" ? "and (convert(char(8),sm.OperDate,108)>=@minTimeStr and convert(char(8),sm.OperDate,108)<@maxTimeStr)" : "", memberFilter);
                // The bill list text pre-sums PayAmt per payment row key in derived table p and
                // labels each bill as takeaway, dine-in or other by FromType. It fetches the
                // bill's rounding rows (PayFlag 1 or 4) as MaLing through a correlated subquery,
                // and unlike the total queries it has no PayFlag condition of its own. ChangeZero
                // and DisAmt come back as 0, and DisAmt is filled in C# later.
                if (!string.IsNullOrEmpty(branchId) && branchId != "0")
                {
                    sqlSb = sqlSb + "  and sm.BranchId=@branchId";
                }
                // Grouping includes pm.Name, so a bill paid with two payment methods yields two
                // rows, and each row's PayAmt and PayAmtStr belong to that method.
                sqlSb = sqlSb + @"    group by sm.OperDate, sm.BillNo,sm.FromType,sm.SaleWay, pm.Name,sm.CardNo,sm.ClientType,sm.Id,o.Name,sm.BranchId,sm.CustNum,sm.Memo,sm.ReturnReason,p.Memo,m.Code,m.Name ";

                // Row numbers start at 1, so page 2 with PageSize 20 starts at 21 and PageIndex 1
                // starts at 1.
                var startNum = (request.PageIndex - 1) * request.PageSize + 1;
                // The grouped query is numbered newest first by OperDate, and TOP PageSize taken
                // from num >= startNum returns one page, e.g. rows 21 to 40 for page 2 of size 20.
                // PageIndex and PageSize are written into the text as numbers, not passed as
                // parameters.
                sqlSb = $"select top {request.PageSize} * from (select row_number() over(order by t.OperDate desc) as num,t.* from (" + sqlSb + $") t ) m  where num >={startNum}";

                var reader3 = db.Query(sqlSb, new { tenantId, branchId, beginDate, endDate, minTimeStr, maxTimeStr, memberKeyword });
                var table3 = reader3.ToJson().ToObject<DataTable>();
                // Set to an empty list before the query, so the ForEach below works and callers
                // get an empty list when the page has no rows.
                detailModel.OrderList = new List<OrderDetialModel>();
                if (table3 != null)
                {
                    if (table3.Rows.Count > 0)
                    {
                        // Rows go through JSON into OrderDetialModel, so a property is filled only
                        // when a SQL alias matches its name.
                        detailModel.OrderList = JsonConvert.DeserializeObject<List<OrderDetialModel>>(table3.ToJson());
                    }
                }


                //菜品列表
                sqlSb = string.Format(@"select 
							  (select top 1 Name from Items where TenantId={0} and Id=SaleFlows.ItemId) as DishName,
							  abs(Price) as Price,
							  abs(Qty) as DishQty,
							  abs(Amount) as SaleAmount,
							  MasterId
							  From SaleFlows where TenantId={0} and MasterId in
							  (select 
                                sm.Id
                                From 
                                PayFlowsBak p WITH(NOLOCK)
                                INNER JOIN SaleMastersBak sm WITH(NOLOCK)ON  P.MasterId = sm.Id  AND p.TenantId = sm.TenantId
                                LEFT JOIN Payments pm ON  pm.Id = p.PaymentId
                                LEFT OUTER JOIN Currencies c  ON  p.CurrencyId = c.Id  AND p.TenantId = c.TenantId
                                LEFT OUTER JOIN Branchs b ON  b.Id = sm.BranchId AND b.TenantId = sm.TenantId
                                LEFT OUTER JOIN Operators o ON  o.Id = sm.OperId AND o.TenantId = sm.TenantId
                                LEFT OUTER JOIN Members m ON  sm.MemberId = m.Id AND sm.TenantId = m.TenantId
                                LEFT OUTER JOIN (SELECT sm.Id,sm.TenantId,
                                SUM(f.OriginalPrice*f.Qty+f.OriginalFlavorAddAmount+ISNULL(f.IngredientAmount,0)) AS OriginalAmount,
                                SUM(CASE WHEN f.DiscountType=5 THEN 1 ELSE 0 END) AS IsGift, --是否赠送标识
                                SUM(CASE WHEN f.DiscountType IN (2,3,4) THEN 1 ELSE 0 END) AS IsChangePrice, --是否改价菜标识
                                SUM(CASE WHEN f.ItemId=-1 THEN 1 ELSE 0 END) AS IsTempItem,--是否临时菜标识
                                SUM(CASE WHEN f.ItemSaleType=1 THEN 1 ELSE 0 END) AS IsPackage--是否套餐标识
                                FROM dbo.SaleMastersBak AS sm WITH(NOLOCK)
                                LEFT JOIN dbo.SaleFlowsBak AS f WITH(NOLOCK) ON sm.Id=f.MasterId AND sm.TenantId=f.TenantId
                                WHERE f.ItemSaleType<>2 AND f.Qty <> 0 AND sm.TenantId={0} AND (sm.OperDate BETWEEN {1} AND {2}) {3} {4}
                                GROUP BY sm.Id,sm.TenantId) AS ff ON sm.Id=ff.Id AND sm.TenantId=ff.TenantId
                                WHERE  1 = 1  
                                AND sm.TenantId={0} AND (sm.OperDate BETWEEN {1} AND {2}) {3} {4}
                                AND p.PayFlag != 1
                                {5} 
                                group by  sm.Id)",
                                 "@tenantId", "@beginDate", "@endDate", !string.IsNullOrEmpty(branchId) && branchId != "0" ? "  and sm.BranchId=@branchId" : "", doType == "1" ? "and (convert(char(8),sm.OperDate,108)>=@minTimeStr and convert(char(8),sm.OperDate,108)<@maxTimeStr)" : "", memberFilter);
                // The dish query reads SaleFlows lines for every bill that matches the same
                // filters, not just the bills on the current page, and it fetches the dish name
                // with a TOP 1 subquery on Items. Prices, quantities and amounts are made
                // absolute, so return lines show positive values. The placeholders here are
                // ordered differently from the earlier queries: {3} is the branch condition, {4}
                // the hour window and {5} the member clause, and only the outer query gets the
                // member clause.
                var reader4 = db.Query(sqlSb, new { tenantId, branchId, beginDate, endDate, minTimeStr, maxTimeStr, memberKeyword });
                var table4 = reader4.ToJson().ToObject<DataTable>();
                // Stays empty when no dish rows come back, in which case every bill simply gets no
                // dishes.
                var orderDishList = new List<OrderDetialDishModel>();
                if (table4 != null)
                {
                    if (table4.Rows.Count > 0)
                    {
                        // Deserialized the same way as the bill list, by alias names.
                        orderDishList = JsonConvert.DeserializeObject<List<OrderDetialDishModel>>(table4.ToJson());
                    }
                }
                // Runs after both lists are loaded and changes the bill models in place, so the
                // returned detailModel carries the results.
                detailModel.OrderList.ForEach((item) =>
                {
                    // The discount is order amount minus sale amount minus rounding, e.g.
                    // OrderMoney 100, SaleAmount 90 and MaLing 0.5 give DisAmt 9.5.
                    item.DisAmt = item.OrderMoney - item.SaleAmount - item.MaLing;
                    // Dishes are matched to bills by MasterId, and dishes of bills that are not on
                    // this page are not used.
                    var dishList = orderDishList.Where(o => o.MasterId == item.MasterId).ToList();
                    if (dishList != null)
                    {
                        dishList.ForEach((dish) =>
                        {
                            // Dishes are appended, so a bill's existing DishItem list is extended
                            // rather than replaced.
                            item.DishItem.Add(dish);
                        });
                    }
                    // The two platform payment names that ConvertToPaySummaryModel creates for its
                    // ALI and WX cases are replaced by shorter display names. All other names pass
                    // through unchanged.
                    if (item.Payments == "思迅pay微信支付")
                    {
                        item.Payments = "思迅pay微信";
                    }
                    else if (item.Payments == "思迅pay支付宝支付")
                    {
                        item.Payments = "思迅pay支付宝";
                    }
                });
                // On success every bill on the page has its discount computed and its dishes
                // attached.
                return detailModel;
            }
            catch (Exception ex)
            {
                // Logs and returns an empty model rather than null, so callers always get an
                // object.
                Logger.WriteLog("OrderStatisticalDetail:" + ex);
                return new OrderStatisticalDetailModel();
            }
        }


        /// <summary>
        /// 营销概览
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public object SaleMonitoring(string tenantId, string branchId, string beginDate, string endDate)
        {
            // Created before the try so the catch can return the sections already filled; a
            // failing later query leaves the earlier figures in place.
            SaleMonitoringModel resultModel = new SaleMonitoringModel();
            try
            {
                #region 营业收入
                // Operating income. The innermost query sums PayAmt per tenant and branch into one
                // column per payment code, excluding PayFlag 1 rows. Any code containing "SXP"
                // goes to CommonPayment8 and unlisted codes go to CommonPaymentother. The middle
                // query turns missing sums into 0 and adds two constant 0 voucher columns, and the
                // outer query sums per tenant, so TotalAmt is the sum of all columns. The text
                // ends inside the innermost WHERE, and the branch condition and closing text are
                // appended below.
                var sqlSb = string.Format(@" SELECT 
                                    TenantId,
								    SUM(CommonPayment1)+SUM(CommonPayment2)+SUM(CommonPayment3)+SUM(CommonPayment4)+SUM(CommonPayment5)+SUM(CommonPayment6)+SUM(CommonPayment7)+SUM(CommonPayment8)+SUM(CommonPayment9)
                                    +SUM(CommonPaymentother)+SUM(VoucherAmount)+SUM(ItemVoucherAmount) as TotalAmt,
                                    SUM(CommonPayment1) AS CommonPayment1,
									SUM(CommonPayment2) AS CommonPayment2,
									SUM(CommonPayment3) AS CommonPayment3,
									SUM(CommonPayment4) AS CommonPayment4,
									SUM(CommonPayment5) AS CommonPayment5,
									SUM(CommonPayment6) AS CommonPayment6,
									SUM(CommonPayment7) AS CommonPayment7,
									SUM(CommonPayment8) AS CommonPayment8,
									SUM(CommonPayment9) AS CommonPayment9,
									SUM(CommonPaymentother) AS CommonPaymentother,
                                    SUM(VoucherAmount) AS VoucherAmount,
                                    SUM(ItemVoucherAmount) AS ItemVoucherAmount,
                                    0 AS ColEnd
                                    FROM (                        
                                    SELECT 
                                    ISNULL(c.TenantId,0) AS TenantId,
                                    ISNULL(c.BranchId,0) AS BranchId,
                                    ISNULL(c.CommonPayment1,0) AS CommonPayment1,
									ISNULL(c.CommonPayment2,0) AS CommonPayment2,
									ISNULL(c.CommonPayment3,0) AS CommonPayment3,
									ISNULL(c.CommonPayment4,0) AS CommonPayment4,
									ISNULL(c.CommonPayment5,0) AS CommonPayment5,
									ISNULL(c.CommonPayment6,0) AS CommonPayment6,
									ISNULL(c.CommonPayment7,0) AS CommonPayment7,
									ISNULL(c.CommonPayment8,0) AS CommonPayment8,
									ISNULL(c.CommonPayment9,0) AS CommonPayment9,                                 
									ISNULL(c.CommonPaymentother, 0) AS CommonPaymentother,                                 
                                    0 AS VoucherAmount,--代金券(待补充)
                                    0 AS ItemVoucherAmount,--菜品劵(待补充)
                                    0 AS ColEnd
                                    FROM 
                                    (SELECT 
                                    p.TenantId, 
                                    sm.BranchId,
                                    SUM(CASE WHEN pm.Code='CAS' THEN p.PayAmt ELSE 0 END ) AS CommonPayment1,
									SUM(CASE WHEN pm.Code='COU' THEN p.PayAmt ELSE 0 END ) AS CommonPayment2,
									SUM(CASE WHEN pm.Code='CRD' THEN p.PayAmt ELSE 0 END ) AS CommonPayment3,
									SUM(CASE WHEN pm.Code='ZFB' THEN p.PayAmt ELSE 0 END ) AS CommonPayment4,
									SUM(CASE WHEN pm.Code='WX' THEN p.PayAmt ELSE 0 END ) AS CommonPayment5,
									SUM(CASE WHEN pm.Code='SAV' THEN p.PayAmt ELSE 0 END ) AS CommonPayment6,
									SUM(CASE WHEN pm.Code='SCO' THEN p.PayAmt ELSE 0 END ) AS CommonPayment7,
									SUM(CASE WHEN CHARINDEX('SXP', pm.Code) > 0 THEN p.PayAmt ELSE 0 END ) AS CommonPayment8,
									SUM(CASE WHEN pm.Code='CANDAO' THEN p.PayAmt ELSE 0 END ) AS CommonPayment9,                                  
									SUM(CASE WHEN pm.Code NOT IN('CAS','COU','CRD','ZFB','WX','SAV','SCO', 'CANDAO')  AND CHARINDEX('SXP', pm.Code) <= 0 THEN p.PayAmt ELSE 0 END) AS CommonPaymentother,
                                    0 AS ColEnd
                                    FROM   PayFlowsBak p WITH (NOLOCK)
                                    INNER JOIN SaleMastersBak sm  WITH (NOLOCK) ON P.MasterId = sm.Id AND p.TenantId = sm.TenantId
                                    LEFT JOIN Payments pm ON pm.Id=p.PaymentId
                                    WHERE   sm.TenantId ={0} and  (sm.OperDate BETWEEN {1} AND {2})  AND p.PayFlag <> 1", "@tenantId", "@beginDate", "@endDate");
                // Appended inside the innermost WHERE, before the closing GROUP BY, so it limits
                // the payments that are summed.
                if (!string.IsNullOrEmpty(branchId) && branchId != "0")
                {
                    sqlSb = sqlSb + "  and sm.BranchId=@branchId";
                }
                // Closes the innermost GROUP BY and both derived tables, c and t; without it the
                // text is not a complete statement.
                sqlSb = sqlSb + "  GROUP BY p.TenantId,sm.BranchId) AS c) as t GROUP BY t.TenantId";
                // reader and table are reused for each later query in this method.
                var reader = db.Query(sqlSb, new { tenantId, branchId, beginDate, endDate });
                var table = reader.ToJson().ToObject<DataTable>();
                // A null table or zero rows leaves OperatingIncome at its default, and the chart
                // step below may still add top-ups to it.
                if (table != null)
                {
                    if (table.Rows.Count > 0)
                    {
                        // Only TotalAmt is read here; the per-code columns are not used.
                        resultModel.OperatingIncome = Convert.ToDecimal(table.Rows[0]["TotalAmt"].ToString());
                    }
                }
                #endregion

                #region 销售收入

                // Sales income from sale lines. Amount skips gifted lines (DiscountType 5 or 26)
                // and zero-price lines. CostAmount uses the spec cost when ItemSpecId is above 0
                // and the item cost otherwise, times Qty. Rate is the gross margin in percent
                // rounded to two places, and 0 when Amount is 0; e.g. Amount 200 and CostAmount
                // 150 give RateAmout 50 and Rate 25.00. Lines with ItemSaleType 2 or 3 and zero
                // quantities are left out, and derived table t is still open at the end of this
                // text.
                sqlSb = string.Format(@"select 
                                       isnull(Amount,0) as Amount,
                                      (isnull(Amount,0)-isnull(CostAmount,0)) as RateAmout,
                                      case when isnull(Amount,0)=0 then 0 else  cast(((isnull(Amount,0)-isnull(CostAmount,0))/isnull(Amount,0))*100 as decimal(18,2)) end as Rate
                                      From (
                                      SELECT	             
                                      SUM(f.OriginalPrice*f.Qty+f.FlavorAddAmount+ISNULL(f.IngredientAmount,0)) AS OriginalAmount,--流水金额
                                      --优惠金额=流水金额-实收金额
                                      SUM(CASE WHEN (f.DiscountType IN (5,26) OR f.Price=0) THEN 0 ELSE f.Amount+f.FlavorAddAmount+ISNULL(f.IngredientAmount,0) END) AS Amount,--实收金额
                                      SUM(CASE WHEN f.ItemSpecId>0 THEN ISNULL(sp.CostPrice,0)*f.Qty ELSE ISNULL(t.CostPrice,0)*f.Qty END) AS  CostAmount --成本金额
                                      --毛利润=实收-成本金额
                                      --毛利率=毛利润/实收       
                                      FROM   SaleFlowsBak f WITH(NOLOCK)
                                      INNER JOIN SaleMastersBak sm WITH(NOLOCK) ON  f.MasterId = sm.Id AND f.TenantId = sm.TenantId
                                      LEFT JOIN Items t ON  t.Id = f.ItemId  AND t.TenantId = f.TenantId
                                      LEFT JOIN Categories c ON  c.Id = t.CategoryId  AND c.TenantId = f.TenantId
                                      LEFT JOIN ItemUnits u ON  u.Id = t.UnitId  AND c.TenantId = f.TenantId
                                      LEFT JOIN dbo.Branchs b ON sm.TenantId=b.TenantId AND sm.BranchId=b.Id
                                      LEFT JOIN dbo.ItemSpecs AS sp ON f.TenantId=sp.TenantId AND f.ItemId=sp.ItemId AND f.ItemSpecId=sp.SpecId
                                      WHERE  sm.TenantId = {0}
                                      AND (sm.OperDate BETWEEN {1} AND {2})
                                      AND f.ItemSaleType NOT IN (2, 3)
                                      AND f.Qty <> 0   ", "@tenantId", "@beginDate", "@endDate");
                // Both paths must close the derived table with ")t". The branch path puts its
                // condition first so that it lands inside t's WHERE.
                if (!string.IsNullOrEmpty(branchId) && branchId != "0")
                {
                    sqlSb = sqlSb + "  and sm.BranchId=@branchId  )t";
                }
                else
                {
                    sqlSb = sqlSb + "  )t";
                }
                // Same parameter object as the first query; the previous result is replaced.
                reader = db.Query(sqlSb, new { tenantId, branchId, beginDate, endDate });
                table = reader.ToJson().ToObject<DataTable>();
                if (table != null)
                {
                    if (table.Rows.Count > 0)
                    {
                        // Here Profits and ProfitsRate come from sale lines, whereas BusinessDay
                        // derives its profit from payment totals.
                        resultModel.SaleIncome = Convert.ToDecimal(table.Rows[0]["Amount"].ToString());
                        resultModel.Profits = Convert.ToDecimal(table.Rows[0]["RateAmout"].ToString());
                        resultModel.ProfitsRate = Convert.ToDecimal(table.Rows[0]["Rate"].ToString());
                    }
                }
                #endregion

                #region 折线图
                // Chart data per tenant. Derived table a holds sale lines per branch and day. c
                // holds payments per day, split into dine-in and takeaway by FromType and LEFT
                // JOINed to a. d holds top-ups and top-up refunds (TransType 1 and 5) of members
                // whose IsDelete is 'N', per branch and day. d is FULL JOINed, so days with
                // top-ups but no sales still count, and TenantId then comes from d. {3} limits the
                // payments and {4} the top-ups to the branch. a has no branch condition, so with a
                // branch chosen, other branches' rows only add zeros.
                sqlSb = string.Format(@"SELECT 
                                   t.TenantId,
                                   SUM(t.AmountByEatIn) AmountByEatIn,
                                   SUM(t.AmountByTakeWay) AmountByTakeWay,
                                   SUM(t.RealAmount) AS RealAmount      
                                   FROM (SELECT 
                                   ISNULL(a.TenantId,d.TenantId) AS TenantId,
                                   ISNULL(a.BranchId,d.BranchId) AS BranchId,                 
                                   ISNULL(c.AmountByEatIn,0) AmountByEatIn,--堂食实收
                                   ISNULL(c.AmountByTakeWay,0) AmountByTakeWay,--外卖实收
                                   ISNULL(d.RealAmount,0) AS RealAmount--会员实际充值                          
                                   FROM 
                                   (SELECT 
                                   ISNULL(sm.TenantId,0) AS TenantId,
                                   ISNULL(sm.BranchId,0) AS BranchId,
                                   CONVERT(DATE, sm.OperDate) AS OperDate,
                                   SUM(f.OriginalPrice*f.Qty+f.FlavorAddAmount+ISNULL(f.IngredientAmount,0)) AS OriginalAmount,--营业流水(原价,减去退款金额)
                                   SUM(CASE WHEN sm.FromType NOT IN(3,4) and (sm.FromType<9 or sm.FromType>14) THEN f.OriginalPrice*f.Qty+f.FlavorAddAmount+ISNULL(f.IngredientAmount,0) ELSE 0 END) AS OriginalAmountByEatIn,--堂食流水
                                   SUM(CASE WHEN sm.FromType IN(3,4) or sm.FromType>=9 and sm.FromType<=14 THEN f.OriginalPrice*f.Qty+f.FlavorAddAmount+ISNULL(f.IngredientAmount,0) ELSE 0 END) AS OriginalAmountByTakeWay--外卖流水
                                   FROM SaleFlowsBak f WITH(NOLOCK)
                                   INNER JOIN dbo.SaleMastersBak sm WITH(NOLOCK) ON f.MasterId=sm.Id AND f.TenantId=sm.TenantId
                                   WHERE sm.TenantId={0}
                                   AND f.ItemSaleType<>2
                                   AND f.Qty <> 0
                                   AND sm.OperDate BETWEEN {1} AND {2}
                                   GROUP BY sm.TenantId,sm.BranchId,CONVERT(DATE, sm.OperDate)) AS a
                                   LEFT JOIN (
                                   SELECT 
                                   ISNULL(p.TenantId,0) AS TenantId,
                                   ISNULL(sm.BranchId,0) AS BranchId,
                                   CONVERT(DATE, sm.OperDate) AS OperDate,
                                   SUM(p.PayAmt) AS PayAmt,--实收金额
                                   SUM(CASE WHEN sm.FromType IN(3,4) or sm.FromType>=9 and sm.FromType<=14 THEN p.PayAmt ELSE 0 END) AS AmountByTakeWay, --外卖实收
                                   SUM(CASE WHEN sm.FromType NOT IN(3,4) and (sm.FromType<9 or sm.FromType>14) THEN p.PayAmt ELSE 0 END) AS AmountByEatIn, --堂食实收
                                   
                                   SUM(CASE WHEN pm.Code='CAS' THEN p.PayAmt ELSE 0 END ) AS CommonPayment1,SUM(CASE WHEN pm.Code='COU' THEN p.PayAmt ELSE 0 END ) AS CommonPayment2,SUM(CASE WHEN pm.Code='CRD' THEN p.PayAmt ELSE 0 END ) AS CommonPayment3,SUM(CASE WHEN pm.Code='ZFB' THEN p.PayAmt ELSE 0 END ) AS CommonPayment4,SUM(CASE WHEN pm.Code='WX' THEN p.PayAmt ELSE 0 END ) AS CommonPayment5,SUM(CASE WHEN pm.Code='SAV' THEN p.PayAmt ELSE 0 END ) AS CommonPayment6,SUM(CASE WHEN pm.Code='SCO' THEN p.PayAmt ELSE 0 END ) AS CommonPayment7,SUM(CASE WHEN CHARINDEX('SXP', pm.Code) > 0 THEN p.PayAmt ELSE 0 END ) AS CommonPayment8,SUM(CASE WHEN pm.Code='CANDAO' THEN p.PayAmt ELSE 0 END ) AS CommonPayment9,            
                                                                       
                                   0 AS ColEnd                                                                
                                   FROM   PayFlowsBak p WITH (NOLOCK)
                                   INNER JOIN SaleMastersBak sm  WITH (NOLOCK) ON P.MasterId = sm.Id AND p.TenantId = sm.TenantId
                                   LEFT JOIN Payments pm ON pm.Id=p.PaymentId
                                   WHERE   (sm.OperDate BETWEEN {1} AND {2}) AND sm.TenantId ={0} {3}

                                   GROUP BY p.TenantId,sm.BranchId,CONVERT(DATE, sm.OperDate)) AS c on c.BranchId=a.BranchId and c.TenantId=a.TenantId AND c.OperDate=a.OperDate
                                   
                                   FULL JOIN (
                                   SELECT 
                                   ISNULL(f.TenantId,0) AS TenantId,
                                   ISNULL(f.BranchId,0) AS BranchId,
                                   CONVERT(DATE, f.OperDate) AS OperDate,
                                   SUM(f.RealAmount) AS RealAmount,--会员充值(不含赠送,减去退还)
                                   SUM(CASE WHEN f.TransType=5 THEN f.RealAmount ELSE 0 END) AS RealReturnAmount,--充值退还
                                   
                                   SUM(CASE WHEN pm.Code='CAS' THEN f.RealAmount ELSE 0 END ) AS CommonPayment1,SUM(CASE WHEN pm.Code='COU' THEN f.RealAmount ELSE 0 END ) AS CommonPayment2,SUM(CASE WHEN pm.Code='CRD' THEN f.RealAmount ELSE 0 END ) AS CommonPayment3,SUM(CASE WHEN pm.Code='ZFB' THEN f.RealAmount ELSE 0 END ) AS CommonPayment4,SUM(CASE WHEN pm.Code='WX' THEN f.RealAmount ELSE 0 END ) AS CommonPayment5,SUM(CASE WHEN pm.Code='SAV' THEN f.RealAmount ELSE 0 END ) AS CommonPayment6,SUM(CASE WHEN pm.Code='SCO' THEN f.RealAmount ELSE 0 END ) AS CommonPayment7,SUM(CASE WHEN CHARINDEX('SXP', pm.Code) > 0 THEN f.RealAmount ELSE 0 END ) AS CommonPayment8,SUM(CASE WHEN pm.Code='CANDAO' THEN f.RealAmount ELSE 0 END ) AS CommonPayment9,
                                                                           
                                   0 AS ColEnd
                                   FROM SavingFlows f
                                   LEFT OUTER JOIN Payments pm ON f.PaymentId = pm.Id
                                   INNER JOIN Members m ON f.MemberId = m.Id
                                   WHERE ISNULL(m.IsDelete,'')='N' AND f.TenantId={0} AND f.OperDate BETWEEN {1} AND {2} {4}
                                   AND f.TransType IN (1,5)--充值，退充值
                                   GROUP BY f.TenantId,f.BranchId,CONVERT(DATE, f.OperDate)
                                   ) AS d on d.BranchId=a.BranchId and d.TenantId=a.TenantId AND d.OperDate=a.OperDate) as t GROUP BY t.TenantId", "@tenantId", "@beginDate", "@endDate", !string.IsNullOrEmpty(branchId) && branchId != "0" ? "  and sm.BranchId=@branchId" : "", !string.IsNullOrEmpty(branchId) && branchId != "0" ? "  and f.BranchId=@branchId" : "");
                var reader4 = db.Query(sqlSb, new { tenantId, branchId, beginDate, endDate });
                var table4 = reader4.ToJson().ToObject<DataTable>();
                if (table4 != null)
                {
                    if (table4.Rows.Count > 0)
                    {
                        // The list is created as soon as a row exists, so an all-zero result
                        // yields an empty Series rather than a null one.
                        resultModel.Series = new List<SeriesData>();

                        if (Convert.ToDecimal(table4.Rows[0]["AmountByEatIn"].ToString())==0 && Convert.ToDecimal(table4.Rows[0]["AmountByTakeWay"].ToString())==0 && Convert.ToDecimal(table4.Rows[0]["RealAmount"].ToString())==0)
                        {
                            //数据为0图表不显示
                        }else{
                            // The three series are always added together and in this order:
                            // dine-in, takeaway, member top-ups.
                            resultModel.Series.Add(new SeriesData() { name = "堂食收入", data = Convert.ToDecimal(table4.Rows[0]["AmountByEatIn"].ToString()) });
                            resultModel.Series.Add(new SeriesData() { name = "外卖收入", data = Convert.ToDecimal(table4.Rows[0]["AmountByTakeWay"].ToString()) });
                            resultModel.Series.Add(new SeriesData() { name = "会员储值", data = Convert.ToDecimal(table4.Rows[0]["RealAmount"].ToString()) });
                            // Operating income becomes payments plus net top-ups, e.g. payments of
                            // 5000 and top-ups of 800 give 5800. Skipping this step in the
                            // all-zero case changes nothing, because RealAmount is then 0.
                            resultModel.OperatingIncome = resultModel.OperatingIncome + Convert.ToDecimal(table4.Rows[0]["RealAmount"].ToString());
                        }
                    }
                }
                #endregion

            }
            catch (Exception ex)
            {
                // Logs and returns the partly filled model.
                Kernel.Logger.Error(ex, "");
                return resultModel;
            }
            // Reached when all three sections ran without an exception.
            return resultModel;
        }

        /// <summary>
        /// 营业日报
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public object BusinessDay(string tenantId, string branchId, string beginDate, string endDate)
        {
            // Created before the try so the catch can return the sections already filled. The
            // method fills, in order: the hour trend chart; revenue, profit and margin; per-branch
            // averages; order counts and average order prices; cumulative member top-ups and their
            // payment split; cumulative cash and POS income; member discounts; and rounding
            // totals.
            BusinessDayModel resultModel = new BusinessDayModel();
            try
            {
                #region 独立用餐时段趋势图

                // Same per-minute query as in TimeStatistics, except that Amt here adds every
                // payment row whose PayFlag is not 1, not only flags 0 and 2.
                var sqlSb = string.Format(@"select
							    CONVERT(varchar(5), sm.OperDate, 14) as  OperTime,
								convert(varchar(16),sm.OperDate,121) as OperDate,
								count(sm.BillNo) as 'orderCount',
						        sum(CASE sm.SaleWay WHEN 1 THEN -ABS(PayAmt) ELSE PayAmt END )as Amt--付款金额(实收金额,找零情况所以多一列付款金额)
						        FROM PayFlowsBak p WITH(NOLOCK)
                                INNER JOIN SaleMastersBak sm WITH(NOLOCK)ON  P.MasterId = sm.Id  AND p.TenantId = sm.TenantId
                                LEFT JOIN Payments pm ON  pm.Id = p.PaymentId
                                LEFT OUTER JOIN Currencies c  ON  p.CurrencyId = c.Id  AND p.TenantId = c.TenantId
                                LEFT OUTER JOIN Branchs b ON  b.Id = sm.BranchId AND b.TenantId = sm.TenantId
                                LEFT OUTER JOIN Operators o ON  o.Id = sm.OperId AND o.TenantId = sm.TenantId
                                LEFT OUTER JOIN Members m ON  sm.MemberId = m.Id AND sm.TenantId = m.TenantId
                                LEFT OUTER JOIN (SELECT sm.Id,sm.TenantId,
                                SUM(f.OriginalPrice*f.Qty+f.OriginalFlavorAddAmount+ISNULL(f.IngredientAmount,0)) AS OriginalAmount,
                                SUM(CASE WHEN f.DiscountType=5 THEN 1 ELSE 0 END) AS IsGift, --是否赠送标识
                                SUM(CASE WHEN f.DiscountType IN (2,3,4) THEN 1 ELSE 0 END) AS IsChangePrice, --是否改价菜标识
                                SUM(CASE WHEN f.ItemId=-1 THEN 1 ELSE 0 END) AS IsTempItem,--是否临时菜标识
                                SUM(CASE WHEN f.ItemSaleType=1 THEN 1 ELSE 0 END) AS IsPackage--是否套餐标识
                                FROM dbo.SaleMastersBak AS sm WITH(NOLOCK)
                                LEFT JOIN dbo.SaleFlowsBak AS f WITH(NOLOCK) ON sm.Id=f.MasterId AND sm.TenantId=f.TenantId
                                WHERE f.ItemSaleType<>2 AND f.Qty <> 0 AND sm.TenantId={0} AND (sm.OperDate BETWEEN {1} AND {2})
                                GROUP BY sm.Id,sm.TenantId) AS ff ON sm.Id=ff.Id AND sm.TenantId=ff.TenantId
                                WHERE  1 = 1
                                AND sm.TenantId={0} AND (sm.OperDate BETWEEN {1} AND {2})
                                AND p.PayFlag != 1 ", "@tenantId", "@beginDate", "@endDate");
                // Appended before the GROUP BY text that follows, for the same reason as in
                // TimeStatistics.
                if (!string.IsNullOrEmpty(branchId) && branchId != "0")
                {
                    sqlSb = sqlSb + "  and sm.BranchId=@branchId";
                }
                sqlSb = sqlSb + "  group by convert(varchar(16),sm.OperDate,121),CONVERT(varchar(5), sm.OperDate, 14)  order by convert(varchar(16),sm.OperDate,121) asc";
                // Runs once; the per-hour totals below are all computed in C# from its rows.
                var reader = db.Query(sqlSb, new { tenantId, branchId, beginDate, endDate });
                var tableOne = reader.ToJson().ToObject<DataTable>();

                // The window covers the current hour and the six before it, seven labels in all.
                int NumberOfDaysPerDate = 6;
                string currentHour = DateTime.Now.ToString("HH");
                // e.g. at 14:25 end is 14 and begin is 8, giving labels 8:00 through 14:00.
                int end = Convert.ToInt32(currentHour);
                int begin = end - NumberOfDaysPerDate;
                // Before 06:00 the window would start before midnight, so it is pinned to 0:00
                // through 6:00 instead of shifting. At 03:10, for instance, begin would be -3, and
                // the labels run from 0:00 to 6:00 even though the later hours have not come yet.
                if (begin < 0)
                {
                    begin = 0;
                    end = 6;
                }
                ArrayList datelist = new ArrayList();
                // Labels are written without zero padding, e.g. "8:00" rather than "08:00";
                // DateTime parsing accepts both forms.
                for (int i = begin; i <= end; i++)
                {
                    datelist.Add(i.ToString() + ":00");
                }
                // Filled only when the query returns rows.
                ArrayList BusinessAmountAmtList = new ArrayList();

                if (tableOne != null)
                {
                    if (tableOne.Rows.Count > 0)
                    {
                        // For each label every row is tested, and rows from any day in the range
                        // add into the hour they fall in.
                        foreach (var timeItem in datelist)
                        {
                            decimal beginAmt = 0;
                            foreach (System.Data.DataRow dataItem in tableOne.Rows)
                            {
                                // "8:00" yields "8", the hour number used to build the end of the
                                // range.
                                string beginNowDate = timeItem.ToString().Substring(0, timeItem.ToString().IndexOf(":"));
                                // "8:00" becomes today plus " 8:00", parsed later only for its
                                // time of day.
                                string beginTime = DateTime.Now.ToString("yyyy-MM-dd") + " " + timeItem.ToString();
                                // The range ends at the next full hour, or at 23:59:59 for hour 23
                                // because "24:00" does not parse; e.g. "8:00" covers 8:00 up to
                                // but not including 9:00.
                                string endTime = DateTime.Now.ToString("yyyy-MM-dd") + " " + (Convert.ToInt32(beginNowDate) == 23 ? "23:59:59" : (Convert.ToInt32(beginNowDate) + 1).ToString() + ":00");
                                // The row's "HH:mm" time is prefixed with today's date for the
                                // same parsing reason.
                                string currentTime = DateTime.Now.ToString("yyyy-MM-dd") + " " + dataItem["OperTime"].ToString();
                                if (getTimeSpan(beginTime, endTime, currentTime))
                                {
                                    beginAmt = beginAmt + Convert.ToDecimal(dataItem["Amt"].ToString());
                                }
                            }
                            // One amount per label, in label order, so the series lines up with
                            // Categories. When the query returns no rows, the amounts list stays
                            // empty while the labels are still set.
                            BusinessAmountAmtList.Add(beginAmt);
                        }
                    }
                }
                resultModel.Series = new bg<string, ArrayList>("销售金额", BusinessAmountAmtList);
                resultModel.Categories = datelist;
                #endregion 独立用餐时段趋势图
                #region 实收情况TotalBusinessAmt
                // Same payment-code totals as in SaleMonitoring, except that the catch-all column
                // wraps pm.Code in ISNULL. Payments whose payment method row is missing therefore
                // also land in CommonPaymentother and in TotalAmt.
                sqlSb = string.Format(@"SELECT 
                                    TenantId,
								    SUM(CommonPayment1)+SUM(CommonPayment2)+SUM(CommonPayment3)+SUM(CommonPayment4)+SUM(CommonPayment5)+SUM(CommonPayment6)+SUM(CommonPayment7)+SUM(CommonPayment8)+SUM(CommonPayment9)+SUM(CommonPaymentother)+SUM(VoucherAmount)+SUM(ItemVoucherAmount) as TotalAmt,
                                    SUM(CommonPayment1) AS CommonPayment1,-- 现金
									SUM(CommonPayment2) AS CommonPayment2,-- 优惠券
									SUM(CommonPayment3) AS CommonPayment3,-- 银行卡
									SUM(CommonPayment4) AS CommonPayment4,-- 支付宝
									SUM(CommonPayment5) AS CommonPayment5,-- 微信
									SUM(CommonPayment6) AS CommonPayment6,--储值消费
									SUM(CommonPayment7) AS CommonPayment7,--积分付款
									SUM(CommonPayment8) AS CommonPayment8,--思迅pay支付
									SUM(CommonPayment9) AS CommonPayment9,-- 餐道支付 
                                    SUM(VoucherAmount) AS VoucherAmount,--代金券(待补充)
                                    SUM(ItemVoucherAmount) AS ItemVoucherAmount,--菜品劵(待补充)
                                    0 AS ColEnd
                                    FROM (                        
                                    SELECT 
                                    ISNULL(c.TenantId,0) AS TenantId,
                                    ISNULL(c.BranchId,0) AS BranchId,
                                    ISNULL(c.CommonPayment1,0) AS CommonPayment1,
									ISNULL(c.CommonPayment2,0) AS CommonPayment2,
									ISNULL(c.CommonPayment3,0) AS CommonPayment3,
									ISNULL(c.CommonPayment4,0) AS CommonPayment4,
									ISNULL(c.CommonPayment5,0) AS CommonPayment5,
									ISNULL(c.CommonPayment6,0) AS CommonPayment6,
									ISNULL(c.CommonPayment7,0) AS CommonPayment7,
									ISNULL(c.CommonPayment8,0) AS CommonPayment8,
									ISNULL(c.CommonPayment9,0) AS CommonPayment9,                                 
									ISNULL(c.CommonPaymentother, 0) AS CommonPaymentother,
                                    0 AS VoucherAmount,--代金券(待补充)
                                    0 AS ItemVoucherAmount,--菜品劵(待补充)
                                    0 AS ColEnd
                                    FROM 
                                    (SELECT 
                                    p.TenantId, 
                                    sm.BranchId,
                                    SUM(CASE WHEN pm.Code='CAS' THEN p.PayAmt ELSE 0 END ) AS CommonPayment1,-- 现金
									SUM(CASE WHEN pm.Code='COU' THEN p.PayAmt ELSE 0 END ) AS CommonPayment2,-- 优惠券
									SUM(CASE WHEN pm.Code='CRD' THEN p.PayAmt ELSE 0 END ) AS CommonPayment3,-- 银行卡
									SUM(CASE WHEN pm.Code='ZFB' THEN p.PayAmt ELSE 0 END ) AS CommonPayment4,-- 支付宝
									SUM(CASE WHEN pm.Code='WX' THEN p.PayAmt ELSE 0 END ) AS CommonPayment5,-- 微信
									SUM(CASE WHEN pm.Code='SAV' THEN p.PayAmt ELSE 0 END ) AS CommonPayment6,--储值消费
									SUM(CASE WHEN pm.Code='SCO' THEN p.PayAmt ELSE 0 END ) AS CommonPayment7,--积分付款
									SUM(CASE WHEN CHARINDEX('SXP', pm.Code) > 0 THEN p.PayAmt ELSE 0 END ) AS CommonPayment8,--思迅pay支付
									SUM(CASE WHEN ISNULL(pm.Code,'') NOT IN('CAS','COU','CRD','ZFB','WX','SAV','SCO', 'CANDAO') AND CHARINDEX('SXP', ISNULL(pm.Code,'')) <= 0 THEN p.PayAmt ELSE 0 END) AS CommonPaymentother,
									SUM(CASE WHEN pm.Code='CANDAO' THEN p.PayAmt ELSE 0 END ) AS CommonPayment9,-- 餐道支付                                 
                                    0 AS ColEnd
                                    FROM   PayFlowsBak p WITH (NOLOCK)
                                    INNER JOIN SaleMastersBak sm  WITH (NOLOCK) ON P.MasterId = sm.Id AND p.TenantId = sm.TenantId
                                    LEFT JOIN Payments pm ON pm.Id=p.PaymentId
                                    WHERE   sm.TenantId ={0} and  (sm.OperDate BETWEEN {1} AND {2})  AND p.PayFlag<>1", "@tenantId", "@beginDate", "@endDate");
                if (!string.IsNullOrEmpty(branchId) && branchId != "0")
                {
                    sqlSb = sqlSb + "  and sm.BranchId=@branchId";
                }
                // Closes the innermost GROUP BY and the derived tables, after any branch
                // condition.
                sqlSb = sqlSb + "  GROUP BY p.TenantId,sm.BranchId) AS c) as t GROUP BY t.TenantId";

                // reader2 and table2 are reused for the top-up query below.
                var reader2 = db.Query(sqlSb, new { tenantId, branchId, beginDate, endDate });
                var table2 = reader2.ToJson().ToObject<DataTable>();
                // Keeps the payments-only total. resultModel.BusinessAmt gets member top-ups added
                // further down, but profit and margin are computed from this local value.
                decimal BusinessAmt = 0;
                if (table2 != null)
                {
                    if (table2.Rows.Count > 0)
                    {

                        // Only set when a row exists; otherwise BusinessAmt stays 0 and
                        // VipCostRate keeps its default.
                        resultModel.BusinessAmt = Convert.ToDecimal(table2.Rows[0]["TotalAmt"].ToString()); //营收_实收合计(含储值扣款),TotalBusinessAmt
                        BusinessAmt = resultModel.BusinessAmt;
                        // A fraction, not a percentage: stored-value payments (code SAV) of 300
                        // out of 1500 give 0.2. A zero total gives 0 instead of dividing by zero.
                        resultModel.VipCostRate = resultModel.BusinessAmt == 0 ? 0 : Convert.ToDecimal(table2.Rows[0]["CommonPayment6"].ToString()) / resultModel.BusinessAmt;//会员消费占比
                    }
                }
                #endregion
                #region 营收统计(储值卡充值) 
                // Same per-day query as the SaleMonitoring chart, here also dropping PayFlag 1
                // payments. Only RealAmount, the net member top-ups, is used.
                sqlSb = string.Format(@"SELECT 
                                   t.TenantId,
                                   SUM(t.AmountByEatIn) AmountByEatIn,
                                   SUM(t.AmountByTakeWay) AmountByTakeWay,
                                   SUM(t.RealAmount) AS RealAmount      
                                   FROM (SELECT 
                                   ISNULL(a.TenantId,d.TenantId) AS TenantId,
                                   ISNULL(a.BranchId,d.BranchId) AS BranchId,                 
                                   ISNULL(c.AmountByEatIn,0) AmountByEatIn,--堂食实收
                                   ISNULL(c.AmountByTakeWay,0) AmountByTakeWay,--外卖实收
                                   ISNULL(d.RealAmount,0) AS RealAmount--会员实际充值                          
                                   FROM 
                                   (SELECT 
                                   ISNULL(sm.TenantId,0) AS TenantId,
                                   ISNULL(sm.BranchId,0) AS BranchId,
                                   CONVERT(DATE, sm.OperDate) AS OperDate,
                                   SUM(f.OriginalPrice*f.Qty+f.FlavorAddAmount+ISNULL(f.IngredientAmount,0)) AS OriginalAmount,--营业流水(原价,减去退款金额)
                                   SUM(CASE WHEN sm.FromType NOT IN(3,4) and (sm.FromType<9 or sm.FromType>14) THEN f.OriginalPrice*f.Qty+f.FlavorAddAmount+ISNULL(f.IngredientAmount,0) ELSE 0 END) AS OriginalAmountByEatIn,--堂食流水
                                   SUM(CASE WHEN sm.FromType IN(3,4) or sm.FromType>=9 and sm.FromType<=14 THEN f.OriginalPrice*f.Qty+f.FlavorAddAmount+ISNULL(f.IngredientAmount,0) ELSE 0 END) AS OriginalAmountByTakeWay--外卖流水
                                   FROM SaleFlowsBak f WITH(NOLOCK)
                                   INNER JOIN dbo.SaleMastersBak sm WITH(NOLOCK) ON f.MasterId=sm.Id AND f.TenantId=sm.TenantId
                                   WHERE sm.TenantId={0}
                                   AND f.ItemSaleType<>2
                                   AND f.Qty <> 0
                                   AND sm.OperDate BETWEEN {1} AND {2}
                                   GROUP BY sm.TenantId,sm.BranchId,CONVERT(DATE, sm.OperDate)) AS a
                                   LEFT JOIN (
                                   SELECT 
                                   ISNULL(p.TenantId,0) AS TenantId,
                                   ISNULL(sm.BranchId,0) AS BranchId,
                                   CONVERT(DATE, sm.OperDate) AS OperDate,
                                   SUM(p.PayAmt) AS PayAmt,--实收金额
                                   SUM(CASE WHEN sm.FromType IN(3,4) or sm.FromType>=9 and sm.FromType<=14 THEN p.PayAmt ELSE 0 END) AS AmountByTakeWay, --外卖实收
                                   SUM(CASE WHEN sm.FromType NOT IN(3,4) and (sm.FromType<9 or sm.FromType>14) THEN p.PayAmt ELSE 0 END) AS AmountByEatIn, --堂食实收
                                   
                                   SUM(CASE WHEN pm.Code='CAS' THEN p.PayAmt ELSE 0 END ) AS CommonPayment1,SUM(CASE WHEN pm.Code='COU' THEN p.PayAmt ELSE 0 END ) AS CommonPayment2,SUM(CASE WHEN pm.Code='CRD' THEN p.PayAmt ELSE 0 END ) AS CommonPayment3,SUM(CASE WHEN pm.Code='ZFB' THEN p.PayAmt ELSE 0 END ) AS CommonPayment4,SUM(CASE WHEN pm.Code='WX' THEN p.PayAmt ELSE 0 END ) AS CommonPayment5,SUM(CASE WHEN pm.Code='SAV' THEN p.PayAmt ELSE 0 END ) AS CommonPayment6,SUM(CASE WHEN pm.Code='SCO' THEN p.PayAmt ELSE 0 END ) AS CommonPayment7,SUM(CASE WHEN CHARINDEX('SXP', pm.Code) > 0 THEN p.PayAmt ELSE 0 END ) AS CommonPayment8,SUM(CASE WHEN pm.Code='CANDAO' THEN p.PayAmt ELSE 0 END ) AS CommonPayment9,            
                                                                       
                                   0 AS ColEnd                                                                
                                   FROM   PayFlowsBak p WITH (NOLOCK)
                                   INNER JOIN SaleMastersBak sm  WITH (NOLOCK) ON P.MasterId = sm.Id AND p.TenantId = sm.TenantId
                                   LEFT JOIN Payments pm ON pm.Id=p.PaymentId
                                   WHERE   (sm.OperDate BETWEEN {1} AND {2}) AND sm.TenantId ={0} {3}
                                   AND p.PayFlag <> 1 --除去抹零
                                   GROUP BY p.TenantId,sm.BranchId,CONVERT(DATE, sm.OperDate)) AS c on c.BranchId=a.BranchId and c.TenantId=a.TenantId AND c.OperDate=a.OperDate
                                   
                                   FULL JOIN (
                                   SELECT 
                                   ISNULL(f.TenantId,0) AS TenantId,
                                   ISNULL(f.BranchId,0) AS BranchId,
                                   CONVERT(DATE, f.OperDate) AS OperDate,
                                   SUM(f.RealAmount) AS RealAmount,--会员充值(不含赠送,减去退还)
                                   SUM(CASE WHEN f.TransType=5 THEN f.RealAmount ELSE 0 END) AS RealReturnAmount,--充值退还
                                   
                                   SUM(CASE WHEN pm.Code='CAS' THEN f.RealAmount ELSE 0 END ) AS CommonPayment1,SUM(CASE WHEN pm.Code='COU' THEN f.RealAmount ELSE 0 END ) AS CommonPayment2,SUM(CASE WHEN pm.Code='CRD' THEN f.RealAmount ELSE 0 END ) AS CommonPayment3,SUM(CASE WHEN pm.Code='ZFB' THEN f.RealAmount ELSE 0 END ) AS CommonPayment4,SUM(CASE WHEN pm.Code='WX' THEN f.RealAmount ELSE 0 END ) AS CommonPayment5,SUM(CASE WHEN pm.Code='SAV' THEN f.RealAmount ELSE 0 END ) AS CommonPayment6,SUM(CASE WHEN pm.Code='SCO' THEN f.RealAmount ELSE 0 END ) AS CommonPayment7,SUM(CASE WHEN CHARINDEX('SXP', pm.Code) > 0 THEN f.RealAmount ELSE 0 END ) AS CommonPayment8,SUM(CASE WHEN pm.Code='CANDAO' THEN f.RealAmount ELSE 0 END ) AS CommonPayment9,
                                                                           
                                   0 AS ColEnd
                                   FROM SavingFlows f
                                   LEFT OUTER JOIN Payments pm ON f.PaymentId = pm.Id
                                   INNER JOIN Members m ON f.MemberId = m.Id
                                   WHERE ISNULL(m.IsDelete,'')='N' AND f.TenantId={0} AND f.OperDate BETWEEN {1} AND {2} {4}
                                   AND f.TransType IN (1,5)--充值，退充值
                                   GROUP BY f.TenantId,f.BranchId,CONVERT(DATE, f.OperDate)
                                   ) AS d on d.BranchId=a.BranchId and d.TenantId=a.TenantId AND d.OperDate=a.OperDate) as t GROUP BY t.TenantId", "@tenantId", "@beginDate", "@endDate", !string.IsNullOrEmpty(branchId) && branchId != "0" ? "  and sm.BranchId=@branchId" : "", !string.IsNullOrEmpty(branchId) && branchId != "0" ? "  and f.BranchId=@branchId" : "");
                reader2 = db.Query(sqlSb, new { tenantId, branchId, beginDate, endDate });
                table2 = reader2.ToJson().ToObject<DataTable>();
                if (table2 != null)
                {
                    if (table2.Rows.Count > 0)
                    {
                        // BusinessAmt now holds payments plus net top-ups, e.g. 1500 and 200 give
                        // 1700, and the per-branch average below divides this combined figure.
                        resultModel.BusinessAmt = resultModel.BusinessAmt + Convert.ToDecimal(table2.Rows[0]["RealAmount"].ToString());
                    }
                }
                #endregion

                #region 营销概览

                #region 销售收入datakanshu
                // Same sale-line query as in SaleMonitoring. It also returns CostAmount and
                // YouHuiAmount, which is the original line value minus the amount actually
                // charged.
                sqlSb = string.Format(@"select 
                                       isnull(Amount,0) as Amount,
                                       isnull(CostAmount,0) as CostAmount,
                                      (isnull(Amount,0)-isnull(CostAmount,0)) as RateAmout,
                                      case when isnull(Amount,0)=0 then 0 else  cast(((isnull(Amount,0)-isnull(CostAmount,0))/isnull(Amount,0))*100 as decimal(18,2)) end as Rate,
                                      isnull((OriginalAmount-Amount),0) as YouHuiAmount
                                      From (
                                      SELECT	             
                                      SUM(f.OriginalPrice*f.Qty+f.FlavorAddAmount+ISNULL(f.IngredientAmount,0)) AS OriginalAmount,--流水金额
                                      --优惠金额=流水金额-实收金额
                                      SUM(CASE WHEN (f.DiscountType IN (5,26) OR f.Price=0) THEN 0 ELSE f.Amount+f.FlavorAddAmount+ISNULL(f.IngredientAmount,0) END) AS Amount,--实收金额
                                      SUM(CASE WHEN f.ItemSpecId>0 THEN ISNULL(sp.CostPrice,0)*f.Qty ELSE ISNULL(t.CostPrice,0)*f.Qty END) AS  CostAmount --成本金额
                                      --毛利润=实收-成本金额
                                      --毛利率=毛利润/实收       
                                      FROM   SaleFlowsBak f WITH(NOLOCK)
                                      INNER JOIN SaleMastersBak sm WITH(NOLOCK) ON  f.MasterId = sm.Id AND f.TenantId = sm.TenantId
                                      LEFT JOIN Items t ON  t.Id = f.ItemId  AND t.TenantId = f.TenantId
                                      LEFT JOIN Categories c ON  c.Id = t.CategoryId  AND c.TenantId = f.TenantId
                                      LEFT JOIN ItemUnits u ON  u.Id = t.UnitId  AND c.TenantId = f.TenantId
                                      LEFT JOIN dbo.Branchs b ON sm.TenantId=b.TenantId AND sm.BranchId=b.Id
                                      LEFT JOIN dbo.ItemSpecs AS sp ON f.TenantId=sp.TenantId AND f.ItemId=sp.ItemId AND f.ItemSpecId=sp.SpecId
                                      WHERE  sm.TenantId = {0}
                                      AND (sm.OperDate BETWEEN {1} AND {2})
                                      AND f.ItemSaleType NOT IN (2, 3)
                                      AND f.Qty <> 0    ", "@tenantId", "@beginDate", "@endDate");
                // Both paths close the derived table, and the branch condition must come before
                // ")t".
                if (!string.IsNullOrEmpty(branchId) && branchId != "0")
                {
                    sqlSb = sqlSb + "  and sm.BranchId=@branchId  )t";
                }
                else
                {
                    sqlSb = sqlSb + " )t";
                }
                var readerV2 = db.Query(sqlSb, new { tenantId, branchId, beginDate, endDate });
                var tableV2 = readerV2.ToJson().ToObject<DataTable>();
                if (tableV2 != null)
                {
                    if (tableV2.Rows.Count > 0)
                    {
                        // Only CostAmount and YouHuiAmount are taken from this row; the query's
                        // own Rate is not used.
                        decimal CostAmount = Convert.ToDecimal(tableV2.Rows[0]["CostAmount"].ToString());
                        // Profit is payments minus cost, e.g. BusinessAmt 1000 and CostAmount 600
                        // give Profits 400 and ProfitsRate 40. Unlike VipCostRate, this rate is in
                        // percent.
                        resultModel.Profits = BusinessAmt - CostAmount;
                        // When BusinessAmt is 0 the rate is 0 instead of a division by zero.
                        resultModel.ProfitsRate = BusinessAmt == 0 ? 0 : resultModel.Profits / BusinessAmt * 100;
                        // e.g. lines with an original value of 1200 that were charged 1000 give
                        // 200.
                        resultModel.PreferentialTotalAmt = Convert.ToDecimal(tableV2.Rows[0]["YouHuiAmount"].ToString());
                    }
                }
                // The per-branch average amount divides by the number of branches for the tenant.
                // With one branch selected it divides by 1.
                int branchCount = 1;
                // Counts every branch row of the tenant, whatever its state; the count is only
                // used when no single branch is selected.
                sqlSb = @"select COUNT(1) From Branchs where TenantId=@tenantId";
                // ExecuteScalar returns the single COUNT value. reader3 is reassigned further down
                // to hold an unrelated query result.
                var reader3 = db.ExecuteScalar(sqlSb, new { tenantId });
                if (reader3 != null)
                {
                    // Convert turns the boxed count returned by ExecuteScalar into an int.
                    branchCount = Convert.ToInt32(reader3);
                }
                if (!string.IsNullOrEmpty(branchId) && branchId != "0")
                {
                    resultModel.BrancBothAmt = resultModel.BusinessAmt / 1;
                }
                else
                {
                    // e.g. a BusinessAmt of 9000 across 3 branches gives 3000.
                    resultModel.BrancBothAmt = resultModel.BusinessAmt / branchCount;
                }

                // A rate is the same for the average branch as for all of them together.
                resultModel.BrancBothProfitsRate = resultModel.ProfitsRate;

                #endregion

                #region 就餐人数客单价

                // Per-order figures. The inner query groups sale lines by bill (BillNo with
                // tenant, branch, day, FromType, MemberId and SaleMoney), so each row is one bill.
                // A bill counts as 1, and adds its SaleMoney, only when its sold quantity exceeds
                // its returned quantity, and it goes into the takeaway or dine-in columns by
                // FromType. Bills with SaleWay 1 are left out. The outer query sums the bills and
                // counts those with a non-zero MemberId.
                sqlSb = string.Format(@"SELECT 
                                     isnull(SUM(SaleBillQty),0) AS SaleBillQty,                                    
                                     isnull(SUM(TakeAwayItemCount),0) AS TakeAwayItemCount,                                    
                                     isnull(SUM(EatInItemCount),0) AS EatInItemCount,                                   
                                     isnull(SUM(CusNum),0) AS CusNum,                                   
                                     isnull(SUM(case when MemberId<>0 then 1 else 0 end ),0) as MemberItemCount,                                   
                                     isnull(SUM(SaleBillAmount),0) AS SaleBillAmount,                                    
                                     isnull(SUM(TakeAwayItemAmount),0) AS TakeAwayItemAmount,                                    
                                     isnull(SUM(EatInItemAmount),0) AS EatInItemAmount,                                   
                                     isnull(SUM(case when MemberId<>0 then SaleBillAmount else 0 end ),0) as MemberItemAmount  
                                    FROM (SELECT 
                                    sm.TenantId,
                                    sm.BranchId,
                                    CONVERT(DATE, sm.OperDate) AS OperDate,
                                    CASE WHEN SUM(f.Qty)>SUM(ISNULL(f.ReturnQty,0)) THEN 1 ELSE 0 END  AS SaleBillQty, --实际订单数(减去退单数)
                                    CASE WHEN (sm.FromType IN(3,4) or sm.FromType>=9 and sm.FromType<=14)  AND SUM(f.Qty)>SUM(ISNULL(f.ReturnQty,0)) THEN 1 ELSE 0 END AS TakeAwayItemCount,--外卖实际订单数
                                    CASE WHEN (sm.FromType NOT IN(3,4) and (sm.FromType<9 or sm.FromType>14))  AND SUM(f.Qty)>SUM(ISNULL(f.ReturnQty,0)) THEN 1 ELSE 0 END AS EatInItemCount,--堂食实际订单数
                                    CASE WHEN SUM(f.Qty)>SUM(ISNULL(f.ReturnQty,0)) THEN sm.SaleMoney ELSE 0 END  AS SaleBillAmount, --实际订单数(减去退单数)
									CASE WHEN (sm.FromType IN(3,4) or sm.FromType>=9 and sm.FromType<=14)      AND SUM(f.Qty)>SUM(ISNULL(f.ReturnQty,0)) THEN sm.SaleMoney ELSE 0 END AS TakeAwayItemAmount,--外卖实际订单数
                                    CASE WHEN (sm.FromType NOT IN(3,4) and (sm.FromType<9 or sm.FromType>14))  AND SUM(f.Qty)>SUM(ISNULL(f.ReturnQty,0)) THEN sm.SaleMoney ELSE 0 END AS EatInItemAmount,--堂食实际订单数
                                    isnull(sm.MemberId,0) as MemberId,
                                    SUM(distinct sm.CustNum) AS CusNum--所有用餐人数
                                    FROM dbo.SaleMastersBak AS sm WITH(NOLOCK)
                                    JOIN dbo.SaleFlowsBak AS f WITH(NOLOCK) ON f.MasterId = sm.Id AND f.TenantId=sm.TenantId
                                    WHERE sm.TenantId={0}
                                    AND sm.OperDate BETWEEN {1} AND {2}
                                    AND sm.SaleWay<>1--(根据ReturnQty>=Qty为退单数1)
                                    AND f.Qty <> 0 ", "@tenantId", "@beginDate", "@endDate");
                if (!string.IsNullOrEmpty(branchId) && branchId != "0")
                {
                    sqlSb = sqlSb + "  and sm.BranchId=@branchId";
                }
                // The GROUP BY that makes one row per bill is appended after any branch condition.
                sqlSb = sqlSb + "  GROUP BY sm.TenantId,sm.BranchId,CONVERT(DATE, sm.OperDate),sm.BillNo,sm.FromType,sm.MemberId,sm.SaleMoney) AS r";
                // reader3, which held the branch count, now holds the per-bill summary rows.
                reader3 = db.Query(sqlSb, new { tenantId, branchId, beginDate, endDate });
                var table3 = reader3.ToJson().ToObject<DataTable>();
                // These stay 0 when the query returns nothing, and the divisions below check for
                // that.
                int TakeAwayItemCount = 0; int EatInItemCount = 0; int MemberItemCount = 0;
                decimal SaleBillAmount = 0; decimal TakeAwayItemAmount = 0; decimal EatInItemAmount = 0; decimal MemberItemAmount = 0;



                if (table3 != null)
                {
                    if (table3.Rows.Count > 0)
                    {
                        // All values come from a single summary row, which always exists because
                        // the outer query aggregates without GROUP BY, and ISNULL makes its sums 0
                        // when no bill matches.
                        TakeAwayItemCount = Convert.ToInt32(table3.Rows[0]["TakeAwayItemCount"].ToString());
                        EatInItemCount = Convert.ToInt32(table3.Rows[0]["EatInItemCount"].ToString());
                        MemberItemCount = Convert.ToInt32(table3.Rows[0]["MemberItemCount"].ToString());

                        SaleBillAmount = Convert.ToDecimal(table3.Rows[0]["SaleBillAmount"].ToString());
                        TakeAwayItemAmount = Convert.ToDecimal(table3.Rows[0]["TakeAwayItemAmount"].ToString());
                        EatInItemAmount = Convert.ToDecimal(table3.Rows[0]["EatInItemAmount"].ToString());
                        MemberItemAmount = Convert.ToDecimal(table3.Rows[0]["MemberItemAmount"].ToString());

                    }
                }

                //平均客单价
                sqlSb = string.Format(@"select isnull(count(1),0) as DayS,
                                       isnull(SUM(TakeAwayItemCount)+SUM(EatInItemCount),0)  as TotalOrderCount
                                      From (
                                      SELECT
                                      OperDate,
                                      SUM(SaleBillQty) AS SaleBillQty, 
                                      SUM(TakeAwayItemCount) AS TakeAwayItemCount, 
                                      SUM(EatInItemCount) AS EatInItemCount,
                                      SUM(CusNum) AS CusNum,
                                      SUM(case when MemberId<>0 then 1 else 0 end ) as MemberItemCount
                                      FROM (SELECT 
                                      sm.TenantId,
                                      sm.BranchId,
                                      CONVERT(varchar(10), sm.OperDate,121) AS OperDate,
                                      CASE WHEN SUM(f.Qty)>SUM(ISNULL(f.ReturnQty,0)) THEN 1 ELSE 0 END  AS SaleBillQty, --实际订单数(减去退单数)
                                      CASE WHEN (sm.FromType IN(3,4) or sm.FromType>=9 and sm.FromType<=14)  AND SUM(f.Qty)>SUM(ISNULL(f.ReturnQty,0)) THEN 1 ELSE 0 END AS TakeAwayItemCount,--外卖实际订单数
                                      CASE WHEN (sm.FromType NOT IN(3,4) and (sm.FromType<9 or sm.FromType>14))  AND SUM(f.Qty)>SUM(ISNULL(f.ReturnQty,0)) THEN 1 ELSE 0 END AS EatInItemCount,--堂食实际订单数
                                      isnull(sm.MemberId,0) as MemberId,
                                      SUM(distinct sm.CustNum) AS CusNum--所有用餐人数
                                      FROM dbo.SaleMastersBak AS sm WITH(NOLOCK)
                                      JOIN dbo.SaleFlowsBak AS f WITH(NOLOCK) ON f.MasterId = sm.Id AND f.TenantId=sm.TenantId
                                      WHERE sm.TenantId={0}
                                      AND sm.OperDate BETWEEN {1} AND {2}
                                      AND sm.SaleWay<>1
                                      AND f.Qty <> 0   {3} 
                                      GROUP BY sm.TenantId,sm.BranchId,CONVERT(varchar(10), sm.OperDate,121),sm.BillNo,sm.FromType,sm.MemberId) AS r
                                      group by OperDate
                                      ) m", "@tenantId", "@beginDate", "@endDate", (!string.IsNullOrEmpty(branchId) && branchId != "0" ? " and sm.BranchId=@branchId" : ""));
                // The second query groups the same per-bill rows by day, and TotalOrderCount adds
                // the takeaway and dine-in orders of all days.
                var reader4 = db.Query(sqlSb, new { tenantId, branchId, beginDate, endDate });
                var table4 = reader4.ToJson().ToObject<DataTable>();
                // Will hold the number of whole days between the begin and end dates.
                int avgCount = 0;//时间段内用餐桌次
                int avgTotalOrUderCount = 0;//时间段内订单量
                if (table4 != null)
                {
                    if (table4.Rows.Count > 0)
                    {
                        // Only the total order count is read from this row.
                        avgTotalOrUderCount = Convert.ToInt32(table4.Rows[0]["TotalOrderCount"].ToString());
                    }
                }
                // The average per order, e.g. 3000 over 60 orders gives 50; it is 0 when there are
                // no orders.
                resultModel.GuestPrice = (TakeAwayItemCount + EatInItemCount) == 0 ? 0 : SaleBillAmount / (TakeAwayItemCount + EatInItemCount);
                // The members' average, e.g. 1200 over 20 member bills gives 60.
                resultModel.VipGuestPrice = (MemberItemCount) == 0 ? 0 : MemberItemAmount / MemberItemCount;
                // The non-member average, e.g. (3000 - 1200) / (60 - 20) gives 45.
                resultModel.NoVipGuestPrice = (TakeAwayItemCount + EatInItemCount - MemberItemCount) == 0 ? 0 : (SaleBillAmount - MemberItemAmount) / (TakeAwayItemCount + EatInItemCount - MemberItemCount);
                // GustNum counts orders and is the same divisor as in GuestPrice.
                resultModel.GustNum = (TakeAwayItemCount + EatInItemCount);//GustNum
                // Both dates are parsed in C# only to count days. An unparsable date throws, and
                // the catch returns what was filled so far.
                DateTime beginD = DateTime.Parse(beginDate);
                DateTime endD = DateTime.Parse(endDate);
                // Days counts whole days only: a begin and end seven days apart at the same time
                // give 7, and a begin and end on the same day give 0.
                avgCount = (endD - beginD).Days;
                // Integer division: 100 orders over 7 days gives 14, and a span of 0 days gives 0.
                resultModel.DayGustNum = avgCount == 0 ? 0 : avgTotalOrUderCount / avgCount;
                if (!string.IsNullOrEmpty(branchId) && branchId != "0")
                {
                    resultModel.BrancBothGustNum = resultModel.GustNum / 1;
                }
                else
                {
                    // Same per-branch rule as BrancBothAmt, e.g. 90 orders across 3 branches give
                    // 30.
                    resultModel.BrancBothGustNum = resultModel.GustNum / branchCount;
                }
                resultModel.VipGustNum = (MemberItemCount);
                // Non-member orders are the order count minus the member bills.
                resultModel.NoVipGustNum = TakeAwayItemCount + EatInItemCount - MemberItemCount;
                #endregion
                #region 会员充值
                // Cumulative member top-ups: every TransType 1 record before endDate, with no
                // lower date bound, for members whose IsDelete is 'N'. The inner joins drop
                // records whose member or member category row is missing. Most columns of the
                // derived table are not read, and only RealAmount is summed.
                sqlSb = string.Format(@"select isnull(SUM(RealAmount),0) as RealAmount From (
                                       SELECT 
                                       ISNULL(f.Id,-1) AS Id,
                                       ISNULL(f.TenantId,-1) AS TenantId,
                                       ISNULL(f.BranchId,-1) AS BranchId,
                                       ISNULL(b.Name,'') AS BranchName,--交易门店
                                       ISNULL(m.Id,-1) AS MemberId,--会员Id
                                       ISNULL(m.Code,'') AS MemberCode,--会员号
                                       ISNULL(m.CardNo,'') AS MemberCardNo,--会员卡号
                                       ISNULL(m.Phone,'') AS MemberPhone,--会员手机
                                       ISNULL(m.Name,'') AS MemberName,--会员姓名
                                       ISNULL(mc.Name,'') AS MemberCategoryName,--会员类别
                                       ISNULL(f.OperDate,GETDATE()) AS OperDate,--时间
                                       --CASE f.TransType WHEN 1 THEN '充值' WHEN 0 THEN '销售付款' WHEN 2 THEN '销售退货' WHEN 3 THEN '退储值' WHEN 4 THEN '导入储值' WHEN 5 THEN '扣储值' ELSE '' END AS TransType ,
                                       ISNULL(f.TransType,0) AS TransType,--业务类型
                                       ISNULL(p.Name,'') AS PaymentName,--付款方式
                                       ISNULL(f.BillNo,'') AS BillNo,--交易单号
                                       ISNULL(f.SavingAmount,0) AS SavingAmount,--交易金额
                                       ISNULL(f.RealAmount,0) AS RealAmount,--实付金额
                                       --赠送金额(交易金额-实付金额)
                                       --交易前卡余额(交易后卡余额-交易金额)
                                       ISNULL(f.RemainSavingAmount,0) AS RemainSavingAmount,--交易后卡余额
                                       ISNULL(o.Code,'') AS OperCode,--操作员Code
                                       ISNULL(o.Name,'') AS OperName,--操作员Name	
                                       ISNULL(f.ClientType,0) AS ClientType    
                                       FROM SavingFlows f
                                       LEFT OUTER JOIN Payments p ON f.PaymentId = p.Id
                                       LEFT JOIN Branchs b ON b.Id = f.BranchId AND b.TenantId=f.TenantId
                                       INNER JOIN Members m ON f.MemberId = m.Id AND f.TenantId=m.TenantId
                                       INNER JOIN MemberCategories mc ON m.CategoryId = mc.Id AND m.TenantId=mc.TenantId
                                       LEFT OUTER JOIN Operators o ON f.OperId = o.Id AND f.TenantId=o.TenantId   
                                       WHERE   f.TenantId={0} and ISNULL(m.IsDelete,'')='N'  AND f.OperDate<{1} AND f.TransType=1 {2}
                                       )t", "@tenantId", "@endDate", (!string.IsNullOrEmpty(branchId) && branchId != "0" ? " and f.BranchId=@branchId" : ""));
                // beginDate is not passed because this query has no lower bound.
                var reader5 = db.Query(sqlSb, new { tenantId, branchId, endDate });
                var table5 = reader5.ToJson().ToObject<DataTable>();
                // The outer sum has no GROUP BY, so one row always comes back, with ISNULL giving
                // 0 when there are no top-ups.
                if (table5 != null)
                {
                    if (table5.Rows.Count > 0)
                    {
                        resultModel.CardCumulativeDeposit = Convert.ToDecimal(table5.Rows[0]["RealAmount"].ToString());
                        // CardSaveAmt is given the same cumulative value.
                        resultModel.CardSaveAmt = resultModel.CardCumulativeDeposit;
                    }
                }
                #endregion
                #region 支付方式
                // Splits the same cumulative top-ups by payment code. A record without a matching
                // payment row has a NULL PayCode and falls into none of the columns.
                sqlSb = string.Format(@"select 
                                      isnull(SUM(CASE WHEN PayCode='CAS' THEN RealAmount ELSE 0 END ),0) AS CommonPayment1,-- 现金
                                      isnull(SUM(CASE WHEN PayCode='COU' THEN RealAmount ELSE 0 END ),0) AS CommonPayment2,-- 优惠券
                                      isnull(SUM(CASE WHEN PayCode='CRD' THEN RealAmount ELSE 0 END ),0) AS CommonPayment3,-- 银行卡
                                      isnull(SUM(CASE WHEN PayCode='ZFB' THEN RealAmount ELSE 0 END ),0) AS CommonPayment4,-- 支付宝
                                      isnull(SUM(CASE WHEN PayCode='WX' THEN  RealAmount ELSE 0 END ),0) AS CommonPayment5,-- 微信
                                      isnull(SUM(CASE WHEN PayCode='SAV' THEN RealAmount ELSE 0 END ),0) AS CommonPayment6,--储值消费
                                      isnull(SUM(CASE WHEN PayCode='SCO' THEN RealAmount ELSE 0 END ),0) AS CommonPayment7,--积分付款
                                      isnull(SUM(CASE WHEN CHARINDEX('SXP', PayCode) > 0 THEN RealAmount ELSE 0 END ),0) AS CommonPayment8,--思迅pay支付
                                      isnull(SUM(CASE WHEN PayCode='CANDAO' THEN RealAmount ELSE 0 END ),0) AS CommonPayuntment9-- 餐道支付    
                                      From (
                                      SELECT 
                                      ISNULL(f.Id,-1) AS Id,
                                      ISNULL(f.TenantId,-1) AS TenantId,
                                      ISNULL(f.BranchId,-1) AS BranchId,
                                      ISNULL(b.Name,'') AS BranchName,--交易门店
                                      ISNULL(m.Id,-1) AS MemberId,--会员Id
                                      ISNULL(m.Code,'') AS MemberCode,--会员号
                                      ISNULL(m.CardNo,'') AS MemberCardNo,--会员卡号
                                      ISNULL(m.Phone,'') AS MemberPhone,--会员手机
                                      ISNULL(m.Name,'') AS MemberName,--会员姓名
                                      ISNULL(mc.Name,'') AS MemberCategoryName,--会员类别
                                      ISNULL(f.OperDate,GETDATE()) AS OperDate,--时间
                                      --CASE f.TransType WHEN 1 THEN '充值' WHEN 0 THEN '销售付款' WHEN 2 THEN '销售退货' WHEN 3 THEN '退储值' WHEN 4 THEN '导入储值' WHEN 5 THEN '扣储值' ELSE '' END AS TransType ,
                                      ISNULL(f.TransType,0) AS TransType,--业务类型
                                      ISNULL(p.Name,'') AS PaymentName,--付款方式
                                      p.Code as PayCode,
                                      ISNULL(f.BillNo,'') AS BillNo,--交易单号
                                      ISNULL(f.SavingAmount,0) AS SavingAmount,--交易金额
                                      ISNULL(f.RealAmount,0) AS RealAmount,--实付金额
                                      --赠送金额(交易金额-实付金额)
                                      --交易前卡余额(交易后卡余额-交易金额)
                                      ISNULL(f.RemainSavingAmount,0) AS RemainSavingAmount,--交易后卡余额
                                      ISNULL(o.Code,'') AS OperCode,--操作员Code
                                      ISNULL(o.Name,'') AS OperName,--操作员Name	
                                      ISNULL(f.ClientType,0) AS ClientType    
                                      FROM SavingFlows f
                                      LEFT OUTER JOIN Payments p ON f.PaymentId = p.Id
                                      LEFT JOIN Branchs b ON b.Id = f.BranchId AND b.TenantId=f.TenantId
                                      INNER JOIN Members m ON f.MemberId = m.Id AND f.TenantId=m.TenantId
                                      INNER JOIN MemberCategories mc ON m.CategoryId = mc.Id AND m.TenantId=mc.TenantId
                                      LEFT OUTER JOIN Operators o ON f.OperId = o.Id AND f.TenantId=o.TenantId   
                                      WHERE f.TenantId={0} and ISNULL(m.IsDelete,'')='N'  AND f.OperDate< {1} AND f.TransType=1  {2} )T", "@tenantId", "@endDate", (!string.IsNullOrEmpty(branchId) && branchId != "0" ? " and f.BranchId=@branchId" : ""));
                var result6 = db.Query(sqlSb, new { tenantId, branchId, endDate });
                var table6 = result6.ToJson().ToObject<DataTable>();
                if (table6 != null)
                {
                    if (table6.Rows.Count > 0)
                    {
                        // These fields come from member top-up payments, not from sales payments:
                        // CommonPayment4 (code ZFB), 5 (WX), 1 (CAS), 8 (any code containing SXP)
                        // and 3 (CRD).
                        resultModel.AliPayAmt = Convert.ToDecimal(table6.Rows[0]["CommonPayment4"].ToString());
                        resultModel.WxPayAmt = Convert.ToDecimal(table6.Rows[0]["CommonPayment5"].ToString());
                        resultModel.CashAmt = Convert.ToDecimal(table6.Rows[0]["CommonPayment1"].ToString());
                        resultModel.EvmetorPayAmt = Convert.ToDecimal(table6.Rows[0]["CommonPayment8"].ToString());
                        resultModel.YunPayAmt = Convert.ToDecimal(table6.Rows[0]["CommonPayment3"].ToString());
                    }
                }
                #endregion
                #region 备用金流水
                // Cumulative cash and POS income up to endDate. Derived table b lists the tenant,
                // branch and day combinations that have at least one non-returned bill, and c sums
                // payments per day with PayFlag 1 excluded. Because c is LEFT JOINed to b,
                // payments on a day without such a bill are not counted. {2} applies the branch
                // condition in both parts, and b includes bills at exactly endDate while c stops
                // just before it.
                sqlSb = string.Format(@"select 
                                      sum(CommonPayment1) as CasAmount,
                                      sum(AmountByTakeWay)+sum(AmountByEatIn) as PosAmount
                                      from(
                                      SELECT 
                                      r.TenantId,
                                      r.BranchId,
                                      r.OperDate,
                                      SUM(SaleBillQty) AS SaleBillQty, 
                                      SUM(TakeAwayItemCount) AS TakeAwayItemCount, 
                                      SUM(EatInItemCount) AS EatInItemCount,
                                      SUM(CusNum) AS CusNum
                                      FROM (SELECT 
                                      sm.TenantId,
                                      sm.BranchId,
                                      CONVERT(DATE, sm.OperDate) AS OperDate,
                                      CASE WHEN SUM(f.Qty)>SUM(ISNULL(f.ReturnQty,0)) THEN 1 ELSE 0 END  AS SaleBillQty, --实际订单数(减去退单数)
                                      CASE WHEN sm.FromType IN(3,4) or sm.FromType>=9 and sm.FromType<=14  AND SUM(f.Qty)>SUM(ISNULL(f.ReturnQty,0)) THEN 1 ELSE 0 END AS TakeAwayItemCount,--外卖实际订单数
                                      CASE WHEN sm.FromType NOT IN(3,4) and (sm.FromType<9 or sm.FromType>14)  AND SUM(f.Qty)>SUM(ISNULL(f.ReturnQty,0)) THEN 1 ELSE 0 END AS EatInItemCount,--堂食实际订单数
                                      SUM(distinct sm.CustNum) AS CusNum--所有用餐人数
                                      FROM dbo.SaleMastersBak AS sm WITH(NOLOCK)
                                      JOIN dbo.SaleFlowsBak AS f WITH(NOLOCK) ON f.MasterId = sm.Id AND f.TenantId=sm.TenantId
                                      WHERE sm.TenantId={0}
                                      AND sm.OperDate <={1} {2}
                                      AND sm.SaleWay<>1--(根据ReturnQty>=Qty为退单数1)
                                      AND f.Qty <> 0
                                      GROUP BY sm.TenantId,sm.BranchId,CONVERT(DATE, sm.OperDate),sm.BillNo,sm.FromType) AS r
                                      GROUP BY r.TenantId,r.BranchId,r.OperDate
                                      ) AS b  
                                      LEFT JOIN (
                                      SELECT 
                                      p.TenantId, 
                                      sm.BranchId,
                                      CONVERT(DATE, sm.OperDate) AS OperDate,
                                      SUM(p.PayAmt) AS PayAmt,--实收金额
                                      SUM(CASE WHEN sm.FromType IN(3,4) or sm.FromType>=9 and sm.FromType<=14  THEN p.PayAmt ELSE 0 END) AS AmountByTakeWay, --外卖实收
                                      SUM(CASE WHEN sm.FromType NOT IN(3,4)  and (sm.FromType<9 or sm.FromType>14) THEN p.PayAmt ELSE 0 END) AS AmountByEatIn, --堂食实收
                                      
                                      SUM(CASE WHEN pm.Code='CAS' THEN p.PayAmt ELSE 0 END ) AS CommonPayment1,
                                      SUM(CASE WHEN pm.Code='COU' THEN p.PayAmt ELSE 0 END ) AS CommonPayment2,
                                      SUM(CASE WHEN pm.Code='CRD' THEN p.PayAmt ELSE 0 END ) AS CommonPayment3,
                                      SUM(CASE WHEN pm.Code='ZFB' THEN p.PayAmt ELSE 0 END ) AS CommonPayment4,
                                      SUM(CASE WHEN pm.Code='WX' THEN p.PayAmt ELSE 0 END ) AS CommonPayment5,
                                      SUM(CASE WHEN pm.Code='SAV' THEN p.PayAmt ELSE 0 END ) AS CommonPayment6,
                                      SUM(CASE WHEN pm.Code='SCO' THEN p.PayAmt ELSE 0 END ) AS CommonPayment7,
                                      SUM(CASE WHEN CHARINDEX('SXP', pm.Code) > 0 THEN p.PayAmt ELSE 0 END ) AS CommonPayment8,
                                      SUM(CASE WHEN pm.Code='CANDAO' THEN p.PayAmt ELSE 0 END ) AS CommonPayment9,
                                      0 AS ColEnd                                                                                
                                      FROM   PayFlowsBak p WITH (NOLOCK)
                                      INNER JOIN SaleMastersBak sm  WITH (NOLOCK) ON P.MasterId = sm.Id AND p.TenantId = sm.TenantId
                                      LEFT JOIN Payments pm ON pm.Id=p.PaymentId
                                      WHERE   (sm.OperDate  <{1}) AND sm.TenantId ={0}  {2}
                                      AND p.PayFlag <> 1 --除去抹零
                                      GROUP BY p.TenantId,sm.BranchId,CONVERT(DATE, sm.OperDate)) AS c on c.BranchId=b.BranchId and c.TenantId=b.TenantId AND c.OperDate=b.OperDate", "@tenantId", "@endDate", !string.IsNullOrEmpty(branchId) && branchId != "0" ? " and sm.BranchId=@branchId" : "");
                // beginDate is not passed because both parts only have an upper bound.
                var result7 = db.Query(sqlSb, new { tenantId, branchId, endDate });
                var table7 = result7.ToJson().ToObject<DataTable>();
                if (table7 != null)
                {
                    if (table7.Rows.Count > 0)
                    {
                        // CasAmount is the sum of CAS payments. PosAmount adds the takeaway and
                        // dine-in payment sums, whose FromType conditions between them cover every
                        // non-null FromType.
                        resultModel.CashCumulativeAmt = Convert.ToDecimal(table7.Rows[0]["CasAmount"].ToString());//现金累计金额
                        resultModel.PosIncome =Convert.ToDecimal(table7.Rows[0]["PosAmount"].ToString());//POS收入
                    }
                }
                #endregion
                #region 会员享受折扣
                // Member discount: for sale lines of bills with an undeleted member in the date
                // range, the original line value minus the charged value, where gifted and
                // zero-price lines count as charged 0. For example, an original value of 500
                // charged at 450 gives 50.
                sqlSb = string.Format(@"select isnull((sum(OriginalAmount)-sum(Amount)),0) as VipDistinct From (
                                    SELECT 
                                    CASE WHEN (f.DiscountType IN (5,26) OR f.Price=0) THEN 0 ELSE f.Amount+f.FlavorAddAmount+ISNULL(f.IngredientAmount,0) END AS Amount,--实收金额
                                    f.OriginalPrice*f.Qty+f.FlavorAddAmount+isnull(f.IngredientAmount,0) AS OriginalAmount--流水金额
                                    FROM SaleFlowsBak f WITH(NOLOCK)
                                    INNER JOIN SaleMastersBak sm WITH(NOLOCK) ON f.MasterId = sm.Id AND f.TenantId = sm.TenantId
                                    LEFT JOIN Items i ON i.Id = f.ItemId AND i.TenantId = f.TenantId
                                    LEFT JOIN ItemUnits iu ON iu.Id=i.UnitId AND iu.TenantId=i.TenantId
                                    LEFT OUTER JOIN Branchs b ON b.Id = sm.BranchId AND b.TenantId = sm.TenantId
                                    INNER JOIN Members m ON sm.MemberId = m.Id AND sm.TenantId = m.TenantId
                                    LEFT JOIN Branchs mb ON mb.TenantId=m.TenantId AND mb.Id=m.BranchId
                                    INNER JOIN MemberCategories mc ON m.CategoryId = mc.Id AND m.TenantId=mc.TenantId
                                    LEFT OUTER JOIN Operators o ON o.Id = sm.OperId AND o.TenantId=sm.TenantId
                                    where f.ItemSaleType!= 2 AND f.Qty <> 0 AND ISNULL(m.IsDelete,'')='N' AND sm.TenantId={0} AND (sm.OperDate BETWEEN {1} AND {2})   {3}  )t", "@tenantId", "@beginDate", "@endDate", !string.IsNullOrEmpty(branchId) && branchId != "0" ? " and sm.BranchId=@branchId" : "");
                var result8 = db.Query(sqlSb, new { tenantId, branchId, beginDate, endDate });
                var table8 = result8.ToJson().ToObject<DataTable>();
                if (table8 != null)
                {
                    if (table8.Rows.Count > 0)
                    {
                        resultModel.VipDiscountAmt = Convert.ToDecimal(table8.Rows[0]["VipDistinct"].ToString());
                    }
                }
                #endregion
                #region 抹零合计
                // Rounding total: payments with PayFlag 1 or 4 in the date range. PayFlag 1 rows
                // are excluded from the payment totals above, while PayFlag 4 rows appear both
                // there and here.
                sqlSb = string.Format(@"select 
                                    isnull(sum(PayAmt),0)  as ZeroAmount
                                    FROM   PayFlowsBak p WITH (NOLOCK)
                                    INNER JOIN SaleMastersBak sm  WITH (NOLOCK) ON P.MasterId = sm.Id AND p.TenantId = sm.TenantId
                                    LEFT JOIN Payments pm ON pm.Id=p.PaymentId
                                    WHERE   (sm.OperDate BETWEEN {1} AND {2}) AND sm.TenantId = {0}  {3}
                                    AND  (p.PayFlag = 1 or p.PayFlag = 4)", "@tenantId", "@beginDate", "@endDate", !string.IsNullOrEmpty(branchId) && branchId != "0" ? " and sm.BranchId=@branchId" : "");
                var result9 = db.Query(sqlSb, new { tenantId, branchId, beginDate, endDate });
                var table9 = result9.ToJson().ToObject<DataTable>();
                if (table9 != null)
                {
                    if (table9.Rows.Count > 0)
                    {
                        resultModel.MoLing = Convert.ToDecimal(table9.Rows[0]["ZeroAmount"].ToString());
                    }
                }
                #endregion
                #endregion

            }
            catch (Exception ex)
            {
                // Logs and returns whatever was filled before the failure.
                Logger.WriteLog(ex);
                return resultModel;
            }
            return resultModel;
        }

        /// <summary>
        /// 交班单据统计接口(自定义时间范围)
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public object JiaoBanReport(string tenantId, string branchId, string beginDate, string endDate)
        {
            // Shift handover report: one row per shift record in the date range, plus totals over
            // all of them.
            JiaoBanModel reutrnModel = new JiaoBanModel();
            List<JiaoBanModelDetail> newDetail = new List<JiaoBanModelDetail>();
            try
            {
                // One row per shift record, since the query groups by ts.Id. IncomeAmount and the
                // score and stored-value payment sums come from the shift record. SaleAmt and
                // SavingAmt add the shift's per-payment rows in TransferShiftPaySums, skipping
                // rows whose PaymentName is '小计'. Operator and branch names come from left joins,
                // so a shift without them still appears, with NULL names. The date range includes
                // both ends.
                var sqlSb = string.Format(@"select 
                                              br.[Name] as BranchName,
                                              ts.TenantId,
                                              ts.BranchId,
                                              op.[Name] as OperName,
                                              CONVERT(varchar(10),ts.OperDate,121) as JiaoBanDate,
                                              SUM(ts.IncomeAmount) as IncomeAmount,
                                              isnull((select sum(SaleAmt) From TransferShiftPaySums where MasterId=ts.Id and PaymentName<>'小计'),0) as SaleAmt,
                                              isnull((select sum(SavingAmt) From TransferShiftPaySums where MasterId=ts.Id and PaymentName<>'小计'),0) as SavingAmt,
                                              sum(ScorePayAmount) as ScorePayAmount,
                                              sum(SavingPayAmount) as SavingPayAmount,
                                              ts.Id as MasterId
                                              From TransferShifts ts
                                              left join Operators op on ts.OperId=op.Id
                                              left join Branchs br on br.Id=ts.BranchId and br.TenantId=ts.TenantId
                                              where ts.TenantId={0} and ts.OperDate>={1} and ts.OperDate<={2}  {3}
                                              group by br.[Name],ts.TenantId,ts.BranchId,ts.Id,op.[Name],CONVERT(varchar(10),ts.OperDate,121)", "@tenantId", "@beginDate", "@endDate", !string.IsNullOrEmpty(branchId) && branchId != "0" ? "  and ts.BranchId=@branchId" : "");
                // Dapper rows go through JSON into a list of JiaoBanModelDetail, matched by alias
                // names.
                var reader = db.Query(sqlSb, new { tenantId, branchId, beginDate, endDate });
                var newDetialTempList = ExtensionsTool.ToObject<List<JiaoBanModelDetail>>(reader.ToJson());
                // A null list leaves every total at its default and Items empty.
                if (newDetialTempList != null)
                {
                    // Each row is added into the running totals and then to Items; the order of
                    // the rows does not affect the totals.
                    newDetialTempList.ForEach((item) =>
                    {
                        //营业金额收入合计
                        reutrnModel.IncomeAmountSum = reutrnModel.IncomeAmountSum + item.IncomeAmount;
                        //销售收入合计
                        reutrnModel.SaleAmtSum = reutrnModel.SaleAmtSum + item.SaleAmt;
                        //储值收入合计
                        reutrnModel.SavingAmtSum = reutrnModel.SavingAmtSum + item.SavingAmt;
                        //积分付款合计
                        reutrnModel.ScorePayAmountSum = reutrnModel.ScorePayAmountSum + item.ScorePayAmount;
                        //储值卡消费合计
                        reutrnModel.SavingPayAmountSum = reutrnModel.SavingPayAmountSum + item.SavingPayAmount;
                        //交班金额 = 营业金额计算 -  积分付款(针对小计)-储值卡消费
                        item.JiaoBanAmt = item.IncomeAmount - item.SavingPayAmount - item.ScorePayAmount;
                        // The item is stored after its JiaoBanAmt is set, so every stored item
                        // carries it.
                        reutrnModel.Items.Add(item);
                    });
                    // The total handover amount applies the same formula to the totals, so it
                    // equals the sum of the items' JiaoBanAmt; e.g. income 1000, stored-value 200
                    // and score 50 give 750.
                    reutrnModel.JiaoBanAmtSum = reutrnModel.IncomeAmountSum - reutrnModel.SavingPayAmountSum - reutrnModel.ScorePayAmountSum;
                }

            }
            catch (Exception ex)
            {
                // On failure the model is returned with whatever items and totals were added
                // before the exception.
                Kernel.Logger.Error(ex, "");
            }
            return reutrnModel;
        }



        /// <summary>
        /// 交班单详情统计列表
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="masterId"></param>
        /// <returns></returns>
        public object JiaoBanDetialReport(string tenantId, string branchId, string masterId)
        {
            // Per-payment-method income for one shift: sales payments and member top-ups within
            // the shift's time window, joined by payment method.
            InComeModel resultModel = new InComeModel();
            try
            {
                // The window runs from the shift's earliest BeginTime to its latest EndTime, start
                // included and end excluded, read from TransferShifts by @masterId. smp sums sales
                // payments per method, with PayFlag 1 excluded and separate stored-value and score
                // columns. sav sums top-ups per method, adding TransType 1 and subtracting the
                // absolute value of TransType 5. The FULL JOIN keeps methods found on only one
                // side, and InComeAmount adds both, e.g. cash sales 500 plus cash top-ups 300
                // minus a 50 refund give 750.
                var sqlSb = string.Format(@"
                                            SELECT 
                                            ISNULL(smp.[PaymentId], sav.[PaymentId]) AS [PaymentId],
                                            ISNULL(smp.[PaymentName], sav.[PaymentName]) AS [PaymentName],
                                            ISNULL(smp.[PaymentCode], sav.[PaymentCode]) AS [PaymentCode],
                                            ISNULL(smp.SavingAmount,0) AS SavingAmount,
                                            ISNULL(smp.ScoreAmount,0) AS ScoreAmount,
                                            ISNULL(smp.PayAmt, 0) + ISNULL(sav.RechargeAmount, 0) AS InComeAmount	--营业收入(销售实收+会员充值)
                                            FROM
                                            (
                                            SELECT 
                                            sp.[PaymentId], 
                                            pm.Name AS [PaymentName],
                                            pm.Code AS [PaymentCode],
                                            SUM(sp.PayAmt) AS PayAmt, --销售实收
                                            SUM(CASE WHEN pm.Code='SAV' THEN sp.PayAmt ELSE 0 END ) AS SavingAmount,	--储值卡实收
                                            SUM(CASE WHEN pm.Code='SCO' THEN sp.PayAmt ELSE 0 END ) AS ScoreAmount		--积分实收
                                            
                                            FROM
                                            (
                                            SELECT 
                                            sm.[SaleWay], 
                                            pf.PayFlag,
                                            pf.[PayAmt], 
                                            pf.[PaymentId]
                                            FROM [SaleMastersBak] sm WITH(NOLOCK)
                                            INNER join [PayFlowsBak] pf WITH(NOLOCK)
                                            ON sm.[Id] = pf.[MasterId]
                                            where sm.TenantId ={0} {1}  AND (sm.OperDate >=(select MIN(BeginTime) from TransferShifts where Id=@masterId) AND sm.OperDate < (select max(EndTime) from TransferShifts where Id=@masterId))
                                            ) sp
                                            join [Payments] pm WITH(NOLOCK)
                                            on sp.[PaymentId] = pm.[Id]
                                            where sp.PayFlag <> 1 --除去抹零
                                            GROUP BY sp.[PaymentId], pm.Name, pm.Code
                                            ) smp
                                            FULL JOIN
                                            ( 
                                            SELECT 
                                            sf.[PaymentId],
                                            pm.Name AS [PaymentName],
                                            pm.Code AS [PaymentCode],
                                            SUM(CASE sf.[TransType] WHEN 1 THEN sf.[RealAmount] 
                                            WHEN 5 THEN -ABS(sf.[RealAmount])
                                            ELSE 0 END) AS RechargeAmount--充值金额
                                            from [SavingFlows] sf WITH(NOLOCK)
                                            JOIN [Payments] pm WITH(NOLOCK)
                                            on sf.[PaymentId] = pm.[Id]
                                            where sf.TenantId ={0} {2}  AND (sf.OperDate >= (select MIN(BeginTime) from TransferShifts where Id=@masterId) AND sf.OperDate < (select max(EndTime) from TransferShifts where Id=@masterId))
                                            GROUP BY sf.[PaymentId], pm.Name, pm.Code
                                            ) sav 
                                            ON smp.[PaymentId] = sav.[PaymentId]
                                            
                                            ", "@tenantId", !string.IsNullOrEmpty(branchId) && branchId != "0" ? "  and sm.BranchId=@branchId" : "", !string.IsNullOrEmpty(branchId) && branchId != "0" ? "  and sf.BranchId=@branchId" : "");
                // masterId is only referenced by name inside the SQL, so it always goes as a
                // parameter.
                var reader = db.Query(sqlSb, new { tenantId, branchId, masterId });
                // Rows are mapped into InComeAmountItem through JSON by alias names.
                var newInComeList = ExtensionsTool.ToObject<List<InComeAmountItem>>(reader.ToJson());
                if (newInComeList != null)
                {
                    // Totals are running sums over the returned payment rows, and each row is also
                    // kept in the list.
                    newInComeList.ForEach((item) =>
                    {
                        resultModel.InComeAmountSum = resultModel.InComeAmountSum + item.InComeAmount;
                        resultModel.SavingAmountSum = resultModel.SavingAmountSum + item.SavingAmount;
                        resultModel.ScoreAmountSum = resultModel.ScoreAmountSum + item.ScoreAmount;
                        resultModel.InComeAmountList.Add(item);
                    });
                }
            }
            catch (Exception ex)
            {
                // On failure the model keeps whatever rows and totals were added.
                Kernel.Logger.Error(ex, "");
            }
            return resultModel;
        }


        /// <summary>
        /// Tells whether timeStr's time of day lies in [beginDate, endDate), comparing time of day
        /// only, so the dates inside the three strings are ignored. With a begin of 09:00 and an
        /// end of 10:00, a time of 09:59 gives true and 10:00 gives false. A string that does not
        /// parse throws, and the callers' catch blocks handle that.
        /// </summary>
        private bool getTimeSpan(string beginDate, string endDate, string timeStr)
        {
            // Both range ends are reduced to their time of day.
            TimeSpan dspBegin = DateTime.Parse(beginDate).TimeOfDay;
            TimeSpan dspEnd = DateTime.Parse(endDate).TimeOfDay;
            DateTime dspNow = Convert.ToDateTime(timeStr);
            TimeSpan dsp = dspNow.TimeOfDay;
            // The start is included and the end excluded, so adjacent slots that share a boundary
            // never both match the same time.
            if ((dsp >= dspBegin) && (dsp < dspEnd))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first row of the members table as Dapper's dynamic row, or null when the
        /// table is empty. The query has no tenant condition and no ORDER BY, so it does not
        /// determine which row comes back.
        /// </summary>
        public object GetMember()
        {
            return db.Query("select top 1 * from members").FirstOrDefault();
        }


        /// <summary>
        /// 支付对账汇总
        /// </summary>
        /// <param name="request">查询参数</param>
        /// <returns>支付对账汇总</returns>
        public object PaySummary(Middleware.Models.PaySummaryRequest request)
        {
            // Payment reconciliation. It reads the tenant's platform setting and, when that
            // setting exists, fetches the platform's per-payway totals. It then computes local
            // payment totals from sales and member top-ups and merges the two lists by payment
            // code. Rows where both the local and the platform amount are 0 are dropped.
            try
            {
                // The whole request is logged as JSON on every call.
                Logger.WriteLog("支付对账：" + JsonConvert.SerializeObject(request));

                var tenantId = request.tenantId;
                var branchId = request.branchno;
                var startTime = request.StartDate;
                // The end date is moved to midnight at the start of the next day so that BETWEEN
                // covers the whole end day; e.g. an end date of the 5th becomes the 6th at
                // 00:00:00. The date must parse, or the catch returns an empty list.
                var endTime = Convert.ToDateTime(request.EndDate).AddDays(1).ToString("yyyy-MM-dd") + " 00:00:00";
                var operId = request.operid;
                // The employee id is used both in the local filter below and in the platform
                // request.
                var empId = request.employeeId;
                var callStatus = "";
                var filter = "";

                // Empty, whitespace-only or "0" means every branch.
                if (!string.IsNullOrWhiteSpace(branchId) && branchId != "0")
                {
                    filter = " AND  sm.BranchId = @branchId ";
                }
                // This condition is added to the branch filter. When an employee is given, the
                // local totals include that employee's bills plus bills with OperId 0 or NULL.
                if (!string.IsNullOrWhiteSpace(empId))
                {
                    filter += " AND ( sm.OperId = @empId OR sm.OperId = 0 OR sm.OperId IS NULL )";
                }

                // Stays empty when the setting is missing or the platform call fails, and then
                // only local amounts are returned.
                var jalvinoList = new List<Middleware.Models.Reprot.PaySummaryModel>();
                //请求支付平台对账
                callStatus = string.Format(@"  SELECT  top 1 Value
                                        FROM    dbo.Settings
                                        WHERE   TenantId = {0}
                                                AND Code = 'EvmetorPayCode'
                                                AND Value IS NOT NULL
                                                AND LEN(Value) > 0
                                                AND ( BranchId = 0
                                                        OR BranchId IS NULL
                                                        OR BranchId = {1}
                                                    )
                                        ORDER BY BranchId DESC", "@tenantId", "@branchId");
                // ORDER BY BranchId DESC with TOP 1 prefers a branch-specific setting over a
                // tenant-wide one with BranchId 0. SQL Server sorts NULL last in descending order,
                // so a row with a NULL branch is used only when neither of the others exists. A
                // blank branch id is sent as "0", which matches only tenant-wide rows.
                var reader = db.Query(callStatus, new { tenantId, branchId = string.IsNullOrWhiteSpace(branchId) ? "0" : branchId });
                DataTable dt = reader.ToJson().ToObject<DataTable>();
                // A row with at least one column is required before the value is read.
                if (dt != null && dt.Rows.Count > 0 && dt.Columns.Count > 0)
                {
                    // The setting value is written into the request, which is later passed to
                    // GetPaySummary. When no setting row is found, any EvmetorPayCode already on
                    // the request is kept.
                    request.EvmetorPayCode = dt.Rows[0][0].ToString();
                }
                // Without a code the platform is not called at all.
                if (!string.IsNullOrWhiteSpace(request.EvmetorPayCode))
                {
                    string merchantCode = "";

                    if (!string.IsNullOrWhiteSpace(branchId) && branchId != "0")
                    {
                        // The branch's own code is sent to the platform as the merchant code; with
                        // no branch chosen it stays an empty string.
                        callStatus = @"  select code from branchs where id=@branchId";
                        reader = db.Query(callStatus, new { branchId });
                        dt = reader.ToJson().ToObject<DataTable>();
                        if (dt != null && dt.Rows.Count > 0 && dt.Columns.Count > 0)
                        {
                            merchantCode = dt.Rows[0][0].ToString();
                        }
                    }

                    // The request, now carrying the setting value, goes to the platform client
                    // together with the merchant code and the employee id.
                    var model = m_jalvinoPayApiServices.GetPaySummary(request, merchantCode, empId);
                    // Both a non-empty data string and a SUCCESS return_code are required;
                    // otherwise return_msg is logged when present.
                    if (!string.IsNullOrWhiteSpace(model.data) && model.return_code == Middleware.Models.ReturnCodes.SUCCESS)
                    {

                        // data is a JSON string parsed into DataResponse, and only stat_total_list
                        // is used from it.
                        Middleware.Models.DataResponse result = model.data.ToObject<Middleware.Models.DataResponse>();

                        // The inner result_code is checked separately from the outer return_code
                        // of the call.
                        if (result.result_code == Middleware.Models.ReturnCodes.SUCCESS && result.stat_total_list != null)
                        {
                            var statTotalList = result.stat_total_list;
                            foreach (var item in statTotalList)
                            {
                                // Each platform entry becomes one row carrying only JalvinoAmount,
                                // code and name.
                                jalvinoList.Add(ConvertToPaySummaryModel(item));
                            }
                        }
                        else if (!string.IsNullOrWhiteSpace(result.result_msg))
                        {
                            // A failed result is logged, and the report continues with local data
                            // only.
                            Kernel.Logger.Error(result.result_msg, (Exception)null);
                        }
                    }
                    else if (!string.IsNullOrWhiteSpace(model.return_msg))
                    {
                        // This logs a failed call itself, as opposed to a failed result inside a
                        // successful call.
                        Kernel.Logger.Error(model.return_msg, (Exception)null);
                    }
                }

                //请求实际支付
                var sqlSb = string.Format(@"
                        SELECT  
                                ISNULL(a.PaymentCode, b.Code) PaymentCode ,
                                ISNULL(a.PaymentName, b.Name) PaymentName ,
                                ISNULL(a.amount,0) + ISNULL(b.amount,0) AS Amount
                        FROM    ( SELECT    
                                            ISNULL(pm.Code,'') PaymentCode ,
                                            pf.PaymentName ,
                                            SUM(pf.PayAmt) amount
                                  FROM      dbo.SaleMasters sm
                                            INNER JOIN dbo.PayFlows pf ON sm.TenantId = pf.TenantId
                                                                          AND sm.Id = pf.MasterId
                                            LEFT JOIN dbo.Payments pm ON  pf.PaymentId = pm.Id
                                  WHERE     sm.TenantId = {0}
                                            AND sm.OperDate BETWEEN {1} AND {2}
                                            {3}
                                  GROUP BY  
									                                ISNULL(pm.Code,''),
                                            pf.PaymentName
                                ) a
                               FULL JOIN ( SELECT   
                                                pm.Code ,
                                                pm.Name ,
                                                SUM(sm.RealAmount) amount
                                       FROM     dbo.SavingFlows sm
                                                INNER JOIN dbo.Payments pm ON  sm.PaymentId = pm.Id
                                       WHERE    sm.TransType = 1
                                                AND sm.TenantId = {0}
                                                AND sm.OperDate BETWEEN {1} AND {2}
                                                {3}
                                       GROUP BY pm.Id ,
                                                pm.Code ,
                                                pm.Name
                                     ) b ON a.PaymentCode = b.Code
                                ", "@tenantId", "@startTime", "@endTime", filter);

                // The local query sums PayAmt per payment code and name from SaleMasters and
                // PayFlows, and sums top-ups (TransType 1) per payment from SavingFlows. It then
                // FULL JOINs the two on code so that Amount is sales plus top-ups, e.g. CAS sales
                // of 800 and CAS top-ups of 200 give 1000. SavingFlows is also aliased sm, so the
                // shared filter's sm.BranchId and sm.OperId conditions apply to the top-up rows as
                // well. This report reads SaleMasters and PayFlows rather than the Bak tables.
                reader = db.Query(sqlSb, new { tenantId, branchId, startTime, endTime, empId });
                // Rows map into PaySummaryModel by the aliases PaymentCode, PaymentName and
                // Amount.
                var list = reader.ToJson().ToObject<List<Middleware.Models.Reprot.PaySummaryModel>>();
                // A null result becomes an empty list so that the merge below can still add
                // platform rows.
                if (list == null)
                {
                    list = new List<Middleware.Models.Reprot.PaySummaryModel>();
                }

                Middleware.Models.Reprot.PaySummaryModel oldJalvino = null;
                // Platform rows are merged one at a time, so a later platform row can land on a
                // row that an earlier platform row added.
                foreach (var jalvinoPayItem in jalvinoList)
                {
                    // Matching is by PaymentCode only, and Find returns the first local row with
                    // that code. If two platform rows carry the same code, as the fallback "SXP"
                    // rows can, their amounts are added together.
                    oldJalvino = list.Find(f => f.PaymentCode == jalvinoPayItem.PaymentCode);
                    // A platform code with no local row is added as a new row whose local Amount
                    // is left at its default.
                    if (oldJalvino == null)
                    {
                        list.Add(jalvinoPayItem);
                    }
                    else
                    {
                        // Only the platform amount is added onto an existing local row; its local
                        // Amount, code and name stay as the local query produced them.
                        oldJalvino.JalvinoAmount += jalvinoPayItem.JalvinoAmount;
                    }
                }
                //去除 Amount=0,sixunamount=0
                list = list.Where(f => f.JalvinoAmount != 0 || f.Amount != 0).ToList();

                // Rows come back in the local query's order, followed by the platform-only rows.
                return list;
            }
            catch (Exception e)
            {
                // Logs and returns an empty list.
                Kernel.Logger.Error(e, "");
                return new List<Middleware.Models.Reprot.PaySummaryModel>();
            }
        }


        /// <summary>
        /// 获取所有的支付方式
        /// </summary>
        /// <returns></returns>
        private DataTable GetAllPayment(long tenantId, long branchId)
        {
            // All payment methods visible to a tenant and branch: the tenant's own plus shared
            // ones with TenantId 0, limited to rows for no branch, branch 0 or the given branch.
            // Shared rows come first (TenantId ascending), then rows are ordered by SortNo. The
            // long ids are formatted into the text directly.
            string sqlSb = string.Format(@"   SELECT  *
                                        FROM    dbo.Payments
                                        WHERE   ( TenantId = {0}
                                                  OR TenantId = 0
                                                )
                                                AND ( BranchId IS NULL
                                                      OR BranchId = 0
                                                      OR BranchId = {1}
                                                    )
                                        ORDER BY TenantId ,
                                                SortNo
							 ", tenantId, branchId);

            // No parameter object is passed because the ids are already in the text.
            var reader = db.Query(sqlSb);
            return reader.ToJson().ToObject<DataTable>();
        }

        /// <summary>
        /// 转换支付对账模型
        /// 目的是转换为支付方式对应的老code
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private Middleware.Models.Reprot.PaySummaryModel ConvertToPaySummaryModel(Middleware.Models.JalvinoPayStatTotal entity)
        {
            // income_amount is divided by 100, so a value of 12345 becomes a JalvinoAmount of
            // 123.45.
            Middleware.Models.Reprot.PaySummaryModel paySummary = new Middleware.Models.Reprot.PaySummaryModel()
            {
                JalvinoAmount = ((decimal)entity.income_amount / Decimal.Parse("100")),
            };
            // The platform's payway decides the payment code that PaySummary matches on, so a
            // platform row only merges with a local row whose PaymentCode equals the code set
            // here.
            switch (entity.payway)
            {
                case "ALI":
                    paySummary.PaymentCode = "SXP_ALI";
                    paySummary.PaymentName = "思迅pay支付宝支付";
                    break;
                case "WX":
                    paySummary.PaymentCode = "SXP_WX";
                    paySummary.PaymentName = "思迅pay微信支付";
                    break;
                case "UNIONPAY":
                    paySummary.PaymentCode = "SXP_UNIONPAY";
                    paySummary.PaymentName = "思迅pay云闪付";
                    break;
                default:
                    // Any other payway, including null, becomes the shared code "SXP". Several
                    // such entries therefore merge into one local SXP row, or add up in the first
                    // of them that was added to the list.
                    paySummary.PaymentCode = "SXP"; //增加默认支付
                    paySummary.PaymentName = "思迅pay支付";
                    break;
            }

            return paySummary;
        }


        /// <summary>
        /// 单据类型数量
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public object OrderChannel(Middleware.Models.Reprot.BillTypeNumRequest request)
        {
            // Created before the try so that the catch can return it.
            Middleware.Models.Reprot.OrderChannelResult result = new Middleware.Models.Reprot.OrderChannelResult();

            try
            {
                var tenantId = request.tenantId;
                var branchId = request.branchno;
                var startTime = request.StartDate;
                // Same end-date rule as in PaySummary: midnight after the requested end day.
                var endTime = Convert.ToDateTime(request.EndDate).AddDays(1).ToString("yyyy-MM-dd") + " 00:00:00";
                var operId = request.operid;
                var channelType = request.ChannelType;
                var callStatus = "";
                var filter = "";

                // This branch condition is shared by both queries of this method.
                if (!string.IsNullOrWhiteSpace(branchId) && branchId != "0")
                {
                    filter = " AND  sm.BranchId = @branchId ";
                }
                // This is an interpolated verbatim string, so the placeholders are written {{0}}
                // to come out of interpolation as {0} for the string.Format call below. Derived
                // table br selects the tenant id as a single row and b is LEFT JOINed to it, so
                // the result always has one row, with ISNULL turning missing counts into 0. Each
                // count covers non-return bills (SaleWay not 1) whose Qty exceeds ReturnQty, by
                // FromType value; OtherItemCount (FromType 0) has no quantity test.
                callStatus = $@"SELECT 
                        ISNULL(br.TenantId, 0) AS TenantId,
                        ISNULL(b.PosItemCount, 0) AS PosItemCount,
                        ISNULL(b.ScanItemCount, 0) AS ScanItemCount,
                        --ISNULL(b.MeiTuanItemCount, 0) AS MeiTuanItemCount,
                        ISNULL(b.ElmItemCount, 0) AS ElmItemCount,
                        ISNULL(b.AppItemCount, 0) AS AppItemCount,
                        ISNULL(FastItemCount, 0) AS FastItemCount,--快餐点餐实际订单数
                        ISNULL(WctItemCount, 0) AS WctItemCount,
                        ISNULL(TabletItemCount, 0) AS TabletItemCount,
                        ISNULL(CandaoMeituanItemCount, 0) AS CandaoMeituanItemCount,
                        ISNULL(CandaoELEItemCount, 0) AS CandaoELEItemCount,
                        ISNULL(CandaoH5ItemCount, 0) AS CandaoH5ItemCount,
                        ISNULL(CandaoWebItemCount, 0) AS CandaoWebItemCount,
                        ISNULL(CandaoItemCount, 0) AS CandaoItemCount,
                        ISNULL(WctTakeAwayItemCount, 0) AS WctTakeAwayItemCount,
                        ISNULL(b.OtherItemCount, 0) AS OtherItemCount,
                        ISNULL(b.TakeAwayItemCount, 0) AS TakeAwayItemCount,
                        ISNULL(b.EatInItemCount, 0) AS EatInItemCount,
                        ISNULL(b.SaleBillQty, 0) AS SaleBillQty
                        FROM
                            (
                        select  {{0}} as tenantid 
                        ) AS br left join(
                        SELECT
                        sm.TenantId,
                        SUM(CASE WHEN  sm.SaleWay<>1 and sm.Qty > ISNULL(sm.ReturnQty, 0)  THEN 1 ELSE 0 END)  AS SaleBillQty, --实际订单数(减去退单数)
                        SUM(CASE WHEN sm.SaleWay <> 1 and(sm.FromType = 5 OR sm.FromType = 6) AND  sm.Qty > ISNULL(sm.ReturnQty, 0) THEN 1 ELSE 0 END) AS PosItemCount,--POS点餐实际订单数
                        SUM(CASE WHEN sm.SaleWay <> 1 and sm.FromType IN(1, 7) AND  sm.Qty > ISNULL(sm.ReturnQty, 0) THEN 1 ELSE 0 END) AS ScanItemCount,--扫码点餐实际订单数(微餐厅(扫码点餐))
                        SUM(CASE WHEN sm.SaleWay <> 1 and sm.FromType = 3 AND  sm.Qty > ISNULL(sm.ReturnQty, 0) THEN 1 ELSE 0 END) AS MeiTuanItemCount,--美团点餐实际订单数
                        SUM(CASE WHEN sm.SaleWay <> 1 and sm.FromType = 4 AND  sm.Qty > ISNULL(sm.ReturnQty, 0) THEN 1 ELSE 0 END) AS ElmItemCount,--饿了么点餐实际订单数
                        SUM(CASE WHEN sm.SaleWay <> 1 and sm.FromType = 2 AND  sm.Qty > ISNULL(sm.ReturnQty, 0) THEN 1 ELSE 0 END) AS AppItemCount,--手机点餐实际订单数
                        SUM(CASE WHEN sm.SaleWay <> 1 and sm.FromType = 6 AND  sm.Qty > ISNULL(sm.ReturnQty, 0) THEN 1 ELSE 0 END) AS FastItemCount,--快餐点餐实际订单数
                        SUM(CASE WHEN sm.SaleWay <> 1 and sm.FromType = 7 AND  sm.Qty > ISNULL(sm.ReturnQty, 0) THEN 1 ELSE 0 END) AS WctItemCount,--扫码点餐点餐实际订单数
                        SUM(CASE WHEN sm.SaleWay <> 1 and sm.FromType = 8 AND  sm.Qty > ISNULL(sm.ReturnQty, 0) THEN 1 ELSE 0 END) AS TabletItemCount,--平板点餐实际订单数
                        SUM(CASE WHEN sm.SaleWay <> 1 and sm.FromType = 9 AND  sm.Qty > ISNULL(sm.ReturnQty, 0) THEN 1 ELSE 0 END) AS CandaoMeituanItemCount,--餐道美团点餐实际订单数
                        SUM(CASE WHEN sm.SaleWay <> 1 and sm.FromType = 10 AND  sm.Qty > ISNULL(sm.ReturnQty, 0) THEN 1 ELSE 0 END) AS CandaoELEItemCount,--餐道饿了么点餐实际订单数
                        SUM(CASE WHEN sm.SaleWay <> 1 and sm.FromType = 11 AND  sm.Qty > ISNULL(sm.ReturnQty, 0) THEN 1 ELSE 0 END) AS CandaoH5ItemCount,--餐道H5点餐实际订单数
                        SUM(CASE WHEN sm.SaleWay <> 1 and sm.FromType = 12 AND  sm.Qty > ISNULL(sm.ReturnQty, 0) THEN 1 ELSE 0 END) AS CandaoWebItemCount,--餐道Web点餐实际订单数
                        SUM(CASE WHEN sm.SaleWay <> 1 and sm.FromType = 13 AND  sm.Qty > ISNULL(sm.ReturnQty, 0) THEN 1 ELSE 0 END) AS CandaoItemCount,--餐道点餐实际订单数
                        SUM(CASE WHEN sm.SaleWay <> 1 and sm.FromType = 14 AND  sm.Qty > ISNULL(sm.ReturnQty, 0) THEN 1 ELSE 0 END) AS WctTakeAwayItemCount,--微外卖实际订单数
                        SUM(CASE WHEN sm.SaleWay <> 1 and sm.FromType = 0 THEN 1 ELSE 0 END) AS OtherItemCount,--其他点餐实际订单数
                        SUM(CASE WHEN sm.SaleWay <> 1 and(sm.FromType IN(3, 4) or sm.FromType >= 9 and sm.FromType <= 14) AND  sm.Qty > ISNULL(sm.ReturnQty, 0) THEN 1 ELSE 0 END) AS TakeAwayItemCount,--外卖实际订单数
                        SUM(CASE WHEN sm.SaleWay <> 1 and sm.FromType NOT IN(3, 4) and(sm.FromType < 9 or sm.FromType > 14) AND  sm.Qty > ISNULL(sm.ReturnQty, 0) THEN 1 ELSE 0 END) AS EatInItemCount--堂食实际订单数
                        FROM dbo.SaleMastersBak AS sm WITH(NOLOCK)
                        WHERE sm.TenantId = {{0}} 
                        {{1}}
						AND sm.OperDate BETWEEN {{2}} AND {{3}} 

                        GROUP BY sm.TenantId
						) AS b  on b.tenantid = br.tenantid";

                // Fills the four placeholders with the tenant parameter name, the branch condition
                // and the two date parameter names.
                callStatus = string.Format(callStatus, "@tenantId", filter, "@startTime", "@endTime");
                // Dapper supplies @tenantId, @branchId, @startTime and @endTime from this object.
                var reader = db.Query(callStatus, new { tenantId, branchId, startTime, endTime });
                // Rows map into SaleCommonModel by alias names.
                var list = reader.ToJson().ToObject<List<Middleware.Models.Reprot.SaleCommonModel>>();
                if (list != null && list.Count > 0)
                {
                    // Only the first row is used, which is the single row the query always
                    // returns.
                    result.FromTypeList = Middleware.Models.Reprot.OrderChannelModel.SetModel(list.First());
                }
                else
                {
                    // Falls back to the model's default list when nothing could be read.
                    result.FromTypeList = Middleware.Models.Reprot.OrderChannelModel.GetDefaultModel();
                }

                //支付数量是订单数
                //支付数量是支付零柜数
                callStatus = @"SELECT 
                                    TenantId,  
                                    Dimension,
                                    ISNULL(SUM(OrderQty),0) OrderQty   
                        FROM (
                            SELECT 
                            ISNULL(b.TenantId,@tenantId) TenantId,
                            ISNULL(b.BranchId,0) BranchId,
                            ISNULL(a.Id,0) Id,
                            ISNULL(a.Code,'') Code,
                            ISNULL(a.Name,'') Dimension,
                            ISNULL(b.OrderQty,0) OrderQty
                            FROM (
                            SELECT TenantId,Id,Code,Name FROM dbo.Payments with(nolock)
                            WHERE (TenantId=@tenantId OR (Code IN ('CAS','CANDAO','ELEMEORDER') AND TenantId=0))
                            AND Code not in ('SXP','ZDYMT')--只保留SXP_ALI,SXP_WX
                            --AND IsEnable=1                                           
                            ) AS a

                            LEFT JOIN(
                            SELECT 
                            ISNULL(r.TenantId,0) TenantId,
                            ISNULL(r.BranchId,0) BranchId,
                            ISNULL(r.Id,0) Id,
                            ISNULL(r.Code,'') Code,
                            ISNULL(r.Name,'') Name,
                            SUM(r.OrderQty) OrderQty
                            FROM (
                            SELECT 
                            p.TenantId,
                            sm.BranchId,
                            p.paymentid as Id,
                            p.paycode as Code,
                            p.paymentname as Name,
                            CASE WHEN sm.Qty>ISNULL(sm.ReturnQty,0) THEN 1 ELSE 0 END  AS OrderQty --实际订单数(减去退单数)
                            FROM   PayFlowsBak p WITH (NOLOCK)
                            INNER JOIN SaleMastersBak sm  WITH (NOLOCK) ON P.MasterId = sm.Id AND p.TenantId = sm.TenantId
                            WHERE (sm.OperDate BETWEEN  @startTime AND @endTime) AND sm.TenantId = @tenantId
                            AND sm.SaleWay<>1--(根据ReturnQty>=Qty为退单数1)
                            AND sm.Qty <> 0
							{1}
                            GROUP BY p.TenantId,sm.BranchId,sm.BillNo,p.paymentid,p.paycode,p.paymentname,sm.Qty,sm.ReturnQty
                            ) AS r GROUP BY r.TenantId,r.BranchId,r.Id,r.Code,r.Name
                            ) AS b ON (a.TenantId=b.TenantId OR a.TenantId=0) AND a.Id=b.Id AND a.Code=b.Code AND a.Name=b.Name  ) as t GROUP BY t.TenantId,t.Id,t.Code,t.Dimension";
                // This text refers to @tenantId, @startTime and @endTime directly and contains
                // only the {1} placeholder, so string.Format uses just the branch condition and
                // ignores its other arguments. Payment methods come from the tenant's own list
                // plus three shared codes with TenantId 0, minus two excluded codes. They are LEFT
                // JOINed to per-payment order counts, so methods without orders still appear with
                // 0. An order paid with two methods counts once under each, because rows are
                // grouped by bill and payment.
                callStatus = string.Format(callStatus, tenantId, filter, startTime, endTime);
                // Same parameter object as the first query; the text uses @tenantId in several
                // places.
                reader = db.Query(callStatus, new { tenantId, branchId, startTime, endTime });
                // Rows map into OrderChannelModel by alias names, with TenantId, Dimension and
                // OrderQty per payment method.
                var list2 = reader.ToJson().ToObject<List<Middleware.Models.Reprot.OrderChannelModel>>();
                if (list2 != null && list2.Count > 0)
                {
                    // Left at the model's default when no row comes back.
                    result.PayTypeList = list2;
                }

                return result;
            }
            catch (Exception ex)
            {
                // Logs and returns the result with whatever lists were set.
                Logger.WriteLog("OrderChannelService:" + ex);
                return result;
            }
        }

        /// <summary>
        /// 特殊操作类型数量
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public object SpecLogActionCount(Middleware.Models.Reprot.SpecLogTypeCountRequest request)
        {
            Middleware.Models.Reprot.SpecLogCountModel result = new Middleware.Models.Reprot.SpecLogCountModel();
            try
            {
                var tenantId = request.tenantId;
                var branchId = request.branchno;
                var startTime = request.StartDate;
                // Same end-date rule: midnight after the requested end day, so the whole end day
                // is included.
                var endTime = Convert.ToDateTime(request.EndDate).AddDays(1).ToString("yyyy-MM-dd") + " 00:00:00";
                var operId = request.operid;
                var callStatus = "";
                var filter = "";

                if (!string.IsNullOrWhiteSpace(branchId) && branchId != "0")
                {
                    filter = " AND sm.BranchId = @branchId ";
                }
                // Counts special-operation log rows by LogAction code, one column per listed code;
                // a LogAction of 2, or any value above 10, is counted in none of the columns. An
                // aggregate without GROUP BY always returns exactly one row, and ISNULL turns an
                // empty range into zeros.
                callStatus = @"select 
                         ISNULL(SUM(CASE WHEN sm.LogAction=0 Then 1 else 0 end),0) as DelDishCount,
                         ISNULL(SUM(CASE WHEN sm.LogAction=1 Then 1 else 0 end),0) as RefundCount,
                         ISNULL(SUM(CASE WHEN sm.LogAction=3 Then 1 else 0 end),0) as DiscountCount,
                         ISNULL(SUM(CASE WHEN sm.LogAction=4 Then 1 else 0 end),0) as RewardCount,
                         ISNULL(SUM(CASE WHEN sm.LogAction=5 Then 1 else 0 end),0) as OddCount,
                         ISNULL(SUM(CASE WHEN sm.LogAction=6 Then 1 else 0 end),0) as DelOrderCount,
                         ISNULL(SUM(CASE WHEN sm.LogAction=7 Then 1 else 0 end),0) as MakeOrderCount,
                         ISNULL(SUM(CASE WHEN sm.LogAction=8 Then 1 else 0 end),0) as DelNullCount,
                         ISNULL(SUM(CASE WHEN sm.LogAction=9 Then 1 else 0 end),0) as FreeCount,
                         ISNULL(SUM(CASE WHEN sm.LogAction=10 Then 1 else 0 end),0) as DisRewardCount
                         FROM SpecialOperLogs sm
                         where sm.TenantId ={0}
                         {1}
                         and sm.OperDate between {2} and {3}
                         ";

                // Fills the placeholders with the tenant parameter name, the branch condition and
                // the two date parameter names.
                callStatus = string.Format(callStatus, "@tenantId", filter, "@startTime", "@endTime");

                var reader = db.Query(callStatus, new { tenantId, branchId, startTime, endTime });
                var list = reader.ToJson().ToObject<List<Middleware.Models.Reprot.SpecLogCountModel>>();
                // The query always returns one row, so normally this replaces the default model
                // with it.
                if (list != null && list.Count > 0)
                {
                    result = list.First();
                }
            }
            catch (Exception ex)
            {
                // Logs and returns the default model.
                Logger.WriteLog("SpecLogActionCount.Service:" + ex);
                return result;
            }

            return result;
        }

        /// <summary>
        /// 特殊操作类型列表
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public object SpecLogList(Middleware.Models.Reprot.SpecLogListRequest request)
        {
            List<Middleware.Models.Reprot.SpecLogListModel> result = new List<Middleware.Models.Reprot.SpecLogListModel>();
            try
            {
                var tenantId = request.tenantId;
                var branchId = request.branchno;
                var startTime = request.StartDate;
                // Same end-date rule, so the whole end day is included.
                var endTime = Convert.ToDateTime(request.EndDate).AddDays(1).ToString("yyyy-MM-dd") + " 00:00:00";
                var operId = request.operid;
                // The log action is bound as the @logAction parameter, not written into the SQL.
                var logAction = request.LogAction;
                var callStatus = "";
                var filter = "";
                var filter2 = "";
                if (!string.IsNullOrWhiteSpace(branchId) && branchId != "0")
                {
                    filter = " AND  sm.BranchId = @branchId ";
                }
                // The log-action filter is added only when a value is given; otherwise all actions
                // are listed.
                if (!string.IsNullOrEmpty(logAction))
                {
                    filter2 = " and sm.LogAction=@logAction";
                }

                // The inner join to Branchs keeps only logs whose branch row exists and adds that
                // branch's name as BranchName.
                callStatus = @"select sm.*,b.Name as BranchName from SpecialOperLogs sm 
                        join Branchs b on b.Id=sm.branchid 
                        where sm.TenantId = {0}
                        {1}
                        and sm.OperDate between {2} and  {3}
                        {4}";
                // filter2 goes into {4}, after the date range condition.
                callStatus = string.Format(callStatus, "@tenantId", filter, "@startTime", "@endTime", filter2);
                // Row numbers start at 1, so page 3 with PageSize 10 starts at row 21.
                var startNum = (request.PageIndex - 1) * request.PageSize + 1;
                // Same paging wrapper as the bill list: numbered newest first by OperDate, then
                // TOP PageSize from startNum on.
                callStatus = $"select top {request.PageSize} * from (select row_number() over(order by t.OperDate desc) as num,t.* from (" + callStatus + $") t ) m  where num >={startNum}";
                var reader = db.Query(callStatus, new { tenantId, branchId, startTime, endTime, logAction });
                var list = reader.ToJson().ToObject<List<Middleware.Models.Reprot.SpecLogListModel>>();
                // An empty or null result leaves the initial empty list, so callers never get
                // null.
                if (list != null && list.Count > 0)
                {
                    result = list;
                }
            }
            catch (Exception ex)
            {
                // Logs and returns the empty list.
                Logger.WriteLog("SpecLogList.Service:" + ex);
                return result;
            }

            return result;
        }
    }

}
