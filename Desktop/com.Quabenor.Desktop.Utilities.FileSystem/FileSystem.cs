/*
 * Copies the top-level files of one folder that match a wildcard pattern, "*" when none is given,
 * into another folder under the same names, and throws if the source folder is missing.
 */
#region

using System;
using System.IO;

#endregion

namespace com.Quabenor.Desktop.Utilities.FileSystem
{
    public class FileSystem
    {
        public static void CopyFiles(string sourceFolder, string destinationFolder, string wildCards, bool overwrite)
        {
            if (!Directory.Exists(sourceFolder))
            {
                throw new ArgumentException("Directory does not exists", "sourceFolder");
            }

            if (string.IsNullOrEmpty(wildCards))
            {
                wildCards = "*";
            }
           
            string[] files = Directory.GetFiles(sourceFolder, wildCards, SearchOption.TopDirectoryOnly);
            string tgtFile;
            foreach (string file in files)
            {
                tgtFile = Path.Combine(destinationFolder, Path.GetFileName(file));                    
                // With overwrite false, files already at the target are skipped here, so File.Copy
                // never meets an existing file it would refuse.
                if (!File.Exists(tgtFile) || overwrite)
                {
                    File.Copy(file, tgtFile, overwrite);
                }
            }
        }   
    }
}
