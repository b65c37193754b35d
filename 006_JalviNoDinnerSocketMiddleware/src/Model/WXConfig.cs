/*
 * Two settings shapes for a store's WeChat official-account ordering: WctConfig holds account
 * identity, trial expiry and authorization state, while WCTParamConfig holds the per-store
 * switches, texts and limits for the ordering pages. Every WCTParamConfig property carries a
 * System.ComponentModel DescriptionAttribute whose Chinese text is the only statement of its
 * meaning and unit, and which can be read through reflection or TypeDescriptor.
 */
using System;

namespace JalviNo.Dinner.SocketMiddleware.Model
{
    /// <summary>
    /// 微信公众号三层基础配置
    /// </summary>
    public class WctConfig
    {
        /// <summary>
        /// 门店唯一识别码ID
        /// </summary>
        public string ShopId { get; set; }
        /// <summary>
        /// 公共账号
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 公众账号密码
        /// </summary>
        public string PassWord { get; set; }
        /// <summary>
        /// 手机号码
        /// </summary>
        public string PhoneNo { get; set; }
        /// <summary>
        /// 试用期到期时间
        /// </summary>
        public DateTime? EndTime { get; set; }
        /// <summary>
        /// 1授权审核中2已授权3未授权
        /// </summary>
        public int AuthState { get; set; }
    }
    /// <summary>
    /// A flat bag of store parameters; an instance created without values has every bool false,
    /// every number zero and every string null, so an unset setting reads as switched off.
    /// </summary>
    public class WCTParamConfig
    {
        [System.ComponentModel.Description("是否强制关注")]
        public bool IsForcedAttention { get; set; }
        /// <summary>
        /// waterfree is the seat-fee amount as a decimal, not an on/off flag like its neighbours.
        /// </summary>
        [System.ComponentModel.Description("餐位费")]
        public decimal waterfree { get; set; }
        [System.ComponentModel.Description("是否允许微信支付")]
        public bool IsCanWxPay { get; set; }
        [System.ComponentModel.Description("是否允许会员支付")]
        public bool IsCanMemberPay { get; set; }
        [System.ComponentModel.Description("会员充值是否显示输入金额框")]
        public bool IsShowInput { get; set; }
        [System.ComponentModel.Description("线上是否只支付")]
        public bool IsOnlyPay { get; set; }
        [System.ComponentModel.Description("默认支付方式")]
        public string DefaultPayWay { get; set; }
        [System.ComponentModel.Description("点菜界面是否显示优惠菜")]
        public bool IsShowFav { get; set; }
        [System.ComponentModel.Description("点菜界面是否显示推荐菜")]
        public bool IsShowRec { get; set; }
        [System.ComponentModel.Description("点菜界面是否菜品单位")]
        public bool IsShowUnit { get; set; }
        /// <summary>
        /// The unit is minutes per the description, whereas EmpBindTableCacheTime below is in hours
        /// and is decimal, so fractional hours are possible; convert before comparing the two.
        /// </summary>
        [System.ComponentModel.Description("多人点餐缓存自动清除间隔（分）")]
        public int WebSocktCacheTime { get; set; }
        [System.ComponentModel.Description("只有扫码结算的时候才显示总额")]
        public bool IsShowTotalAmt { get; set; }
        [System.ComponentModel.Description("服务员认领桌台有效期（小时）")]
        public decimal EmpBindTableCacheTime { get; set; }
        /// <summary>
        /// Version, layout and colour settings are free strings, and this type accepts any value.
        /// </summary>
        [System.ComponentModel.Description("UI版本")]
        public string UIVersion { get; set; }
        [System.ComponentModel.Description("显示大类小类")]
        public string ShowItemType { get; set; }
        [System.ComponentModel.Description("点餐主题颜色")]
        public string ThemeColor { get; set; }
        [System.ComponentModel.Description("显示打包按钮")]
        public bool IsPack { get; set; }
        [System.ComponentModel.Description("菜品默认图片")]
        public string DefaultDishImg { get; set; }
        [System.ComponentModel.Description("门店营业时间简介")]
        public string BusinessHours { get; set; }
        [System.ComponentModel.Description("登录后才能点餐")]
        public bool IsMustLoginForOrder { get; set; }
        [System.ComponentModel.Description("充值自定义文字")]
        public string RechangeDesc { get; set; }
        /// <summary>
        /// Per-order cap on special-price dish portions, held as an int that is zero when unset.
        /// </summary>
        [System.ComponentModel.Description("特价菜品每单份数")]
        public int SpecPriceCount { get; set; }
  
