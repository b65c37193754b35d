using Dapper;
using JalviNo.Dinner.MobileShop.NetworkMiddleware;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Model;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Model.ServiceModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;

namespace JalviNo.Dinner.MobileShop.ClientService.Services
{
    /// <summary>
    /// The orders of the handhelds, pads and scan-code guests on the open bills of the store database: bill numbers,
    /// ordering (confirmed at once, or held until paid for a scan-code order that pays first), the order views and the
    /// operations on a bill's dishes (each also for one bill of a shared table, named by its way and bill number).
    /// Payment, printing and refunds are in OrderService.Pay.cs, coupons and the rest in OrderService.Tickets.cs.
    /// </summary>
    public partial class OrderService : StoreService, IOrderServices
    {
        private static int sequence;

        private static string NewNo(string prefix) => prefix + DateTime.Now.ToString("yyMMddHHmmss") + (Interlocked.Increment(ref sequence) % 10000).ToString("D4");

        /// <summary>The member by number, phone or WeChat id; Data is the member as JSON, null when there is none.</summary>
        public APIResult GetMemberInfo(string openid, string phone, string memberno = "", string sxid = "")
        {
            return Run("GetMemberInfo", () =>
            {
                using (var conn = Open())
                {
                    var member = conn.QueryFirstOrDefault("SELECT vch_memberno AS MemberNo, vch_name AS MemberName, vch_tel AS Tel, int_discount AS Discount, "
                        + "ch_tempflag AS IsTempMember FROM cybr_m_member WHERE ch_state = '1' AND ((@memberno <> '' AND vch_memberno = @memberno) "
                        + "OR (@phone <> '' AND vch_tel = @phone) OR (@openid <> '' AND vch_openid = @openid))",
                        new { memberno = memberno ?? "", phone = phone ?? "", openid = openid ?? "" });
                    return Ok(member == null ? null : JsonConvert.SerializeObject(member));
                }
            });
        }

        /// <summary>The open bill of the table, or a new bill on it when it is free.</summary>
        public APIResult GetBillNo(string tableno, string kind, string original)
        {
            return Run("GetBillNo", () =>
            {
                using (var conn = Open())
                using (var tran = conn.BeginTransaction())
                {
                    var bill = Bill.Find(conn, tran, tableno, "", "");
                    if (bill != null)
                    {
                        return bill.ch_payno == null ? Ok((string)bill.ch_billno) : Fail("此台已结账，请先清台！");
                    }
                    string why;
                    var billNo = OpenTable(conn, tran, tableno, 1, "", out why);
                    if (billNo == null)
                    {
                        return Fail(why);
                    }
                    tran.Commit();
                    return Ok(billNo);
                }
            });
        }

        /// <summary>The open bill of the way (seat group) on a shared table, or a new bill for that way.</summary>
        public APIResult ShareGetBillNo(string tableno, string wayno, string kind, string original)
        {
            return Run("ShareGetBillNo", () =>
            {
                using (var conn = Open())
                using (var tran = conn.BeginTransaction())
                {
                    if (conn.ExecuteScalar<int>("SELECT COUNT(*) FROM cybr_bt_table WHERE ch_tableno = @tableno AND ch_temp = 'N' AND ch_lockflag <> 'Y'", new { tableno }, tran) == 0)
                    {
                        return Fail("此台不存在或已锁定！");
                    }
                    var bill = Bill.Find(conn, tran, tableno, wayno, "");
                    if (bill != null)
                    {
                        return bill.ch_payno == null ? Ok((string)bill.ch_billno) : Fail("此台已结账，请先清台！");
                    }
                    var seat = new { billNo = NewNo("B"), tableno, wayno, now = DateTime.Now };
                    conn.Execute("INSERT INTO cybr_u_master (ch_billno, ch_state, dt_operdate) VALUES (@billNo, '1', @now)", seat, tran);
                    conn.Execute("INSERT INTO cybr_u_tmp_master (ch_billno) VALUES (@billNo)", seat, tran);
                    conn.Execute("INSERT INTO cybr_u_tmp_table (ch_billno, ch_tableno, ch_state, int_person, ch_wayno) VALUES (@billNo, @tableno, '1', 1, @wayno)", seat, tran);
                    conn.Execute("UPDATE cybr_bt_table SET ch_billno = COALESCE(ch_billno, @billNo), dt_opertime = @now WHERE ch_tableno = @tableno", seat, tran);
                    tran.Commit();
                    return Ok(seat.billNo);
                }
            });
        }

