/*
 * Dapper.Contrib table mappings for a top-up gift promotion: a sheet row, its tier rows pairing an
 * amount saved with the money and points given, and its branch rows. The last two each carry
 * TenantId and MasterId beside their own Id.
 */
using Dapper.Contrib.Extensions;
using System;

namespace JalviNo.Dinner.Store.Middleware.Entities
{
    /// <summary>
    /// 活动门店关联表
    /// </summary>
    [Table("SavingGiftBranches")]
    public class SavingGiftBranches
    {
        /// <summary>
        /// With no [Key] attribute, Dapper.Contrib treats the property named Id as the key, and it
        /// does the same in each class here.
        /// </summary>
        public int Id { get; set; }
        public int TenantId { get; set; }
        public int MasterId { get; set; }
        public int BranchId { get; set; }

    }
    /// <summary>
    /// 活动详情表
    /// </summary>
    [Table("SavingGiftDetails")]
    public class SavingGiftDetails
    {
        public int Id { get; set; }
        public int TenantId { get; set; }
        public int MasterId { get; set; }
        public decimal SavingAmount { get; set; }
        public decimal GiftMoney { get; set; }
        public decimal GiftScore { get; set; }
        public int Status { get; set; }
        public int StopManId { get; set; }
        /// <summary>
        /// Nullable, so a detail row can be stored with no stop date.
        /// </summary>
        public DateTime? StopDate { get; set; }
    }
    /// <summary>
    /// 活动表
    /// </summary>
    [Table("SavingGiftSheets")]
    public class SavingGiftSheets
    {
        public int Id { get; set; }
        public int TenantId { get; set; }
        public string Name { get; set; }
        public string MemberCategoryId { get; set; }
        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }
        public int Week { get; set; }
        public int Status { get; set; }
        public string OperId { get; set; }
        public DateTime OperDate { get; set; }
        public string Memo { get; set; }
        public int GiftType { get; set; }
        public int IsMultiple { get; set; }
    }
}
