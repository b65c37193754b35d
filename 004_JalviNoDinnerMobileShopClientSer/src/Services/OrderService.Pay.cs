using Dapper;
using JalviNo.Dinner.MobileShop.ClientMiddleware.Common;
using JalviNo.Dinner.MobileShop.NetworkMiddleware;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Model;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Model.ServiceModel;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace JalviNo.Dinner.MobileShop.ClientService.Services
{
    /// <summary>
    /// Payment of the bills: by member card or by scan-code pay (a pay order, cybr_u_pay_order, state 0 waiting, 1 paid,
    /// 2 refunded), both confirmed by the pay service of the cloud; the checkout (cybr_u_checkout_master/detail) marks
    /// the bill paid, and the table is cleared after. Receipts go to the print tasks (cybr_u_print_task).
    /// </summary>
    public partial class OrderService
    {
        public APIResult CheckOutSum(string billno, string payno, string tableno, string kind, decimal cost, decimal present, decimal discount, string memberno, string out_trade_no, string membername, string cardno, string paymode, decimal card_remain, decimal card_point, int personnum, decimal MJJE, string ticketno, decimal ticketamt, decimal num_payrealamount, bool isRetry, string sxid, string cancelmemdis, decimal mlje, string vch_cardnumber, string typeno, string typename, decimal num_buyprice, string vch_tel, string wx_sub_openid, decimal intducpoint, decimal intducamt, string plusid, string operId, decimal miandanAmount, string voucherTicketNo, decimal voucherTicketAmount, List<OtherPayMode> otherPayModeInfo, MemberInfo secmember, string miandanReason, decimal service_fee) =>
            throw new NotSupportedException();

        /// <summary>Pays what the bill comes to, less tickets, voucher and waived amount, from the member's card.</summary>
        public APIResult MemberPay(string sxid, string phoneno, string afterpay, decimal amount, string ticketno, decimal ticketamt, decimal num_buyprice, string sk, string intducid, decimal intducamt, int intductype, int intducnum, string memberno, string operId, decimal miandanAmount, string voucherTicketNo, decimal voucherTicketAmount, ReturnPayOrder order, string miandanReason, bool isPrePay)
        {
            return PayBill("MemberPay", order, (conn, tran, bill, payNo) =>
            {
                var due = Due(conn, tran, bill, payNo) - ticketamt - voucherTicketAmount - miandanAmount;
                if (amount < due)
                {
                    return Fail("支付金额不足，应付 " + due + "！");
                }
                var paid = Cloud("api/Pay/MemberPay?memberno=" + Uri.EscapeDataString(memberno ?? "") + "&amount=" + amount + "&payno=" + payNo, "{}");
                if (!paid.State)
                {
                    return Fail(paid.Msg ?? "会员卡支付失败！");
                }
                var card = new { payNo, billNo = (string)bill.ch_billno, tableNo = (string)bill.ch_tableno, amount, memberno, operId };
                conn.Execute("DELETE FROM cybr_u_pay_order WHERE ch_payno = @payNo AND ch_state = '0'", card, tran);
                conn.Execute("INSERT INTO cybr_u_pay_order (ch_payno, ch_billno, ch_tableno, num_amount, vch_payway, vch_paycode, vch_operid) "
                    + "VALUES (@payNo, @billNo, @tableNo, @amount, 'member', @memberno, @operId)", card, tran);
                Settle(conn, tran, bill, payNo, operId, voucherTicketNo, Tuple.Create("member", amount), Tuple.Create("ticket", ticketamt),
                    Tuple.Create("voucher", voucherTicketAmount), Tuple.Create("free", miandanAmount));
                return Ok(payNo, "支付成功！");
            });
        }

        /// <summary>Pays the open bill of the order's table (and way) under its pay number, or a new one; commits when the payment answers success.</summary>
        private static APIResult PayBill(string name, ReturnPayOrder order, Func<IDbConnection, IDbTransaction, dynamic, string, APIResult> pay)
        {
            return Run(name, () =>
            {
                using (var conn = Open())
                using (var tran = conn.BeginTransaction())
                {
                    var bill = order == null ? null : Bill.Find(conn, tran, order.tableno, order.tablewayno, "");
                    if (bill == null || bill.ch_payno != null)
                    {
                        return Fail("账单不存在或已结账！");
                    }
                    var result = pay(conn, tran, bill, string.IsNullOrEmpty(order.payno) ? NewNo("P") : order.payno);
                    if (result.State)
                    {
                        tran.Commit();
                    }
                    return result;
                }
            });
        }

        /// <summary>What the dishes held for a pay-first order come to.</summary>
        private static decimal Held(IDbConnection conn, IDbTransaction tran, string payNo) =>
            conn.ExecuteScalar<decimal>("SELECT COALESCE(SUM(" + Bill.LineAmount + " + " + Bill.MemoAmount + "), 0) FROM cybr_u_tmp_orderdish d WHERE d.ch_payno = @payNo AND d.ch_orderstate = '0'", new { payNo }, tran);

        /// <summary>What the bill comes to with the dishes held for the pay order (its cost is totalled anew).</summary>
        private static decimal Due(IDbConnection conn, IDbTransaction tran, dynamic bill, string payNo) =>
            Bill.Recost(conn, tran, bill.ch_billno, bill.ch_tableno) + Held(conn, tran, payNo);

        /// <summary>Checks the bill out: its held dishes count, the payments are written, the voucher is used up.</summary>
        private static void Settle(IDbConnection conn, IDbTransaction tran, dynamic bill, string payNo, string operId, string voucherNo, params Tuple<string, decimal>[] payments)
        {
            var seat = new { billNo = (string)bill.ch_billno, tableNo = (string)bill.ch_tableno, payNo, operId, person = (int)bill.int_person, voucherNo = voucherNo ?? "" };
            conn.Execute("UPDATE cybr_u_tmp_orderdish SET ch_orderstate = '1' WHERE ch_billno = @billNo AND ch_payno = @payNo AND ch_orderstate = '0'", seat, tran);
            var cost = Bill.Recost(conn, tran, seat.billNo, seat.tableNo);
            var real = payments.Where(p => p.Item1 != "free").Sum(p => p.Item2);
            conn.Execute("INSERT INTO cybr_u_checkout_master (ch_payno, ch_billno, ch_tableno, int_person, num_cost, num_discount, num_realamt, vch_operid) "
                + "VALUES (@payNo, @billNo, @tableNo, @person, @cost, @discount, @real, @operId)", new { seat.payNo, seat.billNo, seat.tableNo, seat.person, cost, discount = cost - real, real, operId }, tran);
            conn.Execute("INSERT INTO cybr_u_checkout_detail (ch_payno, ch_paymodeno, num_realamount) VALUES (@payNo, @mode, @amount)",
                payments.Where(p => p.Item2 != 0).Select(p => new { payNo, mode = p.Item1, amount = p.Item2 }), tran);
            conn.Execute("UPDATE cybr_u_tmp_table SET ch_payno = @payNo WHERE ch_billno = @billNo AND ch_tableno = @tableNo", seat, tran);
            conn.Execute("UPDATE cybr_u_tmp_orderdish SET ch_payno = @payNo WHERE ch_billno = @billNo AND COALESCE(ch_orderstate, '1') <> '0'", seat, tran);
            conn.Execute("UPDATE cybr_u_pay_order SET ch_state = '1' WHERE ch_payno = @payNo", seat, tran);
            conn.Execute("UPDATE cybr_u_voucher SET ch_state = '1' WHERE ch_ticketno = @voucherNo", seat, tran);
        }

        /// <summary>Keeps the pay order of the table's bill (or of the pay-first order named) for the scan-code payment to come.</summary>
        public APIResult CachePayOrder(string sxid, string phoneno, string afterpay, string ticketno, decimal ticketamt, decimal num_buyprice, string sk, string intducid, decimal intducamt, int intductype, int intducnum, string operId, ReturnPayOrder order)
        {
            return PayBill("CachePayOrder", order, (conn, tran, bill, payNo) =>
            {
                var amount = Due(conn, tran, bill, payNo) - ticketamt;
                var pay = new { payNo, billNo = (string)bill.ch_billno, tableNo = (string)bill.ch_tableno, amount, sxid, phoneno, ticketno, ticketamt, operId };
                conn.Execute("DELETE FROM cybr_u_pay_order WHERE ch_payno = @payNo AND ch_state = '0'", pay, tran);
                conn.Execute("INSERT INTO cybr_u_pay_order (ch_payno, ch_billno, ch_tableno, num_amount, vch_sxid, vch_phone, vch_ticketno, num_ticketamt, vch_operid) "
                    + "VALUES (@payNo, @billNo, @tableNo, @amount, @sxid, @phoneno, @ticketno, @ticketamt, @operId)", pay, tran);
                return Ok(new { payno = payNo, amount });
            });
        }

        /// <summary>
        /// The scan-code payment of a pay order came back: the pay way and code are kept on the order; when the pay service
        /// says the code is paid for what the bill now comes to with its held dishes (less tickets, voucher, what was rounded
        /// off or waived), the bill is checked out. A code pays one pay order: one already on a paid order pays no other.
        /// </summary>
        public APIResult PayCallback(string sxid, string phoneno, string payCode, decimal total_cost, decimal mlje, string pay_way, string afterPay, string operId, decimal miandanAmount, string voucherTicketNo, decimal voucherTicketAmount, List<OtherPayMode> otherPayModeInfo, ReturnPayOrder sorder, string miandanReason, bool isPrePay)
        {
            return Run("PayCallback", () =>
            {
                using (var conn = Open())
                {
                    var pay = new { payNo = sorder == null ? "" : sorder.payno ?? "", payCode = payCode ?? "", pay_way };
                    if (conn.Execute("UPDATE cybr_u_pay_order SET vch_payway = @pay_way, vch_paycode = @payCode WHERE ch_payno = @payNo AND ch_state = '0'", pay) == 0)
                    {
                        return Fail("支付单不存在或已处理！");
                    }
                    var order = conn.QueryFirst("SELECT ch_billno, ch_tableno, num_amount, num_ticketamt FROM cybr_u_pay_order WHERE ch_payno = @payNo", pay);
                    var paid = Cloud("api/Pay/Query?payCode=" + Uri.EscapeDataString(pay.payCode));
                    var usedElsewhere = conn.ExecuteScalar<int>("SELECT COUNT(*) FROM cybr_u_pay_order WHERE vch_paycode = @payCode AND ch_payno <> @payNo AND ch_state <> '0'", pay) > 0;
                    var amount = !usedElsewhere && paid.State && paid.Data is JObject data && (bool)data["paid"] ? (decimal)data["amount"] : 0;
                    if (amount <= 0)
                    {
                        return Fail("支付未完成！");
                    }
                    using (var tran = conn.BeginTransaction())
                    {
                        var bill = Bill.Find(conn, tran, order.ch_tableno, "", order.ch_billno);
                        if (bill == null || bill.ch_payno != null)
                        {
                            return Fail("账单不存在或已结账！");
                        }
                        if (amount < Due(conn, tran, bill, pay.payNo) - order.num_ticketamt - mlje - miandanAmount - voucherTicketAmount)
                        {
                            return Fail("支付未完成！");
                        }
                        Settle(conn, tran, bill, pay.payNo, operId, voucherTicketNo, Tuple.Create(pay_way ?? "scan", amount), Tuple.Create("ticket", (decimal)order.num_ticketamt),
                            Tuple.Create("voucher", voucherTicketAmount), Tuple.Create("free", miandanAmount + mlje));
                        tran.Commit();
                        return Ok(pay.payNo, "支付成功！");
                    }
                }
            });
        }

        public APIResult GetJalvinoPayHistoryOrder(string uuid) => Waiting("GetJalvinoPayHistoryOrder", "<>");

        public APIResult GetUnionPayHistoryOrder(string uuid) => Waiting("GetUnionPayHistoryOrder", "=");

        /// <summary>Pay orders whose scan-code payment (UnionPay, or the store's own JalvinoPay) began and is not paid yet.</summary>
        private static APIResult Waiting(string name, string union)
        {
            return Run(name, () =>
            {
                using (var conn = Open())
                {
                    return Ok(conn.Query("SELECT ch_payno AS payno, ch_billno AS billno, ch_tableno AS tableno, num_amount AS amount, vch_payway AS payway, vch_paycode AS paycode, "
                        + "dt_operdate AS operdate FROM cybr_u_pay_order WHERE ch_state = '0' AND vch_payway IS NOT NULL AND LOWER(vch_payway) " + union + " 'unionpay' ORDER BY dt_operdate").ToList());
                }
            });
        }

        /// <summary>Prints the pre-bill (预结单) of the open bill; the bill counts its pre-bills.</summary>
        public APIResult PreCheckOutPrint(string billno, string tableno, string operId) => PrintBill("PreCheckOutPrint", "预结单", "prebill", billno, tableno);

        /// <summary>Prints the whole order (整单) of the open bill again.</summary>
        public APIResult RePrintZD(string billno, string tableno, string operId) => PrintBill("RePrintZD", "整单（重打）", "order", billno, tableno);

        private static APIResult PrintBill(string name, string title, string type, string billno, string tableno)
        {
            return Run(name, () =>
            {
                using (var conn = Open())
                {
                    var bill = Bill.Find(conn, null, tableno, "", billno);
                    if (bill == null)
                    {
                        return Fail("账单不存在！");
                    }
                    var lines = conn.Query("SELECT COALESCE(b.vch_dishname, d.ch_dishno) AS name, d.num_num - d.num_back AS num, " + Bill.LineAmount + " + " + Bill.MemoAmount + " AS amount "
                        + "FROM cybr_u_tmp_orderdish d LEFT JOIN cybr_bt_dish b ON b.ch_dishno = d.ch_dishno WHERE d.ch_billno = @billNo AND d.ch_tableno = @tableNo "
                        + "AND COALESCE(d.ch_orderstate, '1') <> '0' ORDER BY d.int_id", new { billNo = (string)bill.ch_billno, tableNo = (string)bill.ch_tableno })
                        .Select(d => d.name + " x" + d.num + "  " + d.amount).Cast<string>();
                    var receipt = string.Join(Environment.NewLine, new[] { title, "桌台：" + bill.ch_tableno, "单号：" + bill.ch_billno }.Concat(lines).Concat(new[] { "合计：" + bill.num_cost }));
                    Print(conn, null, type, receipt);
                    if (type == "prebill")
                    {
                        conn.Execute("UPDATE cybr_u_tmp_table SET int_print = int_print + 1 WHERE ch_billno = @billNo", new { billNo = (string)bill.ch_billno });
                    }
                    return Ok(receipt, "打印成功！");
                }
            });
        }

        /// <summary>Prints the checkout receipt of a paid bill again.</summary>
        public APIResult RePrintCheckoutOrder(string payno)
        {
            return Run("RePrintCheckoutOrder", () =>
            {
                using (var conn = Open())
                {
                    var checkout = conn.QueryFirstOrDefault("SELECT ch_billno, ch_tableno, num_cost, num_realamt FROM cybr_u_checkout_master WHERE ch_payno = @payno", new { payno });
                    if (checkout == null)
                    {
                        return Fail("结账单不存在！");
                    }
                    var payments = conn.Query("SELECT ch_paymodeno, num_realamount FROM cybr_u_checkout_detail WHERE ch_payno = @payno ORDER BY int_flowid", new { payno })
                        .Select(p => p.ch_paymodeno + "：" + p.num_realamount).Cast<string>();
                    var receipt = string.Join(Environment.NewLine, new[] { "结账单（重打）", "桌台：" + checkout.ch_tableno, "单号：" + checkout.ch_billno, "付款单号：" + payno,
                        "消费：" + checkout.num_cost }.Concat(payments).Concat(new[] { "实收：" + checkout.num_realamt }));
                    Print(conn, null, "checkout", receipt);
                    return Ok(receipt, "打印成功！");
                }
            });
        }

        private static void Print(IDbConnection conn, IDbTransaction tran, string type, string content) =>
            conn.Execute("INSERT INTO cybr_u_print_task (vch_type, vch_content) VALUES (@type, @content)", new { type, content }, tran);

        /// <summary>
        /// Refunds a checkout whole (refundType batch or single: the checkout of that pay number): what was paid by scan code or
        /// member card, less what was refunded before, goes back through the pay service; tickets and vouchers stay used.
        /// </summary>
        public APIResult RefundOrder(string payno, string refundType)
        {
            return Run("RefundOrder", () =>
            {
                using (var conn = Open())
                using (var tran = conn.BeginTransaction())
                {
                    var refundable = conn.ExecuteScalar<decimal?>("SELECT c.num_realamt - COALESCE((SELECT SUM(d.num_realamount) FROM cybr_u_checkout_detail d "
                        + "WHERE d.ch_payno = c.ch_payno AND d.ch_paymodeno IN ('ticket', 'voucher')), 0) FROM cybr_u_checkout_master c WHERE c.ch_payno = @payno AND c.ch_state = '1'",
                        new { payno }, tran);
                    var why = refundable == null ? "结账单不存在或已退款！" : Refund(conn, tran, payno, refundable.Value);
                    if (why != null)
                    {
                        return Fail(why);
                    }
                    conn.Execute("UPDATE cybr_u_checkout_master SET ch_state = '2' WHERE ch_payno = @payno", new { payno }, tran);
                    conn.Execute("UPDATE cybr_u_pay_order SET ch_state = '2' WHERE ch_payno = @payno", new { payno }, tran);
                    tran.Commit();
                    return Ok(payno, "退款成功！");
                }
            });
        }

        /// <summary>
        /// Asks the pay service to give back an amount of the scan-code or member-card payment of the pay number; null when
        /// done or not paid that way.
        /// </summary>
        private static string Refund(IDbConnection conn, IDbTransaction tran, string payno, decimal amount)
        {
            var pay = conn.QueryFirstOrDefault("SELECT vch_payway, vch_paycode FROM cybr_u_pay_order WHERE ch_payno = @payno AND ch_state = '1'", new { payno }, tran);
            var refunded = pay == null || string.IsNullOrEmpty((string)pay.vch_paycode) ? null
                : Cloud((pay.vch_payway == "member" ? "api/Pay/MemberRefund?memberno=" : "api/Pay/Refund?payCode=") + Uri.EscapeDataString(pay.vch_paycode) + "&amount=" + amount, "{}");
            return refunded == null || refunded.State ? null : refunded.Msg ?? "退款失败！";
        }

        /// <summary>Refunds dishes of paid bills: each dish's quantity is taken back and its amount given back.</summary>
        public APIResult PartRefundOrder(List<PartRefundDishModel> dishList)
        {
            return Run("PartRefundOrder", () =>
            {
                using (var conn = Open())
                using (var tran = conn.BeginTransaction())
                {
                    decimal total = 0, qty = 0;
                    foreach (var item in dishList ?? new List<PartRefundDishModel>())
                    {
                        var bill = conn.QueryFirstOrDefault("SELECT ch_billno, ch_tableno FROM cybr_u_checkout_master WHERE ch_payno = @payno AND ch_state = '1'", new { item.payno }, tran);
                        var dish = bill == null ? null : Dish(conn, tran, bill, item.dishIntId, item.dishNo);
                        if (dish == null || !decimal.TryParse(item.num, out qty) || qty <= 0 || qty > dish.num_num - dish.num_back)
                        {
                            return Fail(dish == null ? "结账单或菜品不存在！" : "退款数量不正确！");
                        }
                        decimal amount = conn.ExecuteScalar<decimal>("SELECT ROUND(@qty * num_price * int_discount / 100, 2) FROM cybr_u_tmp_orderdish WHERE int_flowid = @int_flowid", new { qty, dish.int_flowid }, tran);
                        var why = Refund(conn, tran, item.payno, amount);
                        if (why != null)
                        {
                            return Fail(why);
                        }
                        conn.Execute("UPDATE cybr_u_tmp_orderdish SET num_back = num_back + @qty WHERE int_flowid = @int_flowid", new { qty, dish.int_flowid }, tran);
                        conn.Execute("UPDATE cybr_u_checkout_master SET num_realamt = num_realamt - @amount WHERE ch_payno = @payno", new { amount, item.payno }, tran);
                        total += amount;
                    }
                    if (total == 0)
                    {
                        return Fail("没有退款的菜品！");
                    }
                    tran.Commit();
                    return Ok(total, "退款成功！");
                }
            });
        }

        /// <summary>Clears the table after its bill was paid; a shared table stays with its bills still open.</summary>
        public APIResult CheckoutClearTable(string tableno)
        {
            return Run("CheckoutClearTable", () =>
            {
                using (var conn = Open())
                using (var tran = conn.BeginTransaction())
                {
                    var table = new { tableno };
                    if (conn.Execute("UPDATE cybr_u_tmp_table SET ch_state = '0' WHERE ch_tableno = @tableno AND ch_state = '1' AND ch_payno IS NOT NULL", table, tran) == 0)
                    {
                        return Fail("此台没有已结账的账单！");
                    }
                    var open = conn.ExecuteScalar<string>("SELECT MAX(ch_billno) FROM cybr_u_tmp_table WHERE ch_tableno = @tableno AND ch_state = '1'", table, tran);
                    conn.Execute(open == null ? "UPDATE cybr_bt_table SET ch_billno = NULL, int_person = 0, ch_kind = NULL WHERE ch_tableno = @tableno"
                        : "UPDATE cybr_bt_table SET ch_billno = @open WHERE ch_tableno = @tableno", new { tableno, open }, tran);
                    tran.Commit();
                    return Ok(tableno, "清台成功！");
                }
            });
        }

        /// <summary>Whether the pad may show the pay QR code of the table: an open unpaid bill; Data names the shop and branch.</summary>
        public APIResult GetPadQrCodePayCheck(string tableno)
        {
            return Run("GetPadQrCodePayCheck", () =>
            {
                using (var conn = Open())
                {
                    var bill = string.IsNullOrEmpty(tableno) ? null : Bill.Find(conn, null, tableno, "", "");
                    var clientId = GlobalSettings.GetClientID();
                    return bill == null ? Fail("此台未开台！") : bill.ch_payno != null ? Fail("此台已结账！")
                        : Ok(new { wct_shopid = clientId.Substring(0, Math.Min(8, clientId.Length)), branchno = MobileCofingContext.Current.BranchNo, billno = (string)bill.ch_billno });
                }
            });
        }
    }
}
