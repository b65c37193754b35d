/*
 * Returns a dish picture as a raw HttpResponseMessage built by a static DishImgService call.
 * Unlike the other controllers, it uses no ServiceFactory, no APIResult wrapper and no AcceptVerbs
 * attribute.
 */
using JalviNo.Dinner.MobileShop.NetworkMiddleware;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface;
using System.Net.Http;
using System.Web.Http;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.SocketInterface;
using JalviNo.SocketBase;
using JalviNo.Dinner.MobileShop.ClientService.Services;

namespace JalviNo.Dinner.MobileShop.ClientService.ClientController
{
    public   class PadDishImageController : ApiController
    {
        public HttpResponseMessage GetDishImageByNo(string uuid,string dishNo)
        {
            return DishImgService.GetDishImageByNo(uuid, dishNo);
        }
    }
}
