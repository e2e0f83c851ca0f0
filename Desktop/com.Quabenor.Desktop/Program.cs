using System;
using System.Windows.Forms;
using com.Quabenor.Desktop.DesktopSettings;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Views;

namespace com.Quabenor.Desktop
{
    internal static class Program
    {
        /// <summary>
        /// The settings' command-line overrides (--Section.Property=value), critical services (errors, home folder, log), culture, one instance, the back end with the database,
        /// then the main window (whose Shown handler starts the UI services and the library view).
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            UserSettings.InitializeUserSettingsFromCommandLine();
            StartupServiceManager.InitializeCriticalServices();
            StartupServiceManager.InitializeInternationalization();
            if (!StartupServiceManager.RunOneInstance())
            {
                return;
            }
            if (StartupServiceManager.InitializeBackendServices())
            {
                Application.Run(new MainForm());
            }
            StartupServiceManager.ShutDownInstance(StartupServiceManager.ShutDownReason.User);
        }
    }
}
