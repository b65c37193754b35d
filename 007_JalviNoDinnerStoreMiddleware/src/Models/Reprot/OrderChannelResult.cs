namespace JalviNo.Dinner.Store.Middleware.Models.Reprot
{
    using System.Collections.Generic;

    /// <summary>
    /// Two lists of the same OrderChannelModel shape; both stay null until assigned.
    /// </summary>
    public class OrderChannelResult
    {
        /// <summary>
        /// 订单渠道
        /// </summary>
        public List<OrderChannelModel> FromTypeList { get; set; }
        /// <summary>
        /// 下单方式
        /// </summary>
        public List<OrderChannelModel> PayTypeList { get; set; }
    }

    /// <summary>
    /// Raw order counts, all 0 until set. CandaoItemCount is a field of its own and is not computed
    /// from the other Candao counts. For example, CandaoMeituanItemCount 3, CandaoELEItemCount 2,
    /// CandaoH5ItemCount 1 and CandaoWebItemCount 0 add up to 6, but CandaoItemCount holds 6 only
    /// if whoever fills the model sets it. SaleBillQty is likewise independent of the channel
    /// counts.
    /// </summary>
    public class SaleCommonModel
    {
        /// <summary>
        /// 账单总数
        /// </summary>
        public int SaleBillQty { get; set; }
        /// <summary>
        /// pos点菜数量
        /// </summary>
        public int PosItemCount { get; set; }
        /// <summary>
        /// 手机点餐数量
        /// </summary>
        public int ScanItemCount { get; set; }
        /// <summary>
        /// 美团数量
        /// </summary>
        public int MeiTuanItemCount { get; set; }
        /// <summary>
        /// 饿了么数量
        /// </summary>
        public int ElmItemCount { get; set; }
        /// <summary>
        /// 外卖app数量
        /// </summary>
        public int AppItemCount { get; set; }
        /// <summary>
        /// 其他(包含第三方订单)数量
        /// </summary>
        public int OtherItemCount { get; set; }

        /// <summary>
        /// 快餐数量
        /// </summary>
        public int FastItemCount { get; set; }
      
        /// <summary>
        /// v3版点菜数量
        /// </summary>
        public int WctItemCount { get; set; }
        /// <summary>
        /// 平板点菜数量
        /// </summary>
        public int TabletItemCount { get; set; }
        /// <summary>
        /// 餐道美团数量
        /// </summary>
        public int CandaoMeituanItemCount { get; set; }
        /// <summary>
        /// 餐道饿了么数量
        /// </summary>
        public int CandaoELEItemCount { get; set; }
        /// <summary>
        /// 餐道h5
        /// </summary>
        public int CandaoH5ItemCount { get; set; }
        /// <summary>
        /// 餐道web
        /// </summary>
        public int CandaoWebItemCount { get; set; }
        /// <summary>
        /// 餐道合计数量
        /// </summary>
        public int CandaoItemCount { get; set; }
        /// <summary>
        /// 微外卖，外卖数量
        /// </summary>
        public int WctTakeAwayItemCount { get; set; }

        /// <summary>
        /// 除平台、餐道、微外卖三方渠道的外卖数量
        /// </summary>
        public int TakeAwayItemCount { get; set; }

        /// <summary>
        /// 堂食数量
        /// </summary>
        public int EatInItemCount { get; set; }
    }
}
