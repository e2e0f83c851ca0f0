using System.Diagnostics;
using com.Quabenor.Desktop.Win32;

namespace com.Quabenor.Desktop.Utilities.Windows
{
    internal static class Window
    {
        /// <summary>
        /// Brings the main window of the program's other running instance to the front.
        /// </summary>
        internal static void BringInstanceToForeground()
        {
            Process current = Process.GetCurrentProcess();
            foreach (Process process in Process.GetProcessesByName(current.ProcessName))
            {
                if (process.Id != current.Id && process.MainWindowHandle != System.IntPtr.Zero)
                {
                    User32.SetForegroundWindow(process.MainWindowHandle);
                    return;
                }
            }
        }
    }
}
