/*
 * Gathers the upgrade tool's fixed strings, paths, lists and settings into one class of statics.
 * Several fields are read from the application configuration when the class is first used. If the
 * MainBusinessSystemZipFile, AppCode, ProductID, ProductName or webVersion key is missing, the
 * type fails to initialise and every later use of StrContants throws TypeInitializationException.
 * The install paths are built from the system drive and from whether the operating system is
 * 64-bit.
 */
using EVMETOR.UpgradeTool.Common;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;

namespace EVMETOR.UpgradeTool
{
    public class StrContants
    {
        public const string AUTOMESSAGE_UPGRADE_MSG = "检测到当前站点微信通工具可升级为微信通服务版，是否更新？";
        public const string AUTOMESSAGE_MULTIV_UI_NAME = "AutoMessServer_SXEBAK";
        public const string AUTOMESSAGE_MULTIV_SERVICE_NAME = "WxMessageSend.exe";
        public const string AUTOMESSAGE_SITE_ROOTPATH = "AutoSendMessage";
        /// <summary>
        /// Captures the text of a key="..." attribute as group 1 and of the following value="..."
        /// attribute as group 2. The lazy [\s\S]*? parts skip any text between them, including line
        /// breaks. For &lt;add key="A" value="B" /&gt;, group 1 is A and group 2 is B.
        /// </summary>
        public const string AUTOMESSAGE_MULTIV_CONFIG_MATCH_PATTERN = "[\\s\\S]*?key=\"([\\s\\S]*?)\"[\\s\\S]*?value=\"([\\s\\S]*?)\"[\\s\\S]*?";
        /// <summary>
        /// The path is built on the system drive, not hard-coded to C:. On 64-bit Windows the
        /// 32-bit install lives under "Program Files (x86)". For example, a system directory of
        /// D:\Windows gives D:\Program Files (x86)\evmetor\eBakAutoSendMessage.
        /// </summary>
        public static string AUTOMESSAGE_MULTIV_ROOTPATH = System.IO.Path.Combine(System.IO.Path.GetPathRoot(Environment.SystemDirectory), Environment.Is64BitOperatingSystem ? $"Program Files (x86){Path.DirectorySeparatorChar}evmetor{Path.DirectorySeparatorChar}eBakAutoSendMessage" : $"Program Files{Path.DirectorySeparatorChar}evmetor{Path.DirectorySeparatorChar}eBakAutoSendMessage");
        /// <summary>
        /// Static initialisers run in textual order, so these two must stay below
        /// AUTOMESSAGE_MULTIV_ROOTPATH. Otherwise Path.Combine would receive null and throw.
        /// </summary>
        public static string AUTOMESSAGE_MULTIV_XMLPATH = Path.Combine(AUTOMESSAGE_MULTIV_ROOTPATH, "AppDataConfig.xml");
        public static string AUTOMESSAGE_MULTIV_WINSERVICE_EXEPATH = Path.Combine(AUTOMESSAGE_MULTIV_ROOTPATH, "WxMessageSend.exe");
        public static List<string> AUTOMESSAGE_MULTIV_WINSERVICE_NAME_PREFIX = new List<string>() { "SXEBAK11-", "ESHOP5-", "ESHOPFS5-", "EWEIGHT5-", "EYBABY6-", "EBEAUTY5_5-" };
        /// <summary>
        /// Maps a two-letter code to a digit kept as a string, not an int. Lookups are
        /// case-sensitive because the default comparer is used.
        /// </summary>
        public static Dictionary<string, string> AUTOMESSAGE_MULTIV_DB_MAPTO_PRODUCT = new Dictionary<string, string> { { "EW", "0" }, { "EF", "2" }, { "WT", "1" }, { "EY", "3" }, { "EB", "4" } };
        public static List<string> ESHOP5_DLL_LIST = new List<string>() { "EVMETOR.ESHOP5.APPLICATION.DLL", "EVMETOR.ESHOP5.WEBAPI.DLL", "EVMETOR.ESHOP5.WEB.DLL", "EVMETOR.ISHOP4.ESHOP4.DLL", "EVMETOR.ISHOP4.BLL.DLL", "EVMETOR.ISHOP4.WEBSERVICE.DLL" };
        public static List<string> EYBABY6_DLL_LIST = new List<string>() { "JALVINO.EYBABY6.APPLICATION.DLL", "JALVINO.EYBABY6.WEBAPI.DLL", "EVMETOR.ISHOP4.ESHOP4.DLL", "JALVINO.EYBABY6.ENTITY.DLL", "EVMETOR.ISHOP4.WEBSERVICE.DLL", "EVMETOR.ISHOP4.BLL.DLL" };
        /// <summary>
        /// Starts empty, unlike the two lists above it.
        /// </summary>
        public static List<string> ESHOPFS5_DLL_LIST = new List<string>();
        /// <summary>
        /// Takes the configured zip file name up to its first dot and uses it as a folder under the
        /// startup directory. For example, "pkg.v2.zip" gives StartupPath\pkg.
        /// </summary>
        public static string ZIP_EXTRACT_POSITION = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, System.Configuration.ConfigurationManager.AppSettings["MainBusinessSystemZipFile"].ToString().Split('.')[0]);
        public const string WINDOWSERVICE_REG_ROOT = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\services\";
        /// <summary>
        /// These values are read once, when the class initialises. Later edits to the config file
        /// are not seen until the process restarts.
        /// </summary>
        public static string APP_CODE = System.Configuration.ConfigurationManager.AppSettings["AppCode"].ToString();
        public static string PRODUCT_ID = System.Configuration.ConfigurationManager.AppSettings["ProductID"].ToString();
        public static string PRODUCT_NAME = System.Configuration.ConfigurationManager.AppSettings["ProductName"].ToString();
        public static string CURRENT_V = System.Configuration.ConfigurationManager.AppSettings["webVersion"].ToString();

