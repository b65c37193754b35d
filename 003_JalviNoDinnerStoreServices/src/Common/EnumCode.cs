/*
 * Global result codes: zero is success, negative values mark failures or notices, 401 a failed
 * token check.
 */
namespace JalviNo.Dinner.Store.Services.Common
{
    /// <summary>
    /// 系统全局code
    /// </summary>
    public enum EnumCode
    {
        传入参数不能为空 = -10000,
        操作失败 = -1,
        操作成功 = 0,
        提示 = -9999,
        调试 = -9998,
        用户不存在或密码错误 = -10001,
        用户没有门店操作权限 = -10002,
        暂无数据 = -10003,
        订单已收货 = -10004,
        Token验证失败 = 401,
    }
}
