/*
 * Builds the per-channel order count lists used by the order channel report. GetDefaultModel gives
 * nine channel entries with zero counts. SetModel gives the same nine labels in the same order,
 * with each count read from a SaleCommonModel. Because both lists share labels and positions, a
 * zero placeholder and a filled result line up entry by entry, so a label added, renamed or moved
 * in one method has to be changed in the other as well.
 */
namespace JalviNo.Dinner.Store.Middleware.Models.Reprot
{
    using System.Collections.Generic;

    /// <summary>
    /// 订单渠道数据model
    /// </summary>
    public class OrderChannelModel
    {
        /// <summary>
        /// 维度
        /// </summary>
        public string Dimension { get; set; }
        /// <summary>
        /// 按订单数
        /// </summary>
        public int OrderQty { get; set; }

        /// <summary>
        /// 默认数据
        /// </summary>
        /// <returns></returns>
        public static List<OrderChannelModel> GetDefaultModel()
        {
            // Each call builds a new list, so a caller can change the counts without affecting
            // later calls.
            return new List<OrderChannelModel>()
            {
                new OrderChannelModel()
                {
                    Dimension= "其他",
                    OrderQty=0
                },
                new OrderChannelModel()
                {
                    Dimension= "手机点餐",
                    OrderQty=0
                },
                new OrderChannelModel()
                {
                    Dimension= "饿了么",
                    OrderQty=0
                },
                new OrderChannelModel()
                {
                    Dimension= "POS点餐",
                    OrderQty=0
                },
                new OrderChannelModel()
                {
                    Dimension= "扫码点餐",
                    OrderQty=0
                },
                new OrderChannelModel()
                {
                    Dimension= "平板点餐",
                    OrderQty=0
                },
                new OrderChannelModel()
                {
                    Dimension= "餐道美团",
                    OrderQty=0
                },
                new OrderChannelModel()
                {
                    Dimension= "餐道饿了么",
                    OrderQty=0
                },
                new OrderChannelModel()
                {
                    Dimension= "微外卖",
                    OrderQty=0
                }
            };
        }
        /// <summary>
        /// 设置订单渠道
        /// </summary>
        /// <returns></returns>
        public static List<OrderChannelModel> SetModel(SaleCommonModel model)
        {
            // model must not be null, because the first entry reads model.OtherItemCount and would
            // throw NullReferenceException. Only nine SaleCommonModel counts are read: the 手机点餐
            // entry takes AppItemCount and the 扫码点餐 entry takes WctItemCount. SaleBillQty,
            // ScanItemCount, MeiTuanItemCount, FastItemCount, the Candao H5, web and total counts,
            // TakeAwayItemCount and EatInItemCount do not appear. For example, PosItemCount = 12
            // gives the fourth entry, "POS点餐", an OrderQty of 12.
            return new List<OrderChannelModel>()
            {
                new OrderChannelModel()
                {
                    // The order of entries matches GetDefaultModel, one position for each label.
                    Dimension="其他",
                    OrderQty=model.OtherItemCount
                },
                new OrderChannelModel()
                {
                    Dimension="手机点餐",
                    OrderQty=model.AppItemCount
                },
                new OrderChannelModel()
                {
                    Dimension="饿了么",
                    OrderQty=model.ElmItemCount
                },
                new OrderChannelModel()
                {
                    Dimension="POS点餐",
                    OrderQty=model.PosItemCount
                },
                new OrderChannelModel()
                {
                    Dimension="扫码点餐",
                    OrderQty=model.WctItemCount
                },
                new OrderChannelModel()
                {
                    Dimension="平板点餐",
                    OrderQty=model.TabletItemCount
                },
                new OrderChannelModel()
                {
                    Dimension="餐道美团",
                    OrderQty=model.CandaoMeituanItemCount
                },
                new OrderChannelModel()
                {
                    Dimension="餐道饿了么",
                    OrderQty=model.CandaoELEItemCount
                },
                new OrderChannelModel()
                {
                    Dimension="微外卖",
                    OrderQty=model.WctTakeAwayItemCount
                }
            };
        }

    }
}
