namespace JalviNo.Dinner.Store.Middleware.Models
{
    public enum ProductType : byte
    {
        Retail = 0,
        Restaurant = 1,
        RetailPro = 10
    }
}

namespace JalviNo.Dinner.Store.Middleware
{
    /// <summary>
    /// Bit flags, one bit per day; All 127 is the sum 1+2+...+64, so days can be combined with
    /// OR.
    /// </summary>
    public enum RestaurantDayOfWeek : byte
    {
        All = 127,
        Sunday = 1,
        Monday = 2,
        Tuesday = 4,
        Wednesday = 8,
        Thursday = 16,
        Friday = 32,
        Saturday = 64
    }

    public enum LogStatus : byte
    {
        打印正常 = 0,
        打印异常 = 7,
        保存失败 = 9
    }
    public enum ItemFont : byte
    {
        /// <summary>
        /// Each font has its own value, so the fonts can be told apart once stored.
        /// </summary>
        标准字体 = 0,
        小字体 = 2,
        大字体 = 1
    }

    /// <summary>
    /// 表示打印云平台
    /// </summary>
    public enum CloudPlatform : byte
    {
        /// <summary>
        /// 新页打印机
        /// </summary>
        Feieyun = 1,
        /// <summary>
        /// 佳博打印机
        /// </summary>
        Jiabo = 2
    }

    /// <summary>
    /// 表示订单来源
    /// </summary>
    public enum CloudSource:byte
    {
        /// <summary>
        /// 订单来源味销通
        /// </summary>
        Wct = 0,
        /// <summary>
        /// The value is stored as a byte, so new sources must stay below 256.
        /// </summary>
        Wm = 1
    }
}
