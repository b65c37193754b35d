using Dapper;
using JalviNo.Dinner.MobileShop.NetworkMiddleware;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface;
using System;
using System.Data;
using System.Linq;

namespace JalviNo.Dinner.MobileShop.ClientService.Services
{
    /// <summary>
    /// The table reservations of the store (cybr_u_reserve: state 0 booked, 1 table opened, 2 cancelled), one booking
    /// of a table per day and meal (shibie 0 lunch, 1 dinner, by the hour of setting reserve_dinner_hour). The WCT3
    /// helper brings the WCT3 reservations in without a table (vch_wct3_resno set); a handheld cancels them or turns
    /// them into local ones on a table.
    /// </summary>
    public class ReservationService : StoreService, IReservationService
    {
        private const string Columns = "r.ch_reserveno AS reservano, r.ch_tableno AS tableno, b.vch_tablename AS tablename, r.dt_resdate AS resdate, "
            + "r.ch_shibie AS shibie, r.vch_city AS city, r.vch_name AS name, r.vch_phone AS phone, r.int_person AS person, r.dt_arrive AS arrivedate, "
            + "r.dt_save AS savedate, r.dt_showinfo AS showinfotime, r.vch_memo AS memo, r.vch_marketerid AS marketerid, r.ch_state AS state, "
            + "r.ch_billno AS billno, r.vch_wct3_resno AS wct3resno, r.vch_operid AS operid ";

        private static string Setting(IDbConnection conn, IDbTransaction tran, string name) =>
            conn.ExecuteScalar<string>("SELECT vch_value FROM cybr_sys_parameter WHERE vch_parameter = @name", new { name }, tran);

        private static DateTime Day(string date) => string.IsNullOrEmpty(date) ? DateTime.Today : DateTime.Parse(date).Date;

        /// <summary>The tables with their bookings of the day; busType "tablebus" lists every table, else only the booked ones.</summary>
        public APIResult QuerReservationTableData(string uuid, string busType, string querDate)
        {
            return Run("QuerReservationTableData", () =>
            {
                using (var conn = Open())
                {
                    return Ok(conn.Query("SELECT b.ch_tableno AS tableno, b.vch_tablename AS tablename, b.ch_typeno AS typeno, b.ch_billno AS opened_billno, "
                        + "r.ch_reserveno AS reservano, r.ch_shibie AS shibie, r.vch_name AS name, r.vch_phone AS phone, r.int_person AS person, r.dt_arrive AS arrivedate "
                        + "FROM cybr_bt_table b " + (busType == "tablebus" ? "LEFT " : "") + "JOIN cybr_u_reserve r ON r.ch_tableno = b.ch_tableno "
                        + "AND r.dt_resdate = @day AND r.ch_state = '0' WHERE b.ch_temp = 'N' ORDER BY b.ch_tableno, r.ch_shibie", new { day = Day(querDate) }).ToList());
                }
            });
        }

        /// <summary>
        /// The bookings of the day: all, those due (arrival time come, keep time not yet passed: queryDueTo) or overdue
        /// (keep time passed: queryOverdue). Code 400 when WCT3 reservations of the day wait without a table; they
        /// are in the list with wct3resno set.
        /// </summary>
        public APIResult QuerReservationListData(string uuid, string querDate, string queryType)
        {
            return Run("QuerReservationListData", () =>
            {
                using (var conn = Open())
                {
                    var when = queryType == "queryDueTo" ? "AND r.dt_arrive <= @now AND r.dt_save >= @now "
                        : queryType == "queryOverdue" ? "AND r.dt_save < @now " : "";
                    var list = conn.Query("SELECT " + Columns + "FROM cybr_u_reserve r LEFT JOIN cybr_bt_table b ON b.ch_tableno = r.ch_tableno "
                        + "WHERE r.dt_resdate = @day AND r.ch_state = '0' " + when + "ORDER BY r.dt_arrive", new { day = Day(querDate), now = DateTime.Now }).ToList();
                    var result = Ok(list);
                    result.Code = list.Any(r => r.tableno == null && r.wct3resno != null) ? "400" : "200";
                    return result;
                }
            });
        }

        private static string Booked(IDbConnection conn, IDbTransaction tran, string tableNo, DateTime day, string shibie) =>
            conn.ExecuteScalar<string>("SELECT ch_reserveno FROM cybr_u_reserve WHERE ch_tableno = @tableNo AND dt_resdate = @day AND ch_shibie = @shibie AND ch_state = '0'",
                new { tableNo, day, shibie }, tran);

