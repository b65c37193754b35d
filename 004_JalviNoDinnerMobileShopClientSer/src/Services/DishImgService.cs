using JalviNo.Dinner.MobileShop.ClientMiddleware.Common;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;

namespace JalviNo.Dinner.MobileShop.ClientService.Services
{
    /// <summary>Serves the dish images: the file named after the dish number in the folder of setting DishImagePath.</summary>
    public static class DishImgService
    {
        public static HttpResponseMessage GetDishImageByNo(string uuid, string dishNo)
        {
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ClientContext.Setting("DishImagePath", "DishImages"));
            var file = Directory.Exists(folder) && !string.IsNullOrWhiteSpace(dishNo)
                ? Directory.GetFiles(folder, Path.GetFileName(dishNo) + ".*").FirstOrDefault()
                : null;
            if (file == null)
            {
                return new HttpResponseMessage(HttpStatusCode.NotFound);
            }
            var response = new HttpResponseMessage(HttpStatusCode.OK) { Content = new ByteArrayContent(File.ReadAllBytes(file)) };
            response.Content.Headers.ContentType = new MediaTypeHeaderValue(MimeMapping.GetMimeMapping(file));
            return response;
        }
    }
}
