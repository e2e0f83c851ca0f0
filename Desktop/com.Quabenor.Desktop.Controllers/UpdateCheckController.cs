using System;
using System.Collections.Generic;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Services;
using System.Threading;
using com.Quabenor.Desktop.Utilities.Threads;
using com.Quabenor.Desktop.DesktopSettings;
using com.Quabenor.Desktop.Views.Dialogs;
using com.Quabenor.Desktop.Resources.Strings;
using System.Windows.Forms;
using com.Quabenor.Desktop.Controllers.WebStoreDownload;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Database.Models;

namespace com.Quabenor.Desktop.Controllers
{
    class UpdateCheckController
    {
        #region Data Members

        // log category
        private const string _logCategory = "UpdateCheckController";

        // Object to ensure only one check for update method is executing at any one time
        private static object _updateCheckLock = new Object();

        private static object _initialized = false;

        private static readonly UpdateCheckController _instance = new UpdateCheckController();

        // Count of the async checking currently active - only raise started/completed events if this is 1 or 0
        private object _updateCheckCount = 0;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static UpdateCheckController Instance
        {
            get
            {
                return _instance;
            }
        }
        #endregion

        #region Events and Event Handlers

        /// <summary>
        /// Event is raised when the the update check has started.  Only one or none of these events will be raised depending on whether another
        /// asyn update check is currently active.
        /// </summary>
        public event EventHandler UpdateCheckStarted;

        /// <summary>
        /// Event is raised when the the update check has completed.  Only one or none of these events will be raised depending on whether another
        /// asyn update check is currently active.
        /// </summary>
        public event EventHandler UpdateCheckCompleted;

        /// <summary>
        /// Event is raised when a new desktop application was found.
        /// </summary>
        private event EventHandler<DesktopDownloadAvailableEventArgs> DesktopDownloadAvailable;

        /// <summary>
        /// Event is raised when new pen software was found (wither firmware or pen apps)
        /// </summary>
        private event EventHandler<PenDownloadAvailableEventArgs> PenDownloadAvailable;

        #endregion

        #region Public Methods

        /// <summary>
        /// Constructor.
        /// </summary>
        private UpdateCheckController()
        {
        }

        /// <summary>
        /// Initializes the update check manager
        /// </summary>
        public void InitializeController()
        {
            lock (_initialized)
            {
                if (!(bool)_initialized)
                {
                    _initialized = true;

                    // subscribe to query events
                    DesktopUpdateQueryService.QueryStarted += new EventHandler(DesktopUpdateQueryService_QueryStarted);
                    DesktopUpdateQueryService.QueryCompleted += new EventHandler<DesktopUpdateQueryService.UpdateCheckCompleteEventArgs>(DesktopUpdateQueryService_QueryCompleted);
                    WebStoreQueryService.QueryStarted += new EventHandler(WebStoreQueryService_QueryStarted);
                    WebStoreQueryService.QueryCompleted += new EventHandler<WebStoreQueryService.QueryCompleteEventArgs>(WebStoreQueryService_QueryCompleted);

                    UpdateCheckStarted += new EventHandler(UpdateCheckController_UpdateCheckStarted);
                    UpdateCheckCompleted += new EventHandler(UpdateCheckController_UpdateCheckCompleted);
                    DesktopDownloadAvailable += new EventHandler<DesktopDownloadAvailableEventArgs>(UpdateCheckController_DesktopDownloadAvailable);
                    PenDownloadAvailable += new EventHandler<PenDownloadAvailableEventArgs>(UpdateCheckController_PenDownloadAvailable);

                    Logger.LogCategory("UpdateCheckController Initialized", _logCategory);
                }

            }
        }

