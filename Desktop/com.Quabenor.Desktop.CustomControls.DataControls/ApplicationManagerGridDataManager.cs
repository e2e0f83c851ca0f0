using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using com.Quabenor.Desktop.Database;
using com.Quabenor.Desktop.Database.Engine.TableManagers.Core;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Controllers.FileItemInstaller;
using com.Quabenor.Desktop.Utilities.Helpers;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Pen;
using System.Windows.Forms;

namespace com.Quabenor.Desktop.CustomControls.DataControls
{
    using VersionHelper = com.Quabenor.Desktop.Utilities.Helpers.VersionHelper;
    /// <summary>
    /// Manages a grid view of software bundle components for Firmware Update and Reload Current.
    /// </summary>
    class ApplicationManagerGridDataManager
    {
        const string _logCategory = "AppManager";

        private BindingList<ApplicationManagerGridDataItem> _gridDataList = new BindingList<ApplicationManagerGridDataItem>();
        private LSGridView _gridView = null;
        private ApplicationManagerGridDataSorter _gridViewSorter = null;
        private PenFileItemModel _transferringModel = null;
        private long _selectedPenID = -1;
        private int _lastEventTime;

        /// <summary>
        /// The data for each row of the grid.
        /// </summary>
        public BindingList<ApplicationManagerGridDataItem> GridDataList
        {
            get
            {
                return _gridDataList;
            }
        }

        /// <summary>
        /// Constructor requires reference to the object that will display the data.
        /// </summary>
        /// <param name="gridView"></param>
        public ApplicationManagerGridDataManager(LSGridView gridView, ApplicationManagerGridDataSorter gridViewSorter)
        {
            _gridView = gridView;
            _gridViewSorter = gridViewSorter;
        }

        /// <summary>
        /// Initialize data and events
        /// </summary>
        public void Initialize()
        {
            PenFileItemTable.CreateInstance().TableAfterUpdate += new TableAfterUpdateEvent<PenFileItemModel>(PenFileItemTable_TableAfterUpdate);
            FileItemTable.CreateInstance().TableAfterUpdate += new TableAfterUpdateEvent<FileItemModel>(FileItemTable_TableAfterUpdate);

            PenService.PenUndocked += new EventHandler<PenService.PenUndockedEventArgs>(PenService_PenUndocked);
            PenService.PenDockedAndVerified += new EventHandler<PenService.PenDockedAndVerifiedEventArgs>(PenService_PenDockedAndVerified);

            UpdateItems();

            FileItemInstallerProcessor.Instance.PenQueueItemTransferStarted += new EventHandler<PenQueueItemTransferStartedEventArgs>(Instance_PenQueueItemTransferStarted);
            FileItemInstallerProcessor.Instance.PenQueueItemTransferStatus += new EventHandler<PenQueueItemTransferStatusEventArgs>(Instance_PenQueueItemTransferStatus);
            FileItemInstallerProcessor.Instance.PenQueueItemTransferStopped += new EventHandler<PenQueueItemTransferStoppedEventArgs>(Instance_PenQueueItemTransferStopped);
        }

        public void Uninitialize()
        {
            PenService.PenUndocked -= new EventHandler<PenService.PenUndockedEventArgs>(PenService_PenUndocked);
            PenService.PenDockedAndVerified -= new EventHandler<PenService.PenDockedAndVerifiedEventArgs>(PenService_PenDockedAndVerified);
            FileItemTable.CreateInstance().TableAfterUpdate -= new TableAfterUpdateEvent<FileItemModel>(FileItemTable_TableAfterUpdate);
            PenFileItemTable.CreateInstance().TableAfterUpdate -= new TableAfterUpdateEvent<PenFileItemModel>(PenFileItemTable_TableAfterUpdate);
            FileItemInstallerProcessor.Instance.PenQueueItemTransferStarted -= new EventHandler<PenQueueItemTransferStartedEventArgs>(Instance_PenQueueItemTransferStarted);
            FileItemInstallerProcessor.Instance.PenQueueItemTransferStatus -= new EventHandler<PenQueueItemTransferStatusEventArgs>(Instance_PenQueueItemTransferStatus);
            FileItemInstallerProcessor.Instance.PenQueueItemTransferStopped -= new EventHandler<PenQueueItemTransferStoppedEventArgs>(Instance_PenQueueItemTransferStopped);
        }

