using System;
using System.Data.SqlClient;
using JalviNo.Dinner.WCT3.ClientService;

namespace JalviNo.Dinner.WCT3.ClientMiddleWare.Utility
{
    public static class DBUtil
    {
        /// <summary>
        /// True when the database opens with this connection string.
        /// </summary>
        public static bool TestConnection(string connStr)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(connStr))
                    conn.Open();
                return true;
            }
            catch (Exception ex)
            {
                ClientLogger.Error("数据库连接失败", ex);
                return false;
            }
        }
    }
}
