using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace JalviNo.Dinner.MobileShop.ClientService
{
    /// <summary>
    /// Hands the controllers their services: a new instance of the first class, in the assemblies the program
    /// registered, that implements the asked contract; null while no such class exists.
    /// </summary>
    public static class ServiceFactory
    {
        private static readonly List<Assembly> serviceAssemblies = new List<Assembly>();

        public static void Register(Assembly assembly)
        {
            lock (serviceAssemblies)
            {
                if (!serviceAssemblies.Contains(assembly))
                {
                    serviceAssemblies.Add(assembly);
                }
            }
        }

        public static T CreateService<T>()
        {
            Type type;
            lock (serviceAssemblies)
            {
                type = serviceAssemblies.SelectMany(a => a.GetTypes())
                    .FirstOrDefault(t => t.IsClass && !t.IsAbstract && typeof(T).IsAssignableFrom(t));
            }
            return type == null ? default(T) : (T)Activator.CreateInstance(type);
        }
    }
}
