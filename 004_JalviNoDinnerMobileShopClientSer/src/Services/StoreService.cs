using Dapper;
using JalviNo.Dinner.MobileShop.ClientMiddleware;
using JalviNo.Dinner.MobileShop.ClientMiddleware.Common;
using JalviNo.Dinner.MobileShop.NetworkMiddleware;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Data.SqlClient;

namespace JalviNo.Dinner.MobileShop.ClientService.Services
{
    /// <summary>
    /// What the services of the store database share: the connection and answers of StoreDatabase,
    /// the cloud calls, and opening a table for a guest who comes from the queue or a reservation.
    /// </summary>
    public abstract class StoreService
    {
        /// <summary>The store database (StoreDatabase.ConnectionString).</summary>
        public static string ConnectionString
        {
            get { return StoreDatabase.ConnectionString; }
            set { StoreDatabase.ConnectionString = value; }
        }

        protected static IDbConnection Open() => StoreDatabase.Open();

        protected static APIResult Ok(object data, string msg = null) =>
            new APIResult { State = true, Data = data, Msg = msg, DataCount = data is System.Collections.ICollection c ? c.Count : 0 };

        protected static APIResult Fail(string msg) => StoreDatabase.Fail(msg);

        protected static APIResult Run(string name, Func<APIResult> job) => StoreDatabase.Run(name, job);

        protected static string CloudUrl(string pathAndQuery) =>
            (ClientContext.IsTest ? ClientContext.Config.TestServer.WWW : ClientContext.Config.PublishServer.WWW) + pathAndQuery;

        /// <summary>Calls the cloud (POST when json is given) and answers its APIResult, or a failure when it can't be reached.</summary>
        protected static APIResult Cloud(string pathAndQuery, string json = null)
        {
            var url = CloudUrl(pathAndQuery);
            var body = json == null ? APIUtil.GetRequest(url) : APIUtil.PostRequest(url, json);
            return string.IsNullOrEmpty(body) ? Fail("连接云端失败") : JsonConvert.DeserializeObject<APIResult>(body);
        }

        /// <summary>The device's licence, as the cloud's licence service answers it for this store's client ID.</summary>
        protected static APIResult DeviceLicence(string uuid) =>
            Cloud("api/Device/CheckAuthorization?clientid=" + Uri.EscapeDataString(GlobalSettings.GetClientID()) + "&uuid=" + Uri.EscapeDataString(uuid ?? ""));

        /// <summary>
        /// Opens the table for a new bill: the table must exist, be unlocked and free. Answers the bill number, or
        /// null with the reason in why.
        /// </summary>
        protected static string OpenTable(IDbConnection conn, IDbTransaction tran, string tableNo, int person, string operId, out string why)
        {
            var table = conn.QueryFirstOrDefault("SELECT ch_lockflag, ch_billno FROM cybr_bt_table WHERE ch_tableno = @tableNo AND ch_temp = 'N'",
                new { tableNo }, tran);
            why = table == null ? "此台不存在或已被停用！"
                : (string)table.ch_lockflag == "Y" ? "此台已经锁定！"
                : !string.IsNullOrEmpty((string)table.ch_billno) ? "此台已经开台！"
                : person <= 0 || person > 9999 ? "人数不正确！" : null;
            if (why != null)
            {
                return null;
            }
            var billNo = "B" + DateTime.Now.ToString("yyMMddHHmmssfff");
            var bill = new { billNo, tableNo, person, operId, now = DateTime.Now };
            conn.Execute("INSERT INTO cybr_u_master (ch_billno, ch_state, vch_operid, dt_operdate) VALUES (@billNo, '1', @operId, @now)", bill, tran);
            conn.Execute("INSERT INTO cybr_u_tmp_master (ch_billno) VALUES (@billNo)", bill, tran);
            conn.Execute("INSERT INTO cybr_u_tmp_table (ch_billno, ch_tableno, ch_state, int_person, ch_workno) VALUES (@billNo, @tableNo, '1', @person, @operId)", bill, tran);
            conn.Execute("UPDATE cybr_bt_table SET ch_billno = @billNo, int_person = @person, dt_opertime = @now, ch_kind = '1' WHERE ch_tableno = @tableNo", bill, tran);
            return billNo;
        }
    }
}
