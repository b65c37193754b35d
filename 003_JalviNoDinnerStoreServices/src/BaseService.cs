/*
 * Gives derived services SQL Server connections built from application configuration. The
 * constructor takes the "DefaultConnection" entry, or "db_connection" when the first is absent,
 * maps a local data source to the loopback address, and swaps the user ID and password for their
 * DES-decrypted forms. It then stores the result in DESDecryptConStr. Both connection fields and
 * every ConnectionFactory call use that one string, so ConnectionFactory depends on the
 * constructor having run first.
 */
using Dapper;
using Serilog;
using JalviNo.Dinner.Store.Middleware.Models.Common;
using JalviNo.Kernel;
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace JalviNo.Dinner.Store.Services
{
    public abstract class BaseService 
    {

        protected readonly ICache cache = null;
        protected readonly IDbConnection db = null;
        // -添加本地数据库连接对象
        protected readonly IDbConnection db_local = null;

        // sqlserver 连接 用户名 密码 解密后的 连接字符串
        public string DESDecryptConStr = "";
        public BaseService()
        {
            string connStr = "";

            // Both settings are static, so they are read once per process. If neither
            // configuration entry exists, every construction throws.
            if (_defaultConnectString != null) {
                connStr = _defaultConnectString.ConnectionString;
            } else if (_dbConnectString != null) {
                connStr = _dbConnectString.ConnectionString;
            } else {
                throw new Exception("未找到有效的数据库连接字符串");
            }
            string mySqlDataSource = "";
            // 对加密后的 连接字符串进行处理
            if (string.IsNullOrEmpty(DESDecryptConStr))
            {
                var tmpSqlConnection = new SqlConnectionStringBuilder(connStr);
                if (tmpSqlConnection.DataSource == ".")
                {
                    tmpSqlConnection.DataSource = "127.0.0.1";
                }
				if (tmpSqlConnection.DataSource.StartsWith(".,"))
				{
					tmpSqlConnection.DataSource = tmpSqlConnection.DataSource.Replace(".,","127.0.0.1,");
				}
				var decryptUserId = EVMETOR.Food.Middleware.Utils.SIEncrypt.DESDecrypt(tmpSqlConnection.UserID);
				var decryptPassword = EVMETOR.Food.Middleware.Utils.SIEncrypt.DESDecrypt(tmpSqlConnection.Password);
				// When decryption gives a blank result, the configured value stays in place.
				if (!string.IsNullOrWhiteSpace(decryptUserId)) tmpSqlConnection.UserID = decryptUserId;
                if (!string.IsNullOrWhiteSpace(decryptPassword)) tmpSqlConnection.Password = decryptPassword;
                mySqlDataSource = tmpSqlConnection.ConnectionString; 
                DESDecryptConStr = mySqlDataSource;
            }

            // db and db_local are separate connection objects over the same string, and neither is
            // opened here.
            db = new SqlConnection(mySqlDataSource);
            db_local = new SqlConnection(mySqlDataSource);
        }

        /// <summary>
        /// Each call returns a new, unopened connection, and disposing it is left to the caller.
        /// </summary>
        protected IDbConnection ConnectionFactory()
        {
            return new SqlConnection(DESDecryptConStr);
        }

        private static ConnectionStringSettings _defaultConnectString = ConfigurationManager.ConnectionStrings["DefaultConnection"];

        private static ConnectionStringSettings _dbConnectString = ConfigurationManager.ConnectionStrings["db_connection"];
    }
}
