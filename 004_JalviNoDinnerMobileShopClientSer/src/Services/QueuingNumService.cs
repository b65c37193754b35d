using Dapper;
using JalviNo.Dinner.MobileShop.NetworkMiddleware;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface;
using System;
using System.Data;
using System.Linq;

namespace JalviNo.Dinner.MobileShop.ClientService.Services
{
    /// <summary>
    /// The queue numbers of the store (cybr_u_queue, through the procedures pr_wct_queue_send and pr_wct_queue_query
    /// that the WCT3 helper calls too; state 0 waiting, 1 called, 2 seated, 3 passed) and the meal pickup numbers of
    /// the paid fast-food bills (cybr_u_pickup; state 0 waiting, 1 picked up).
    /// </summary>
    public class QueuingNumService : StoreService, IQueuingNumServices
    {
        public APIResult QuerQueuingList(string uuid, string tableType)
        {
            return Run("QuerQueuingList", () =>
            {
                using (var conn = Open())
                {
                    return Ok(conn.Query("pr_wct_queue_query", new { tabletype = tableType ?? "", queueno = "" }, commandType: CommandType.StoredProcedure).ToList());
                }
            });
        }

        /// <summary>Takes a number for a party; the procedure picks the queue type whose party-size range holds it.</summary>
        public APIResult TakeQueuing(string uuid, string phone, string memberNo, string presonNum)
        {
            int person;
            if (!int.TryParse(presonNum, out person) || person <= 0)
            {
                return Fail("人数不正确！");
            }
            return Run("pr_wct_queue_send", () =>
            {
                using (var conn = Open())
                {
                    var row = conn.QueryFirstOrDefault("pr_wct_queue_send", new { sxid = "", MemberNo = memberNo ?? "", mobile = phone ?? "", tabletype = "", person },
                        commandType: CommandType.StoredProcedure);
                    return row == null || (string)row.flag == "N" ? Fail(row == null ? "排号失败！" : (string)row.message) : Ok((string)row.queueno, (string)row.message);
                }
            });
        }

        /// <summary>Calls a waiting or already called number once more.</summary>
        public APIResult CallQueuing(string uuid, string tableType, string cellNo)
        {
            return Run("CallQueuing", () =>
            {
                using (var conn = Open())
                {
                    var called = conn.Execute("UPDATE cybr_u_queue SET ch_state = '1', int_callcount = int_callcount + 1, dt_calltime = @now "
                        + "WHERE ch_queueno = @cellNo AND (@tableType = '' OR ch_typeno = @tableType) AND ch_state IN ('0', '1') AND dt_operdate >= @today",
                        new { cellNo, tableType = tableType ?? "", now = DateTime.Now, today = DateTime.Today });
                    return called > 0 ? Ok(cellNo, "叫号成功！") : Fail("排号不存在或已处理！");
                }
            });
        }

        /// <summary>Seats the number: a new bill is opened on the table.</summary>
        public APIResult OpernTableToQueuing(string uuid, string cellNo, string tableNo, int presonNum, string operId)
        {
            return Seat("OpernTableToQueuing", cellNo, null, tableNo, presonNum, operId);
        }

        /// <summary>Seats the number at a bill that was opened on the table already.</summary>
        public APIResult OpenTableToQueuingNew(string uuid, string billno, string cellNo, string tableNo, int presonNum, string operId)
        {
            return Seat("OpenTableToQueuingNew", cellNo, billno ?? "", tableNo, presonNum, operId);
        }

        /// <summary>Seats a waiting or called number at the bill given (open on the table), or at a new bill when none is given.</summary>
        private static APIResult Seat(string name, string cellNo, string billNo, string tableNo, int person, string operId)
        {
            return Run(name, () =>
            {
                using (var conn = Open())
                using (var tran = conn.BeginTransaction())
                {
                    var number = new { cellNo, today = DateTime.Today };
                    if (conn.ExecuteScalar<int>("SELECT COUNT(*) FROM cybr_u_queue WHERE ch_queueno = @cellNo AND ch_state IN ('0', '1') AND dt_operdate >= @today", number, tran) == 0)
                    {
                        return Fail("排号不存在或已处理！");
                    }
                    string why = "此台未开台！";
                    if (billNo == null)
                    {
                        billNo = OpenTable(conn, tran, tableNo, person, operId, out why);
                    }
                    else if (conn.ExecuteScalar<int>("SELECT COUNT(*) FROM cybr_u_tmp_table WHERE ch_billno = @billNo AND ch_tableno = @tableNo AND ch_state = '1'",
                        new { billNo, tableNo }, tran) == 0)
                    {
                        billNo = null;
                    }
                    if (billNo == null)
                    {
                        return Fail(why);
                    }
                    conn.Execute("UPDATE cybr_u_queue SET ch_state = '2', ch_billno = @billNo, ch_tableno = @tableNo, vch_operid = @operId "
                        + "WHERE ch_queueno = @cellNo AND ch_state IN ('0', '1') AND dt_operdate >= @today", new { billNo, tableNo, operId, number.cellNo, number.today }, tran);
                    tran.Commit();
                    return Ok(billNo, "开台成功！");
                }
            });
        }

