using System;
using System.Collections.Generic;

namespace com.Quabenor.Desktop.Controllers.WebStoreDownload
{
    using com.Quabenor.Desktop.Database;
    using com.Quabenor.Desktop.Database.Tables;
    using com.Quabenor.Desktop.Database.Models;
    using com.Quabenor.Common.Debugging.Logging;

    /// <summary>
    /// Web store download process.  This handles downloading web store binaries.
    /// </summary>
    internal class WebStoreDownloadProcessor
    {
        /// <summary>
        /// Created once by the static initializer. Every caller shares the same worker list and
        /// events.
        /// </summary>
        private static readonly WebStoreDownloadProcessor _instance = new WebStoreDownloadProcessor();

        /// <summary>
        /// Event raised when transfer is started.
        /// </summary>
        public event EventHandler<WebStoreTransferStartedEventArgs> WebStoreTransferStarted;

        /// <summary>
        /// Event raised when transfer is stopped.
        /// </summary>
        public event EventHandler<WebStoreTransferStoppedEventArgs> WebStoreTransferStopped;

        /// <summary>
        /// Event raised when item transfer is started.
        /// </summary>
        public event EventHandler<WebStoreItemTransferStartedEventArgs> WebStoreItemTransferStarted;

        /// <summary>
        /// Event raised when item transfer raises status updates.
        /// </summary>
        public event EventHandler<WebStoreItemTransferStatusEventArgs> WebStoreItemTransferStatus;

        /// <summary>
        /// Event raised when item transfer is stopped.
        /// </summary>
        public event EventHandler<WebStoreItemTransferStoppedEventArgs> WebStoreItemTransferStopped;

        /// <summary>
        /// Degsigned to determine if we are currently transfering web stores or not.
        /// </summary>
        public bool Transferring { get; private set; }
        /// <summary>
        /// List of worker threads currently in process.
        /// </summary>
        private List<WebStoreDownloadWorker> _webStoreDownloadWorkerList = new List<WebStoreDownloadWorker>();

        /// <summary>
        /// Constructor is private because this is singlton.
        /// </summary>
        private WebStoreDownloadProcessor() { }

        /// <summary>
        /// Retrieves the instance of the web store download processor
        /// </summary>
        public static WebStoreDownloadProcessor Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Download all pending items.
        /// </summary>
        /// <returns></returns>
        public bool DownloadPendingItems()
        {
            // The pending query runs before the lock is taken, so the database read does not hold
            // up workers that are finishing.
            List<DownloadManagerModel> models = DownloadManagerTable.SelectByTransferStatus(DownloadManagerModel.TransferStatusType.Pending);

            // The lock is held across the whole loop and taken again inside StartWorkerIfNeeded.
            // Monitor locks are reentrant, so the nested lock does not block, and no worker can
            // complete and change the list partway through the batch.
            lock (_webStoreDownloadWorkerList)
            {
                foreach (DownloadManagerModel model in models)
                {
                    StartWorkerIfNeeded(model);
                }
            }

            // Always returns true, even when nothing is pending or every pending item already has
            // a worker.
            return true;
        }

