namespace JalviNo.Dinner.Store.Middleware.Models.Reprot
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 账单统计
    /// </summary>
    public class OrderStatisticalDetailModel
    {
        /// <summary>
        /// Counts and amounts start at 0, but OrderList is left null. This differs from DishItem in
        /// OrderDetialModel, which starts empty, so check OrderList for null before iterating it.
        /// </summary>
        public OrderStatisticalDetailModel()
        {
            this.CheckOrderCount = 0;
            this.CheckOrderAmt = 0.00M;
            this.ReturnOrderCount = 0;
            this.ReturnOrderAmt = 0.00M;
            this.TackOutOrderCount = 0;
            this.TackOutOrderAmt = 0.00M;
            this.TackOutReturnOrderCount = 0;
            this.TackOutReturnOrderAmt = 0.00M;
        }

        /// <summary>
        /// 结单量
        /// </summary>
        public int CheckOrderCount { get; set; }
        /// <summary>
        /// 结单金额
        /// </summary>
        public decimal CheckOrderAmt { get; set; }
        /// <summary>
        /// 退单量
        /// </summary>
        public int ReturnOrderCount { get; set; }
        /// <summary>
        /// 退单金额
        /// </summary>
        public decimal ReturnOrderAmt { get; set; }
        /// <summary>
        /// 外卖下单量
        /// </summary>
        public int TackOutOrderCount { get; set; }
        /// <summary>
        /// 外卖下单金额
        /// </summary>
        public decimal TackOutOrderAmt { get; set; }
        /// <summary>
        /// 外卖退单量
        /// </summary>
        public int TackOutReturnOrderCount { get; set; }
        /// <summary>
        /// 外卖退单金额
        /// </summary>
        public decimal TackOutReturnOrderAmt { get; set; }

        /// <summary>
        /// 订单详细列表
        /// </summary>
        public List<OrderDetialModel> OrderList { get; set; }
    }

    /// <summary>
    /// 账单详细
    /// </summary>
    public class OrderDetialModel
    {
        /// <summary>
        /// DishItem starts as an empty list, so a bill with no dishes reads as zero items rather
        /// than null.
        /// </summary>
        public OrderDetialModel()
        {
            this.DishItem = new List<OrderDetialDishModel>();
        }
        /// <summary>
        /// 主键
        /// </summary>
        public string MasterId { get; set; }
        /// <summary>
        /// 账单时间
        /// </summary>
        public string OperDate { get; set; }
        /// <summary>
        /// 账单编码
        /// </summary>
        public string BillNo { get; set; }
        /// <summary>
        /// 账单来源(1 智慧点单 2 快餐 3 餐道 4 商户通)
        /// </summary>
        public string FromType { get; set; }
        /// <summary>
        /// 账单类型(5正餐账单；6快餐账单；3心意账单；4预点预定账单；7商户通账单；8平板账单)
        /// </summary>
        public int BillType { get; set; }
        /// <summary>
        /// 订单金额
        /// </summary>
        public decimal OrderAmount { get; set; }
        /// <summary>
        /// 下单方式（1.门店点菜 2.预点 3.自助点菜 4.无订货 5.二维码）
        /// </summary>
        public int SaleWay { get; set; }
        /// <summary>
        /// 收款方式(1、现金 2、会员卡 3、会员优惠卡 4、储值卡 5、挂账 6、优免 10、其他 11、支付宝 12、微信 13、手机API-PAY 14、刷卡 15、扫码支付 16、微信公众号支付;17、9001财务定义支付;18、9002餐饮消费支付)
        /// </summary>
        public string Payments { get; set; }
        /// <summary>
        /// 会员卡号
        /// </summary>
        public string CardNo { get; set; }
        /// <summary>
        /// 点餐类型(1、点菜宝 2、pos 3、新餐务通 4、手机app 5、外卖 6、商家端 7、小程序 8、微点餐 9、平板点菜 10、小程序自助下单000现金11微信zfb 12 会员卡 13优惠卡14免单15储值卡刷卡16会员储值17 挂账 18 优免(反结账时先各类营销方式进行反结账然后18优免) 19 免付宝支付补单)
        /// </summary>
        public string ClientType { get; set; }
        /// <summary>
        /// 服务员
        /// </summary>
        public string OperName { get; set; }
        /// <summary>
        /// 订单金额
        /// </summary>
        public decimal OrderMoney { get; set; }
        /// <summary>
        /// 消费金额
        /// </summary>
        public decimal SaleAmount { get; set; }
        /// <summary>
        /// 实收金额
        /// </summary>
        public decimal SaleMoney { get; set; }
        /// <summary>
        /// 支付金额
        /// </summary>
        public decimal PayAmt { get; set; }
        /// <summary>
        /// 支付金额+收款方式
        /// </summary>
        public string PayAmtStr { get; set; }
        /// <summary>
        /// 找零
        /// </summary>
        public decimal ChangeZero { get; set; }
        /// <summary>
        /// 优免金额
        /// </summary>
        public decimal DisAmt { get; set; }
      
        /// <summary>
        /// 抹零
        /// </summary>
        public decimal MaLing { get; set; }

        /// <summary>
        /// 最后菜品
        /// </summary>
        public string LestInfo { get; set; }
        /// <summary>
        /// 消费人数
        /// </summary>
        public string CustNum { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Memo { get; set; }
        /// <summary>
        /// 退单原因
        /// </summary>
        public string ReturnReason { get; set; }
        /// <summary>
        /// 会员编码
        /// </summary>
        public string MemberCode { get; set; }
        /// <summary>
        /// 会员名称
        /// </summary>
        public string MemberName { get; set; }

        /// <summary>
        /// Adding dishes here does not change OrderAmount, SaleAmount or the other totals on this
        /// bill.
        /// </summary>
        public List<OrderDetialDishModel> DishItem { get; set; }

        /// <summary>
        /// 账单类型(5正餐账单；6快餐账单；3心意账单；4预点预定账单；7商户通账单；8平板账单)
        /// </summary>
        public string BuinessTypeName
        {
            // Maps BillType to a label: 5 gives 正餐, 6 gives 快餐, 8 gives 平板点餐, and 1 and 7 give
            // 扫码点餐. Then 3, 4 and any value of 9 or above give 外卖. Every other value, such as 0, 2
            // or a negative, falls through to 快餐.
            get
            {
                if (this.BillType == 5)
                {
                    return "正餐";
                }
                else if (this.BillType == 6)
                {
                    return "快餐";
                }
                else if (this.BillType == 8)
                {
                    return "平板点餐";
                }
                else if (this.BillType == 1 || this.BillType == 7)
                {
                    return "扫码点餐";
                }
                else if (!(this.BillType < 9 && this.BillType != 3) || this.BillType == 4)
                {
                    // The test holds when BillType is 3, is 4, or is at least 9. For example, 12
                    // gives 外卖, while 2 fails the test because it is below 9 and is not 3 or 4.
                    return "外卖";
                }
                // Only 0, 2 and negative values reach this line, since every other value returned
                // above.
                return "快餐";
            }
        }
    }

    /// <summary>
    /// 账单菜品
    /// </summary>
    public class OrderDetialDishModel
    {
        /// <summary>
        /// 菜式规格编码_菜式编码拼接
        /// </summary>
        public string DishItemCode { get; set; }
        /// <summary>
        /// 菜式规格编码
        /// </summary>
        public string DishSpecItemCode { get; set; }
        /// <summary>
        /// 菜式编码
        /// </summary>
        public string DishCode { get; set; }
        /// <summary>
        /// 菜式名称
        /// </summary>
        public string DishName { get; set; }
        /// <summary>
        /// 菜式数量
        /// </summary>
        public decimal DishQty { get; set; }
        /// <summary>
        /// 售卖单位
        /// </summary>
        public string SaleUnit { get; set; }
        /// <summary>
        /// 菜式成本
        /// </summary>
        public decimal SaleCost { get; set; }
        /// <summary>
        /// 菜式金额
        /// </summary>
        public decimal SaleAmount { get; set; }
        /// <summary>
        /// 折扣金额
        /// </summary>
        public decimal SaleDiscount { get; set; }
        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal SaleFavourable { get; set; }
        /// <summary>
        /// 菜式实收
        /// </summary>
        public decimal SaleMoney { get; set; }
        /// <summary>
        /// 菜式状态
        /// </summary>
        public int DishStatus { get; set; }
        /// <summary>
        /// 菜式状态名称
        /// </summary>
        public string DishStatusStr
        {
            get
            {
                // Compares the status as text, which gives the same result as comparing the int. 1
                // gives 正常, 0 gives 退菜, and any other value, such as 2 or -1, gives 赠菜.
                return "1".Equals(DishStatus.ToString()) ? "正常" : "0".Equals(DishStatus.ToString()) ? "退菜" : "赠菜";
            }
        }
        /// <summary>
        /// 账单主键
        /// </summary>
        public string MasterId { get; set; }
        /// <summary>
        /// 菜式备注
        /// </summary>
        public string Memo { get; set; }
        /// <summary>
        /// 规格1编码集
        /// </summary>
        public string Spec1Code { get; set; }
        /// <summary>
        /// 规格1名称集
        /// </summary>
        public string Spec1Name { get; set; }
      
        /// <summary>
        /// 退菜原因
        /// </summary>
        public string RetrunReason { get; set; }
      
        /// <summary>
        /// 服务员
        /// </summary>
        public string OperName { get; set; }
    }
}