        [System.ComponentModel.Description("菜品类别布局")]
        public string DishCategoryLayout { get; set; }
        [System.ComponentModel.Description("菜品布局")]
        public string DishLayout { get; set; }
        [System.ComponentModel.Description("点餐顶部图片")]
        public string DianCanTopImg { get; set; }
        [System.ComponentModel.Description("点餐门店Logo")]
        public string DianCanLogo { get; set; }
        [System.ComponentModel.Description("点餐推送消息图片")]
        public string DianCanWxSendImg { get; set; }
        /// <summary>
        /// The description chooses between the store's payment account and the head-office account,
        /// but the value is a plain string, so this type does not fix the accepted spellings.
        /// </summary>
        [System.ComponentModel.Description("点餐充值使用门店支付账号/总部支付账号")]
        public string DianCanChongZhiEvmetorPayType { get; set; }
        /// <summary>
        /// Also a string, unlike the neighbouring on/off settings that are bool.
        /// </summary>
        [System.ComponentModel.Description("点餐允许充值")]
        public string DianCanCanChongZhi { get; set; }

        [System.ComponentModel.Description("AcmePay公众号支付")]
        public bool EvmetorPayWxIsOpen { get; set; }
        /// <summary>
        /// The description, not the name, gives this flag's sense: it is the switch for closing
        /// ordering.
        /// </summary>
        [System.ComponentModel.Description("关闭点餐")]
        public bool DianCanIsRecOrder { get; set; }
        [System.ComponentModel.Description("是否显示会员价")]
        public bool showMPrie { get; set; }
        [System.ComponentModel.Description("点餐备注")]
        public string DianCanRemarkOptions { get; set; }
        [System.ComponentModel.Description("显示去结账按钮")]
        public bool ShowGotoCheckOutBtn { get; set; }

        [System.ComponentModel.Description("点餐首页不在线提示信息")]
        public string OfflineMsg { get; set; }

        [System.ComponentModel.Description("菜品劵最大使用数量")]
        public int DishTicketUseMaxCount { get; set; }
        [System.ComponentModel.Description("显示货币符号")]
        public bool showCurrencySymbol { get; set; }
        [System.ComponentModel.Description("点餐页面数据刷新时间点")]
        public string DishRefresTimePoint { get; set; }
        [System.ComponentModel.Description("积分抵扣是否默认选中")]
        public bool IntDucSwitchDefault { get; set; }
        [System.ComponentModel.Description("点餐用原价下单")]
        public bool IsUseOPrice { get; set; }
        /// <summary>
        /// Its description speaks of hiding the order remark.
        /// </summary>
        [System.ComponentModel.Description("隐藏点餐备注")]
        public bool DisplayRemark { get; set; }
        [System.ComponentModel.Description("点餐是否能使用会员")]
        public bool DisplayMember { get; set; }
        /// <summary>
        /// The description asks whether members can register, phrased positively although the name
        /// is negative, so check the description before setting it.
        /// </summary>
        [System.ComponentModel.Description("点餐是否能注册会员")]
        public bool NotCanRegMember { get; set; }
        /// <summary>
        /// Link validity, with no unit given in the description.
        /// </summary>
        [System.ComponentModel.Description("点餐链接有效期")]
        public int ScanLinkTime { get; set; }
        /// <summary>
        /// Its description speaks of blocking the recharge button on the ordering page.
        /// </summary>
        [System.ComponentModel.Description("点餐界面屏蔽充值按钮")]
        public bool DisplayRechargeBtn { get; set; }
        [System.ComponentModel.Description("是否允许混合支付")]
        public bool MultiPay { get; set; }

        /// <summary>
        /// A string rather than a bool, so callers must agree on its values.
        /// </summary>
        [System.ComponentModel.Description("会员支付时不允许用劵")]
        public string MemberPayNotCanUseCoupons { get; set; }

        /// <summary>
        /// Up to three opening windows are held as start and end string pairs, and this type does
        /// not constrain the time format.
        /// </summary>
        [System.ComponentModel.Description("开始营业时间1")]
        public string BusinessHoursStart1 { get; set; }
        [System.ComponentModel.Description("结束营业时间1")]
        public string BusinessHoursEnd1 { get; set; }

        [System.ComponentModel.Description("开始营业时间2")]
        public string BusinessHoursStart2 { get; set; }
        [System.ComponentModel.Description("结束营业时间2")]
        public string BusinessHoursEnd2 { get; set; }

        [System.ComponentModel.Description("开始营业时间3")]
        public string BusinessHoursStart3 { get; set; }
        [System.ComponentModel.Description("结束营业时间3")]
        public string BusinessHoursEnd3 { get; set; }

        /// <summary>
        /// Per its description, this limits pay-after-meal to the checkout code printed on the
        /// pre-printed bill.
        /// </summary>
        [System.ComponentModel.Description("餐后支付只能扫预打单结账码结账")]
        public bool IsOnlyCanPayByJZCode { get; set; }

        [System.ComponentModel.Description("经营证照")]
        public string BusinessLicenseImg { get; set; }

        [System.ComponentModel.Description("扫码点餐版本")]
        public string ScanCodeVersion { get; set; }
    }
}
