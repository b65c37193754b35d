namespace JalviNo.Dinner.Store.Middleware.Models
{
    /// <summary>
    /// 三叉戟统计时间字段区分
    /// </summary>
   public enum JalvinoPayStatType
    {
        /// <summary>
        /// 商户主键
        /// </summary>
        合作商 = 52,
        /// <summary>
        /// 门店主键
        /// </summary>
        门店 = 53,
        /// <summary>
        /// 操作员
        /// </summary>
        订餐人 = 54,

        /// <summary>
        /// 门店操作员
        /// </summary>
        门店和订餐人 = 5001
    }


    /// <summary>
    /// 返回码
    /// </summary>
    public enum JalvinoPayReturnCode
    {
        /// <summary>
        /// 成功
        /// </summary>
        Sucsess = 1000,
        /// <summary>
        /// 失败
        /// </summary>
        Error = 1005
    }



    /// <summary>
    /// Bit values 1, 2 and 4, so payment methods can be combined with OR.
    /// </summary>
    public enum JalvinoPayPayway : byte
    {
        WX = 1,
        ALI = 2,
        UNIONPAY = 4,
    }
}
