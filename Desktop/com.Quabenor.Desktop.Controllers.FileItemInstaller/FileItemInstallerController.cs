using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.API;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Pen;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Utilities.Helpers;
using com.Quabenor.Desktop.Utilities.Threads;
using com.Quabenor.Desktop.Views.Dialogs;
using com.Quabenor.Desktop.Views;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
namespace com.Quabenor.Desktop.Controllers.FileItemInstaller
{
    /// <summary>
    /// Class used to start pen queue processing and to queue groups of files for
    /// installation on, or removal from, a pen.
    /// 
    /// If pen queue processing is started, all files in the pen's queue will be processed
    /// until the queue is empty or until a failure occurs.
    /// 
    /// There is only one instance of this controller running at a time
    /// </summary>
    internal class FileItemInstallerController
    {
        #region Constants
        
        private const string _logCategory = "FileItemInstallerController";

        #endregion

        #region Member Variables

        // singleton implementation
        private static readonly FileItemInstallerController _instance;

        // lock for class-level changes to prevent multiple threads from modifying
        // state at the same time
        private object _lock = new object();

        #endregion

        #region Properties

        /// <summary>
        /// Singleton instance
        /// </summary>
        public static FileItemInstallerController Instance { get { return _instance; } }

        #endregion



        #region Singleton

        /// <summary>
        /// Static constructor
        /// </summary>
        static FileItemInstallerController()
        {
            _instance = new FileItemInstallerController();
        }

        /// <summary>
        /// Private constructor to ensure that the controller can only be used through its
        /// singleton instance
        /// </summary>
        private FileItemInstallerController()
        {
            // listen to events from the file item installer processor
            FileItemInstallerProcessor.Instance.PenQueueTransferWorkerStarted += Instance_PenQueueTransferWorkerStarted;
            FileItemInstallerProcessor.Instance.PenQueueTransferWorkerStopped += Instance_PenQueueTransferWorkerStopped;

            FileItemInstallerProcessor.Instance.PenQueueGroupTransferStarted += Instance_PenQueueGroupTransferStarted;
            FileItemInstallerProcessor.Instance.PenQueueGroupTransferStopped += Instance_PenQueueGroupTransferStopped;
            
            // listen to the pen dis/re/connected events so we can clear the pen queue if
            // a pen disconnects
            PenService.PenStateChanged += new EventHandler<PenService.PenStateChangedEventArgs>(PenService_PenStateChanged);

        }

        #endregion

        private void PenService_PenStateChanged(object sender, PenService.PenStateChangedEventArgs e)
        {
            // only care about disconnect event - safe to assume this is for a Supernova since
            // that's the only type the application currently supports
            if (e.NewState == PenState.Removing)
            {
                // given there may be file system games being played - do this on a worker thread
                if (e.StateSpecificArgs.DatabaseID.HasValue)
                {

                    CurrentCultureThreadPool.CultureQueueUserWorkItem((object state) =>
                    {
                        lock (_lock)
                        {
                            ClearAllInstallationsForPen(e.StateSpecificArgs.DatabaseID.Value);
                        }
                    });
                }
                
            }
        }

        /// <summary>
        /// Used to initialize the controller, must be called before the controller is
        /// used
        /// </summary>
        public static void Initialize()
        {
        }

        #region Event Handlers

        /// <summary>
        /// Called when the pen group transfer worker thread is starting up
        /// </summary>
        private void Instance_PenQueueTransferWorkerStarted(object sender, PenQueueTransferWorkerStartedEventArgs e)
        {
            // nothing to do
        }

        /// <summary>
        /// Called when the pen queue transfer worker thread is stopping
        /// </summary>
        private void Instance_PenQueueTransferWorkerStopped(object sender, PenQueueTransferWorkerStoppedEventArgs e)
        {
            // if it was a successful run and there are still system groups in the updated group list
            if (e.Success)
            {
                
                PenModel pen = PenTable.CreateInstance().GetRow(e.PenID);
                
                if (pen != null)
                {
                    // need to determine if any updated group is still a system group - that would
                    // indicate that we got some system updates that need to be moved to the pen
                    // then we need to run a quick check for updates to be sure that the system items
                    // are at the current version

                    foreach(string groupName in e.UpdatedGroupList)
                    {
                        if (FileItemTable.IsSystemGroup(groupName, pen.PenType, pen.PenLocale))
                        {
                            Logger.LogCategory("Pen (ID:" + e.PenID + ") was updated successfully with a system update, starting a check for updates", FileItemInstallerController._logCategory);
                            UpdateCheckController.Instance.CheckForPenDownloadAsync(true, true);
                            break;
                        }
                    }
                }
            }

            PenService.PenStateEventArgs args = new PenService.PenStateEventArgs(e.PenID, null, null);
            PenService.ChangePenState(PenState.TransferPenletsCompleted, args);

        }

