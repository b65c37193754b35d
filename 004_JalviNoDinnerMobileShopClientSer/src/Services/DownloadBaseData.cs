using Dapper;
using JalviNo.Dinner.MobileShop.NetworkMiddleware;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface;
using System;
using System.Data;
using System.Globalization;

namespace JalviNo.Dinner.MobileShop.ClientService.Services
{
    /// <summary>
    /// The base data a handheld downloads, page by page (PageIndex, PageSize; Code "notend" while more follow), from
    /// the POS tables of the store database. The incremental downloads answer the rows changed after the request's
    /// TimeStamp ("0": all), each with its DBVersion, which the handheld sends back as its next TimeStamp.
    /// </summary>
    public class DownloadBaseData : IDownloadBaseData
    {
        /// <summary>
        /// The dish rows (one per spec) and their categories: series (category "1", ID the series) and dish types
        /// (category "0", ID the type, seriesno its series), as ConfigController merges and pages them.
        /// </summary>
        private const string Dishes = @"SELECT * FROM (
SELECT d.ch_dishno AS ID, d.vch_dcb_code AS Code, t.vch_typename AS Type, d.ch_typeno AS TypeNo, '' AS category,
 d.ch_seriesno AS seriesno, s.vch_seriesname AS seriesname, d.vch_dishname AS Name, d.vch_spell AS piny,
 COALESCE(p.vch_spec, d.vch_spec) AS DishSpec, COALESCE(p.num_price, d.num_price1) AS Price, d.num_price1 AS OldPrice,
 d.dt_modify AS DBVersion
FROM cybr_bt_dish d LEFT JOIN cybr_bt_dish_spec p ON p.ch_dishno = d.ch_dishno
 LEFT JOIN cybr_bt_dish_type t ON t.ch_typeno = d.ch_typeno LEFT JOIN cybr_bt_dish_series s ON s.ch_seriesno = d.ch_seriesno
WHERE COALESCE(d.ch_stopflag, 'N') = 'N' AND COALESCE(d.ch_downflag, 'Y') = 'Y' AND d.dt_modify > @since
UNION ALL
SELECT ch_seriesno, ch_seriesno, vch_seriesname, NULL, '1', ch_seriesno, vch_seriesname, vch_seriesname, NULL, NULL, NULL, NULL, NULL
FROM cybr_bt_dish_series WHERE @since IS NULL
UNION ALL
SELECT t.ch_typeno, t.ch_typeno, t.vch_typename, t.ch_typeno, '0', t.ch_seriesno, s.vch_seriesname, t.vch_typename, NULL, NULL, NULL, NULL, t.dt_modify
FROM cybr_bt_dish_type t LEFT JOIN cybr_bt_dish_series s ON s.ch_seriesno = t.ch_seriesno WHERE t.dt_modify > @since) dishes";

        /// <summary>A page of dishes counts dishes (and categories), each dish with all its specs.</summary>
        private const string DishUnit = "category, TypeNo, ID";

        private const string TableTypes = "SELECT ch_typeno AS TypeNo, vch_typename AS TypeName, vch_picname AS PicName, dt_modify AS DBVersion FROM cybr_bt_table_type WHERE dt_modify > @since";
        private const string Tables = "SELECT ch_tableno AS TableNo, vch_tablename AS TableName, ch_typeno AS TypeNo, ch_areano AS AreaNo, int_person AS Person, dt_modify AS DBVersion FROM cybr_bt_table WHERE COALESCE(ch_stopflag, 'N') <> 'Y' AND dt_modify > @since";
        private const string DishTypes = "SELECT ch_typeno AS TypeNo, vch_typename AS TypeName, ch_seriesno AS SeriesNo, dt_modify AS DBVersion FROM cybr_bt_dish_type WHERE dt_modify > @since";

        /// <summary>All rows: no version to compare with.</summary>
        private static readonly object All = Since(new DateTime(1900, 1, 1));

        /// <summary>The rows changed after the request's TimeStamp, a DBVersion that an earlier answer gave.</summary>
        private static object Since<T>(T param) where T : Request<DefaultRequest>
        {
            DateTime since;
            return DateTime.TryParse(param.TimeStamp, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out since) ? Since(since) : All;
        }

        /// <summary>As datetime2: a datetime parameter would round the version to 3 ms and answer the last rows again.</summary>
        private static object Since(DateTime since)
        {
            var args = new DynamicParameters();
            args.Add("since", since, DbType.DateTime2);
            return args;
        }

        public APIResult GetPrintProject<T>(T param) where T : Request<DefaultRequest> =>
            StoreDatabase.Page("GetPrintProject", "SELECT int_id AS ProjectId, vch_name AS ProjectName FROM cybr_cp_project", "int_id", param);

        public APIResult GetTableArea<T>(T param) where T : Request<DefaultRequest> =>
            StoreDatabase.Page("GetTableArea", "SELECT ch_areano AS AreaNo, vch_areaname AS AreaName FROM cybr_bt_table_area", "ch_areano", param);

        public APIResult GetTableType<T>(T param) where T : Request<DefaultRequest> =>
            StoreDatabase.Page("GetTableType", TableTypes, "TypeNo", param, All);

        public APIResult GetTables<T>(T param) where T : Request<DefaultRequest> =>
            StoreDatabase.Page("GetTables", Tables, "TableNo", param, All);

        public APIResult GetShareTableWayInfo<T>(T param) where T : Request<DefaultRequest> =>
            StoreDatabase.Page("GetShareTableWayInfo", "SELECT ch_wayno AS WayNo, vch_wayname AS WayName FROM cybr_bt_table_way", "ch_wayno", param);

