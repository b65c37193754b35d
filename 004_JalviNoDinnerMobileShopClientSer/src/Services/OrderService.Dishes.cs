using Dapper;
using JalviNo.Dinner.MobileShop.NetworkMiddleware;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Model;
using System;
using System.Data;

namespace JalviNo.Dinner.MobileShop.ClientService.Services
{
    /// <summary>Operations on one dish (int_id and dish number) of an open, unpaid bill; the bill is totalled again after each.</summary>
    public partial class OrderService
    {
        public APIResult ReturnDish(string uuid, string operId, string tableNo, string dishIntId, string dishNo, decimal orderQty, decimal returnQty, string reason) =>
            ShareReturnOrderDish(uuid, operId, tableNo, "", "", dishIntId, dishNo, orderQty, returnQty, reason);

        /// <summary>Takes back part or all of what is left of the dish.</summary>
        public APIResult ShareReturnOrderDish(string uuid, string operId, string tableNo, string billNo, string wayNo, string dishIntId, string dishNo, decimal orderQty, decimal returnQty, string reason)
        {
            return OnDish("ReturnDish", tableNo, wayNo, billNo, dishIntId, dishNo, (conn, tran, bill, dish) =>
                returnQty <= 0 || returnQty > dish.num_num - dish.num_back ? Fail("退菜数量不正确！")
                : Change(conn, tran, "num_back = num_back + @returnQty, vch_reason = @reason, vch_operid = @operId", new { dish.int_flowid, returnQty, reason, operId }, "退菜成功！"));
        }

        public APIResult PresentDish(string uuid, string tableNo, string dishIntId, string dishNo, string presentFlag, string memo, string operId) =>
            SharePresentDish(uuid, tableNo, "", "", dishIntId, dishNo, presentFlag, memo, operId);

        /// <summary>presentFlag "Y" presents the dish (it costs nothing), anything else takes the present back.</summary>
        public APIResult SharePresentDish(string uuid, string tableNo, string billno, string wayNo, string dishIntId, string dishNo, string presentFlag, string memo, string operId)
        {
            return OnDish("PresentDish", tableNo, wayNo, billno, dishIntId, dishNo, (conn, tran, bill, dish) =>
                Change(conn, tran, "ch_presentflag = @flag, vch_reason = @memo, vch_operid = @operId", new { dish.int_flowid, flag = presentFlag == "Y" ? "Y" : "N", memo, operId }, "操作成功！"));
        }

        public APIResult DishMakeOut(string uuid, string tableNo, string dishNo, string dishIntId, string operId) =>
            ShareDishMakeOut(uuid, tableNo, "", "", dishNo, dishIntId, operId);

        /// <summary>Marks the dish served (划菜), once.</summary>
        public APIResult ShareDishMakeOut(string uuid, string tableNo, string wayNo, string billNo, string dishNo, string dishIntId, string operId)
        {
            return OnDish("DishMakeOut", tableNo, wayNo, billNo, dishIntId, dishNo, (conn, tran, bill, dish) =>
                dish.ch_outflag == "Y" ? Fail("此菜已划菜！") : Change(conn, tran, "ch_outflag = 'Y'", new { dish.int_flowid }, "划菜成功！"));
        }

        public APIResult FixDishDiscount(string uuid, string operType, decimal operValue, string isSave, string tableNo, string dishIntId, string DishNoAndSpec, string reason, string operId) =>
            ShareFixDishDiscount(uuid, operType, operValue, isSave, tableNo, "", "", dishIntId, DishNoAndSpec, reason, operId);

        /// <summary>operType "1" gives the dish a discount rate (within the operator's limit), "2" a new price; DishNoAndSpec is "dish|spec".</summary>
        public APIResult ShareFixDishDiscount(string uuid, string operType, decimal operValue, string isSave, string tableNo, string wayNo, string billNo, string dishIntId, string DishNoAndSpec, string reason, string operId)
        {
            return OnDish("FixDishDiscount", tableNo, wayNo, billNo, dishIntId, (DishNoAndSpec ?? "").Split('|')[0], (conn, tran, bill, dish) =>
            {
                if (operType == "1")
                {
                    var why = DisCountsService.LimitError(conn, tran, operValue, operId);
                    return why != null ? Fail(why) : Change(conn, tran, "int_discount = @rate, vch_reason = @reason", new { dish.int_flowid, rate = (int)operValue, reason }, "打折成功！");
                }
                return operType != "2" || operValue < 0 ? Fail("调整类型或金额不正确！")
                    : Change(conn, tran, "num_price = @operValue, vch_reason = @reason", new { dish.int_flowid, operValue, reason }, "调价成功！");
            });
        }

        public APIResult ChangeDish(string uuid, string originalTableNo, string newTableNo, string dishIntId, string dishNo, string num, string operId) =>
            ShareChangeDish(uuid, originalTableNo, "", "", newTableNo, "", "", dishIntId, dishNo, num, operId);

        /// <summary>Moves num of the dish ("" = all that is left) to the open bill of another table or way.</summary>
        public APIResult ShareChangeDish(string uuid, string originalTableNo, string originalWayNo, string originalBillNo, string newTableNo, string newWayNo, string newBillNo, string dishIntId, string dishNo, string num, string operId)
        {
            return OnDish("ChangeDish", originalTableNo, originalWayNo, originalBillNo, dishIntId, dishNo, (conn, tran, bill, dish) =>
                Move(conn, tran, bill, dish, newTableNo, newWayNo, newBillNo, num, operId));
        }

