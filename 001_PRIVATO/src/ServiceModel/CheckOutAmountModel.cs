
/*
 * Adds a discount-type string to the TableManageTable data it inherits.
 */
namespace PRIVATO.ServiceModel
{
    public class CheckOutAmountModel : TableManageTable
    {
        /// <summary>
        /// 折扣类型
        /// </summary>
        public string DiscountsType { get; set; }
    }
}
