using System;
using System.Runtime.InteropServices;

namespace com.Quabenor.Desktop.Win32
{
    internal static class User32
    {
        internal static class Messages
        {
            internal const int WM_TIMECHANGE = 0x001E;
        }

        [DllImport("user32.dll")]
        internal static extern bool SetForegroundWindow(IntPtr hWnd);
    }
}