        /// <summary>State true when the table is free for that day and meal.</summary>
        public APIResult ReservationCheck(string tableNo, string resDate, string shibie, string operId)
        {
            return Run("ReservationCheck", () =>
            {
                using (var conn = Open())
                {
                    var booked = Booked(conn, null, tableNo, Day(resDate), shibie);
                    return booked == null ? Ok(null, "该时段可以预约！") : Fail("该时段已被预约！预约号：" + booked);
                }
            });
        }

        /// <summary>The booking of the table for that day and meal, that the handheld is about to cancel; State false when there is none.</summary>
        public APIResult ReservationCancelCheck(string tableNo, string resDate, string shibie, string operId)
        {
            return Run("ReservationCancelCheck", () =>
            {
                using (var conn = Open())
                {
                    var row = conn.QueryFirstOrDefault("SELECT " + Columns + "FROM cybr_u_reserve r LEFT JOIN cybr_bt_table b ON b.ch_tableno = r.ch_tableno "
                        + "WHERE r.ch_tableno = @tableNo AND r.dt_resdate = @day AND r.ch_shibie = @shibie AND r.ch_state = '0'", new { tableNo, day = Day(resDate), shibie });
                    return row == null ? Fail("该时段没有预约！") : Ok(row);
                }
            });
        }

        public APIResult ReservationNew(string uuid, string tableNo, string resDate, string city, string resPresonName, string resPhone, string presonNum, string arriveDate, string saveDate, string showResInfoTime, string operId, string memo, string marketerId = null)
        {
            return Reserve(tableNo, resDate, city, resPresonName, resPhone, presonNum, arriveDate, saveDate, showResInfoTime, operId, memo, marketerId);
        }

        public APIResult Reservation(string uuid, string tableNo, string resDate, string city, string resPresonName, string resPhone, string presonNum, string arriveDate, string saveDate, string operId, string memo, string marketerId = null)
        {
            return Reserve(tableNo, resDate, city, resPresonName, resPhone, presonNum, arriveDate, saveDate, null, operId, memo, marketerId);
        }

        /// <summary>
        /// Books the table for the meal of the arrival time (default: the day's noon); the table is kept until
        /// saveDate, or reserve_keep_minutes after the arrival. Answers the reservation number.
        /// </summary>
        private static APIResult Reserve(string tableNo, string resDate, string city, string name, string phone, string presonNum, string arriveDate, string saveDate, string showResInfoTime, string operId, string memo, string marketerId)
        {
            int person;
            if (!int.TryParse(presonNum, out person) || person <= 0)
            {
                return Fail("人数不正确！");
            }
            return Run("Reservation", () =>
            {
                using (var conn = Open())
                using (var tran = conn.BeginTransaction())
                {
                    var day = Day(resDate);
                    var arrive = string.IsNullOrEmpty(arriveDate) ? day.AddHours(12) : DateTime.Parse(arriveDate);
                    if (arrive.Date != day)
                    {
                        arrive = day.Add(arrive.TimeOfDay);
                    }
                    var row = new
                    {
                        reserveNo = "R" + DateTime.Now.ToString("yyMMddHHmmssfff"),
                        tableNo,
                        day,
                        shibie = arrive.Hour < int.Parse(Setting(conn, tran, "reserve_dinner_hour") ?? "15") ? "0" : "1",
                        city,
                        name,
                        phone,
                        person,
                        arrive,
                        save = string.IsNullOrEmpty(saveDate) ? arrive.AddMinutes(int.Parse(Setting(conn, tran, "reserve_keep_minutes") ?? "30")) : DateTime.Parse(saveDate),
                        showInfo = string.IsNullOrEmpty(showResInfoTime) ? (DateTime?)null : DateTime.Parse(showResInfoTime),
                        operId,
                        memo,
                        marketerId
                    };
                    if (conn.ExecuteScalar<int>("SELECT COUNT(*) FROM cybr_bt_table WHERE ch_tableno = @tableNo AND ch_temp = 'N'", row, tran) == 0)
                    {
                        return Fail("此台不存在或已被停用！");
                    }
                    var booked = Booked(conn, tran, tableNo, day, row.shibie);
                    if (booked != null)
                    {
                        return Fail("该时段已被预约！预约号：" + booked);
                    }
                    conn.Execute("INSERT INTO cybr_u_reserve (ch_reserveno, ch_tableno, dt_resdate, ch_shibie, vch_city, vch_name, vch_phone, int_person, dt_arrive, dt_save, "
                        + "dt_showinfo, vch_operid, vch_memo, vch_marketerid) VALUES (@reserveNo, @tableNo, @day, @shibie, @city, @name, @phone, @person, @arrive, @save, "
                        + "@showInfo, @operId, @memo, @marketerId)", row, tran);
                    tran.Commit();
                    return Ok(row.reserveNo, "预约成功！");
                }
            });
        }

