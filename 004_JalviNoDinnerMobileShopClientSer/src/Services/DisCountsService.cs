using Dapper;
using JalviNo.Dinner.MobileShop.NetworkMiddleware;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface;
using System;
using System.Data;

namespace JalviNo.Dinner.MobileShop.ClientService.Services
{
    /// <summary>
    /// Discounts of an open bill: a discount project (cybr_bt_dis_project: a rate, for the dishes of one type or all) or a
    /// rate for the whole bill, within the operator's lowest rate (cybr_sys_operator.int_discount_limit, 100 = none);
    /// store vouchers (cybr_u_voucher). Rates are percentages (90 = 10% off); presented dishes are not discounted.
    /// </summary>
    public class DisCountsService : StoreService, IDisCountsService
    {
        public APIResult GetPlanDiscountList(string uuid) => throw new NotSupportedException();

        public APIResult Whole(string uuid, string billno, string tableno, decimal int_discount, string as_reason, string operId, string memberno)
        {
            return Discount("Whole", billno, tableno, int_discount, "", as_reason, operId, memberno);
        }

        public APIResult Project(string uuid, string billno, string tableno, string projectno, string as_reason, string operId, string memberno)
        {
            return Run("Project", () =>
            {
                using (var conn = Open())
                {
                    var project = conn.QueryFirstOrDefault("SELECT int_discount, COALESCE(ch_typeno, '') AS ch_typeno FROM cybr_bt_dis_project WHERE ch_projectno = @projectno", new { projectno });
                    return project == null ? Fail("折扣方案不存在！")
                        : Discount("Project", billno, tableno, (decimal)(int)project.int_discount, (string)project.ch_typeno, as_reason, operId, memberno);
                }
            });
        }

        private static APIResult Discount(string name, string billno, string tableno, decimal rate, string typeNo, string reason, string operId, string memberno)
        {
            return Run(name, () =>
            {
                using (var conn = Open())
                using (var tran = conn.BeginTransaction())
                {
                    var why = LimitError(conn, tran, rate, operId);
                    var bill = why == null ? Bill.Find(conn, tran, tableno, "", billno) : null;
                    if (why != null || bill == null || bill.ch_payno != null)
                    {
                        return Fail(why ?? "账单不存在或已结账！");
                    }
                    conn.Execute("UPDATE cybr_u_tmp_orderdish SET int_discount = @rate, vch_reason = @reason, vch_memberno = @memberno "
                        + "WHERE ch_billno = @billNo AND ch_tableno = @tableNo AND COALESCE(ch_presentflag, 'N') <> 'Y' "
                        + "AND (@typeNo = '' OR ch_dishno IN (SELECT ch_dishno FROM cybr_bt_dish WHERE ch_typeno = @typeNo))",
                        new { rate = (int)rate, reason, memberno, billNo = (string)bill.ch_billno, tableNo = (string)bill.ch_tableno, typeNo }, tran);
                    var cost = Bill.Recost(conn, tran, bill.ch_billno, bill.ch_tableno);
                    tran.Commit();
                    return Ok(cost, "打折成功！");
                }
            });
        }

        /// <summary>Why the operator may not give this rate, or null when he may.</summary>
        internal static string LimitError(IDbConnection conn, IDbTransaction tran, decimal rate, string operId)
        {
            var limit = conn.ExecuteScalar<int?>("SELECT int_discount_limit FROM cybr_sys_operator WHERE vch_operid = @operId", new { operId }, tran);
            return rate <= 0 || rate > 100 ? "折扣率不正确！" : limit == null ? "操作员不存在！" : rate < limit ? "超出操作员的折扣权限（最低 " + limit + "）！" : null;
        }

        public APIResult CheckLimit(string uuid, decimal num_discount, string operId)
        {
            return Run("CheckLimit", () =>
            {
                using (var conn = Open())
                {
                    var why = LimitError(conn, null, num_discount, operId);
                    return why == null ? Ok(num_discount) : Fail(why);
                }
            });
        }

        /// <summary>An unused voucher still valid whose lowest spend the cost reaches; Data holds its amount.</summary>
        public APIResult CheckVoucher(string uuid, decimal costAmount, string ticketNo)
        {
            return Run("CheckVoucher", () =>
            {
                using (var conn = Open())
                {
                    decimal amount;
                    var why = VoucherError(conn, costAmount, ticketNo, out amount);
                    return why == null ? Ok(new { ticketNo, amount }) : Fail(why);
                }
            });
        }

        /// <summary>Why the voucher can't be used on this cost, or null with its amount.</summary>
        internal static string VoucherError(IDbConnection conn, decimal cost, string ticketNo, out decimal amount)
        {
            var voucher = conn.QueryFirstOrDefault("SELECT num_amount, num_minamount, dt_end, ch_state FROM cybr_u_voucher WHERE ch_ticketno = @ticketNo", new { ticketNo });
            amount = voucher == null ? 0 : (decimal)voucher.num_amount;
            return voucher == null ? "抵用券不存在！"
                : voucher.ch_state != "0" ? "抵用券已使用！"
                : voucher.dt_end != null && voucher.dt_end < DateTime.Now ? "抵用券已过期！"
                : cost < voucher.num_minamount ? "消费金额未满 " + voucher.num_minamount + "，不能使用此抵用券！" : null;
        }

        /// <summary>Takes every discount off the table's open bill (kind, item or whole bill, as the pad names it, clears both).</summary>
        public APIResult ClearDisCounts(string uuid, string tableno, string kind, string operId)
        {
            return Run("ClearDisCounts", () =>
            {
                using (var conn = Open())
                using (var tran = conn.BeginTransaction())
                {
                    var bill = Bill.Find(conn, tran, tableno, "", "");
                    if (bill == null || bill.ch_payno != null)
                    {
                        return Fail("账单不存在或已结账！");
                    }
                    conn.Execute("UPDATE cybr_u_tmp_orderdish SET int_discount = 100 WHERE ch_billno = @billNo AND ch_tableno = @tableNo",
                        new { billNo = (string)bill.ch_billno, tableNo = (string)bill.ch_tableno }, tran);
                    var cost = Bill.Recost(conn, tran, bill.ch_billno, bill.ch_tableno);
                    tran.Commit();
                    return Ok(cost, "清除折扣成功！");
                }
            });
        }
    }
}
