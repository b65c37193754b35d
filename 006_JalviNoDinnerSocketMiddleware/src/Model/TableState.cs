/*
 * Describes whether a table is open, the bill number of its pre-printed bill, the head count on
 * opening and the list of tea-fee dishes charged on opening.
 */
using System.Collections.Generic;

namespace JalviNo.Dinner.SocketMiddleware.Model
{
    /// <summary>
    /// 桌台开台状态
    /// </summary>
    public class TableState
    {
        /// <summary>
        /// 开台状态1开0关
        /// </summary>
        public bool IsOpen { get; set; }
        /// <summary>
        /// 预打单单据
        /// </summary>
        public string billno { get; set; }
        /// <summary>
        /// 开台人数
        /// </summary>
        public int PersonNum { get; set; }
        /// <summary>
        /// 开台的茶水费
        /// </summary>
        public List<TeaFee> TeaFee { get; set; }
    }

    /// <summary>
    /// 茶位费实体
    /// </summary>
    public class TeaFee
    {
        /// <summary>
        /// One tea-fee dish line with its price, unit, type and the teefeenum count; dish_unit is a
        /// code beside its display name dish_unitname, as dishtypeno sits beside dishtypename.
        /// </summary>
        public string ch_dishno { get; set; }
        public string dishname { get; set; }
        public string teefeetype { get; set; }
        public string dish_spec { get; set; }
        public decimal num_price { get; set; }
        public string dish_unit { get; set; }
        public string dish_unitname { get; set; }
        public string dishtypeno { get; set; }
        public string dishtypename { get; set; }
        public int teefeenum { get; set; }
    }
}
