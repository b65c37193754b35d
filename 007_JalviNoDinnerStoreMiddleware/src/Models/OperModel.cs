using System;

namespace JalviNo.Dinner.Store.Middleware.Models
{
    /// <summary>
    /// 工号模型
    /// </summary>
    public class OperModel
    {
        /// <summary>
        /// Database key, distinct from the staff number typed in Code.
        /// </summary>
        public Int64 Id { get; set; }
        /// <summary>
        /// 输入工号
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        ///工号名称
        /// </summary>
        public string Name { get; set; }
    }
}
