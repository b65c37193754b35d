using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using EVMETOR.UpgradeTool;
using EVMETOR.UpgradeTool.Common;
using Microsoft.Web.Administration;
using Microsoft.Win32;
using Enterprise.Tests.Common;
using Xunit;

namespace Enterprise.Tests.UpgradeTool
{
    /// <summary>The upgrade helpers' jobs on this machine: Mono's registry, files, INI files, the cloud stand-in,
    /// processes and IIS through the Microsoft.Web.Administration replacement.</summary>
    [Collection("UpgradeTool")]
    public class UpgradeToolTests
    {
        private readonly string work = Path.Combine(Path.GetTempPath(), "upgrade-tool-tests-" + Guid.NewGuid().ToString("N"));

        public UpgradeToolTests()
        {
            TestConfig.KeepAppConfig();
            Directory.CreateDirectory(work);
            SILogger.LogPath = work;
        }

        [Fact]
        public void InstallInfoIsReadFromTheProductsUninstallEntry()
        {
            string uninstall = (Environment.Is64BitOperatingSystem ? @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\" : @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\") + "isshsk9.{tests_db}";
            Assert.True(SIRegHelper.SetRegistryKey(uninstall, "DBName", "tests_db"));
            Global.sitesConfig.Clear();
            Global.sitesConfig.Add(new SiteConfigInfo { databaseName = "tests_db" });
            Global.DbName = "";

            Global.InitAppInfo();

            Assert.Equal("tests_db", Global.DbName);
        }

        [Fact]
        public void VersionCompareUpgradesOnlyToAHigherVersion()
        {
            Assert.True(Global.CompareVersion("5.0.1.9", "5.0.2.0"));
            Assert.False(Global.CompareVersion("5.1.0.0", "5.0.9.9"));
            Assert.False(Global.CompareVersion("5.0.1.9", "5.0.1.9"));
            Assert.False(Global.CompareVersion("5.0", "5.0.1"));
        }

        [Fact]
        public void FileMd5IsTheHashOfTheContent()
        {
            string file = Path.Combine(work, "abc.txt");
            File.WriteAllText(file, "abc");
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Global.GetMD5HashFromFile(file));
            Assert.Equal("", Global.GetMD5HashFromFile(Path.Combine(work, "absent.txt")));
        }

        [Fact]
        public void IniValuesAreSetAndGot()
        {
            string ini = Path.Combine(work, "autoreg.ini");
            Assert.NotEqual(0, Global.SetLocalSysParam("boss3", "guid", "A1", ini));
            Global.SetLocalSysParam("server", "port", "8080", ini);
            Global.SetLocalSysParam("BOSS3", "GUID", "B2", ini);

            Assert.Equal("B2", Global.GetLocalSysParam("boss3", "guid", "", ini));
            Assert.Equal("8080", Global.GetLocalSysParam("server", "port", "", ini));
            Assert.Equal("none", Global.GetLocalSysParam("server", "host", "none", ini));
        }

        [Fact]
        public void DesDecryptGivesBackWhatWasEncrypted()
        {
            string secret = Global.DESEncrypt("sa/密码", "hsk9");
            Assert.NotEqual("sa/密码", secret);
            Assert.Equal("sa/密码", Global.DESDecrypt(secret, "hsk9"));
            Assert.NotEqual("sa/密码", Global.DESDecrypt(secret, "other"));
        }

        [Fact]
        public void DongleTelemetryReachesTheStatisticsService()
        {
            string url = System.Configuration.ConfigurationManager.AppSettings["CustInfoUploadUrl"];
            string lockNo = new Random().Next(10000000, 99999999).ToString();
            Global.LockNo = lockNo;
            Assert.True(HttpHelper.UploadCustInfo());
            Global.LockNo = "00000000";
            Assert.True(HttpHelper.UploadCustInfo());

            string uploads = new WebClient { Encoding = System.Text.Encoding.UTF8 }.DownloadString(url);
            Assert.Contains("\"dog_id\":\"" + lockNo + "\"", uploads);
            Assert.Contains("\"version\":\"20161020\"", uploads);
            Assert.DoesNotContain("00000000", uploads);
            Assert.Equal("{\"code\":0,\"msg\":\"ok\"}", HttpHelper.HttpPost(url, "[]"));
            Assert.Equal("", HttpHelper.HttpPost("http://127.0.0.1:9/none", "[]"));
        }

        [Fact]
        public void ProcessIsRunAndFoundByName()
        {
            SIRunEXE.Run("sleep", "1");
            Assert.True(SIRunEXE.CheckExistByProcessName("sleep"));
            Assert.False(SIRunEXE.CheckExistByProcessName("no-such-process"));
            Assert.Throws<Exception>(() => SIRunEXE.Run(Path.Combine(work, "absent.exe"), ""));
        }

        [Fact]
        public void UpgradeStepsAreLogged()
        {
            ProtectorUtil.Log("升级前数据库中的版本");
            SILogger.WriteErrorFile(new InvalidOperationException("pool failed"));
            Assert.Contains("升级前数据库中的版本", File.ReadAllText(Path.Combine(work, "LogFile.txt"), System.Text.Encoding.Default));
            Assert.Contains("pool failed", File.ReadAllText(Path.Combine(work, "ErrorFile.txt"), System.Text.Encoding.Default));
        }