        /// <summary>
        /// Start a webstore worker if it isn't already running.
        /// </summary>
        /// <param name="model"></param>
        private void StartWorkerIfNeeded(DownloadManagerModel model)
        {
            lock (_webStoreDownloadWorkerList)
            {
                // At most one worker per model ID. Calling DownloadPendingItems again while items
                // are still pending does not start a second download of the same item.
                foreach (WebStoreDownloadWorker downloadWorker in _webStoreDownloadWorkerList)
                {
                    if (downloadWorker.ModelID == model.ID)
                    {
                        return;
                    }
                }

                WebStoreDownloadWorker newWorker = new WebStoreDownloadWorker(model.DownloadURL, model.ID);
                newWorker.WebStoreWorkerItemDownloadStarted += new EventHandler<WebStoreWorkerItemDownloadStartedEventArgs>(newWorker_WebStoreWorkerItemDownloadStarted);
                newWorker.WebStoreWorkerItemDownloadStatus += new EventHandler<WebStoreWorkerItemDownloadStatusEventArgs>(newWorker_WebStoreWorkerItemDownloadStatus);
                newWorker.WebStoreWorkerItemDownloadStopped += new EventHandler<WebStoreWorkerItemDownloadStoppedEventArgs>(newWorker_WebStoreWorkerItemDownloadStopped);

                _webStoreDownloadWorkerList.Add(newWorker);

                // A count of one means the list was empty before this add, so
                // WebStoreTransferStarted fires once per busy period. It pairs with the count of
                // zero checked in OnWorkerCompleted.
                if (_webStoreDownloadWorkerList.Count == 1)
                {
                    // Set before the event is raised so handlers already read Transferring as
                    // true.
                    Transferring = true;
                    if (WebStoreTransferStarted != null)
                    {
                        // Handlers run while the list lock is held. A handler must not wait on
                        // another thread that needs this lock.
                        WebStoreTransferStarted(this, new WebStoreTransferStartedEventArgs());
                    }
                }

                // Started only after the worker is subscribed and added. A worker that stops at
                // once still finds itself in the list, and the count stays balanced.
                newWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Listens for events when a web store starts transferring.  This is for the background process and not the model
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void newWorker_WebStoreWorkerItemDownloadStarted(object sender, WebStoreWorkerItemDownloadStartedEventArgs e)
        {
            // Worker events are raised again with the processor as sender, so subscribers never
            // get a reference to the worker itself.
            if (WebStoreItemTransferStarted != null)
            {
                WebStoreItemTransferStarted(this, new WebStoreItemTransferStartedEventArgs(e.ModelID));
            }
        }

        /// <summary>
        /// Listens for events when a web store raises status events when transferring.  This is for the background process and not the model
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void newWorker_WebStoreWorkerItemDownloadStatus(object sender, WebStoreWorkerItemDownloadStatusEventArgs e)
        {
            if (WebStoreItemTransferStatus != null)
            {
                WebStoreItemTransferStatus(this, new WebStoreItemTransferStatusEventArgs(e.ModelID, e.Total, e.Progress));
            }
        }

        /// <summary>
        /// Listens for events when a web store stops transferring.  This is for the background process and not the model
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void newWorker_WebStoreWorkerItemDownloadStopped(object sender, WebStoreWorkerItemDownloadStoppedEventArgs e)
        {
            if (WebStoreItemTransferStopped != null)
            {
                WebStoreItemTransferStopped(this, new WebStoreItemTransferStoppedEventArgs(e.ModelID, e.Success, e.AutoInstall));

            }

            // Runs after the item stopped event, so subscribers see the item stop before the
            // overall WebStoreTransferStopped.
            OnWorkerCompleted(sender);
        }

        /// <summary>
        /// Handle worker thread completed.
        /// </summary>
        /// <param name="sender"></param>
        private void OnWorkerCompleted(object sender)
        {
            lock (_webStoreDownloadWorkerList)
            {
                // The sender must be a WebStoreDownloadWorker, or the cast throws.
                WebStoreDownloadWorker worker = (WebStoreDownloadWorker)sender;
                // Removing a newly built delegate works because delegates compare equal by target
                // and method. Unsubscribing drops the worker's references back to this singleton.
                worker.WebStoreWorkerItemDownloadStarted -= new EventHandler<WebStoreWorkerItemDownloadStartedEventArgs>(newWorker_WebStoreWorkerItemDownloadStarted);
                worker.WebStoreWorkerItemDownloadStatus -= new EventHandler<WebStoreWorkerItemDownloadStatusEventArgs>(newWorker_WebStoreWorkerItemDownloadStatus);
                worker.WebStoreWorkerItemDownloadStopped -= new EventHandler<WebStoreWorkerItemDownloadStoppedEventArgs>(newWorker_WebStoreWorkerItemDownloadStopped);

                // This removes a single entry. That is enough because StartWorkerIfNeeded never
                // adds two workers for the same model ID.
                _webStoreDownloadWorkerList.Remove(worker);
                if (_webStoreDownloadWorkerList.Count == 0)
                {
                    // Cleared before the stopped event, so handlers read Transferring as false. A
                    // later StartWorkerIfNeeded call starts a new busy period.
                    Transferring = false;
                    if (WebStoreTransferStopped != null)
                    {
                        WebStoreTransferStopped(this, new WebStoreTransferStoppedEventArgs());
                    }
                }
            }
        }
    }

    /// <summary>
    /// WebStore Transfer Started EventArgs declaration.
    /// </summary>
    public class WebStoreTransferStartedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// WebStore Transfer Stopped EventArgs Declaration.
    /// </summary>
    public class WebStoreTransferStoppedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// WebStore Item Transfer Started EventArgs declaration.
    /// </summary>
    public class WebStoreItemTransferStartedEventArgs : EventArgs
    {
        /// <summary>
        /// ID of item that started updating.
        /// </summary>
        public long ModelID { get; set; }

        /// <summary>
        /// constructor set model id.
        /// </summary>
        /// <param name="modelID"></param>
        public WebStoreItemTransferStartedEventArgs(long modelID)
        {
            ModelID = modelID;
        }
    }

    /// <summary>
    /// WebStore Item Transfer Status EventArgs Declaration
    /// </summary>
    public class WebStoreItemTransferStatusEventArgs : EventArgs
    {
        /// <summary>
        /// ID of the item that is updating
        /// </summary>
        public long ModelID { get; set; }

        /// <summary>
        /// Total size of the item
        /// </summary>
        public int Total { get; set; }

        /// <summary>
        /// Current progress of the item.
        /// </summary>
        public int Progress { get; set; }

        /// <summary>
        /// constructor sets properties.
        /// </summary>
        /// <param name="modelID"></param>
        /// <param name="total"></param>
        /// <param name="progress"></param>
        public WebStoreItemTransferStatusEventArgs(long modelID, int total, int progress)
        {
            ModelID = modelID;
            Total = total;
            Progress = progress;
        }
    }

    /// <summary>
    /// WebStore Item Transfer Stopped EventArgs Declaration
    /// </summary>
    public class WebStoreItemTransferStoppedEventArgs : EventArgs
    {
        /// <summary>
        /// ID of the model as it was created in the database.
        /// </summary>
        public long ModelID { get; set; }

        /// <summary>
        /// Whether the process was successful or not.
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// Whether we are automatically installing or if we are just downloading.
        /// </summary>
        public bool AutoInstall { get; set; }

        /// <summary>
        /// Constructor initializes values.
        /// </summary>
        /// <param name="modelID"></param>
        /// <param name="success"></param>
        /// <param name="autoInstall"></param>
        public WebStoreItemTransferStoppedEventArgs(long modelID, bool success, bool autoInstall)
        {
            ModelID = modelID;
            Success = success;
            AutoInstall = autoInstall;
        }
    }

}
