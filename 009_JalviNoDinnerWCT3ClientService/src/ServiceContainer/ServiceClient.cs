using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using JALVINO.BCP;
using JalviNo.Dinner.SocketMiddleware.Interface;
using JalviNo.Dinner.WCT3.ClientMiddleWare;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JalviNo.Dinner.WCT3.ClientService.ServiceContainer
{
    /// <summary>
    /// The helper's side of the cloud's service relay: asks ClientContext.WebSocketUrl for the next call sent to this
    /// shop and branch (a long poll of api/relay/next), runs it on the service that ClientServiceContainer holds for
    /// the named contract, with the JSON arguments bound by parameter name, and posts the APIResult back
    /// (api/relay/answer).
    /// </summary>
    public class ServiceClient
    {
        volatile bool running;
        Thread thread;
        volatile HttpWebRequest pending;
        string store;

        public void Start()
        {
            ClientContext context = ClientContext.Current;
            store = "evmetor_mno=" + Uri.EscapeDataString(context.ShopId ?? "") + "&evmetor_sno=" + Uri.EscapeDataString(context.BranchNo ?? "");
            running = true;
            thread = new Thread(Run) { IsBackground = true, Name = "ServiceClient" };
            thread.Start();
            ClientLogger.Info("服务客户端连接：" + ClientContext.Current.WebSocketUrl);
        }

        /// <summary>
        /// Tells the relay that the helper has gone, so that the poll left waiting takes no more calls, and ends it.
        /// </summary>
        public void Close()
        {
            running = false;
            try
            {
                Send("POST", "api/relay/close?" + store, "");
            }
            catch (Exception ex)
            {
                ClientLogger.Error("服务客户端关闭", ex);
            }
            HttpWebRequest request = pending;
            if (request != null)
                request.Abort();
            if (thread != null)
                thread.Join(5000);
        }

        void Run()
        {
            while (running)
            {
                try
                {
                    string call = Send("GET", "api/relay/next?" + store, null);
                    if (string.IsNullOrEmpty(call))
                        continue;
                    JObject c = JObject.Parse(call);
                    APIResult result = Invoke((string)c["Interface"], (string)c["Method"], (string)c["Args"]);
                    Send("POST", "api/relay/answer?id=" + Uri.EscapeDataString((string)c["Id"]), JsonConvert.SerializeObject(result));
                }
                catch (Exception ex)
                {
                    if (!running)
                        break;
                    ClientLogger.Error("服务客户端", ex);
                    Thread.Sleep(2000);
                }
            }
        }

        string Send(string method, string path, string body)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(ClientContext.Current.WebSocketUrl + path);
            request.Method = method;
            request.Timeout = 60000;
            if (method == "GET")
            {
                pending = request;
                if (!running)
                    return null;
            }
            if (body != null)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                request.ContentType = "application/json; charset=utf-8";
                using (Stream stream = request.GetRequestStream())
                    stream.Write(bytes, 0, bytes.Length);
            }
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// Runs method of the contract named contractName (its name or full name) with the arguments of the JSON object
        /// args, each found by the contract's parameter name (case aside); a missing one takes its default.
        /// </summary>
        public static APIResult Invoke(string contractName, string methodName, string args)
        {
            Type contract = typeof(IShopConfigService).Assembly.GetTypes().FirstOrDefault(t => t.IsInterface
                && typeof(ISocketServiceBase).IsAssignableFrom(t) && (t.Name == contractName || t.FullName == contractName));
            MethodInfo method = contract == null ? null : contract.GetMethods().FirstOrDefault(m => m.Name == methodName);
            object service = contract == null ? null : typeof(ClientServiceContainer).GetMethod("GetService")
                .MakeGenericMethod(contract).Invoke(ClientServiceContainer.Instance, null);
            if (method == null || service == null)
                return new APIResult { State = false, Msg = "没有该服务：" + contractName + "." + methodName };
            try
            {
                JObject json = (string.IsNullOrEmpty(args) ? null : JToken.Parse(args) as JObject) ?? new JObject();
                object[] values = method.GetParameters().Select(p =>
                {
                    JToken token = json.GetValue(p.Name, StringComparison.OrdinalIgnoreCase);
                    if (token != null && token.Type != JTokenType.Null)
                        return token.ToObject(p.ParameterType);
                    if (p.HasDefaultValue)
                        return p.DefaultValue;
                    return p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null;
                }).ToArray();
                object result = method.Invoke(service, values);
                return result as APIResult ?? new APIResult { State = true, Data = result };
            }
            catch (Exception ex)
            {
                Exception error = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                ClientLogger.Error(contractName + "." + methodName, error);
                return new APIResult { State = false, Msg = error.Message };
            }
        }
    }
}