        /// <summary>Moves several dishes of one bill to another, all or none.</summary>
        public APIResult BatchChangeDish(BatchChangeDishModel model)
        {
            return Run("BatchChangeDish", () =>
            {
                using (var conn = Open())
                using (var tran = conn.BeginTransaction())
                {
                    var bill = Bill.Find(conn, tran, model.originalTableNo, model.originalWayNo, model.originalBillNo);
                    if (bill == null || bill.ch_payno != null || model.dishes == null || model.dishes.Count == 0)
                    {
                        return Fail("账单不存在或已结账！");
                    }
                    foreach (var item in model.dishes)
                    {
                        var dish = Dish(conn, tran, bill, item.dishIntId, item.dishNo);
                        var moved = dish == null ? Fail("菜品不存在！") : Move(conn, tran, bill, dish, model.newTableNo, model.newWayNo, model.newBillNo, item.num, model.operId);
                        if (!moved.State)
                        {
                            return moved;
                        }
                    }
                    Bill.Recost(conn, tran, bill.ch_billno, bill.ch_tableno);
                    tran.Commit();
                    return Ok(null, "转菜成功！");
                }
            });
        }

        private static APIResult Move(IDbConnection conn, IDbTransaction tran, dynamic bill, dynamic dish, string newTableNo, string newWayNo, string newBillNo, string num, string operId)
        {
            var target = Bill.Find(conn, tran, newTableNo, newWayNo, newBillNo);
            decimal left = dish.num_num - dish.num_back, qty;
            if (target == null || target.ch_payno != null || target.ch_billno == bill.ch_billno)
            {
                return Fail("目标桌台未开台或已结账！");
            }
            if (string.IsNullOrEmpty(num))
            {
                qty = left;
            }
            else if (!decimal.TryParse(num, out qty) || qty <= 0 || qty > left)
            {
                return Fail("转菜数量不正确！");
            }
            var move = new
            {
                dish.int_flowid, qty, operId, fromBill = (string)bill.ch_billno, fromTable = (string)bill.ch_tableno, intId = (int)dish.int_id,
                billNo = (string)target.ch_billno, tableNo = (string)target.ch_tableno,
                nextId = conn.ExecuteScalar<int>("SELECT COALESCE(MAX(int_id), 0) + 1 FROM cybr_u_tmp_orderdish WHERE ch_billno = @billNo", new { billNo = (string)target.ch_billno }, tran)
            };
            if (qty == left && dish.num_back == 0)
            {
                conn.Execute("UPDATE cybr_u_tmp_orderdish SET ch_billno = @billNo, ch_tableno = @tableNo, int_id = @nextId, vch_operid = @operId WHERE int_flowid = @int_flowid", move, tran);
                conn.Execute("UPDATE cybr_u_orderdish_memo SET ch_billno = @billNo, ch_tableno = @tableNo, int_id = @nextId WHERE ch_billno = @fromBill AND int_id = @intId", move, tran);
            }
            else
            {
                conn.Execute("UPDATE cybr_u_tmp_orderdish SET num_num = num_num - @qty WHERE int_flowid = @int_flowid", move, tran);
                conn.Execute("INSERT INTO cybr_u_tmp_orderdish (ch_billno, ch_tableno, int_id, ch_dishno, vch_spec, num_num, num_price, num_price_org, int_discount, "
                    + "ch_presentflag, ch_suitflag, ch_specialflag, vch_orspe, vch_operid, ch_orderstate) SELECT @billNo, @tableNo, @nextId, ch_dishno, vch_spec, @qty, "
                    + "num_price, num_price_org, int_discount, ch_presentflag, ch_suitflag, ch_specialflag, vch_orspe, @operId, '1' FROM cybr_u_tmp_orderdish WHERE int_flowid = @int_flowid",
                    move, tran);
            }
            Bill.Recost(conn, tran, move.billNo, move.tableNo);
            return Ok(move.billNo, "转菜成功！");
        }

        private static dynamic Dish(IDbConnection conn, IDbTransaction tran, dynamic bill, string dishIntId, string dishNo)
        {
            int intId;
            return !int.TryParse(dishIntId, out intId) ? null
                : conn.QueryFirstOrDefault("SELECT int_flowid, int_id, ch_dishno, num_num, num_back, num_price, COALESCE(ch_outflag, 'N') AS ch_outflag FROM cybr_u_tmp_orderdish "
                    + "WHERE ch_billno = @billNo AND ch_tableno = @tableNo AND int_id = @intId AND ch_dishno = @dishNo AND COALESCE(ch_orderstate, '1') <> '0'",
                    new { billNo = (string)bill.ch_billno, tableNo = (string)bill.ch_tableno, intId, dishNo }, tran);
        }

        private static APIResult Change(IDbConnection conn, IDbTransaction tran, string set, object values, string done)
        {
            conn.Execute("UPDATE cybr_u_tmp_orderdish SET " + set + " WHERE int_flowid = @int_flowid", values, tran);
            return Ok(null, done);
        }

        private static APIResult OnDish(string name, string tableNo, string wayNo, string billNo, string dishIntId, string dishNo,
            Func<IDbConnection, IDbTransaction, dynamic, dynamic, APIResult> change)
        {
            return Run(name, () =>
            {
                using (var conn = Open())
                using (var tran = conn.BeginTransaction())
                {
                    var bill = Bill.Find(conn, tran, tableNo, wayNo, billNo);
                    if (bill == null || bill.ch_payno != null)
                    {
                        return Fail("账单不存在或已结账！");
                    }
                    var dish = Dish(conn, tran, bill, dishIntId, dishNo);
                    if (dish == null)
                    {
                        return Fail("菜品不存在！");
                    }
                    APIResult result = change(conn, tran, bill, dish);
                    if (result.State)
                    {
                        Bill.Recost(conn, tran, bill.ch_billno, bill.ch_tableno);
                        tran.Commit();
                    }
                    return result;
                }
            });
        }
    }
}
