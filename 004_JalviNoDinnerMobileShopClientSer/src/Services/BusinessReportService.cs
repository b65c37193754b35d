using Dapper;
using JalviNo.Dinner.MobileShop.NetworkMiddleware;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Web;

namespace JalviNo.Dinner.MobileShop.ClientService.Services
{
    /// <summary>
    /// The reports of the handhelds over the checkouts of the store database (cybr_u_checkout_master, its payments
    /// and the dishes of the paid bills), the shift handover, and the failed scan-pay and cloud-print orders that the
    /// cloud keeps.
    /// </summary>
    public class BusinessReportService : StoreService, IBusinessReportService
    {
        /// <summary>A date without a time of day stands for the whole day: the end of a range then runs to its midnight.</summary>
        private static DateTime EndOf(DateTime dtEnd) => dtEnd.TimeOfDay == TimeSpan.Zero ? dtEnd.AddDays(1) : dtEnd;

        private const string PaidIn = " c.dt_operdate >= @dtBegin AND c.dt_operdate < @dtEnd AND c.ch_state = '1' ";

        /// <summary>Dishes sold in the range, by dish, or by dish type when dataType is "type".</summary>
        public APIResult ReportDishSale(string dataType, DateTime dtBegin, DateTime dtEnd, string uuid)
        {
            var code = dataType == "type" ? "b.ch_typeno" : "d.ch_dishno";
            var name = dataType == "type" ? "t.vch_typename" : "b.vch_dishname";
            return Run("ReportDishSale", () =>
            {
                using (var conn = Open())
                {
                    return Ok(conn.Query("SELECT " + code + " AS code, " + name + " AS name, SUM(d.num_num - d.num_back) AS num, SUM((d.num_num - d.num_back) * d.num_price) AS amount "
                        + "FROM cybr_u_tmp_orderdish d JOIN cybr_u_checkout_master c ON c.ch_payno = d.ch_payno "
                        + "LEFT JOIN cybr_bt_dish b ON b.ch_dishno = d.ch_dishno LEFT JOIN cybr_bt_dish_type t ON t.ch_typeno = b.ch_typeno "
                        + "WHERE" + PaidIn + "GROUP BY " + code + ", " + name + " ORDER BY amount DESC", new { dtBegin, dtEnd = EndOf(dtEnd) }).ToList());
                }
            });
        }

        /// <summary>The checkouts of the range summed by pay mode, or by operator when dataType is "oper".</summary>
        public APIResult ReportCheckout(string dataType, DateTime dtBegin, DateTime dtEnd, string uuid)
        {
            var code = dataType == "oper" ? "c.vch_operid" : "p.ch_paymodeno";
            var name = dataType == "oper" ? "c.vch_operid" : "p.vch_paymodename";
            return Run("ReportCheckout", () =>
            {
                using (var conn = Open())
                {
                    return Ok(conn.Query("SELECT " + code + " AS code, " + name + " AS name, COUNT(DISTINCT c.ch_payno) AS num, SUM(dt.num_realamount) AS amount "
                        + "FROM cybr_u_checkout_detail dt JOIN cybr_u_checkout_master c ON c.ch_payno = dt.ch_payno "
                        + "LEFT JOIN cybr_bt_paymode p ON p.ch_paymodeno = dt.ch_paymodeno "
                        + "WHERE" + PaidIn + "GROUP BY " + code + ", " + name + " ORDER BY amount DESC", new { dtBegin, dtEnd = EndOf(dtEnd) }).ToList());
                }
            });
        }

        /// <summary>Bills, guests, consumption, discount and takings of the range.</summary>
        public APIResult QuerySummaryInfo(DateTime dtBegin, DateTime dtEnd, string uuid)
        {
            return Run("QuerySummaryInfo", () =>
            {
                using (var conn = Open())
                {
                    return Ok(conn.QueryFirst("SELECT COUNT(*) AS bills, ISNULL(SUM(c.int_person), 0) AS persons, ISNULL(SUM(c.num_cost), 0) AS cost, "
                        + "ISNULL(SUM(c.num_discount), 0) AS discount, ISNULL(SUM(c.num_realamt), 0) AS realamt FROM cybr_u_checkout_master c WHERE" + PaidIn,
                        new { dtBegin, dtEnd = EndOf(dtEnd) }));
                }
            });
        }

