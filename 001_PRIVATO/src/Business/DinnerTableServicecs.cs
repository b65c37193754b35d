/*
 * Runs the front-of-house table operations (open, modify, change, merge, cancel, and free-table
 * lookups) against the table master rows in cybr_bt_table and the open-bill rows in
 * cybr_u_tmp_table. Every method works through the single _dbHelper built in the constructor. Each
 * operation runs its checks in a fixed order and returns on the first failure, with Data false and
 * a message in ErrMessage. Opening, changing and merging are not written here: after validation
 * the rows are packed into a JObject and passed to the matching MobileHelper delegate. Cancelling
 * writes its own batch of updates, and the lookup helpers return a DataTable that is empty on
 * error.
 */
using PRIVATO.Model;
using PRIVATO.ServiceModel;
using Newtonsoft.Json.Linq;
using EVMETOR.Client.Common;
using EVMETOR.Core;
using EVMETOR.Core.Data;
using EVMETOR.Middleware;
using EVMETOR.Mobile.Common.Business;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace PRIVATO.Business
{
    public class DinnerTableServicecs
    {
        /// <summary>
        /// Shared by every method of the instance; no other state is kept between calls.
        /// </summary>
        private IDatabaseHelper _dbHelper;
        public DinnerTableServicecs()
        {
            // The connection strings are read from GlobalConfig.Current once, at construction, so
            // an instance keeps using the configuration that was current when it was created.
            _dbHelper = new EVMETOR.Middleware.Data.PGSqlHelper(GlobalConfig.Current.PGSQLConnectionStrings);
        }

        /// <summary>
        /// Doubles each single quote so that a value can be placed inside a '...' literal in the
        /// formatted SQL and DataTable filters below, e.g. O'Neil becomes O''Neil. Null stays null,
        /// and string.Format then inserts it as an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Checks, in this order, the POS mode, the person count, that the table exists, its lock
        /// flag, that it has no bill yet, and the waiter. It then builds the open-table payload and
        /// leaves the actual opening to MobileHelper.OpenTable. Data is true only when that
        /// delegate returns true.
        /// </summary>
        public PRIVATO.Model.SQLResult<bool> OpenTable(TableManageOpenTable table)
        {
            // Any PosMode setting other than TABLE, compared case-insensitively after ToUpper,
            // blocks ordering before the database is touched.
            if (ClientConfig.Current.GetSetting("PosMode").TryStr().ToUpper() != "TABLE")
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "因系统设置您只能在正餐模式下点餐！"
                };
            }
            // PersonCount is text, so null or empty is rejected here before it is converted.
            if (string.IsNullOrEmpty(table.PersonCount))
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "人数不能为空！"
                };
            }
            // "10000" is rejected. A non-numeric value such as "abc" makes Convert.ToInt32 throw,
            // and that exception is not caught in this method.
            if (Convert.ToInt32(table.PersonCount) > 9999)
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "人数不能大于9999！"
                };
            }
            // Looks the table up by its trimmed number among rows with ch_temp = 'N' only. The
            // column is trimmed as well, so padding stored in ch_tableno does not prevent a match.
            var chk = _dbHelper.ExecuteQueryAsDataTable(string.Format("select ch_tableno,ch_temp,int_id,vch_tablename,ch_typeno,ch_areano,int_person,ch_billno,ch_lockflag,ch_state,dt_opertime,ch_kind,ch_wayno,ch_lockman from cybr_bt_table where trim(ch_tableno) = '{0}' AND ch_temp = 'N'", EscapeSql(table.TableNo.Trim())));
            // No row means the number is unknown or the table's ch_temp is not 'N'; both cases get
            // the same message.
            if (chk == null || chk.Rows.Count <= 0)
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "此台不存在或已被停用！"
                };
            }
            // Field<string> yields null for a DBNull lock flag, so only an explicit "Y" blocks
            // here.
            if (chk.Rows[0].Field<string>("ch_lockflag") == "Y")
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "此台已经锁定！"
                };
            }
            // A non-empty bill number means the table already carries an open bill.
            if (!string.IsNullOrEmpty(chk.Rows[0].Field<string>("ch_billno")))
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "此台已经开台！"
                };
            }
            // The waiter is optional. A blank value skips the check, "0000" skips the employee
            // lookup, and any other number must match an employee row whose ch_state is 'Y'.
            if (!string.IsNullOrWhiteSpace(table.Waiter))
            {
                if (!(table.Waiter ?? "").Trim().Equals("0000"))
                {
                    var chkWaiter = _dbHelper.ExecuteQueryAsSingle(string.Format("select coalesce(count(0), 0) from cybr_sys_emp where   ch_state='Y' and trim(vch_empno) = '{0}'", EscapeSql(table.Waiter.Trim())));
                    // A null scalar and a count of zero are both treated as an unknown waiter.
                    if (chkWaiter == null || Convert.ToInt32(chkWaiter) <= 0)
                    {
                        return new PRIVATO.Model.SQLResult<bool>
                        {
                            Data = false,
                            ErrMessage = "服务员不存在！"
                        };
                    }
                }
            }

            // Memo, TableNo and OperId are trimmed, so each must be non-null. The bill number is
            // taken from BookNo, a missing waiter becomes "", and the time comes from the local
            // clock. The property names become the JSON keys seen by MobileHelper.OpenTable.
            var tempTableModel = new { Memo = table.Memo.Trim(), Person = table.PersonCount.TryInt(), TableNo = table.TableNo.Trim(), BillNo = table.BookNo, OprID = table.OperId.Trim(), Waiter = table.Waiter ?? "", OprDateTime = DateTime.Now };
            // Projects the first row of the lookup. State, Kind, OperTime and CurrentPerson are
            // overwritten with the values for the new opening rather than copied from the row.
            // Field<int> needs int_id and int_person to be non-null. A null lock flag becomes "".
            var diningTableModel = chk.AsEnumerable().Select(r => new
            {
                Id = r.Field<int>("int_id"),
                TableNo = r.Field<string>("ch_tableno").Trim(),
                Temp = r.Field<string>("ch_temp"),
                Name = r.Field<string>("vch_tablename"),
                ClsNo = r.Field<string>("ch_typeno"),
                AreaNo = r.Field<string>("ch_areano"),
                Person = r.Field<int>("int_person"),
                BillNo = r.Field<string>("ch_billno"),
                Lockflag = r.Field<string>("ch_lockflag") ?? "".Trim(),
                State = "N",
                OperTime = DateTime.Now,
                Kind = "1",
                Wayno = r.Field<string>("ch_wayno"),
                Lockman = r.Field<string>("ch_lockman"),
                CurrentPerson = tempTableModel.Person
            }).FirstOrDefault();

            // The two key names and the anonymous property names form the contract with
            // MobileHelper.OpenTable; renaming any of them changes what that delegate receives.
            JObject j = new JObject();
            j.Add("OrderTempTableModel", JToken.FromObject(tempTableModel));
            j.Add("DiningTableModel", JToken.FromObject(diningTableModel));

            // A false return from the delegate is reported as a generic failure; no further detail
            // is available here.
            if (!MobileHelper.OpenTable.Invoke(j))
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "开台失败！"
                };
            }
            return new PRIVATO.Model.SQLResult<bool>
            {
                Data = true,
                ErrMessage = "开台成功！"
            };
        }

        /// <summary>
        /// Always returns Data false with a not-supported message; the argument is not read.
        /// </summary>
        public PRIVATO.Model.SQLResult<bool> BookOpenTable(TableManageOpenTable table)
        {
            return new PRIVATO.Model.SQLResult<bool>
            {
                Data = false,
                ErrMessage = "此功能暂不支持！"
            };
        }

        /// <summary>
        /// Updates the person count, memo and work number of an already opened table. It first
        /// finds the table's open bill by joining cybr_u_tmp_table (ch_state '1') to cybr_bt_table
        /// on both the bill number and the table number, then requires the table to be unlocked.
        /// </summary>
        public PRIVATO.Model.SQLResult<bool> ModifyOpenedTable(TableManageModifyOpenedTable table)
        {
            // The '--' inside the SQL text comments out the rest of that line for the database, so
            // the ch_payno condition is not applied. limit 1 keeps only the first matching row.
            var dTableInfo = _dbHelper.ExecuteQueryAsDataTable(string.Format(@"select a.ch_billno as ch_billno,b.ch_lockflag as ch_lockflag from cybr_u_tmp_table a, cybr_bt_table b
	            where trim(a.ch_billno) = trim(b.ch_billno) AND trim(a.ch_tableno) = trim(b.ch_tableno) AND b.ch_temp = 'N' AND trim(a.ch_tableno) = '{0}'
	            AND a.ch_state = '1'  --and coalesce( ch_payno,'') = '' 
                limit 1", EscapeSql(table.TableNo.Trim())));
            if (dTableInfo == null || dTableInfo.Rows.Count <= 0)
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "开台修改失败，此台未开！"
                };
            }
            // Here the lock flag is read from cybr_bt_table, through the join, not from the
            // open-bill row.
            if (dTableInfo.Rows[0]["ch_lockflag"].TryStr() == "Y")
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "开台修改失败，此台已锁！"
                };
            }
            // The bill number found above narrows the update to that one open bill, not to every
            // row the table ever had.
            var masterNo = dTableInfo.Rows[0]["ch_billno"].ToString().Trim();
            int count;
            // PersonCount is inserted without quotes, so its text must be a number the database
            // accepts for int_person. Memo and WaiterOrWorkNo are trimmed and therefore must be
            // non-null.
            var sql = string.Format("update cybr_u_tmp_table set int_person = {0}, vch_memo = '{1}', ch_workno= '{2}' where trim(ch_tableno) = '{3}' and trim(ch_billno) = '{4}'",
                table.PersonCount.ToString(), EscapeSql(table.Memo.Trim()), EscapeSql(table.WaiterOrWorkNo.Trim()), EscapeSql(table.TableNo.Trim()), EscapeSql(masterNo));
            // The string overload returns the affected row count. Zero, for example when the bill
            // changed between the lookup and the update, is reported as failure.
            count = _dbHelper.ExecuteNonQuery(sql);
            if (count <= 0)
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "开台修改失败！"
                };
            }

            return new PRIVATO.Model.SQLResult<bool>
            {
                Data = true,
                ErrMessage = "开台修改成功！"
            };
        }

        /// <summary>
        /// Validates a move of an open bill from OriginalTableNo to NewTableNo and delegates the
        /// move to MobileHelper.ChangeTable. The checks run in order: the delegate exists, the
        /// numbers differ, the operator has purview 0704, the source is open and unlocked, the
        /// target is not in the source bill's cybr_u_table rows, the target is not open, and the
        /// target exists and is unlocked. An empty string back from the delegate means success.
        /// </summary>
        public PRIVATO.Model.SQLResult<bool> ChangeTable(TableManageChangeTable table)
        {
            if (MobileHelper.ChangeTable == null)
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "转台功能没有实现！"
                };
            }
            // The comparison is made after trimming and is case-sensitive, so "A1 " and "A1" count
            // as the same table.
            if (table.OriginalTableNo.Trim().Equals(table.NewTableNo.Trim()))
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "转台失败，新老桌台不可一样！"
                };
            }
            // Counts the operator's purview rows for 0704 that have ch_detailflag 'Y'.
            var checkResult = _dbHelper.ExecuteQueryAsSingle(string.Format("Select coalesce(count(*),0)  from cybr_sys_oper_purview where vch_operID = '{0}' and ch_purviewno = '0704' and ch_detailflag = 'Y'", EscapeSql(table.OperId.Trim())));
            // A null scalar skips the permission check altogether, and the move goes ahead.
            if (checkResult != null)
            {
                var PowerResult = Convert.ToInt32(checkResult);
                // The system operator 0000 has every right and no purview rows.
                if (PowerResult <= 0 && table.OperId.Trim() != "0000")
                {
                    return new PRIVATO.Model.SQLResult<bool>
                    {
                        Data = false,
                        ErrMessage = "转台失败，没有转台权限！"
                    };
                }
            }
            // The source table must have an open (ch_state '1') cybr_u_tmp_table row whose bill
            // matches the bill stored on its cybr_bt_table row.
            var dFromTableInfo = _dbHelper.ExecuteQueryAsDataTable(string.Format(@"Select a.int_id as int_id, trim(b.ch_billno) as ch_billno,  trim(ch_typeno) as ch_typeno ,vch_tablename,
                a.ch_lockflag as ch_lockflag from cybr_bt_table a,cybr_u_tmp_table b where trim(b.ch_tableno) = '{0}' AND coalesce(a.ch_billno,'') = b.ch_billno 
                AND trim(a.ch_tableno) = trim(b.ch_tableno) AND a.ch_temp = 'N' and b.ch_state = '1' --and coalesce( ch_payno,'') = ''", EscapeSql(table.OriginalTableNo.Trim())));
            // An empty bill number is treated the same as a missing row. DBNull.ToString() gives
            // "", so a null bill number also lands here.
            if (dFromTableInfo == null || dFromTableInfo.Rows.Count <= 0 || string.IsNullOrEmpty(dFromTableInfo.Rows[0]["ch_billno"].ToString()))
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "转台失败，转出餐桌不存在或此台未开！"
                };
            }
            if (dFromTableInfo.Rows[0]["ch_lockflag"].TryStr() == "Y")
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "转台失败，转出餐桌已锁！"
                };
            }
            var masterNo = dFromTableInfo.Rows[0]["ch_billno"].ToString().Trim();
            // Rejects a target table that already has a cybr_u_table row under the source bill.
            // The message names the target as a table of the original merged bill.
            checkResult = _dbHelper.ExecuteQueryAsSingle(string.Format("select count(1) from cybr_u_table where trim(ch_billno) = '{0}' and trim(ch_tableno) = '{1}'", EscapeSql(masterNo), EscapeSql(table.NewTableNo.Trim())));
            if ((checkResult == null ? 0 : Convert.ToInt32(checkResult)) > 0)
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = string.Format("转台失败，转入桌台[{0}]是原并单中的餐桌,不能转入！", table.NewTableNo)
                };
            }
            // The target counts as already open when it has an open cybr_u_tmp_table row matching
            // its own current bill. Only the first column of the first row is read, and any
            // non-empty bill number rejects.
            checkResult = _dbHelper.ExecuteQueryAsSingle(string.Format(@"Select trim(b.ch_billno) as ch_billno from cybr_bt_table a,cybr_u_tmp_table b where trim(b.ch_tableno) = '{0}' 
                and trim(a.ch_tableno) = trim(b.ch_tableno) AND coalesce(trim(a.ch_billno),'') = trim(b.ch_billno) and b.ch_state = '1' AND a.ch_temp = 'N' 
                --and coalesce( ch_payno,'') = '' 
                limit 1", EscapeSql(table.NewTableNo.Trim())));
            if (!string.IsNullOrEmpty(checkResult == null ? string.Empty : checkResult.ToString()))
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "转台失败，转入餐桌已开台！"
                };
            }
            // The target must exist with ch_temp 'N'; its lock flag is checked next.
            var dToTableInfo = _dbHelper.ExecuteQueryAsDataTable(string.Format("Select ch_typeno, vch_tablename, ch_lockflag FROM cybr_bt_table where trim(ch_tableno) = '{0}' AND ch_temp = 'N'", EscapeSql(table.NewTableNo.Trim())));
            if (dToTableInfo == null || dToTableInfo.Rows.Count <= 0)
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "转台失败，转入餐桌号不存在或停用！"
                };
            }
            if (dToTableInfo.Rows[0]["ch_lockflag"].TryStr() == "Y")
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "转台失败，转入餐桌已锁！"
                };
            }
            // One query loads the full display row of both tables, including area, type, the open
            // row's cost and flow number. The cybr_u_tmp_table join only takes rows with an empty
            // ch_wayno, and the table name gets a marker in parentheses when that row has a
            // ch_payno.
            var QTables = _dbHelper.ExecuteQueryAsDataTable(string.Format(@"SELECT  a.ch_tableno AS Tableno ,
                    coalesce(e.int_print,0) as Int_print,
                    a.ch_temp AS Temp ,
                    a.int_id AS Id ,
                    case when coalesce(e.ch_payno,'') != '' then a.vch_tablename || '(' || '反' || ')'
                    else a.vch_tablename end as Tablename,
                    --a.vch_tablename AS Tablename ,
                    a.ch_typeno AS Typeno ,
                    a.ch_areano AS Areano ,
                    a.int_person AS Person ,
                    a.ch_billno AS Billno ,
                    a.ch_lockflag AS Lockflag ,
                    a.ch_state AS State ,
                    a.dt_opertime as OperTime,
                    ch_kind AS Kind ,
                    coalesce(e.ch_wayno,'') AS WayNo ,
                    '' as WayName,
                    ch_lockman AS Lockman ,
                    b.vch_areaname AS AreaName ,
                    c.vch_typename AS TypeName ,
                    c.vch_picname AS Picname,
		            coalesce(e.int_person,a.int_person) AS CurrentPerson,
		            coalesce(e.num_cost,0) * 1.00 AS Cost,
                    coalesce(d.int_flowNo,0) as  FlowNo 
            FROM    cybr_bt_table AS a
                    LEFT JOIN cybr_bt_table_area b ON a.ch_areano = b.ch_areano
                    LEFT JOIN cybr_bt_table_type c ON a.ch_typeno = c.ch_typeno
		            LEFT JOIN cybr_u_tmp_master d ON  a.ch_billno = d.ch_billno 
		            LEFT JOIN cybr_u_tmp_table e ON e.ch_billno = a.ch_billno  AND a.ch_tableno = e.ch_tableno AND  coalesce(e.ch_wayno ,'') = '' 
            WHERE trim(a.ch_tableno) IN( '{0}', '{1}')", EscapeSql(table.OriginalTableNo.Trim()), EscapeSql(table.NewTableNo.Trim())));

            // The filter compares the Tableno column exactly, with quotes doubled by EscapeSql as
            // DataTable expressions expect. CopyToDataTable throws InvalidOperationException if no
            // row matches.
            var from = QTables.Select(string.Format("Tableno='{0}'", EscapeSql(table.OriginalTableNo.Trim()))).CopyToDataTable();
            var to = QTables.Select(string.Format("Tableno='{0}'", EscapeSql(table.NewTableNo.Trim()))).CopyToDataTable();

            // Json.NET writes each DataTable as an array of row objects under the keys From and
            // To, which MobileHelper.ChangeTable reads.
            JObject jo = new JObject();
            jo.Add("From", JToken.FromObject(from));
            jo.Add("To", JToken.FromObject(to));

            // The operator id is passed alongside the payload. Any non-empty return is treated as
            // error text and appended to the failure message.
            var result = MobileHelper.ChangeTable(jo, table.OperId.Trim());
            if (!string.IsNullOrEmpty(result))
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "转台失败！" + result
                };
            }
            return new PRIVATO.Model.SQLResult<bool>
            {
                Data = true,
                ErrMessage = "转台成功！"
            };
        }

        /// <summary>
        /// Merges SubTableNo into MainTableNo through MobileHelper.MergeTable. Both tables' display
        /// rows come from one query. Each table must have a bill and be unlocked, with the main
        /// table checked first, so its errors are reported before the sub table's.
        /// </summary>
        public PRIVATO.Model.SQLResult<bool> MergeTable(TableManageMergeTable table)
        {
            if (MobileHelper.MergeTable == null)
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "并台功能没有实现！"
                };
            }
            // The comparison is made on trimmed numbers and is case-sensitive, as in ChangeTable.
            if (table.MainTableNo.Trim().Equals(table.SubTableNo.Trim()))
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "并台失败，桌号不能相同！"
                };
            }
            var dTableInfoList = _dbHelper.ExecuteQueryAsDataTable(string.Format(@"SELECT  a.ch_tableno AS Tableno ,
                    coalesce(e.int_print,0) as Int_print,
                    a.ch_temp AS Temp ,
                    a.int_id AS Id ,
                    case when coalesce(e.ch_payno,'') != '' then a.vch_tablename || '(' || '反' || ')'
                    else a.vch_tablename end as Tablename,
                    --a.vch_tablename AS Tablename ,
                    a.ch_typeno AS Typeno ,
                    a.ch_areano AS Areano ,
                    a.int_person AS Person ,
                    a.ch_billno AS Billno ,
                    a.ch_lockflag AS Lockflag ,
                    a.ch_state AS State ,
                    a.dt_opertime as OperTime,
                    ch_kind AS Kind ,
                    coalesce(e.ch_wayno,'') AS WayNo ,
                    '' as WayName,
                    ch_lockman AS Lockman ,
                    b.vch_areaname AS AreaName ,
                    c.vch_typename AS TypeName ,
                    c.vch_picname AS Picname,
		            coalesce(e.int_person,a.int_person) AS CurrentPerson,
		            coalesce(e.num_cost,0) * 1.00 AS Cost,
                    coalesce(d.int_flowNo,0) as  FlowNo 
            FROM    cybr_bt_table AS a
                    LEFT JOIN cybr_bt_table_area b ON a.ch_areano = b.ch_areano
                    LEFT JOIN cybr_bt_table_type c ON a.ch_typeno = c.ch_typeno
		            LEFT JOIN cybr_u_tmp_master d ON  a.ch_billno = d.ch_billno 
		            LEFT JOIN cybr_u_tmp_table e ON e.ch_billno = a.ch_billno  AND a.ch_tableno = e.ch_tableno AND  coalesce(e.ch_wayno ,'') = '' 
            WHERE trim(a.ch_tableno) IN( '{0}', '{1}')", EscapeSql(table.MainTableNo.Trim()), EscapeSql(table.SubTableNo.Trim())));

            // DataTable.Select returns an empty array rather than null when nothing matches, so
            // the Count check is what catches a missing table. An empty or DBNull Billno means the
            // table is not open.
            var main = dTableInfoList.Select(string.Format("Tableno='{0}'", EscapeSql(table.MainTableNo.Trim())));
            if (main == null || main.Count() <= 0 || string.IsNullOrEmpty(main[0]["Billno"].ToString()))
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "并台失败，主餐桌不存在或此台未开！"
                };
            }
            if (main[0]["Lockflag"].TryStr() == "Y")
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "并台失败，主餐桌已锁！"
                };
            }

            // The sub table must meet the same rules as the main table.
            var sub = dTableInfoList.Select(string.Format("Tableno='{0}'", EscapeSql(table.SubTableNo.Trim())));
            if (sub == null || sub.Count() <= 0 || string.IsNullOrEmpty(sub[0]["Billno"].ToString()))
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "并台失败，并入餐桌不存在或此台未开！"
                };
            }
            if (sub[0]["Lockflag"].TryStr() == "Y")
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "并台失败，并入餐桌已锁！"
                };
            }

            // CopyToDataTable cannot throw here, because both arrays were shown to be non-empty
            // above.
            JObject jo = new JObject();
            jo.Add("MainTable", JToken.FromObject(main.CopyToDataTable()));
            jo.Add("SubTable", JToken.FromObject(sub.CopyToDataTable()));

            // Unlike ChangeTable, no operator id is passed. A non-empty return is used as the
            // whole error message.
            var result = MobileHelper.MergeTable(jo);

            if (!string.IsNullOrEmpty(result))
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = result
                };
            }
            // This success message, unlike the others, has no trailing exclamation mark.
            return new PRIVATO.Model.SQLResult<bool>
            {
                Data = true,
                ErrMessage = "并台成功"
            };
        }

        /// <summary>
        /// Cancels the opening of a table that has nothing ordered. The checks run in order: the
        /// operator has purview 0707, the table is open, it has no cybr_u_tmp_orderdish rows, and
        /// it holds no deposit. The updates are then sent to the helper as one batch.
        /// </summary>
        public PRIVATO.Model.SQLResult<bool> CancelOpenedTable(TableManageTable table)
        {
            // A null scalar skips this check, as in ChangeTable.
            var checkResult = _dbHelper.ExecuteQueryAsSingle(string.Format("Select coalesce(count(*),0)  from cybr_sys_oper_purview where vch_operID = '{0}' and ch_purviewno = '0707' and ch_detailflag = 'Y'", EscapeSql(table.OperId.Trim())));
            if (checkResult != null)
            {
                var PowerResult = Convert.ToInt32(checkResult);
                // The system operator 0000 has every right and no purview rows.
                if (PowerResult <= 0 && table.OperId.Trim() != "0000")
                {
                    return new PRIVATO.Model.SQLResult<bool>
                    {
                        Data = false,
                        ErrMessage = "撤台失败，没有撤台权限！"
                    };
                }
            }
            // Unlike ModifyOpenedTable, the lock flag is not checked here; only an open row is
            // required.
            var dTableInfo = _dbHelper.ExecuteQueryAsDataTable(string.Format(@"Select trim(a.ch_billno) as ch_billno, b.ch_lockflag as ch_lockflag from cybr_u_tmp_table a, cybr_bt_table b 
                where trim(a.ch_billno) = trim(b.ch_billno) AND trim(a.ch_tableno) = trim(b.ch_tableno) AND trim(a.ch_tableno) = '{0}' AND b.ch_temp = 'N' AND a.ch_state = '1'  --and  coalesce( ch_payno,'') = '' ", EscapeSql(table.TableNo.Trim())));
            if (dTableInfo == null || dTableInfo.Rows.Count <= 0)
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "撤台失败，此台不存在或此台未开！"
                };
            }
            // Every later query and update is limited to this bill number together with this table
            // number.
            var masterNo = dTableInfo.Rows[0]["ch_billno"].ToString().Trim();
            // A single ordered dish row for this bill and table blocks the cancel.
            checkResult = _dbHelper.ExecuteQueryAsSingle(string.Format("Select coalesce(count(1),0) from cybr_u_tmp_orderdish where trim(ch_billno) = '{0}' and trim(ch_tableno) = '{1}'", EscapeSql(masterNo), EscapeSql(table.TableNo.Trim())));
            if ((checkResult == null ? 0 : Convert.ToInt32(checkResult)) > 0)
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "撤台失败，指定桌位存在菜品消费，不能取消开台！"
                };
            }
            // Only the first row's num_deposit is read. No row counts as zero, while any non-zero
            // amount, e.g. 50, blocks the cancel.
            checkResult = _dbHelper.ExecuteQueryAsSingle(string.Format("Select num_deposit from cybr_u_tmp_table where trim(ch_billno) = '{0}' and trim(ch_tableno) = '{1}'", EscapeSql(masterNo), EscapeSql(table.TableNo.Trim())));
            if ((checkResult == null ? 0M : Convert.ToDecimal(checkResult)) != 0M)
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "撤台失败，存在押金，不能撤台！"
                };
            }
            // Counts the open rows of the whole bill across all its tables. A merged bill has more
            // than one.
            checkResult = _dbHelper.ExecuteQueryAsSingle(string.Format("Select count(1) from cybr_u_tmp_table WHERE trim(ch_billno) = '{0}' and ch_state = '1'", EscapeSql(masterNo)));
            var tableCount = checkResult == null ? 0 : Convert.ToInt32(checkResult);
            // Each key is a complete SQL statement and its value a null parameter array. Because
            // the statements are the keys, two identical statements could not both be added.
            Dictionary<string, DbParameter[]> sqlText = new Dictionary<string, DbParameter[]>();
            // The bill's master row is cancelled only when this table is its last open one. For a
            // bill spread over two open tables, the count is 2, and only this table's rows are
            // reset.
            if (tableCount == 1)
            {

                sqlText.Add(string.Format("Update cybr_u_master set ch_state = '0',vch_cancel = '{0}',dt_cancel = date_trunc('second', now()) where trim(ch_billno) = '{1}'", EscapeSql(table.OperId.Trim()), EscapeSql(masterNo)), null);
            }
            // The cancel time is truncated to whole seconds by date_trunc.
            sqlText.Add(string.Format("update cybr_u_tmp_table SET ch_state = '0',vch_cancel = '{0}',dt_cancel = date_trunc('second', now()) where trim(ch_billno) = '{1}' and trim(ch_tableno) = '{2}'", EscapeSql(table.OperId.Trim()), EscapeSql(masterNo), EscapeSql(table.TableNo.Trim())), null);
            // Frees the table: the bill number is cleared and ch_state set to 'N', so OpenTable
            // will accept the table again.
            sqlText.Add(string.Format("Update cybr_bt_table set ch_billno = null,ch_kind = '9',dt_opertime = date_trunc('second', now()),vch_BanquetTypeNo = '',ch_state = 'N' where trim(ch_tableno) = '{0}' AND ch_temp = 'N'", EscapeSql(table.TableNo.Trim())), null);
            // This overload reports success of the whole batch as a single bool.
            bool result = _dbHelper.ExecuteNonQuery(sqlText);
            if (!result)
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "撤台失败！"
                };
            }
            return new PRIVATO.Model.SQLResult<bool>
            {
                Data = true,
                ErrMessage = "撤台成功！"
            };
        }

        /// <summary>
        /// Reports a table's status only through ErrMessage (unknown, locked, free or ordered).
        /// Data is false on every path. It does not filter on ch_temp, and any exception becomes a
        /// generic query-failed message.
        /// </summary>
        public PRIVATO.Model.SQLResult<bool> SearchFreeTableByTable(TableManageTable table)
        {
            try
            {

                var info = _dbHelper.ExecuteQueryAsDataTable(string.Format("select ch_billno,ch_lockflag from cybr_bt_table  WHERE trim(ch_tableno)  = '{0}'", EscapeSql(table.TableNo.Trim())));

                // A null result would throw on .Rows, and the catch below would turn that into the
                // query-failed message.
                if (info.Rows.Count == 0)
                {
                    return new PRIVATO.Model.SQLResult<bool>
                    {
                        Data = false,
                        ErrMessage = "餐桌不存在！"
                    };
                }
                // The lock is tested before the bill, so a locked table that also has a bill is
                // reported as locked.
                var islock = info.Rows[0]["ch_lockflag"].TryStr().ToString() == "Y";
                var ch_billno = info.Rows[0]["ch_billno"].ToString();

                if (islock)
                {
                    return new PRIVATO.Model.SQLResult<bool>
                    {
                        Data = false,
                        ErrMessage = "餐桌已锁定！"
                    };
                }
                else
                {
                    // A DBNull bill gives "" and counts as free. The bill number is not trimmed
                    // here, so a whitespace-only value counts as ordered.
                    if (string.IsNullOrEmpty(ch_billno))
                    {
                        return new PRIVATO.Model.SQLResult<bool>
                        {
                            Data = false,
                            ErrMessage = "餐桌空闲！"
                        };
                    }
                    else
                    {
                        return new PRIVATO.Model.SQLResult<bool>
                        {
                            Data = false,
                            ErrMessage = "餐桌已下单！"
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "查询失败！"
                };
            }
        }

        /// <summary>
        /// Always returns Data false with a not-supported message; the argument is not read.
        /// </summary>
        public PRIVATO.Model.SQLResult<bool> SearchBookingByTable(TableManageTable table)
        {
            return new PRIVATO.Model.SQLResult<bool>
            {
                Data = false,
                ErrMessage = "此功能暂不支持！"
            };
        }

        /// <summary>
        /// Always returns Data false with a not-supported message; operId is not read.
        /// </summary>
        public PRIVATO.Model.SQLResult<bool> SearchBookingTables(string operId)
        {
            return new PRIVATO.Model.SQLResult<bool>
            {
                Data = false,
                ErrMessage = "此功能暂不支持！"
            };
        }

        /// <summary>
        /// Finds unlocked tables without a bill. Success is signalled only by an empty ErrMessage,
        /// because Data is false on every path. The names collected into Tables do not go into the
        /// result, and operId is not read.
        /// </summary>
        public PRIVATO.Model.SQLResult<bool> SearchFreeTables(string operId)
        {
            try
            {

                // trim(ch_lockflag) = 'N' excludes rows whose lock flag is null, and a bill of
                // spaces counts as empty.
                var info = _dbHelper.ExecuteQueryAsDataTable(string.Format("select ch_tableno from cybr_bt_table  WHERE (trim(ch_billno)  = '' or trim(ch_billno) is null) and trim(ch_lockflag) = 'N'"));
                if (info.Rows.Count == 0)
                {
                    return new PRIVATO.Model.SQLResult<bool>
                    {
                        Data = false,
                        ErrMessage = "没有空闲的餐桌！"
                    };
                }
                var Tables = new List<string>();
                foreach (DataRow dr in info.Rows)
                {
                    Tables.Add(dr["ch_tableno"].ToString());
                }

                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = ""
                };
            }
            catch (Exception ex)
            {
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "查询失败！"
                };
            }
        }

        /// <summary>
        /// Resolves the type's name and writes it back into the caller's type object. It then lists
        /// the unlocked, bill-free tables of that type. This is the only lookup here that returns
        /// data: Data true, the count as text in ErrMessage, and the numbers in Data2.
        /// </summary>
        public PRIVATO.Model.SQLResult<bool> SearchFreeTablesByType(TableManageType type)
        {
            try
            {

                // The column is trimmed but TableTypeNo is not, so the argument must carry no
                // padding to match.
                var T = _dbHelper.ExecuteQueryAsSingle(string.Format("select vch_typename from  cybr_bt_table_type where trim(ch_typeno) = '{0}'", EscapeSql(type.TableTypeNo)));
                // A missing row and an empty type name are both reported as an unknown type
                // number.
                if (T.TryStr() == "")
                {
                    return new PRIVATO.Model.SQLResult<bool>
                    {
                        Data = false,
                        ErrMessage = "指定类型的编号不存在！"
                    };
                }
                type.TableTypeName = T.TryStr();
                var info = _dbHelper.ExecuteQueryAsDataTable(string.Format("select ch_tableno from cybr_bt_table  WHERE (trim(ch_billno)  = '' or trim(ch_billno) is null)  and trim(ch_typeno) = '{0}' and trim(ch_lockflag) = 'N'", EscapeSql(type.TableTypeNo)));
                if (info.Rows.Count == 0)
                {
                    return new PRIVATO.Model.SQLResult<bool>
                    {
                        Data = false,
                        ErrMessage = "没有空闲的餐桌！"
                    };
                }
                var Tables = new List<string>();
                foreach (DataRow dr in info.Rows)
                {
                    Tables.Add(dr["ch_tableno"].ToString());
                }

                // For example, three free tables give Data true, ErrMessage "3" and Data2 holding
                // the three table numbers.
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = true,
                    ErrMessage = Tables.Count.ToString(),
                    Data2 = Tables,
                };
            }
            catch (Exception ex)
            {
                // The exception text is appended, so the caller sees the cause.
                return new PRIVATO.Model.SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "查询失败！" + ex.Message
                };
            }
        }


        /// <summary>
        /// Returns every column of cybr_bt_table, optionally narrowed to one exact, untrimmed
        /// ch_tableno. On error it logs the exception together with the SQL and returns an empty
        /// DataTable, so callers cannot tell an error from no rows.
        /// </summary>
        public DataTable GetTableInfos(string tableno = "")
        {
            // The always-true 1=1 lets the optional condition be appended starting with "and".
            var sql = "SELECT *  FROM cybr_bt_table where 1=1 ";
            try
            {
                if (!string.IsNullOrEmpty(tableno))
                {
                    sql +=  string.Format(" and ch_tableno = '{0}'", EscapeSql(tableno));
                }
                return _dbHelper.ExecuteQueryAsDataTable(sql);
            }
            catch (Exception ex)
            {
                Logger.LogPRIVATO(string.Format("查询餐桌数据出错:{0} \r\nsql:{1}", ex.ToString(), sql));
                return new DataTable();
            }
        }

        /// <summary>
        /// Always returns Data false with a not-supported message; the argument is not read.
        /// </summary>
        public PRIVATO.Model.SQLResult<bool> TableCheckOut(TableManageTable table)
        {
            return new PRIVATO.Model.SQLResult<bool>
            {
                Data = false,
                ErrMessage = "此功能暂不支持！"
            };
        }

        /// <summary>
        /// 获取所有空置的餐桌（桌位）
        /// </summary>
        public DataTable GetAllEmptyTable(string clsno = "")
        {
            // Groups bill-free tables by area name and seat count, with cc as the number of
            // tables. For example, three free 4-seat tables in one area give one row with
            // int_person 4 and cc 3. Tables without an area name are left out. A non-empty clsno
            // filters on ch_typeno; a null clsno is not equal to "" and so adds a filter on an
            // empty type number.
            var sql = string.Format(@"SELECT b.vch_areaname,
                               a.int_person,
                               COUNT(1) AS cc
                        FROM cybr_bt_table a
                            LEFT JOIN cybr_bt_table_area b
                                ON a.ch_areano = b.ch_areano
                        WHERE coalesce(a.ch_billno, '') = '' and coalesce(b.vch_areaname,'') != '' {0}
                        GROUP BY b.vch_areaname,
                                 a.int_person", clsno == "" ? "" : string.Format(" AND a.ch_typeno = '{0}'", EscapeSql(clsno)));
            try
            {
                return _dbHelper.ExecuteQueryAsDataTable(sql);
            }
            catch (Exception ex)
            {
                // Errors are logged with the SQL and yield an empty table, the same pattern as
                // GetTableInfos.
                Logger.LogPRIVATO(string.Format("查询空闲餐桌数据出错:{0} \r\nsql:{1}", ex.ToString(), sql));
                return new DataTable();
            }
        }

        /// <summary>
        /// 获取所有空置的餐桌明细（桌位）
        /// </summary>
        public DataTable GetAllEmptyTableDetail(string clsno = "")
        {
            // Returns one row per bill-free table. Tables without an area are kept, with a null
            // area name. Here clsno filters on ch_areano, whereas GetAllEmptyTable applies it to
            // ch_typeno.
            var sql = string.Format(@"SELECT b.vch_areaname,a.ch_tableno,a.int_person
                        FROM cybr_bt_table a
                            LEFT JOIN cybr_bt_table_area b
                                ON a.ch_areano = b.ch_areano
                        WHERE coalesce(a.ch_billno, '') = '' {0}
                        ", clsno == "" ? "" : string.Format(" AND a.ch_areano = '{0}'", EscapeSql(clsno)));
            try
            {
                return _dbHelper.ExecuteQueryAsDataTable(sql);
            }
            catch (Exception ex)
            {
                // Errors are logged with the SQL and yield an empty table, as in GetAllEmptyTable.
                Logger.LogPRIVATO(string.Format("查询空闲餐桌数据出错:{0} \r\nsql:{1}", ex.ToString(), sql));
                return new DataTable();
            }
        }
    }
}
