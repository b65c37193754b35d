using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Web.Http;

namespace JalviNo.Dinner.MobileShop.ClientService
{
    /// <summary>
    /// Hosts the Web API controllers on a loopback port: HttpListener takes each request and hands it to
    /// System.Web.Http.HttpServer, whose answer goes back to the caller. Route: api/{controller}/{action}.
    /// </summary>
    public class WebApiHost : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly HttpMessageInvoker invoker;

        public WebApiHost(int port)
        {
            var config = new HttpConfiguration();
            config.Routes.MapHttpRoute("DefaultApi", "api/{controller}/{action}");
            invoker = new HttpMessageInvoker(new HttpServer(config));
            Address = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(Address);
        }

        public string Address { get; }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        var context = listener.GetContext();
                        ThreadPool.QueueUserWorkItem(_ => Serve(context));
                    }
                    catch (HttpListenerException)
                    {
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                }
            }) { IsBackground = true }.Start();
        }

        private void Serve(HttpListenerContext context)
        {
            try
            {
                var request = new HttpRequestMessage(new HttpMethod(context.Request.HttpMethod), context.Request.Url);
                var body = new MemoryStream();
                context.Request.InputStream.CopyTo(body);
                request.Content = new ByteArrayContent(body.ToArray());
                foreach (var name in context.Request.Headers.AllKeys)
                {
                    var values = context.Request.Headers.GetValues(name);
                    if (!request.Headers.TryAddWithoutValidation(name, values))
                    {
                        request.Content.Headers.TryAddWithoutValidation(name, values);
                    }
                }
                using (var response = invoker.SendAsync(request, CancellationToken.None).Result)
                {
                    context.Response.StatusCode = (int)response.StatusCode;
                    var bytes = response.Content == null ? new byte[0] : response.Content.ReadAsByteArrayAsync().Result;
                    if (response.Content != null && response.Content.Headers.ContentType != null)
                    {
                        context.Response.ContentType = response.Content.Headers.ContentType.ToString();
                    }
                    foreach (var header in response.Headers)
                    {
                        context.Response.Headers[header.Key] = string.Join(",", header.Value);
                    }
                    context.Response.ContentLength64 = bytes.Length;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
            }
            catch (Exception ex)
            {
                JalviNo.Dinner.MobileShop.ClientMiddleware.Common.ClientLogger.Info("WebApiHost " + context.Request.Url, ex);
                Answer(() => context.Response.StatusCode = 500);
            }
            Answer(context.Response.Close);
        }

        /// <summary>Writes to the answer, unless the listener has already answered and closed it (e.g. 411 to a POST without Content-Length): the request is then dropped.</summary>
        private static void Answer(Action write)
        {
            try
            {
                write();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void Dispose()
        {
            listener.Close();
            invoker.Dispose();
        }
    }
}
