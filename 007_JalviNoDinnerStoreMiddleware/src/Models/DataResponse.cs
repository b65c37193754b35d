/*
 * Result body of a payment statistics query: a JalvinoPayReturnCode with message, paging counters,
 * and two lists holding per-payway totals and per-record JalvinoPayInfo rows.
 */
using System.Collections.Generic;

namespace JalviNo.Dinner.Store.Middleware.Models
{
    public class DataResponse
    {
        private JalvinoPayReturnCode m_result_code;
        private string m_result_msg;

        private int m_record_count;
        /// <summary>
        /// has_more is an int flag rather than a bool, so callers test it against a number.
        /// </summary>
        private int m_has_more;
        private int m_next_row;
        private List<JalvinoPayStatTotal> m_stat_total_list;
        private List<JalvinoPayInfo> m_info_list;
        /// <summary>
        /// The constructor creates neither list, so both stay null until assigned or filled by
        /// deserialization and need a check before iterating.
        /// </summary>
        public DataResponse()
        { }
        /// <summary>
        /// 业务结果
        /// </summary>
        public JalvinoPayReturnCode result_code
        {
            get { return m_result_code; }
            set { m_result_code = value; }
        }
        /// <summary>
        /// 业务结果描述
        /// </summary>
        public string result_msg
        {
            get { return m_result_msg; }
            set { m_result_msg = value; }
        }
        /// <summary>
        /// 条数统计
        /// </summary>
        public int record_count
        {
            // record_count is kept as received; nothing here ties it to the length of info_list.
            get { return m_record_count; }
            set { m_record_count = value; }
        }
        /// <summary>
        /// 是否有更多记录
        /// </summary>
        public int has_more
        {
            get { return m_has_more; }
            set { m_has_more = value; }
        }
        /// <summary>
        /// 记录下推
        /// </summary>
        public int next_row
        {
            get { return m_next_row; }
            set { m_next_row = value; }
        }
        public List<JalvinoPayStatTotal> stat_total_list
        {
            get { return m_stat_total_list; }
            set { m_stat_total_list = value; }
        }
        public List<JalvinoPayInfo> info_list
        {
            get { return m_info_list; }
            set { m_info_list = value; }
        }
    }
}