        /// <summary>The next dish id (int_id) of the bill.</summary>
        public APIResult GetOrderIntId(string billno, string tableno)
        {
            return Run("GetOrderIntId", () =>
            {
                using (var conn = Open())
                {
                    return Ok(conn.ExecuteScalar<int>("SELECT COALESCE(MAX(int_id), 0) + 1 FROM cybr_u_tmp_orderdish WHERE ch_billno = @billno", new { billno }));
                }
            });
        }

        public APIResult GetPayNo(string kind) => Ok(NewNo("P"));

        /// <summary>
        /// A scan-code order that pays first: its dishes are held on the bill (state 0) under a new pay number until the
        /// payment comes (PayCallback); Data lists the pay number and the amount.
        /// </summary>
        public APIResult RequestOfflineDataV2(string uuid, string midDishDetailJson, string midMemos, string memberJson, string empno, string operId, string tableno)
        {
            return Ordering("RequestOfflineDataV2", midDishDetailJson, midMemos, (conn, tran, bill, dishes, memos) =>
            {
                var payNo = NewNo("P");
                var memberNo = string.IsNullOrEmpty(memberJson) ? null : (string)JObject.Parse(memberJson)["MemberNo"];
                var why = AddDishes(conn, tran, dishes, memos, "0", payNo, "", operId, memberNo);
                if (why != null)
                {
                    return Fail(why);
                }
                var amount = Held(conn, tran, payNo);
                conn.Execute("INSERT INTO cybr_u_pay_order (ch_payno, ch_billno, ch_tableno, num_amount, vch_operid) VALUES (@payNo, @billNo, @tableNo, @amount, @operId)",
                    new { payNo, billNo = (string)bill.ch_billno, tableNo = (string)bill.ch_tableno, amount, operId }, tran);
                return Ok(new List<object> { new { payno = payNo, ticket_amt = (string)null, num_amt = amount } });
            });
        }

        /// <summary>
        /// Puts the dishes on their open bill; an order whose uid was put on the bill already is not put on again.
        /// A sold-out warning of a dish counts down, and refuses what it no longer holds.
        /// </summary>
        public APIResult Confirm(string uuid, string midDishDetailJson, string midMemosJson, int int_people, string empno, string uid, string operId, string is_multi_table_oper = "0")
        {
            return Ordering("Confirm", midDishDetailJson, midMemosJson, (conn, tran, bill, dishes, memos) =>
            {
                var seat = new { billNo = (string)bill.ch_billno, tableNo = (string)bill.ch_tableno, uid = uid ?? "", person = int_people };
                if (seat.uid != "" && conn.ExecuteScalar<int>("SELECT COUNT(*) FROM cybr_u_tmp_orderdish WHERE ch_billno = @billNo AND vch_chktext = @uid", seat, tran) > 0)
                {
                    return Ok(seat.billNo, "此单已下单！");
                }
                var why = AddDishes(conn, tran, dishes, memos, "1", null, seat.uid, operId, null);
                if (why != null)
                {
                    return Fail(why);
                }
                if (int_people > 0)
                {
                    conn.Execute("UPDATE cybr_u_tmp_table SET int_person = @person WHERE ch_billno = @billNo AND ch_tableno = @tableNo", seat, tran);
                }
                return Ok(seat.billNo, "下单成功！");
            });
        }

