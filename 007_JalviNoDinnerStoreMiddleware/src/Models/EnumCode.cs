using System.ComponentModel;

namespace JalviNo.Dinner.Store.Middleware.Models
{
    /// <summary>
    /// 状态码
    /// </summary>
    public enum EnumCode
    {
        /// <summary>
        /// Success is 0 and failures are negative; 401 is the exception, matching HTTP
        /// Unauthorized.
        /// </summary>
        传入参数不能为空 = -10000,
        操作失败 = -1,
        操作成功 = 0,
        提示 = -9999,
        调试 = -9998,
        用户不存在或密码错误 = -10001,
        用户没有门店操作权限 = -10002,
        暂无数据 = -10003,
        订单已收货 = -10004,
        Token验证失败 = 401
    }

    /// <summary>
    /// 收银权限
    /// </summary>
    public enum PosOperatorGrant
    {
         /// <summary>
         /// "所有收银权限"
         /// </summary>
        [Description("所有收银权限")]
        All = 134210527,

        /// <summary>
        /// "改价权限"
        /// </summary>
        [Description("改价权限")]
        ChangePrice = 1,
        /// <summary>
        /// "单品折扣"
        /// </summary>
        [Description("单品折扣")]
        DiscountOne = 2,
        /// <summary>
        /// "整单折扣"
        /// </summary>
        [Description("整单折扣")]
        DiscountBill = 4,
        /// <summary>
        /// "交易查询"
        /// </summary>
        [Description("交易查询")]
        QueryBill = 8,//交易列表按操作员
        /// <summary>
        /// "退单",
        /// </summary>
        [Description("退单")]
        ReturnItem = 16,
        /// <summary>
        /// "开钱箱",
        /// </summary>
        [Description("开钱箱")]
        OpenCashBox = 64,
        /// <summary>
        /// "新增会员",
        /// </summary>
        [Description("新增会员")]
        MemberRegister = 128,
        /// <summary>
        /// "收银对账",
        /// </summary>
        [Description("收银对账")]
        CashierReport = 256,
        /// <summary>
        /// "系统设置",
        /// </summary>
        [Description("系统设置")]
        PosSetting = 512,
        /// <summary>
        /// "会员充值",
        /// </summary>
        [Description("会员充值")]
        MemberSaving = 8192,//会员充值
        /// <summary>
        /// "品项停售",
        /// </summary>
        [Description("品项停售")]
        ItemStopSale = 16384,
        /// <summary>
        /// "品项预销量",
        /// </summary>
        [Description("品项预销量")]
        SetItemExceptSaleQty = 32768,//品项预销量
        /// <summary>
        /// 品项估清
        /// </summary>
        [Description("品项估清")]
        EstimateClearItem = 65536,//品项估清
        /// <summary>
        /// "进入后台",
        /// </summary>
        [Description("进入后台")]
        LoginToWeb = 131072,
        /// <summary>
        /// "结账",
        /// </summary>
        [Description("结账")]
        SettleAccounts = 262144,
        /// <summary>
        /// "查交易-退款",
        /// </summary>
        [Description("查交易-退款")]
        Refund = 524288,
        /// <summary>
        /// "挂单-删除",
        /// </summary>
        [Description("挂单-删除")]
        DeleteBill = 1048576,
        /// <summary>
        /// "上缴金额",
        /// </summary>
        [Description("上缴金额")]
        CheckMoney = 2097152,
        /// <summary>
        /// "重新结算" ,
        /// </summary>
        [Description("重新结算")]
        AntiSettlement = 4194304,
        /// <summary>
        /// "门店筛选"
        /// </summary>
        [Description("门店筛选")]
        BranchAuthorization = 8388608,
        /// <summary>
        /// 品项赠送
        /// </summary>
        [Description("品项赠送")]
        ItemSalePresent = 16777216,
        /// <summary>
        /// 免单
        /// </summary>
        [Description("免单")]
        Exemption = 33554432,
        /// <summary>
        /// 报表
        /// </summary>
        [Description("报表")]
        Report = 67108864
    }
}
