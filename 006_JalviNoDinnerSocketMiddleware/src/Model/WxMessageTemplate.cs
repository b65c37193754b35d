namespace JalviNo.Dinner.SocketMiddleware.Model
{
    /// <summary>
    /// Template payload with up to nine keyword slots. Slots that are left unused stay null.
    /// </summary>
    public class WxMessageTemplate
    {
        /// <summary>
        /// 门店ID
        /// </summary>
        public string shopId { get; set; }
        /// <summary>
        /// 平台ID
        /// </summary>
        public string jalvinoId { get; set; }
        /// <summary>
        /// 模板编号
        /// </summary>
        public string templateNo { get; set; }
        /// <summary>
        /// 模板ID
        /// </summary>
        public string tempno { get; set; }
        /// <summary>
        /// 详细信息
        /// </summary>
        public string first { get; set; }
        /// <summary>
        /// 关键字1
        /// </summary>
        public string keyword1 { get; set; }
        /// <summary>
        /// 关键字2
        /// </summary>
        public string keyword2 { get; set; }
        /// <summary>
        /// 关键字3
        /// </summary>
        public string keyword3 { get; set; }
        /// <summary>
        /// 关键字4
        /// </summary>
        public string keyword4 { get; set; }
        /// <summary>
        /// 关键字5
        /// </summary>
        public string keyword5 { get; set; }
        /// <summary>
        /// 关键字6
        /// </summary>
        public string keyword6 { get; set; }
        /// <summary>
        /// 关键字7
        /// </summary>
        public string keyword7 { get; set; }
        /// <summary>
        /// 关键字8
        /// </summary>
        public string keyword8 { get; set; }
        /// <summary>
        /// 关键字9
        /// </summary>
        public string keyword9 { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 门店ID
        /// </summary>
        public string branchid { get; set; }
    }
    /// <summary>
    /// Adds the official account appid and a page path to the base template.
    /// </summary>
    public class CloudMessageTemplate:WxMessageTemplate
    {
        /// <summary>
        /// 公众号APPID
        /// </summary>
        public string appid { get; set; }
        /// <summary>
        /// 点餐页面ID
        /// </summary>
        public string pagepath { get; set; }
    }

    /// <summary>
    /// appid and pagepath match the fields of CloudMessageTemplate.
    /// </summary>
    public class AppLink
    {
        public string appid { get; set; }
        public string pagepath { get; set; }
    }

    /// <summary>
    /// Queued message record. io_flag holds the send state as an int.
    /// </summary>
    public class WxSendMessage
    {
        /// <summary>
        /// 记录号
        /// </summary>
        public int int_id { get; set; }
        /// <summary>
        /// 微信OPENID
        /// </summary>
        public string openid { get; set; }
        /// <summary>
        /// 消息类型
        /// </summary>
        public string ch_type { get; set; }
        /// <summary>
        /// 模板编号
        /// </summary>
        public string templateNo { get; set; }
        /// <summary>
        /// 模板ID
        /// </summary>
        public string vch_title { get; set; }
        /// <summary>
        /// 详细信息
        /// </summary>
        public string vch_first { get; set; }
        /// <summary>
        /// 关键字1
        /// </summary>
        public string keyword1 { get; set; }
        /// <summary>
        /// 关键字2
        /// </summary>
        public string keyword2 { get; set; }
        /// <summary>
        /// 关键字3
        /// </summary>
        public string keyword3 { get; set; }
        /// <summary>
        /// 关键字4
        /// </summary>
        public string keyword4 { get; set; }
        /// <summary>
        /// 关键字5
        /// </summary>
        public string keyword5 { get; set; }
        /// <summary>
        /// 关键字6
        /// </summary>
        public string keyword6 { get; set; }
        /// <summary>
        /// 关键字7
        /// </summary>
        public string keyword7 { get; set; }
        /// <summary>
        /// 关键字8
        /// </summary>
        public string keyword8 { get; set; }
        /// <summary>
        /// 关键字9
        /// </summary>
        public string keyword9 { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 金额
        /// </summary>
        public decimal num_value { get; set; }
        /// <summary>
        /// 消息状态
        /// </summary>
        public int io_flag { get; set; }
    }
}
