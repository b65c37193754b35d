using System;

namespace JalviNo.Dinner.Store.Middleware.Extend
{
    /// <summary>
    /// 配置项模型 布尔 如果Name为空代表使用字段名
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class SettingEnabledAttribute : Attribute
    {
        /// <summary>
        /// 配置项模型 布尔
        /// </summary>
        /// <param name="groupName">分组名称</param>
        /// <param name="name">值 为空代表比较字段名</param>
        public SettingEnabledAttribute(string groupName, string name = "")
        {
            // GroupName is the dictionary key shared by all flags in the group; an empty GroupName
            // makes the flag ignored.
            this.GroupName = groupName;
            // An empty Name means the flag is matched by property name when saving.
            Name = name;
        }
        public virtual string GroupName { get; set; }
        public virtual string Name { get; set; }
    }
}
