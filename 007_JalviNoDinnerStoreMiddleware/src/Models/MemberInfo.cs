using System;

namespace JalviNo.Dinner.Store.Middleware.Models
{
    /// <summary>
    /// 会员信息
    /// </summary>
    public class MemberInfo
    {
        /// <summary>
        /// 64-bit database key.
        /// </summary>
        public Int64 Id { get; set; }
        /// <summary>
        /// 会员名称
        /// </summary>
        public String  MemberName { get; set; }
         /// <summary>
        /// 会员卡号
        /// </summary>
        public String Code { get; set; }
        /// <summary>
        /// 会员类型
        /// </summary>
        public String CategoryId { get; set; }
        /// <summary>
        /// 联系方式
        /// </summary>
        public String Phone { get; set; }
        /// <summary>
        /// 剩余积分
        /// </summary>
        public decimal RemainScore { get; set; }
        /// <summary>
        /// 账户余额
        /// </summary>
        public decimal SavingRemainAmt { get; set; }
        
         
    }
}
