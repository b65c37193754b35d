using Dapper;
using JalviNo.Dinner.MobileShop.NetworkMiddleware;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface;
using System.Linq;

namespace JalviNo.Dinner.MobileShop.ClientService.Services
{
    /// <summary>
    /// Sold-out warnings, on the sold-out list of the handhelds (cybr_bt_dish_warn, one a dish): how many of the dish (of
    /// one spec, or all) may still be ordered between two hours of the day; ordering counts them down (OrderService, and
    /// 001's OrderService) and refuses what is left short.
    /// </summary>
    public class DishWarnService : StoreService, IDishWarnService
    {
        private const int PageSize = 20;

        public APIResult AddWarn(string uuid, string dishNo, string dishSpec, string beginDate, string endDate, int num_warn, int num_warn_inform, string operId)
        {
            int begin, end;
            if (!int.TryParse(beginDate, out begin) || !int.TryParse(endDate, out end) || begin < 0 || end > 24 || begin >= end || num_warn < 0)
            {
                return Fail("预警时间或数量不正确！");
            }
            return Run("AddWarn", () =>
            {
                using (var conn = Open())
                using (var tran = conn.BeginTransaction())
                {
                    if (conn.ExecuteScalar<int>("SELECT COUNT(*) FROM cybr_bt_dish WHERE ch_dishno = @dishNo", new { dishNo }, tran) == 0)
                    {
                        return Fail("菜品不存在！");
                    }
                    var warn = new { dishNo, dishSpec = dishSpec ?? "", begin, end, num_warn, num_warn_inform, operId };
                    conn.Execute("DELETE FROM cybr_bt_dish_warn WHERE ch_dishno = @dishNo", warn, tran);
                    conn.Execute("INSERT INTO cybr_bt_dish_warn (ch_dishno, vch_spec, int_begin, int_end, num_num, num_warn_inform, vch_operid) "
                        + "VALUES (@dishNo, @dishSpec, @begin, @end, @num_warn, @num_warn_inform, @operId)", warn, tran);
                    tran.Commit();
                    return Ok(dishNo, "预警成功！");
                }
            });
        }

        public APIResult Cancel(string uuid, string dishNo, string dishSpec, string operId)
        {
            return Run("CancelWarn", () =>
            {
                using (var conn = Open())
                {
                    return conn.Execute("DELETE FROM cybr_bt_dish_warn WHERE ch_dishno = @dishNo AND COALESCE(vch_spec, '') = @dishSpec", new { dishNo, dishSpec = dishSpec ?? "" }) > 0
                        ? Ok(dishNo, "取消预警成功！") : Fail("此菜没有预警！");
                }
            });
        }

        public APIResult Query(string uuid) => Warns("QueryWarn", "", 0, int.MaxValue);

        /// <summary>Page page_index (from 0) of the warnings, 20 a page.</summary>
        public APIResult PagenationQuery(string uuid, int page_index) => Warns("PagenationQuery", " OFFSET @skip ROWS FETCH NEXT @take ROWS ONLY", page_index * PageSize, PageSize);

        private static APIResult Warns(string name, string page, int skip, int take)
        {
            return Run(name, () =>
            {
                using (var conn = Open())
                {
                    return Ok(conn.Query("SELECT w.ch_dishno AS dishNo, d.vch_dishname AS dishName, w.vch_spec AS dishSpec, w.int_begin AS beginDate, "
                        + "w.int_end AS endDate, w.num_num AS num_warn, w.num_warn_inform, w.vch_operid AS operId FROM cybr_bt_dish_warn w "
                        + "LEFT JOIN cybr_bt_dish d ON d.ch_dishno = w.ch_dishno ORDER BY w.ch_dishno" + page, new { skip, take }).ToList());
                }
            });
        }
    }
}
