namespace JalviNo.Dinner.SocketMiddleware.Model
{
    /// <summary>
    /// Default and Value are plain bools, so an absent key reads as false.
    /// </summary>
    public class TicketTypeSetting
    {
        /// <summary>
        /// 劵类型
        /// </summary>
        public string typeno { get; set; }

        /// <summary>
        /// 劵名称
        /// </summary>
        public string typename { get; set; }
        /// <summary>
        /// 是否默认
        /// </summary>
        public bool Default { get; set; }
        /// <summary>
        /// 是否需要输入
        /// </summary>
        public bool Value { get; set; }
        /// <summary>
        /// shopid scopes the setting to one shop.
        /// </summary>
        public string shopid { get; set; }
        /// <summary>
        /// 支付后
        /// </summary>
        public int category { get; set; }
    }
}
