using System.Linq;
using System.Reflection;
using JALVINO.BCP;

namespace JalviNo.Dinner.WCT3.ClientService.ServiceContainer
{
    /// <summary>
    /// Loads the service program: creates the service of every contract that the service assembly implements.
    /// </summary>
    public static class ClientServiceProxy
    {
        public static void Init()
        {
            MethodInfo getService = typeof(ClientServiceContainer).GetMethod("GetService");
            var contracts = ClientServiceContainer.ServiceAssembly.GetTypes()
                .SelectMany(t => t.GetInterfaces())
                .Where(i => i != typeof(ISocketServiceBase) && typeof(ISocketServiceBase).IsAssignableFrom(i))
                .Distinct();
            foreach (var contract in contracts)
                getService.MakeGenericMethod(contract).Invoke(ClientServiceContainer.Instance, null);
            ClientLogger.Info("加载服务程序：" + string.Join(",", contracts.Select(c => c.Name)));
        }
    }
}
