/*
 * Reads lookup lists and system parameters from PostgreSQL, writes parameters back and checks
 * operator logins. The list methods run fixed selects whose column aliases name the properties of
 * their result types. SaveParameter and ValidOperatorLogin share one rule: the bl_system_password
 * value is stored after SIEncrypt.IsscyEncrypt, and a login as operator 0000 is checked against
 * IsscyDecrypt of that stored value. All queries go through one helper built in the constructor.
 */
using PRIVATO.ServiceModel;
using EVMETOR.Core;
using EVMETOR.Core.Data;
using EVMETOR.Core.Utils;
using EVMETOR.Middleware;
using EVMETOR.Middleware.Data;
using EVMETOR.Middleware.Entities.Sys;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace PRIVATO.Business
{
    public class DCBParameterService
    {
        private IDatabaseHelper _dbHelper;

        public DCBParameterService()
        {
            _dbHelper = new PGSqlHelper(GlobalConfig.Current.PGSQLConnectionStrings);
        }

        /// <summary>
        /// Doubles single quotes for use inside SQL literals; null stays null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public IList<DCBDishSeries> GetDishSeries()
        {
            string sql = @"select ch_seriesno as SeriesNo,vch_seriesname as SeriesName from  cybr_bt_dish_series;";
            return _dbHelper.ExecuteQueryAsList<DCBDishSeries>(sql, CommandType.Text);
        }

        public IList<DCBDishType> GetDishTypes()
        {
            string sql = @"select ch_typeno as TypeNo,vch_typename as TypeName,ch_seriesno as SeriesNo from cybr_bt_dish_type;";
            return _dbHelper.ExecuteQueryAsList<DCBDishType>(sql, CommandType.Text);
        }

        public IList<DCBDishUnit> GetDishUnits()
        {
            string sql = @"select ch_unitno as UnitNo,vch_unitname as UnitName from cybr_bt_dish_unit;";
            return _dbHelper.ExecuteQueryAsList<DCBDishUnit>(sql, CommandType.Text);
        }

        public IList<DCBCPProject> GetProjects()
        {
            string sql = @"select int_id as ProjectId,vch_name as ProjectName from  cybr_cp_project;";
            return _dbHelper.ExecuteQueryAsList<DCBCPProject>(sql, CommandType.Text);
        }

        public IList<DCBParameter> GetAllDCBParameters()
        {
            // Only parameters of one fixed vch_type come back, so rows saved by SaveParameter
            // under another VchType are not listed here.
            string sql = @"select vch_parameter as VchParameter,vch_value as VchValue,vch_explain as VchExplain from  cybr_sys_parameter where vch_type = 'PRIVATO';";
            return _dbHelper.ExecuteQueryAsList<DCBParameter>(sql, CommandType.Text);
        }

        public bool SaveParameter(IList<DCBParameter> parameters)
        {
            // Statements are gathered first and run by a single ExecuteNonQuery over the map. The
            // SQL text itself is the key, with no bound parameters, so two identical statements
            // make Dictionary.Add throw.
            Dictionary<string, DbParameter[]> queryMap = new Dictionary<string, DbParameter[]>();
            foreach (var item in parameters)
            {
                // The value is replaced on the caller's object, so the passed list holds the
                // encrypted password afterwards.
                if (item.VchParameter.Equals("bl_system_password"))
                {
                    item.VchValue = SIEncrypt.IsscyEncrypt(item.VchValue);
                }

                // PostgreSQL upsert: a new name is inserted, and an existing vch_parameter gets
                // its value, explanation and type overwritten; ON CONFLICT needs a unique
                // constraint on vch_parameter.
                queryMap.Add(string.Format(@"INSERT INTO cybr_sys_parameter(vch_parameter,vch_value,vch_explain,vch_type) VALUES('{0}','{1}','{2}','{3}')
                            ON conflict(vch_parameter)  DO UPDATE SET vch_value = '{1}', vch_explain ='{2}',vch_type='{3}'", 
                            EscapeSqlLiteral(item.VchParameter), EscapeSqlLiteral(item.VchValue), EscapeSqlLiteral(item.VchExplain), EscapeSqlLiteral(item.VchType)), null);
            }

            return _dbHelper.ExecuteNonQuery(queryMap);
        }

        public SysOperator ValidOperatorLogin(string operId, string operPwd, ref string errMsg)
        {
            try 
            {
                // Cleared first so a successful login returns an empty message.
                errMsg = "";
                SysOperator oper = new SysOperator();
                // Id 0000 has no operator row; it is checked against the bl_system_password
                // parameter and gets a built operator with each of the five price flags set to Y.
                if (operId.Equals("0000"))
                {
                    string sql = "SELECT vch_value FROM cybr_sys_parameter WHERE vch_parameter = 'bl_system_password'";
                    object vch_value = _dbHelper.ExecuteQueryAsSingle(sql, CommandType.Text);
                    if (vch_value == null)
                    {
                        errMsg = "管理员账号异常！";
                        return null;
                    }
                    // The decrypted stored value is trimmed before an exact, case-sensitive
                    // comparison; the supplied password is not trimmed.
                    if (!SIEncrypt.IsscyDecrypt(vch_value.ToString()).Trim().Equals(operPwd))
                    {
                        errMsg = "密码不正确，请重新输入！";
                        return null;
                    }
                    oper.VchOperID = "0000";
                    oper.VchOperator = "system";
                    oper.ChModifyTransprice = "Y";
                    oper.ChModifyStockprice = "Y";
                    oper.DispMaterialPriceFlag = "Y";
                    oper.DispInpriceFlag = "Y";
                    oper.DisplayTransPrice = "Y";
                    oper.VchPassword = vch_value.ToString();
                }
                else
                {
                    // Both sides are lower-cased, so operator ids match regardless of case; if
                    // several rows match, the first returned is used.
                    string sql = string.Format(" select * from cybr_sys_operator where lower(vch_operid) = '{0}'" , EscapeSqlLiteral(operId.ToLower()));
                    var opers = _dbHelper.ExecuteQueryAsList<SysOperator>(sql, CommandType.Text, null);
                    if (opers == null || opers.Count <= 0)
                    {
                        errMsg = "操作员不存在，请重新输入！";
                        return null;
                    }
                    oper = opers.First();
                    // Unlike the 0000 path, the decrypted password is compared without trimming.
                    if (!SIEncrypt.IsscyDecrypt(oper.VchPassword).Equals(operPwd))
                    {
                        errMsg = "密码不正确，请重新输入！";
                        return null;
                    }
                }

                return oper;
            }
            catch (Exception ex)
            {
                // Failures are logged with the operator id and full exception; the caller gets
                // null and the exception message in errMsg.
                Logger.LogPRIVATO(string.Format("校验操作员密码出错:operId:{0} \r\n ex:{1}", operId.ToString(), ex.ToString()));
                errMsg = ex.Message;
                return null;
            }
            
        }
    }
}
