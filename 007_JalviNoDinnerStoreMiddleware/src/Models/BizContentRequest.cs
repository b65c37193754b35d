/*
 * Query body for paged payment statistics: merchant id, statistic type with one or two values,
 * start row, page size and a date range. StartDate and EndDate are marked JsonIgnore, so
 * Newtonsoft serialization sends the range only through the read-only start_date and end_date
 * strings. Because those two have no setters, deserializing cannot set the dates.
 */
using System;
using Newtonsoft.Json;

namespace JalviNo.Dinner.Store.Middleware.Models
{
    public class BizContentRequest
    {
        private string m_merc_id;

        private JalvinoPayStatType m_stat_type;

        private string m_stat_type_value;

        private string m_stat_type_value2;

        /// <summary>
        /// Left at DateTime.MinValue when never set, in which case start_date renders as
        /// "00010101".
        /// </summary>
        DateTime m_startDate;

        DateTime m_endDate;

        /// <summary>
        /// Paging defaults: row 1 and 10 rows per page unless the caller overrides them.
        /// </summary>
        private int m_start_row = 1;

        private int m_page_size = 10;
        /// <summary>
        /// 起始记录
        /// </summary>
        public int start_row
        {
            get { return m_start_row; }
            set { m_start_row = value; }
        }
        /// <summary>
        /// 每页记录数
        /// </summary>
        public int page_size
        {
            get { return m_page_size; }
            set { m_page_size = value; }
        }
        /// <summary>
        /// 商户编号
        /// </summary>
        public string merc_id
        {
            get { return m_merc_id; }
            set { m_merc_id = value; }
        }
        /// <summary>
        /// 统计类型
        /// </summary>
        public JalvinoPayStatType stat_type
        {
            get { return m_stat_type; }
            set { m_stat_type = value; }
        }
        /// <summary>
        /// 统计类型值1
        /// </summary>
        public string stat_type_value
        {
            get { return m_stat_type_value; }
            set { m_stat_type_value = value; }
        }
        /// <summary>
        /// 统计类型值2范围统计时使用
        /// </summary>
        public string stat_type_value2
        {
            get { return m_stat_type_value2; }
            set { m_stat_type_value2 = value; }
        }
        /// <summary>
        /// 开始日期
        /// </summary>
        public string start_date
        {
            get
            {
                // Only year, month and day are emitted as eight digits; the time of day is
                // dropped.
                return m_startDate.ToString("yyyyMMdd");
            }
        }
        /// <summary>
        /// 结束日期
        /// </summary>
        public string end_date
        {
            get
            {
                // Uses the same yyyyMMdd format, so a one-day range has equal start_date and
                // end_date.
                return m_endDate.ToString("yyyyMMdd");
            }
        }
        /// <summary>
        /// 开始日期
        /// </summary>
        [JsonIgnore]
        public DateTime StartDate
        {
            get { return m_startDate; }
            set { m_startDate = value; }
        }
        /// <summary>
        /// 结束日期
        /// </summary>
        [JsonIgnore]
        public DateTime EndDate
        {
            get { return m_endDate; }
            set { m_endDate = value; }
        }
    }
}
