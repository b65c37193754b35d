using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Enterprise.Tests.Common;
using JalviNo.Dinner.SocketMiddleware.Interface;
using JalviNo.Dinner.SocketMiddleware.Model;
using JalviNo.Dinner.WCT3.Client;
using JalviNo.Dinner.WCT3.Client.CallDialogs;
using JalviNo.Dinner.WCT3.ClientMiddleWare;
using JalviNo.Dinner.WCT3.ClientMiddleWare.Config;
using JalviNo.Dinner.WCT3.ClientService.Common;
using JalviNo.Dinner.WCT3.ClientService.ServiceContainer;
using Xunit;

namespace Enterprise.Tests.WCT3
{
    /// <summary>
    /// The WCT3 store helper's start-up API (008 Bootup) against a fresh store database reached through the SQL Server
    /// stand-in (SQLSERVER_STANDIN, default 127.0.0.1) and the WCT3 area of the cloud stand-in (CLOUD_STANDIN, default
    /// http://127.0.0.1:8700/). Its windows are answered by FormDriver; they need a display (Xvfb). The helper's
    /// state is process-wide (ClientContext, open forms, the settings read at first use), so these run alone.
    /// </summary>
    [Collection("WCT3 helper")]
    public partial class BootupTests : IDisposable
    {
        const string Phone = "13800000001", Password = "123456";
        static readonly string Server = Environment.GetEnvironmentVariable("SQLSERVER_STANDIN") ?? "127.0.0.1";
        static readonly string Cloud = Environment.GetEnvironmentVariable("CLOUD_STANDIN") ?? "http://127.0.0.1:8700/";
        readonly DataBaseConfig store = new DataBaseConfig { DataSource = Server, InitialCatalog = "wct3helper", UserID = "sa", Password = "pos", ProductCode = "issrestv8" };

        public BootupTests()
        {
            SqlConnection.ClearAllPools();
            TestDatabases.CreateFresh("wct3helper", "db/store.sql");
            TestDatabases.Psql("wct3helper", "-c", "INSERT INTO t_hq_branch_info (ch_branchno, vch_company) VALUES ('0001', '示范餐厅')");
            ClientServiceContainer.ServiceAssembly = null;
            ClientContext.Current.UseOutService = false;
            ClientContext.Current.ConnectionString = null;
            Bootup.Init(false);
            // Other parts' tests may leave responses of the cloud stand-in open, and Mono allows two connections per host.
            System.Net.ServicePointManager.FindServicePoint(new Uri(Cloud)).ConnectionLimit = 50;
            ClientContext.Current.APIUrl = Cloud + "wct3/";
            ClientContext.Current.WebUrl = Cloud + "wct3user/";
            ClientContext.Current.WebSocketUrl = Cloud;
            DeleteConfig();
        }

        public void Dispose()
        {
            Bootup.Close();
            DeleteConfig();
        }

        /// <summary>
        /// The helper keeps its files under config/ of Application.StartupPath (the test host's folder here) and of
        /// the base directory.
        /// </summary>
        static void DeleteConfig()
        {
            foreach (string dir in new[] { Application.StartupPath, AppDomain.CurrentDomain.BaseDirectory })
                if (Directory.Exists(Path.Combine(dir, "config")))
                    Directory.Delete(Path.Combine(dir, "config"), true);
        }

        object Scalar(string sql)
        {
            using (var conn = new SqlConnection(store.GetConnectionString()))
            {
                conn.Open();
                return new SqlCommand(sql, conn).ExecuteScalar();
            }
        }

        static bool Start(FormDriver driver, string mode = null)
        {
            using (driver)
                return Bootup.Start(mode, false);
        }

        static Dictionary<string, Action<Form>> Answers(Action<Form> login = null)
        {
            return new Dictionary<string, Action<Form>>
            {
                { "HelperModeDialog", f => FormDriver.Click(f, "btnOK") },
                { "LoginDialog", login ?? (f => { FormDriver.Type(f, "txtPhone", Phone); FormDriver.Type(f, "txtPassword", Password); FormDriver.Click(f, "btnLogin"); }) },
                { "MessageBoxForm", f => f.Close() },
                { "GuideDialog", f => FormDriver.Click(f, "btnCancel") }
            };
        }

