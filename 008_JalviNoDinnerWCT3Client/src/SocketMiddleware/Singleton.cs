using System;
using System.Collections.Generic;

namespace JalviNo.Dinner.SocketMiddleware
{
    /// <summary>
    /// The single instances that live while the helper's config window is open; Dispose releases them when the
    /// window is hidden or the helper closes.
    /// </summary>
    public static class Singleton
    {
        static readonly List<IDisposable> instances = new List<IDisposable>();

        public static void Add(IDisposable instance)
        {
            lock (instances)
                instances.Add(instance);
        }

        public static void Dispose()
        {
            lock (instances)
            {
                instances.ForEach(i => i.Dispose());
                instances.Clear();
            }
        }
    }
}
