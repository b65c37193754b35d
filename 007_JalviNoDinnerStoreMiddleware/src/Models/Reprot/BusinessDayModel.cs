namespace JalviNo.Dinner.Store.Middleware.Models.Reprot
{
    using System.Collections;

    /// <summary>
    /// 营业日报
    /// </summary>
    public class BusinessDayModel
    {
        /// <summary>
        /// Sets each figure to zero with two decimal places. 0.00M keeps a scale of two, so it
        /// prints as 0.00 rather than 0. BrancBothAmt is not set here and keeps the plain default
        /// of 0.
        /// </summary>
        public BusinessDayModel()
        {
            // Series is typed object but starts as an empty ArrayList, so a caller may replace it
            // with any shape. Categories stays an ArrayList.
            this.Series = new ArrayList();
            this.Categories = new ArrayList();
            this.BusinessAmt = 0.00M;
            this.VipCostRate = 0.00M;
            this.Profits = 0.00M;
            this.ProfitsRate = 0.00M;
            this.BrancBothProfitsRate = 0.00M;
            this.GuestPrice = 0.00M;
            this.VipGuestPrice = 0.00M;
            this.NoVipGuestPrice = 0.00M;
            // The head counts are int and start at 0. The per-guest figures are separate decimal
            // fields and are not computed from these counts here.
            this.GustNum = 0;
            this.DayGustNum = 0;
            this.BrancBothGustNum = 0;
            this.VipGustNum = 0;
            this.NoVipGustNum = 0;
            this.CardCumulativeDeposit = 0.00M;
            this.AliPayAmt = 0.00M;
            this.WxPayAmt = 0.00M;
            this.CashAmt = 0.00M;
            this.EvmetorPayAmt = 0.00M;
            this.YunPayAmt = 0.00M;
            this.CashCumulativeAmt = 0.00M;
            this.PosIncome = 0.00M;
            this.CardSaveAmt = 0.00M;
            this.PreferentialTotalAmt = 0.00M;
            this.VipDiscountAmt = 0.00M;
            this.MoLing = 0.00M;
            this.MoLing = 0.00M;
        }

        /// <summary>
        /// 营业趋势
        /// </summary>
        public object Series { get; set; }

        /// <summary>
        /// Holds untyped elements. Nothing here checks that Categories and Series have matching
        /// lengths.
        /// </summary>
        public ArrayList Categories {get;set;}

        /// <summary>
        ///菜品营业额
        /// </summary>
        public decimal BusinessAmt { get; set; }

        /// <summary>
        /// 菜品会员成本比
        /// </summary>
        public decimal VipCostRate { get; set; }

        /// <summary>
        /// 菜品两店成本比
        /// </summary>
        public decimal BrancBothAmt { get; set; }

        /// <summary>
        /// 总利润
        /// </summary>
        public decimal Profits { get; set; }

        /// <summary>
        /// 总利润实际占比
        /// </summary>
        public decimal ProfitsRate { get; set; }

        /// <summary>
        /// 两店核算利润率
        /// </summary>
        public decimal BrancBothProfitsRate { get; set; }

        /// <summary>
        /// 人均消费
        /// </summary>
        public decimal GuestPrice { get; set; }

        /// <summary>
        /// 会员人均
        /// </summary>
        public decimal VipGuestPrice { get; set; }

        /// <summary>
        ///散客人均
        /// </summary>
        public decimal NoVipGuestPrice { get; set; }

        /// <summary>
        /// 总客数
        /// </summary>
        public int GustNum { get; set; }

        /// <summary>
        /// 日均消废客数
        /// </summary>
        public int DayGustNum { get; set; }

        /// <summary>
        /// 两店核算总客数
        /// </summary>
        public int BrancBothGustNum { get; set; }

        /// <summary>
        /// 会员消废客数
        /// </summary>
        public int VipGustNum { get; set; }

        /// <summary>
        /// 散客消费客数
        /// </summary>
        public int NoVipGustNum { get; set; }

        /// <summary>
        /// 充值储值
        /// </summary>
        public decimal CardCumulativeDeposit { get; set; }

        /// <summary>
        /// 支付宝收入
        /// </summary>
        public decimal AliPayAmt { get; set; }
        /// <summary>
        /// 微信收入
        /// </summary>
        public decimal WxPayAmt { get; set; }

        /// <summary>
        /// 现金收入
        /// </summary>
        public decimal CashAmt { get; set; }
        /// <summary>
        /// 员工卡支付收入
        /// </summary>
        public decimal EvmetorPayAmt { get; set; }
        /// <summary>
        /// 挂账支付收入
        /// </summary>
        public decimal YunPayAmt { get; set; }
        /// <summary>
        /// 现金
        /// </summary>
        public decimal CashCumulativeAmt { get; set; }
        /// <summary>
        /// 刷卡收入
        /// </summary>
        public decimal PosIncome { get; set; }
        /// <summary>
        /// 会员卡储值余额
        /// </summary>
        public decimal CardSaveAmt { get; set; }

        /// <summary>
        /// 优免合计
        /// </summary>
        public decimal PreferentialTotalAmt { get; set; }

        /// <summary>
        /// 会员优惠
        /// </summary>
        public decimal VipDiscountAmt { get; set; }

        /// <summary>
        /// 抹零
        /// </summary>
        public decimal MoLing { get; set; }
    }
}
