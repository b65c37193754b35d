/*
 * Reads menu base data from the database and returns it as lists or DataTables: dish series,
 * dishes, dish memos, tables, recommended dishes, set-meal headers and their items, return
 * reasons, and a single dish looked up by code. Several methods first read a comma-separated value
 * from cybr_sys_parameter and turn it into a quoted IN list that limits which series are loaded.
 * Every method wraps its database calls in a try block, logs the exception together with the SQL
 * text, and returns an empty list or DataTable on failure. Callers therefore see empty results
 * rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using EVMETOR.Core.Data;
using EVMETOR.Core;
using EVMETOR.Middleware;
using System.Data;
using EVMETOR.Middleware.Data;
using EVMETOR.Client.Common;
using EVMETOR.Middleware.Models.BaseData;
namespace PRIVATO.Business
{
    /// <summary>
    /// The only state is the database helper, so the query methods can be called in any order and
    /// none depends on another having run first.
    /// </summary>
    public class DishService
    {
        /// <summary>
        /// Created once in the constructor and shared by every query method.
        /// </summary>
        IDatabaseHelper _dbHelper;
        public DishService()
        {
            // The connection settings are read from GlobalConfig.Current once, when the service is
            // constructed.
            _dbHelper = new PGSqlHelper(GlobalConfig.Current.PGSQLConnectionStrings);
        }

        public IList<DishSeriesModel> GetDishSeries()
        {
            // Builds a quoted IN list inside the database: replace turns each comma into ',' and
            // the outer concatenation adds the first and last quote, so a stored value 01,02
            // becomes '01','02'.
            string sql = @"select '''' || replace(vch_value,',',''',''') || '''' from cybr_sys_parameter where vch_parameter = 'dcb_download_series_bl'";
            try
            {
                string scope = _dbHelper.ExecuteQueryAsSingle(sql, CommandType.Text).TryStr();
                // A missing parameter row or an empty value gives an empty scope, and the method
                // logs and returns an empty list instead of running a query with an empty IN list.
                if (string.IsNullOrEmpty(scope))
                {
                    Logger.LogPRIVATO(string.Format("下载菜品类别数据出错:{0} ", "未设置点菜宝可用类别范围"));
                    return new List<DishSeriesModel>();
                }

                // The scope is inserted into the IN clause as it stands. ParentNo is always NULL
                // and the remaining flag and picture columns are always empty strings.
                sql = string.Format(@"SELECT  ch_seriesno AS ChSeriesno,
                        vch_seriesname AS VchSeriesname, NULL AS ParentNo, '' AS LablePrint, '' AS TokenFlag ,'' as VchPicname,'' AS DzqFlag,'' as MPFlag
                FROM cybr_bt_dish_series where ch_seriesno in ({0}) order by ch_seriesno asc
                ", scope);

                if (!ClientConfig.Current.IsSqlite)
                {
                    sql = sql.Replace("ifnull", "coalesce");
                }

                return _dbHelper.ExecuteQueryAsList<DishSeriesModel>(sql, CommandType.Text);
            }
            catch (Exception ex)
            {
                // sql holds the last statement assigned to it. That is the parameter query if the
                // first call failed, and the series query otherwise, so the log shows the
                // statement that was running.
                Logger.LogPRIVATO(string.Format("下载菜品类别数据出错:{0} \r\nsql:{1}", ex.ToString(), sql));
                return new List<DishSeriesModel>();
            }
        }

        /// <summary>
        /// Returns at most 4000 orderable dishes from the configured series, sorted by trimmed
        /// code.
        /// </summary>
        public DataTable GetDishs()
        {
            string sql = @"select '''' || replace(vch_value,',',''',''') || '''' from cybr_sys_parameter where vch_parameter = 'dcb_download_series_bl'";

            try
            {
                string scope = _dbHelper.ExecuteQueryAsSingle(sql, CommandType.Text).TryStr();

                // Rows with a blank dish number or blank code are dropped, and so are stopped
                // dishes and set dishes. A NULL stop flag counts as not stopped and a NULL
                // ch_downflag counts as Y. bSpecFlag is '1' when cybr_bt_dish_spec has a row for
                // the dish or vch_spec is non-empty. For example, a dish with no spec rows and a
                // NULL vch_spec gets '0'.
                sql = string.Format(@" SELECT  cybr_bt_dish.vch_dcb_code as cCode,	--点菜宝菜品编码 5
                            coalesce(trim(cybr_bt_dish.ch_dishno),'') as dishno, --原菜品编码
			                cybr_bt_dish.ch_seriesno as cSortCode,	--类别编码 2
			                cybr_bt_dish.vch_dishname as cName,--菜品名称 20
			                cybr_bt_dish.vch_spell as cCodeIndex,	--助词码
			                cybr_bt_dish_unit.vch_unitname as cUnit, --单位名称 4
                            coalesce(cybr_bt_dish.ch_electscale,'N')  as cElectscale, --是否称重菜
			                cybr_bt_dish.num_price1 as fPrice,		  --菜品单价(5位整数、2位小数)
			                CASE WHEN cybr_bt_dish.ch_suitflag = 'Y' THEN '1' ELSE '0' END as bGroupFlag,		  -- 套菜标识(1:套菜、0:非套菜)
			                CASE WHEN ch_curflag = 'Y' THEN '1' ELSE '0' End as bNowPriceFlag, --时价标识(1:时价、0:非时价)
			                CASE WHEN EXISTS(SELECT 1 FROM cybr_bt_dish_self WHERE trim(ch_dishno) = trim(cybr_bt_dish.ch_dishno)) THEN '1' else '0' end as bRecommendFlag,--是否推荐菜(1:是、0:否)
			                CASE WHEN EXISTS(SELECT 1 FROM cybr_bt_dish_spec WHERE trim(ch_dishno) = trim(cybr_bt_dish.ch_dishno))
							                  THEN '1' when coalesce(vch_spec,'') <> '' Then '1' ELSE '0' END  as bSpecFlag, --多规格标识(1:启用、0:不启用)
			                '0' as bDbUnit --双单位标识(1:启用、0:不启用)	
		                FROM cybr_bt_dish, cybr_bt_dish_unit ,cybr_bt_dish_series C 
		                WHERE cybr_bt_dish.ch_unitno = cybr_bt_dish_unit.ch_unitno
			                AND cybr_bt_dish.ch_seriesno = c.ch_seriesno
			                AND coalesce(trim(cybr_bt_dish.ch_dishno),'') <> ''  AND coalesce(trim(cybr_bt_dish.vch_dcb_code),'') <> ''  
		                  AND coalesce(ch_stopflag,'N')='N' and coalesce(ch_downflag,'Y') = 'Y' and cybr_bt_dish.ch_suitflag != 'Y' and cybr_bt_dish.ch_suitflag != 'Y'
                          AND cybr_bt_dish.ch_seriesno in ({0})
		                ORDER by  trim(cybr_bt_dish.vch_dcb_code)    limit 4000    ", scope);

                return _dbHelper.ExecuteQueryAsDataTable(sql, CommandType.Text);
            }
            catch (Exception ex)
            {
                Logger.LogPRIVATO(string.Format("下载菜品数据出错:{0} \r\nsql:{1}", ex.ToString(), sql));
                return new DataTable(); ;
            }
        }

        /// <summary>
        /// An empty dishno returns memos for every dish present in cybr_bt_dish. DISTINCT collapses
        /// rows that share the same memo text, price and memo number.
        /// </summary>
        public DataTable GetDishMemo(string dishno = "")
        {
            string sql = string.Format(@"SELECT distinct vch_memo,num_price,ch_memono FROM cybr_cp_dish_memo WHERE 1 = 1  and ch_dishno in (select distinct ch_dishno from cybr_bt_dish) ");

            try
            {
                if (!string.IsNullOrEmpty(dishno))
                {
                    // The number is trimmed and its single quotes are doubled, so O'1 becomes O''1
                    // and stays inside the literal. It is compared against the trimmed ch_dishno,
                    // so padding on either side does not matter.
                    sql += string.Format(" and trim(ch_dishno) = '{0}' ", dishno.Trim().Replace("'", "''"));
                }
                // Appended after the optional filter so that ORDER BY stays the last clause.
                sql += " order by ch_memono";

                return _dbHelper.ExecuteQueryAsDataTable(sql, CommandType.Text);
            }
            catch (Exception ex)
            {
                Logger.LogPRIVATO(string.Format("下载菜品做法出错:{0} \r\nsql:{1}", ex.ToString(), sql));
                return new DataTable();
            }
        }


        public DataTable GetTableInfos()
        {
            // A NULL stop flag counts as active, so only tables explicitly flagged Y are left out.
            string sql = "SELECT ch_tableno as cCode, vch_tablename as cName  FROM cybr_bt_table where 1=1 and coalesce(ch_stopflag,'') != 'Y'  ORDER BY ch_tableno";
            try
            {
                return _dbHelper.ExecuteQueryAsDataTable(sql, CommandType.Text);
            }
            catch (Exception ex)
            {
                Logger.LogPRIVATO(string.Format("下载餐桌信息出错:{0} \r\nsql:{1}", ex.ToString(), sql));
                return new DataTable();
            }
        }

        public DataTable GetDishRecommend()
        {
            // The left joins keep a recommendation row even when its dish or unit is missing; the
            // name, code, price or unit then come back NULL. Dish numbers are joined after
            // trimming.
            string sql = string.Format("select trim(a.ch_dishno) as dishno,b.vch_dishname as dishname,vch_dcb_code as dcbno,num_price1 as price ,u.vch_unitname as unit from cybr_bt_dish_self a\r\nleft join cybr_bt_dish b on trim(a.ch_dishno) = trim(b.ch_dishno)\r\nleft join cybr_bt_dish_unit u on trim(b.ch_unitno) = trim(u.ch_unitno)\r\nwhere 1 = 1\r\norder by a.ch_dishno asc");
            try
            {
                return _dbHelper.ExecuteQueryAsDataTable(sql, CommandType.Text);
            }
            catch (Exception ex)
            {
                Logger.LogPRIVATO(string.Format("下载推荐菜品信息出错:{0} \r\nsql:{1}", ex.ToString(), sql));
                return new DataTable();
            }
        }

        /// <summary>
        /// Returns the set-meal header dishes that GetDishs leaves out, using the same active
        /// filters and the same series scope.
        /// </summary>
        public DataTable GetDishGroups()
        {
            string sql = @"select '''' || replace(vch_value,',',''',''') || '''' from cybr_sys_parameter where vch_parameter = 'dcb_download_series_bl'";
            try
            {
                string scope = _dbHelper.ExecuteQueryAsSingle(sql, CommandType.Text).TryStr();
                sql = string.Format(@"SELECT trim(a.ch_dishno) AS dishno,
       a.vch_dishname AS dishname,
       vch_dcb_code AS dcbno,
       num_price1 AS price
FROM cybr_bt_dish a
WHERE ch_suitflag = 'Y'
      AND COALESCE(ch_stopflag, 'N') = 'N'
      AND COALESCE(ch_downflag, 'Y') = 'Y' 
          AND ch_seriesno in ({0}) ", scope);

                return _dbHelper.ExecuteQueryAsDataTable(sql, CommandType.Text);
            }
            catch (Exception ex)
            {
                Logger.LogPRIVATO(string.Format("下载套餐主菜信息出错:{0} \r\nsql:{1}", ex.ToString(), sql));
                return new DataTable();
            }
        }

        public DataTable GetDishGroupsDetail(string dishno)
        {
            // The WHERE conditions on b drop suit rows whose dish is missing, stopped or unnamed,
            // because a missing dish gives an empty name. Rows are grouped by int_suititem, and
            // within each group they are sorted by ch_default descending.
            string sql = string.Format(@"SELECT trim(b.ch_dishno) AS dishno,
       b.vch_dishname AS dishname,
       b.vch_dcb_code AS dcbno,
       a.num_price_add AS price,
       a.ch_default,
u.vch_unitname as unit,
       a.num_num,
       a.int_suititem
FROM cybr_bt_dish_suit a
    LEFT JOIN cybr_bt_dish b
        ON trim(a.ch_dishno) = trim(b.ch_dishno)
   left join cybr_bt_dish_unit u on trim(b.ch_unitno) = trim(u.ch_unitno)
WHERE COALESCE(b.ch_stopflag, 'N') = 'N'
      AND COALESCE(b.ch_downflag, 'Y') = 'Y'
      AND trim(a.ch_suitno) = '{0}'
	  AND COALESCE(b.vch_dishname,'') != ''
	 order by a.int_suititem asc,a.ch_default desc", dishno.Trim().Replace("'", "''"));
            try
            {
                string scope = _dbHelper.ExecuteQueryAsSingle(sql, CommandType.Text).TryStr();

                return _dbHelper.ExecuteQueryAsDataTable(sql, CommandType.Text);
            }
            catch (Exception ex)
            {
                Logger.LogPRIVATO(string.Format("查询套餐明细信息出错:{0} \r\nsql:{1}", ex.ToString(), sql));
                return new DataTable();
            }
        }


        public DataTable GetReturnReason()
        {
            // Only reasons whose vch_type equals the fixed type string are returned, ordered by
            // int_flowid.
            string sql = "select int_flowid,vch_reason from cybr_bt_reason where vch_type = '退项原因' order by int_flowid asc";
            try
            {
                return _dbHelper.ExecuteQueryAsDataTable(sql, CommandType.Text);
            }
            catch (Exception ex)
            {
                Logger.LogPRIVATO(string.Format("下载退菜原因信息出错:{0} \r\nsql:{1}", ex.ToString(), sql));
                return new DataTable();
            }
        }

        public DataTable GetDishByDCBNo(string dcbno)
        {
            // A null code is treated as an empty string and its quotes are doubled. The comparison
            // is exact, with no trim, unlike the other dish lookups.
            string sql = string.Format("SELECT ch_dishno,vch_dishname,num_price1,ch_suitflag,vch_dcb_code FROM cybr_bt_dish WHERE vch_dcb_code = '{0}'", (dcbno ?? "").Replace("'", "''"));
            try
            {
                return _dbHelper.ExecuteQueryAsDataTable(sql, CommandType.Text);
            }
            catch (Exception ex)
            {
                Logger.LogPRIVATO(string.Format("查询单个菜品数据出错:{0} \r\nsql:{1}", ex.ToString(), sql));
                return new DataTable();
            }
        }
    }
}
