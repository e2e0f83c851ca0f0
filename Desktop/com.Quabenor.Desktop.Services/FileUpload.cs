using System;
using System.IO;
using System.Threading;

using com.Quabenor.Desktop.Utilities.WebClient;
using com.Quabenor.Desktop.Utilities.Threads;
using com.Quabenor.Desktop.Utilities.FileSystem;
using com.Quabenor.Desktop.DesktopSettings;
using GalvoNia = com.Quabenor.Desktop.WebServices.GalvoNia;

using com.Quabenor.Common.Debugging.Logging;

namespace com.Quabenor.Desktop.Services
{
    /// <summary>
    /// Handles file uploads to the cloud, asynchronously.
    /// </summary>
    internal static class FileUploadService
    {
        private const string LogCategory = "FileUploadService";


        /// <summary>
        /// Upload a local file to the website and process it.
        /// </summary>
        /// <param name="srcFile">Full path to the local file to upload.</param>
        /// <param name="fileType">The WebServicesService.UploadFileType that will explain how the website should handle the uploaded file.</param>
        public static void UploadFileAsync(string srcFile, WebServicesService.UploadFileType fileType)
        {
            CurrentCultureThreadPool.CultureQueueUserWorkItem(delegate(object state)
            {
                UploadFile(srcFile, fileType);
            },
               ThreadPriority.BelowNormal);
        }


