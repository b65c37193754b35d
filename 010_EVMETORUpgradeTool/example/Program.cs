// The example of the upgrade-tool helpers (010). It does the part of the upgrade program, which was not shipped: it
// puts one site into this machine's registry (Mono's), "IIS" (the Microsoft.Web.Administration replacement) and store
// database (through the SQL Server stand-in), then runs each helper job on it and prints what it gives.
using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using EVMETOR.UpgradeTool.Common;
using Microsoft.Web.Administration;
using Microsoft.Win32;

namespace EVMETOR.UpgradeTool.Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string work = Path.Combine(Path.GetTempPath(), "upgrade-tool-example");
            string installPath = Path.Combine(work, "isshsk9");
            Directory.CreateDirectory(installPath);
            SILogger.LogPath = work;
            var site = new SiteConfigInfo { databaseName = "hsk9_store", connectionString = ConfigurationManager.AppSettings["SiteConnectionString"] };
            Global.sitesConfig.Add(site);

            // The installer's Uninstall entry of the site and the key its RegisterInfo names.
            string uninstall = (Environment.Is64BitOperatingSystem ? @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\" : @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\") + "isshsk9.{hsk9_store}";
            SIRegHelper.SetRegistryKey(uninstall, "DBName", "hsk9_store");
            SIRegHelper.SetRegistryKey(uninstall, "RegisterInfo", @"HKEY_LOCAL_MACHINE\SOFTWARE\EVMETOR\isshsk9");
            SIRegHelper.SetRegistryKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\EVMETOR\isshsk9", "ServerName", "127.0.0.1");
            Show("install info (InitAppInfo): DbName", () => { Global.InitAppInfo(); return Global.DbName; });

            // The site's store database: its version, port, read-database settings and the shops' package versions.
            Show("store data", () => DbHelper.ExecuteScalar(DbHelper.DbFactory, site.connectionString, @"
                DELETE FROM cybr_sys_parameter
                INSERT INTO cybr_sys_parameter(vch_parameter, vch_value) VALUES('sys_web_Version', 'V9 20150510')
                INSERT INTO cybr_sys_parameter(vch_parameter, vch_value) VALUES('sys_web_port', '8080')
                DELETE FROM t_sys_system
                INSERT INTO t_sys_system(sys_var_id, sys_var_value) VALUES('pos_dts_set', '127.0.0.1/hsk9_read/sa/secret')
                INSERT INTO t_sys_system(sys_var_id, sys_var_value) VALUES('iPad_RegPhone', '13800000000')
                DELETE FROM t_hq_branch_info
                INSERT INTO t_hq_branch_info(vch_preupgrade_shopversion, vch_shop_version, vch_service_version, vch_latest_packageversion, IsAndroid)
                    VALUES('V9 20161020', 'V9 20150510', 'V9 20150510', 'V9 20161020', '0')
                INSERT INTO t_hq_branch_info(vch_preupgrade_shopversion, vch_shop_version, vch_service_version, vch_latest_packageversion, IsAndroid)
                    VALUES('V9 20161020', 'V9 20150510', 'V9 20150510', 'V9 20150510', '0')
                SELECT 'put in'"));
            string oldVer = null, newVer = null;
            Show("database version check (CheckDataBaseVersion)", () => Global.CheckDataBaseVersion(site, ref oldVer, ref newVer) + " (database " + oldVer + ", package " + newVer + ")");
            Show("database version (GetDataBaseVersion)", () => Global.GetDataBaseVersion(site));
            Show("downloaded clients (GetDownClientNum)", () => Global.GetDownClientNum(site));
            Show("read-database connection (GetReadDataBaseConnStr)", () => Global.GetReadDataBaseConnStr(site));
            Show("trade versions (GetTradeVersions)", () => "'" + Global.GetTradeVersions(site.connectionString) + "'");
            Show("Boss3 GUID (GetBoss3RegGuid)", () => Global.GetBoss3RegGuid(site.connectionString));
            Show("web port (GetWebPort)", () => Global.GetWebPort(site));
            Show("mobile POS registration (GetMobilePos3Regist)", () => Global.GetMobilePos3Regist(site));
            Show("system parameter (GetSystemParaVale pos_dts_set)", () => Global.GetSystemParaVale(site, "pos_dts_set"));

            Show("version compare (CompareVersion 5.0.1.9 -> 5.0.2.0)", () => Global.CompareVersion("5.0.1.9", "5.0.2.0"));
            string file = Path.Combine(installPath, "Default.aspx");
            File.WriteAllText(file, "<%@ Page %>");
            Show("file MD5 (GetMD5HashFromFile)", () => Global.GetMD5HashFromFile(file));
            string ini = Path.Combine(work, "autoreg.ini");
            Show("INI set and get (SetLocalSysParam/GetLocalSysParam)", () => Global.SetLocalSysParam("boss3", "guid", "0A1B2C", ini) + " " + Global.GetLocalSysParam("boss3", "guid", "", ini));
            Show("DES encrypt and decrypt", () => { string secret = Global.DESEncrypt("sa/secret", "hsk9"); return secret + " -> " + Global.DESDecrypt(secret, "hsk9"); });

            string statsUrl = ConfigurationManager.AppSettings["CustInfoUploadUrl"];
            Global.LockNo = "12345678";
            Global.UserName = "Example restaurant";
            Show("dongle telemetry (UploadCustInfo)", () => HttpHelper.UploadCustInfo());
            Show("HTTP post (HttpPost)", () => HttpHelper.HttpPost(statsUrl, "[]"));

            SIRunEXE.Run("sleep", "2");
            Show("process run and lookup (Run sleep, CheckExistByProcessName)", () => SIRunEXE.CheckExistByProcessName("sleep") + ", " + SIRunEXE.GetProcessesByName("sleep").Length + " running");
            ProtectorUtil.Log("upgrade example ran");
            SILogger.WriteErrorFile(new InvalidOperationException("example error"));
            Show("logging (SILogger)", () => File.ReadAllText(Path.Combine(work, "LogFile.txt")).Length + " bytes in " + Path.Combine(work, "LogFile.txt"));

            // IIS 7+: a site with its root application and its pools, as the installer left them.
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\W3SVC\Parameters", "MajorVersion", 10);
            var iis = new ServerManager();
            iis.Sites.Add("hsk9", installPath, 80);
            iis.ApplicationPools.Add("hsk9");
            iis.ApplicationPools.Add("hsk9_ThirdAPI");
            Show("site exists (IsWebsiteExist)", () => SIIisHelper.IsWebsiteExist("hsk9"));
            Show("virtual directory (CreateNewVirtualDir ServerAPI, GetVirtualDir)", () =>
            {
                SIIisHelper.CreateNewVirtualDir("hsk9", "ServerAPI", Path.Combine(installPath, "ServerAPI"), "v4.0", SIIisHelper.GetDefaultVirtualDirSetting(installPath, "ServerAPI"), true);
                return SIIisHelper.GetVirtualDir("hsk9", "ServerAPI") + ", pool " + iis.Sites["hsk9"].Applications["/ServerAPI"].ApplicationPoolName;
            });
            string error = "";
            Show("pool name (GetAppPoolName)", () => Global.GetAppPoolName("hsk9", "isshsk9", installPath, ref error));
            Show("stop pools (StopApplicationPool)", () => Global.StopApplicationPool("hsk9", ref error) + " " + error + " " + iis.ApplicationPools["hsk9_ServerAPI"].State);
            Show("start pools (StartApplicationPool)", () => Global.StartApplicationPool("hsk9", ref error) + " " + error + " " + iis.ApplicationPools["hsk9_ServerAPI"].State);
            Show("32-bit pool (SetAppPool32BitOr64Bit)", () => Global.SetAppPool32BitOr64Bit("hsk9", true, ref error) + ", Enable32BitAppOnWin64 " + iis.ApplicationPools["hsk9"].Enable32BitAppOnWin64);
            Show("remove virtual directory (DeleteVirtualDir)", () => { SIIisHelper.DeleteVirtualDir("hsk9", "ServerAPI"); return SIIisHelper.GetVirtualDir("hsk9", "ServerAPI"); });

            Show("text measuring (MeasureText)", () =>
            {
                using (var bitmap = new Bitmap(300, 60))
                using (var graphics = Graphics.FromImage(bitmap))
                using (var font = new Font("WenQuanYi Micro Hei", 12))
                    return Global.MeasureText(graphics, new Rectangle(10, 10, 300, 60), font, string.Format(StrContants.UPGRADE_FINISH_MSG, "V9 20161020"), TextFormatFlags.Default);
            });
        }

        private static void Show(string job, Func<object> run)
        {
            try
            {
                Console.WriteLine(job + ": " + run());
            }
            catch (Exception ex)
            {
                Console.WriteLine(job + ": failed: " + ex.Message);
            }
        }
    }
}
