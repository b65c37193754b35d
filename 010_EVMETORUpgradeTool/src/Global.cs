using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Drawing;
using System.DirectoryServices;
using System.IO;
using System.IO.Compression;
using System.IO.Ports;
using System.Net.NetworkInformation;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Configuration;
using System.Data;

using Ionic.Zip;

using Microsoft.Win32;
using Microsoft.Web.Administration;

using ICSharpCode.SharpZipLib.Zip;

namespace EVMETOR.UpgradeTool
{
    public static class Global
    {
        [DllImport("kernel32", CharSet = CharSet.Ansi)]
        static extern long WritePrivateProfileString(string strSection, string strKey, string strVal, string strFilePath);
        [DllImport("kernel32", CharSet = CharSet.Ansi)]
        static extern int GetPrivateProfileString(string strSection, string strKey, string strDef, StringBuilder retVal, int intSize, string strfilePath);

        public static bool IISStoped = false;

        /// <summary>
        /// 数据库升级连接
        /// </summary>
        private static string Site = string.Empty;
        private static string DbServer = string.Empty;
        private static string DbPort = string.Empty;
        public static string DbName = string.Empty;
        private static string DbUser = string.Empty;
        private static string DbPass = string.Empty;
        private static string _filterFiles = string.Empty;
        /// <summary>
        /// 执行SQL的超时时间为360秒
        /// </summary>
        public static int SqlCmdTimeout = 360;
        public static string BranchServiceName = string.Empty;
        public static List<SiteConfigInfo> sitesConfig = new List<SiteConfigInfo>();
        public static bool IsMultiDB = false;

        /// <summary>
        /// App Code
        /// </summary>
        public static string AppCode = string.Empty;


        /// <summary>
        /// 记录当前升级步骤
        /// </summary>
        public static int upgrageStep = 0;


        /// <summary>
        /// 是否升级BS
        /// </summary>
        public static bool upgradeBS = true;
        /// <summary>
        /// 是否升级Client
        /// </summary>
        public static bool upgradeClient = true;
        /// <summary>
        /// 是否升级Takeout
        /// </summary>
        public static bool upgradeTakeout = false;

        /// <summary>
        /// BS的物理路径
        /// </summary>
        public static string bsPath = @"D:\Inetpub\EvmeTor\hsk9\isshsk9";
        /// <summary>
        /// Client的物理路径
        /// </summary>
        public static string clientPath = @"D:\Inetpub\EvmeTor\hsk9\isshsk9_service";
        /// <summary>
        /// Takeout的物理路径
        /// </summary>
        public static string takeoutPath = @"D:\Inetpub\EvmeTor\hsk9\isshsk9_takeaway";