        private void PenService_PenUndocked(object sender, PenService.PenUndockedEventArgs e)
        {
            if (e.PenID == _selectedPenID)
            {
                UpdateItems();
            }
        }

        private void PenService_PenDockedAndVerified(object sender, PenService.PenDockedAndVerifiedEventArgs e)
        {
            if (e.PenID == _selectedPenID)
            {
                UpdateItems();
            }
        }

        private void Instance_PenQueueItemTransferStarted(object sender, PenQueueItemTransferStartedEventArgs e)
        {
            if (_selectedPenID != e.PenID)
            {
                return;
            }

            _transferringModel = null;
        }

        private void Instance_PenQueueItemTransferStatus(object sender, PenQueueItemTransferStatusEventArgs e)
        {
            // This is for updating the progress bar
            lock (_gridDataList)
            {
                if (_selectedPenID != e.PenID)
                {
                    return;
                }

                int now = Environment.TickCount;
                _lastEventTime = now;

                // we need to get info about what we are transferring
                // the transfer info is only given by app id and pen of the transfer
                if (_transferringModel == null)
                {
                    _transferringModel = GetPenAppsDatabaseItemForPenAndApp(e.PenAppID, e.PenID);
                    if (_transferringModel == null)
                    {
                        return;
                    }
                }

                // find the application being transferred by its group name
                foreach (ApplicationManagerGridDataItem item in _gridDataList)
                {
                    if (item.GroupName == _transferringModel.GroupName)
                    {
                        int oldPercent = item.TransferPercent;
                        
                        // store the transferred bytes so we can calculate percent
                        item.TransferBytesCurrent = (ulong)e.BytesTransferred;

                        // make sure we are tagged as transferring
                        item.TransferStatus = PenFileItemModel.TransferStatusType.Transferring;

                        // only refresh if the percent changed
                        if (item.TransferPercent == oldPercent)
                        {
                            return;
                        }

                        if (_gridView.InvokeRequired)
                        {
                            int index = _gridDataList.IndexOf(item);
                            _gridView.BeginInvoke((MethodInvoker)delegate { _gridDataList.ResetItem(index); });
                        }
                        else
                        {
                            _gridDataList.ResetItem(_gridDataList.IndexOf(item));
                        }
                    }
                }
            }
        }

        private void Instance_PenQueueItemTransferStopped(object sender, PenQueueItemTransferStoppedEventArgs e)
        {
            if (_selectedPenID != e.PenID)
            {
                return;
            }
        }

        private void PenFileItemTable_TableAfterUpdate(AfterUpdateEventArguments<PenFileItemModel> updateArguments)
        {
            try
            {
                UpdateItems();
            }
            catch (Exception exc)
            {
                Logger.LogCategory("ApplicationManagerGridDataManager.PenFileItemTable_TableAfterUpdate: " + exc.Message, "EventHandlerException");
            }
        }

        private void FileItemTable_TableAfterUpdate(AfterUpdateEventArguments<FileItemModel> updateArguments)
        {
            try
            {
                UpdateItems();
            }
            catch (Exception exc)
            {
                Logger.LogCategory("ApplicationManagerGridDataManager.FileItemTable_TableAfterUpdate: " + exc.Message, "EventHandlerException");
            }
        }

