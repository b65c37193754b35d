/*
 * Discount calls on a table bill: whole or project discounts, an operator limit check, a voucher
 * check against a cost, and clearing discounts by kind.
 */
using JalviNo.SocketBase;

namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.SocketInterface
{
    public interface IDisCounts : ISocketServiceBase
    {
        /// <summary>
        /// int_discount is a decimal despite its prefix.
        /// </summary>
        APIResult Whole(string uuid, string billno, string tableno, decimal int_discount, string as_reason, string operId, string memberno);
        APIResult Project(string uuid, string billno, string tableno, string projectno, string as_reason, string operId, string memberno);
        APIResult CheckLimit(string uuid, decimal num_discount, string operId);

  
        APIResult CheckVoucher(string uuid, decimal costAmount, string ticketNo);


        APIResult ClearDisCounts(string uuid, string tableno, string kind, string operId);
    }
}
