using System;
using System.IO;
using System.Threading;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Utilities.Threads;

namespace com.Quabenor.Desktop.Controllers.WebStoreDownload
{
    #region Event args for marshaling events back to view layer

    #region WebStoreWorkerItemDownloadStartedEventArgs

    /// <summary>
    /// WebStore Worker Item Download Started Event Args
    /// </summary>
    public class WebStoreWorkerItemDownloadStartedEventArgs : EventArgs
    {
        public long ModelID { get; set; }

        public WebStoreWorkerItemDownloadStartedEventArgs(long modelID)
        {
            ModelID = modelID;
        }
    }

    #endregion

    #region WebStoreWorkerItemDownloadStatusEventArgs

    /// <summary>
    /// WebStore Worker Item Download Status Event Args
    /// </summary>
    public class WebStoreWorkerItemDownloadStatusEventArgs : EventArgs
    {
        public long ModelID { get; set; }
        public int Total { get; set; }
        public int Progress { get; set; }

        public WebStoreWorkerItemDownloadStatusEventArgs(long modelID, int total, int progress)
        {
            ModelID = modelID;
            Total = total;
            Progress = progress;
        }
    }
    #endregion

    #region WebStoreWorkerItemDownloadStoppedEventArgs

    /// <summary>
    /// WebStore Worker Item Download Stopped Event Args
    /// </summary>
    public class WebStoreWorkerItemDownloadStoppedEventArgs : EventArgs
    {
        public long ModelID { get; set; }
        public bool Success { get; set; }
        public bool AutoInstall { get; set; }

        public WebStoreWorkerItemDownloadStoppedEventArgs(long modelID, bool success, bool autoInstall)
        {
            ModelID = modelID;
            Success = success;
            AutoInstall = autoInstall;
        }
    }
    #endregion

    #endregion
    
    #region WebStoreDownloadWorker

    /// <summary>
    /// WebStoreDownloadWorker
    /// </summary>
    internal class WebStoreDownloadWorker
    {       

        public string DownloadURL { get; set; }
        public long ModelID { get; set; }

        #region Events

        #region WebStoreWorkerItemDownloadStarted

        internal event EventHandler<WebStoreWorkerItemDownloadStartedEventArgs> WebStoreWorkerItemDownloadStarted;

        #endregion

        #region WebStoreWorkerItemDownloadStatus

        internal event EventHandler<WebStoreWorkerItemDownloadStatusEventArgs> WebStoreWorkerItemDownloadStatus;

        #endregion

        #region WebStoreWorkerItemDownloadStopped

        internal event EventHandler<WebStoreWorkerItemDownloadStoppedEventArgs> WebStoreWorkerItemDownloadStopped;

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// WebStore Track Download Worker Class
        /// </summary>
        /// <param name="downloadURL">URL of material to be downloaded</param>
        /// <param name="modelID">database ID of the current download item</param>
        public WebStoreDownloadWorker(string downloadURL, long modelID)
        {
            DownloadURL = downloadURL;
            ModelID = modelID;
        }

        #endregion


        public void RunWorkerAsync()
        {
            CurrentCultureThreadPool.CultureQueueUserWorkItem(delegate
                {
                    try
                    {
                        WebStoreDownloadService.WebStoreDownloadServiceStatus += WebStoreDownloadService_WebStoreDownloadServiceStatus;
                        RunWorker();
                    }
                    finally
                    {
                        WebStoreDownloadService.WebStoreDownloadServiceStatus -= WebStoreDownloadService_WebStoreDownloadServiceStatus;
                    }
                },
                ThreadPriority.BelowNormal);
        }

        /// <summary>
        /// Method for running the thread
        /// </summary>
        private WebStoreDownloadWorkerReturnArgs RunWorker()
        {
            //Make sure database item exists before doing stuff

            DownloadManagerModel trackdata = DownloadManagerTable.CreateInstance().GetRow(ModelID);
            if (trackdata == null)
                throw new InvalidOperationException("Downloaded item missing from database");

            trackdata.TransferStatus = DownloadManagerModel.TransferStatusType.Transferring;
            string filename = Path.GetFileName(trackdata.DownloadURL);

            //case when filename returns an encoded URL
            if (filename.Contains("data1="))
                filename = filename.Split(new[] { "data1=" }, StringSplitOptions.None)[1];

            //case when encoded URL has no filename
            int ampIndex = filename.IndexOf('&');
            if (ampIndex != -1)
                filename = filename.Remove(ampIndex);

            trackdata.FileName = filename + "_PenTypes_" + trackdata.PenTypesString.Replace(",", "_") + "_Region_" + trackdata.Locale;
            trackdata.FolderName = Path.GetTempPath(); //send to temp path first

            DownloadManagerTable.CreateInstance().UpdateItem(trackdata);

            //Notify downloading has started
            EventHandler<WebStoreWorkerItemDownloadStartedEventArgs> handlerStarted = WebStoreWorkerItemDownloadStarted;
            if (handlerStarted != null) handlerStarted(this, new WebStoreWorkerItemDownloadStartedEventArgs(ModelID));

            Logger.LogCategory("DownloadWorker started for DownloadGUID:" + trackdata.DownloadFileGUID, "DownloadItem");            
            bool success = WebStoreDownloadService.DownloadItem(trackdata);
            Logger.LogCategory("DownloadWorker finished for DownloadGUID:" + trackdata.DownloadFileGUID + " Result:" + success, "DownloadItem");

            //update database table with download results and set to USERREQUEST.  This is so tha the downloadmanager can update UI
            if (success == true)
                trackdata.TransferStatus = DownloadManagerModel.TransferStatusType.Completed;
            else
                trackdata.TransferStatus = DownloadManagerModel.TransferStatusType.None;
            bool bAutoInstall = trackdata.AutoInstall;
            trackdata.AutoInstall = false; //very important, set this to false to prevent downloadmanager from just noticing the downloaded update record and trying to run installer

            DownloadManagerTable.CreateInstance().UpdateItem(trackdata);

            //Notify downloading is complete
            EventHandler<WebStoreWorkerItemDownloadStoppedEventArgs> handlerStopped = WebStoreWorkerItemDownloadStopped;
            if (handlerStopped != null) handlerStopped(this, new WebStoreWorkerItemDownloadStoppedEventArgs(ModelID, success, bAutoInstall));

            return new WebStoreDownloadWorkerReturnArgs(success);
        }

        /// <summary>
        /// Pass download status from the worker thread to the parent thread
        /// </summary>
        /// <param name="sender">source of the status event</param>
        void WebStoreDownloadService_WebStoreDownloadServiceStatus(object sender, WebStoreDownloadServiceStatusEventArgs e)
        {
            if (e.ModelID == ModelID)
            {
                EventHandler<WebStoreWorkerItemDownloadStatusEventArgs> handlerStatus = WebStoreWorkerItemDownloadStatus;
                if (handlerStatus != null) handlerStatus(this, new WebStoreWorkerItemDownloadStatusEventArgs(e.ModelID, e.Total, e.Progress));
            }
        }
    }

    #endregion

    #region WebStoreDownloadWorkerReturnArgs

    public class WebStoreDownloadWorkerReturnArgs
    {
        public bool Success { get; private set; }

        public WebStoreDownloadWorkerReturnArgs(bool success)
        {
            Success = success;
        }
    }

    #endregion
}
