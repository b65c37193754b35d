namespace EVMETOR.UpgradeTool
{
    /// <summary>
    /// 监护工具设置: the monitor-tool settings of a site (SiteConfigInfo.eshopToolSetting).
    /// </summary>
    public class eShopToolSetting
    {
    }
}
