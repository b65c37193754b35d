using System;
using System.Runtime.InteropServices;

namespace EVMETOR.Core.Utils
{
    /// <summary>The Windows calls of the POS client (user32; under Mono the stand-in of stubs/NativeWin32).</summary>
    public static class WinApi
    {
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
    }
}