        /// <summary>
        /// The checkouts of the range, newest first; filter matches the pay, bill or table number, queryType (when
        /// given) is the checkout state: 1 paid, 0 reversed.
        /// </summary>
        public APIResult GetBusinessSheetList(DateTime dtBegin, DateTime dtEnd, string filter, string uuid, string queryType)
        {
            return Run("GetBusinessSheetList", () =>
            {
                using (var conn = Open())
                {
                    return Ok(conn.Query("SELECT ch_payno AS payno, ch_billno AS billno, ch_tableno AS tableno, int_person AS person, num_cost AS cost, "
                        + "num_discount AS discount, num_realamt AS realamt, vch_operid AS operid, dt_operdate AS operdate, ch_state AS state "
                        + "FROM cybr_u_checkout_master WHERE dt_operdate >= @dtBegin AND dt_operdate < @dtEnd "
                        + "AND (@filter = '' OR ch_payno LIKE @like OR ch_billno LIKE @like OR ch_tableno LIKE @like) "
                        + "AND (@state = '' OR ch_state = @state) ORDER BY dt_operdate DESC",
                        new { dtBegin, dtEnd = EndOf(dtEnd), filter = filter ?? "", like = "%" + filter + "%", state = queryType ?? "" }).ToList());
                }
            });
        }

        /// <summary>The dishes of one checkout.</summary>
        public APIResult GetBusinessSheetDishList(string payno)
        {
            return Run("GetBusinessSheetDishList", () =>
            {
                using (var conn = Open())
                {
                    return Ok(conn.Query("SELECT d.ch_dishno AS dishno, b.vch_dishname AS dishname, d.vch_spec AS spec, d.num_num - d.num_back AS num, "
                        + "d.num_price AS price, (d.num_num - d.num_back) * d.num_price AS amount FROM cybr_u_tmp_orderdish d "
                        + "LEFT JOIN cybr_bt_dish b ON b.ch_dishno = d.ch_dishno WHERE d.ch_payno = @payno ORDER BY d.int_flowid", new { payno }).ToList());
                }
            });
        }

        /// <summary>
        /// What the device takes over since its last handover (or today): bills, takings by pay mode, the cash, and,
        /// when isAllowInputCash is Y or 1, the counted cash and its difference to the cash taken.
        /// </summary>
        public APIResult GetHandoverData(string uuid, string handoverType, string isAllowInputCash, double inputCash, string memo)
        {
            return Run("GetHandoverData", () =>
            {
                using (var conn = Open())
                {
                    var last = conn.QueryFirstOrDefault<DateTime?>("SELECT MAX(dt_end) FROM cybr_u_handover WHERE vch_computer = @uuid", new { uuid });
                    var range = new { uuid, dtBegin = last ?? DateTime.Today, dtEnd = DateTime.Now };
                    var payModes = conn.Query("SELECT p.ch_paymodeno AS paymodeno, p.vch_paymodename AS paymodename, p.ch_cashflag AS cashflag, SUM(dt.num_realamount) AS amount "
                        + "FROM cybr_u_checkout_detail dt JOIN cybr_u_checkout_master c ON c.ch_payno = dt.ch_payno LEFT JOIN cybr_bt_paymode p ON p.ch_paymodeno = dt.ch_paymodeno "
                        + "WHERE c.vch_computer = @uuid AND c.dt_operdate >= @dtBegin AND c.dt_operdate < @dtEnd AND c.ch_state = '1' "
                        + "GROUP BY p.ch_paymodeno, p.vch_paymodename, p.ch_cashflag ORDER BY p.ch_paymodeno", range).ToList();
                    var bills = conn.ExecuteScalar<int>("SELECT COUNT(*) FROM cybr_u_checkout_master c WHERE c.vch_computer = @uuid "
                        + "AND c.dt_operdate >= @dtBegin AND c.dt_operdate < @dtEnd AND c.ch_state = '1'", range);
                    var cash = payModes.Where(p => p.cashflag == "Y").Sum(p => (decimal)p.amount);
                    var counted = isAllowInputCash == "Y" || isAllowInputCash == "1" ? (decimal?)Math.Round((decimal)inputCash, 2) : null;
                    return Ok(new
                    {
                        uuid,
                        handoverType,
                        begin = range.dtBegin,
                        end = range.dtEnd,
                        bills,
                        realamt = payModes.Sum(p => (decimal)p.amount),
                        cash,
                        inputCash = counted,
                        difference = counted - cash,
                        memo,
                        payModes
                    });
                }
            });
        }

