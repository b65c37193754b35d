/*
 * Two printer online states: offline as 0 and online as 1.
 */
namespace JalviNo.Dinner.Store.Middleware.Models.JbDevices
{
    /// <summary>
    /// 佳博打印机在线状态
    /// </summary>
    public enum JbOnlineEnum
    {
        离线=0,
        在线=1
    }
}
