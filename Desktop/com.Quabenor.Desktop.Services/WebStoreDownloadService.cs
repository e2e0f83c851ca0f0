/*
 * Downloads web-store items described by a DownloadManagerModel and reports progress through a
 * static event. Items whose GUID starts with "FILE_" are copied from the roaming user data folder
 * into the temp folder behind a simulated progress loop. All others are fetched over HTTP into a
 * ".tmp" file beside the destination, which is copied into place on success. Both paths refuse a
 * destination that resolves outside its target folder. Each progress event carries the model ID,
 * the total and the amount transferred so far.
 */
using System;
using System.IO;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Utilities.FileSystem;
using com.Quabenor.Desktop.Utilities.WebClient;

namespace com.Quabenor.Desktop.Services
{
    static class WebStoreDownloadService
    {
        internal static event EventHandler<WebStoreDownloadServiceStatusEventArgs> WebStoreDownloadServiceStatus;


        /// <summary>
        /// Download the specified item to the specified download folder
        /// </summary>
        /// <param name="model">Object containing the metadata for the requested file to be downloaded</param>
        internal static bool DownloadItem(DownloadManagerModel model)
        {
            // GUIDs beginning with "FILE_" take the local test path, and every other GUID goes
            // over HTTP.
            if (model.DownloadFileGUID.StartsWith("FILE_"))
                return TestDownload(model);

            return HttpDownload(model);
        }


        /// <summary>
        /// Testing division
        /// </summary>
        static bool TestDownload(DownloadManagerModel model)
        {
            var desktopAppsRoot = Paths.GetFolder(Paths.SpecialFolder.DataUserRoaming);
            var tempRoot = Path.GetTempPath();
            // On this path DownloadURL is a path relative to the roaming user data folder.
            var srcFile = Path.Combine(desktopAppsRoot, model.DownloadURL);
            var downloadPath = Path.Combine(tempRoot, model.FileName);

            // Rejects file names that escape the temp folder. For example, "..\x.dat" resolves to
            // the temp folder's parent and fails the prefix check.
            if (!IsInsideFolder(tempRoot, downloadPath))
                return false;

            if (!File.Exists(srcFile))
                return false;

            if(!Directory.Exists(tempRoot))
                Directory.CreateDirectory(tempRoot);

            // Simulate a transfer
            var fi = new FileInfo(srcFile);
            var dataSize = (int)fi.Length;
            for (var i = 0; i < 100; ++i)
            {
                System.Threading.Thread.Sleep(50);
                // Integer division sets the step size. For example, a 1050-byte file gives
                // 1050/100 = 10, so the reports run 10, 20 and so on up to 1000. One hundred 50 ms
                // sleeps take about five seconds.
                OnTransferStatus(model.ID, dataSize, (dataSize/100) * (i+1));
            }

            File.Copy(srcFile, downloadPath, true);
            return true;
        }


        /// <summary>
        /// Download the specified item to the specified download folder via HTTP
        /// </summary>
        static bool HttpDownload(DownloadManagerModel model)
        {
            var destDir = model.FolderName;
            var destFile = Path.Combine(destDir, model.FileName);
            // Data goes to a ".tmp" file first, so destFile only appears once a download has
            // succeeded.
            var tmpFile = destFile + ".tmp";

            // An empty FolderName is checked against the current directory.
            if (!IsInsideFolder(destDir, destFile))
                return false;

            if (!Directory.Exists(destDir))
                Directory.CreateDirectory(destDir);

            var lsWebClient = new LSWebClient();
            // The model ID travels in UserData so the progress handler can say which download it
            // reports. The handler casts it back to long.
            lsWebClient.UserData = model.ID;
            lsWebClient.TransferProgress += wc_TransferProgress;

            try
            {
                var result = lsWebClient.DownloadFile(model.DownloadURL, tmpFile);
                switch (result)
                {
                    case LSWebClient.TransferResult.Success:
                        File.Copy(tmpFile, destFile, true);
                        File.Delete(tmpFile);
                        break;

                    // A paused transfer leaves the partial ".tmp" file in place and still returns
                    // true.
                    case LSWebClient.TransferResult.Paused:
                        break;

                    // Any other result deletes the partial file and returns false. Exceptions from
                    // DownloadFile propagate after the finally detaches the handler.
                    default:
                        File.Delete(tmpFile);
                        return false;
                }
            }
            finally
            {
                lsWebClient.TransferProgress -= wc_TransferProgress;
            }

            return true;
        }
        
        /// <summary>
        /// Compares full paths case-insensitively. The trailing separator stops "C:\Temp2\a" from
        /// matching root "C:\Temp", and the length check rejects a path equal to the root itself.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            var root = Path.GetFullPath(String.IsNullOrEmpty(folder) ? "." : folder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase) && fullPath.Length > root.Length;
        }

        static void wc_TransferProgress(object sender, LSWebClient.TransferProgressEventArgs e)
        {
            OnTransferStatus((long)e.UserData, e.TotalBytesToTransfer, e.BytesTransferred);
        }

        static void OnTransferStatus(long downloadManagerModelID, int total, int progress)
        {
            var handler = WebStoreDownloadServiceStatus;
            if (handler != null)
                handler(null, new WebStoreDownloadServiceStatusEventArgs(downloadManagerModelID, total, progress));
        }

    }

    /// <summary>
    /// Progress payload: the model ID, the total size and the amount transferred so far. Both paths
    /// pass byte counts.
    /// </summary>
    class WebStoreDownloadServiceStatusEventArgs : EventArgs
    {
        public long ModelID { get; set; }
        public int Total { get; set; }
        public int Progress { get; set; }
        public WebStoreDownloadServiceStatusEventArgs(long modelID, int total, int progress)
        {
            ModelID = modelID;
            Total = total;
            Progress = progress;
        }   
    }

}
