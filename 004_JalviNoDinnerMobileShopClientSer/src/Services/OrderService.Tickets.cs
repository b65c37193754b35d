using Dapper;
using JalviNo.Dinner.MobileShop.ClientMiddleware.Common;
using JalviNo.Dinner.MobileShop.NetworkMiddleware;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Model;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Model.Pad;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Model.ServiceModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace JalviNo.Dinner.MobileShop.ClientService.Services
{
    /// <summary>
    /// What a bill comes to (member discount, coupons, voucher); set-meal (tc), Douyin (dy) and Meituan (mt) coupons,
    /// looked up and verified by the cloud and kept on the bill (cybr_u_bill_ticket); the orders taken while the shop
    /// was offline; SMS codes; the guests' feedback; and the device licence, which the cloud's licence service decides.
    /// </summary>
    public partial class OrderService
    {
        public APIResult GetSaleInformation(string billno, string tableno, string cardno) => SaleInformation("GetSaleInformation", billno, tableno, cardno, null);

        public APIResult GetSaleInformation_UseTicket(RequestBase<QueryPayInfoModel> param)
        {
            var query = param?.Data ?? new QueryPayInfoModel();
            return SaleInformation("GetSaleInformation_UseTicket", query.billno, query.tableno, query.cardno, query.ticketno ?? "");
        }

        /// <summary>The bill's cost, the member's discount on it (card number given), the coupons used and the voucher (number given); amount is what is left to pay.</summary>
        private static APIResult SaleInformation(string name, string billno, string tableno, string cardno, string voucherNo)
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
                    var seat = new { billNo = (string)bill.ch_billno, cardno = cardno ?? "" };
                    decimal cost = bill.num_cost, memberRate = conn.ExecuteScalar<int?>("SELECT int_discount FROM cybr_m_member WHERE vch_memberno = @cardno AND ch_state = '1'", seat) ?? 100;
                    var memberDiscount = Math.Round(cost * (100 - memberRate) / 100, 2);
                    var tickets = conn.Query("SELECT vch_type AS type, vch_code AS code, num_amount AS amount FROM cybr_u_bill_ticket WHERE ch_billno = @billNo", seat).ToList();
                    var due = cost - memberDiscount - tickets.Sum(t => (decimal)t.amount);
                    decimal voucher = 0;
                    var why = voucherNo == null ? null : DisCountsService.VoucherError(conn, due, voucherNo, out voucher);
                    if (why != null)
                    {
                        return Fail(why);
                    }
                    return Ok(new { billno = seat.billNo, tableno = (string)bill.ch_tableno, cost, memberDiscount, tickets, voucher = Math.Min(due, voucher), amount = Math.Max(0, due - voucher) });
                }
            });
        }

        /// <summary>Orders paid on the handheld while the shop was offline: each becomes a bill of its own, checked out at its pay time.</summary>
        public APIResult UploadOfflineOrders(List<ConvertOfflineOrderModel> orderList)
        {
            return Run("UploadOfflineOrders", () =>
            {
                using (var conn = Open())
                using (var tran = conn.BeginTransaction())
                {
                    var bills = new List<object>();
                    foreach (var order in orderList ?? new List<ConvertOfflineOrderModel>())
                    {
                        if (order.dish_list == null || order.dish_list.Count == 0)
                        {
                            return Fail("离线单没有菜品！");
                        }
                        DateTime paid;
                        var seat = new { billNo = NewNo("B"), payNo = NewNo("P"), tableNo = order.dish_list[0].tableno, now = DateTime.TryParse(order.pay_time, out paid) ? paid : DateTime.Now };
                        order.dish_list.ForEach(d => d.billno = seat.billNo);
                        conn.Execute("INSERT INTO cybr_u_master (ch_billno, ch_state, dt_operdate) VALUES (@billNo, '1', @now)", seat, tran);
                        conn.Execute("INSERT INTO cybr_u_tmp_master (ch_billno) VALUES (@billNo)", seat, tran);
                        conn.Execute("INSERT INTO cybr_u_tmp_table (ch_billno, ch_tableno, ch_state, int_person) VALUES (@billNo, @tableNo, '1', 1)", seat, tran);
                        var why = AddDishes(conn, tran, order.dish_list, order.dishmemo_list ?? new List<cybr_u_orderdish_memo>(), "1", null, "", "", null);
                        if (why != null)
                        {
                            return Fail(why);
                        }
                        var bill = Bill.Find(conn, tran, seat.tableNo, "", seat.billNo);
                        Settle(conn, tran, bill, seat.payNo, "", null, Tuple.Create(string.IsNullOrEmpty(order.pay_info) ? "offline" : order.pay_info, Bill.Recost(conn, tran, seat.billNo, seat.tableNo)));
                        conn.Execute("UPDATE cybr_u_checkout_master SET dt_operdate = @now WHERE ch_payno = @payNo", seat, tran);
                        conn.Execute("UPDATE cybr_u_tmp_table SET ch_state = '0' WHERE ch_billno = @billNo", seat, tran);
                        bills.Add(new { order.branch_no, billno = seat.billNo, payno = seat.payNo });
                    }
                    tran.Commit();
                    return Ok(bills, "上传成功！");
                }
            });
        }

        public APIResult QueryTcDishTicket(string ticketBarcode) => Coupon("tc", ticketBarcode);

        public APIResult QueryTiktokVouchers(string ticket_code) => Coupon("dy", ticket_code);

        public APIResult QueryMeiTuanVoucherInfo(string coupon_code, string coupon_type) => Coupon("mt", coupon_code);

        private static APIResult Coupon(string type, string code) =>
            Run("QueryCoupon", () => Cloud("api/Coupon/Query?type=" + type + "&code=" + Uri.EscapeDataString(code ?? "")));

        public APIResult TcDishTicketPay(List<TCTicketModel> dataList)
        {
            return Run("TcDishTicketPay", () =>
            {
                using (var conn = Open())
                using (var tran = conn.BeginTransaction())
                {
                    var used = new List<object>();
                    foreach (var ticket in dataList ?? new List<TCTicketModel>())
                    {
                        var result = UseCoupon(conn, tran, "tc", ticket.ticketBarcode, ticket.tableno, ticket.billno, null);
                        if (!result.State)
                        {
                            return result;
                        }
                        used.Add(result.Data);
                    }
                    tran.Commit();
                    return Ok(used, "核销成功！");
                }
            });
        }

        public APIResult TiktokGroupTicketPay(string ticket_code, string table_no, string billno) => Coupon("dy", ticket_code, table_no, billno, null);

        public APIResult TiktokVouchersVerify(TiktokVoucherParamModel paramModel) => Coupon("dy", paramModel?.ticket_code, paramModel?.table_no, paramModel?.billno, null);

        public APIResult MeituanGroupTicketPay(string ticket_code, string table_no, string billno, string dish_no, string dish_spec) => Coupon("mt", ticket_code, table_no, billno, dish_no);

        private static APIResult Coupon(string type, string code, string tableNo, string billNo, string dishNo)
        {
            return Run("CouponPay", () =>
            {
                using (var conn = Open())
                using (var tran = conn.BeginTransaction())
                {
                    var result = UseCoupon(conn, tran, type, code, tableNo, billNo, dishNo);
                    if (result.State)
                    {
                        tran.Commit();
                    }
                    return result;
                }
            });
        }

        public APIResult TiktokGroupTicketPayForMultDishes(TiktokGroupMultParamModel paramModel) =>
            CouponDishes("dy", paramModel?.dishes_json, paramModel?.dishes_memo_json, d => d.dy_tgq_no);

        public APIResult MeituanGroupTicketPayForMultDishes(MTGroupMultParamModel paramModel) =>
            CouponDishes("mt", paramModel?.dishes_json, paramModel?.dishes_memo_json, d => d.mt_tgq_no);

        /// <summary>Dishes ordered on coupons: each coupon named by the dishes is verified, then the dishes are put on the bill.</summary>
        private static APIResult CouponDishes(string type, string dishesJson, string memosJson, Func<cybr_u_tmp_orderdish, string> code)
        {
            return Ordering("CouponDishes", dishesJson, memosJson, (conn, tran, bill, dishes, memos) =>
            {
                foreach (var dish in dishes.Where(d => !string.IsNullOrEmpty(code(d))).GroupBy(code).Select(g => g.First()))
                {
                    var used = UseCoupon(conn, tran, type, code(dish), bill.ch_tableno, bill.ch_billno, dish.dishno);
                    if (!used.State)
                    {
                        return used;
                    }
                }
                var why = AddDishes(conn, tran, dishes, memos, "1", null, "", "", null);
                return why == null ? Ok((string)bill.ch_billno, "核销成功！") : Fail(why);
            });
        }

        /// <summary>Verifies a coupon with the cloud, once, and keeps its amount on the open bill.</summary>
        private static APIResult UseCoupon(IDbConnection conn, IDbTransaction tran, string type, string code, string tableNo, string billNo, string dishNo)
        {
            var bill = Bill.Find(conn, tran, tableNo, "", billNo);
            if (bill == null || bill.ch_payno != null)
            {
                return Fail("账单不存在或已结账！");
            }
            var ticket = new { type, code = code ?? "", billNo = (string)bill.ch_billno, tableNo = (string)bill.ch_tableno, dishNo, amount = 0m };
            if (conn.ExecuteScalar<int>("SELECT COUNT(*) FROM cybr_u_bill_ticket WHERE vch_type = @type AND vch_code = @code", ticket, tran) > 0)
            {
                return Fail("此券已使用！");
            }
            var verified = Cloud("api/Coupon/Verify?type=" + type + "&code=" + Uri.EscapeDataString(ticket.code), "{}");
            if (!verified.State)
            {
                return Fail(verified.Msg ?? "核销失败！");
            }
            ticket = new { ticket.type, ticket.code, ticket.billNo, ticket.tableNo, dishNo = dishNo ?? (string)((JObject)verified.Data)["dishno"], amount = (decimal)((JObject)verified.Data)["amount"] };
            conn.Execute("INSERT INTO cybr_u_bill_ticket (ch_billno, ch_tableno, vch_type, vch_code, ch_dishno, num_amount) VALUES (@billNo, @tableNo, @type, @code, @dishNo, @amount)", ticket, tran);
            return Ok(new { ticket.type, ticket.code, ticket.amount });
        }

        /// <summary>Sends the member a verification code by SMS through the cloud; Data is the code, for the handheld to compare.</summary>
        public APIResult GetSmsVerificationCode(string member_no, string hand_tel, string oper_id)
        {
            return Run("GetSmsVerificationCode", () =>
            {
                using (var conn = Open())
                {
                    var tel = conn.ExecuteScalar<string>("SELECT vch_tel FROM cybr_m_member WHERE vch_memberno = @member_no AND ch_state = '1'", new { member_no });
                    if (string.IsNullOrEmpty(tel) || (!string.IsNullOrEmpty(hand_tel) && hand_tel != tel))
                    {
                        return Fail("会员不存在或手机号不符！");
                    }
                    var code = new Random().Next(100000, 1000000).ToString();
                    var sent = Cloud("api/Sms/Send?tel=" + Uri.EscapeDataString(tel) + "&text=" + Uri.EscapeDataString("您的验证码是 " + code), "{}");
                    return sent.State ? Ok(code, "验证码已发送！") : Fail(sent.Msg ?? "短信发送失败！");
                }
            });
        }

        public APIResult SaveFeedbackInfo(DiningFeedbackInfo paramModel)
        {
            if (paramModel == null || string.IsNullOrWhiteSpace(paramModel.content) && paramModel.score <= 0)
            {
                return Fail("反馈内容为空！");
            }
            return Run("SaveFeedbackInfo", () =>
            {
                using (var conn = Open())
                {
                    conn.Execute("INSERT INTO cybr_u_feedback (ch_billno, ch_tableno, int_score, vch_content, vch_phone) VALUES (@billno, @tableno, @score, @content, @phone)", paramModel);
                    return Ok(null, "感谢您的反馈！");
                }
            });
        }

        /// <summary>The device's licence, as the cloud's licence service answers it for this store's client ID.</summary>
        public APIResult CheckDeviceAuthorizationInfo(string uuid)
        {
            return Run("CheckDeviceAuthorizationInfo", () =>
            {
                var licence = DeviceLicence(uuid);
                return licence.State ? licence : Fail(licence.Msg ?? "终端未授权！");
            });
        }
    }
}