        private static APIResult Ordering(string name, string dishesJson, string memosJson,
            Func<IDbConnection, IDbTransaction, dynamic, List<cybr_u_tmp_orderdish>, List<cybr_u_orderdish_memo>, APIResult> order)
        {
            return Run(name, () =>
            {
                var dishes = JsonConvert.DeserializeObject<List<cybr_u_tmp_orderdish>>(dishesJson ?? "") ?? new List<cybr_u_tmp_orderdish>();
                var memos = JsonConvert.DeserializeObject<List<cybr_u_orderdish_memo>>(memosJson ?? "") ?? new List<cybr_u_orderdish_memo>();
                if (dishes.Count == 0)
                {
                    return Fail("没有菜品！");
                }
                using (var conn = Open())
                using (var tran = conn.BeginTransaction())
                {
                    var bill = Bill.Find(conn, tran, dishes[0].tableno, "", dishes[0].billno);
                    if (bill == null || bill.ch_payno != null)
                    {
                        return Fail("账单不存在或已结账！");
                    }
                    if (string.IsNullOrEmpty(dishes[0].billno))
                    {
                        // Found by its table: the dishes and their memos go on that bill, numbered after its dishes.
                        string billNo = bill.ch_billno, tableNo = bill.ch_tableno;
                        var last = conn.ExecuteScalar<int>("SELECT COALESCE(MAX(int_id), 0) FROM cybr_u_tmp_orderdish WHERE ch_billno = @billNo", new { billNo }, tran);
                        dishes.ForEach(d => { d.billno = billNo; d.tableno = tableNo; d.id += last; });
                        memos.ForEach(m => m.id += last);
                    }
                    var result = order(conn, tran, bill, dishes, memos);
                    if (result.State)
                    {
                        Bill.Recost(conn, tran, bill.ch_billno, bill.ch_tableno);
                        tran.Commit();
                    }
                    return result;
                }
            });
        }

        /// <summary>A sold-out count holds for the dish's spec (or all its specs) between its hours.</summary>
        private const string SoldOutNow = "COALESCE(vch_spec, '') IN ('', @spec) AND @hour >= COALESCE(int_begin, 0) AND @hour < COALESCE(int_end, 24)";

        /// <summary>Writes the dishes and their memos; answers why a dish can't be had (sold out), else null.</summary>
        private static string AddDishes(IDbConnection conn, IDbTransaction tran, List<cybr_u_tmp_orderdish> dishes, List<cybr_u_orderdish_memo> memos,
            string state, string payNo, string uid, string operId, string memberNo)
        {
            var hour = DateTime.Now.Hour;
            foreach (var dish in dishes)
            {
                var warn = new { dish.dishno, spec = dish.spec ?? "", dish.num, hour };
                var left = conn.ExecuteScalar<decimal?>("SELECT num_num FROM cybr_bt_dish_warn WHERE ch_dishno = @dishno AND " + SoldOutNow, warn, tran);
                if (left != null && left < dish.num)
                {
                    return (dish.dishname ?? dish.dishno) + " 已沽清（剩余 " + left + "）！";
                }
                conn.Execute("UPDATE cybr_bt_dish_warn SET num_num = num_num - @num WHERE ch_dishno = @dishno AND " + SoldOutNow, warn, tran);
            }
            conn.Execute("INSERT INTO cybr_u_tmp_orderdish (ch_billno, ch_tableno, int_id, ch_dishno, vch_spec, num_num, num_price, num_price_org, num_price_add, "
                + "int_discount, vch_memberno, ch_consult, ch_suitflag, ch_suitno, ch_specialflag, ch_presentflag, ch_hungflag, vch_operid, ch_payno, wirless_no, "
                + "vch_orspe, ch_ordishno, ch_dishflag, vch_reason, vch_chktext, ch_orderstate, num_changamt, dt_orderdate) VALUES (@billno, @tableno, @id, "
                + "@dishno, @spec, @num, @price, @price_org, @amt_add, @discount, @memberNo, @ch_consult, @suitflag, @suitno, @special, @present, @hangUp, "
                + "@operId, @payNo, @wayno, @vch_print_memo, @ordishno, @dishflag, @reason, @uid, @state, @amt_change, @now)",
                dishes.Select(d => new
                {
                    d.billno, d.tableno, d.id, d.dishno, d.spec, d.num, d.price, d.price_org, d.amt_add, discount = d.discount == 0 ? 100 : d.discount, memberNo,
                    d.ch_consult, d.suitflag, d.suitno, d.special, present = d.presentFlag == "Y" ? "Y" : "N", d.hangUp, operId, payNo, d.wayno,
                    d.vch_print_memo, d.ordishno, d.dishflag, d.reason, uid, state, d.amt_change, now = DateTime.Now
                }), tran);
            conn.Execute("INSERT INTO cybr_u_orderdish_memo (ch_billno, ch_tableno, int_id, int_pm_id, ch_type, ch_no, vch_print_memo, num_num, num_price) "
                + "VALUES (@billno, @tableno, @id, @int_pm_id, @type, @no, @print_memo, @num, @price)",
                memos.Select(m => new { billno = dishes[0].billno, tableno = dishes[0].tableno, m.id, m.int_pm_id, m.type, m.no, m.print_memo, m.num, m.price }), tran);
            return null;
        }

