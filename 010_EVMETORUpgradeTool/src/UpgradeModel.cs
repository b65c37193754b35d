namespace EVMETOR.UpgradeTool
{
    /// <summary>
    /// 升级方式
    /// </summary>
    public enum UpgradeMode
    {
        /// <summary>
        /// 高速
        /// </summary>
        HIGHT_SPEED = 0,
        /// <summary>
        /// 普通
        /// </summary>
        NORMAL_SPEED = 1
    }
    /// <summary>
    /// 在操作系统中，存在这样一些特殊的文件夹，比如“收件箱”、“发件箱”、“我的文档”、“临时文件夹”等等。每一种文件夹记录着Windows操作系统中一些非常重要的信息。下面就是这些文件夹以及它们代表的含义：
    /// </summary>
    public enum EnSysFolderType
    {
        /// <summary>
        /// The values are distinct bit flags, so they can be combined.
        /// </summary>
        Desktop = 1,		// 桌面
        Favorites = 2,		// 收藏夹
        Recent = 4,			// 最近浏览过的文件夹
        Programe = 8,		// 开始－》程序
        Sendto = 16,		// 发送到
        Cookies = 32,		// Cookie文件夹
        Startup = 64,		// 启动
    }
    /// <summary>
    /// 配置文档类型
    /// </summary>
    public enum ConfigType
    {
        /// <summary>
        /// Web服务
        /// </summary>
        WebConfig = 0,
        /// <summary>
        /// 桌面终端应用，小飞机EXE
        /// </summary>
        ExeConfig = 1
    }
    /// <summary>
    /// XML文档种类
    /// </summary>
    public enum XMLType
    {
        /// <summary>
        /// Web.config,App.Config结构文档
        /// </summary>
        WebConfig = 0,
        /// <summary>
        /// App.Config结构文档
        /// </summary>
        AppConfig = 1,
        /// <summary>
        /// Hibernate8.Core.dll.config结构文档
        /// </summary>
        NHibernate = 2,
        /// <summary>
        /// 对于orm.xml等标准Xml文档
        /// </summary>
        XmlDoc = 3,
    }
}