        /// <summary>The guest of a booking came: a bill is opened on the table for the booked party.</summary>
        public APIResult ReservationOperTable(string uuid, string tableNo, string reservaNo, string operId)
        {
            return Run("ReservationOperTable", () =>
            {
                using (var conn = Open())
                using (var tran = conn.BeginTransaction())
                {
                    var person = conn.ExecuteScalar<int?>("SELECT int_person FROM cybr_u_reserve WHERE ch_reserveno = @reservaNo AND ch_state = '0'", new { reservaNo }, tran);
                    if (person == null)
                    {
                        return Fail("预约不存在或已处理！");
                    }
                    string why;
                    var billNo = OpenTable(conn, tran, tableNo, person.Value, operId, out why);
                    if (billNo == null)
                    {
                        return Fail(why);
                    }
                    conn.Execute("UPDATE cybr_u_reserve SET ch_state = '1', ch_billno = @billNo, ch_tableno = @tableNo WHERE ch_reserveno = @reservaNo",
                        new { billNo, tableNo, reservaNo }, tran);
                    tran.Commit();
                    return Ok(billNo, "开台成功！");
                }
            });
        }

        public APIResult CancelReservation(string uuid, string reservaNo, string operId, string reson)
        {
            return Cancel("CancelReservation", "ch_reserveno", reservaNo, operId, reson);
        }

        public APIResult CancelWct3Reservation(string uuid, string wct3ResNo, string operId, string reson)
        {
            return Cancel("CancelWct3Reservation", "vch_wct3_resno", wct3ResNo, operId, reson);
        }

        private static APIResult Cancel(string name, string column, string no, string operId, string reason)
        {
            return Run(name, () =>
            {
                using (var conn = Open())
                {
                    var cancelled = conn.Execute("UPDATE cybr_u_reserve SET ch_state = '2', vch_reason = @reason, vch_operid = @operId WHERE " + column + " = @no AND ch_state = '0'",
                        new { no, operId, reason });
                    return cancelled > 0 ? Ok(no, "取消预约成功！") : Fail("预约不存在或已处理！");
                }
            });
        }

        /// <summary>Puts a WCT3 reservation on a table that is free for its day and meal.</summary>
        public APIResult Wct3ReservationToLocalRes(string uuid, string wct3ResNo, string tableNo, string operId)
        {
            return Run("Wct3ReservationToLocalRes", () =>
            {
                using (var conn = Open())
                using (var tran = conn.BeginTransaction())
                {
                    var res = conn.QueryFirstOrDefault("SELECT ch_reserveno, dt_resdate, ch_shibie FROM cybr_u_reserve WHERE vch_wct3_resno = @wct3ResNo AND ch_tableno IS NULL AND ch_state = '0'",
                        new { wct3ResNo }, tran);
                    if (res == null)
                    {
                        return Fail("预约不存在或已处理！");
                    }
                    if (conn.ExecuteScalar<int>("SELECT COUNT(*) FROM cybr_bt_table WHERE ch_tableno = @tableNo AND ch_temp = 'N'", new { tableNo }, tran) == 0)
                    {
                        return Fail("此台不存在或已被停用！");
                    }
                    var booked = Booked(conn, tran, tableNo, (DateTime)res.dt_resdate, (string)res.ch_shibie);
                    if (booked != null)
                    {
                        return Fail("该时段已被预约！预约号：" + booked);
                    }
                    conn.Execute("UPDATE cybr_u_reserve SET ch_tableno = @tableNo, vch_operid = @operId WHERE ch_reserveno = @reserveNo",
                        new { tableNo, operId, reserveNo = (string)res.ch_reserveno }, tran);
                    tran.Commit();
                    return Ok((string)res.ch_reserveno, "转换成功！");
                }
            });
        }

        /// <summary>The reservation settings: the dinner hour and the minutes a booked table is kept.</summary>
        public APIResult QueryReservationSettingInfo()
        {
            return Run("QueryReservationSettingInfo", () =>
            {
                using (var conn = Open())
                {
                    return Ok(conn.Query("SELECT vch_parameter AS name, vch_value AS value FROM cybr_sys_parameter WHERE vch_parameter LIKE 'reserve%' ORDER BY vch_parameter")
                        .ToDictionary(r => (string)r.name, r => (string)r.value));
                }
            });
        }
    }
}