        /// <summary>
        /// kind "list": the open bills (of the table, or all); "detail": the bill with its confirmed dishes; "member": the
        /// bill's member (memberJson, else the member its dishes name) and, with isDiscount, the cost at his discount.
        /// </summary>
        public APIResult GetOrder(string evmetor_uuid, string billno, string tableno, string kind, string memberJson, bool isDiscount)
        {
            return Run("GetOrder", () =>
            {
                using (var conn = Open())
                {
                    if (kind == "list")
                    {
                        return Ok(conn.Query("SELECT t.ch_billno AS billno, t.ch_tableno AS tableno, b.vch_tablename AS tablename, t.ch_wayno AS wayno, "
                            + "t.int_person AS person, t.num_cost AS cost, t.ch_payno AS payno FROM cybr_u_tmp_table t LEFT JOIN cybr_bt_table b ON b.ch_tableno = t.ch_tableno "
                            + "WHERE t.ch_state = '1' AND (@tableno = '' OR t.ch_tableno = @tableno) ORDER BY t.ch_tableno, t.ch_billno", new { tableno = tableno ?? "" }).ToList());
                    }
                    var bill = Bill.Find(conn, null, tableno, "", billno);
                    if (bill == null || (kind != "detail" && kind != "member"))
                    {
                        return Fail(bill == null ? "账单不存在！" : "查询类型不正确！");
                    }
                    var seat = new { billNo = (string)bill.ch_billno, tableNo = (string)bill.ch_tableno };
                    if (kind == "detail")
                    {
                        var dishes = conn.Query("SELECT d.int_id AS intId, d.ch_dishno AS dishNo, b.vch_dishname AS dishName, d.vch_spec AS spec, d.num_num AS num, "
                            + "d.num_back AS backNum, d.num_price AS price, d.int_discount AS discount, d.num_price_add AS addPrice, d.ch_presentflag AS present, "
                            + "d.ch_outflag AS makeOut, d.vch_orspe AS memo, " + Bill.LineAmount + " + " + Bill.MemoAmount + " AS amount FROM cybr_u_tmp_orderdish d "
                            + "LEFT JOIN cybr_bt_dish b ON b.ch_dishno = d.ch_dishno WHERE d.ch_billno = @billNo AND d.ch_tableno = @tableNo "
                            + "AND COALESCE(d.ch_orderstate, '1') <> '0' ORDER BY d.int_id", seat).ToList();
                        return Ok(new { billno = seat.billNo, tableno = seat.tableNo, wayno = (string)bill.ch_wayno, person = (int)bill.int_person, cost = (decimal)bill.num_cost, payno = (string)bill.ch_payno, dishes });
                    }
                    var memberNo = string.IsNullOrEmpty(memberJson) ? conn.ExecuteScalar<string>("SELECT MAX(vch_memberno) FROM cybr_u_tmp_orderdish WHERE ch_billno = @billNo", seat)
                        : (string)JObject.Parse(memberJson)["MemberNo"];
                    var member = conn.QueryFirstOrDefault("SELECT vch_memberno AS MemberNo, vch_name AS MemberName, vch_tel AS Tel, int_discount AS Discount "
                        + "FROM cybr_m_member WHERE vch_memberno = @memberNo", new { memberNo });
                    var cost = (decimal)bill.num_cost;
                    return Ok(new { billno = seat.billNo, tableno = seat.tableNo, cost, member, amount = isDiscount && member != null ? Math.Round(cost * member.Discount / 100m, 2) : cost });
                }
            });
        }
    }
}
