/*
 * Dapper.Contrib entity for the yunx_store_bind_oper table, linking a tenant and branch to an sxid
 * and an openId.
 */
namespace JalviNo.Dinner.Store.Middleware.Models
{
    using Dapper.Contrib.Extensions;

    /// <summary>
    /// Store账户与员工绑定
    /// </summary>
    [Table("yunx_store_bind_oper")]
    public class YunxStoreBindOper
    {
        /// <summary>
        /// [Key] marks Id as database-generated, so Contrib's Insert leaves it out and returns the
        /// new ID.
        /// </summary>
        [Key]
        public long Id { get; set; }

        public long TenantId { get; set; }

        public long BranchId { get; set; }

        /// <summary>
        /// 账户编号
        /// </summary>
        public string sxid { get; set; }
        /// <summary>
        /// 小程序openid
        /// </summary>
        public string openId { get; set; }
    }
}
