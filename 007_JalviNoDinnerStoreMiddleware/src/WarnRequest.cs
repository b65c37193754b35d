/*
 * Stock warning request carrying a list of Models.WarnModel items alongside the RequestBase
 * fields.
 */
using System.Collections.Generic;

namespace JalviNo.Dinner.Store.Middleware
{
    /// <summary>
    /// 库存预警参数
    /// </summary>
    public class WarnRequest : RequestBase
    {
        public List<Models.WarnModel> Items { get; set; }
    }
}