        /// <summary>
        /// Called when a group transfer is started
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Instance_PenQueueGroupTransferStarted(object sender, PenQueueGroupTransferStartedEventArgs e)
        {
            PenModel pen = PenTable.CreateInstance().GetRow(e.PenID);

            string penName = "";
            if (pen != null)
            {

                penName = pen.Name;
            }
          
            MainForm.StatusController.StatusMessageService.AddMessage("InstallingGroup" + e.GroupName + e.PenID, string.Format(Strings.PEN_INSTALL_ITEM, e.GroupName, penName));

        }

        /// <summary>
        /// Called when a group transfer is finished
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Instance_PenQueueGroupTransferStopped(object sender, PenQueueGroupTransferStoppedEventArgs e)
        {
            MainForm.StatusController.StatusMessageService.ClearMessage("InstallingGroup" + e.GroupName + e.PenID);

            CurrentCultureThreadPool.CultureQueueUserWorkItem((object state) =>
            {
                FileItemInstallerController.DealWithGroupTransferResults(e);
            });
        }

#endregion


        #region Pen Queue Processor Start / Stop

        /// <summary>
        /// Public method to start processing the queue of ReadyToInstall files for the
        /// pen specified by penID.  If there are no files ready to install in that pen's
        /// queue, then nothing happens
        /// </summary>
        public void StartPenQueueProcessing(int penID)
        {
            lock (_lock)
            {
                FileItemInstallerProcessor.Instance.ProcessQueueForPen(penID);
            }
        }

        /// <summary>
        /// Public method to stop processing the queue of files for the pen specified
        /// by penID.  Currently it only acquires the controller lock and does nothing else
        /// </summary>
        public void StopPenQueueProcessing(int penID)
        {
            lock (_lock)
            {
            }
        }

        #endregion

        #region Install / Uninstall Methods

        /// <summary>
        /// Public method to install (move over) all files in the specified group to the
        /// pen (specified by pen id).
        /// </summary>
        /// <remarks>
        /// If file is already installed on pen, installation will proceed only if
        /// the version on disk is newer than the version on the pen.
        /// </remarks>
        public void InstallGroup(long penID, string groupName)
        {
            InstallGroup(penID, groupName, true, InstallGroupOptions.AllowNewerFirmwareOnly);
        }

        /// <summary>
        /// Public method to uninstall (remove) all files in the specified group from the
        /// pen (specified by pen id).  This will mark the matching PenFileItems for removal
        /// and queue them, then queue the ReadyToInstall state for the pen.
        /// </summary>
        public void UninstallGroup(long penID, string groupName)
        {
            lock (_lock)
            {
                // get the items that we want to remove
                List<PenFileItemModel> items = PenFileItemTable.GetPenFileItemsByPenAndGroupName(penID, groupName);

                // all of the items need to be removed, the items list is left intact so that
                // it can be bulk saved via UpdateItems

                foreach (PenFileItemModel item in items)
                {
                    item.TransferAction = FileItemModel.TransferActionType.Removing;
                    item.TransferStatus = PenFileItemModel.TransferStatusType.Pending;
                }

                PenFileItemTable.CreateInstance().UpdateItems(items);

                // start up the queue processor in case it wasn't already started - processor
                // will only run queue if there are items in the pen's queue
                PenStateController.QueueStateForPen(penID, PenState.TransferPenlets);
            }
        }

