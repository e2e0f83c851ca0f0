using System;
using System.IO;

namespace com.Quabenor.LDSlim.Utils
{
    /// <summary>
    /// The old desktop's (1.7) folders: its root in My Documents holds data\ and library\.
    /// </summary>
    public static class Paths
    {
        public enum SpecialFolder
        {
            DatabaseFullPath,
            LibraryPath
        }

        public static string GetFolder(SpecialFolder folder)
        {
            string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "MyQuabenor");
            return Path.Combine(root, folder == SpecialFolder.DatabaseFullPath ? "data" : "library");
        }
    }
}