        private static ServerManager Iis7WithSite(string site, string path)
        {
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\W3SVC\Parameters", "MajorVersion", 10);
            var iis = new ServerManager();
            iis.Sites.Add(site, path, 80);
            iis.ApplicationPools.Add(site);
            return iis;
        }

        [Fact]
        public void Iis7PoolsAreStoppedAndStartedWithTheirSubSitePools()
        {
            var iis = Iis7WithSite("stopstart", work);
            iis.ApplicationPools.Add("stopstart_ServerAPI");
            iis.ApplicationPools.Add("stopstart_ThirdAPI");
            string error = "";

            Assert.True(Global.StopApplicationPool("stopstart", ref error), error);
            Assert.Equal(ObjectState.Stopped, iis.ApplicationPools["stopstart"].State);
            Assert.Equal(ObjectState.Stopped, iis.ApplicationPools["stopstart_ServerAPI"].State);
            Assert.Equal(ObjectState.Stopped, iis.ApplicationPools["stopstart_ThirdAPI"].State);

            Assert.True(Global.StartApplicationPool("stopstart", ref error), error);
            Assert.Equal(ObjectState.Started, iis.ApplicationPools["stopstart_ThirdAPI"].State);

            Assert.False(Global.StopApplicationPool("absent", ref error));
            Assert.Equal("无法获取到应用程序池absent!", error);
        }

        [Fact]
        public void StartingAPoolWithoutItsSubSitePoolsReportsThem()
        {
            var iis = Iis7WithSite("lonely", work);
            iis.ApplicationPools["lonely"].Stop();
            string error = "";
            Assert.False(Global.StartApplicationPool("lonely", ref error));
            Assert.Equal(ObjectState.Started, iis.ApplicationPools["lonely"].State);
            Assert.Contains("lonely_ThirdAPI", error);
        }

        [Fact]
        public void Iis7PoolIsSwitchedTo32BitAndFoundBySiteAndPath()
        {
            var iis = Iis7WithSite("bits", Path.Combine(work, "isshsk9"));
            string error = "";
            Assert.True(Global.SetAppPool32BitOr64Bit("bits", true, ref error));
            Assert.True(iis.ApplicationPools["bits"].Enable32BitAppOnWin64);

            Assert.Equal("bits", Global.GetAppPoolName("BITS", "isshsk9", Path.Combine(work, "ISSHSK9"), ref error));
            Assert.Equal("", Global.GetAppPoolName("bits", "isshsk9", "/elsewhere", ref error));
        }

        [Fact]
        public void VirtualDirectoriesAreCreatedInTheirOwnPoolAndDeleted()
        {
            var iis = Iis7WithSite("vdirs", work);
            Assert.True(SIIisHelper.IsWebsiteExist("VDIRS"));
            Assert.False(SIIisHelper.IsWebsiteExist("absent"));

            SIIisHelper.CreateNewVirtualDir("vdirs", "ServerAPI", Path.Combine(work, "ServerAPI"), "v4.0", SIIisHelper.GetDefaultVirtualDirSetting(work, "ServerAPI"), true);

            Assert.True(SIIisHelper.GetVirtualDir("vdirs", "ServerAPI"));
            var app = iis.Sites["vdirs"].Applications["/ServerAPI"];
            Assert.Equal(Path.Combine(work, "ServerAPI"), app.VirtualDirectories[0].PhysicalPath);
            var pool = iis.ApplicationPools[app.ApplicationPoolName];
            Assert.Equal("vdirs_ServerAPI", pool.Name);
            Assert.Equal(ManagedPipelineMode.Integrated, pool.ManagedPipelineMode);
            Assert.Equal(ProcessModelIdentityType.LocalSystem, pool.ProcessModel.IdentityType);
            Assert.True(pool.Enable32BitAppOnWin64);
            Assert.ThrowsAny<Exception>(() => SIIisHelper.CreateNewVirtualDir("vdirs", "ServerAPI", work, "v4.0", null, true));

            SIIisHelper.DeleteVirtualDir("vdirs", "ServerAPI");
            Assert.False(SIIisHelper.GetVirtualDir("vdirs", "ServerAPI"));
        }

        [Fact]
        public void TextIsMeasuredAtTheRectanglesCorner()
        {
            using (var bitmap = new Bitmap(300, 60))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var font = new Font("WenQuanYi Micro Hei", 12))
            {
                Rectangle shortText = Global.MeasureText(graphics, new Rectangle(10, 20, 300, 60), font, "V9", TextFormatFlags.Default);
                Rectangle longText = Global.MeasureText(graphics, new Rectangle(10, 20, 300, 60), font, "升级完成!当前版本为:V9 20161020", TextFormatFlags.Default);
                Assert.Equal(new Point(10, 20), longText.Location);
                Assert.True(longText.Width > shortText.Width && shortText.Width > 0);
            }
        }
    }

    /// <summary>The upgrade helpers read the App.config of the process: their tests run alone, so no other part's System.Web takes it over meanwhile.</summary>
    [CollectionDefinition("UpgradeTool", DisableParallelization = true)]
    public class UpgradeToolCollection
    {
    }
}
