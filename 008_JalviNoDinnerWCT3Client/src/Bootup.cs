/*
 * Starts and controls a Windows Forms helper client through shared static state. Init fills
 * ClientContext.Current with logging, the service proxy, endpoint URLs, a default product code and
 * the operating mode. Start reads that context and then works out the helper mode, a SQL Server
 * connection or web API, the franchise info and a logged-in account, using dialogs or polling
 * where stored settings are missing or fail. After a token check, Start creates MainCentetForm2
 * for mode "1" or MainForm for any other mode, and ShowConfig, HideConfig, IsRunning and Close
 * later act on those two static form fields. Reset and Close read and rewrite a registry value,
 * keyed by shop and branch, that records the owning process, while smaller helpers save or read
 * the mode file, database config and account.
 */
using System;
using System.IO;
using System.Data.SqlClient;
using System.Configuration;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

using JalviNo.Dinner.SocketMiddleware;
using JalviNo.Dinner.SocketMiddleware.Interface;
using JalviNo.Dinner.SocketMiddleware.Model;

using JalviNo.Dinner.WCT3.Service.Config;
using JalviNo.Dinner.WCT3.Client.CallDialogs;

using JalviNo.Dinner.WCT3.ClientService;
using JalviNo.Dinner.WCT3.ClientService.Common;
using JalviNo.Dinner.WCT3.ClientService.ServiceContainer;

using JalviNo.Dinner.WCT3.Service;
using JalviNo.Dinner.WCT3.ClientMiddleWare;
using JalviNo.Dinner.WCT3.ClientMiddleWare.Config;
using JalviNo.Dinner.WCT3.ClientMiddleWare.Utility;
using JALVINO.Client;



namespace JalviNo.Dinner.WCT3.Client
{
    /// <summary>
    /// All state lives in static fields, so every caller in the AppDomain shares one set of forms
    /// and settings, and ClientContext.Current holds the rest.
    /// </summary>
    public static class Bootup
    {
        /// <summary>
        /// Headquarters-mode main form, created by Start when the helper mode is "1". IsRunning,
        /// ShowConfig, HideConfig and Close each test it against null.
        /// </summary>
        public static MainCentetForm2 _centerForm = null;
        /// <summary>
        /// Main form for every mode other than "1". Close disposes it and sets it back to null.
        /// </summary>
        public static MainForm _branchForm = null;
        /// <summary>
        /// When this is true and no stored account logs in, Start polls the stored config every 10
        /// seconds behind a SetupWait form instead of opening LoginDialog. Nothing in this class
        /// sets it.
        /// </summary>
        public static bool _bootupFromSetup = false;
        static string _helperMode = null;
        /// <summary>
        /// API base that Init uses when isTest is true. It is public and read at Init time, so a
        /// caller can replace it before calling Init.
        /// </summary>
        public static string testUrl="https://cy.test.example/wct3/";
       

        /// <summary>
        /// 初始化WCT3相关
        /// </summary>
        /// <param name="isTest"></param>
        public static void Init(bool isTest, OperatingMode operatingMode = OperatingMode.微餐厅3_0)
        {


            // The socket logger and the client logger both start before the service proxy loads
            // and before any context value is set.
            SocketLogger.Info("日志启动");
            ClientLogger.Init();

            //加载服务程序
            ClientServiceProxy.Init();

            //初始化常规设置
            ClientContext.Current.SingleHelper = false;
            // Every Init resets the single-helper flag and the fixed local port, whatever they
            // held before.
            ClientContext.Current.LocalPort = 10151;

            //正式地址
            if (isTest)
            {
                // Test endpoints. The API, web and web socket bases and the user-platform product
                // code all switch together on isTest.
                ClientContext.Current.APIUrl = testUrl;
                ClientContext.Current.WebUrl = "https://cy.test.example/user/";
                ClientContext.Current.UserPaltformProductCode = "WCTDC";
                ClientContext.Current.WebSocketUrl = "https://cy.test.example/img/";
            }
            else
            {
                // Production values for the same four context fields.
                ClientContext.Current.APIUrl = "https://wct3.cloud.example/";
                ClientContext.Current.WebUrl = "https://user.cloud.example/";
                ClientContext.Current.UserPaltformProductCode = "WCT3DC";
                ClientContext.Current.WebSocketUrl = "http://203.0.113.10:8089/";
            }
            //初始化默认
            SetProduct(ProductCode.食通天8);

            //3.0模式配置
            ClientContext.Current.OperatingMode = operatingMode;

     
        }

        /// <summary>
        /// 设置产品，在程序加载Start前调用
        /// </summary>
        /// <param name="code"></param>
        public static void SetProduct(ProductCode code)
        {
            //各软件对应助手编号
            Dictionary<ProductCode, string> productCodes = new Dictionary<ProductCode, string>();
            // Each enum value maps to a helper code string. Code elsewhere compares
            // ClientContext.Current.ProductCode with these strings: Start checks "issrestv8", and
            // ShowConfig checks "isscyms3" and "isshsk9".
            productCodes.Add(ProductCode.食通天8, "issrestv8");
            productCodes.Add(ProductCode.星食客3, "isscyms3");
            productCodes.Add(ProductCode.美食广场5, "issplazav5");
            productCodes.Add(ProductCode.汇食客9, "isshsk9");
            productCodes.Add(ProductCode.商旗10, "isssq10");

            // The dictionary indexer throws KeyNotFoundException for a ProductCode outside these
            // five entries. Each call overwrites the code, so calling SetProduct after Init
            // replaces the default that Init sets.
            ClientContext.Current.ProductCode = productCodes[code];

            ClientLogger.Info("系统初始化 ProductCode：" + ClientContext.Current.ProductCode);
        }

