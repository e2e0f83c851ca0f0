using System;

namespace com.Quabenor.Desktop
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            // The start (StartupServiceManager, MainForm) is joined when 013_Desktop is in the build: issue 12.
        }
    }
}
