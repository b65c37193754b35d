/*
 * Shapes one third-party group-buy coupon as a deal with its code, validity stamps, prices, use
 * rules and the menu of meals it covers, nested as coupon to UserRule to CanShare and UseLimit,
 * and coupon to DealMenu to Meal. Prices and meal counts are strings and the validity times are
 * long numbers, so callers must parse or convert them before doing arithmetic or comparisons.
 */
using System.Collections.Generic;

namespace JalviNo.Dinner.SocketMiddleware.Model
{
    public class MeiTuanCoupon
    {
        public int dealId { get; set; }
        public string dealTitle { get; set; }
        public int dealType { get; set; }
        public string code { get; set; }
        /// <summary>
        /// Start and end are raw long stamps, and this type does not fix their unit.
        /// </summary>
        public long couponStartTime { get; set; }
        public long couponEndTime { get; set; }
        public long orderId { get; set; }
        public string buyPrice { get; set; }
        public string salePrice { get; set; }
        public string settlePrice { get; set; }
        public int platform { get; set; }
        /// <summary>
        /// The property is named useRule but its type is UserRule, so a search for one name will
        /// not find the other.
        /// </summary>
        public UserRule useRule { get; set; }
        public List<DealMenu> menuInfo { get; set; }
        public bool canUse { get; set; }
        public bool canUseAnyTime { get; set; }
        public string unavailableReason { get; set; }
        public string rawTitle { get; set; }
        public string thirdProductId { get; set; }
        public string platformTitle { get; set; }
        public string shortAttrTitle { get; set; }
        public string bizCostByAccount { get; set; }
        public string bizCost { get; set; }
        public string realamount { get; set; }
    }

    public class UserRule
    {
        public CanShare canShare { get; set; }
        public UseLimit useLimit { get; set; }
        public int voucherOverlayNum { get; set; }
    }

    public class CanShare
    {
        public bool canShare { get; set; }
        public string limitPromotion { get; set; }
    }

    public class UseLimit
    {
        public bool isLimit { get; set; }
        public int personLimit { get; set; }
        public int tableLimit { get; set; }
    }



    public class DealMenu
    {
        /// <summary>
        /// This is long while MeiTuanCoupon.dealId is int, so matching a menu to its deal compares
        /// the two across widths.
        /// </summary>
        public long dealId { get; set; }
        public string menuTitle { get; set; }
        public List<Meal> meals { get; set; }
    }

    public class Meal
    {
        public string mealName { get; set; }
        public string mealNum { get; set; }
    }
}