        /// <summary>
        /// 启动 
        /// </summary>
        /// <param name="paramHelperMode">控制台程序传入的模式，1：总部模式 2：连锁门店模式 3：单店模式 可以为null，从配置读取模式</param>
        public static bool Start(string paramHelperMode, bool showForm = false)
        {
            // Any exception is logged and rethrown. False comes back only from the three explicit
            // abort paths (mode dialog cancelled, 404 on the stored login, login dialog cancelled)
            // or after a failed token check.
            try
            {
                // The logger is initialised again here, so Start can log even if Init was not
                // called first.
                ClientLogger.Init();
                // Returns "1", "2" or "3" from the mode file. It returns an empty string when the
                // file is missing or holds any other text.
                string helperMode = GetHelperMode();

                //第一次启动
                //如果启动时没有传入模式 认为是第一次启动程序，弹出模式设置窗口
                if (string.IsNullOrEmpty(paramHelperMode))
                {
                    //没有保存，那么就弹出模式设置窗口
                    if (helperMode == "")
                    {
                        // This is the first run, with no argument and no saved mode. On OK the
                        // mode is read back from the file, so the dialog is expected to have
                        // written it there. If it did not, helperMode stays empty.
                        HelperModeDialog dialog = new HelperModeDialog();
                        dialog.StartPosition = FormStartPosition.CenterScreen;
                        DialogResult dialogResult = dialog.ShowDialog();

                        //保存模式
                        if (dialogResult == DialogResult.OK)
                        {
                            helperMode = GetHelperMode();
                        }
                        else
                        {
                            // Cancelling the mode dialog ends Start with false before any
                            // connection or login work.
                            MessageBox.Show("用户取消设置助手运行模式！");
                            return false;
                        }
                    }

                }
                else
                {
                    // An explicit argument takes precedence over the saved file and is not
                    // validated. For example, "5" is logged as single-store, skips the "1",
                    // "2"/"3" and "3" branches below, and later gets MainForm.
                    helperMode = paramHelperMode;
                }

                // Stored before the rest of setup so ShowConfig can test
                // ClientContext.Current.HelperMode later.
                ClientContext.Current.HelperMode = helperMode;

                //START
                ClientLogger.Info(string.Format("以模式'{0}'启动助手", helperMode == "1" ? "总部模式" :
                        (helperMode == "2" ? "连锁门店模式" : (helperMode == "3" ? "单店模式" : "单店模式"))));

                //总部不需要做任何设置 但是单店需要将BranchNo初始化为固定值one
                if (helperMode == "1")
                {
                    // Headquarters uses the fixed branch "center" and an empty real branch number.
                    // Modes "2" and "3" get theirs from the branch info further down.
                    ClientContext.Current.BranchNo = "center";
                    ClientContext.Current.RealBranchNo = ""; //指向门店BranchNo
                }



                // Becomes true when a tested connection string or a checked web API is found, or
                // when an external service assembly is in use. Only then does the silent login
                // with the stored account run.
                bool find_db_config = false;

                /********1. 初始化数据库连接********/
                //提前至此，避免运行时没有连接上数据库

                DataBaseConfig dbconfig = ConfigMgr.GetDBConfig();

                // UseOutService is set by SetServiceAssembly. With it, database discovery is
                // skipped entirely and counted as found.
                if (!ClientContext.Current.UseOutService)
                {
                    // Forced to SqlServer on this path, even for Issq10, which is then checked by
                    // web API instead.
                    ClientContext.Current.DBType = ClientDBType.SqlServer;

                    ClientLogger.Info("从配置文件读取数据库连接");

                    if (dbconfig != null)
                    {
                        // Issq10 uses a web API endpoint in place of SQL Server. The endpoint
                        // counts only if a "check" call through SQ10Post returns a non-null
                        // result, and only then is it published to the context.
                        if (ClientContext.Current.Issq10)
                        {
                            if (dbconfig.WebApi.IsNotNull())
                            {
                                string webApiResult = SQ10Post.PostData("JalviNo.Dinner.SocketMiddleware.Interface.IShopConfigService", "check", null, 100000, dbconfig.WebApi);
                                if (webApiResult.IsNotNull())
                                {
                                    ClientContext.Current.Sq10WebApi = dbconfig.WebApi;
                                    find_db_config = true;
                                }
                            }

                        }
                        else if (!string.IsNullOrEmpty(dbconfig.DataSource))
                        {
                            // Other products need a DataSource, and DBUtil.TestConnection must
                            // accept the built string. Only then are the catalog and connection
                            // string published to the context.
                            string constr = dbconfig.GetConnectionString();
                            if (DBUtil.TestConnection(constr))
                            {
                                ClientContext.Current.InitialCatalog = dbconfig.InitialCatalog;
                                ClientContext.Current.ConnectionString = constr;
                                find_db_config = true;
                            }
                        }
                    }
  
                    // The dialog loop below runs only when the context still lacks a connection
                    // string (or, for Issq10, the web API). SaveDBConfig can set the connection
                    // string before Start is called.
                    ClientLogger.Info("配置数据库配置对话框");
                    //连接失败：弹出数据库连接配置对话框

                    if (ClientContext.Current.ConnectionString.IsNull() && !ClientContext.Current.Issq10 ||
                                 (ClientContext.Current.Issq10 && ClientContext.Current.Sq10WebApi.IsNull()))
                    {

                        //while直到用户配置成功
                        while (true)
                        {
                            // The loop ends when the dialog returns OK, after which the saved
                            // config is read again. Retry opens the operating-mode chooser and, if
                            // that is confirmed, shows the database dialog again under the new
                            // mode. Any other result leaves the loop.
                            DatabaseConfigDialog dbconfigdialog = new DatabaseConfigDialog();
                            dbconfigdialog.StartPosition = FormStartPosition.CenterScreen;
                            DialogResult result = dbconfigdialog.ShowDialog();
                            if (result == DialogResult.OK)
                            {
                                dbconfig = ConfigMgr.GetDBConfig();
                                break;
                            }
                            else if (result == DialogResult.Retry)
                            {
                                OperatingModeDialog operatingModeDialog = new OperatingModeDialog();
                                operatingModeDialog.ShowDialog();
                                if (operatingModeDialog.DialogResult == DialogResult.OK)
                                {
                                    string operatingMode = operatingModeDialog.operatingMode;
                                    // The chooser's text is cast directly to the OperatingMode
                                    // enum. Convert.ToInt32 throws on non-numeric text, and the
                                    // outer catch logs and rethrows the exception.
                                    int _operatingMode = Convert.ToInt32(operatingMode);
                                    ClientContext.Current.OperatingMode = (OperatingMode)_operatingMode;
                                    continue;
                                }
                                else
                                {
                                    break;
                                }

                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // With external services no database is probed, and the stored-account login
                    // is tried directly.
                    find_db_config = true;
                }

                /***2.初始化门店信息***/
                IWctConfigService wctConfigService = ClientServiceContainer.Instance.GetService<IWctConfigService>();
                // Franchise info comes from local config. Without it, the franchise number becomes
                // "00".
                Franchisees fman = ConfigMgr.GetFranchiseesInfo();
                if (fman != null)
                {
                    ClientContext.Current.FracnchNo = fman.FranchiseesNo;
                    ClientContext.Current.FracnchName = fman.FranchiseesName;
                    ClientContext.Current.FracnchEx = fman.MemberTypeEx;
                }
                else
                {
                    ClientContext.Current.FracnchNo = "00";
                }

                // Only "00" means not a franchisee. The flag and the number decide below where
                // account changes are saved and whether InitIssO2O runs.
                if (ClientContext.Current.FracnchNo == "00")
                {
                    ClientContext.Current.IsFracnchisees = false;
                }
                else
                {
                    ClientContext.Current.IsFracnchisees = true;
                }

                //检查WCT3账号配置
                bool wct_account_fix = true;


                // Starts empty and is filled by whichever login path succeeds. Its fields are
                // copied into the context after the login section, overriding values set during
                // login.
                WctConfig wctConfig = new WctConfig();

                //如果数据库连接存在，那么通过数据库读取账号
                //如果数据库连接不存在，则弹出WCT3账号配置

                if (find_db_config)
                {
                    // First attempt is a silent login with the phone and password already stored
                    // through IWctConfigService.
                    ClientLogger.Info("找到WctConfig 开始处理登录信息");
                    //检查配置中保存的
                    WctConfig wct = wctConfigService.GetWCTConfig();
                    if (wct != null)
                    {
                        if (!string.IsNullOrEmpty(wct.PhoneNo) && !string.IsNullOrEmpty(wct.PassWord))
                        {
                            var result = APIUtil.Instance.UserLogin(wct.PhoneNo, wct.PassWord);
                            // After a successful login, a ProductType that differs from the mode
                            // is settled in favour of the account. For Issq10 a message is shown
                            // and the stored account is not applied, so wct_account_fix stays true
                            // and the prompt or polling follows. Otherwise the mode is switched
                            // for ProductType "0", "1" or "2".
                            if (result != null && result.State)
                            {
                                bool modeMismatchSkipped = false;
                                // The comparison is on strings: the enum's integer value, for
                                // example 1, becomes "1" and is compared with the server's
                                // ProductType.
                                if (result.Data.ProductType != ((int)ClientContext.Current.OperatingMode).ToString())
                                {
                                    if (ClientContext.Current.Issq10)
                                    {
                                        MessageBox.Show("账号的注册类型与助手运行模式不匹配，按照账号类型执行登录");
                                        modeMismatchSkipped = true;
                                    }
                                    else
                                    {

                                        ClientLogger.Info("账号的注册类型与助手运行模式不匹配，按照账号类型执行登录");
                                        ClientLogger.Info("ProductType:" + result.Data.ProductType);
                                        if (result.Data.ProductType == "0")
                                            ClientContext.Current.OperatingMode = OperatingMode.微餐厅3_0;
                                        else if (result.Data.ProductType == "1")
                                            ClientContext.Current.OperatingMode = OperatingMode.审记送;
                                        else if (result.Data.ProductType == "2")
                                            ClientContext.Current.OperatingMode = OperatingMode.堂食;
                                    }

                                }

                                if (!modeMismatchSkipped)
                                {
                                    wctConfig.UserName = result.Data.UserName;
                                    wctConfig.PhoneNo = wct.PhoneNo;
                                    wctConfig.PassWord = wct.PassWord;
                                    wctConfig.AuthState = result.Data.AuthState;
                                    wctConfig.EndTime = result.Data.EndTime;
                                    // checkEndTime may open the expiry notice here. It uses a
                                    // non-blocking Show, so login handling continues at once.
                                    checkEndTime(result.Data.EndTime);
                                    ClientContext.Current.IsAuthorizeWx = result.Data.IsAuthorizeWx;
                                    ClientContext.Current.LockNo = result.Data.LockNo;


                                    // Clearing this flag skips both the polling path and the login
                                    // dialog path below.
                                    wct_account_fix = false;
                                    ClientLogger.Info("预留账号登录成功");
                                    ClientContext.Current.wctphoneno = wct.PhoneNo;
                                    ClientContext.Current.wctpassword = wct.PassWord;
                                    ClientContext.Current.ShopId = result.Data.Shopid;
                                    ClientContext.Current.ProductType = result.Data.ProductType;

                                    //此时保存的商户和SHOPID不一致，提示
                                    if (wct.ShopId != result.Data.Shopid)
                                    {
                                        // The server's shop id differs from the stored one, so the
                                        // user is asked. OK adopts the server id and, for
                                        // non-franchisees only, saves it to the database and
                                        // helper account. Cancel keeps the stored id, and the
                                        // context receives it when wctConfig is copied later.
                                        MessageBoxButtons messButton = MessageBoxButtons.OKCancel;
                                        DialogResult dr = MessageBox.Show($"已经存在商户编号{wct.ShopId}，是否确定更新商户编号为{result.Data.Shopid}？", "提示", messButton);
                                        if (dr == DialogResult.OK)
                                        {
                                            wctConfig.ShopId = result.Data.Shopid;
                                            if (ClientContext.Current.FracnchNo == "00")
                                            {
                                                wctConfigService.SaveWctConfigToDB(wctConfig);
                                                wctConfigService.SaveHelperAccount(wct.PhoneNo, wct.PassWord, wctConfig.ShopId);
                                            }

                                        }
                                        else
                                        {
                                            wctConfig.ShopId = wct.ShopId;
                                        }
                                    }
                                    else
                                    {
                                        wctConfig.ShopId = result.Data.Shopid;
                                    }
                                }

                            }
                            else
                            {
                                // A 404 code makes the login failure fatal: its message is shown
                                // and Start returns false. Other failures, including a null
                                // result, fall through to the account prompt.
                                if (result != null && result.Code == 404)
                                {
                                    MessageBox.Show(result.Msg);
                                    return false;
                                }

                                ClientLogger.Info("预留账号登录失败，需要弹出登录窗:" + result?.Msg);
                            }
                        }
                    }
                }

                //需要弹出WCT3账号窗体
                if (wct_account_fix)
                {
                    // Start was launched from setup, so it waits for a stored account instead of
                    // showing a login dialog. The loop only counts and logs its attempts and
                    // leaves only after a successful login.
                    if (_bootupFromSetup)
                    {
                        //显示等待窗体
                        SetupWait wait = new SetupWait();

                        wait.ShowInTaskbar = false;
                        wait.SetNotifyText("等待用户初始化账号！");
                        int count = 0;

                        while (true)
                        {
                            // Sleeps on the calling thread, so no messages are pumped on this
                            // thread between polls.
                            Thread.Sleep(10000);
                            count++;

                            ClientLogger.Info("轮询账号:" + count);

                            //检查配置中保存的
                            WctConfig wct = wctConfigService.GetWCTConfig();
                            if (wct != null)
                            {
                                wait.SetNotifyText("找到登录账号");

                                if (!string.IsNullOrEmpty(wct.PhoneNo) && !string.IsNullOrEmpty(wct.PassWord))
                                {
                                    // A successful poll takes the account's ProductType ("0", "1"
                                    // or "2") as the operating mode without any mismatch prompt.
                                    // It saves the server shop id to the database and helper
                                    // account whatever the franchise status.
                                    var result = APIUtil.Instance.UserLogin(wct.PhoneNo, wct.PassWord);
                                    if (result != null && result.State)
                                    {

                                        if (result != null && result.State)
                                        {
                                            if (result.Data.ProductType == "0")
                                                ClientContext.Current.OperatingMode = OperatingMode.微餐厅3_0;
                                            else if (result.Data.ProductType == "1")
                                                ClientContext.Current.OperatingMode = OperatingMode.审记送;
                                            else if (result.Data.ProductType == "2")
                                                ClientContext.Current.OperatingMode = OperatingMode.堂食;

                                            wctConfig.ShopId = result.Data.Shopid;
                                            wctConfig.UserName = result.Data.UserName;
                                            wctConfig.PhoneNo = wct.PhoneNo;
                                            wctConfig.PassWord = wct.PassWord;
                                            wctConfig.AuthState = result.Data.AuthState;
                                            wctConfig.EndTime = result.Data.EndTime;
                                            checkEndTime(result.Data.EndTime);
                                            wait.SetNotifyText(ClientContext.Current.OperatingMode.ToString() + "用户账号登录成功");
                                            ClientContext.Current.IsAuthorizeWx = result.Data.IsAuthorizeWx;
                                            ClientContext.Current.LockNo = result.Data.LockNo;


                                            wct_account_fix = false;

                                            ClientLogger.Info("轮询账号登录成功");
                                            ClientContext.Current.wctphoneno = wct.PhoneNo;
                                            ClientContext.Current.wctpassword = wct.PassWord;
                                            ClientContext.Current.ShopId = result.Data.Shopid;
                                            ClientContext.Current.ProductType = result.Data.ProductType;

                                            // The server's shop id is saved to the database and to
                                            // the helper account, and the local object keeps it.
                                            wctConfig.ShopId = result.Data.Shopid;
                                            //保存数据库
                                            wctConfigService.SaveWctConfigToDB(wctConfig);
                                            wctConfigService.SaveHelperAccount(wct.PhoneNo, wct.PassWord, wctConfig.ShopId);

                                            // The wait form is closed and disposed only when a
                                            // login succeeds.
                                            wait.Close();
                                            wait.Dispose();
                                            break;
                                        }
                                        else
                                        {
                                            if (result != null && result.Code == 404)
                                            {
                                                ClientLogger.Info("轮询账号登录失败:" + result.Code + "," + result.Msg);
                                                wait.SetNotifyText("用户账号登录失败:" + result.Msg);
                                            }
                                            else
                                            {
                                                ClientLogger.Info("轮询账号登录失败:" + result.Msg);
                                                wait.SetNotifyText("用户账号登录失败:" + result.Msg);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Interactive login. OK applies the account and leaves the loop. Retry
                        // with a confirmed operating-mode change reopens the login dialog.
                        // Cancelling the chooser leaves the loop, and any other result aborts
                        // Start.
                        while (true)
                        {
                            LoginDialog logindialof = new LoginDialog();

                            ClientLogger.Info(" 弹出登录窗:");
                            logindialof.StartPosition = FormStartPosition.CenterScreen;

                            DialogResult result = logindialof.ShowDialog();

                            if (result == DialogResult.OK)
                            {
                                // A fresh WctConfig is built entirely from the dialog's phone,
                                // password and member info.
                                wctConfig = new WctConfig();
                                wctConfig.ShopId = logindialof.MemberInfo.Shopid;
                                wctConfig.PhoneNo = logindialof.PhoneNo;
                                wctConfig.UserName = logindialof.MemberInfo.UserName;
                                wctConfig.PassWord = logindialof.Password;
                                wctConfig.AuthState = logindialof.MemberInfo.AuthState;
                                wctConfig.EndTime = logindialof.MemberInfo.EndTime;
                                if (logindialof.MemberInfo.ProductType == "0")
                                    ClientContext.Current.OperatingMode = OperatingMode.微餐厅3_0;
                                else if (logindialof.MemberInfo.ProductType == "1")
                                    ClientContext.Current.OperatingMode = OperatingMode.审记送;
                                else if (logindialof.MemberInfo.ProductType == "2")
                                    ClientContext.Current.OperatingMode = OperatingMode.堂食;

                                ClientContext.Current.ShopId = logindialof.MemberInfo.Shopid;

                                ClientContext.Current.IsAuthorizeWx = logindialof.MemberInfo.IsAuthorizeWx;
                                ClientContext.Current.LockNo = logindialof.MemberInfo.LockNo;


                                ClientContext.Current.wctphoneno = logindialof.PhoneNo;
                                ClientContext.Current.wctpassword = logindialof.Password;
                                // Non-franchisees save to the database and the helper account.
                                // Franchisees keep only shop id, phone and password in local
                                // config through ConfigMgr.
                                if (ClientContext.Current.FracnchNo == "00")
                                {
                                    wctConfigService.SaveWctConfigToDB(wctConfig);
                                    wctConfigService.SaveHelperAccount(logindialof.PhoneNo, logindialof.Password, logindialof.MemberInfo.Shopid);
                                }
                                else
                                {
                                    ConfigMgr.SaveWctConfig(new WctConfig()
                                    {
                                        ShopId = logindialof.MemberInfo.Shopid,
                                        PhoneNo = logindialof.PhoneNo,
                                        PassWord = logindialof.Password
                                    });
                                }


                                break;
                            }
                            else if (result == DialogResult.Retry)
                            {
                                OperatingModeDialog operatingModeDialog = new OperatingModeDialog();
                                operatingModeDialog.ShowDialog();
                                if (operatingModeDialog.DialogResult == DialogResult.OK)
                                {
                                    string operatingMode = operatingModeDialog.operatingMode;
                                    int _operatingMode = Convert.ToInt32(operatingMode);
                                    ClientContext.Current.OperatingMode = (OperatingMode)_operatingMode;
                                    continue;
                                }
                                else
                                {
                                    // Leaves the loop without a login, so the context later
                                    // receives the empty WctConfig created above.
                                    break;
                                }

                            }
                            else
                            {
                                // Cancel or any other non-OK, non-Retry result aborts Start with
                                // false.
                                MessageBox.Show("用户取消登录！");
                                return false;
                            }
                        }
                    }
                }

                /*******3. 保存 IPManager或者总部服务地址信息 *******/
                //模式2 3 刷新IPManager信息
                if (helperMode == "2" || helperMode == "3")
                {
                    // Modes "2" and "3" read the branch from the upload service. Isplazav5 uses
                    // the fixed real branch "0000", and every other product uses the branch's own
                    // number and also publishes the dish price flow.
                    IUploadDataService uploadHelper = ClientServiceContainer.Instance.GetService<IUploadDataService>();

                    BranchInfo bi = uploadHelper.GetBranchInfo();
                    ClientContext.Current.BranchNo = bi.branch_no;
                    if (ClientContext.Current.Isplazav5)
                    {
                        ClientContext.Current.RealBranchNo = "0000";
                    }
                    else
                    {
                        ClientContext.Current.RealBranchNo = bi.branch_no;
                    }

                    //发布通知流通
                    if (!ClientContext.Current.Isplazav5)
                        uploadHelper.DishPriceFlowEffect();

                }

                // Single-store mode then replaces BranchNo with "one" and keeps RealBranchNo. For
                // example, branch_no "0102" gives BranchNo "one" and RealBranchNo "0102".
                if (helperMode == "3")
                {
                    ClientContext.Current.BranchNo = "one";
                }

                // Copies the chosen account into the context. A stored shop id kept at the
                // mismatch prompt therefore replaces the server id set during login.
                if (wctConfig != null)
                {
                    ClientContext.Current.ShopId = wctConfig.ShopId;
                    ClientContext.Current.WCTUserMobile = wctConfig.PhoneNo;
                    ClientContext.Current.WCTUserName = wctConfig.UserName;
                    ClientContext.Current.Password = wctConfig.PassWord;
                    ClientContext.Current.AuthState = wctConfig.AuthState;
                    ClientContext.Current.EndTime = wctConfig.EndTime;
                }
                // IssO2O setup runs only on the SQL Server path for non-Issq10 products, and never
                // for franchisees. InitIssO2O ends the process if its setup throws.
                if (!ClientContext.Current.UseOutService && !ClientContext.Current.Issq10)
                {
                    //商旗加盟门店过滤O2O接口调用
                    if (ClientContext.Current.IsFracnchisees && ClientContext.Current.FracnchNo != "00")
                    {

                    }
                    else
                    {
                        InitIssO2O(dbconfig);
                    }
                }
                //商旗商家SHOPID地址回传微餐厅
                if (ClientContext.Current.Issq10)
                {
                    // Issq10 instead reports its web API address to the server under the current
                    // shop id.
                    ClientLogger.Info("商旗10地址回传微餐厅");
                    APIUtil.Instance.SaveServerAddress(ClientContext.Current.ShopId, ClientContext.Current.Sq10WebApi);
                }

                // Only headquarters and single-store modes run the dongle check and the guide
                // dialog.
                if (helperMode == "1" || helperMode == "3")
                {

                    /*******检查确保SQL Server的识别记录码，加密锁识别吗配置完整*******/
                    if (ClientContext.Current.ProductCode != "issrestv8")
                    {
                        // The dongle check is skipped for the "issrestv8" product code and for
                        // Issq10.
                        if (!ClientContext.Current.Issq10)
                        {
                            try
                            {
                                // The dongle number is sent only when it is non-empty and not
                                // "00000000", and the account's LockNo is empty, "00000000" or
                                // different from it. Errors are logged and Start carries on.
                                string loockNo = IssO2O.GetDongleInfo();
                                if (loockNo.IsNotNull() && loockNo != "00000000")
                                {
                                    if (ClientContext.Current.LockNo.IsNull() || ClientContext.Current.LockNo == "00000000")
                                    {
                                        APIUtil.Instance.SaveDogLockNo(ClientContext.Current.ShopId, loockNo);
                                    }
                                    else
                                    {
                                        if (loockNo != ClientContext.Current.LockNo)
                                        {
                                            APIUtil.Instance.SaveDogLockNo(ClientContext.Current.ShopId, loockNo);
                                        }

                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                ClientLogger.Error("获取加密锁", ex);
                            }
                        }
                    }


                    //引导弹窗
                    APIResult ret = APIUtil.Instance.GetGuideMode(ClientContext.Current.ShopId);
                    // A result whose Data is null means the guide has not been dismissed, so the
                    // guide is shown modally. A null result shows nothing.
                    if (ret.IsNotNull() && ret.Data.IsNull()) //空代表没有关闭引导
                    {
                        GuideDialog dlg = new GuideDialog();
                        dlg.StartPosition = FormStartPosition.CenterScreen;
                        DialogResult result = dlg.ShowDialog();
                    }
                }


                ClientLogger.Info("开始保存微餐厅账号");
                //保存模式
                wctConfigService = ClientServiceContainer.Instance.GetService<IWctConfigService>();
                // The service is fetched again and stores the mode that was resolved above, which
                // may come from the argument, the file or the dialog.
                wctConfigService.SaveHelperMode(helperMode);

                ClientLogger.Info("保存微餐厅账号完成");

                ClientLogger.Info("授权申请");

                // The account phone, password and mode are published to the static permission
                // object before CheckToken is called.
                JalviNoContext.Permission = new AuthorizationPermisson()
                {
                    uid = ClientContext.Current.WCTUserMobile,
                    pwd = ClientContext.Current.Password,
                    permission = helperMode
                };
                bool checkTokenState = APIUtil.Instance.CheckToken();
                // A failed token check shows a message and falls out of the try block, so Start
                // returns false without creating any form.
                if (!checkTokenState)
                {
                    MessageBox.Show("获取服务器权限（Token）失败！");
                }
                else
                {
                    /*******4. 注意配置加载放在程序最开始 *******/
                    Application.EnableVisualStyles();


                    // With showForm, Application.Run runs the chosen form's message loop, and
                    // Start returns true only after that form closes.
                    if (showForm)
                    {
                        //主窗体启动
                        if (helperMode == "1")
                        {
                            _centerForm = new MainCentetForm2();
                            Application.Run(_centerForm);
                        }
                        else
                        {
                            _branchForm = new MainForm();
                            Application.Run(_branchForm);
                        }

                        return true;
                    }


                    // Without showForm the form is shown and hidden at once. Its window handle is
                    // created and its Load handler runs while nothing stays on screen, and
                    // ShowConfig displays it later.
                    if (helperMode == "1")
                    {

                        ClientLogger.Info("启动总部模式服务开始");
                        _centerForm = new MainCentetForm2();
                        _centerForm.StartPosition = FormStartPosition.CenterScreen;

                        _centerForm.Show();
                        _centerForm.Hide();

                        ClientLogger.Info("启动总部模式服务成功");
                    }
                    else
                    {
                        ClientLogger.Info("启动门店模式开始");
                        _branchForm = new MainForm();
                        _branchForm.StartPosition = FormStartPosition.CenterScreen;
                        _branchForm.Show();
                        _branchForm.Hide();


                        ClientLogger.Info("启动门店模式结束");
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {

                // The failure is logged first and then rethrown to the caller.
                ClientLogger.Error("初始化异常", ex);

                throw ex;
            }
            // Reached only after a failed token check.
            return false;
        }

        /// <summary>
        /// Opens the expiry notice when the end time is at most 10 whole days away, past times
        /// included. A null end gives a null difference and no notice. For example, 10 days 23
        /// hours ahead has Days 10 and shows the form, while 11 days ahead does not. Any exception
        /// is swallowed.
        /// </summary>
        public static void checkEndTime(DateTime? end)
        {
            try
            {
                DateTime? endTime = end;
                TimeSpan? timeSpan = endTime - DateTime.Now;

                if (timeSpan.HasValue)
                {
                    if (timeSpan.Value.Days <= 10)
                    {
                        FormPast form = new FormPast();
                        form.Show();
                    }

                }
            }
            catch (Exception)
            {
            }
        }

        /*判断是否已经启动*/
        public static bool IsRunning()
        {
            // True from the moment Start creates either main form until Close sets both back to
            // null.
            if (_centerForm == null && _branchForm == null)
            {
                return false;
            }

            return true;
        }

        public static void Reset()
        {
            // Builds the registry key "shopId_branchNo" and the value "key/pid/processName/Reset".
            // For example, ShopId "S1", BranchNo "one", pid 4321 and name "Helper" give the key
            // "S1_one" and the value "S1_one/4321/Helper/Reset".
            Process current = Process.GetCurrentProcess();
            string processid = current.Id.ToString();
            string processname = current.ProcessName;
            string rbranchcode = string.Format("{0}_{1}", ClientContext.Current.ShopId, ClientContext.Current.BranchNo);
            // 防止重复运行
            string alredyLogin = SIRegHelper
                .GetRegistryKey("HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\evmetor\\helper", rbranchcode, "");

            string processparams = rbranchcode + "/" + processid + "/" + processname + "/" + "Reset";
            // An existing entry for another process only produces a warning, while one naming this
            // process is rewritten. Reset continues in either case. An entry with fewer than three
            // slash-separated parts makes the indexing below throw IndexOutOfRangeException.
            if (!string.IsNullOrEmpty(alredyLogin))
            {
                string[] t = alredyLogin.Split('/');

                string bno = t[0];
                string pid = t[1];
                string pname = t[2];

                if (!(rbranchcode.Equals(bno) && processid.Equals(pid) && processname.Equals(pname)))
                {
                    string msg = string.Format("程序{0},进程ID:{1},进程名称{2},正在运行，请勿重复运行!", rbranchcode, pid, pname);

                    MessageBox.Show(msg);
                }
                else
                {
                    var f = SIRegHelper.SetRegistryKey("HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\evmetor\\helper",
                                              rbranchcode, processparams);
                }
            }

            //删除配置目录下文件
            string file_dir = Path.Combine(Application.StartupPath, "config");

            // Removes the saved database config and mode file, so the next Start without a mode
            // argument gets an empty mode and opens the mode dialog again.
            string dbconfig_file = Path.Combine(file_dir, "db.config");
            if (File.Exists(dbconfig_file))
            {
                File.Delete(dbconfig_file);
            }

            string helpmode_file = Path.Combine(file_dir, "helpmode.bin");
            if (File.Exists(helpmode_file))
            {
                File.Delete(helpmode_file);
            }

            //wct3.accounts表清空
            //需要删除配置文件中包含的用户账号（db config）
            IWctConfigService wctService = ClientServiceContainer.Instance.GetService<IWctConfigService>();
            // The stored helper account is cleared through the service, separately from the files.
            wctService.ClearHelperAccount();
        }

        public static void ShowConfig(string paramHelperMode, IWin32Window owner = null)
        {
            // Mode "1" targets the headquarters form and any other value the branch form. The form
            // must already exist from Start, otherwise only a message is shown.
            if (paramHelperMode == "1")
            {
                if (_centerForm != null)
                {
                    // Centers on the parent when one is set, otherwise on the screen.
                    if (_centerForm.Parent != null)
                        _centerForm.StartPosition = FormStartPosition.CenterParent;
                    else
                        _centerForm.StartPosition = FormStartPosition.CenterScreen;

                    // TopMost is set for the "isscyms3" and "isshsk9" product codes when the
                    // context's helper mode is "2". It is never cleared here, so it stays set on
                    // later calls.
                    if (ClientContext.Current.ProductCode == "isscyms3" && ClientContext.Current.HelperMode == "2")
                        _centerForm.TopMost = true;
                    if (ClientContext.Current.ProductCode == "isshsk9" && ClientContext.Current.HelperMode == "2")
                        _centerForm.TopMost = true;
                    // Shown modally, so ShowConfig returns only after the form is closed or
                    // hidden, for example by HideConfig.
                    if (owner != null)
                        _centerForm.ShowDialog(owner);
                    else
                        _centerForm.ShowDialog();
                }
                else
                {
                    ClientLogger.Info("服务未成功启动！无法打开配置窗体");
                    MessageBox.Show("微餐厅3助手未成功启动！无法打开配置窗体");
                }
            }

            else
            {
                // Same steps as above for the branch form, with the same TopMost rule.
                if (_branchForm != null)
                {
                    if (_branchForm.Parent != null)
                        _branchForm.StartPosition = FormStartPosition.CenterParent;
                    else
                        _branchForm.StartPosition = FormStartPosition.CenterScreen;

                    if (ClientContext.Current.ProductCode == "isscyms3" && ClientContext.Current.HelperMode == "2")
                        _branchForm.TopMost = true;
                    if (ClientContext.Current.ProductCode == "isshsk9" && ClientContext.Current.HelperMode == "2")
                        _branchForm.TopMost = true;
                    if (owner != null)
                        _branchForm.ShowDialog(owner);
                    else
                        _branchForm.ShowDialog();
                }
                else
                {
                    ClientLogger.Info("服务未成功启动！无法打开配置窗体");
                    MessageBox.Show("微餐厅3助手未成功启动！无法打开配置窗体");
                }
            }



        }

        public static void HideConfig(string paramHelperMode, IWin32Window owner = null)
        {

            // Disposes the Singleton and hides the form that matches the mode. Hiding a form shown
            // by ShowConfig ends its ShowDialog call. Nothing happens when that form is null.
            if (paramHelperMode == "1")
            {
                if (_centerForm != null)
                {
                    Singleton.Dispose();
                    _centerForm.Hide();
                }
            }
            else
            {
                if (_branchForm != null)
                {
                    Singleton.Dispose();
                    _branchForm.Hide();
                }
            }
        }

        //保存模式（在单独的微餐厅工具中调用）
        public static void SaveWCT3HelpMode(string paramHelperMode)
        {
            // Writes the text unchecked to config/helpmode.bin under the base directory and
            // creates the folder first. GetHelperMode later accepts only exactly "1", "2" or "3"
            // from this file.
            string configdir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config");
            if (!Directory.Exists(configdir))
            {
                Directory.CreateDirectory(configdir);
            }
            string filename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config/helpmode.bin");
            File.WriteAllText(filename, paramHelperMode);
        }



        /// <summary>
        /// 设置服务程序集
        /// </summary>
        /// <param name="assembly"></param>
        public static void SetServiceAssembly(Assembly assembly)
        {
            // Sets the flag that makes Start skip database discovery, so this must run before
            // Start to take effect there.
            ClientServiceContainer.ServiceAssembly = assembly;
            ClientContext.Current.UseOutService = true;
        }

        /// <summary>
        /// 保存微餐厅账号，成功返回"1"，否则返回错误信息
        /// </summary>
        public static string SaveWCT3Account(string phoneno, string password)
        {
            // Returns "1" after a successful login and database save, a fixed server-error text
            // when the result is null, or the server's message when the login is rejected. Only
            // phone, password, shop id and user name are stored.
            var result = APIUtil.Instance.UserLogin(phoneno, password);
            if (result == null)
            {
                ClientLogger.Info("SaveWCT3Account:设置初始账号失败！服务器异常，登录失败!" + phoneno);
                return "服务器异常，登录失败!";
            }
            else if (result.State)
            {
                IWctConfigService wctConfigService = ClientServiceContainer.Instance.GetService<IWctConfigService>();
                wctConfigService.SaveWctConfigToDB(new WctConfig()
                {
                    PhoneNo = phoneno,
                    PassWord = password,
                    ShopId = result.Data.Shopid,
                    UserName = result.Data.UserName
                });
                ClientLogger.Info("SaveWCT3Account:设置初始账号成功！");
                return "1";
            }
            else
            {
                ClientLogger.Info("SaveWCT3Account:设置初始账号失败！账号密码不正确：" + phoneno + "," + result.Msg);
                return result.Msg;
            }
        }

        /// <summary>
        /// 保存数据库配置
        /// </summary>
        public static void SaveDBConfig(DataBaseConfig dbconfig)
        {
            // A null config is ignored. Otherwise the saved file is mirrored into the context, so
            // a later Start for non-Issq10 products finds a connection string and skips the
            // database dialog.
            if (dbconfig != null)
            {
                ConfigMgr.SaveDBConfig(dbconfig);
                ClientContext.Current.InitialCatalog = dbconfig.InitialCatalog;
                ClientContext.Current.ConnectionString = dbconfig.GetConnectionString();
            }
        }

        public static bool IsDBConfigExist()
        {
            // Checks only that a config can be read, not that the database accepts the connection.
            return ConfigMgr.GetDBConfig() != null;
        }

        public static bool IsWCT3AccountExist()
        {
            // An account counts as existing when the stored config has a non-empty phone number.
            // The password is not checked.
            IWctConfigService wctConfigService = ClientServiceContainer.Instance.GetService<IWctConfigService>();
            WctConfig wct = wctConfigService.GetWCTConfig();
            if (wct == null)
                return false;
            else if (string.IsNullOrEmpty(wct.PhoneNo))
                return false;
            else
                return true;
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public static void Close()
        {
            // Disposes the Singleton, then treats the registry entry the same way Reset does: a
            // matching entry is rewritten and a foreign one only produces a warning.
            Singleton.Dispose();

            Process current = Process.GetCurrentProcess();
            string processid = current.Id.ToString();
            string processname = current.ProcessName;
            string rbranchcode = string.Format("{0}_{1}", ClientContext.Current.ShopId, ClientContext.Current.BranchNo);
            string alredyLogin = SIRegHelper
                .GetRegistryKey("HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\evmetor\\helper", rbranchcode, "");

            string processparams = rbranchcode + "/" + processid + "/" + processname + "/" + "Reset";
            if (!string.IsNullOrEmpty(alredyLogin))
            {
                string[] t = alredyLogin.Split('/');

                string bno = t[0];
                string pid = t[1];
                string pname = t[2];

                if (rbranchcode.Equals(bno) && processid.Equals(pid) && processname.Equals(pname))
                {
                    var f = SIRegHelper.SetRegistryKey("HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\evmetor\\helper",
                                              rbranchcode, processparams);
                }
                else
                {
                    string msg = string.Format("程序{0},进程ID:{1},进程名称{2},正在运行，请勿重复运行!", rbranchcode, pid, pname);

                    MessageBox.Show(msg);
                }
            }

            // Each existing form stops its service client with true, then is closed, disposed and
            // set to null, so IsRunning returns false afterwards.
            if (_centerForm != null)
            {
                _centerForm.CloseServiceClient(true);
                _centerForm.Close();
                _centerForm.Dispose();
                _centerForm = null;
            }
            if (_branchForm != null)
            {
                _branchForm.CloseServiceClient(true);
                _branchForm.Close();
                _branchForm.Dispose();
                _branchForm = null;
            }
        }

        /// <summary>
        /// 保存错误信息
        /// </summary>
        /// <param name="ex"></param>
        static void WriteLog(Exception ex, string LogAddress = "")
        {
            // Without an address, appends to Year-Month-Day_Log.log in the current directory with
            // no zero padding, so month 3 gives "3" and not "03".
            if (LogAddress == "")
            {
                LogAddress = System.Environment.CurrentDirectory + "\\" + System.DateTime.Now.Year.ToString() + "-" + System.DateTime.Now.Month.ToString() + "-" + System.DateTime.Now.Day.ToString() + "_Log.log";

            }
            // Opened in append mode, so each call adds a block of lines that ends with a blank
            // line.
            StreamWriter sw = new StreamWriter(LogAddress, true);
            sw.WriteLine("当前时间：" + System.DateTime.Now.ToString());
            sw.WriteLine("异常信息：" + ex.Message);
            sw.WriteLine("异常对象：" + ex.Source);
            sw.WriteLine("调用堆栈：\n" + ex.StackTrace.Trim());
            sw.WriteLine("触发方法：" + ex.TargetSite);
            sw.WriteLine();
            sw.Close();

        }

        /// <summary>
        /// 保存信息
        /// </summary>
        /// <param name="message"></param>
        static void WriteInfoLog(string message)
        {
            // Always writes to the root of drive C, using the same date-based file name.
            string LogAddress = "C:\\" + System.DateTime.Now.Year.ToString() + "-" + System.DateTime.Now.Month.ToString() + "-" + System.DateTime.Now.Day.ToString() + "_Log.log";

            StreamWriter sw = new StreamWriter(LogAddress, true);
            sw.WriteLine("当前时间：" + System.DateTime.Now.ToString());
            sw.WriteLine("信息：" + message);
            sw.WriteLine();
            sw.Close();
        }

        static void InitIssO2O(DataBaseConfig cfg)
        {
            ClientLogger.Info("开始O2O初始化");
            int retVal = 10;
            try
            {
                string connectionString = ClientContext.Current.ConnectionString;

                SqlConnection conn = new SqlConnection(connectionString);
                conn.Open();
                SqlCommand cmdid = new SqlCommand("select @@spid as ID", conn);
                object oid = cmdid.ExecuteScalar();
                if (oid == null || oid.ToString() == string.Empty)
                {
                    IssO2O.spdid = -1;
                }

                // The session id is stored on IssO2O and passed to InitPos.
                IssO2O.spdid = Convert.ToInt32(oid);
                ClientLogger.Info("spid:" + IssO2O.spdid);
                string productcode = cfg.ProductCode;
                string productid = cfg.ProductCode;
                // The product id sent to InitPos differs from the config product code only for
                // "isscyms3". That code reads the appSettings key "isscyms3Code" and falls back to
                // "isscymsbs3", while "isshsk9" maps to itself. The log line shows the config
                // code, not the id that is sent.
                if (cfg.ProductCode == "isscyms3")
                {
                    productid = ConfigurationManager.AppSettings["isscyms3Code"];
                    if (string.IsNullOrEmpty(productid))
                    {
                        productid = "isscymsbs3";
                    }
                }
                if (cfg.ProductCode == "isshsk9")
                {
                    productid = "isshsk9";
                }

                ClientLogger.Info("cfg.ProductCode:" + productcode);

                ClientLogger.Info("cfg.DataSource:" + cfg.DataSource);
                ClientLogger.Info("cfg.InitialCatalog:" + cfg.InitialCatalog);
                ClientLogger.Info("cfg.UserID:" + cfg.UserID);

                retVal = IssO2O.InitPos(productid, "微餐厅3.0助手",
                    cfg.DataSource, cfg.InitialCatalog, cfg.UserID, cfg.Password, IssO2O.spdid);

                // Server and database name are stored on IssO2O once InitPos returns, whatever
                // code it returns.
                IssO2O.lpszServer = cfg.DataSource;
                IssO2O.dbName = cfg.InitialCatalog;
                conn.Close();

            }
            catch (Exception ex)
            {
                // Any exception while connecting or in InitPos shows the message and ends the
                // whole process with exit code 0.
                string msg = "初始化IssO2O失败，需要在数据库那台电脑插入加密锁，然后重启助手。原因：" + ex.Message;
                ClientLogger.Info(msg);
                MessageBox.Show(msg);

                Environment.Exit(0);
                return;
            }
            // Return code 0 marks success. Codes 1, 2 and 3 get the labels failure, trial expired
            // and too many users, and any other value gets the unknown label. Each label is
            // followed by the text from IssO2O.GetLastMessage, or that call's own exception
            // message. These failures only show a message, and Start continues.
            if (retVal == 0)
            {
                IssO2O.InitSucess = true;
                ClientLogger.Info("isso2o 初始化成功");
            }
            else
            {
                String err_reason = "未知问题:" + retVal.ToString();
                if (retVal == 1)
                {
                    err_reason = "失败:" + retVal.ToString();
                }
                if (retVal == 2)
                {
                    err_reason = "试用到期:" + retVal.ToString();
                }
                if (retVal == 3)
                {
                    err_reason = "超过最大用户数:" + retVal.ToString();
                }
                String last_messsage = "";
                try
                {
                    last_messsage = IssO2O.GetLastMessage(cfg.DataSource, cfg.InitialCatalog);
                }
                catch (Exception ex2)
                {
                    last_messsage = ex2.Message;
                }
                string msg = "初始化IssO2O失败，需要在数据库那台电脑插入加密锁，然后重启助手。原因：" + err_reason + "," + last_messsage;
                ClientLogger.Info(msg);
                MessageBox.Show(msg);
            }
        }

        //demo
        static void SS()
        {
            // Demo of IssO2O.of_cyorderstr. It passes an order number and a yyyyMMddHHmmss
            // timestamp with a 256-character StringBuilder and its size, and reads the buffer back
            // with trailing whitespace trimmed when the call returns 0.
            String orderno = "0101001";
            DateTime dtime = DateTime.Now;

            // 订单事件
            string m_order = orderno + "\t" + dtime.ToString("yyyyMMddHHmmss");

            int buffSize = 256;
            StringBuilder buffer = new StringBuilder(buffSize);
            int retValue = IssO2O.of_cyorderstr(1, orderno, dtime.ToString("yyyyMMddHHmmss"),
                                                "issrestv6_branch", buffer, buffSize);
            if (retValue == 0)
            {
                String sorderstr = buffer.ToString().TrimEnd();
            }
            else
            {

            }
        }

        /// <summary>
        /// 从配置文件中读取模式
        /// </summary>
        /// <returns></returns>
        static string GetHelperMode()
        {
            // Only an exact match counts, with no whitespace or newline. For example, a file
            // holding "2\r\n" yields an empty string, which makes Start without an argument open
            // the mode dialog.
            string filename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config/helpmode.bin");
            string mode = "";
            if (File.Exists(filename))
            {
                string text = File.ReadAllText(filename);
                if (text == "1" || text == "2" || text == "3")
                {
                    mode = text;
                }
            }
            return mode;
        }


        /// <summary>
        /// 解密密码
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        public static string DecryptPassword(string password)
        {
            // Passes the text straight to DESEncrypt.Decrypt with no null or format check here.
            return DESEncrypt.Decrypt(password);
        }

        public static void StartUploadData()
        {
            // A new Thread is a foreground thread by default, so the process stays alive until
            // UpLoadDataMgr.Upload returns.
            Thread t = new Thread(UpLoadDataMgr.Upload);
            t.Start();
        }

        //获取本地账号密码
        public static WctConfig GetWctConfig()
        {
            // Reads the stored account through the service on each call. Elsewhere in this class a
            // null result is treated as no account.
            IWctConfigService wctConfigService = ClientServiceContainer.Instance.GetService<IWctConfigService>();
            WctConfig wctt = wctConfigService.GetWCTConfig();
            return wctt;
        }

    }
}