        [Fact]
        public void FirstStartAsksModeDatabaseAndAccountThenRunsTheStoreForm()
        {
            var answers = Answers();
            answers["DatabaseConfigDialog"] = f =>
            {
                FormDriver.Type(f, "txtServer", store.DataSource);
                FormDriver.Type(f, "txtDatabase", store.InitialCatalog);
                FormDriver.Type(f, "txtPassword", store.Password);
                FormDriver.Click(f, "btnOK");
            };
            var driver = new FormDriver(answers);

            Assert.True(Start(driver));

            Assert.Equal(new[] { "HelperModeDialog", "DatabaseConfigDialog", "LoginDialog", "MessageBoxForm", "GuideDialog" }, driver.Seen);
            Assert.True(Bootup.IsRunning());
            Assert.NotNull(Bootup._branchForm);
            Assert.Equal("S10001", ClientContext.Current.ShopId);
            Assert.Equal("one", ClientContext.Current.BranchNo);
            Assert.Equal("0001", ClientContext.Current.RealBranchNo);
            Assert.False(IssO2O.InitSucess);
            Assert.True(Bootup.IsDBConfigExist());
            Assert.Equal(Phone, Bootup.GetWctConfig().PhoneNo);
        }

        [Fact]
        public void LaterStartGoesStraightToTheFormWhichShowConfigShowsUntilHideConfig()
        {
            Bootup.SaveWCT3HelpMode("3");
            Bootup.SaveDBConfig(store);
            Assert.Equal("1", Bootup.SaveWCT3Account(Phone, Password));
            ClientContext.Current.ConnectionString = null;
            TestDatabases.Psql("wct3helper", "-c", "INSERT INTO cybr_bt_dish (ch_dishno, vch_dishname, num_price1) VALUES ('D1', '宫保鸡丁', 28); INSERT INTO t_wct_dish_price_flow (ch_dishno, num_price1, dt_effect) "
                + "VALUES ('D1', 30, now() - interval '1 day'), ('D1', 32, now() - interval '1 hour'), ('D1', 99, now() + interval '1 day')");
            var driver = new FormDriver(Answers());

            Assert.True(Start(driver));

            Assert.Equal(32m, Scalar("SELECT num_price1 FROM cybr_bt_dish"));
            Assert.Equal(1L, Scalar("SELECT count(*) FROM t_wct_dish_price_flow WHERE ch_state = 'N'"));

            Assert.DoesNotContain("LoginDialog", driver.Seen);
            Assert.DoesNotContain("DatabaseConfigDialog", driver.Seen);
            Assert.True(Bootup.IsRunning());
            Assert.False(Bootup._branchForm.Visible);

            bool shown = false;
            using (new FormDriver(new Dictionary<string, Action<Form>> { { "MainForm", f => { shown = true; Bootup.HideConfig("3"); } } }))
                Bootup.ShowConfig("3");
            Assert.True(shown);
            Assert.False(Bootup._branchForm.Visible);

            Bootup.Close();
            Assert.False(Bootup.IsRunning());
        }

        [Fact]
        public void ModeGivenToStartWinsAndHeadOfficeRunsTheHeadOfficeForm()
        {
            Bootup.SaveWCT3HelpMode("3");
            Bootup.SaveDBConfig(store);
            Bootup.SaveWCT3Account(Phone, Password);

            Assert.True(Start(new FormDriver(Answers()), "1"));

            Assert.NotNull(Bootup._centerForm);
            Assert.Null(Bootup._branchForm);
            Assert.Equal("center", ClientContext.Current.BranchNo);
            Assert.Equal("", ClientContext.Current.RealBranchNo);
        }

        [Fact]
        public void StoredWrongPasswordAsksForTheAccountAndCancelEndsTheStart()
        {
            Bootup.SaveWCT3HelpMode("3");
            Bootup.SaveDBConfig(store);
            ClientServiceContainer.Instance.GetService<IWctConfigService>().SaveWctConfigToDB(new WctConfig { PhoneNo = Phone, PassWord = "wrong", ShopId = "S10001" });
            string message = null;
            var driver = new FormDriver(Answers(f =>
            {
                FormDriver.Type(f, "txtPhone", Phone);
                FormDriver.Type(f, "txtPassword", "wrong");
                FormDriver.Click(f, "btnLogin");
                message = f.Controls.Find("lblMessage", true)[0].Text;
                FormDriver.Click(f, "btnCancel");
            }));

            Assert.False(Start(driver));

            Assert.Equal("密码错误", message);
            Assert.False(Bootup.IsRunning());
        }

