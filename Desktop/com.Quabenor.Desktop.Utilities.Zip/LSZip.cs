/*
 * Static one-call helpers over LSZipFile: each method builds a fresh instance, reads the archive
 * at the given path and performs a single operation. Read, as shown, returns true or throws, so
 * the read-based methods return true or pass on an exception. A missing archive reads as empty:
 * extraction writes nothing and GetFileItems gives an empty list. AddItem skips Read and only sets
 * the path through the constructor before adding.
 */
#region

using System.Collections.Generic;

#endregion

namespace com.Quabenor.Desktop.Utilities.Zip
{
    public static class LSZip
    {
        public static bool ExtractItem(string zipFile, string destFolder, string itemToExtract)
        {
            var lsZip = new LSZipFile();
            if (lsZip.Read(zipFile))
            {
                lsZip.ExtractItem(itemToExtract, destFolder, true);
                return true;
            }
            return false;
        }

        public static bool ExtractAll(string zipFile, string destFolder)
        {
            var lsZip = new LSZipFile();
            if (lsZip.Read(zipFile))
            {
                lsZip.ExtractAll(destFolder);
                return true;
            }
            return false;
        }

        public static bool RemoveItem(string zipFile, string itemToRemove)
        {
            var lsZip = new LSZipFile();
            if (lsZip.Read(zipFile))
            {
                lsZip.RemoveItem(itemToRemove);
                return true;
            }
            return false;
        }

        public static bool AddItem(string zipFile, string physicalPath, string relativePath)
        {
            return AddItem(zipFile, physicalPath, relativePath, true);
        }

        public static bool AddItem(string zipFile, string physicalPath, string relativePath, bool compress)
        {
            var lsZip = new LSZipFile(zipFile);
            lsZip.AddItem(physicalPath, relativePath, compress);

            return true;
        }

        public static List<LSZipFileItem> GetFileItems(string zipFile)
        {
            var lsZip = new LSZipFile();
            if (lsZip.Read(zipFile))
            {
                return lsZip.GetFileItems();
            }
            return new List<LSZipFileItem>();
        }
    }
}
