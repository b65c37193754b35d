/*
 * Callback signatures for setting a progress bar's maximum, step and percent text, log text,
 * status text and a speed indicator's visibility, and for showing a message that returns a
 * DialogResult.
 */
using System.Windows.Forms;


namespace EVMETOR.UpgradeTool
{
    internal delegate void InitProcessBarValueCallback(int max);
    internal delegate DialogResult MessageBoxShow(string msg);
    internal delegate void SetLoggerValueCallback(string text, bool isAppend);
    internal delegate void SetPorcessBarPercentValueCallback(string percent);
    internal delegate void SetProcessBarValueCallback(int step);
    internal delegate void SetSpeedStatusCallback(bool visible);
    internal delegate void SetStatusValueCallback(string status);
}
