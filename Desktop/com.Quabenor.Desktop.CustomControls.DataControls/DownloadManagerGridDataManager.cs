/*
 * Keeps a binding list of download rows for a grid view in step with the download manager database
 * table and with the web store query results. Initialize subscribes to the table's after-update
 * event, the query service's completion event and the download processor's transfer events, then
 * runs a first rebuild; Uninitialize removes those same subscriptions. Each rebuild in UpdateItems
 * builds a fresh list from database rows, merges in web store items by DownloadID, sorts it with
 * the supplied sorter and then swaps the bound list's contents on the grid's UI thread. Transfer
 * status events update progress on existing rows in place and refresh only the changed row. Both
 * the swap and the progress update lock the bound list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using com.Quabenor.Desktop.Controllers.WebStoreDownload;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Engine.TableManagers.Core;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Services;
using System.Windows.Forms;

namespace com.Quabenor.Desktop.CustomControls.DataControls
{
    class DownloadManagerGridDataManager
    {
        /// <summary>
        /// Rebuilds and row refreshes are moved onto this grid's thread through InvokeRequired and
        /// BeginInvoke.
        /// </summary>
        private LSGridView _gridView;
        private DownloadManagerGridDataSorter _gridViewSorter;

        /// <summary>
        /// The same list instance is returned for the manager's whole life, because rebuilds clear
        /// and refill it rather than replacing it, so a binding made once stays valid.
        /// </summary>
        public BindingList<DownloadManagerGridDataItem> GridDataList
        {
            get
            {
                return _gridDataList;
            }
        }
        /// <summary>
        /// Serves both as the bound contents and as the lock object shared by UpdateGridView and
        /// the transfer status handler.
        /// </summary>
        private BindingList<DownloadManagerGridDataItem> _gridDataList = new BindingList<DownloadManagerGridDataItem>();

        public DownloadManagerGridDataManager(LSGridView gridView, DownloadManagerGridDataSorter gridViewSorter)
        {
            _gridView = gridView;
            _gridViewSorter = gridViewSorter;
        }

        public void Initialize()
        {
            // Subscribing before the first UpdateItems means a table change during the initial
            // load still triggers another rebuild.
            DownloadManagerTable.CreateInstance().TableAfterUpdate += new TableAfterUpdateEvent<DownloadManagerModel>(DownloadManagerGridDataManager_TableAfterUpdate);

            UpdateItems();

            WebStoreQueryService.QueryCompleted += new EventHandler<WebStoreQueryService.QueryCompleteEventArgs>(WebStoreQueryService_QueryComplete);
            WebStoreDownloadProcessor.Instance.WebStoreItemTransferStarted += new EventHandler<WebStoreItemTransferStartedEventArgs>(Instance_WebStoreItemTransferStarted);
            WebStoreDownloadProcessor.Instance.WebStoreItemTransferStatus += new EventHandler<WebStoreItemTransferStatusEventArgs>(Instance_WebStoreItemTransferStatus);
            WebStoreDownloadProcessor.Instance.WebStoreItemTransferStopped += new EventHandler<WebStoreItemTransferStoppedEventArgs>(Instance_WebStoreItemTransferStopped);
        }


        public void Uninitialize()
        {
            // C# delegate removal matches on target and method, so these new delegates detach the
            // handlers that Initialize added.
            DownloadManagerTable.CreateInstance().TableAfterUpdate -= new TableAfterUpdateEvent<DownloadManagerModel>(DownloadManagerGridDataManager_TableAfterUpdate);

            WebStoreQueryService.QueryCompleted -= new EventHandler<WebStoreQueryService.QueryCompleteEventArgs>(WebStoreQueryService_QueryComplete);
            WebStoreDownloadProcessor.Instance.WebStoreItemTransferStarted -= new EventHandler<WebStoreItemTransferStartedEventArgs>(Instance_WebStoreItemTransferStarted);
            WebStoreDownloadProcessor.Instance.WebStoreItemTransferStatus -= new EventHandler<WebStoreItemTransferStatusEventArgs>(Instance_WebStoreItemTransferStatus);
            WebStoreDownloadProcessor.Instance.WebStoreItemTransferStopped -= new EventHandler<WebStoreItemTransferStoppedEventArgs>(Instance_WebStoreItemTransferStopped);
        }


        public void UpdateItems()
        {
            // Building into a separate list leaves the bound list untouched until the complete,
            // sorted result is ready.
            List<DownloadManagerGridDataItem> newGridDataList = new List<DownloadManagerGridDataItem>();

            // Get all items from the download manager database table
            List<DownloadManagerModel> downloadManagerDatabaseItems = GetDatabaseItems();
            foreach (DownloadManagerModel item in downloadManagerDatabaseItems)
            {
                DownloadManagerGridDataItem downloadManagerGridDataItem = new DownloadManagerGridDataItem(item);

                newGridDataList.Add(downloadManagerGridDataItem);

                // Rows stored as Transferring are flagged at once, so they show as in progress
                // before any status event arrives.
                if (item.TransferStatus == DownloadManagerModel.TransferStatusType.Transferring)
                {
                    downloadManagerGridDataItem.Transferring = true;
                }
            }

            // Clear pen cache because pens may have been registered
            PenTable.GetAllPens();

            // Go through all available items from the web storefront and match with current items in the grid
            // First check for user settings
            List<WebStoreQueryService.WebStoreQueryItem> downloads = null;
            // The ShowAllDownloads user setting chooses between the unfiltered and the filtered
            // web store lists.
            if (DesktopSettings.UserSettings.Instance.ApplicationManager.ShowAllDownloads)
            {
                downloads = WebStoreQueryService.UnfilteredAvailableItems;                
            }
            else
            {
                downloads = WebStoreQueryService.AvailableItems;
            }
            // Merge by DownloadID. For example, database rows 7 and 9 with web store items 9 and
            // 12 give row 9 updated through SetData plus a new row 12, so three rows go to the
            // sorter. The inner loop does not break, so every row sharing that DownloadID is
            // merged.
            foreach (WebStoreQueryService.WebStoreQueryItem queryItem in downloads)
            {
                bool itemFound = false;

                foreach (DownloadManagerGridDataItem downloadManagerGridDataItem in newGridDataList)
                {
                    if (downloadManagerGridDataItem.DownloadID == queryItem.DownloadID)
                    {
                        // Merge in existing information in the data item
                        downloadManagerGridDataItem.SetData(queryItem);
                        itemFound = true;
                    }
                }

                if (!itemFound)
                {
                    // Construct a new one and place within the grid
                    DownloadManagerGridDataItem downloadManagerGridDataItem = new DownloadManagerGridDataItem(queryItem);
                    newGridDataList.Add(downloadManagerGridDataItem);
                }
            }

            UpdateGridView(_gridViewSorter.Sort(newGridDataList));
        }


        /// <summary>
        /// Takes a complete replacement list and moves it into the bound list on the grid's thread.
        /// </summary>
        private void UpdateGridView(List<DownloadManagerGridDataItem> newGridDataList)
        {
            // Off the UI thread the method posts itself through BeginInvoke and returns at once,
            // so the swap happens later on the grid's thread.
            if (_gridView.InvokeRequired)
            {
                _gridView.BeginInvoke(new MethodInvoker(delegate
                        {
                            UpdateGridView(newGridDataList);
                        }));
                return;
            }


            // Clear followed by one Add per item raises a change for each item, and the lock keeps
            // the status handler from scanning the list while it is half filled.
            lock (_gridDataList)
            {
                _gridDataList.Clear();

                foreach(DownloadManagerGridDataItem item in newGridDataList)
                {
                    _gridDataList.Add(item);
                }
            }
        }


        private List<DownloadManagerModel> GetDatabaseItems()
        {
            List<DownloadManagerModel> downloadManagerItems = DownloadManagerTable.SelectAllItems();

            return downloadManagerItems;
        }


        /// <summary>
        /// Every completed web store query triggers a full rebuild.
        /// </summary>
        private void WebStoreQueryService_QueryComplete(object sender, WebStoreQueryService.QueryCompleteEventArgs e)
        {
            UpdateItems();
        }

        /// <summary>
        /// Every change to the download manager table also triggers a full rebuild.
        /// </summary>
        private void DownloadManagerGridDataManager_TableAfterUpdate(AfterUpdateEventArguments<DownloadManagerModel> updateArguments)
        {
            UpdateItems();
        }

        private void Instance_WebStoreItemTransferStarted(object sender, WebStoreItemTransferStartedEventArgs e)
        {
        }

        private void Instance_WebStoreItemTransferStatus(object sender, WebStoreItemTransferStatusEventArgs e)
        {
            // The matching row is found by ModelID, not by DownloadID.
            lock (_gridDataList)
            {
                foreach (DownloadManagerGridDataItem item in _gridDataList)
                {
                    if (item.ModelID == e.ModelID)
                    {
                        // When the new byte counts leave TransferPercent unchanged, no refresh is
                        // raised, so rows redraw only when the percent changes; this return leaves
                        // both the loop and the lock.
                        int oldPercent = item.TransferPercent;
                        item.TransferBytesCurrent = e.Progress;
                        item.TransferBytesTotal = e.Total;
                        item.Transferring = true;
                        if (item.TransferPercent == oldPercent)
                        {
                            // No need to refresh
                            return;
                        }
                        else
                        {
                            if (_gridDataList.Contains(item))
                            {
                                // Directly signal the binding list that the item has changed so it can be refreshed 
                                {
                                    // The index is taken now and used later by the posted
                                    // delegate.
                                    int index = _gridDataList.IndexOf(item);
                                    MethodInvoker mi = delegate
                                    {
                                        _gridDataList.ResetItem(index);
                                    };
                                    // Off the UI thread the ResetItem call is posted and the loop
                                    // ends; on the UI thread execution falls through to the direct
                                    // call below.
                                    if (_gridView.InvokeRequired)
                                    {
                                        _gridView.BeginInvoke(mi);
                                        break;
                                    }
                                }
                                // On the UI thread ResetItem is called directly, and any exception
                                // it throws is swallowed.
                                try
                                {
                                    _gridDataList.ResetItem(_gridDataList.IndexOf(item));
                                }
                                catch { }
                                break;
                            }
                            else
                            {
                                // The grid must have already been updated to a more recent state that doesn't contain this item
                                // so we have nothing to do
                                break;
                            }
                        }
                    }
                }
            }
        }

        private void Instance_WebStoreItemTransferStopped(object sender, WebStoreItemTransferStoppedEventArgs e)
        {
            // Do nothing
        }
    }
}
