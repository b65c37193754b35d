using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace JalviNo.Dinner.WCT3.ClientService.ServiceContainer
{
    /// <summary>
    /// Finds the implementation of a service contract in the service assembly (this one unless SetServiceAssembly
    /// gave another) and keeps one instance per contract.
    /// </summary>
    public class ClientServiceContainer
    {
        public static readonly ClientServiceContainer Instance = new ClientServiceContainer();
        static Assembly serviceAssembly;
        readonly ConcurrentDictionary<Type, object> services = new ConcurrentDictionary<Type, object>();

        public static Assembly ServiceAssembly
        {
            get { return serviceAssembly ?? typeof(ClientServiceContainer).Assembly; }
            set { serviceAssembly = value; Instance.services.Clear(); }
        }

        /// <summary>
        /// The service that implements T, or null when the service assembly has none.
        /// </summary>
        public T GetService<T>()
        {
            return (T)services.GetOrAdd(typeof(T), contract =>
            {
                Type type = ServiceAssembly.GetTypes().FirstOrDefault(t => t.IsClass && !t.IsAbstract && contract.IsAssignableFrom(t));
                return type == null ? null : Activator.CreateInstance(type);
            });
        }
    }
}
