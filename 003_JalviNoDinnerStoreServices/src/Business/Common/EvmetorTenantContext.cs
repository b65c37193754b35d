/*
 * Keeps the current tenant store in the ASP.NET session behind a lazily created shared instance
 * that holds no data itself, so each request sees its own session.
 */
using JalviNo.Dinner.Store.Middleware.Models;
using System.Web;

namespace JalviNo.Dinner.Store.Services.Business.Common
{
    /// <summary>
    /// 网站会话上下文
    /// </summary>
    public class EvmetorTenantContext
    {
        private static readonly object _syncLock = new object();
        private static EvmetorTenantContext _instance = null;
        /// <summary>
        /// 获取当前Http上下文
        /// </summary>
        public static HttpContext Context => HttpContext.Current;

        /// <summary>
        /// 获取当前会话上下文实例
        /// </summary>
        public static EvmetorTenantContext Current => EvmetorTenantContext.Instance();

        /// <summary>
        /// 获取单一实例
        /// </summary>
        /// <returns></returns>
        public static EvmetorTenantContext Instance()
        {
            // Double-checked locking: the inner test stops two threads that both saw null from
            // each creating an instance.
            if (_instance == null)
            {
                lock (_syncLock)
                {
                    if (_instance == null)
                    {
                        _instance = new EvmetorTenantContext();
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// 当前租户信息
        /// </summary>
        public TenantShard Tenant
        {
            get
            {
                try
                {
                    // Without a request or session state, null is returned; a stored value of
                    // another type also gives null through the as cast.
                    if (EvmetorTenantContext.Context == null || EvmetorTenantContext.Context.Session == null)
                    {
                        return null;
                    }
                    return EvmetorTenantContext.Context.Session["SESSION_CURRENT_TENANT_STORE"] as TenantShard;
                }
                catch
                {
                    return null;
                }
            }
            set
            {
                // Needs an active request with session state; otherwise this throws, unlike the
                // getter.
                EvmetorTenantContext.Context.Session["SESSION_CURRENT_TENANT_STORE"] = value;
            }
        }
    }
}
