/*
 * Installs queued file items onto one pen on a BackgroundWorker thread, one group at a time, until
 * none of the pen's items are still Pending or a group fails. Each pass picks the group whose
 * Pending item has the lowest TransferOrder, checks that the group fits in the pen's free memory,
 * and then installs, updates or removes each item in order through PenService. Item and group
 * progress is reported through this class's events, and database rows move from Pending to
 * Transferring to Completed as the work goes. The result lists every group that was attempted and
 * whether the last one succeeded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Pen;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;

namespace com.Quabenor.Desktop.Controllers.FileItemInstaller
{
    /// <summary>
    /// Each instance serves a single pen. One service handle is opened when the first penlet or
    /// plugin is transferred, reused by the items after it, and closed once each group ends, so no
    /// handle is carried from one group into the next.
    /// </summary>
    class FileItemInstallerWorker : BackgroundWorker
    {
        // ***********************
        // Public Vars
        // ***********************
        public const string LoggingCategory = @"FileItemInstallerWorker";

        /// <summary>
        /// Database ID of the pen this worker serves. It filters the shared PenService progress
        /// events and scopes every table query in this class.
        /// </summary>
        public long PenID { get; private set; }

        // ***********************
        // Private Vars
        // ***********************
        private object _serviceHandle;
        /// <summary>
        /// Database ID of the PenFileItem now being transferred, used to tag progress events. It
        /// stays -1 until the first item starts and then keeps the last item's ID between items and
        /// groups.
        /// </summary>
        private long _currentPenAppID = -1;

        // ***********************
        // Events
        // ***********************
        public event EventHandler<QueueWorkerItemTransferStartedEventArgs> QueueWorkerItemTransferStarted;
        /// <summary>
        /// Like every event here, this is raised on the worker thread, so a handler that touches
        /// controls must marshal to the UI thread itself.
        /// </summary>
        public event EventHandler<QueueWorkerItemTransferStatusEventArgs> QueueWorkerItemTransferStatus;
        public event EventHandler<QueueWorkerItemTransferStoppedEventArgs> QueueWorkerItemTransferStopped;
        public event EventHandler<QueueWorkerGroupTransferStartedEventArgs> QueueWorkerGroupTransferStarted;
        public event EventHandler<QueueWorkerGroupTransferStatusEventArgs> QueueWorkerGroupTransferStatus;
        public event EventHandler<QueueWorkerGroupTransferStoppedEventArgs> QueueWorkerGroupTransferStopped;

        // ***********************
        // Constructor
        // ***********************
        public FileItemInstallerWorker(int penID)
        {
            // The int argument is widened to the long property, so IDs beyond the int range cannot
            // be passed in.
            this.PenID = penID;

            // RunWorkerAsync therefore runs the whole install loop, and the
            // PenQueueTransferWorkerReturnArgs from Worker becomes the RunWorkerCompleted result.
            DoWork += new DoWorkEventHandler(QueueTransferWorker_DoWork);
        }
        
        // ***********************
        // Event Handlers
        // ***********************
        private void PenService_TransferPenletStart(object sender, PenService.ProgressStartEventArgs e)
        {
            // not implemented
        }

        /// <summary>
        /// The PenService events are static and shared by every worker, so progress that comes from
        /// another pen is ignored here.
        /// </summary>
        private void PenService_TransferPenletStatus(object sender, PenService.ProgressStatusEventArgs e)
        {
            if (e.PenDatabaseID == this.PenID)
            {
                // Raw Total and Progress values are passed through with the ID of the item being
                // transferred, so listeners can tie byte-level progress to a single item.
                OnQueueWorkerItemTransferStatus(new QueueWorkerItemTransferStatusEventArgs(e.PenDatabaseID, _currentPenAppID, e.Total, e.Progress));
            }
        }

        private void PenService_TransferPenletEnd(object sender, PenService.ProgressEndEventArgs e)
        {
            // not implemented
        }

        // ***********************
        // Private Functions
        // ***********************
        private void QueueTransferWorker_DoWork(Object sender, DoWorkEventArgs e)
        {
            // The handlers are subscribed only for the length of one run so that progress is
            // reported while a run is active.
            PenService.TransferPenletStart += PenService_TransferPenletStart;
            PenService.TransferPenletStatus += PenService_TransferPenletStatus;
            PenService.TransferPenletEnd += PenService_TransferPenletEnd;

            try
            {
                e.Result = this.Worker();
            }
            finally
            {
                // The unsubscribe sits in finally so that an exception thrown out of Worker cannot
                // leave this instance attached to the static events and keep receiving progress
                // after the run.
                PenService.TransferPenletStart -= PenService_TransferPenletStart;
                PenService.TransferPenletStatus -= PenService_TransferPenletStatus;
                PenService.TransferPenletEnd -= PenService_TransferPenletEnd;
            }
        }

        /// <summary>
        /// Loops until GetNextTransferGroupName finds no Pending items or a group fails. If nothing
        /// is pending at the start, the result is Success false with an empty list. The list
        /// includes a group that failed, because each name is added before its transfer is tried.
        /// </summary>
        public PenQueueTransferWorkerReturnArgs Worker()
        {
            // The log lines that follow record the start, finish and failure of the run and of
            // each group.
            Logger.LogCategory("FileItemInstallerWorker started (penID:" + this.PenID + ")", LoggingCategory);

            var updatedGroupList = new List<string>();
            var success = false;

            while (true)
            {
                // Each loop through this set will transfer the next group that needs to be installed
                
                // Get the name of the next group to transfer
                string groupToTransfer = GetNextTransferGroupName();

                // If there are no more groups to transfer, stop 
                if (string.IsNullOrEmpty(groupToTransfer))
                {
                    // Success here holds the result of the last group transferred, or false if no
                    // group ran.
                    Logger.LogCategory("FileItemInstallerWorker finished (penID:" + this.PenID + ")", LoggingCategory);
                    break;
                }

                // Add the group to the group names list
                updatedGroupList.Add(groupToTransfer);

                // Install the group
                var start = Environment.TickCount;
                // The timing that is logged below comes from Environment.TickCount, in
                // milliseconds.
                Logger.LogCategory("TransferGroup started (penID:" + this.PenID + " group:" + groupToTransfer + ")", LoggingCategory);
                
                // Notify that we're about to install the group (this prevents "0" installs from occurring)
                PenTable.SetUpdatingGroupNameForPen(this.PenID, groupToTransfer);
                
                // Perform the actual installation
                success = TransferGroup(groupToTransfer);
                
                // The updating-group name is cleared only on success, so after a failure the pen
                // row still names the group that failed.
                if (success)
                {
                    // clear the updating group name
                    PenTable.SetUpdatingGroupNameForPen(this.PenID, "");
                }

                // For example, the time shown is 4200 when the group started at tick 1000 and
                // ended at tick 5200.
                Logger.LogCategory("TransferGroup finished (penID:" + this.PenID + " group:" + groupToTransfer + ") success:" + success + ", time:" + (Environment.TickCount - start), LoggingCategory);

                // If the installation failed, break out of the loop
                if (!success)
                {
                    // The loop stops here; the groups after this one stay Pending unless a reset
                    // has already changed them.
                    Logger.LogCategory("FileItemInstallerWorker stopping on failure (penID:" + this.PenID + ")", LoggingCategory);
                    break;
                }
            }

            // The same list instance is handed to the result, which exposes it through a settable
            // property.
            return new PenQueueTransferWorkerReturnArgs(success, updatedGroupList);
        }

        /// <summary>
        /// Adds up the size change of the group's Pending items and compares it with free memory
        /// only when the group grows. Adding or Updating adds the catalog size minus the size
        /// stored on the pen item, counted only when a catalog row exists for its GUID, pen type
        /// and locale. Removing subtracts the item's size.
        /// </summary>
        private bool CheckThatInstallWillFitOnPen(List<PenFileItemModel> modelList)
        {
            // If there are no items, we can install :)
            if (modelList.Count == 0)
            {
                // An empty group needs no space, and returning here also keeps modelList[0] below
                // from being read on an empty list.
                return true;
            }

            // Determine the amount of space we will need the install this batch
            long spaceDelta = 0;
            foreach (var item in modelList)
            {
                // Items not in Pending status are left out of the sum.
                if (item.TransferStatus == PenFileItemModel.TransferStatusType.Pending)
                {
                    if (item.TransferAction == FileItemModel.TransferActionType.Adding || item.TransferAction == FileItemModel.TransferActionType.Updating)
                    {
                        var existingItem = FileItemTable.SelectByGuidAndPenTypeAndLocale(item.GUID, item.PenType, item.Locale);
                        if (existingItem != null)
                        {
                            // For example, catalog size 500 and pen item size 300 add 200. If the
                            // catalog row is smaller than the pen item, the sum shrinks instead.
                            spaceDelta += (long)(existingItem.Size - item.Size);
                        }
                    }

                    if (item.TransferAction == FileItemModel.TransferActionType.Removing)
                    {
                        // For example, an update adding 200 and a removal of 150 leave a net need
                        // of 50.
                        spaceDelta -= (long)item.Size;
                    }
                }
            }

            // If the install needs additional space, make sure the pen has it
            if (spaceDelta > 0)
            {
                // Just get the pen free memory one time since we really just care about whether or not we have enough space
                var freeMemory = PenService.GetPenFreeMemory(modelList[0].PenID);
                // Free memory is read once, for the pen of the first item, and compared with the
                // positive net total. Any total of zero or less needs no query.
                if ((ulong)spaceDelta > freeMemory)
                {
                    // Not enough free space!
                    return false;
                }
            }

            // We have enough space, do stuff
            return true;
        }

        /// <summary>
        /// Returns false if the fit check fails or any item's transfer fails. Items after a failed
        /// item are not tried. Items whose action is None are marked Transferring and announced,
        /// but they get no stop event and no group progress event of their own.
        /// </summary>
        private bool TransferGroup(string groupName)
        {
            // Find the items to be installed
            var modelList = GetOrderedListOfPendingGroupItems(groupName);

            // Check if the install will fit
            if (!CheckThatInstallWillFitOnPen(modelList))
            {
                // When the fit check fails, no group-started or group-stopped event is raised.
                Logger.LogCategory("TransferGroup FAILED - NOT ENOUGH MEMORY ON PEN (penID:" + this.PenID + " group:" + groupName + ")", LoggingCategory);
                
                // The dialog is shown with MainForm.Instance as owner, and it is called from the
                // worker thread.
                StandardDialog.Show(Strings.PEN_INSTALL_NOT_ENOUGH_MEMORY_MESSAGE,
                    MessageBoxButtons.OK,
                    MainForm.Instance,
                    Strings.PEN_INSTALL_NOT_ENOUGH_MEMORY_TITLE);

                // Reset all the items to good state
                ResetAllTransferItems();

                // The reset above has already marked every item on the pen Completed with action
                // None, not only this group's items, so nothing is Pending afterwards.
                return false;
            }

            // Every exit after this point is paired with a QueueWorkerGroupTransferStopped event.
            OnQueueWorkerGroupTransferStarted(this.PenID, groupName);

            // Starts true so a group whose items all have action None is still treated as a
            // success.
            var success = true;
            for (var i = 0; i < modelList.Count; i++)
            {
                // The model is a local copy. Each refresh below swaps in a fresh row from the
                // database, and writing it back into modelList keeps the later bulk updates
                // working on current data.
                var model = modelList[i];

                // Start
                UpdateModelTransferStatus(ref model, PenFileItemModel.TransferStatusType.Transferring);
                // The refresh replaces the model only when its database row still exists;
                // otherwise the old copy stays.
                modelList[i] = model;

                // This must be set before the transfer starts, because PenService progress
                // callbacks read it to tag their status events.
                _currentPenAppID = model.ID;

                OnQueueWorkerItemTransferStarted(new QueueWorkerItemTransferStartedEventArgs(this.PenID, _currentPenAppID));

                // Is there actually anything to do here?
                if (model.TransferAction != PenFileItemModel.TransferActionType.None)
                {
                    // The duration is measured only around PerformTransfer.
                    var start = Environment.TickCount;
                    // Both the file name and the item name are logged so each item's work can be
                    // told apart.
                    Logger.LogCategory("PerformTransfer started (penID:" + this.PenID + ") " + model.FileName + "(" + model.Name + ")", LoggingCategory);
                    // PerformTransfer catches its own exceptions and returns false, so a throwing
                    // install ends up on the Failed path below.
                    success = PerformTransfer(model);
                    Logger.LogCategory("PerformTransfer finished (penID:" + this.PenID + ") success:" + success + ", time:" + (Environment.TickCount - start), LoggingCategory);
                }
                else
                {
                    // Success keeps the previous value here, which can only be true, because a
                    // failure would already have ended the loop.
                    Logger.LogCategory("PerformTransfer skipped", LoggingCategory);
                    // The continue skips the stop event and the group progress event for this
                    // item.
                    continue;
                }

                // Stop
                if (success)
                {
                    // Update the model to reflect Peelable status 
                    UpdatePenFileItemModelAfterTransfer(ref model, PenFileItemModel.TransferStatusType.Completed);
                    // After this refresh, the model holds the catalog's GroupVersion and Size,
                    // which the pen property updates below rely on.
                    modelList[i] = model;

                    // Let pen know that we need to update Properties for this penlet, but not if just uninstalling
                    if (model.FileType == BaseFileItemModel.FileTypes.PenApp || model.FileType == BaseFileItemModel.FileTypes.Plugin)
                    {
                        // A removed penlet has nothing left on the pen to set properties for.
                        if (model.TransferAction != FileItemModel.TransferActionType.Removing)
                        {
                            // This passes the shared handle, which is null if no penlet was
                            // transferred in this group so far.
                            PenController.Instance.UpdatePenletProperties(this.PenID, model, _serviceHandle);
                        }
                    }

                    // Finished is raised only after the database row and the penlet properties
                    // have been updated.
                    OnQueueWorkerItemTransferStopped(new QueueWorkerItemTransferStoppedEventArgs(this.PenID, _currentPenAppID, FileItemInstallerProcessor.ItemTransferStoppedReasonType.Finished));
                    // Because the count is the loop index plus one, positions taken by skipped
                    // items are counted too. With four items where the second was skipped, the
                    // third reports 3 of 4.
                    OnQueueWorkerGroupTransferStatus(this.PenID, groupName, modelList.Count, i + 1);
                }
                else
                {
                    // The failed item's row is left as Transferring here; the reset after the loop
                    // changes it.
                    OnQueueWorkerItemTransferStopped(new QueueWorkerItemTransferStoppedEventArgs(this.PenID, _currentPenAppID, FileItemInstallerProcessor.ItemTransferStoppedReasonType.Failed));
                    break;
                }
            }

            // Let go of the device
            if (_serviceHandle != null)
            {
                // The handle is released so the next group, or a firmware install, starts without
                // one.
                PenService.CloseServiceHandle(this.PenID, _serviceHandle);
                _serviceHandle = null;
            }

            // Update all items for the pen and group
            if (success)
            {
                // Group-wide properties are taken from the first item in the ordered list, so
                // every item in the group is expected to share GroupVersion, Locked and Private.
                PenController.Instance.UpdatePenletPropertiesForEntireGroupIfNeeded(this.PenID, groupName, modelList[0].GroupVersion, modelList[0].Locked, modelList[0].Private);
                PenController.Instance.UpdatePenletList(this.PenID);
                // Skipped items, and items whose post-transfer refresh found no catalog row, are
                // still Transferring until this bulk update marks them Completed.
                UpdateModelListTransferStatusAndTransferAction(modelList, PenFileItemModel.TransferStatusType.Completed, PenFileItemModel.TransferActionType.None);
                OnQueueWorkerGroupTransferStopped(this.PenID, groupName, FileItemInstallerProcessor.ItemTransferStoppedReasonType.Finished);
            }
            else
            {
                // The reset covers every item on the pen, so the groups still Pending after this
                // one are cleared as well.
                ResetAllTransferItems();
                OnQueueWorkerGroupTransferStopped(this.PenID, groupName, FileItemInstallerProcessor.ItemTransferStoppedReasonType.Failed);
            }

            // Worker uses this value to decide whether to go on to the next group.
            return success;
        }

        // ***********************
        // UpdateModel Helpers
        // ***********************
        private void UpdatePenFileItemModelAfterTransfer(ref PenFileItemModel model, PenFileItemModel.TransferStatusType newStatus)
        {
            // The row is reread by database ID so that changes made while the file was
            // transferring are not overwritten with stale fields.
            var latestPenFileItem = PenFileItemTable.GetPenFileItemByDatabaseID(model.ID);

            if (latestPenFileItem != null)
            {
                // The pen's own type and locale select the catalog row, not the values stored on
                // the item.
                var pen = PenTable.CreateInstance().GetRow(model.PenID);

                var latestFileItem = FileItemTable.SelectByGuidAndPenTypeAndLocale(latestPenFileItem.GUID, pen.PenType, pen.PenLocale);

                // If either lookup finds nothing, the model and its row are left unchanged and are
                // not marked with the new status.
                if (latestFileItem != null)
                {
                    latestPenFileItem.GroupVersion = latestFileItem.GroupVersion;
                    latestPenFileItem.Size = latestFileItem.Size;
                    latestPenFileItem.TransferStatus = newStatus;

                    PenFileItemTable.CreateInstance().UpdateItem(latestPenFileItem);

                    // The ref parameter hands the refreshed row back to the caller's list slot.
                    model = latestPenFileItem;
                }
            }
        }

        /// <summary>
        /// Writes only the status, onto a freshly read copy of the row. If the row has been
        /// deleted, nothing is written and the caller's model stays as it was.
        /// </summary>
        private void UpdateModelTransferStatus(ref PenFileItemModel model, PenFileItemModel.TransferStatusType newStatus)
        {
            var latestPenFileItem = PenFileItemTable.GetPenFileItemByDatabaseID(model.ID);

            if (latestPenFileItem != null)
            {
                latestPenFileItem.TransferStatus = newStatus;

                PenFileItemTable.CreateInstance().UpdateItem(latestPenFileItem);

                model = latestPenFileItem;
            }
        }

        /// <summary>
        /// Rows that can no longer be found by ID are left out, and the rest are written in one
        /// UpdateItems call, even when that list is empty.
        /// </summary>
        private void UpdateModelListTransferStatus(List<PenFileItemModel> modelList, PenFileItemModel.TransferStatusType newStatus)
        {
            var latestModelList = new List<PenFileItemModel>();

            foreach (var item in modelList)
            {
                var latestItem = PenFileItemTable.GetPenFileItemByDatabaseID(item.ID);

                if (latestItem != null)
                {
                    latestItem.TransferStatus = newStatus;
                    latestModelList.Add(latestItem);
                }
            }

            PenFileItemTable.CreateInstance().UpdateItems(latestModelList);
        }

        /// <summary>
        /// This differs from UpdateModelListTransferStatus only in also writing the action, which
        /// takes the rows off the queue for good.
        /// </summary>
        private void UpdateModelListTransferStatusAndTransferAction(List<PenFileItemModel> modelList, PenFileItemModel.TransferStatusType newStatus, PenFileItemModel.TransferActionType newAction)
        {
            var latestModelList = new List<PenFileItemModel>();

            foreach (var item in modelList)
            {
                var latestItem = PenFileItemTable.GetPenFileItemByDatabaseID(item.ID);

                if (latestItem != null)
                {
                    latestItem.TransferStatus = newStatus;
                    latestItem.TransferAction = newAction;
                    latestModelList.Add(latestItem);
                }
            }

            PenFileItemTable.CreateInstance().UpdateItems(latestModelList);
        }

        // ***********************
        // Worker Helpers
        // ***********************
        private void ResetAllTransferItems()
        {
            // Get any items that need to be transfered
            var penFileItems = PenFileItemTable.GetPenFileItemsByPen(this.PenID);

            // Create a vehicle to hold any and all of the items that need to be reset
            var itemsToReset = new List<PenFileItemModel>();
            
            // This scans every item on the pen, in any group, so one failed group also cancels the
            // queued work of the other groups.
            foreach (var item in penFileItems)
            {
                if (item != null)
                {
                    // If the item was in the transfer process, then that means that may have been half-installed, so, if it's 
                    // installed, we need to mark it as such, otherwise, it's status will have been potentially changed earlier in the install process,
                    // and so we need to check the model to see if it has been changed
                    if (item.TransferStatus != PenFileItemModel.TransferStatusType.Completed)
                    {
                        // Pending, Transferring and any other unfinished status all collapse to
                        // Completed with action None, so GetNextTransferGroupName will find
                        // nothing until new work is queued.
                        item.TransferStatus = PenFileItemModel.TransferStatusType.Completed;
                        item.TransferAction = PenFileItemModel.TransferActionType.None;
                        itemsToReset.Add(item);
                    }
                }
            }

            // lets go
            if (itemsToReset.Count > 0)
            {
                // Items already Completed are not rewritten, and an empty list causes no database
                // call.
                PenFileItemTable.CreateInstance().UpdateItems(itemsToReset);
            }
        }

        /// <summary>
        /// Unlike ResetAllTransferItems, this is public, limited to one group, and rewrites every
        /// row in that group whatever its current status.
        /// </summary>
        public void ResetAllTransferItemsForGroup(string groupName)
        {
            // Get any items that need to be transfered
            var penFileItems = PenFileItemTable.GetPenFileItemsByPenAndGroupName(this.PenID, groupName);

            // Create a vehicle to hold any and all of the items that need to be reset
            var itemsToReset = new List<PenFileItemModel>();

            foreach (var item in penFileItems)
            {
                item.TransferAction = PenFileItemModel.TransferActionType.None;
                item.TransferStatus = PenFileItemModel.TransferStatusType.Completed;
                itemsToReset.Add(item);
            }

            // lets go
            if (itemsToReset.Count > 0)
            {
                PenFileItemTable.CreateInstance().UpdateItems(itemsToReset);
            }
        }

        /// <summary>
        /// Returns the group name of the Pending item with the lowest TransferOrder, or an empty
        /// string when none is pending, which tells Worker to stop.
        /// </summary>
        private string GetNextTransferGroupName()
        {
            // Get the PenFileItems that are marked for Transfering for the pen specified
            var modelList = PenFileItemTable.GetPenFileItemsByPenAndTransferStatus(this.PenID, PenFileItemModel.TransferStatusType.Pending);

            // See if we're done yet
            if (modelList.Count == 0)
            {
                // The loop below runs only when at least one Pending item exists.
                return string.Empty;
            }

            // Get the group with the lowest transfer order
            var orderNum = int.MaxValue;

            PenFileItemModel nextModel = null;
            foreach (var model in modelList)
            {
                // Because the comparison is strict, items that tie on TransferOrder resolve to the
                // first one in the order the table returns them.
                if (model.TransferOrder < orderNum)
                {
                    orderNum = model.TransferOrder;
                    nextModel = model;
                }
            }

            // Only the group is chosen here; TransferGroup gathers all of that group's Pending
            // items, whatever their order values.
            return nextModel.GroupName;
        }

        /// <summary>
        /// Returns the group's Pending items sorted by TransferOrder, ascending. Items that share
        /// an order value keep the order the table returned them in.
        /// </summary>
        private List<PenFileItemModel> GetOrderedListOfPendingGroupItems(string groupName)
        {
            var modelList = PenFileItemTable.GetPenFileItemsByPenAndGroupNameAndTransferStatus(this.PenID, groupName, PenFileItemModel.TransferStatusType.Pending);

            if (modelList.Count == 0)
            {
                // A fresh empty list is returned, which CheckThatInstallWillFitOnPen accepts as
                // fitting.
                return new List<PenFileItemModel>();
            }

            var sl = new SortedList<int, PenFileItemModel>();

            foreach (var item in modelList)
            {
                // Scaling by 1000 leaves 1000 free keys after each order value for ties. For
                // example, orders 2, 1, 2 give keys 2000, 1000 and 2001, which sort to the order-1
                // item, then the first order-2 item, then the second.
                var transferOrder = item.TransferOrder * 1000;
                // The key is bumped until it is free, because SortedList.Add throws on a duplicate
                // key.
                while (sl.ContainsKey(transferOrder))
                {
                    transferOrder++;
                }

                sl.Add(transferOrder, item);
            }

            // The values come out in ascending key order.
            var orderedList = new List<PenFileItemModel>(sl.Values);

            return orderedList;
        }

        // ***********************
        // Event Handlers
        // ***********************
        private void OnQueueWorkerItemTransferStarted(QueueWorkerItemTransferStartedEventArgs e)
        {
            // The delegate is copied to a local first, so an unsubscribe on another thread between
            // the null check and the call cannot cause a null invocation.
            EventHandler<QueueWorkerItemTransferStartedEventArgs> handler = this.QueueWorkerItemTransferStarted;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnQueueWorkerItemTransferStatus(QueueWorkerItemTransferStatusEventArgs e)
        {
            EventHandler<QueueWorkerItemTransferStatusEventArgs> handler = this.QueueWorkerItemTransferStatus;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnQueueWorkerItemTransferStopped(QueueWorkerItemTransferStoppedEventArgs e)
        {
            EventHandler<QueueWorkerItemTransferStoppedEventArgs> handler = this.QueueWorkerItemTransferStopped;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// These group raisers build their own event args from the values passed in, while the item
        /// raisers take args their callers have already built.
        /// </summary>
        private void OnQueueWorkerGroupTransferStarted(long penID, string groupName)
        {
            EventHandler<QueueWorkerGroupTransferStartedEventArgs> handler = this.QueueWorkerGroupTransferStarted;

            if (handler != null)
            {
                handler(this, new QueueWorkerGroupTransferStartedEventArgs(penID, groupName));
            }
        }

        /// <summary>
        /// A parameter named PenID shadows the property here, so it is the argument that is sent.
        /// </summary>
        private void OnQueueWorkerGroupTransferStatus(long PenID, string groupname, int itemsTotal, int itemsTransferred)
        {
            EventHandler<QueueWorkerGroupTransferStatusEventArgs> handler = this.QueueWorkerGroupTransferStatus;

            if (handler != null)
            {
                handler(this, new QueueWorkerGroupTransferStatusEventArgs(PenID, groupname, itemsTotal, itemsTransferred));
            }
        }

        private void OnQueueWorkerGroupTransferStopped(long PenID, string groupName, FileItemInstallerProcessor.ItemTransferStoppedReasonType stopReason)
        {
            EventHandler<QueueWorkerGroupTransferStoppedEventArgs> handler = this.QueueWorkerGroupTransferStopped;

            if (handler != null)
            {
                handler(this, new QueueWorkerGroupTransferStoppedEventArgs(PenID, groupName, stopReason));
            }
        }

        // ***********************
        // Utilities
        // ***********************
        private bool PerformTransfer(PenFileItemModel penAppModel)
        {
            // This keeps the false value for any file type not named in the switch, so such items
            // are reported as failed.
            var success = false;

            try
            {
                switch (penAppModel.FileType)
                {
                    case BaseFileItemModel.FileTypes.Firmware:
                        // Let go of the device
                        if (_serviceHandle != null)
                        {
                            // The shared penlet handle is closed before installing firmware. The
                            // next penlet item opens a fresh one.
                            PenService.CloseServiceHandle(this.PenID, _serviceHandle);
                            _serviceHandle = null;
                        }

                        // Firmware goes through PenService.InstallFirmware using the item's own
                        // PenID, cast to int, without a service handle.
                        success = PenService.InstallFirmware((int)penAppModel.PenID, penAppModel.FilePath);

                        break;

                    case BaseFileItemModel.FileTypes.PenApp:
                    case BaseFileItemModel.FileTypes.Plugin:
                        switch (penAppModel.TransferAction)
                        {
                            case PenFileItemModel.TransferActionType.Adding:
                            case PenFileItemModel.TransferActionType.Updating:
                                // We need to get a service handle 
                                if (_serviceHandle == null)
                                {
                                    // The handle is opened lazily once and reused for the
                                    // remaining items of the group. TransferGroup closes it when
                                    // the group ends.
                                    _serviceHandle = PenService.OpenServiceHandle(this.PenID);
                                }

                                success = PenService.InstallPenlet((int)penAppModel.PenID, penAppModel.FilePath, _serviceHandle);
                                break;

                            case PenFileItemModel.TransferActionType.Removing:
                                // We need to get a service handle 
                                if (_serviceHandle == null)
                                {
                                    _serviceHandle = PenService.OpenServiceHandle(this.PenID);
                                }

                                // Removal identifies the penlet by GUID, while install and update
                                // pass the file path.
                                success = PenService.UninstallPenlet((int)penAppModel.PenID, penAppModel.GUID, _serviceHandle);
                                break;

                            case PenFileItemModel.TransferActionType.None:
                            default:
                                // The throw is caught below, logged and turned into a false
                                // result, so it does not leave this method.
                                throw new InvalidOperationException("Invalid QueueStatus value");
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not the stack trace.
                Logger.LogCategory("FileItemInstallerWorker PerformTransfer (penID:" + this.PenID + ") THREW:" + ex.Message, LoggingCategory);
                success = false;
            }

            return success;
        }
    }

    // ***********************
    // Class for return value
    // ***********************
    public class PenQueueTransferWorkerReturnArgs
    {
        /// <summary>
        /// This is the result of the last group that was attempted, and it is false when no group
        /// was pending.
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// Lists group names in the order they were attempted, including a group that failed.
        /// </summary>
        public List<string> UpdatedGroupList { get; set; }

        public PenQueueTransferWorkerReturnArgs(bool success, List<string> updatedGroupList)
        {
            this.Success = success;
            this.UpdatedGroupList = updatedGroupList;
        }
    }
} 
