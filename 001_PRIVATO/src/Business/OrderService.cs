using PRIVATO.Model;
using PRIVATO.ServiceModel;
using System;
using System.Data;

namespace PRIVATO.Business
{
    /// <summary>
    /// The ordering side of the handheld protocol: order, return, gift, rush, make-out and the sold-out list on the
    /// table's open bill. Not written yet (issue 14): each call fails, and DCBService replies with the error.
    /// </summary>
    public class OrderService
    {
        public DataTable GetDishWarn() { throw new NotImplementedException("OrderService.GetDishWarn"); }

        public SQLResult<bool> ConfirmOrder(OrderActionConfirmOrder order) { throw new NotImplementedException("OrderService.ConfirmOrder"); }

        public SQLResult<bool> ReturnDish(OrderRetuenDish dish) { throw new NotImplementedException("OrderService.ReturnDish"); }

        public SQLResult<bool> PresentDish(OrderRetuenDish dish) { throw new NotImplementedException("OrderService.PresentDish"); }

        public SQLResult<bool> TableHasten(string tableNo, string operId) { throw new NotImplementedException("OrderService.TableHasten"); }

        public SQLResult<bool> DishHasten(string tableNo, string operId, string dishNo) { throw new NotImplementedException("OrderService.DishHasten"); }

        public SQLResult<bool> TypeHasten(string tableNo, string operId, string typeNo) { throw new NotImplementedException("OrderService.TypeHasten"); }

        public SQLResult<bool> DishMakeOut(OrderActionDish dish) { throw new NotImplementedException("OrderService.DishMakeOut"); }
    }
}