        public static void InitAppInfo()
        {
            string prodID = ConfigurationManager.AppSettings["ProductID"];
            foreach (SiteConfigInfo site in global::EVMETOR.UpgradeTool.Global.sitesConfig)
            {
                string _key = (Environment.Is64BitOperatingSystem ? "HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" : "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\") + prodID + ".{" + site.databaseName + "}";
                if (string.IsNullOrEmpty(Global.DbName))
                {
                    Global.DbName = SIRegHelper.GetRegistryKey(_key, "DBName", "");
                }
                if (string.IsNullOrEmpty(Global.DbServer))
                {
                    string _registerStrKey = SIRegHelper.GetRegistryKey(_key, "RegisterInfo", "");
                    if (string.IsNullOrEmpty(_registerStrKey))
                    {
                        Global.DbServer = "";
                    }
                    else
                    {
                        Global.DbServer = SIRegHelper.GetRegistryKey(_registerStrKey, "ServerName", "");
                    }
                }
            }

        }

        /// <summary>
        /// 获取库中前后的版本
        /// </summary>
        /// <returns></returns>
        public static int CheckDataBaseVersion(SiteConfigInfo config, ref string oldVer, ref string newVer)
        {
            string dbVersion = global::EVMETOR.UpgradeTool.Global.GetDataBaseVersion(config);
            ProtectorUtil.Log("升级前数据库中的版本[sys_web_Version]：" + dbVersion);
            string packVersion = ConfigurationManager.AppSettings["webVersion"];
            if (packVersion.Split(' ').Length > 1)
            {
                packVersion = packVersion.Split(' ')[1];
            }
            if (dbVersion.Split(' ').Length > 1)
            {
                dbVersion = dbVersion.Split(' ')[1];
            }
            oldVer = dbVersion;
            newVer = packVersion;
            if (packVersion.Length > dbVersion.Length)
            {
                return 1;
            }
            else
            {
                if (string.IsNullOrEmpty(dbVersion))
                    return 1;
                if (oldVer.Length != newVer.Length)
                {
                    if (oldVer.Length >= 8 && newVer.Length >= 8)
                    {
                        return string.Compare(oldVer.Substring(8), newVer.Substring(8));
                    }
                    else
                        return string.Compare(packVersion, dbVersion);
                }
                return string.Compare(packVersion, dbVersion);
            }
        }

        /// <summary>
        /// 获取库中的版本
        /// </summary>
        /// <returns></returns>
        public static string GetDataBaseVersion(SiteConfigInfo config)
        {
            string dbVersion = DbHelper.ExecuteScalar(DbHelper.DbFactory, config.connectionString,
                        @" 
                IF NOT EXISTS(SELECT 1 FROM cybr_sys_parameter WHERE vch_parameter = 'sys_web_Version')
	                INSERT INTO cybr_sys_parameter(vch_parameter, vch_value) VALUES('sys_web_Version', '')
                SELECT vch_value FROM cybr_sys_parameter WHERE vch_parameter='sys_web_Version'
                ").ToString();
            if (dbVersion.Split('.').Length > 1)
            {
                dbVersion = "V9 20150510";
                string sql = "UPDATE cybr_sys_parameter SET vch_value = 'V9 20150510' WHERE vch_parameter IN ('DataBase_Version','DataBase_Version_br','sys_web_Version')";
                DbHelper.ExecuteScalar(DbHelper.DbFactory, config.connectionString, sql);
            }
            config.databaseVersion = dbVersion.Length >= 3 ? dbVersion.Substring(3) : string.Empty;

            if (string.IsNullOrEmpty(dbVersion))
                return string.Empty;
            return dbVersion.Substring(3);
        }


        /// <summary>
        /// 获取库中已下载门店的数量
        /// </summary>
        /// <returns></returns>
        public static int GetDownClientNum(SiteConfigInfo config)
        {
            string webVersion = System.Configuration.ConfigurationManager.AppSettings["webVersion"];
            string sql = string.Format(@"  SELECT   count(0)  FROM    ( SELECT   
                                                                    ISNULL(a.vch_preupgrade_shopversion, '') AS PreUpgradeShopVersion ,
                                                                    CASE WHEN ISNULL(a.vch_shop_version, '') = ''
                                                                              OR ISNULL(a.vch_service_version, '') = ''
                                                                         THEN '2'
                                                                         WHEN ISNULL(a.vch_latest_packageversion, '') = ISNULL(a.vch_preupgrade_shopversion,
                                                                                                              '')---vch_latest_packageversion:门店已下载门店zip包版本
                                                                              OR ISNULL(a.vch_shop_version, '') = ISNULL(a.vch_preupgrade_shopversion,
                                                                                                             '')
                                                                              THEN '1' ---vch_latest_packageversion:门店已下载门店zip包版本,等于预升级版本【vch_preupgrade_shopversion】，即已下载
							                                                           ---或者门店版本已经等于预升级版本，也是已下载。（预防：门店升级成功后，升级包被人为的删除了的情况）
                                                                         WHEN ISNULL(a.vch_latest_packageversion, '') < ISNULL(a.vch_preupgrade_shopversion,
                                                                                                              '') THEN '0'
                                                                         ELSE '2'
                                                                    END AS DownStatus ,    --下载状态--------（0：待下载，1：代表已下载，2:代表未知）
                                                                    CASE WHEN ISNULL(a.vch_shop_version, '') = ''
                                                                              OR ISNULL(a.vch_service_version, '') = ''
                                                                         THEN '2'
                                                                         WHEN ISNULL(a.vch_shop_version, '') = ISNULL(a.vch_service_version,
                                                                                                              '')
                                                                              AND ISNULL(a.vch_shop_version, '') = ISNULL(a.vch_preupgrade_shopversion,
                                                                                                              '') THEN '1'
                                                                         WHEN ISNULL(a.vch_shop_version, '') < ISNULL(a.vch_preupgrade_shopversion,
                                                                                                              '') THEN '0'
                                                                         ELSE '2'
                                                                    END AS UpgradeStatus   --升级状态--------（0：待升级，1：代表已升级，2:代表未知）
                                                          FROM      t_hq_branch_info a
                                                          WHERE     a.IsAndroid != 'X' 
                                                        ) b
                                                WHERE  PreUpgradeShopVersion>='{0}' and  DownStatus='1'  ", webVersion == null ? null : webVersion.Replace("'", "''"));
            string num = DbHelper.ExecuteScalar(DbHelper.DbFactory,config.connectionString,
                sql).ToString();

            ProtectorUtil.Log("查询已下载门店数：" + sql);
            ProtectorUtil.Log("查询已下载门店数：" + num);

            return Convert.ToInt32(num);
        }

        /// <summary>
        /// 获取库中对门店下载连接字符串
        /// </summary>
        /// <returns></returns>
        public static string GetReadDataBaseConnStr(SiteConfigInfo config)
        {
            object obj = DbHelper.ExecuteScalar(DbHelper.DbFactory, config.connectionString,
                "SELECT isnull(sys_var_value,'') FROM t_sys_system WHERE sys_var_id='pos_dts_set'");//服务器IP地址/库名/用户名/密码
            string connStr = obj == null ? "" : obj.ToString();
            
            if (string.IsNullOrEmpty(connStr))
                return string.Empty;
            string[] connKeys = connStr.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (connKeys.Length>=4)
            {
                string readDBStr = string.Format("Persist Security Info=true;Data Source={0};database={1};User ID={2};Password={3};Packet Size=4096;Pooling=true;Max Pool Size=100;Min Pool Size=1;Application Name=UpgradeTool", connKeys[0], connKeys[1], connKeys[2], connKeys[3]);
                if (string.IsNullOrEmpty(config.readDBStr))
                    config.readDBStr = readDBStr;
                return config.readDBStr;
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取库中的版本-query system's ts version
        /// </summary>
        /// <returns>ts version</returns>
        public static string GetTradeVersions(string connString)
        {
            string dbVersion = DbHelper.ExecuteScalar(DbHelper.DbFactory, connString,
                        @"IF NOT EXISTS (SELECT 1 FROM t_sys_system WHERE sys_var_id='TradeVersions')
 INSERT INTO dbo.t_sys_system( sys_var_id ,sys_var_name ,sys_var_value ,is_changed ,sys_var_desc ,sys_ver_flag ,sys_inited ,memo ,branch_no)
 VALUES  ( 'TradeVersions' ,'TradeVersions' ,'' ,'否' ,'' ,'' ,'' ,'' ,'')
SELECT sys_var_value FROM dbo.t_sys_system WHERE sys_var_id='TradeVersions'").ToString();

            if (string.IsNullOrEmpty(dbVersion))
                return string.Empty;
            return dbVersion;
        }

        /// <summary>
        /// 查询系统中的boss3自动注册码
        /// </summary>
        /// <returns></returns>
        public static string GetBoss3RegGuid(string connstr)
        {
            string regGuid_sql = @"if not exists(select 1 from t_sys_system where sys_var_id='boss3autoreg_guid')
                             INSERT INTO dbo.t_sys_system( sys_var_id ,sys_var_name ,sys_var_value )
                             VALUES  ( 'boss3autoreg_guid','' ,UPPER(REPLACE(LTRIM(NEWID()),'-','')))
                           select sys_var_value from t_sys_system where sys_var_id='boss3autoreg_guid'";
            string boss3RegGuid = DbHelper.ExecuteScalar(DbHelper.DbFactory, connstr, regGuid_sql).ToString();
            if (string.IsNullOrEmpty(boss3RegGuid))
                return string.Empty;
            return boss3RegGuid;
        }
        /// <summary>
        /// 获取指定文件的md5
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetMD5HashFromFile(string fileName)
        {
            try
            {
                FileStream file = new FileStream(fileName, System.IO.FileMode.Open);
                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] retVal = md5.ComputeHash(file);
                file.Close();

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// 编码格式是：n1.n2.n3.n4升级,oldVersion:n1.n2.n3.n4，newVersion:n1.n2.n3.n4
        /// </summary>
        /// <param name="oldVersion">n1.n2.n3.n4</param>
        /// <param name="newVersion">n1.n2.n3.n4</param>
        /// <returns></returns>
        public static bool CompareVersion(string oldVersion, string newVersion)
        {
            bool result = false;
            try
            {
                string[] new_Versions = newVersion.Split('.');
                string[] old_Versions = oldVersion.Split('.');
                bool flag = false;
                for (int i = 0; i < new_Versions.Length; i++)
                {
                    int curNumber = int.Parse(new_Versions[i]);
                    int oldNumber = int.Parse(old_Versions[i]);
                    if (curNumber < oldNumber)    //低版本不升级
                    {
                        break;
                    }
                    else if (curNumber > oldNumber)    //下一位比较的时候，以高位为准
                    {
                        flag = true;
                        break;
                    }
                }
                result = flag;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 判断服务是否存在
        /// </summary>
        /// <param name="serviceName">服务名称</param>
        /// <returns>为true 说明存在</returns>
        public static bool ServiceIsExisted(string serviceName)
        {
            ServiceController[] services = ServiceController.GetServices();
            foreach (ServiceController sc in services)
            {
                if (sc.ServiceName.ToUpper().Equals(serviceName.ToUpper()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 安装服务
        /// </summary>
        /// <param name="stateSaver">系统参数</param>
        /// <param name="filePath">系统参数(服务路径)</param>
        public static void InstallService(IDictionary stateSaver, string filePath, string serName)
        {
            UnInstallService(stateSaver, filePath, serName);//先卸载
            Thread.Sleep(2000);
            installService(stateSaver, filePath, serName);//在安装
        }
        /// <summary>
        /// 安装服务
        /// </summary>
        /// <param name="stateSaver">系统参数</param>
        /// <param name="filePath">系统参数(服务路径)</param>
        private static void installService(IDictionary stateSaver, string filePath, string serviceName)
        {
            try
            {
                if (!ServiceIsExisted(serviceName))
                {
                    InstallWinService(stateSaver, filePath, serviceName);
                }
                else
                {
                    ServiceController service = new ServiceController(serviceName);
                    //调用启动方法
                    if (service != null &&  service.Status != ServiceControllerStatus.Running && service.Status != ServiceControllerStatus.StartPending)
                    {
                        service.Start();
                    }
                }
            }
            catch (Exception)//启动失败
            {
                //尝试重新进行安装服务，若还是失败，则将返回失败的错误。
                InstallWinService(stateSaver, filePath, serviceName);
            }
        }
        /// <summary>
        /// AssemblyInstaller安装服务
        /// </summary>
        /// <param name="stateSaver"></param>
        /// <param name="filePath"></param>
        /// <param name="serviceName"></param>
        private static void InstallWinService(IDictionary stateSaver, string filePath, string serviceName)
        {
            using (System.Configuration.Install.AssemblyInstaller service = new AssemblyInstaller(filePath, null))
            {
                service.UseNewContext = true;//清掉缓存，因此服务先不存在
                service.Path = filePath;//设置需要安装的服务路径
                service.Install(stateSaver);
                service.Commit(stateSaver);
            }

            System.Threading.Thread.Sleep(3000);

            ServiceController ctrl = new ServiceController(serviceName);
            ctrl.Start();
        }
        /// <summary>
        /// 卸载服务
        /// </summary>
        /// <param name="stateSaver">系统参数</param>
        /// <param name="filePath">系统参数(服务路径)</param>
        public static void UnInstallService(IDictionary stateSaver, string filePath, string serviceName)
        {

            try
            {
                if (ServiceIsExisted(serviceName))
                {
                    using (System.Configuration.Install.AssemblyInstaller service = new AssemblyInstaller())
                    {
                        service.UseNewContext = true;//清掉缓存，因此服务先不存在
                        service.Path = filePath;//设置需要安装的服务路径
                        service.Uninstall(stateSaver);//卸载掉
                        service.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("御载服务失败\n" + ex.Message);
            }
        }

        /// <summary>
        /// 启动服务
        /// </summary>
        /// <param name="serviceName"></param>
        public static void StartService(string serviceName)
        {
            if (Global.ServiceIsExisted(serviceName))
            {
                ServiceController service = new ServiceController(serviceName);
                if (service.Status != ServiceControllerStatus.Running && service.Status != ServiceControllerStatus.StartPending)
                {
                    service.Start();
                    for (int i = 0; i < 60; i++)
                    {
                        service.Refresh();
                        System.Threading.Thread.Sleep(1000);
                        if (service.Status == ServiceControllerStatus.Running)
                            break;
                        else
                        {
                            if (i == 59)
                            {
                                throw new Exception("服务启动失败，处理超时！");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 停止服务
        /// </summary>
        /// <param name="serviceName"></param>
        public static void StopService(string serviceName)
        {
            if (Global.ServiceIsExisted(serviceName))
            {
                ServiceController service = new ServiceController(serviceName);
                if (service.Status == ServiceControllerStatus.Running)
                {
                    service.Stop();
                    for (int i = 0; i < 60; i++)
                    {
                        service.Refresh();
                        System.Threading.Thread.Sleep(1000);
                        if (service.Status == ServiceControllerStatus.Stopped)
                            break;
                        else
                        {
                            if (i == 59)
                            {
                                throw new Exception("服务停止失败，处理超时！");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 启动应用程序池
        /// </summary>
        /// <param name="name">应用程序池名称</param>
        /// <param name="error">错误信息</param>
        /// <returns></returns>
        public static Boolean StartApplicationPool(string name, ref string error)
        {
            try
            {
                int ver = GetIISVersion();
                ProtectorUtil.Log("StartApplicationPool iis_version：" + ver.ToString());
                if (ver >= 7)
                {
                    ServerManager serverMgr = new ServerManager();
                    //启动应用程序池
                    ApplicationPool appPool = serverMgr.ApplicationPools[name];
                    if (appPool == null)
                    {
                        error += string.Format("无法获取到应用程序池{0}!", name);
                        return false;
                    }
                    ObjectState appState = appPool.Start();
                    if (appState != ObjectState.Starting && appState != ObjectState.Started)
                    {
                        error += string.Format("无法启动应用程序池{0}!", name);
                    }

                    //启动ServerApi应用程序池
                    string name2 = name + "_ServerAPI";
                    ApplicationPool appPool2 = serverMgr.ApplicationPools[name2];
                    if (appPool2 == null)
                    {
                        name2 = "ServerAPI";
                        appPool2 = serverMgr.ApplicationPools[name2];
                    }
                    if (appPool2 == null)
                    {
                        error += string.Format("无法获取到子站点应用程序池{0}!", name2);
                    }
                    else
                    {
                        ObjectState appState2 = appPool2.Start();
                        if (appState2 != ObjectState.Starting && appState2 != ObjectState.Started)
                        {
                            error += string.Format("无法启动子站点应用程序池{0}!", name2);
                        }
                    }

                    //启动ThirdApi应用程序池
                    string name3 = name + "_ThirdAPI";
                    ApplicationPool appPool3 = serverMgr.ApplicationPools[name3];
                    if (appPool3 == null)
                    {
                        error += string.Format("无法获取到子站点应用程序池{0}!", name3);
                    }
                    else
                    {
                        ObjectState appState3 = appPool3.Start();
                        if (appState3 != ObjectState.Starting && appState3 != ObjectState.Started)
                        {
                            error += string.Format("无法启动子站点应用程序池{0}!", name3);
                        }
                    }
                }

                else
                {
                    DirectoryEntry root = new DirectoryEntry("IIS://localhost/W3SVC/AppPools");
                    foreach (DirectoryEntry child in root.Children)
                    {
                        string name2 = name + "_ServerAPI";
                        string appName2 = "ServerAPI";
                        string name3 = name + "_ThirdAPI";
                        if (child.Name == name || child.Name == name2 || child.Name == appName2 || child.Name == name3)
                        {
                            child.Invoke("Start");
                            root.CommitChanges();
                            root.Close();
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
            if (! String.IsNullOrEmpty(error)){
                return false;
            }
            return true;
        }

        /// <summary>
        /// 将应用程序池切换到32位或64位
        /// </summary>
        /// <param name="poolName">应用程序池名称</param>
        /// <param name="is32Bit">是否启用32位</param>
        /// <param name="error">错误信息</param>
        /// <returns></returns>
        public static Boolean SetAppPool32BitOr64Bit(string poolName, bool is32Bit, ref string error)
        {
            try
            {
                int ver = GetIISVersion();
                if (ver >= 7)
                {
                    ServerManager serverMgr = new ServerManager();
                    ApplicationPool appPool = serverMgr.ApplicationPools[poolName];
                    if (appPool == null)
                    {
                        error = string.Format("无法获取到应用程序池{0}!", poolName);
                        return false;
                    }

                    appPool.Enable32BitAppOnWin64 = is32Bit; // 是否启用32位配置
                    serverMgr.CommitChanges();
                }
                else
                {
                    DirectoryEntry root = new DirectoryEntry("IIS://localhost/W3SVC/AppPools");
                    foreach (DirectoryEntry child in root.Children)
                    {
                        if (child.Name == poolName)
                        {
                            child.Properties["Enable32BitAppOnWin64"].Value = is32Bit;
                            root.CommitChanges();
                            root.Close();
                            return true;
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 停止应用程序池
        /// </summary>
        /// <param name="name">应用程序池名称</param>
        /// <param name="error">错误信息</param>
        /// <returns></returns>
        public static Boolean StopApplicationPool(string name, ref string error)
        {
            try
            {
                int ver = GetIISVersion();
                ProtectorUtil.Log("StopApplicationPool iis_version：" + ver.ToString());
                if (ver >= 7)
                {
                    ServerManager serverMgr = new ServerManager();
                    //停止应用程序池
                    ApplicationPool appPool = serverMgr.ApplicationPools[name];
                    if (appPool == null)
                    {
                        error = string.Format("无法获取到应用程序池{0}!", name);
                        return false;
                    }
                    ObjectState appState = appPool.State;
                    if (appState != ObjectState.Stopping && appState != ObjectState.Stopped)
                    {
                        appState = appPool.Stop();
                    }
                    if (appState != ObjectState.Stopping && appState != ObjectState.Stopped)
                    {
                        error = string.Format("无法停止应用程序池{0}!", name);
                    }

                    //停止子站点应用程序池
                    string name2 = name + "_ServerAPI";
                    ApplicationPool appPool2 = serverMgr.ApplicationPools[name2];
                    if (appPool2 == null)
                    {
                        name2 = "ServerAPI";
                        appPool2 = serverMgr.ApplicationPools[name2];
                    }
                    if (appPool2 == null)
                    {
                        ProtectorUtil.Log("未找到子站点应用程序池");
                    }
                    else
                    {
                        ObjectState appState2 = appPool2.State;
                        if (appState2 != ObjectState.Stopping && appState2 != ObjectState.Stopped)
                        {
                            appState2 = appPool2.Stop();
                        }
                        if (appState2 != ObjectState.Stopping && appState2 != ObjectState.Stopped)
                        {
                            error = string.Format("无法停止子站点应用程序池{0}!", name2);
                        }
                    }
                    //停止子站点ThirApi应用程序池
                    string name3 = name + "_ThirdAPI";
                    ApplicationPool appPool3 = serverMgr.ApplicationPools[name3];
                    if (appPool3 == null)
                    {
                        ProtectorUtil.Log("未找到[第三方API]子站点应用程序池");
                    }
                    else
                    {
                        ObjectState appState3 = appPool3.State;
                        if (appState3 != ObjectState.Stopping && appState3 != ObjectState.Stopped)
                        {
                            appState3 = appPool3.Stop();
                        }
                        if (appState3 != ObjectState.Stopping && appState3 != ObjectState.Stopped)
                        {
                            error = string.Format("无法停止子站点应用程序池{0}!", name3);
                        }
                    }
                }
                else
                {
                    DirectoryEntry root = new DirectoryEntry("IIS://localhost/W3SVC/AppPools");
                    foreach (DirectoryEntry child in root.Children)
                    {
                        string name2 = name + "_ServerAPI";
                        string appName2 = "ServerAPI";
                        string name3 = name + "_ThirdAPI";
                        if (child.Name == name || child.Name == name2 || child.Name == appName2 || child.Name == name3)
                        {
                            child.Invoke("Stop");
                            root.CommitChanges();
                            root.Close();
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
            if (!String.IsNullOrEmpty(error))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取IIS主版本
        /// </summary>
        /// <returns></returns>
        private static int GetIISVersion()
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\W3SVC\Parameters");
            int ver = (int)key.GetValue("MajorVersion");
            return ver;
        }

        /// <summary>
        /// 获取站点的应用程序池
        /// </summary>
        /// <param name="webSiteName">站点名</param>
        /// <param name="appName">应用程序名</param>
        /// <param name="installPath">安装路径</param>
        /// <param name="error">错误信息</param>
        /// <returns></returns>
        public static string GetAppPoolName(string webSiteName, string appName, string installPath, ref string error)
        {
            string PoolName = string.Empty;
            try
            {
                ProtectorUtil.Log(string.Format("开始检查:{0}", webSiteName));
                int ver = GetIISVersion();
                if (ver >= 7)
                {
                    ServerManager serverMgr = new ServerManager();
                    foreach (var site in serverMgr.Sites)
                    {
                        ProtectorUtil.Log(string.Format("开始检查:{0}", site.Name));
                        if (site.Name.ToLower().Equals(webSiteName.Trim().ToLower()))
                        {
                            ProtectorUtil.Log(string.Format("开始找到站点:{0}", webSiteName));
                            var app = site.Applications["/"];
                            if (app == null)
                            {
                                error = string.Format("无法找到站点{0}", appName);
                            }
                            else
                            {
                                ProtectorUtil.Log(string.Format("找到应用程序池:{0}", app.ApplicationPoolName));
                                VirtualDirectoryCollection virs = app.VirtualDirectories;
                                if (virs.Count > 0 && virs[0].PhysicalPath.ToLower().IndexOf(installPath.ToLower()) != -1)
                                {
                                    PoolName = app.ApplicationPoolName;
                                    return PoolName;
                                }
                            }
                        }
                    }
                }
                else
                {
                    DirectoryEntry root = new DirectoryEntry("IIS://localhost/W3SVC");
                    foreach (DirectoryEntry child in root.Children)
                    {
                        if (child.SchemaClassName == "IIsWebServer")
                        {
                            DirectoryEntries dirEntries = child.Children;
                            if (dirEntries == null) return PoolName;
                            DirectoryEntry rootDir = dirEntries.Find("ROOT");
                            if (rootDir != null)
                            {
                                DirectoryEntries des = rootDir.Children;
                                DirectoryEntry app = des.Find(appName);
                                if (app != null)
                                {
                                    PoolName = app.Properties["AppPoolId"].Value.ToString();
                                }
                            }
                        }
                    }
                }
                return PoolName;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return string.Empty;
            }
        }

        #region 配置和安装服务

        /// <summary>
        /// 配置服务
        /// </summary>
        /// <param name="serviceName"></param>
        /// <param name="descrption"></param>
        /// <param name="assemblyPath"></param>
        /// <param name="param"></param>
        public static void ConfigService(string serviceName, string descrption, string assemblyPath, string param, bool install)
        {
            TransactedInstaller serviceInstaller = new TransactedInstaller();
            ServiceProcessInstaller ProcessInstaller = new ServiceProcessInstaller { Account = ServiceAccount.LocalService };
            serviceInstaller.Installers.Add(ProcessInstaller);

            ServiceInstaller serviceInstaller2;
            ServiceInstaller serInstaller = new ServiceInstaller();	//可以为服务设置属性
            serInstaller.DisplayName = serviceName;
            serInstaller.ServiceName = serviceName;
            serInstaller.StartType = ServiceStartMode.Automatic;
            serInstaller.ServicesDependedOn = new string[] { "MSSQLSERVER" };
            serviceInstaller2 = serInstaller;
            serviceInstaller.Installers.Add(serviceInstaller2);
            serviceInstaller.Context = new InstallContext();

            //设置命令行参数(安装路径和服务名)
            serviceInstaller.Context.Parameters["assemblypath"] = "\"" + assemblyPath + "\"" + " /name=\"" + serviceName + "\" /data=" + param;
            if (install)  //安装服务
            {
                serviceInstaller.Install(new Hashtable());
            }
            else  //卸载服务
            {
                serviceInstaller.Uninstall(null);
            }
        }

        /// <summary>
        /// 获取服务状态
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public static ServiceControllerStatus GetServiceStatus(string serviceName)
        {
            ServiceController sc = new ServiceController(serviceName);
            return sc.Status;
        }

        /// <summary>
        /// 获取SQLSERVER的版本
        /// </summary>
        /// <returns></returns>
        public static int GetSqlServerVersion()
        {
            try
            {
                string version = string.Empty;
                string edition = string.Empty;
                string sqlInstanceId = string.Empty;
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server");
                if (rk == null)
                {
                    return -1;
                }
                string[] instances = (string[])rk.GetValue("InstalledInstances");
                if (instances.Length == 0)
                {
                    GetSqlServer2000Info(ref version, ref edition);
                }
                else
                {
                    for (int i = 0; i < instances.Length; i++)
                    {
                        RegistryKey instances_rk = rk.OpenSubKey("Instance Names\\SQL");
                        if (instances_rk != null)
                        {
                            object instanceObj = instances_rk.GetValue(instances[i]);
                            if (instanceObj == null)
                            {
                                continue;
                            }

                            string instance = instanceObj.ToString();
                            if (!string.IsNullOrEmpty(instance))
                            {
                                RegistryKey setup_rk = rk.OpenSubKey(string.Format("{0}\\Setup", instance));
                                if (setup_rk != null)
                                {
                                    string _version = setup_rk.GetValue("Version").ToString();
                                    string _edition = setup_rk.GetValue("Edition").ToString();
                                    if (!string.IsNullOrEmpty(version))
                                    {
                                        if (string.Compare(_version, version) > 0)
                                        {
                                            version = _version;
                                            edition = _edition;
                                        }
                                    }
                                    else
                                    {
                                        version = _version;
                                        edition = _edition;
                                    }
                                }
                            }
                        }
                        else
                        {

                            GetSqlServer2000Info(ref version, ref edition);
                        }

                    }

                }
                if (!string.IsNullOrEmpty(version))
                {
                    string ver = version.Split('.')[0];
                    int verNo = -1;
                    int No = int.TryParse(ver, out verNo) ? verNo : verNo;
                    return No;
                }
                return -1;
            }
            catch (Exception)
            {
                return -1;
            }

        }
        
        private static void GetSqlServer2000Info(ref string version, ref string edition)
        {
            RegistryKey key1 = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\MSSQLServer\MSSQLServer\CurrentVersion");
            if (key1 != null)///2000
            {
                object obj = key1.GetValue("CurrentVersion");
                if (obj != null)
                {
                    string ver = obj.ToString();
                    RegistryKey key2 = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\MSSQLServer\Setup");
                    if (key2 != null)
                    {
                        string _edition = key2.GetValue("Edition").ToString();
                        if (string.Compare(ver, "8.0") > 0)
                        {
                            version = ver;
                            edition = _edition;
                        }

                    }
                }
            }
        }

        #endregion
        /// <summary>
        /// 设置系统配置文件中的参数
        /// </summary>
        /// <param name="section">段落名称</param>
        /// <param name="key">键值</param>
        /// <param name="value">值</param>
        /// <param name="filePath">文件路径</param>
        /// <returns></returns>
        public static long SetLocalSysParam(string section, string key, string value, string filePath)
        {
            return WritePrivateProfileString(section, key, value, filePath);
        }

        /// <summary>
        /// 获取系统配置文件中的参数
        /// </summary>
        /// <param name="section">段落名称</param>
        /// <param name="key">键值</param>
        /// <param name="def">缺省值</param>
        /// <param name="filePath">文件路径</param>
        /// <returns></returns>
        public static string GetLocalSysParam(string section, string key, string def, string filePath)
        {
            StringBuilder retVal = new StringBuilder(255);
            int ii = GetPrivateProfileString(section, key, def, retVal, 255, filePath);
            return retVal.ToString();
        }

        #region 数据加解密
        //8位加密解密密钥
        private static readonly string decryptKey = @"DES_KEY_PLACEHOLDER";

        public static string DESEncrypt(string originalValue)
        {
            if (String.IsNullOrEmpty(originalValue)) return "";
            return DESEncrypt(originalValue, Global.decryptKey);
        }
        public static string DESEncrypt(string originalValue, String key)
        {
            String encryptValue;
            try
            {
                key = key + "12345678";
                string Iv = key + "12345678";
                key = key.Substring(0, 8);
                Iv = Iv.Substring(0, 8);
                SymmetricAlgorithm mobjCryptoService;
                mobjCryptoService = new DESCryptoServiceProvider();
                mobjCryptoService.Key = Encoding.UTF8.GetBytes(key);
                mobjCryptoService.IV = Encoding.UTF8.GetBytes(Iv);
                ICryptoTransform encryptor = mobjCryptoService.CreateEncryptor();
                byte[] bytesMessage = Encoding.UTF8.GetBytes(originalValue);
                MemoryStream msEncrypt = new MemoryStream();
                CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);
                csEncrypt.Write(bytesMessage, 0, bytesMessage.Length);
                csEncrypt.FlushFinalBlock();
                csEncrypt.Close();
                encryptValue = Convert.ToBase64String(msEncrypt.ToArray());
            }
            catch
            {
                encryptValue = "";
            }
            return encryptValue;
        }

        public static string DESDecrypt(string encryptedValue)
        {
            if (String.IsNullOrEmpty(encryptedValue)) return "";
            return DESDecrypt(encryptedValue, "");
        }
        public static string DESDecrypt(string encryptedValue, String key)
        {
            string decryptValue;
            if (String.IsNullOrEmpty(encryptedValue)) decryptValue = "";
            else
            {
                try
                {
                    key = key + "12345678";
                    string Iv = key + "12345678";
                    key = key.Substring(0, 8);
                    Iv = Iv.Substring(0, 8);
                    SymmetricAlgorithm mobjCryptoService;
                    mobjCryptoService = new DESCryptoServiceProvider();
                    mobjCryptoService.Key = Encoding.UTF8.GetBytes(key);
                    mobjCryptoService.IV = Encoding.UTF8.GetBytes(Iv);
                    ICryptoTransform encryptor = mobjCryptoService.CreateDecryptor();
                    byte[] bytesMessage = Convert.FromBase64String(encryptedValue);
                    MemoryStream msDecrypt = new MemoryStream();
                    CryptoStream csDecrypt = new CryptoStream(msDecrypt, encryptor, CryptoStreamMode.Write);
                    csDecrypt.Write(bytesMessage, 0, bytesMessage.Length);
                    csDecrypt.FlushFinalBlock();
                    csDecrypt.Close();
                    decryptValue = Encoding.UTF8.GetString(msDecrypt.ToArray());
                }
                catch
                {
                    decryptValue = "";
                }
            }
            return decryptValue;
        }
        #endregion

        public static void Write(string content)
        {
            try
            {
                FileStream fs = new FileStream(@"c:\upgrade.txt", FileMode.Append);
                StreamWriter sw = new StreamWriter(fs);
                sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ": " + content);
                sw.Flush();
                sw.Close();
                fs.Close();
            }
            catch
            {
            }
        }

        public static Rectangle MeasureText(Graphics g, Rectangle clientRectangle, Font font, string text,
            TextFormatFlags flags)
        {
            Size proposedSize = new Size(int.MaxValue, int.MinValue);
            Size szText = TextRenderer.MeasureText(g, text, font, proposedSize, flags);
            Rectangle rtText = new Rectangle(clientRectangle.X, clientRectangle.Y, szText.Width, szText.Height);
            return rtText;
        }

        public static bool IsUpdateFLBS { get; set; }

        public static bool IsUpdateWeb { get; set; }

        public static bool IsUpdateXK { get; set; }


        public static string LockNo
        {
            get;
            set;
        }

        public static string GetWebPort(SiteConfigInfo config)
        {
            if (config == null)
                return "";
            object port = DbHelper.ExecuteScalar(DbHelper.DbFactory, config.connectionString,
                @"
                    SELECT vch_value FROM cybr_sys_parameter WHERE vch_parameter='sys_web_port'
                ");
            return port == null ? "" : port.ToString();

        }

        public static string SeriesNum { get; set; }
        public static string Version { get; set; }
        public static string UserCount { get; set; }
        public static string UserName { get; set; }
        public static string Area { get; set; }
        public static string RegisteredDate { get; set; }
        public static string PurchaseDate { get; set; }
        public static string Agent { get; set; }
        public static string ShopCount { get; set; }
        public static string StateCode { get; set; }
        public static string LockState { get; set; }

        /// <summary>
        ///  平板pos注册码
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static string GetMobilePos3Regist(SiteConfigInfo config)
        {
            object ret = DbHelper.ExecuteScalar(DbHelper.DbFactory, config.connectionString,
               @"
                    SELECT  isnull(sys_var_value,'') FROM t_sys_system WHERE sys_var_id = 'iPad_RegPhone'
                ");
            string regPhone = ret == null ? "" : ret.ToString();
            return regPhone;

        }

        public static string GetSystemParaVale(SiteConfigInfo config, string para)
        {
            object ret = DbHelper.ExecuteScalar(DbHelper.DbFactory, config.connectionString,
               string.Format(@"
                    SELECT  isnull(sys_var_value,'') FROM t_sys_system WHERE sys_var_id = '{0}'
                ", para == null ? null : para.Replace("'", "''")));
            string val = ret == null ? "" : ret.ToString();
            return val;
        }
    }
}
