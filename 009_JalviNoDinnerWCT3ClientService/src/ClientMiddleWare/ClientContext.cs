using System;

namespace JalviNo.Dinner.WCT3.ClientMiddleWare
{
    /// <summary>
    /// The state of the running helper: cloud addresses, product, helper mode, store database, franchise and the
    /// WCT3 account. Bootup fills it; the forms and services read it.
    /// </summary>
    public class ClientContext
    {
        public static ClientContext Current { get; } = new ClientContext();

        public bool SingleHelper { get; set; }
        public int LocalPort { get; set; }
        public string APIUrl { get; set; }
        public string WebUrl { get; set; }
        public string WebSocketUrl { get; set; }
        public string UserPaltformProductCode { get; set; }
        public string ProductCode { get; set; }
        public OperatingMode OperatingMode { get; set; }
        public string HelperMode { get; set; }
        public string BranchNo { get; set; }
        public string RealBranchNo { get; set; }

        public ClientDBType DBType { get; set; }
        public bool UseOutService { get; set; }
        public string Sq10WebApi { get; set; }
        public string InitialCatalog { get; set; }
        public string ConnectionString { get; set; }

        public string FracnchNo { get; set; }
        public string FracnchName { get; set; }
        public string FracnchEx { get; set; }
        public bool IsFracnchisees { get; set; }

        public string ShopId { get; set; }
        public string ProductType { get; set; }
        public string LockNo { get; set; }
        public bool IsAuthorizeWx { get; set; }
        public int AuthState { get; set; }
        public DateTime? EndTime { get; set; }
        public string wctphoneno { get; set; }
        public string wctpassword { get; set; }
        public string WCTUserMobile { get; set; }
        public string WCTUserName { get; set; }
        public string Password { get; set; }

        public bool Issq10 { get { return ProductCode == "isssq10"; } }
        public bool Isplazav5 { get { return ProductCode == "issplazav5"; } }
    }
}
