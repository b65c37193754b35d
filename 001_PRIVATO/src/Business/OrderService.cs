using PRIVATO.Model;
using PRIVATO.Serivce;
using PRIVATO.ServiceModel;
using EVMETOR.Core;
using EVMETOR.Core.Data;
using EVMETOR.Middleware;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace PRIVATO.Business
{
    /// <summary>
    /// The ordering side of the handheld protocol on the table's open bill: order (dishes, package heads and
    /// components, cooking notes), return, gift, rush (int_hasten, for the kitchen), make-out (ch_outflag) and the
    /// sold-out list (cybr_bt_dish_warn: what is left of a dish, taken off by each order). Dish numbers arrive as
    /// handheld (dcb) codes.
    /// </summary>
    public class OrderService
    {
        private IDatabaseHelper _dbHelper;

        public OrderService()
        {
            _dbHelper = new EVMETOR.Middleware.Data.PGSqlHelper(GlobalConfig.Current.PGSQLConnectionStrings);
        }

        private static DbParameter Param(string name, object value)
        {
            return new NpgsqlParameter(name, value ?? DBNull.Value);
        }

        private static SQLResult<bool> Fail(string message)
        {
            return new SQLResult<bool> { Data = false, ErrMessage = message };
        }

        /// <summary>The open bill of a table, or "".</summary>
        private string GetOpenBill(string tableNo)
        {
            return _dbHelper.ExecuteQueryAsSingle(@"select trim(a.ch_billno) from cybr_bt_table a, cybr_u_tmp_table b
                where trim(a.ch_tableno) = @table and a.ch_temp = 'N' and trim(b.ch_billno) = trim(a.ch_billno)
                and trim(b.ch_tableno) = trim(a.ch_tableno) and b.ch_state = '1' limit 1", CommandType.Text,
                Param("table", (tableNo ?? "").Trim())).TryStr();
        }

        /// <summary>The statement that sets the bill's amount: what is ordered less returned, gifts aside, plus the notes.</summary>
        private static string CostStatement
        {
            get
            {
                return @"update cybr_u_tmp_table set num_cost =
                    coalesce((select sum((num_num - num_back) * num_price) from cybr_u_tmp_orderdish
                        where ch_billno = @bill and ch_tableno = @table and ch_presentflag <> 'Y'), 0)
                    + coalesce((select sum(num_num * num_price) from cybr_u_orderdish_memo where ch_billno = @bill and ch_tableno = @table), 0)
                    where ch_billno = @bill and ch_tableno = @table";
            }
        }

        /// <summary>Rows of a dish (dcb code) on a table's open bill that still count, oldest first.</summary>
        private DataTable GetOrderedDish(string billNo, string tableNo, string dcbNo, string condition)
        {
            return _dbHelper.ExecuteQueryAsDataTable(@"select a.int_flowid, a.num_num - a.num_back as num_left, b.vch_dishname
                from cybr_u_tmp_orderdish a join cybr_bt_dish b on trim(a.ch_dishno) = trim(b.ch_dishno)
                where a.ch_billno = @bill and a.ch_tableno = @table and b.vch_dcb_code = @dish and a.num_num > a.num_back " + condition +
                " order by a.int_flowid", CommandType.Text, Param("bill", billNo), Param("table", tableNo), Param("dish", dcbNo));
        }

        public DataTable GetDishWarn()
        {
            return _dbHelper.ExecuteQueryAsDataTable(@"select b.vch_dishname, a.num_num as numend from cybr_bt_dish_warn a
                join cybr_bt_dish b on trim(a.ch_dishno) = trim(b.ch_dishno) order by a.ch_dishno");
        }

        public SQLResult<bool> ConfirmOrder(OrderActionConfirmOrder order)
        {
            string tableNo = (order.TableNo ?? "").Trim();
            string billNo = GetOpenBill(tableNo);
            if (string.IsNullOrEmpty(billNo))
                return Fail(string.Format("{0}台未开台！", tableNo));
            int id = _dbHelper.ExecuteQueryAsSingle("select coalesce(max(int_id), 0) from cybr_u_tmp_orderdish where ch_billno = @bill",
                CommandType.Text, Param("bill", billNo)).TryInt();
            var statements = new Dictionary<string, DbParameter[]>();
            var ordered = new Dictionary<string, decimal>();
            string suitNo = "";
            int dishId = 0, noteId = 0, row = 0;
            foreach (var dish in order.Dishes)
            {
                row++;
                if (dish.DishType == "4")
                {
                    // A cooking note belongs to the dish line before it.
                    statements.Add(string.Format(@"insert into cybr_u_orderdish_memo (ch_billno, ch_tableno, int_id, int_pm_id, ch_type, ch_no,
                        vch_print_memo, num_num, num_price) values (@bill{0}, @table{0}, @id{0}, @pm{0}, '1', @no{0}, @memo{0}, @num{0}, @price{0})", row),
                        new[] { Param("bill" + row, billNo), Param("table" + row, tableNo), Param("id" + row, dishId), Param("pm" + row, ++noteId),
                            Param("no" + row, dish.DishNo), Param("memo" + row, dish.DishName), Param("num" + row, dish.Num), Param("price" + row, dish.Price) });
                    continue;
                }
                var found = _dbHelper.ExecuteQueryAsDataTable("select trim(ch_dishno) as ch_dishno, vch_dishname from cybr_bt_dish where vch_dcb_code = @dish",
                    CommandType.Text, Param("dish", dish.DishNo));
                if (found.Rows.Count == 0)
                    return Fail(string.Format("菜品[{0}]不存在", dish.DishNo));
                string dishNo = found.Rows[0]["ch_dishno"].TryStr();
                if (dish.DishType == "1")
                    suitNo = dishNo;
                ordered[dishNo] = (ordered.ContainsKey(dishNo) ? ordered[dishNo] : 0) + dish.Num;
                dishId = ++id;
                noteId = 0;
                statements.Add(string.Format(@"insert into cybr_u_tmp_orderdish (ch_billno, ch_tableno, int_id, ch_dishno, num_num, num_price, num_price_org,
                    ch_suitflag, ch_suitno, ch_presentflag, ch_specialflag, ch_hungflag, vch_operid, dt_operdate, wirless_no, ch_kitchenprintflag)
                    values (@bill{0}, @table{0}, @id{0}, @dish{0}, @num{0}, @price{0}, @price{0}, @suit{0}, @suitno{0}, 'N', @special{0}, @wait{0},
                    @oper{0}, @time{0}, @machine{0}, 'N')", row),
                    new[] { Param("bill" + row, billNo), Param("table" + row, tableNo), Param("id" + row, dishId), Param("dish" + row, dishNo),
                        Param("num" + row, dish.Num), Param("price" + row, dish.Price), Param("suit" + row, dish.DishType == "1" ? "P" : dish.DishType == "2" ? "Y" : "N"),
                        Param("suitno" + row, dish.DishType == "0" ? "" : suitNo), Param("special" + row, dish.ChSpecialflag ?? "N"),
                        Param("wait" + row, dish.DishStatus == "Y" ? "Y" : "N"), Param("oper" + row, order.OperId), Param("time" + row, order.OperTime),
                        Param("machine" + row, order.MachineCode) });
            }
            if (!string.IsNullOrEmpty(order.Remark))
                statements.Add(@"insert into cybr_u_orderdish_memo (ch_billno, ch_tableno, int_id, int_pm_id, ch_type, ch_no, vch_print_memo, num_num, num_price)
                    values (@bill, @table, 0, 1, '3', '', @memo, 1, 0)", new[] { Param("bill", billNo), Param("table", tableNo), Param("memo", order.Remark) });
            // What is left of a sold-out dish must cover the order, and the order takes it off.
            foreach (var dish in ordered)
            {
                var left = _dbHelper.ExecuteQueryAsDataTable(@"select a.num_num, b.vch_dishname from cybr_bt_dish_warn a join cybr_bt_dish b
                    on trim(a.ch_dishno) = trim(b.ch_dishno) where trim(a.ch_dishno) = @dish", CommandType.Text, Param("dish", dish.Key));
                if (left.Rows.Count == 0)
                    continue;
                if (left.Rows[0]["num_num"].TryDec() < dish.Value)
                    return Fail(string.Format("{0}已沽清，余{1}", left.Rows[0]["vch_dishname"].TryStr(), left.Rows[0]["num_num"].TryDec().ToString("0.##")));
                statements.Add("update cybr_bt_dish_warn set num_num = num_num - @num" + statements.Count + " where trim(ch_dishno) = @dish" + statements.Count,
                    new[] { Param("num" + statements.Count, dish.Value), Param("dish" + statements.Count, dish.Key) });
            }
            statements.Add(CostStatement, new[] { Param("bill", billNo), Param("table", tableNo) });
            if (!_dbHelper.ExecuteNonQuery(statements))
                return Fail("点菜保存失败");
            Logger.LogPRIVATO(string.Format("点菜:台{0} 账单{1} {2}行", tableNo, billNo, order.Dishes.Count));
            return new SQLResult<bool> { Data = true, ErrMessage = "点菜成功" };
        }

        /// <summary>
        /// Takes the quantity back from the dish's rows, oldest first (gifts and package components aside); the message
        /// is the dish's name.
        /// </summary>
        public SQLResult<bool> ReturnDish(OrderRetuenDish dish)
        {
            string tableNo = (dish.TableNo ?? "").Trim();
            string billNo = GetOpenBill(tableNo);
            if (string.IsNullOrEmpty(billNo))
                return Fail(string.Format("{0}台未开台！", tableNo));
            if (dish.ReturnQty <= 0)
                return Fail("退菜数量必须大于0");
            var rows = GetOrderedDish(billNo, tableNo, dish.DishNo, "and a.ch_presentflag <> 'Y' and a.ch_suitflag <> 'Y'");
            if (rows.Rows.Count == 0)
                return Fail(string.Format("未点菜品[{0}]", dish.DishNo));
            decimal left = rows.Rows.Cast<DataRow>().Sum(r => r["num_left"].TryDec());
            if (left < dish.ReturnQty)
                return Fail(string.Format("退菜数量超过点菜数量{0}", left.ToString("0.##")));
            // The handheld sends the number of a reason of the exported list, or the text itself.
            string reason = _dbHelper.ExecuteQueryAsSingle("select vch_reason from cybr_bt_reason where int_flowid::text = @reason",
                CommandType.Text, Param("reason", dish.Reason ?? "")).TryStr(dish.Reason);
            var statements = new Dictionary<string, DbParameter[]>();
            decimal toReturn = dish.ReturnQty;
            foreach (DataRow row in rows.Rows)
            {
                decimal taken = Math.Min(toReturn, row["num_left"].TryDec());
                toReturn -= taken;
                int n = statements.Count;
                statements.Add(string.Format("update cybr_u_tmp_orderdish set num_back = num_back + @back{0}, vch_reason = @reason{0} where int_flowid = @flow{0}", n),
                    new[] { Param("back" + n, taken), Param("reason" + n, reason), Param("flow" + n, row["int_flowid"]) });
                if (toReturn <= 0)
                    break;
            }
            statements.Add(CostStatement, new[] { Param("bill", billNo), Param("table", tableNo) });
            if (!_dbHelper.ExecuteNonQuery(statements))
                return Fail("退菜保存失败");
            Logger.LogPRIVATO(string.Format("退菜:台{0} 菜品{1} 数量{2} 操作员{3}", tableNo, dish.DishNo, dish.ReturnQty, dish.OperId));
            return new SQLResult<bool> { Data = true, ErrMessage = rows.Rows[0]["vch_dishname"].TryStr() };
        }

        /// <summary>Gifts the dish's oldest row that is not a gift yet; Flowno carries the handheld's gift reason.</summary>
        public SQLResult<bool> PresentDish(OrderRetuenDish dish)
        {
            string tableNo = (dish.TableNo ?? "").Trim();
            string billNo = GetOpenBill(tableNo);
            if (string.IsNullOrEmpty(billNo))
                return Fail("此台未开台");
            var rows = GetOrderedDish(billNo, tableNo, dish.DishNo, "and a.ch_presentflag <> 'Y' and a.ch_suitflag <> 'Y'");
            if (rows.Rows.Count == 0)
                return Fail("无可赠送的菜品");
            var statements = new Dictionary<string, DbParameter[]>
            {
                { "update cybr_u_tmp_orderdish set ch_presentflag = 'Y', vch_reason = @reason where int_flowid = @flow",
                    new[] { Param("reason", dish.Flowno), Param("flow", rows.Rows[0]["int_flowid"]) } },
                { CostStatement, new[] { Param("bill", billNo), Param("table", tableNo) } }
            };
            if (!_dbHelper.ExecuteNonQuery(statements))
                return Fail("赠菜保存失败");
            Logger.LogPRIVATO(string.Format("赠菜:台{0} 菜品{1} 操作员{2}", tableNo, dish.DishNo, dish.OperId));
            return new SQLResult<bool> { Data = true, ErrMessage = rows.Rows[0]["vch_dishname"].TryStr() };
        }

        /// <summary>Counts one more rush on the rows of the open bill that the condition picks and that are not served yet.</summary>
        private SQLResult<bool> Hasten(string tableNo, string operId, string condition, DbParameter value, string notFound)
        {
            tableNo = (tableNo ?? "").Trim();
            string billNo = GetOpenBill(tableNo);
            if (string.IsNullOrEmpty(billNo))
                return Fail(string.Format("{0}台未开台！", tableNo));
            var parameters = new List<DbParameter> { Param("bill", billNo), Param("table", tableNo) };
            if (value != null)
                parameters.Add(value);
            int count = _dbHelper.ExecuteNonQuery(@"update cybr_u_tmp_orderdish a set int_hasten = int_hasten + 1 from cybr_bt_dish b
                where trim(a.ch_dishno) = trim(b.ch_dishno) and a.ch_billno = @bill and a.ch_tableno = @table and a.num_num > a.num_back
                and a.ch_outflag <> 'Y' " + condition, CommandType.Text, parameters.ToArray());
            if (count <= 0)
                return Fail(notFound);
            Logger.LogPRIVATO(string.Format("催菜:台{0} {1}行 操作员{2}", tableNo, count, operId));
            return new SQLResult<bool> { Data = true, ErrMessage = "已经通知厨房" };
        }

        public SQLResult<bool> TableHasten(string tableNo, string operId)
        {
            return Hasten(tableNo, operId, "", null, "没有可催的菜品");
        }

        public SQLResult<bool> DishHasten(string tableNo, string operId, string dishNo)
        {
            return Hasten(tableNo, operId, "and b.vch_dcb_code = @dish", Param("dish", dishNo), string.Format("未点菜品[{0}]", dishNo));
        }

        /// <summary>Rushes a dish class: the handheld knows the classes by the numbers the export gave them.</summary>
        public SQLResult<bool> TypeHasten(string tableNo, string operId, string typeNo)
        {
            var mapped = DCBService.IDMappingList.Find(x => x.TxtType == "lb" && x.NewID == typeNo.TryInt());
            string seriesNo = mapped == null ? (typeNo ?? "").Trim() : mapped.SourceID;
            return Hasten(tableNo, operId, "and trim(b.ch_seriesno) = @series", Param("series", seriesNo), string.Format("未点类别[{0}]的菜品", typeNo));
        }

        /// <summary>Marks the dish's oldest row that is not served yet as served.</summary>
        public SQLResult<bool> DishMakeOut(OrderActionDish dish)
        {
            string tableNo = (dish.TableNo ?? "").Trim();
            string billNo = GetOpenBill(tableNo);
            if (string.IsNullOrEmpty(billNo))
                return Fail(string.Format("{0}台未开台！", tableNo));
            var rows = GetOrderedDish(billNo, tableNo, dish.DishNo, "and a.ch_outflag <> 'Y'");
            if (rows.Rows.Count == 0)
                return Fail(string.Format("菜品[{0}]未点或已全部划菜", dish.DishNo));
            _dbHelper.ExecuteNonQuery("update cybr_u_tmp_orderdish set ch_outflag = 'Y' where int_flowid = @flow", CommandType.Text,
                Param("flow", rows.Rows[0]["int_flowid"]));
            Logger.LogPRIVATO(string.Format("划菜:台{0} 菜品{1} 操作员{2}", tableNo, dish.DishNo, dish.OperId));
            return new SQLResult<bool> { Data = true, ErrMessage = rows.Rows[0]["vch_dishname"].TryStr() };
        }
    }
}
