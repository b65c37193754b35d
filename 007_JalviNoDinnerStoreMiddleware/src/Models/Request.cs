/*
 * APIResult is the envelope returned by API methods, and three methods fill it in. ErrorToCode and
 * Error mark a failure, and Success marks success and stores the payload. ModelBase carries the
 * request fields common to these calls.
 */
namespace JalviNo.Dinner.Store.Middleware.Models
{
    using Common;
    using System;

    /// <summary>
    /// API方法返回类
    /// </summary>
    public class APIResult
    {
        /// <summary>
        /// 错误码
        /// </summary>
        public EnumCode Code { get; set; }

        /// <summary>
        /// 返回数据
        /// </summary>
        public object Data { get; set; }

        /// <summary>
        /// 消息
        /// </summary>
        public string Msg { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool State { get; set; }

        /// <summary>
        /// Msg becomes the enum member's name. Data is not touched, so a value set earlier stays in
        /// the result.
        /// </summary>
        public void ErrorToCode(EnumCode code)
        {
            this.State = false;
            this.Code = code;
            this.Msg = code.ToString();
        }

        /// <summary>
        /// Msg is cleared to null and Data is replaced, even when obj is null.
        /// </summary>
        public void Success(object obj)
        {
            this.State = true;
            this.Code = EnumCode.操作成功;
            this.Msg = null;
            this.Data = obj;
        }

        /// <summary>
        /// obj must not be null, because ToString is called on it. As in ErrorToCode, Data is left
        /// as it was.
        /// </summary>
        public void Error(object obj)
        {
            this.State = false;
            this.Code = EnumCode.操作失败;
            this.Msg = obj.ToString();
        }

    }
    /// <summary>
    /// 接口基类
    /// </summary>
    public class ModelBase
    {
        public string operid { get; set; } //操作员ID
        public string branchno { get; set; } //门店ID--linkid
        public string token { get; set; }
        public string tenantId { get; set; }
        public string dishId { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string MasterId { get; set; }//账单主键ID
        public string Type { get; set; }//支付方式扫码支付1
        /// <summary>
        /// 操作方式Insert,Update,Delete
        /// </summary>
        public string DoType { get; set; }

        /// <summary>
        /// 获取时间信息
        /// </summary>
        public string TimeStr { get; set; }

        public string OpenId { get; set; }

    }
}
