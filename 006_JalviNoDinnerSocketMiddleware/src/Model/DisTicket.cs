namespace JalviNo.Dinner.SocketMiddleware.Model
{
    /// <summary>
    /// int_id is a string here, while other models hold int_id as an int. Convert it when passing
    /// between them.
    /// </summary>
    public class DisTicket
    {
        /// <summary>
        /// 用户信息
        /// </summary>
        public string memberno { get; set; }

        /// <summary>
        /// 发劵号码
        /// </summary>
        public string dishfavno { get; set; }

        /// <summary>
        /// 劵键值
        /// </summary>
        public string int_id { get; set; }

        /// <summary>
        /// 发放单号
        /// </summary>
        public string payno { get; set; }

        /// <summary>
        /// 门店
        /// </summary>
        public string branchno { get; set; }
    }
}
