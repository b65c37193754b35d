using System;

namespace JalviNo.Dinner.WCT3.ClientMiddleWare
{
    /// <summary>
    /// A WCT3 cloud answer: the services' APIResult, under the namespace the helper's start-up code imports.
    /// </summary>
    public class APIResult : JALVINO.BCP.APIResult
    {
    }

    /// <summary>
    /// A WCT3 cloud answer with a typed payload.
    /// </summary>
    public class APIResult<T>
    {
        public bool State { get; set; }
        public int Code { get; set; }
        public string Msg { get; set; }
        public T Data { get; set; }
    }

    /// <summary>
    /// The WCT3 account as the cloud's sign-in answers it.
    /// </summary>
    public class LoginInfo
    {
        public string Shopid { get; set; }
        public string UserName { get; set; }
        public string ProductType { get; set; }
        public int AuthState { get; set; }
        public DateTime? EndTime { get; set; }
        public bool IsAuthorizeWx { get; set; }
        public string LockNo { get; set; }
    }
}