        [Fact]
        public void ExpiryWarningShowsOnlyWithinTenDays()
        {
            Func<int> warnings = () => Application.OpenForms.OfType<FormPast>().Count();
            int before = warnings();
            Bootup.checkEndTime(null);
            Bootup.checkEndTime(DateTime.Now.AddDays(30));
            Assert.Equal(before, warnings());

            Bootup.checkEndTime(DateTime.Now.AddDays(5));
            Assert.Equal(before + 1, warnings());
            Application.OpenForms.OfType<FormPast>().ToList().ForEach(f => f.Close());
        }

        [Fact]
        public void SaveWCT3AccountKeepsOnlyAccountsTheCloudAccepts()
        {
            Bootup.SaveDBConfig(store);
            Assert.False(Bootup.IsWCT3AccountExist());

            Assert.Equal("密码错误", Bootup.SaveWCT3Account(Phone, "wrong"));
            Assert.False(Bootup.IsWCT3AccountExist());

            Assert.Equal("1", Bootup.SaveWCT3Account(Phone, Password));
            Assert.True(Bootup.IsWCT3AccountExist());
            WctConfig saved = Bootup.GetWctConfig();
            Assert.Equal("S10001", saved.ShopId);
            Assert.Equal(Password, saved.PassWord);

            string stored = (string)Scalar("SELECT password FROM wct3.accounts");
            Assert.NotEqual(Password, stored);
            Assert.Equal(Password, Bootup.DecryptPassword(stored));

            ClientContext.Current.WebUrl = "http://127.0.0.1:9/";
            Assert.Equal("服务器异常，登录失败!", Bootup.SaveWCT3Account(Phone, Password));
        }

        [Fact]
        public void SavedSettingsMakeTheConnectionAndResetForgetsThem()
        {
            Assert.False(Bootup.IsDBConfigExist());
            Bootup.SaveDBConfig(store);
            Bootup.SaveWCT3HelpMode("2");
            Bootup.SaveWCT3Account(Phone, Password);

            Assert.True(Bootup.IsDBConfigExist());
            Assert.Equal(store.Password, ConfigMgr.GetDBConfig().Password);
            Assert.DoesNotContain(store.Password, File.ReadAllText(Path.Combine(Application.StartupPath, "config", "db.config")));
            Assert.Equal(store.GetConnectionString(), ClientContext.Current.ConnectionString);
            Assert.Equal("2", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "helpmode.bin")));

            Bootup.Reset();

            Assert.False(Bootup.IsDBConfigExist());
            Assert.False(Bootup.IsWCT3AccountExist());
        }

        [Fact]
        public void SetServiceAssemblyTakesTheServicesFromThatAssembly()
        {
            Bootup.SetServiceAssembly(typeof(OutsideWctConfigService).Assembly);

            Assert.True(ClientContext.Current.UseOutService);
            Assert.Equal("outside", Bootup.GetWctConfig().PhoneNo);
        }
    }

    [CollectionDefinition("WCT3 helper", DisableParallelization = true)]
    public class WCT3HelperCollection
    {
    }

    /// <summary>
    /// An account service of another assembly, as a host hands it to SetServiceAssembly.
    /// </summary>
    public class OutsideWctConfigService : IWctConfigService
    {
        public WctConfig GetWCTConfig() { return new WctConfig { PhoneNo = "outside" }; }
        public void SaveFranchiseesInfoToDB(string shopid, string franchiseesNo, string phoneno, string password) { }
        public List<Franchisees> GetFranchisees() { return null; }
        public void SaveWctConfigToDB(WctConfig cfg) { }
        public string AmountEncrypt(decimal amt) { return null; }
        public decimal AmountDecrypt(string str) { return 0; }
        public string TextEncrypt(string text) { return null; }
        public void ClearHelperAccount() { }
        public void SaveHelperMode(string mode) { }
        public void SaveHelperAccount(string account, string password, string shopId) { }
    }
}
