namespace JalviNo.Dinner.Store.Middleware.Models
{
    /// <summary>
    /// A WeChat template message, posted as JSON to the message server: templateNo picks the template.
    /// </summary>
    public class WxMessageTemplate
    {
        public string shopId { get; set; }
        public string jalvinoId { get; set; }
        public string templateNo { get; set; }
        public string first { get; set; }
        public string keyword1 { get; set; }
        public string keyword2 { get; set; }
        public string keyword3 { get; set; }
        public string keyword4 { get; set; }
        public string remark { get; set; }
    }
}