        /// <summary>
        /// Method used to install the maximum allowed version of a particular group name OR to
        /// license the group if it is already on the pen
        /// </summary>
        /// <param name="penID"></param>
        /// <param name="groupName"></param>
        public void InstallGroup(long penID, string groupName, bool startPenQueueProcessing, InstallGroupOptions installGroupOptions)
        {
            lock (_lock)
            {
                // get the items we want to install
                List<PenFileItemModel> items = PenFileItemTable.GetPenFileItemsByPenAndGroupName(penID, groupName);

                // get all of the modules available on disk for the pen matching the group name
                PenModel pen = PenTable.CreateInstance().GetRow(penID);
                List<FileItemModel> downloadedItems = FileItemTable.SelectByGroupNameAndPenTypeAndLocale(groupName, pen.PenType, pen.PenLocale);

                List<PenFileItemModel> itemsToProcess = new List<PenFileItemModel>();
                
                // now go through the available downloaded items to determine if anything we want to
                // install where we already have something on the pen matching the guid even if it is
                // 0 sized module file

                foreach (FileItemModel downloadedItem in downloadedItems)
                {
                    if (downloadedItem.FileType == BaseFileItemModel.FileTypes.PenApp ||
                        downloadedItem.FileType == BaseFileItemModel.FileTypes.Firmware ||
                        downloadedItem.FileType == BaseFileItemModel.FileTypes.Firmware)
                    {

                        bool existsOnPen = false;
                        PenFileItemModel penFileItem = null;
                        foreach (PenFileItemModel item in items)
                        {
                            if (item.GUID == downloadedItem.GUID)
                            {
                                existsOnPen = true;
                                penFileItem = item;

                                // only update if the downloaded version is newer than the pen file version, or if the
                                // the previous transfer of this item caused a failure, if not - don't install - just change
                                // the action state

                                if ((VersionHelper.Compare(downloadedItem.GroupVersion, penFileItem.GroupVersion) > 0) || (penFileItem.TransferStatus == PenFileItemModel.TransferStatusType.Aborted))
                                {
                                    Logger.LogCategory("Penlet Install - Updating - PenID:" + pen.ID + " Name:" + downloadedItem.Name, FileItemInstallerController._logCategory);
                                    penFileItem.TransferAction = downloadedItem.TransferAction;
                                }
                                else
                                {
                                    Logger.LogCategory("Penlet Install - Skipping - PenID:" + pen.ID + " Name:" + downloadedItem.Name, FileItemInstallerController._logCategory);
                                    penFileItem.TransferAction = FileItemModel.TransferActionType.None;
                                }
                                break;
                            }
                        }

                        // special case - if the file is the boot loader, we always want to make sure that it is
                        // installed; other firmware is only added as allowed by the install options
                        if (!existsOnPen)
                        {
                            if (downloadedItem.FileType == BaseFileItemModel.FileTypes.Firmware)
                            {
                                if (downloadedItem.IsBootloader)
                                {
                                    Logger.LogCategory("Bootloader Install - PenID:" + pen.ID, FileItemInstallerController._logCategory);
                                    Logger.LogCategory("Bootloader Install - Adding", FileItemInstallerController._logCategory);
                                    penFileItem = PenFileItemTable.CreateInstance().CreateRow();
                                    penFileItem.GUID = downloadedItem.GUID;
                                    penFileItem.PenID = penID;
                                    penFileItem.TransferAction = downloadedItem.TransferAction;
                                }
                                else
                                {
                                    Logger.LogCategory("Firmware Install - PenID:" + pen.ID + " Option:" + installGroupOptions.ToString() + " Local Ver:" + downloadedItem.Version + " Pen Ver:" + pen.FirmwareVersion, FileItemInstallerController._logCategory);
                                    if ((installGroupOptions == InstallGroupOptions.AllowNewerFirmwareOnly && (VersionHelper.Compare(downloadedItem.Version, pen.FirmwareVersion)> 0)) ||
                                        ((installGroupOptions == InstallGroupOptions.AllowSameFirmwareVersion) && (VersionHelper.Compare(downloadedItem.Version, pen.FirmwareVersion) >= 0)) ||
                                        (installGroupOptions == InstallGroupOptions.AllowOlderVersionFirmware))
                                    {
                                        Logger.LogCategory("Firmware Install - Adding", FileItemInstallerController._logCategory);
                                        penFileItem = PenFileItemTable.CreateInstance().CreateRow();
                                        penFileItem.GUID = downloadedItem.GUID;
                                        penFileItem.PenID = penID;
                                        penFileItem.TransferAction = downloadedItem.TransferAction;
                                    }
                                    else
                                    {
                                        Logger.LogCategory("Firmware Install - Skipping", FileItemInstallerController._logCategory);
                                    }
                                }
                            }
                            else
                            {
                                Logger.LogCategory("Penlet Install - Adding - PenID:" + pen.ID + " Name:" + downloadedItem.Name, FileItemInstallerController._logCategory);
                                penFileItem = PenFileItemTable.CreateInstance().CreateRow();
                                penFileItem.GUID = downloadedItem.GUID;
                                penFileItem.PenID = penID;
                                penFileItem.TransferAction = downloadedItem.TransferAction;
                            }
                        }

                        if (penFileItem != null)
                        {
                            penFileItem.GroupName = downloadedItem.GroupName;
                            if ((penFileItem.TransferStatus != PenFileItemModel.TransferStatusType.Aborted) && (penFileItem.TransferAction != FileItemModel.TransferActionType.None))
                            {
                                penFileItem.TransferStatus = PenFileItemModel.TransferStatusType.Pending;
                            }
                            penFileItem.FileFolder = Path.GetDirectoryName(Path.Combine(downloadedItem.FileFolder, downloadedItem.FileName));
                            penFileItem.CategoryName = downloadedItem.CategoryName;
                            penFileItem.FileName = downloadedItem.FileName;
                            penFileItem.FileType = downloadedItem.FileType;
                            penFileItem.Name = downloadedItem.Name;
                            penFileItem.TransferOrder = downloadedItem.TransferOrder;
                            penFileItem.Version = downloadedItem.Version;
                            penFileItem.Locked = downloadedItem.Locked;
                            penFileItem.Private = downloadedItem.Private;

                            penFileItem.PenType = pen.PenType;
                            penFileItem.Locale = pen.PenLocale;

                            itemsToProcess.Add(penFileItem);
                        }
                    }
                }

                // if there are items to install, do it here
                if (itemsToProcess.Count > 0)
                {
                    try
                    {
                        PenFileItemTable.CreateInstance().UpdateItems(itemsToProcess);
                    }
                    catch (Exception exception) 
                    {      
                        if (exception.Message != null)
                        {
                            Logger.LogCategory("Database UpdateItems Exception: " + exception.Message, FileItemInstallerController._logCategory);
                        }
                        else
                        {
                            Logger.LogCategory("Database UpdateItems Exception: null", FileItemInstallerController._logCategory);
                        }
                        return;
                    }

                    // start up the queue processor in case it wasn't already started
                    if (startPenQueueProcessing)
                    {
                        PenStateController.QueueStateForPen(penID, PenState.TransferPenlets);
                    }
                }
            }
        }

