/*
 * Resolves the SQL Server connection string for a tenant's own database and falls back to a
 * default string. The default is Base64-decoded from the "issESHOP5" configuration entry. The
 * tenant ID comes from the constructor, or from the current tenant context when none was given. A
 * tenant's shard record is read from the component cache and, on a miss, fetched from the platform
 * API. Only a shard with both a server and a database name produces a tenant string. Otherwise,
 * and for tenant IDs of zero or less, the default is returned.
 */
using System;
using System.Configuration;
using System.Text;
using JalviNo.Dinner.Store.Services.Business.Common;
using JalviNo.Dinner.Store.Services.Common;
using JalviNo.Dinner.Store.Middleware.Models;
using System.Net.Http;

namespace JalviNo.Dinner.Store.Services
{
    /// <summary>
    /// 租户数据库连接池（分库）
    /// </summary>
    public class DbPools
    {
        /// <summary>
        /// 租户ID路由
        /// </summary>
        public const string TENANT_ID_SHARD_KEY = "Store_Tenant_ID_Shard_{0}";


		/// <summary>
		/// 租户ID路由 产品数据直连
		/// </summary>
		public const string CACHE_PRODUCT_DATADIRECT = "Store_Sys_Products_Datadirect_{0}";



		/// <summary>
		/// 连接字符串
		/// </summary>
		const string _connStr = "Data Source={0};Initial Catalog={1};MultipleActiveResultSets=True;" +
           "User ID={2};Password={3};Pooling=true;Max Pool Size = 512;";

        /// <summary>
        /// 默认连接池名称
        /// </summary>
        string _defaultDbConextName = Encoding.ASCII.GetString(Convert.FromBase64String(ConfigurationManager.ConnectionStrings["issESHOP5"].ConnectionString));

        /// <summary>
        /// -1 means no tenant has been chosen yet, and BuildConnectionString fills it in from the
        /// tenant context.
        /// </summary>
        long _tenantId = -1;

        public DbPools()
        {

        }

        public DbPools(long tenantId)
        {
            _tenantId = tenantId;
        }
        /// <summary>
        /// 获取当前租户连接字符串
        /// </summary>
        public string ConnectionString
        {
            get
            {
                // The string is rebuilt on every read, so until a positive ID is stored it follows
                // the tenant context as it is at that moment.
                return BuildConnectionString();
            }
        }

        public string ConnectionStringLocal
        {
            get
            {
                // Returns the default string for every tenant.
                return _defaultDbConextName;
            }
        }
        private string BuildConnectionString()
        {
            // Once a positive ID is set, here or in the constructor, the instance keeps it and
            // stops consulting the context.
            _tenantId = _tenantId > 0 ? _tenantId : EvmetorTenantContext.Current.Tenant != null ? EvmetorTenantContext.Current.Tenant.Id : _tenantId;
            if (_tenantId <= 0) return _defaultDbConextName;
            return BuildConnectionString(_tenantId);
        }
        private string BuildConnectionString(long tenantId)
        {
            if (tenantId <= 0)
                return _defaultDbConextName;
            TenantShard tenantShard = null;
            tenantShard = ComponentCache.Instance.Get<TenantShard>(string.Format(TENANT_ID_SHARD_KEY, tenantId));
            if (tenantShard == null)
            {
                // Whatever comes back is written to the cache, even if it is null.
                tenantShard = ApiHelper.Get<TenantShard>(Api.Platform, $"Tenant/GetTenantShard/?id={tenantId}");
                ComponentCache.Instance.Set(string.Format(TENANT_ID_SHARD_KEY, _tenantId), tenantShard);
            }
            // Example: server "db1" and database "Shop" give "Data Source=db1;Initial
            // Catalog=Shop;…" with the shard's user and password, MARS enabled, and a pool capped
            // at 512 connections.
            if (tenantShard != null && tenantShard.DatabaseServer != null && !string.IsNullOrWhiteSpace(tenantShard.DatabaseServer.Server) && !string.IsNullOrWhiteSpace(tenantShard.DatabaseServer.DataBaseName))
                return string.Format(_connStr, tenantShard.DatabaseServer.Server, tenantShard.DatabaseServer.DataBaseName, tenantShard.DatabaseServer.UserId, tenantShard.DatabaseServer.Pwd);
            return _defaultDbConextName;
        }
    }
}
