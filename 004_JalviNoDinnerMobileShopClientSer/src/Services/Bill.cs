using Dapper;
using System.Data;

namespace JalviNo.Dinner.MobileShop.ClientService.Services
{
    /// <summary>
    /// The open bills of the store (cybr_u_tmp_table, state 1; paid once ch_payno is set) as the order, payment and
    /// discount services find and total them. A dish row counts once confirmed (ch_orderstate not 0).
    /// </summary>
    internal static class Bill
    {
        /// <summary>
        /// What a dish row comes to without its memos: nothing when presented, else what is left of it at its discount,
        /// plus its set-meal adjustment. A bill's memos (cybr_u_orderdish_memo) add their quantity times price, as the
        /// handhelds of 001 count them.
        /// </summary>
        public const string LineAmount = "CASE WHEN COALESCE(d.ch_presentflag, 'N') = 'Y' THEN 0 "
            + "ELSE ROUND((d.num_num - d.num_back) * d.num_price * d.int_discount / 100, 2) + COALESCE(d.num_changamt, 0) END";

        /// <summary>What the memos of dish row d come to.</summary>
        public const string MemoAmount = "(SELECT COALESCE(SUM(m.num_num * m.num_price), 0) FROM cybr_u_orderdish_memo m WHERE m.ch_billno = d.ch_billno AND m.int_id = d.int_id)";

        /// <summary>
        /// The open bill named by its number, else the one on the table (and way, for a shared table); billNo may also
        /// be "table|way|bill". Null when there is none, or when neither table nor bill is named.
        /// </summary>
        public static dynamic Find(IDbConnection conn, IDbTransaction tran, string tableNo, string wayNo, string billNo)
        {
            var parts = (billNo ?? "").Split('|');
            if (parts.Length == 3)
            {
                tableNo = parts[0];
                wayNo = parts[1];
                billNo = parts[2];
            }
            return string.IsNullOrEmpty(tableNo) && string.IsNullOrEmpty(billNo) ? null : conn.QueryFirstOrDefault("SELECT ch_billno, ch_tableno, COALESCE(ch_wayno, '') AS ch_wayno, int_person, num_cost, ch_payno FROM cybr_u_tmp_table "
                + "WHERE ch_state = '1' AND (@billNo = '' OR ch_billno = @billNo) AND (@tableNo = '' OR ch_tableno = @tableNo) "
                + "AND (@wayNo = '' OR ch_wayno = @wayNo) ORDER BY ch_billno DESC",
                new { tableNo = tableNo ?? "", wayNo = wayNo ?? "", billNo = billNo ?? "" }, tran);
        }

        /// <summary>Totals the bill's confirmed dishes and the memos not held with a pay-first dish into num_cost; answers the total.</summary>
        public static decimal Recost(IDbConnection conn, IDbTransaction tran, string billNo, string tableNo)
        {
            var bill = new { billNo, tableNo };
            var cost = conn.ExecuteScalar<decimal>("SELECT COALESCE(SUM(" + LineAmount + "), 0) FROM cybr_u_tmp_orderdish d "
                + "WHERE d.ch_billno = @billNo AND d.ch_tableno = @tableNo AND COALESCE(d.ch_orderstate, '1') <> '0'", bill, tran)
                + conn.ExecuteScalar<decimal>("SELECT COALESCE(SUM(m.num_num * m.num_price), 0) FROM cybr_u_orderdish_memo m WHERE m.ch_billno = @billNo "
                + "AND m.ch_tableno = @tableNo AND NOT EXISTS (SELECT 1 FROM cybr_u_tmp_orderdish d WHERE d.ch_billno = m.ch_billno AND d.int_id = m.int_id "
                + "AND d.ch_orderstate = '0')", bill, tran);
            conn.Execute("UPDATE cybr_u_tmp_table SET num_cost = @cost WHERE ch_billno = @billNo AND ch_tableno = @tableNo", new { cost, billNo, tableNo }, tran);
            return cost;
        }
    }
}
