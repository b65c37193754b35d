/*
 * Holds the member details that a SaleOrder carries in its memberInfo property: type and member
 * IDs, phone and sex.
 */
namespace JalviNo.Dinner.Store.Middleware.Models.Order
{
    public class OrderMemberInfo
    {
        public long MemberTypeId { get; set; }
        public long MemberId { get; set; }
        public string Phone { get; set; }
        public string Sex { get; set; }
    }
}
