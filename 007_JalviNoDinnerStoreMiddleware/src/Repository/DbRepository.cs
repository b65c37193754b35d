/*
 * Holds one IDbConnection, built as a SqlConnection from a connection string, which callers may
 * swap via ResetDbConnection after the old one is disposed. Dispose closes a SqlConnection that is
 * not already closed and clears its pool, swallowing any error. A connection of any other
 * IDbConnection type is left as is.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace JalviNo.Dinner.Store.Middleware.Repository
{
    /// <summary>
    /// 业务仓储--处理一些基本的仓储操作
    /// </summary>
    public class DbRepository : IDisposable, IDbRepository
    {
        public IDbConnection Database { get; private set; }

        public DbRepository(string connStr)
        {
            Database = new SqlConnection(connStr);
        }

        /// <summary>
        /// 恢复数据库连接状态
        /// </summary>
        /// <param name="conn"></param>
        public void ResetDbConnection(IDbConnection conn)
        {
            // Dispose does not null Database, so the two following assignments are what replace
            // the reference.
            if (Database != null) Dispose();
            Database = null;
            Database = conn;
        }
        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            //释放连接
            if (Database != null && Database as SqlConnection != null)
            {

                try
                {
                    SqlConnection sqlConn = Database as SqlConnection;
                    if (sqlConn != null)
                    {
                        if (sqlConn.State != ConnectionState.Closed) sqlConn.Close();
                        // ClearPool discards every pooled connection sharing this connection
                        // string, not only this one.
                        SqlConnection.ClearPool(sqlConn);   //关闭全部连接
                    }

                }
                catch
                {
                }
            }
        }
    }

}
