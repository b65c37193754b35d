/*
 * Answers table-level bill requests against a PostgreSQL database. BillQuery and BillAdvancePrint
 * first turn a table number into its current bill number through the cybr_bt_table row with
 * ch_temp='N', and return a false result when none is found. BillQuery then confirms an active
 * cybr_u_tmp_table row, packs a dish count and cost into the message, and attaches the dish lines
 * only when the bill_query_mode parameter is 0. BillAdvancePrint passes the bill to
 * MobileHelper.ReservePrintBill and, on success, marks the bill printed and updates the table
 * state. All SQL goes through one helper built in the constructor.
 */
using PRIVATO.Model;
using PRIVATO.ServiceModel;
using Newtonsoft.Json.Linq;
using EVMETOR.Core;
using EVMETOR.Core.Data;
using EVMETOR.Core.Utils;
using EVMETOR.Middleware;
using EVMETOR.Middleware.Data;
using EVMETOR.Mobile.Common.Business;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace PRIVATO.Business
{
    public class BillService
    {
        private IDatabaseHelper _dbHelper;
        public BillService()
        {
            // The helper is built from the configured PGSQLConnectionStrings, so every instance
            // targets the same configured database.
            _dbHelper = new PGSqlHelper(GlobalConfig.Current.PGSQLConnectionStrings);
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. A'1
        /// becomes A''1; null is returned unchanged.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public SQLResult<bool> BillQuery(TableManageTable table)
        {
            // An empty result means the table has no open bill, and the method stops before any
            // bill lookup.
            string tempBillNo = _dbHelper.ExecuteQueryAsSingle(string.Format("select ch_billno from cybr_bt_table where ch_tableno ='{0}' and ch_temp='N'", EscapeSqlLiteral(table.TableNo)), CommandType.Text).TryStr();
            //判断是否开台，则没有账单
            if (string.IsNullOrEmpty(tempBillNo))
            {
                return new SQLResult<bool>()
                {
                    Data = false,
                    ErrMessage = "没有开台或桌台不存在，账单查询不成功！"
                };
            }

            // Only whether a num_cost value exists matters here: it requires a row in state '1'
            // for this bill, and the cost itself is read again below without the state filter.
            object result = _dbHelper.ExecuteQueryAsSingle(string.Format(
                "select num_cost from cybr_u_tmp_table where ch_tableno = '{0}' and ch_state = '1' and ch_billno='{1}'--and coalesce( ch_payno,'') = ''", EscapeSqlLiteral(table.TableNo), tempBillNo), CommandType.Text); //结算后进入假退房，还可以查询账单

            if (result == null)
            {
                return new SQLResult<bool>()
                {
                    Data = false,
                    ErrMessage = "没有开台或桌台不存在，账单查询不成功！"
                };
            }
            //查询账单的菜品，查询结果按正常点菜插入的位置顺序返回(int_flowid)

            string sql = string.Format(@"select count(1)
                            from cybr_u_tmp_orderdish a
                            where a.ch_billno = '{0}' and a.ch_tableno = '{1}'", tempBillNo, EscapeSqlLiteral(table.TableNo));
            // Counts the bill's dish rows for this table; the count is reported through
            // ErrMessage, not Data.
            object result2 = _dbHelper.ExecuteQueryAsSingle(sql, CommandType.Text);

            sql = string.Format("select num_cost from  cybr_u_tmp_table WHERE  ch_billno = '{0}' AND ch_tableno = '{1}'", tempBillNo, EscapeSqlLiteral(table.TableNo));
            object result3 = _dbHelper.ExecuteQueryAsSingle(sql, CommandType.Text);

            // On success ErrMessage carries count and cost joined by a bar, e.g. a count of 5 and
            // a cost of 128 give "5|128", so callers split it rather than show it.
            SQLResult<bool> sqlResult = new SQLResult<bool>()
            {
                Data = true,
                ErrMessage = result2.TryStr() + "|" + result3.TryStr()
            };
            sql = @"select vch_value from cybr_sys_parameter where vch_parameter = 'bill_query_mode'";
            // With 1 passed as the fallback to TryInt, dish lines are returned only when
            // bill_query_mode reads as 0.
            int queryMode = _dbHelper.ExecuteQueryAsSingle(sql, CommandType.Text, null).TryInt(1);
            if (queryMode == 0)
            {
                // The aliases mirror the DCBDish property names for list mapping. Ordering by
                // int_flowID returns dishes in entry order, and the left join on trimmed dish
                // numbers keeps lines whose dish is missing from cybr_bt_dish, leaving name and
                // unit empty.
                sql = string.Format(
                    @"select a.int_flowID as IntFlowID,a.ch_billno as ChBillno, a.ch_tableno as ChTableno, a.int_id as IntId, a.ch_dishno as ChDishno, 
                            a.vch_spec as VchSpec, a.num_num as NumNum, a.num_back as NumBack, a.num_price as NumPrice,a.num_price_org as NumPriceOrg, a.num_price_add as NumPriceAdd, 
                            a.int_discount as IntDiscount, a.vch_memberno as VchMemberno, a.ch_consult as ChConsult, a.ch_suitflag as ChSuitflag, a.ch_suitno as ChSuitno, 
                            a.ch_specialflag as ChSpecialflag, a.ch_faviurable as ChFaviurable, a.ch_presentflag as ChPresentflag, a.ch_hungflag as ChHungflag, 
                            a.vch_operID as VchOperID, a.dt_operdate as DtOperdate, a.vch_computer as VchComputer, a.ch_payno as ChPayno, a.wirless_no as WirlessNo, 
                            a.vch_orspe as VchOrspe,a.ch_ordishno as ChOrdishno, a.ch_saveflag as ChSaveflag, a.ch_alreadypay as ChAlreadypay, a.parent_flowid as ParentFlowid, 
                            a.ch_upflag as ChUpflag, a.int_suititem as IntSuititem, a.num_price_add_suit as NumPriceAddSuit, a.ch_dishflag as ChDishflag, 
                            a.vch_table_print as VchTablePrint, a.ch_hand as ChHand, a.ch_orderstate as ChOrderstate, a.dt_orderdate as DtOrderdate, a.vch_chktext as VchChktext, 
                            a.num_amount as NumAmount, a.ch_specialflag_m as ChSpecialflagM, a.ch_mcountflag as ChMcountflag, a.num_mcount as NumMcount, 
                            a.ch_allowanceflag as ChAllowanceflag, a.ch_allowanceno as ChAllowanceno, a.num_allowance as NumAllowance, a.int_oldid as IntOldid, 
                            a.num_changamt as NumChangamt, a.num_price_org1 as NumPriceOrg1, a.ch_pageflag as ChPageflag, a.vch_reason as vch_reason, 
                            a.ch_kitchenPrintFlag as ChKitchenPrintFlag,b.vch_dishname as VchDishName,b.ch_unitno as ChUnitno
                            from cybr_u_tmp_orderdish a left join cybr_bt_dish b on trim(a.ch_dishno) = trim(b.ch_dishno)
                            where a.ch_billno = '{0}' and a.ch_tableno = '{1}' order by a.int_flowID", tempBillNo, EscapeSqlLiteral(table.TableNo));
                List<DCBDish> dbDishes = _dbHelper.ExecuteQueryAsList<DCBDish>(sql, CommandType.Text).ToList();

                // Data2 is filled only in mode 0; other modes return just the count and cost.
                sqlResult.Data2 = dbDishes;
            }
            return sqlResult;
        }

        private byte GetDishType(string type)
        {
            switch (type)
            {
                case "N":
                    return 0;
                case "P":
                    return 1;
                case "Y":
                    return 2;
                default:
                    return 0;
            }
        }

        public SQLResult<bool> BillAdvancePrint(TableManageTable table)
        {
            bool result = false;
            try
            {
                // Same open-bill lookup as BillQuery; with no bill nothing is sent to print.
                string tempBillNo = _dbHelper.ExecuteQueryAsSingle(string.Format("select ch_billno from cybr_bt_table where ch_tableno ='{0}' and ch_temp='N'", EscapeSqlLiteral(table.TableNo)), CommandType.Text).TryStr();
                if (string.IsNullOrEmpty(tempBillNo))
                {
                    return new SQLResult<bool>()
                    {
                        Data = false,
                        ErrMessage = "没有开台或桌台不存在，账单查询不成功！"
                    };
                }
                // The print request is one comma-joined string of bill number, table number and a
                // fixed third field, e.g. bill B001 on table T05 gives "B001,T05,2".
                string paramsStr = tempBillNo + "," + table.TableNo + ",2";
                JObject param = new JObject();
                param.Add("paramsStr", JToken.FromObject(paramsStr));
                // This outcome decides both whether the follow-up updates run and the returned
                // Data; false is reported with the not-supported message.
                result = MobileHelper.ReservePrintBill.Invoke(param);

                if (result)//打印成功
                {
                    // Bill and table numbers are compared trimmed, so padded character values in
                    // the table still match.
                    DataTable dt = _dbHelper.ExecuteQueryAsDataTable(string.Format("select * from cybr_u_tmp_table where trim(ch_billno)='{0}' and trim(ch_tableno)='{1}'", tempBillNo, EscapeSqlLiteral(table.TableNo)), CommandType.Text, null);
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Each matching row sets int_print=1 for its bill, keyed again on trimmed
                        // values read from the row itself.
                        _dbHelper.ExecuteNonQuery(string.Format("update cybr_u_tmp_table set int_print=1 where trim(ch_billno)='{0}' and trim(ch_tableno)='{1}'", dr["ch_billno"].ToString(), dr["ch_tableno"].ToString()), CommandType.Text, null);
                        if (dr["ch_wayno"] == null) //先付现改为下单打印状态
                        {
                            _dbHelper.ExecuteNonQuery(string.Format("update cybr_bt_table set ch_state='P' where ch_tableno='{0}'", dr["ch_tableno"].ToString()), CommandType.Text, null);
                        }
                        if (dr["ch_wayno"] != null && string.IsNullOrEmpty(dr["ch_wayno"].ToString())) //先付款改变状态
                        {
                            _dbHelper.ExecuteNonQuery(string.Format("update cybr_bt_table set ch_state='P' where ch_tableno='{0}'", dr["ch_tableno"].ToString()), CommandType.Text, null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the lookup, the print call or the updates is logged in full
                // and turned into a false result with the exception message, so callers never see
                // it thrown.
                Logger.LogPRIVATO("发送预打账单打印失败：" + ex.ToString());
                return new SQLResult<bool>
                {
                    Data = false,
                    ErrMessage = "打印失败：" + ex.Message
                };
            }
            return new SQLResult<bool>
            {
                Data = result,
                ErrMessage = result ? "发送打印成功！" : "此功能暂不支持"
            };
        }

        public SQLResult<bool> TableBillCopy(TableManageChangeTable table)
        {
            return new SQLResult<bool>
            {
                Data = false,
                ErrMessage = "此功能暂不支持"
            };
        }
    }
}
