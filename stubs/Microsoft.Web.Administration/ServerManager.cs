// Replacement for Microsoft.Web.Administration, the IIS 7+ management library (IIS is a host that is not rebuilt, and
// the package is not served): the members the upgrade tool (010) calls. The sites, applications and application pools
// of this machine's "IIS" are kept in memory, one configuration per process that every ServerManager sees; pools start,
// stop and recycle by changing their state.
using System;
using System.Collections.Generic;

namespace Microsoft.Web.Administration
{
    public enum ObjectState { Starting, Started, Stopping, Stopped, Unknown }

    public enum ManagedPipelineMode { Integrated, Classic }

    public enum ProcessModelIdentityType { LocalSystem, LocalService, NetworkService, SpecificUser, ApplicationPoolIdentity }

    public class ServerManager
    {
        private static readonly SiteCollection sites = new SiteCollection();
        private static readonly ApplicationPoolCollection applicationPools = new ApplicationPoolCollection();

        public SiteCollection Sites { get { return sites; } }

        public ApplicationPoolCollection ApplicationPools { get { return applicationPools; } }

        /// <summary>The configuration is the in-memory one, so changes take effect as they are made.</summary>
        public void CommitChanges()
        {
        }

        internal static T Find<T>(IEnumerable<T> items, Func<T, string> name, string wanted) where T : class
        {
            foreach (T item in items)
                if (string.Equals(name(item), wanted, StringComparison.OrdinalIgnoreCase))
                    return item;
            return null;
        }
    }

    public class SiteCollection : List<Site>
    {
        public Site this[string name] { get { return ServerManager.Find(this, s => s.Name, name); } }

        /// <summary>Adds a site with its root application (in the pool of the site's name) at the physical path; its
        /// port binding is not kept, as nothing reads it.</summary>
        public Site Add(string name, string physicalPath, int port)
        {
            var site = new Site { Name = name };
            site.Applications.Add("/", physicalPath).ApplicationPoolName = name;
            Add(site);
            return site;
        }
    }

    public class Site
    {
        public Site()
        {
            Applications = new ApplicationCollection();
        }

        public string Name { get; set; }

        public ApplicationCollection Applications { get; private set; }
    }

    public class ApplicationCollection : List<Application>
    {
        public Application this[string path] { get { return ServerManager.Find(this, a => a.Path, path); } }

        public Application Add(string path, string physicalPath)
        {
            if (this[path] != null)
                throw new InvalidOperationException("Cannot add duplicate collection entry of type 'application' with unique key attribute 'path' set to '" + path + "'");
            var application = new Application { Path = path, ApplicationPoolName = "DefaultAppPool" };
            application.VirtualDirectories.Add(new VirtualDirectory { Path = "/", PhysicalPath = physicalPath });
            Add(application);
            return application;
        }
    }

    public class Application
    {
        public Application()
        {
            VirtualDirectories = new VirtualDirectoryCollection();
        }

        public string Path { get; set; }

        public string ApplicationPoolName { get; set; }

        public VirtualDirectoryCollection VirtualDirectories { get; private set; }
    }

    public class VirtualDirectoryCollection : List<VirtualDirectory>
    {
    }

    public class VirtualDirectory
    {
        public string Path { get; set; }

        public string PhysicalPath { get; set; }
    }

    public class ApplicationPoolCollection : List<ApplicationPool>
    {
        public ApplicationPool this[string name] { get { return ServerManager.Find(this, p => p.Name, name); } }

        public ApplicationPool Add(string name)
        {
            if (this[name] != null)
                throw new InvalidOperationException("Cannot add duplicate collection entry of type 'add' with unique key attribute 'name' set to '" + name + "'");
            var pool = new ApplicationPool { Name = name };
            Add(pool);
            return pool;
        }
    }

    public class ApplicationPool
    {
        public ApplicationPool()
        {
            State = ObjectState.Started;
            ManagedRuntimeVersion = "v4.0";
            ProcessModel = new ApplicationPoolProcessModel { IdentityType = ProcessModelIdentityType.ApplicationPoolIdentity };
        }

        public string Name { get; set; }

        public ObjectState State { get; private set; }

        public bool Enable32BitAppOnWin64 { get; set; }

        public string ManagedRuntimeVersion { get; set; }

        public ManagedPipelineMode ManagedPipelineMode { get; set; }

        public ApplicationPoolProcessModel ProcessModel { get; private set; }

        public ObjectState Start()
        {
            return State = ObjectState.Started;
        }

        public ObjectState Stop()
        {
            return State = ObjectState.Stopped;
        }

        public ObjectState Recycle()
        {
            return State;
        }
    }

    public class ApplicationPoolProcessModel
    {
        public ProcessModelIdentityType IdentityType { get; set; }
    }
}