        #endregion

        #region Miscellaneous Public Methods

        /// <summary>
        /// Public method to clear all transfer actions and transfer results for the specified group and pen.
        /// </summary>
        /// <param name="penID">The pen id whose group we're trying to clear</param>
        /// <param name="groupName">The group whose transfer action we're trying to clear</param>
        public void ClearGroupInstallation(long penID, string groupName)
        {
            lock (_lock)
            {
                // get the items we want to clear
                List<PenFileItemModel> items = PenFileItemTable.GetPenFileItemsByPenAndGroupName(penID, groupName);

                // we want to clear the transfer action and result for each item

                List<PenFileItemModel> itemsToProcess = new List<PenFileItemModel>();

                foreach (PenFileItemModel penFileItem in items)
                {
                    penFileItem.TransferAction = FileItemModel.TransferActionType.None;
                    penFileItem.TransferStatus = PenFileItemModel.TransferStatusType.None;
                    itemsToProcess.Add(penFileItem);
                }

                if (itemsToProcess.Count > 0)
                {
                    PenFileItemTable.CreateInstance().UpdateItems(itemsToProcess);
                }
            }
        }

        /// <summary>
        /// Method that is called to clear all transfer actions and transfer results for all file items on the pen
        /// </summary>
        private static void ClearAllInstallationsForPen(long penID)
        {
            List<PenFileItemModel> itemsToProcess = new List<PenFileItemModel>();
            
            // get the items we want to clear
            List<PenFileItemModel> items = PenFileItemTable.GetPenFileItemsByPen(penID);

            // for each item that has a transfer status
            // clear the transfer action and transfer status
            foreach (PenFileItemModel penFileItem in items)
            {
                if (penFileItem.TransferStatus != PenFileItemModel.TransferStatusType.None)
                {
                    penFileItem.TransferStatus = PenFileItemModel.TransferStatusType.None;
                    penFileItem.TransferAction = FileItemModel.TransferActionType.None;
                    itemsToProcess.Add(penFileItem);
                }
            }

            if (itemsToProcess.Count > 0)
            {
                PenFileItemTable.CreateInstance().UpdateItems(itemsToProcess);
            }
        }

        /// <summary>
        /// Respond when the transfers are complete
        /// </summary>
        private static void DealWithGroupTransferResults(PenQueueGroupTransferStoppedEventArgs e)
        {
            switch (e.StopReason)
            {
                case FileItemInstallerProcessor.ItemTransferStoppedReasonType.Finished:
                    break;
                case FileItemInstallerProcessor.ItemTransferStoppedReasonType.Aborted:
                    // when the user aborts installation, nothing needs to be done here
                    break;
                case FileItemInstallerProcessor.ItemTransferStoppedReasonType.Failed:
                    StandardDialog.Show(Strings.PENLET_INSTALL_ERROR_MESSAGE, MessageBoxButtons.OK, MainForm.Instance, Strings.PENLET_INSTALL_ERROR_TITLE);
                    break;
            }
        }
        
        #endregion

        #region Nested Classes, Structs, Enums

        public enum InstallGroupOptions
        {
            AllowNewerFirmwareOnly,
            AllowSameFirmwareVersion,
            AllowOlderVersionFirmware,
        }

        #endregion
    }
}