        public void CheckForUpdates(bool async, bool showAll, bool showWebError, bool showUpToDateMessage)
        {
            if (async)
            {
                ThreadPriority priority = ThreadPriority.BelowNormal;

                CurrentCultureThreadPool.CultureQueueUserWorkItem(delegate(Object state)
                {
                    CheckForUpdates(false, showAll, showWebError, showUpToDateMessage);
                }, priority);
            }
            else
            {
                if (UserSettings.Instance.Debug.SkipCheckForDesktopUpdate)
                {
                    CheckForPenDownloadAsync(showAll, showWebError);
                }
                else
                {

                    UpdateCheckResults queryResults = CheckForUpdatesFunc(showAll, showWebError);
                    if (queryResults.DesktopResults.Results.UpdateAvailable)
                    {
                        // raise event
                        OnDesktopDownloadAvailable(queryResults.DesktopResults);

                    }
                    else if (queryResults.PenResults != null && queryResults.PenResults.Results.AvailableItems.Count > 0)
                    {
                        // raise event
                        OnPenDownloadAvailable(queryResults.PenResults);

                    }

                    if (queryResults.PenResults != null)
                    {
                        if ((showUpToDateMessage == true) &&
                            (queryResults.DesktopResults.Results.UpdateAvailable == false) &&
                            (queryResults.PenResults.Results.AvailableItems.Count < 1))
                        {
                            StandardDialog.Show(Strings.SOFTWARE_UPTODATE, MessageBoxButtons.OK, MainForm.Instance, "");
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Checks for updates func.
        /// </summary>
        /// <returns></returns>
        private UpdateCheckResults CheckForUpdatesFunc(bool showAll, bool showWebError)
        {
            // lock object to share ressource
            lock (_updateCheckLock)
            {
                DesktopDownloadCheckResults desktopResults = CheckForDesktopDownload();

                if (desktopResults.Results.UpdateCheckSucceeded == false)
                {
                    if (showWebError)
                    {
                        StandardDialog.Show(Strings.WEB_ERROR_CHECKING_FOR_UPDATES, MessageBoxButtons.OK, MainForm.Instance, "");
                    }

                    return new UpdateCheckResults(desktopResults, null);
                }

                // user has to update desktop first - don't do any pen updates
                if (desktopResults.Results.UpdateAvailable == true)
                {
                    return new UpdateCheckResults(desktopResults, null);
                }

                // check for pen 
                PenDownloadCheckResults penResults = CheckForPenDownload(showAll);

                if (penResults.Results.WebError == true)
                {
                    if (showWebError)
                    {
                        // we'll still send up the desktop results if there is an error in the pen results
                        StandardDialog.Show(Strings.WEB_ERROR_CHECKING_FOR_UPDATES, MessageBoxButtons.OK, MainForm.Instance, "");

                        return new UpdateCheckResults(desktopResults, penResults);
                    }

                }

                return new UpdateCheckResults(desktopResults, penResults);
            }
        }

        /// <summary>
        /// Checks for desktop download async.
        /// </summary>
        public void CheckForDesktopDownloadAsync(bool showWebError)
        {
            // check for update in a different thread
            CurrentCultureThreadPool.CultureQueueUserWorkItem(delegate(Object state)
            {
                DesktopDownloadCheckResults results = CheckForDesktopDownload();

                if (results.Results.UpdateCheckSucceeded == false)
                {
                    if (showWebError)
                    {
                        StandardDialog.Show(Strings.WEB_ERROR_CHECKING_FOR_UPDATES, MessageBoxButtons.OK, MainForm.Instance, "");

                        return;
                    }
                }

                if (results.Results.UpdateAvailable == true)
                {
                    // raise event
                    OnDesktopDownloadAvailable(results);
                }
            }, ThreadPriority.BelowNormal);
        }

        /// <summary>
        /// Checks for desktop download.
        /// </summary>
        /// <returns></returns>
        public DesktopDownloadCheckResults CheckForDesktopDownload()
        {
            DesktopDownloadCheckResults checkResults;

            // lock object to share ressource
            lock (_updateCheckLock)
            {
                DesktopUpdateQueryService.UpdateCheckResults results = DesktopUpdateQueryService.CheckForDesktopUpdate();

                checkResults = new DesktopDownloadCheckResults(results);
            }

            return checkResults;
        }


        /// <summary>
        /// Shows the download available UI async.
        /// </summary>
        public void CheckForPenDownloadAsync(bool showAll, bool showWebError)
        {
            // check for update in a different thread
            CurrentCultureThreadPool.CultureQueueUserWorkItem(delegate(Object state)
            {
                PenDownloadCheckResults results = CheckForPenDownload(showAll);
                if (results.Results.WebError)
                {
                    if (showWebError)
                    {
                        StandardDialog.Show(Strings.WEB_ERROR_CHECKING_FOR_UPDATES, MessageBoxButtons.OK, MainForm.Instance, "");

                        return;
                    }
                }

                if (results.Results.AvailableItems.Count > 0)
                {
                    // raise event
                    OnPenDownloadAvailable(results);
                }
            }, ThreadPriority.BelowNormal);
        }

        /// <summary>
        /// Checks for pen and pen software download.
        /// </summary>
        /// <returns></returns>
        public PenDownloadCheckResults CheckForPenDownload(bool showAll)
        {
            PenDownloadCheckResults checkResults;

            // lock object to share ressource
            lock (_updateCheckLock)
            {
                WebStoreQueryService.QueryCompleteResults results = null;

                results = WebStoreQueryService.QueryForAvailableItems();


                if (results.WebError)
                {
                    return new PenDownloadCheckResults(results);

                }

                results = GetFilteredAvailablePenDownloadResults(results, showAll);


                checkResults = new PenDownloadCheckResults(results);
            }

            return checkResults;
        }


        private WebStoreQueryService.QueryCompleteResults GetFilteredAvailablePenDownloadResults(WebStoreQueryService.QueryCompleteResults queryResults, bool showAll)
        {
            List<WebStoreQueryService.WebStoreQueryItem> filteredItems = new List<WebStoreQueryService.WebStoreQueryItem>();
            List<AvailableDownloadModel> newDownloads = new List<AvailableDownloadModel>();

            if (queryResults != null && queryResults.AvailableItems != null)
            {
                foreach (WebStoreQueryService.WebStoreQueryItem item in queryResults.AvailableItems)
                {
                    if (item.IsSystemItem)
                    {
                        // filter out items that are currently being downloaded
                        DownloadManagerModel downloadManagerModel = DownloadManagerTable.SelectByDownloadGUID(item.DownloadFileGUID);

                        if (downloadManagerModel == null)
                        {
                            // add this item since either we do not know about it or it has not been downloaded and 
                            // installed yet.
                            filteredItems.Add(item);
                        }
                    }
                    else
                    {
                        // filter out items that are currently being downloaded
                        DownloadManagerModel downloadManagerModel = DownloadManagerTable.SelectByDownloadGUID(item.DownloadFileGUID);

                        if (downloadManagerModel == null)
                        {
                            // this is not downloading.  Keep track of the new notebooks available.
                            bool found = false;
                            List<AvailableDownloadModel> foundDownloadList = AvailableDownloadTable.CreateInstance().GetAllItems();
                            foreach (AvailableDownloadModel model in foundDownloadList)
                            {
                                if (item.DownloadFileGUID == model.DownloadGUID)
                                {
                                    found = true;
                                    break;
                                }
                            }

                            if ((found == true) && (showAll != false))
                            {
                                filteredItems.Add(item);
                            }
                            else if (found == false)
                            {
                                filteredItems.Add(item);

                                // add this item to the database
                                AvailableDownloadModel newItem = AvailableDownloadTable.CreateInstance().CreateRow();
                                newItem.DownloadGUID = item.DownloadFileGUID;
                                newItem.DownloadID = item.DownloadID;
                                newItem.Version = item.DownloadVersion;

                                newDownloads.Add(newItem);
                            }
                        }
                    }
                }

                // To reduce the number of times the database is accessed for updates, collect the items 
                // created and add them in a batch.
                if (newDownloads.Count > 0)
                {
                    AvailableDownloadTable.CreateInstance().UpdateItems(newDownloads);
                }
            }

            return new WebStoreQueryService.QueryCompleteResults(filteredItems, false);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Called to raise the DesktopDownloadAvailable event.
        /// </summary>
        /// <param name="results">The results.</param>
        private void OnDesktopDownloadAvailable(DesktopDownloadCheckResults results)
        {
            EventHandler<DesktopDownloadAvailableEventArgs> eventHandler = DesktopDownloadAvailable;

            if (eventHandler != null)
            {
                eventHandler(null, new DesktopDownloadAvailableEventArgs(results));
            }
        }

        /// <summary>
        /// Onds the pen download available.
        /// </summary>
        /// <param name="results">The results.</param>
        private void OnPenDownloadAvailable(PenDownloadCheckResults results)
        {
            EventHandler<PenDownloadAvailableEventArgs> eventHandler = PenDownloadAvailable;

            if (eventHandler != null)
            {
                eventHandler(null, new PenDownloadAvailableEventArgs(results));
            }
        }

        /// <summary>
        /// Only raise this event if there are no other async update checks active
        /// </summary>
        private void OnUpdateCheckStarted()
        {
            lock (_updateCheckCount)
            {
                _updateCheckCount = (int)_updateCheckCount + 1;
                if ((int)_updateCheckCount == 1)
                {
                    EventHandler eventHandler = UpdateCheckStarted;
                    if (eventHandler != null)
                    {
                        eventHandler(null, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Only raise this event if there are no other async checks active
        /// </summary>
        private void OnUpdateCheckCompleted()
        {
            lock (_updateCheckCount)
            {
                _updateCheckCount = (int)_updateCheckCount - 1;
                if ((int)_updateCheckCount == 0)
                {
                    EventHandler eventHandler = UpdateCheckCompleted;
                    if (eventHandler != null)
                    {
                        eventHandler(null, new EventArgs());
                    }
                }
            }
        }


        private static int lastMessageTime = 0;

        /// <summary>
        /// Handles the UpdateCheckStarted event of the UpdateCheckController_ controller.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void UpdateCheckController_UpdateCheckStarted(object sender, EventArgs e)
        {
            CurrentCultureThreadPool.CultureQueueUserWorkItem(delegate(Object state)
            {
                if ((System.Environment.TickCount - lastMessageTime) > 3000)
                {
                    lastMessageTime = System.Environment.TickCount;
                    MainForm.StatusController.StatusMessageService.AddMessage(_logCategory, Strings.UPDATECHECK_CHECKING_MESSAGE, 1);
                }
            });
        }

        /// <summary>
        /// Handles the UpdateCheckCompleted event of the UpdateCheckController_ controller.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void UpdateCheckController_UpdateCheckCompleted(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Handles the DesktopDownloadAvailable event of the UpdateCheckController_ controller.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="com.Quabenor.Desktop.Controllers.UpdateCheckController.DesktopDownloadAvailableEventArgs"/> instance containing the event data.</param>
        private void UpdateCheckController_DesktopDownloadAvailable(object sender, DesktopDownloadAvailableEventArgs e)
        {
            if (StandardDialog.Show(Strings.UPDATECHECK_AVAILABLE_MESSAGE, MessageBoxButtons.OKCancel, MainForm.Instance, Strings.UPDATECHECK_AVAILABLE_TITLE) == DialogResult.OK)
            {
                System.Diagnostics.Process.Start(e.Results.URL);
            }
        }

        /// <summary>
        /// Handles the PenDownloadAvailable event of the UpdateCheckController_ controller.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="com.Quabenor.Desktop.Controllers.UpdateCheckController.PenDownloadAvailableEventArgs"/> instance containing the event data.</param>
        private void UpdateCheckController_PenDownloadAvailable(object sender, PenDownloadAvailableEventArgs e)
        {
            DownloadsAvailableDialog downloadAvailableDialog = new DownloadsAvailableDialog();

            // add all of the available downloads
            for (int i = 0; i < e.Results.AvailableItems.Count; i++)
            {
                downloadAvailableDialog.AddItem(e.Results.AvailableItems[i].Name, e.Results.AvailableItems[i]);
            }

            if (downloadAvailableDialog.Show(MainForm.Instance) == DialogResult.OK)
            {
                List<object> checkedDownloads = downloadAvailableDialog.GetCheckedItems();

                foreach (WebStoreQueryService.WebStoreQueryItem item in checkedDownloads)
                {
                    WebStoreDownloadController.DownloadItem(item.DownloadFileGUID, true);
                }
            }
        }

        /// <summary>
        /// Handles the QueryStarted event of the DesktopUpdateQueryService_ controller.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        void DesktopUpdateQueryService_QueryStarted(object sender, EventArgs e)
        {
            OnUpdateCheckStarted();
        }

        /// <summary>
        /// Handles the QueryCompleted event of the DesktopUpdateQueryService_ controller.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="com.Quabenor.Desktop.Services.DesktopUpdateQueryService.UpdateCheckCompleteEventArgs"/> instance containing the event data.</param>
        void DesktopUpdateQueryService_QueryCompleted(object sender, DesktopUpdateQueryService.UpdateCheckCompleteEventArgs e)
        {
            OnUpdateCheckCompleted();
        }

        /// <summary>
        /// Handles the QueryStarted event of the WebStoreQueryService_ controller.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        void WebStoreQueryService_QueryStarted(object sender, EventArgs e)
        {
            OnUpdateCheckStarted();
        }

        /// <summary>
        /// Handles the QueryCompleted event of the WebStoreQueryService_ controller.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="com.Quabenor.Desktop.Services.WebStoreQueryService.QueryCompleteEventArgs"/> instance containing the event data.</param>
        void WebStoreQueryService_QueryCompleted(object sender, WebStoreQueryService.QueryCompleteEventArgs e)
        {
            OnUpdateCheckCompleted();
        }

        #endregion

        #region Structs

        /// <summary>
        /// Combination of the results from a call to the CheckForUpdates method.
        /// </summary>
        public class UpdateCheckResults
        {
            public UpdateCheckResults(DesktopDownloadCheckResults desktopUpdateCheckResults, PenDownloadCheckResults penUpdateCheckResults)
            {
                DesktopResults = desktopUpdateCheckResults;
                PenResults = penUpdateCheckResults;
            }

            /// <summary>
            /// Gets the desktop results.
            /// </summary>
            /// <value>The desktop results.</value>
            public DesktopDownloadCheckResults DesktopResults
            {
                get;
                private set;
            }

            /// <summary>
            /// Gets the pen results.
            /// </summary>
            /// <value>The pen results.</value>
            public PenDownloadCheckResults PenResults
            {
                get;
                private set;
            }
        }

        /// <summary>
        /// Contains the results from a call to the CheckForDesktopDownload method.
        /// </summary>
        public class DesktopDownloadCheckResults
        {
            public DesktopDownloadCheckResults(DesktopUpdateQueryService.UpdateCheckResults results)
            {
                Results = results;
            }

            /// <summary>
            /// Gets the results.
            /// </summary>
            /// <value>The results.</value>
            public DesktopUpdateQueryService.UpdateCheckResults Results
            {
                get;
                private set;
            }
        }

        /// <summary>
        /// Contains the results from a call to the CheckForPenDownload method.
        /// </summary>
        public class PenDownloadCheckResults
        {
            public PenDownloadCheckResults(WebStoreQueryService.QueryCompleteResults results)
            {
                Results = results;
            }

            /// <summary>
            /// Gets the results.
            /// </summary>
            /// <value>The results.</value>
            public WebStoreQueryService.QueryCompleteResults Results
            {
                get;
                private set;
            }
        }
        #endregion

        #region Event Args

        /// <summary>
        /// DesktopDownloadAvailable event args.
        /// </summary>
        public class DesktopDownloadAvailableEventArgs : EventArgs
        {
            public DesktopDownloadAvailableEventArgs(DesktopDownloadCheckResults results)
            {
                Results = results.Results;
            }

            /// <summary>
            /// Gets the results.
            /// </summary>
            /// <value>The results.</value>
            public DesktopUpdateQueryService.UpdateCheckResults Results
            {
                get;
                private set;
            }

        }

        /// <summary>
        /// PenDownloadAvailable event args.
        /// </summary>
        public class PenDownloadAvailableEventArgs : EventArgs
        {
            public PenDownloadAvailableEventArgs(PenDownloadCheckResults results)
            {
                Results = results.Results;
            }

            public WebStoreQueryService.QueryCompleteResults Results
            {
                get;
                private set;
            }
        }
        #endregion
    }
}