        public APIResult GetDishs<T>(T param) where T : Request<DefaultRequest> =>
            StoreDatabase.Page("GetDishs", Dishes.Replace("@since IS NULL", "1 = 1"), "category, TypeNo, ID, DishSpec", param, All, DishUnit);

        public APIResult GetEatWays<T>(T param) where T : Request<DefaultRequest> =>
            StoreDatabase.Page("GetEatWays", "SELECT ch_dishno AS DishNo, ch_eatwayno AS EatWayNo, vch_eatwayname AS EatWayName, num_price_add AS PriceAdd FROM cybr_bt_eatway", "ch_dishno, ch_eatwayno", param);

        public APIResult GetSuits<T>(T param) where T : Request<DefaultRequest> =>
            StoreDatabase.Page("GetSuits", @"SELECT a.ch_suitno AS SuitNo, a.ch_dishno AS DishNo, b.vch_dishname AS DishName, a.num_price_add AS PriceAdd,
 a.ch_default AS IsDefault, a.num_num AS Num, a.int_suititem AS SuitItem
FROM cybr_bt_dish_suit a JOIN cybr_bt_dish b ON b.ch_dishno = a.ch_dishno WHERE COALESCE(b.ch_stopflag, 'N') = 'N'",
                "a.ch_suitno, a.int_suititem, a.ch_default DESC, a.ch_dishno", param);

        public APIResult GetPayConfig<T>(T param) where T : Request<DefaultRequest> =>
            StoreDatabase.Page("GetPayConfig", "SELECT sys_var_id AS VarId, sys_var_name AS VarName, sys_var_value AS VarValue FROM t_sys_system", "sys_var_id", param);

        public APIResult GetTeaFee<T>(T param) where T : Request<DefaultRequest> =>
            StoreDatabase.Page("GetTeaFee", "SELECT ch_teano AS TeaNo, vch_teaname AS TeaName, num_price AS Price, ch_mode AS Mode FROM cybr_bt_teafee", "ch_teano", param);

        /// <summary>The behaviours (memos) that belong to no dish.</summary>
        public APIResult GetPublicBehaviors<T>(T param) where T : Request<DefaultRequest> =>
            StoreDatabase.Page("GetPublicBehaviors", "SELECT ch_memono AS MemoNo, vch_memo AS Memo, num_price AS Price FROM cybr_cp_dish_memo WHERE COALESCE(ch_dishno, '') = ''", "ch_memono", param);

        public APIResult GetShiBie<T>(T param) where T : Request<DefaultRequest> =>
            StoreDatabase.Page("GetShiBie", "SELECT ch_shibieno AS ShiBieNo, vch_shibiename AS ShiBieName, vch_begin AS BeginTime, vch_end AS EndTime FROM cybr_bt_shibie", "ch_shibieno", param);

        public APIResult GetMaterialSeries<T>(T param) where T : Request<DefaultRequest> =>
            StoreDatabase.Page("GetMaterialSeries", "SELECT ch_seriesno AS SeriesNo, vch_seriesname AS SeriesName FROM cybr_bt_material_series", "ch_seriesno", param);

        public APIResult GetPaihaoTypes<T>(T param) where T : Request<DefaultRequest> =>
            StoreDatabase.Page("GetPaihaoTypes", "SELECT ch_typeno AS TypeNo, vch_typename AS TypeName, int_minperson AS MinPerson, int_maxperson AS MaxPerson FROM cybr_bt_queue_type", "ch_typeno", param);

        public APIResult GetPermission<T>(T param) where T : Request<DefaultRequest> =>
            StoreDatabase.Page("GetPermission", "SELECT vch_operid AS OperId, ch_purviewno AS PurviewNo FROM cybr_sys_oper_purview WHERE ch_detailflag = 'Y'", "vch_operid, ch_purviewno", param);

        public APIResult GetWarehouseInfo<T>(T param) where T : Request<DefaultRequest> =>
            StoreDatabase.Page("GetWarehouseInfo", "SELECT ch_storeno AS StoreNo, vch_storename AS StoreName, ch_default AS IsDefault FROM cybr_bt_warehouse", "ch_storeno", param);

        public APIResult GetMarketers<T>(T param) where T : Request<DefaultRequest> =>
            StoreDatabase.Page("GetMarketers", "SELECT vch_empno AS EmpNo, vch_empname AS EmpName FROM cybr_sys_emp WHERE ch_state = 'Y'", "vch_empno", param);

        public APIResult GetDishTypes<T>(T param) where T : Request<DefaultRequest> =>
            StoreDatabase.Page("GetDishTypes", DishTypes, "TypeNo", param, All);

        public APIResult GetTableTypeIncrement<T>(T param) where T : Request<DefaultRequest> =>
            StoreDatabase.Page("GetTableTypeIncrement", TableTypes, "TypeNo", param, Since(param));

        public APIResult GetTablesIncrement<T>(T param) where T : Request<DefaultRequest> =>
            StoreDatabase.Page("GetTablesIncrement", Tables, "TableNo", param, Since(param));

        public APIResult GetDishTypeIncrement<T>(T param) where T : Request<DefaultRequest> =>
            StoreDatabase.Page("GetDishTypeIncrement", DishTypes, "TypeNo", param, Since(param));

        /// <summary>The dishes and dish types changed since; the series have no version and come with the full download only.</summary>
        public APIResult GetDishesIncrement<T>(T param) where T : Request<DefaultRequest> =>
            StoreDatabase.Page("GetDishesIncrement", Dishes.Replace("@since IS NULL", "1 = 0"), "category, TypeNo, ID, DishSpec", param, Since(param), DishUnit);
    }
}