        /// <summary>
        /// Updates the items on the grid.  Items contains a summary of the FileItems
        /// related to the installing of applications.
        /// </summary>
        public void UpdateItems()
        {
            List<ApplicationManagerGridDataItem> newGridDataList = new List<ApplicationManagerGridDataItem>();

            if (_selectedPenID < 0)
            {
                UpdateGridView(new List<ApplicationManagerGridDataItem>());
                return;
            }

            // First get the pen model to know what pen, locale, etc.
            PenModel penModel = PenTable.CreateInstance().GetRow(_selectedPenID);
            int penType = penModel.PenType;
            string locale = penModel.PenLocale;

            // Now we have the pen type and locale, we can iterate through all possible components for this pen type and to create our collection of
            // grid data items
            List<FileItemModel> fileItemModels = FileItemTable.SelectByPenTypeAndLocale(penType, locale);

            ApplicationManagerGridDataItem item = null;
            foreach (FileItemModel itemModel in fileItemModels)
            {
                if (itemModel.SystemGroup || FirmwareVerificationService.VerifyFirmwareVersion(_selectedPenID) == FirmwareVerificationResult.FirmwareGood)
                {
                    if (itemModel.TransferAction == FileItemModel.TransferActionType.Removing)
                    {
                        // This item needs to be deleted from the pen therefore check if this item is installed on the pen
                        // If this item is installed on the pen, then only add this item the list of items to be displayed in the UI
                        PenFileItemModel penFileItem = PenFileItemTable.GetInstalledPenletByPenAndGUID(penModel.ID, itemModel.GUID);
                        if (penFileItem == null)
                        {
                            continue;
                        }
                    }

                    item = null;
                    foreach (ApplicationManagerGridDataItem previousItem in newGridDataList)
                    {
                        if (itemModel.GroupName == previousItem.GroupName)
                        {
                            item = previousItem;
                            break;
                        }
                    }

                    if (item == null)
                    {
                        // If this file model doesn't exist in our new list of items, 
                        item = new ApplicationManagerGridDataItem(_selectedPenID, itemModel.GroupName, itemModel.GroupVersion);
                        item.GroupVersion = string.Empty;
                        item.IsSystem = itemModel.SystemGroup;
                        item.LocalGroupVersion = itemModel.GroupVersion;
                        item.Locked = itemModel.Locked;
                        item.Private = itemModel.Private;
                        newGridDataList.Add(item);

                        item.LocalSize = itemModel.Size;
                    }
                    else
                    {
                        // If the file model exists already, increment the local and component files counts
                        if (itemModel.SystemGroup)
                        {
                            item.IsSystem = true;
                        }

                        item.LocalSize += itemModel.Size;

                        if (VersionHelper.GetVersionFromString(itemModel.GroupVersion) > VersionHelper.GetVersionFromString(item.LocalGroupVersion))
                        {
                            item.LocalGroupVersion = itemModel.GroupVersion;
                        }

                        if (itemModel.Locked)
                        {
                            item.Locked = true;
                        }

                        if (itemModel.Private)
                        {
                            item.Private = true;
                        }
                    }
                }
            }

            // Next, iterate through any PenFileItem related to this pen in the DB and update our grid items.
            List<PenFileItemModel> penFileItemModels = PenFileItemTable.GetPenFileItemsByPen(_selectedPenID);
            foreach (PenFileItemModel itemModel in penFileItemModels)
            {
                // Look for the matching application name
                item = null;
                foreach (ApplicationManagerGridDataItem previousItem in newGridDataList)
                {
                    if (itemModel.PenID == previousItem.PenDatabaseID && itemModel.GroupName == previousItem.GroupName)
                    {
                        item = previousItem;
                        break;
                    }
                }

                if (item == null)
                {
                    // If this file model doesn't exist in our new list of items, 
                    item = new ApplicationManagerGridDataItem(itemModel.PenID, itemModel.GroupName, itemModel.GroupVersion);
                    newGridDataList.Add(item);
                }
                if (itemModel.FileType != BaseFileItemModel.FileTypes.PrintablePaperProduct)
                {
                    item.Size += itemModel.Size;
                }

                if (!string.IsNullOrEmpty(itemModel.GroupVersion))
                {
                    // If this version is lower than the current version, update it.
                    if (string.IsNullOrEmpty(item.GroupVersion) || VersionHelper.GetVersionFromString(itemModel.GroupVersion) < VersionHelper.GetVersionFromString(item.GroupVersion))
                    {
                        //IMPORTANT: We remain setting the version value to be the lowest version in the group
                        item.GroupVersion = itemModel.GroupVersion;
                    }
                }
                else
                {
                    item.GroupVersion = "0.0";
                }

                if (itemModel.SystemGroup)
                {
                    item.IsSystem = true;
                }

                if (itemModel.Locked)
                {
                    item.Locked = true;
                }

                if (itemModel.Private)
                {
                    item.Private = true;
                }

                // Calculate this piece of the transfer size.
                if (itemModel.TransferAction == FileItemModel.TransferActionType.Adding ||
                    itemModel.TransferAction == FileItemModel.TransferActionType.Updating)
                {
                    FileItemModel model = FileItemTable.SelectByGuidAndPenTypeAndLocale(itemModel.GUID, itemModel.PenType, itemModel.Locale);
                    if (model != null)
                    {
                        item.TransferBytesTotal += model.Size;
                    }
                    if (itemModel.TransferStatus == PenFileItemModel.TransferStatusType.Completed)
                    {
                        item.TransferBytesCompleted += itemModel.Size;
                    }
                }

                // Calculate the transfer status
                if (itemModel.TransferAction != FileItemModel.TransferActionType.None)
                {
                    switch (itemModel.TransferStatus)
                    {
                        case PenFileItemModel.TransferStatusType.Transferring:
                            item.TransferStatus = PenFileItemModel.TransferStatusType.Transferring;
                            break;
                        case PenFileItemModel.TransferStatusType.Pending:
                            {
                                // Don't update from InProgress
                                if (item.TransferStatus != PenFileItemModel.TransferStatusType.Transferring)
                                {
                                    item.TransferStatus = PenFileItemModel.TransferStatusType.Pending;
                                }
                            }
                            break;
                        case PenFileItemModel.TransferStatusType.Aborted:
                            {
                                // Don't update from InProgress or Pending
                                if (item.TransferStatus != PenFileItemModel.TransferStatusType.Transferring && 
                                    item.TransferStatus != PenFileItemModel.TransferStatusType.Pending)
                                {
                                    item.TransferStatus = PenFileItemModel.TransferStatusType.Aborted;
                                }
                            }
                            break;
                        case PenFileItemModel.TransferStatusType.Completed:
                            {
                                // Only update to Complete if we are still pending or complete on others
                                if (item.TransferStatus != PenFileItemModel.TransferStatusType.Transferring && 
                                    item.TransferStatus != PenFileItemModel.TransferStatusType.Pending &&
                                    item.TransferStatus != PenFileItemModel.TransferStatusType.Aborted)
                                {
                                    item.TransferStatus = PenFileItemModel.TransferStatusType.Completed;
                                }
                            }
                            break;
                    }
                }
            }

            // What about FileItemModel without PenFileItemModel - they may have been added already but not yet transferred
            // They need to be added to the UI too!  This is equally important for the firmware which has never
            // been added to the database
            foreach (FileItemModel itemModel in fileItemModels)
            {
                if (itemModel.FileType != BaseFileItemModel.FileTypes.PrintablePaperProduct)
                {
                    bool found = false;
                    foreach (PenFileItemModel penItemModel in penFileItemModels)
                    {
                        if (itemModel.GUID == penItemModel.GUID)
                        {
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        foreach (ApplicationManagerGridDataItem previousItem in newGridDataList)
                        {
                            if (previousItem.GroupName == itemModel.GroupName)
                            {
                                Version max = FileItemTable.GetGroupVersion(itemModel.GroupName, itemModel.PenType, itemModel.Locale);
                                if (VersionHelper.GetVersionFromString(itemModel.GroupVersion) == max)
                                {
                                    previousItem.GroupVersion = string.Empty;
                                }
                                break;
                            }
                        }
                    }
                }
            }

            UpdateGridView(_gridViewSorter.Sort(newGridDataList));
        }

        private void UpdateGridView(List<ApplicationManagerGridDataItem> newGridDataList)
        {
            // It's UI, so we must marshal if not in the UI thread to be safe.
            if (_gridView.InvokeRequired)
            {
                _gridView.BeginInvoke((MethodInvoker)delegate { UpdateGridView(newGridDataList); });
                return;
            }

            lock (_gridDataList)
            {
                _gridDataList.Clear();
                foreach (ApplicationManagerGridDataItem item in newGridDataList)
                {
                    _gridDataList.Add(item);
                }
            }
        }

        public void SelectPen(long penID)
        {
            _selectedPenID = penID;
            UpdateItems();
        }

        private PenFileItemModel GetPenAppsDatabaseItemForPenAndApp(long appID, long penID)
        {
            PenFileItemTable t = PenFileItemTable.CreateInstance();
            PenFileItemTable.QuerySelectPenApplicationByPenApplicationIDAndPenID q = new PenFileItemTable.QuerySelectPenApplicationByPenApplicationIDAndPenID(appID, penID);
            ResultSet<PenFileItemModel> results = t.ExecuteQuery(q);
            if (results.Rows.Values.Count == 0)
            {
                return null;
            }
            List<PenFileItemModel> values = new List<PenFileItemModel>(results.Rows.Values);
            return values[0];
        }
    }
}
