using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.DirectoryServices;
using System.Diagnostics;
using Microsoft.Web.Administration;
using System.Xml.Linq;
using System.Security.AccessControl;
using System.Security;
using System.Text.RegularExpressions;
using Ionic.Zip;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Security.Principal;
using Microsoft.Win32;

namespace EVMETOR.UpgradeTool.Common
{
    public class SIIisHelper
    {
        /// <summary>
        /// Registry.GetValue returns null when the key is absent and returns the default "0" when
        /// the value is missing, so only a stored value whose text is "1" yields true.
        /// </summary>
        public static bool IsIISSetup
        {
            get
            {
                object val = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Setup\\Oc Manager\\Subcomponents", "iis_inetmgr", "0");
                if (val == null)
                {
                    return false;
                }
                else if (val.ToString().Equals("1"))
                {
                    return true;
                }
                else
                    return false;
            }
        }
        /// <summary>
        /// Reads the W3SVC MajorVersion value, which decides between the ServerManager and metabase
        /// branches in the methods below. If the Parameters key is absent, rk is null and the next
        /// line throws; a value that is not a DWORD fails the int cast.
        /// </summary>
        public static int GetIISVersion()
        {
            RegistryKey rk = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Services\\W3SVC\\Parameters");
            int version = (int)rk.GetValue("MajorVersion");
            return version;
        }
        /// <summary>
        /// Shared ADSI entry for the W3SVC root, held for the life of the type.
        /// GetLocationIIsWebServers, CreateNewIISWebServer and the three GetWebSiteInfo overloads
        /// enumerate or create children through it.
        /// </summary>
        static DirectoryEntry iisDE = new DirectoryEntry("IIS://localhost/W3SVC");
        /// <summary>
        /// Returns a table keyed by each site's ServerComment whose value is the site's numeric
        /// metabase name as text, for example "Portal" → "1".
        /// </summary>
        public static Hashtable GetLocationIIsWebServers()
        {
            Hashtable webServer = new Hashtable();
            GetWebSiteInfo(ref webServer);
            return webServer;
        }
        public static void CreateNewIISWebServer(string webServerName, string path, int port)
        {
            // The port overload returns one more than the highest existing site ID, or 1 when
            // there are none. It only logs a site already bound to this port, so creation goes
            // ahead either way.
            int iWebSiteId = GetWebSiteInfo(port);
            SILogger.WriteLog("查找网站是否存在返回ID偷值" + iWebSiteId);
            // Create builds a new IIsWebServer node named by the ID. Its properties are written
            // with Put and flushed by SetInfo before the Root child is added under it.
            using (DirectoryEntry sitesEntries = (DirectoryEntry)iisDE.Invoke("Create", "IIsWebServer", iWebSiteId))
            {
                SILogger.WriteLog("创建新实例成功：" + iWebSiteId);
                sitesEntries.Invoke("Put", new object[] { "ServerComment", webServerName });
                sitesEntries.Invoke("Put", new object[] { "KeyType", "IIsWebServer" });
                // Bindings take the form IP:Port:Host. Here the IP and host parts are empty, so
                // port 8080 gives ":8080:".
                sitesEntries.Invoke("Put", new object[] { "ServerBindings", ":" + port + ":" });
                sitesEntries.Invoke("Put", new object[] { "ServerState", 2 });
                sitesEntries.Invoke("Put", new object[] { "FrontPageWeb", 1 });
                sitesEntries.Invoke("Put", new object[] { "DefaultDoc", "Default.aspx" });
                sitesEntries.Invoke("Put", new object[] { "ServerAutoStart", 1 });
                sitesEntries.Invoke("Put", new object[] { "ServerSize", 1 });
                sitesEntries.Invoke("SetInfo", new object[] { });
                // Root is the site's top virtual directory. It is pointed at path, made an
                // application with AppCreate and committed before the parent site entry is
                // committed.
                using (DirectoryEntry newRootVdir = sitesEntries.Children.Add("Root", "IISWebVirtualDir"))
                {
                    newRootVdir.Properties["AppIsolated"][0] = 2;
                    newRootVdir.Properties["Path"][0] = path;
                    newRootVdir.Properties["AccessFlags"][0] = 513;
                    newRootVdir.Properties["FrontPageWeb"][0] = 1;
                    newRootVdir.Properties["AppFriendlyName"][0] = webServerName;
                    newRootVdir.Invoke("AppCreate", true);
                    newRootVdir.CommitChanges();
                }
                sitesEntries.CommitChanges();
            }
        }
        //删除站点
        public static string DelWebSite(string WebSiteName)
        {
            // Every exit restarts W3SVC, which is stopped first. Results are strings starting with
            // "error:" or "successful:" followed by a message, and exceptions never escape.
            try
            {
                //删除前请先关闭IIS
                StopIIS();
                bool isexist = IsWebsiteExist(WebSiteName);
                if (!isexist)
                {
                    StartIIS();
                    return "error:该站点不存在.";
                }

                int iSiteID = 0;
                // GetWebSiteID matches the whole name, ignoring case, against bindings and
                // comments. If nothing matches, it returns -1.
                iSiteID = GetWebSiteID("localhost", WebSiteName);
                DirectoryEntry w3svc = new DirectoryEntry("IIS://localhost/W3SVC");
                try
                {
                    DirectoryEntry de = new DirectoryEntry();
                    // RefreshCache reloads the W3SVC entry from the metabase before its children
                    // are searched.
                    w3svc.RefreshCache();
                    // If the ID is -1 or no child has that ID, Find throws, and the inner catch
                    // reports the site as absent after restarting the service.
                    de = w3svc.Children.Find(iSiteID.ToString(), "IIsWebServer");
                    w3svc.Children.Remove(de);
                    w3svc.CommitChanges();
                    w3svc.Close();
                    //删除站点后重新启动IIS
                    StartIIS();
                    return "successful:删除站点" + WebSiteName + "成功!";
                }
                catch (Exception)
                {
                    StartIIS();
                    return "error:该站点不存在.";
                }

            }
            catch (Exception e)
            {
                StartIIS();
                return "error:删除站点失败." + e.Message;
            }
        }
        /// <summary>
        /// Adds virDirName as an application under website. ServerManager is used on IIS 7 or
        /// later, and the metabase on older versions. Any exception is logged and rethrown.
        /// </summary>
        public static void CreateNewVirtualDir(string website, string virDirName, string pathToRoot, string poolFrameworkVer, System.Data.PropertyCollection properties, bool is_sub_site)
        {
            try
            {
                string apppoolName = virDirName;
                // The pool name defaults to the directory name. For a sub-site with a non-blank
                // website it is prefixed: site "Main", directory "api" and is_sub_site true give
                // pool "Main_api".
                if (is_sub_site && !string.IsNullOrWhiteSpace(website))
                {
                    apppoolName = string.Format("{0}_{1}", website, virDirName);
                }

                if (GetIISVersion() >= 7)
                {
                    #region iis7的方法
                    SILogger.WriteLog(string.Format("CreateNewVirtualDir IIS7 {0}", website));
                    ServerManager iisManager = new ServerManager();
                    // Adds the application at "/virDirName" mapped to pathToRoot, then reads it
                    // back so a pool can be bound. A site name not in Sites makes the indexer
                    // return null and this line throw.
                    iisManager.Sites[website].Applications.Add("/" + virDirName, pathToRoot);
                    Application application = iisManager.Sites[website].Applications["/" + virDirName];

                    // An existing pool of that name is reused and its settings are overwritten;
                    // otherwise one is added. Either way it ends up with the given runtime
                    // version, the integrated pipeline, the LocalSystem identity and 32-bit mode
                    // enabled.
                    ApplicationPool myAppPool = iisManager.ApplicationPools[apppoolName];
                    if (myAppPool == null)
                    {
                        iisManager.ApplicationPools.Add(apppoolName);
                        myAppPool = iisManager.ApplicationPools[apppoolName];
                    }
                    myAppPool.Name = apppoolName;
                    myAppPool.ManagedRuntimeVersion = poolFrameworkVer;
                    myAppPool.ManagedPipelineMode = ManagedPipelineMode.Integrated;
                    myAppPool.ProcessModel.IdentityType = ProcessModelIdentityType.LocalSystem;
                    myAppPool.Enable32BitAppOnWin64 = true;
                    application.ApplicationPoolName = apppoolName;
                    // A single save writes the new application, the pool settings and the pool
                    // binding before the pool is started.
                    iisManager.CommitChanges();
                    try
                    {
                        // Waits one second after the save before reading the pool state. A stopped
                        // pool is started and a running one recycled. Any failure here is only
                        // logged, so the saved application stays in place.
                        System.Threading.Thread.Sleep(1000);
                        if (myAppPool.State == ObjectState.Stopped)
                        {
                            myAppPool.Start();
                        }
                        else
                        {
                            //站点升级时重启应用程序池
                            myAppPool.Recycle();
                        }
                    }
                    catch (Exception e)
                    {
                        SILogger.WriteLog("应用程序池启动失败！ 发生异常！" + e.ToString());
                    }
                    #endregion
                }
                else
                {
                    #region iis6的方法
                    SILogger.WriteLog(string.Format("CreateNewVirtualDir IIS6 {0}", website));
                    // On IIS 6 an existing directory of that name aborts the method with an
                    // exception, which the outer catch logs and rethrows.
                    if (GetVirtualDir(website, virDirName))
                        throw new Exception("虚拟目录已存在");
                    // GetWebSiteInfo(string) returns the site's Root virtual directory, so the new
                    // directory becomes a child of Root. For an unknown site it returns null, and
                    // the Children access then throws.
                    using (DirectoryEntry sitesEntries = GetWebSiteInfo(website))
                    {
                        // Creates the pool only if no pool has that exact name. Failures inside
                        // CreateAppPool are swallowed, so the steps below run regardless.
                        CreateAppPool(apppoolName);
                        SILogger.WriteLog(string.Format("CreateNewVirtualDir IIS6 {0} CreateAppPool 完成！", website));
                        using (DirectoryEntry newvdir = sitesEntries.Children.Add(virDirName, "IIsWebVirtualDir"))
                        {
                            SILogger.WriteLog("111");
                            // The new node is committed before UpdateVDirInfo writes its settings
                            // and AppCreate makes it an application, and the parent is committed
                            // after each stage. The numbered log lines show how far the sequence
                            // got.
                            newvdir.CommitChanges();
                            SILogger.WriteLog("222");
                            sitesEntries.CommitChanges();
                            SILogger.WriteLog("333");
                            UpdateVDirInfo(newvdir, ref properties);
                            SILogger.WriteLog("444");
                            newvdir.Invoke("AppCreate", true);
                            SILogger.WriteLog("555");
                            newvdir.CommitChanges();
                            SILogger.WriteLog("666");
                            sitesEntries.CommitChanges();
                            SILogger.WriteLog("777");
                            // AssignAppPool binds the committed application to apppoolName.
                            // SetAspnetVersion then registers ASP.NET for the directory's metabase
                            // path.
                            AssignAppPool(newvdir, apppoolName);
                            SILogger.WriteLog("888");
                            SetAspnetVersion(newvdir);
                            SILogger.WriteLog("999");
                        }
                    }
                    #endregion
                }
            }
            catch (Exception e)
            {
                SILogger.WriteLog("CreateNewVirtualDir 发生异常！" + e.ToString());
                throw e;
            }
        }
        /// <summary>
        /// Compares pool names case-sensitively against the existing entries. A missing pool is
        /// added with runtime v4.0 and the integrated pipeline, plus 32-bit mode on a 64-bit OS.
        /// Any exception is swallowed, so callers cannot tell from this method whether the pool
        /// exists afterwards.
        /// </summary>
        public static void CreateAppPool(string AppPoolName)
        {
            try
            {
                DirectoryEntry appPools = new DirectoryEntry("IIS://localhost/W3SVC/AppPools");
                bool blTmp = false;
                foreach (DirectoryEntry childEntry in appPools.Children)
                {
                    if (childEntry.Name == AppPoolName)
                    {
                        blTmp = true;
                    }
                }
                if (!blTmp)
                {
                    DirectoryEntry entry = appPools.Children.Add(AppPoolName, "IIsApplicationPool");
                    entry.Properties["AppPoolIdentityType"][0] = 0;
                    entry.Properties["ManagedPipelineMode"][0] = ManagedPipelineMode.Integrated;
                    entry.Properties["ManagedRuntimeVersion"][0] = "v4.0";
                    if (Environment.Is64BitOperatingSystem)
                    {
                        entry.Properties["Enable32BitAppOnWin64"][0] = true;
                    }
                    entry.CommitChanges();
                }
            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// Invokes the metabase AppCreate3 method on the directory with the pool name as its second
        /// argument. Exceptions propagate to the caller.
        /// </summary>
        public static void AssignAppPool(DirectoryEntry newvdir, string AppPoolName)
        {
            try
            {
                object[] paramArr ={0, AppPoolName,true};
                newvdir.Invoke("Appcreate3", paramArr);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Always runs the v2.0 aspnet_regiis against the metabase path of the VDir argument.
        /// Standard output and error are redirected but never read.
        /// </summary>
        public static void SetAspnetVersion(DirectoryEntry VDir)
        {
            try
            {
                string windir = Environment.GetEnvironmentVariable("windir");
                string aspnet_regiisPath = windir + "\\Microsoft.NET\\Framework\\v2.0.50727\\aspnet_regiis.exe";
                ProcessStartInfo p = new System.Diagnostics.ProcessStartInfo(aspnet_regiisPath);
                string path = VDir.Path.Substring(VDir.Path.IndexOf("W3SVC", StringComparison.OrdinalIgnoreCase));
                p.Arguments = " -s " + path;
                p.WindowStyle = ProcessWindowStyle.Hidden;
                p.UseShellExecute = false;
                p.CreateNoWindow = true;
                p.RedirectStandardOutput = true;
                p.RedirectStandardError = true;
                Process x = new Process();
                x.StartInfo = p;
                x.Start();
                // Blocks until the tool exits, and its exit code is not examined.
                x.WaitForExit();
            }
            catch (Exception e)
            {
                throw e;
            }

        }
        /// <summary>
        /// Builds the settings that UpdateVDirInfo consumes. Each value's type must match the cast
        /// there (bool, int or string), and every key here is read there, so removing one makes
        /// UpdateVDirInfo throw. path becomes Path, and vdir becomes AppFriendlyName.
        /// </summary>
        public static System.Data.PropertyCollection GetDefaultVirtualDirSetting(string path, string vdir)
        {
            System.Data.PropertyCollection properties = new System.Data.PropertyCollection();
            properties.Add("AccessRead", true);
            properties.Add("AccessExecute", false);
            properties.Add("AuthBasic", true);
            properties.Add("AuthNTLM", true);
            properties.Add("ContentIndexed", true);
            properties.Add("EnableDefaultDoc", true);
            properties.Add("EnableDirBrowsing", false);
            properties.Add("AccessSSL", false);
            properties.Add("AccessScript", false);
            properties.Add("DefaultDoc", "Default.aspx");
            properties.Add("Path", path);

            properties.Add("AppIsolated", 2);
            properties.Add("AppFriendlyName", vdir);
            properties.Add("AccessFlags", 513);
            properties.Add("FrontPageWeb", 1);
            return properties;

        }

        /// <summary>
        /// On IIS 7 or later an absent application is a no-op, but an unknown site makes
        /// Sites[website] null and throws. On IIS 6 the method returns early when GetVirtualDir
        /// finds nothing. Exceptions are rethrown.
        /// </summary>
        public static void DeleteVirtualDir(string website, string virDirName)
        {
            try
            {
                if (GetIISVersion() >= 7)
                {
                    SILogger.WriteLog("--开始创建虚拟目录IIS7");
                    #region iis7的方法
                    Microsoft.Web.Administration.ServerManager iisManager = new Microsoft.Web.Administration.ServerManager();
                    Microsoft.Web.Administration.Application application = iisManager.Sites[website].Applications["/" + virDirName];
                    if (application != null)
                    {
                        iisManager.Sites[website].Applications.Remove(application);
                        iisManager.CommitChanges();
                    }
                    #endregion
                }
                else
                {
                    SILogger.WriteLog("--开始创建虚拟目录其它");
                    #region iis7以前的方法
                    if (!GetVirtualDir(website, virDirName))
                        return;
                    using (DirectoryEntry de = GetWebSiteInfo(website))
                    {
                        foreach (DirectoryEntry vDir in de.Children)
                        {
                            if (vDir.Name == virDirName)
                            {
                                // Deletes the child through the metabase Delete method on the Root
                                // entry, passing its schema class and name, and commits after each
                                // match.
                                de.Invoke("Delete", new object[] { vDir.SchemaClassName, virDirName });
                                de.CommitChanges();
                            }
                        }
                    }
                    #endregion
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Copies the fifteen settings from the collection onto the metabase node. A missing key
        /// yields null, which makes the casts or ToString throw; a value of another type throws
        /// InvalidCastException. Nothing is saved here: the caller commits.
        /// </summary>
        private static void UpdateVDirInfo(DirectoryEntry newDE, ref System.Data.PropertyCollection properties)
        {
            newDE.Properties["AccessRead"][0] = (bool)properties["AccessRead"];
            newDE.Properties["AccessExecute"][0] = (bool)properties["AccessExecute"];
            newDE.Properties["AuthBasic"][0] = (bool)properties["AuthBasic"];
            newDE.Properties["AuthNTLM"][0] = (bool)properties["AuthNTLM"];
            newDE.Properties["ContentIndexed"][0] = (bool)properties["ContentIndexed"];
            newDE.Properties["EnableDefaultDoc"][0] = (bool)properties["EnableDefaultDoc"];
            newDE.Properties["EnableDirBrowsing"][0] = (bool)properties["EnableDirBrowsing"];
            newDE.Properties["AccessSSL"][0] = (bool)properties["AccessSSL"];
            newDE.Properties["AccessScript"][0] = (bool)properties["AccessScript"];
            newDE.Properties["DefaultDoc"][0] = properties["DefaultDoc"].ToString();
            newDE.Properties["Path"][0] = properties["Path"].ToString();
            newDE.Properties["AppIsolated"][0] = (int)properties["AppIsolated"];
            newDE.Properties["AppFriendlyName"][0] = properties["AppFriendlyName"].ToString();
            newDE.Properties["AccessFlags"][0] = (int)properties["AccessFlags"];
            newDE.Properties["FrontPageWeb"][0] = (int)properties["FrontPageWeb"];
        }
        /// <summary>
        /// Reports whether the directory exists. On IIS 7 or later it checks for application
        /// "/virDirName" under the site, and an unknown site throws. On IIS 6 it looks for an
        /// IIsWebVirtualDir child of the site's Root with exactly that name, and an unknown site
        /// gives false.
        /// </summary>
        public static bool GetVirtualDir(string webSite, string virDirName)
        {
            bool isAdd = false;
            if ((GetIISVersion()) >= 7)
            {
                Microsoft.Web.Administration.ServerManager iisManager = new Microsoft.Web.Administration.ServerManager();
                Microsoft.Web.Administration.Application application = iisManager.Sites[webSite].Applications["/" + virDirName];
                if (application != null)
                {
                    isAdd = true;
                }
            }
            else
            {
                using (DirectoryEntry de = GetWebSiteInfo(webSite))
                {
                    if (de != null)
                    {
                        // Reloads the entry so that children added after it was first read are
                        // seen.
                        de.RefreshCache();
                        foreach (DirectoryEntry vDir in de.Children)
                        {
                            if (vDir.SchemaClassName == "IIsWebVirtualDir" && vDir.Name == virDirName)
                            {
                                isAdd = true;
                                break;
                            }
                        }
                    }
                }
            }
            return isAdd;
        }
        /// <summary>
        /// Hashtable.Add throws ArgumentException when two sites share a ServerComment. A site with
        /// no ServerComment value throws on ToString.
        /// </summary>
        private static void GetWebSiteInfo(ref Hashtable webServer)
        {
            DirectoryEntries iisChild = iisDE.Children;
            foreach (DirectoryEntry subDE in iisChild)
            {
                if (subDE.SchemaClassName == "IIsWebServer")
                {
                    webServer.Add(subDE.Properties["ServerComment"].Value.ToString(), subDE.Name);
                }
            }
            iisChild = null;
        }
        /// <summary>
        /// Matches ServerComment exactly and case-sensitively. Returns the Root virtual directory
        /// of the first matching site, or null when none matches.
        /// </summary>
        public static DirectoryEntry GetWebSiteInfo(string website)
        {
            DirectoryEntry de = null;
            DirectoryEntries iisChild = iisDE.Children;
            foreach (DirectoryEntry subDE in iisChild)
            {
                if (subDE.SchemaClassName == "IIsWebServer" && subDE.Properties["ServerComment"].Value.ToString() == website)
                {
                    de = subDE.Children.Find("Root", "IIsWebVirtualDir");
                    break;
                }
            }
            iisChild = null;
            return de;
        }
        /// <summary>
        /// 判断端口号是否可用
        /// </summary>
        /// <param name="port">端口号</param>
        /// <returns></returns>
        public static int GetWebSiteInfo(int port)
        {
            // maxName tracks one past the highest numeric site name. IDs 3 then 1 give 4 after the
            // first site and leave it at 4; with no sites the result is 1. A non-numeric site name
            // makes Convert.ToInt32 throw out of the method.
            int maxName = 1;
            int iname = 1;
            DirectoryEntries iisChild = iisDE.Children;
            foreach (DirectoryEntry subDE in iisChild)
            {
                SILogger.WriteLog("subDE.SchemaClassName:" + subDE.SchemaClassName);
                if (subDE.SchemaClassName == "IIsWebServer")
                {
                    SILogger.WriteLog("查看网站信息IIsWebServer.Name:" + subDE.Name);
                    SILogger.WriteLog("查看网站信息ServerComment:" + subDE.Properties["ServerComment"].Value.ToString());
                    if ((iname = Convert.ToInt32(subDE.Name)) >= maxName)
                    {
                        maxName = iname + 1;
                    }
                    // A site already bound to ":port:" raises an exception that the catch just
                    // below turns into a log entry, so the method still returns the next ID. A
                    // site with no bindings also lands in that catch, through the [0] indexer.
                    try
                    {
                        if (subDE.Properties["ServerBindings"][0].ToString() == ":" + port + ":")
                        {
                            throw new Exception("已经存在端口号为" + port + "的站点。");
                        }
                    }
                    catch (Exception ex)
                    {
                        SILogger.WriteLog("查看网站信息ServerComment:" + subDE.Properties["ServerComment"].Value.ToString() + ex.Message);
                    }
                }
            }
            iisChild = null;
            SILogger.WriteLog("查看网站信息返回值：" + maxName);
            return maxName;
        }
        /// <summary>
        /// The whole binding or comment must equal the site name, ignoring case. Bindings are
        /// checked before the comment for each site, and the first match
        /// wins.
        /// </summary>
        private static int GetWebSiteID(string serverName, string siteName)
        {
            int retval = -1;

            //定义一个匹配IIS6元数据库的正则表达式对象
            Regex reg = new Regex("^" + Regex.Escape(siteName) + "$", RegexOptions.IgnoreCase);

            if (serverName.Length < 1)
                serverName = "localhost";

            string vDirPath = String.Format("IIS://{0}/w3svc", serverName);
            // Create the path
            DirectoryEntry path = new DirectoryEntry(vDirPath);

            string strItem;//至少检测一个元数据库属性

            // For each IIsWebServer, the bindings are tried before the comment, and the first
            // match's metabase name is parsed as the ID. With siteName "a.b", Regex.Escape makes
            // the dot literal, so "A.B" matches but "axb" and "a.b:80" do not.
            foreach (DirectoryEntry item in path.Children)
            {
                if (item.SchemaClassName == "IIsWebServer")
                {
                    if (item.Properties["ServerBindings"].Value != null)
                    {//查找绑定属性,IPADDRESS:Port:hostname hostname为一般网站名
                        strItem = item.Properties["ServerBindings"].Value.ToString();
                        if (reg.Match(strItem).Success)
                        {
                            retval = Int32.Parse(item.Name);
                            break;
                        }

                    }

                    if (item.Properties["ServerComment"].Value != null)
                    {//查找注释属性
                        strItem = item.Properties["ServerComment"].Value.ToString();
                        if (reg.Match(strItem).Success)
                        {
                            retval = Int32.Parse(item.Name);
                            break;
                        }
                    }
                }
            }
            return retval;
        }

        //是否存在站点站点
        public static bool IsWebsiteExist(string sizeName)
        {
            // On IIS 7 or later, site names match ignoring case after the argument is trimmed. On
            // IIS 6 the ServerComment must equal the argument exactly. Any failure is rethrown as
            // a new Exception carrying only the original message.
            try
            {
                //ASP.Net 获取IIS的全部站点信息，站点的ID号，端口号，服务器名。

                //判断当前IIS是IIS6还是IIS7.
                if ((GetIISVersion()) >= 7)
                {
                    #region IIS7对站点的查找方法
                    ServerManager serverManager = new ServerManager();
                    foreach (Site site in serverManager.Sites)
                    {

                        if (site.Name.ToLower().Equals(sizeName.Trim().ToLower()))
                        {
                            return true;
                        }
                    }
                    #endregion
                }
                else
                {
                    #region IIS6对站点的查找方法，也适用于生成虚拟目录
                    DirectoryEntry deParent = new DirectoryEntry("IIS://localhost/W3SVC");

                    foreach (DirectoryEntry deWebsite in deParent.Children)
                    {
                        if (deWebsite.SchemaClassName == "IIsWebServer")
                        {
                            if (deWebsite.Properties["ServerComment"][0].ToString() == sizeName)
                            {
                                return true;
                            }
                        }

                    }
                    #endregion
                }
                return false;
            }
            catch (System.Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        //是否存在站点站点
        public static bool IsWebsiteExist(string sizeName, out int port)
        {
            // port stays 0 unless a metabase site whose ServerComment equals sizeName is found. On
            // IIS 7 or later the metabase is read only after ServerManager finds the name. An
            // unknown site therefore returns false with port 0, and a name found only by
            // ServerManager returns true with port 0.
            try
            {
                //ASP.Net 获取IIS的全部站点信息，站点的ID号，端口号，服务器名。
                port = 0;
                bool isSuccess = false;
                int iisversion = GetIISVersion();
                //判断当前IIS是IIS6还是IIS7.
                if ((iisversion) >= 7)
                {
                    ServerManager serverManager = new ServerManager();
                    foreach (Site site in serverManager.Sites)
                    {

                        if (site.Name.ToLower().Equals(sizeName.Trim().ToLower()))
                        {
                            isSuccess = true;
                        }
                    }

                }
                if ((iisversion) < 7 || isSuccess)
                {
                    DirectoryEntry deParent = new DirectoryEntry("IIS://localhost/W3SVC");

                    foreach (DirectoryEntry deWebsite in deParent.Children)
                    {
                        if (deWebsite.SchemaClassName == "IIsWebServer")
                        {
                            if (deWebsite.Properties["ServerComment"][0].ToString() == sizeName)
                            {
                                isSuccess = true;
                                // Stripping the colons turns ":8080:" into 8080. A binding with an
                                // IP or host part, such as ":80:www", leaves non-digits, and
                                // Convert.ToInt32 throws into the catch below. If several sites
                                // match, the last one's port is kept.
                                port = Convert.ToInt32(deWebsite.Properties["ServerBindings"][0].ToString().Replace(":", ""));
                            }
                        }

                    }
                }
                return isSuccess;
            }
            catch (System.Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /*****************************
         * 停止IIS进程
         * ******************************/
        public static void StopIIS()
        {


            // RunCmd returns once cmd has exited, and it does not report whether the service
            // actually stopped.
            SIRunEXE.RunCmd("net stop w3svc");
        }

        /*****************************
         * 重启IIS进程
         * ******************************/
        public static void StartIIS()
        {
            // DelWebSite calls this on each exit path to restart the service stopped by StopIIS.
            SIRunEXE.RunCmd("net start w3svc");
        }
        /*****************************
        * 删除应用程序池
        * ******************************/
        public static string DelAppPool(string AppPoolName)
        {
            // Deletes the first pool whose whole name matches, ignoring case; DeleteTree also
            // removes the pool's children. Not found, deleted and exception each return a
            // different message after the same "error:" prefix.
            try
            {
                bool isexist = false;
                DirectoryEntry deParent = new DirectoryEntry("IIS://localhost/W3SVC/AppPools");
                foreach (DirectoryEntry deWebsite in deParent.Children)
                {

                    Regex reg = new Regex("^" + Regex.Escape(AppPoolName) + "$", RegexOptions.IgnoreCase);
                    if (reg.Match(deWebsite.Name).Success)
                    {
                        isexist = true;
                        deWebsite.DeleteTree();
                        break;
                    }
                }
                if (isexist == false)
                    return "error:应用程序池未找到,删除失败.";

                return "error:删除应用程序池成功";

            }
            catch (Exception e)
            {
                return "error:删除失败." + e.Message;
            }

        }
    }

}
