namespace JalviNo.Dinner.Store.Middleware.Models
{
    using System.Collections.Generic;

    /// <summary>
    /// 快餐权限管理返回值
    /// </summary>
    public class Permissions
    {
        /// <summary>
        /// The lowercase names title, code and level are emitted as written under default JSON
        /// naming, so renaming them changes the returned field names.
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 权限名称
        /// </summary>							
        public string title { get; set; }
        /// <summary>
        /// 权限编码
        /// </summary>							
        public string code { get; set; }
        /// <summary>
        /// 层级
        /// </summary>							
        public List<PermissionsItem> level { get; set; }
    }
}