        public APIResult PassQueuing(string uuid, string cellNo)
        {
            return Run("PassQueuing", () =>
            {
                using (var conn = Open())
                {
                    var passed = conn.Execute("UPDATE cybr_u_queue SET ch_state = '3' WHERE ch_queueno = @cellNo AND ch_state IN ('0', '1') AND dt_operdate >= @today",
                        new { cellNo, today = DateTime.Today });
                    return passed > 0 ? Ok(cellNo, "过号成功！") : Fail("排号不存在或已处理！");
                }
            });
        }

        /// <summary>
        /// Prints the ticket of a waiting number: the ticket goes to the print tasks of the store database
        /// (cybr_u_print_task, type "queue"), which the POS print service prints.
        /// </summary>
        public APIResult PrintNo(string quequeno)
        {
            return Run("PrintNo", () =>
            {
                using (var conn = Open())
                {
                    var row = conn.QueryFirstOrDefault("pr_wct_queue_query", new { tabletype = "", queueno = quequeno ?? "" }, commandType: CommandType.StoredProcedure);
                    if (row == null)
                    {
                        return Fail("排号不存在或已处理！");
                    }
                    var ticket = string.Join(Environment.NewLine, "排号单", "号码：" + row.ch_queueno, "桌型：" + row.vch_typename, "人数：" + row.int_person,
                        "前面还有 " + row.int_wait + " 桌", "取号时间：" + ((DateTime)row.dt_operdate).ToString("yyyy-MM-dd HH:mm"));
                    conn.Execute("INSERT INTO cybr_u_print_task (vch_type, vch_content) VALUES ('queue', @ticket)", new { ticket });
                    return Ok(ticket, "打印成功！");
                }
            });
        }

        /// <summary>Pickup numbers still waiting that were made in the last minutes.</summary>
        public APIResult QueryNotPickUpData(int minutes)
        {
            return Pickups("QueryNotPickUpData", "ch_state = '0' AND dt_operdate >= @since", minutes);
        }

        /// <summary>Pickup numbers picked up in the last minutes.</summary>
        public APIResult QueryPickedUpData(int minutes)
        {
            return Pickups("QueryPickedUpData", "ch_state = '1' AND dt_pickup >= @since", minutes);
        }

        private static APIResult Pickups(string name, string where, int minutes)
        {
            return Run(name, () =>
            {
                using (var conn = Open())
                {
                    return Ok(conn.Query("SELECT ch_billno AS bill_no, ch_tableno AS table_no, vch_getfoodno AS getfoodno, int_callcount AS callcount, "
                        + "dt_calltime AS calltime, dt_pickup AS pickuptime, dt_operdate AS operdate FROM cybr_u_pickup WHERE " + where + " ORDER BY dt_operdate",
                        new { since = DateTime.Now.AddMinutes(-minutes) }).ToList());
                }
            });
        }

        public APIResult CallToPickUp(string bill_no, string table_no, string getfoodno)
        {
            return Pickup("CallToPickUp", "int_callcount = int_callcount + 1, dt_calltime = @now", bill_no, table_no, getfoodno, "叫号成功！");
        }

        public APIResult PickedUpMeal(string bill_no, string table_no, string getfoodno)
        {
            return Pickup("PickedUpMeal", "ch_state = '1', dt_pickup = @now", bill_no, table_no, getfoodno, "取餐成功！");
        }

        private static APIResult Pickup(string name, string set, string bill_no, string table_no, string getfoodno, string done)
        {
            return Run(name, () =>
            {
                using (var conn = Open())
                {
                    var changed = conn.Execute("UPDATE cybr_u_pickup SET " + set + " WHERE ch_billno = @bill_no AND vch_getfoodno = @getfoodno AND ch_state = '0'",
                        new { bill_no, getfoodno, now = DateTime.Now });
                    return changed > 0 ? Ok(getfoodno, done) : Fail("取餐号不存在或已取餐！");
                }
            });
        }
    }
}