        /// <summary>Records the handover that GetHandoverData answered; a period already handed over is refused.</summary>
        public APIResult Handover(object handoverData, string uuid)
        {
            return Run("Handover", () =>
            {
                var data = handoverData == null ? null : JObject.FromObject(handoverData);
                if (data == null || data["end"] == null)
                {
                    return Fail("交班数据为空！");
                }
                using (var conn = Open())
                {
                    var row = new
                    {
                        uuid,
                        type = (string)data["handoverType"],
                        dtBegin = (DateTime)data["begin"],
                        dtEnd = (DateTime)data["end"],
                        bills = (int?)data["bills"],
                        realamt = (decimal?)data["realamt"],
                        cash = (decimal?)data["cash"],
                        inputCash = (decimal?)data["inputCash"],
                        memo = (string)data["memo"],
                        json = data.ToString(Formatting.None)
                    };
                    if (conn.ExecuteScalar<int>("SELECT COUNT(*) FROM cybr_u_handover WHERE vch_computer = @uuid AND dt_end > @dtBegin", row) > 0)
                    {
                        return Fail("该时段已经交班！");
                    }
                    conn.Execute("INSERT INTO cybr_u_handover (vch_computer, ch_type, dt_begin, dt_end, int_bills, num_realamt, num_cash, num_inputcash, vch_memo, vch_data) "
                        + "VALUES (@uuid, @type, @dtBegin, @dtEnd, @bills, @realamt, @cash, @inputCash, @memo, @json)", row);
                    return Ok(null, "交班成功！");
                }
            });
        }

        private static string Query(params object[] namesAndValues) =>
            string.Join("&", Enumerable.Range(0, namesAndValues.Length / 2)
                .Select(i => namesAndValues[2 * i] + "=" + HttpUtility.UrlEncode(Convert.ToString(namesAndValues[2 * i + 1]))));

        public APIResult GetCodePayExceptionOrder(string branchno, int pageindex) =>
            Run("GetCodePayExceptionOrder", () => Cloud("api/CodePay/GetExceptionOrderList?" + Query("branchno", branchno, "pageindex", pageindex)));

        public APIResult ReGetCodePayExceptionOrder(string key, string branchno, string payno, string billno, string out_trade_no) =>
            Run("ReGetCodePayExceptionOrder", () => Cloud("api/CodePay/ReGetExceptionOrder?"
                + Query("key", key, "branchno", branchno, "payno", payno, "billno", billno, "out_trade_no", out_trade_no)));

        public APIResult SetCodePayExceptionOrderSuccess(string branchno, string key) =>
            Run("SetCodePayExceptionOrderSuccess", () => Cloud("api/CodePay/SetExceptionOrderSuccess?" + Query("branchno", branchno, "key", key), ""));

        public APIResult CodePayExceptionOrderRefund(string branchno, string key, string payway, string out_trade_no, decimal amt) =>
            Run("CodePayExceptionOrderRefund", () => Cloud("api/CodePay/ExceptionOrderRefund?"
                + Query("branchno", branchno, "key", key, "payway", payway, "out_trade_no", out_trade_no, "amt", amt), ""));

        public APIResult QueryExceptionOrderIfo(string out_trade_no) =>
            Run("QueryExceptionOrderIfo", () => Cloud("api/CodePay/QueryExceptionOrderInfo?" + Query("out_trade_no", out_trade_no)));

        public APIResult QueryCloudPrintExceptionOrder(string branchno, int pageindex) =>
            Run("QueryCloudPrintExceptionOrder", () => Cloud("api/CloudPrint/GetExceptionOrderList?" + Query("branchno", branchno, "pageindex", pageindex)));

        public APIResult RePrintExceptionOrder(string branchno, decimal amt, string payno, string getfoodno, string payway_name) =>
            Run("RePrintExceptionOrder", () => Cloud("api/CloudPrint/RePrint?"
                + Query("branchno", branchno, "amt", amt, "payno", payno, "getfoodno", getfoodno, "payway_name", payway_name), ""));

        public APIResult QueryCloudPrinterInfo(string branchno) =>
            Run("QueryCloudPrinterInfo", () => Cloud("api/CloudPrint/GetPrinterInfo?" + Query("branchno", branchno)));
    }
}