        /// <summary>
        /// string.Format fills {0}, and each \r\n pair starts a new line, giving three lines.
        /// </summary>
        public const string UPGRADE_FAIL_MSG = "经升级程序自检，\r\n站点【{0}】可能升级失败，\r\n建议在升级完成后进行必要的人工自检，如果发现确实存在问题，建议重新升级！";
        public const string UPGRADE_FINISH_MSG = "升级完成!当前版本为:{0}";

        /// <summary>
        /// Raises the current database's compatibility level only when it is below 90. If the first
        /// two characters of the server's ProductVersion convert to 10 or more, it sets level 100;
        /// otherwise it calls sp_dbcmptlevel with 90. For "9.00.5000", LEFT gives "9.", which
        /// converts to 9, so the second branch runs. For "11.0.3000", LEFT gives "11", so level 100
        /// is set.
        /// </summary>
        public const string DB_COMPATIBLE_SETTING_SQL = @"DECLARE @DB_NAME VARCHAR(30),@SQL VARCHAR(200)
                            SELECT @DB_NAME = db_name()
                            IF (SELECT CONVERT(INT,compatibility_level) FROM sys.databases WHERE name = @DB_NAME) < 90
                            BEGIN
                              IF (SELECT CONVERT(NUMERIC(8,4),LEFT(CONVERT(VARCHAR(20),SERVERPROPERTY('ProductVersion')),2))) >= 10
                              BEGIN
                                SELECT @SQL = 'ALTER DATABASE [' + @DB_NAME + '] SET COMPATIBILITY_LEVEL = 100'
                              END
                              ELSE
                              BEGIN
                                SELECT @SQL = 'EXEC sp_dbcmptlevel ''' + @DB_NAME + ''', 90'
                              END
                              EXEC(@SQL)
                            END";

        public const string PATCH_SQL = @"PatchSQL";

        public const string COPY_MSG = @"激活窗体后,按Ctrl+c即可复制该信息到剪贴板.";

        /// <summary>
        /// On 64-bit Windows, a 32-bit program's HKLM\SOFTWARE keys live under WOW6432Node, so that
        /// branch is chosen there.
        /// </summary>
        public static string BOSS3_REG_PATH = Environment.Is64BitOperatingSystem ? $@"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\EVMETOR\sissboss3" : $@"HKEY_LOCAL_MACHINE\SOFTWARE\EVMETOR\sissboss3";
        public const string BOSS3_REG_KEY = "BossAssistV3";
        public const string BOSS3_AUTOREG_RAR = "boss3autoreg.zip";
        public const string BOSS3_WINSRV_RAR = "bosshelper3.zip";
        public static string BOSS3_ROOT = "BossAssist3";
        public const string BOSS3_WINSRV_STARTUP_EXE = "BossHelperOfflineServer.exe";
        public const string BOSS3_AUTOREG_STARTUP_EXE = "BossHelper_autoregServer.exe";
        public const string BOSS3_REGTXT = "boss3reg.txt";
        public const string BOSS3_REGINI = "autoreg.ini";
        /// <summary>
        /// Built like AUTOMESSAGE_MULTIV_ROOTPATH from the system drive, but with backslash
        /// separators written into the string.
        /// </summary>
        public static string BOSS3_Install_ROOT = Path.Combine(Path.GetPathRoot(Environment.SystemDirectory), Environment.Is64BitOperatingSystem ? "Program Files (x86)\\evmetor\\BossAssist3" : "Program Files\\evmetor\\BossAssist3");
        /// <summary>
        /// A verbatim string, so the backslash is literal and the path is relative.
        /// </summary>
        public const string POS_TEMP = @"POS\Temp4.0";
    }

    /// <summary>
    /// Upper-case app codes. eBeauty55 keeps a dot, "EBEAUTY5.5", unlike the other values.
    /// </summary>
    public class AppCodeUpperEnum
    {
        public const string eShop5 = "ESHOP5";
        public const string eWeight5 = "EWEIGHT5";
        public const string eShopfs5 = "ESHOPFS5";
        public const string eBeauty55 = "EBEAUTY5.5";
        public const string eybaby6 = "EYBABY6";
    }

  
}
