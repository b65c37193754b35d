using EVMETOR.UpgradeTool.Common;
using System;

namespace EVMETOR.UpgradeTool
{
    public class SiteConfigInfo
    {
        /// <summary>
        /// Every string starts empty rather than null so callers can compare or concatenate without
        /// null checks. ClientServiceIP, databaseVersion, send_type and onlySendWx are not set here
        /// and stay null.
        /// </summary>
        public SiteConfigInfo()
        {
            strInstallPath = string.Empty;
            eshopToolSetting = new eShopToolSetting();
            custName = string.Empty;
            databaseName = string.Empty;      
            eshopMonitorStartName= string.Empty;
            connectionString= string.Empty;
            readDBStr= string.Empty;
            bCountDBStr = string.Empty;
            upgradeEnable = false;
            isSendMsgActive = false;
            isMonitorToolsActive = false;
            isMonitorServiceActive = false;
            up2ServerVSuccess = false;
            // A new site config assumes normal-speed upgrade until configured otherwise.
            upgradeModel = UpgradeMode.NORMAL_SPEED;
            finishedUpgrade = false;
            // upgradeSuccess starts true and finishedUpgrade false, so a site counts as successful
            // unless a step marks it failed. Reading upgradeSuccess before finishedUpgrade is set
            // does not mean the upgrade ran.
            upgradeSuccess = true;
            regPath = string.Empty;
        }

        /// <summary>
        /// 是否已建立连接
        /// </summary>
        public bool upgradeEnable { get; set; }

        /// <summary>
        /// 系统备案信息
        /// </summary>
        public string custName { get; set; }

        /// <summary>
        /// 安装路径
        /// </summary>
        public string strInstallPath { get; set; }

        /// <summary>
        /// 数据库名称
        /// </summary>
        public string databaseName { get; set; }

        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        public string connectionString { get; set; }

        /// <summary>
        /// 只读数据库连接
        /// </summary>
        public string readDBStr { get; set; }

        /// <summary>
        /// 统计数据库连接则
        /// </summary>
        public string bCountDBStr { get; set; }

        /// <summary>
        /// eshop服务端IP
        /// </summary>
        public string ClientServiceIP { get; set; }

        /// <summary>
        /// 数据库版本
        /// </summary>
        public string databaseVersion { get; set; }

        /// <summary>
        /// 监护员服务端名称
        /// </summary>
        public string eshopMonitorStartName { get; set; }

        /// <summary>
        /// 监护员工具是否激活   bool.FalseString/bool.TrueString
        /// </summary>
        public bool isMonitorToolsActive { get; set; }

        /// <summary>
        /// 监护度服务端是否激活   bool.FalseString/bool.TrueString
        /// </summary>
        public bool isMonitorServiceActive { get; set; }

        /// <summary>
        /// 是否发送短信，邮件提醒  bool.FalseString/bool.TrueString
        /// </summary>
        public bool isSendMsgActive { get; set; }

        /// <summary>
        /// smsemail.txt中的 send_type
        /// </summary>
        public string send_type { get; set; }

        /// <summary>
        /// smsemail.txt中的 onlysendwx
        /// </summary>
        public string onlySendWx { get; set; }

        /// <summary>
        /// 升级2服务端版本成功
        /// </summary>
        public bool up2ServerVSuccess { get; set; }

        /// <summary>
        /// 监护度配置信息
        /// </summary>
        public eShopToolSetting eshopToolSetting { get; set; }

        /// <summary>
        /// 升级模型
        /// </summary>
        public UpgradeMode upgradeModel { get; set; }

        /// <summary>
        /// 是否已经升级完成
        /// </summary>
        public Boolean finishedUpgrade { get; set; }

        /// <summary>
        /// 是否升级成功
        /// </summary>
        public Boolean upgradeSuccess { get; set; }

        /// <summary>
        /// SOFTWARE路径
        /// </summary>
        public string regPath { get; set; }
    }
}