        /// <summary>
        /// Upload a local file to the website and process it.
        /// 
        /// Note: this method will not return until the upload is complete and the file processed.
        /// </summary>
        /// <param name="srcFile">Full path to the local file to upload.</param>
        /// <param name="fileType">The UploadFileType that will explain how the website should handle the uploaded file.</param>
        /// <param name="name">The name of the notebook that will be saved in the web database.  If you don't care about this value, it's safe to pass string.Empty.</param>
        public static bool UploadFile(string srcFile, WebServicesService.UploadFileType fileType, string name)
        {
            //
            // If DEBUG is enabled, backup the uploaded file
            //
            #region Backup Uploaded File (Debug)
            if (UserSettings.Instance.Debug.BackupUploadFile)
            {
                try
                {
                    if (!String.IsNullOrEmpty(srcFile))
                    {
                        if (!Directory.Exists(Paths.GetFolder(Paths.SpecialFolder.Resources)))
                        {
                            Directory.CreateDirectory(Paths.GetFolder(Paths.SpecialFolder.Resources));
                        }

                        string dateTimeStr = DateTime.Now.ToString("yyyyMMdd-HHmmss");
                        string prefix = Enum.GetName(typeof(WebServicesService.UploadFileType), fileType);
                        string suffix = ".txt";
                        if (fileType != WebServicesService.UploadFileType.PenDataMetrics &&
                            fileType != WebServicesService.UploadFileType.PenCrashDump &&
                            fileType != WebServicesService.UploadFileType.DesktopDataMetrics)
                        {
                            suffix = ".LSNB";
                        }
                        string destFile = Path.Combine(Paths.GetFolder(Paths.SpecialFolder.Resources),
                                                       prefix +
                                                       "_" +
                                                       dateTimeStr +
                                                       suffix);
                        File.Copy(srcFile, destFile, true);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogCategory("Unable to backup transferred data file (Debug)", "DEBUG_PENTRANSFER");
                    Logger.LogError(ex);
                }
            }
            #endregion

            //
            // If the name is empty, specify a default
            //
            if (String.IsNullOrEmpty(name))
            {
                name = "Unknown";
            }

            GalvoNia.UploadFileResults uploadFileResults;            
            //
            // Upload the file to the website, server will return a result code and the URL where 
            // it should be sent.
            //
            WebServicesService.returnCodeType rc = WebServicesService.UploadFile(fileType, name, out uploadFileResults);
            if (rc != WebServicesService.returnCodeType.Success)
            {
                Logger.LogCategory("Uploading " + fileType + " '" + srcFile + "' failed (1)", LogCategory);
                return false;
            }

            UploadEventArgs args = new UploadEventArgs(srcFile, uploadFileResults.uploadLocation, fileType, name);

            //
            // Now send the actual file over to the destination
            //
            return UploadFile(args);
        }


        /// <summary>
        /// Upload a local file to the website and process it.
        /// 
        /// Note: this method will not return until the upload is complete and the file processed.
        /// </summary>
        /// <param name="srcFile">Full path to the local file to upload.</param>
        /// <param name="fileType">The UploadFileType that will explain how the website should handle the uploaded file.</param>
        public static bool UploadFile(string srcFile, WebServicesService.UploadFileType fileType)
        {
            return UploadFile(srcFile, fileType, String.Empty);
        }


        /// <summary>
        /// Sends the actual file over to the destination
        /// </summary>
        /// <param name="userData">UploadEventArgs with all the info about where the file should go, etc.</param>
        private static bool UploadFile(UploadEventArgs userData)
        {
            // Send the 'upload started' event
            OnUploadStarted(userData);

            string outStr;
            LSWebClient webClient = new LSWebClient { UserData = userData };
            webClient.TransferProgress += WebClientTransferProgress;
            webClient.TransferStopped += WebClientTransferStopped;

            LSWebClient.TransferResult result =
                webClient.UploadFile(userData.SrcFile, userData.DestUrl, out outStr);

            webClient.TransferProgress -= WebClientTransferProgress;
            webClient.TransferStopped -= WebClientTransferStopped;

            //
            // If it didn't succeed, tell the caller.
            //
            if (result != LSWebClient.TransferResult.Success)
            {                
                Logger.LogCategory("UploadFile Failed: " + outStr, LogCategory);
                return false;
            }

            return true;
        }


        // Event arg info for all our end-user upload events.
        internal class UploadEventArgs : EventArgs
        {
            public string SrcFile { get; protected set; }
            public string DestUrl { get; protected set; }
            public string UploadName { get; set; }
            public WebServicesService.UploadFileType UploadType { get; set; }

            public UploadEventArgs(string srcFile, string destUrl, WebServicesService.UploadFileType fileType,
                                   string name)
            {
                SrcFile = srcFile;
                DestUrl = destUrl;
                UploadType = fileType;
                UploadName = name;
            }
        }


        // Event args for the 'upload was started' event
        internal class UploadStartedEventArgs : UploadEventArgs
        {
            public UploadStartedEventArgs(UploadEventArgs args)
                : base(args.SrcFile, args.DestUrl, args.UploadType, args.UploadName)
            {
            }
        }


        // Event info for the 'upload status' event
        internal class UploadStatusEventArgs : UploadEventArgs
        {
            public long Total { get; private set; }
            public long Progress { get; private set; }

            public UploadStatusEventArgs(UploadEventArgs userData, long total, long progress)
                : base(userData.SrcFile, userData.DestUrl, userData.UploadType, userData.UploadName)
            {
                Total = total;
                Progress = progress;
            }
        }


        // Event args for the 'upload was stopped' event
        internal class UploadStoppedEventArgs : UploadEventArgs
        {
            public UploadStoppedEventArgs(UploadEventArgs userData, bool success)
                : base(userData.SrcFile, userData.DestUrl, userData.UploadType, userData.UploadName)
            {
                Success = success;
            }

            public bool Success { get; private set; }
        }



        #region The event interfaces
        public static event EventHandler<UploadStartedEventArgs> UploadStarted;
        public static event EventHandler<UploadStatusEventArgs> UploadStatus;
        public static event EventHandler<UploadStoppedEventArgs> UploadStopped;


        private static void OnUploadStarted(UploadEventArgs args)
        {
            EventHandler<UploadStartedEventArgs> handler = UploadStarted;
            if (handler != null)
            {
                handler(null, new UploadStartedEventArgs(args));
            }
        }


        private static void OnUploadStatus(UploadEventArgs userData, long total, long progress)
        {
            EventHandler<UploadStatusEventArgs> handler = UploadStatus;
            if (handler != null)
            {
                handler(null, new UploadStatusEventArgs(userData, total, progress));
            }
        }


        private static void OnUploadStopped(UploadEventArgs args, bool success)
        {
            EventHandler<UploadStoppedEventArgs> handler = UploadStopped;
            if (handler != null)
            {
                handler(null, new UploadStoppedEventArgs(args, success));
            }
        }
        #endregion


        #region Web Client Events

        // Just echo the event onwards.
        private static void WebClientTransferProgress(object sender, LSWebClient.TransferProgressEventArgs e)
        {
            OnUploadStatus((UploadEventArgs)e.UserData, e.TotalBytesToTransfer, e.BytesTransferred);
        }


        // Just echo the event onwards
        private static void WebClientTransferStopped(object sender, LSWebClient.TransferStoppedEventArgs e)
        {
            OnUploadStopped((UploadEventArgs)e.UserData, e.Result == LSWebClient.TransferResult.Success);
        }

        #endregion

    }
}
