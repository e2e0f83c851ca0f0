/*
 * Reacts to pen state changes by driving the pen through its setup sequence and syncing pen data
 * into the local database. The single instance subscribes once to PenService state changes and to
 * the installer's worker-stopped event. On Initializing, the state handler refreshes the penlet
 * table and hardware info, then either resumes an unfinished group install or marks the pen
 * Initialized. After a transfer it looks for newer groups to offer in a dialog. Other methods copy
 * penlet data read from the pen into PenFileItemTable rows and push changed penlet properties back
 * to the pen.
 */
#region

using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using com.Quabenor.Desktop.Controllers.FileItemInstaller;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Pen;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Views.Dialogs;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Utilities.Threads;

#endregion

namespace com.Quabenor.Desktop.Controllers
{
	/// <summary>
	/// Implements pen controller functionality for application
	/// </summary>
	internal class PenController
	{
		/// <summary>
		/// Created once by the static constructor; the private constructor keeps other code from
		/// creating more instances.
		/// </summary>
		private static readonly PenController _instance;
        private const String LoggingCategory = "PenController";
		/// <summary>
		/// Boxed bool that serves both as the lock object and as the flag showing that
		/// InitializeController has already run.
		/// </summary>
		private static object _initialized;

        public static PenController Instance
		{
			get { return _instance; }
		}

		static PenController()
		{
			_initialized = false;
			_instance = new PenController();
		}

		private PenController()
		{
		}

		/// <summary>
		/// Only the first call subscribes the handlers and later calls do nothing, so each state
		/// change and worker-stopped event is handled once even if initialization is requested
		/// repeatedly.
		/// </summary>
		internal void InitializeController()
		{
		    lock (_initialized)
		    {
		        if (!((bool)_initialized))
		        {
		            _initialized = true;
		            PenService.PenStateChanged += new EventHandler<PenService.PenStateChangedEventArgs>(PenService_PenStateChanged);
		            FileItemInstallerProcessor.Instance.PenQueueTransferWorkerStopped += new EventHandler<PenQueueTransferWorkerStoppedEventArgs>(FileItemInstallerProcessor_PenQueueTransferWorkerStopped);

		            Logger.LogCategory("PenController Initialized", LoggingCategory);
		        }
		    }
		}

        /// <summary>
        /// Each case either updates data or moves the pen to its next state through
        /// PenService.ChangePenState. This forms the chains Initializing →
        /// CheckForUnfinishedGroupInstall → Initialized or Idle, and TransferComplete →
        /// CheckForAvailablePenInstalls → Idle. States not listed here are ignored.
        /// </summary>
        private void PenService_PenStateChanged(object sender, PenService.PenStateChangedEventArgs e)
        {
            switch (e.NewState)
            {
                case PenState.Verified:
                    // Reads DatabaseID.Value directly, so a Verified event must carry the pen's
                    // database ID.
                    long penID = e.StateSpecificArgs.DatabaseID.Value;
                    PenSelectorService.SetPenConnected(PenTable.GetPenName(penID));
                    break;

                case PenState.Removing:
                    // Without a database ID, the removal is reported under the name "Unknown".
                    if (e.StateSpecificArgs.DatabaseID.HasValue)
                    {
                        long penID1 = e.StateSpecificArgs.DatabaseID.Value;
                        PenSelectorService.SetPenRemoved(PenTable.GetPenName(penID1));
                    }
                    else
                    {
                        PenSelectorService.SetPenRemoved("Unknown");
                    }
                    break;

                case PenState.Initializing:
                    // The cast requires every Initializing event to carry PenInitializeEventArgs,
                    // with the ID and both docked times set.
                    PenService.PenInitializeEventArgs penInitializeEventArgs = (PenService.PenInitializeEventArgs)e.StateSpecificArgs;
                    // Refreshes the stored penlet rows and hardware data, then builds plain state
                    // args for the next state from the ID and both docked times.
                    UpdatePenletList(penInitializeEventArgs.DatabaseID.Value);
                    UpdatePenPropertiesInDatabase(penInitializeEventArgs.DatabaseID.Value);

                    PenService.PenStateEventArgs args = new PenService.PenStateEventArgs(penInitializeEventArgs.DatabaseID, penInitializeEventArgs.PenDockedDateTime.Value, penInitializeEventArgs.PenDockedRTCTime.Value);
                    PenService.ChangePenState(PenState.CheckForUnfinishedGroupInstall, args);
                    break;

                case PenState.TransferComplete:
                    PenService.ChangePenState(PenState.CheckForAvailablePenInstalls, e.StateSpecificArgs);
                    break;

                case PenState.CheckForAvailablePenInstalls:
                    // The install check, which may show a dialog and start installs, is queued on
                    // a pool thread through CurrentCultureThreadPool. The pen goes to Idle only
                    // after the check returns.
                    WaitCallback callback = (obj) =>
                        {
                            CheckForAvailablePenInstalls(e.StateSpecificArgs.DatabaseID.Value);

                            PenService.ChangePenState(PenState.Idle, e.StateSpecificArgs);
                        };

                    CurrentCultureThreadPool.CultureQueueUserWorkItem(callback);
                    break;

                case PenState.CheckForUnfinishedGroupInstall:
                    if (e.StateSpecificArgs.DatabaseID != null)
                    {
                        // When a group install was resumed, Initialized is queued for the pen
                        // through PenStateController instead of being entered now, and the pen
                        // goes Idle in the meantime. With no ID, or with nothing unfinished, the
                        // pen becomes Initialized at once.
                        if (CheckForUnfinishedGroupInstall(e.StateSpecificArgs.DatabaseID.Value))
                        {
                            long penID2 = e.StateSpecificArgs.DatabaseID.Value;
                            PenStateController.QueueStateForPen(penID2, PenState.Initialized, e.StateSpecificArgs);

                            PenService.ChangePenState(PenState.Idle, e.StateSpecificArgs);
                            break;
                        }
                    }
                    PenService.ChangePenState(PenState.Initialized, e.StateSpecificArgs);
                    break;

                case PenState.TransferPenlets:
                    // The database ID is narrowed to int for the installer's queue.
                    FileItemInstallerController.Instance.StartPenQueueProcessing((int)e.StateSpecificArgs.DatabaseID.Value);
                    break;

                case PenState.TransferPenletsCompleted:
                case PenState.Error:
                    PenService.ChangePenState(PenState.Idle, e.StateSpecificArgs);
                    break;
            }
        }

        /// <summary>
        /// A non-empty updating-group name stored for the pen marks an install that did not finish.
        /// The whole group is installed again and true is returned.
        /// </summary>
        private bool CheckForUnfinishedGroupInstall(long penID)
        {
            String updatingGroupName = PenTable.GetUpdatingGroupNameForPen(penID);

            if (!string.IsNullOrEmpty(updatingGroupName))
            {
                Logger.LogCategory("Unfinished group install for group:" + updatingGroupName, LoggingCategory);
                FileItemInstallerController.Instance.InstallGroup(penID, updatingGroupName);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the list of groups to offer for this pen and installs the ones the user checks.
        /// Returns early when the pen row or the pen list is missing, or when no file items match
        /// the pen's type and locale.
        /// </summary>
        private void CheckForAvailablePenInstalls(long penID)
        {
            PenModel penModel = PenTable.CreateInstance().GetRow(penID);
            List<PenModel> otherPens = PenTable.CreateInstance().GetAllItems();

            if (penModel == null || otherPens == null)
            {
                return;
            }

            List<FileItemModel> fileItems = FileItemTable.SelectByPenTypeAndLocale(penModel.PenType, penModel.PenLocale);

            if (fileItems.Count == 0)
            {
                return;
            }

            // The bounds start at the extremes so that any pen moves them. The lower bound becomes
            // the latest PreviousTimePenLastConnected and the upper bound the earliest
            // TimePenLastConnected across all pens.
            DateTime penLastConnected = DateTime.MinValue;
            DateTime penPreviouslyConnected = DateTime.MaxValue;

            foreach (PenModel pen in otherPens)
            {
                if (pen.PreviousTimePenLastConnected > penLastConnected)
                {
                    penLastConnected = pen.PreviousTimePenLastConnected;
                }

                if (pen.TimePenLastConnected < penPreviouslyConnected)
                {
                    penPreviouslyConnected = pen.TimePenLastConnected;
                }
            }

            var recentGroupList = new List<String>();

            // The first pass keeps groups whose items were downloaded strictly inside that window.
            // System groups always qualify, but other groups qualify only when this pen has a user
            // certificate. Contains keeps each group name once.
            foreach (FileItemModel fileItem in fileItems)
            {
                if (fileItem.DownloadDateTime > penLastConnected && fileItem.DownloadDateTime < penPreviouslyConnected)
                {
                    if (fileItem.SystemGroup || (!fileItem.SystemGroup && !string.IsNullOrEmpty(penModel.UserCertificate)))
                    {
                        if (!recentGroupList.Contains(fileItem.GroupName))
                        {
                            recentGroupList.Add(fileItem.GroupName);
                        }
                    }
                }
            }

            // The second pass adds any system group downloaded before this pen's own last
            // connection, whatever the window.
            foreach (FileItemModel fileItem in fileItems)
            {
                if (fileItem.SystemGroup && fileItem.DownloadDateTime < penModel.TimePenLastConnected && !recentGroupList.Contains(fileItem.GroupName))
                {
                    recentGroupList.Add(fileItem.GroupName);
                }
            }

            // Groups whose version on the pen is at least the available version are dropped: pen 3
            // against table 3 is dropped, while pen 2 against table 3 is kept. They are gathered
            // first and removed afterwards, because removing from recentGroupList inside its own
            // foreach would throw.
            List<String> installedGroups = new List<String>();

            foreach (String groupName in recentGroupList)
            {
                if (PenFileItemTable.GetGroupVersion(penID, groupName) >= FileItemTable.GetGroupVersion(groupName, penModel.PenType, penModel.PenLocale))
                {
                    installedGroups.Add(groupName);
                }
            }

            installedGroups.ForEach(delegate(String groupName) { recentGroupList.Remove(groupName); });

            if (recentGroupList.Count == 0)
            {
                return;
            }

            InstallsAvailableDialog dlg = new InstallsAvailableDialog();

            // The group name is passed for both arguments, and the checked items are cast back to
            // String as group names to install.
            recentGroupList.ForEach(delegate(String item) { dlg.AddItem(item, item); });
            
            if(dlg.Show(MainForm.Instance) == DialogResult.OK)
            {
                dlg.GetCheckedItems().ForEach(delegate(object group) 
                    { 
                        FileItemInstallerController.Instance.InstallGroup(penID, (String)group); 
                    }
                );
            }
        }

        /// <summary>
        /// Refreshes stored memory and firmware data for the pen whose transfer worker stopped.
        /// </summary>
        private void FileItemInstallerProcessor_PenQueueTransferWorkerStopped(object sender, PenQueueTransferWorkerStoppedEventArgs e)
        {
            UpdatePenPropertiesInDatabase(e.PenID);
        }

        /// <summary>
        /// Does nothing when the pen has no row or its hardware data cannot be read. Exceptions
        /// from GetPenHardwareData are swallowed and leave hardwareInfo null.
        /// </summary>
        public void UpdatePenPropertiesInDatabase(long penID)
        {
            PenModel penModel = PenTable.CreateInstance().GetRow(penID);

            if (penModel != null)
            {
                PenService.PenHardwareData hardwareInfo = null;

                try
                {
                    hardwareInfo = PenService.GetPenHardwareData(penID);
                }
                catch (Exception)
                {
                }

                if (hardwareInfo != null)
                {
                    if (penModel.Memory == null)
                    {
                        penModel.Memory = new PenModel.PenMemory();
                    }

                    // When System is 0, the used memory is estimated: one fifth each goes to
                    // Applications and Files, and the remainder goes to System. For example,
                    // PenSize 1000 and Free 400 give 600 used, so Applications 120, Files 120 and
                    // System 360.
                    if (hardwareInfo.Memory.System == 0)
                    {
                        penModel.Memory.Total = hardwareInfo.Memory.PenSize;

                        ulong usedMemory = hardwareInfo.Memory.PenSize - hardwareInfo.Memory.Free;
                        penModel.Memory.Applications = usedMemory / 5;
                        penModel.Memory.Files = usedMemory / 5;
                        penModel.Memory.System = usedMemory - penModel.Memory.Applications - penModel.Memory.Files;
                    }
                    else
                    {
                        // Otherwise the pen's own figures are copied as reported.
                        penModel.Memory.Total = hardwareInfo.Memory.PenSize;
                        penModel.Memory.System = hardwareInfo.Memory.System;
                        penModel.Memory.Applications = hardwareInfo.Memory.Application;
                        penModel.Memory.Files = hardwareInfo.Memory.Files;
                        penModel.Memory.Free = hardwareInfo.Memory.Free;
                    }

                    penModel.FirmwareVersion = hardwareInfo.Version.FirmwareVersion;

                    PenTable.CreateInstance().UpdateItem(penModel);
                }
            }
        }

        /// <summary>
        /// Pushes every property of the model to the pen with no comparison; this overload passes a
        /// null service handle.
        /// </summary>
        public Boolean UpdatePenletProperties(long penID, PenFileItemModel model)
        {
            return UpdatePenletProperties(penID, model, null);
        }

        public Boolean UpdatePenletProperties(long penID, PenFileItemModel model, object serviceHandle)
        {
            return PenService.SetPenletProperties(penID, model.GUID, model.GroupName, model.GroupVersion, model.CategoryName, model.Name, model.Version, model.Locked, model.Private, serviceHandle);
        }

        /// <summary>
        /// Compares each argument with the stored penlet row and passes on only values that are
        /// non-empty (or non-null) and differ; everything else is sent as null. Returns false
        /// without calling the pen when no installed penlet has that GUID.
        /// </summary>
        public Boolean UpdatePenletPropertiesIfNeeded(long penID, String penletGUID, String groupName, String groupVersion, String category, String name, String version, Boolean? locked, Boolean? priv)
        {
            String newGroupName = null;
            String newGroupVersion = null;
            String newCategory = null;
            String newName = null;
            String newVersion = null;
            Boolean? newLocked = null;
            Boolean? newPri = null;

            PenFileItemModel penModel = PenFileItemTable.GetInstalledPenletByPenAndGUID(penID, penletGUID);

            if (penModel != null)
            {
                if (!String.IsNullOrEmpty(groupName) && groupName != penModel.GroupName)
                {
                    newGroupName = groupName;
                }

                if (!String.IsNullOrEmpty(groupVersion) && groupVersion != penModel.GroupVersion)
                {
                    newGroupVersion = groupVersion;
                }

                if (!String.IsNullOrEmpty(category) && category != penModel.CategoryName)
                {
                    newCategory = category;
                }

                if (!String.IsNullOrEmpty(name) && name != penModel.Name)
                {
                    newName = name;
                }

                if (!String.IsNullOrEmpty(version) && version != penModel.Version)
                {
                    newVersion = version;
                }

                if (locked != null && locked != penModel.Locked)
                {
                    newLocked = locked;
                }

                if (priv != null && priv != penModel.Private)
                {
                    newPri = priv;
                }

                return PenService.SetPenletProperties(penID, penletGUID, newGroupName, newGroupVersion, newCategory, newName, newVersion, newLocked, newPri);
            }

            return false;
        }

        /// <summary>
        /// Re-reads the pen's penlet list first so that the per-penlet comparisons use current
        /// rows. Only the group version, locked and private values are changed, and Firmware items
        /// are skipped. The first failing penlet stops the loop and returns false, leaving earlier
        /// penlets already updated.
        /// </summary>
        public Boolean UpdatePenletPropertiesForEntireGroupIfNeeded(long penID, string groupName, string groupVersion, Boolean locked, Boolean priv)
        {
            UpdatePenletList(penID);

            int startTicks = Environment.TickCount;
            Logger.LogCategory(String.Format("Updating Penlet properties for smartpen {0}", penID), LoggingCategory);

            List<PenFileItemModel> penlets = PenFileItemTable.GetPenFileItemsByPenAndGroupName(penID, groupName);

            foreach (PenFileItemModel penlet in penlets)
            {
                if (penlet.FileType != FileItemModel.FileTypes.Firmware)
                {
                    Boolean updateRes = UpdatePenletPropertiesIfNeeded(penID, penlet.GUID, null, groupVersion, null, null, null, locked, priv);

                    if (!updateRes)
                    {
                        Logger.LogCategory("Updating Penlet properties for smartpen " + penID + ", penlet:" + penlet.Name + " FAILED", LoggingCategory);
                        return false;
                    }
                }
            }

            // The elapsed time is in milliseconds, taken from Environment.TickCount.
            Logger.LogCategory("Updating Penlet properties for smartpen " + penID + " SUCCESS, time:" + (Environment.TickCount - startTicks), LoggingCategory);

            return true;
        }

        /// <summary>
        /// Sets the model's FileType as well as returning it. For example, ".jar" gives PenApp,
        /// while an unlisted extension, or one in different letter case, gives Unknown.
        /// </summary>
        private FileItemModel.FileTypes GetPenletFileType(PenFileItemModel penAppModel)
        {
            switch (penAppModel.FileExtension)
            {
                case ".afd":
                    return penAppModel.FileType = FileItemModel.FileTypes.PaperProduct;
                case ".jar":
                    return penAppModel.FileType = FileItemModel.FileTypes.PenApp;
                case ".dfu":
                    return penAppModel.FileType = FileItemModel.FileTypes.Firmware;
                default:
                    return penAppModel.FileType = FileItemModel.FileTypes.Unknown;
            }
        }

        /// <summary>
        /// A pen that is not connected gives false without the table being consulted.
        /// </summary>
        public Boolean GetPenletExists(long penID, String penletGUID)
        {
            if (!PenService.GetPenConnected(penID))
            {
                return false;
            }

            PenFileItemModel fileModel = PenFileItemTable.GetInstalledPenletByPenAndGUID(penID, penletGUID);
            return (fileModel != null);
        }

        /// <summary>
        /// Syncs the pen's PenFileItemTable rows with the penlets the pen reported and writes all
        /// changes in one UpdateItems call. Reported penlets are matched to rows by UniqueName
        /// equal to GUID, and unmatched penlets get new rows.
        /// </summary>
        internal void UpdatePenFileItemModels(List<PenletData> penletDataList, long penID)
        {
            List<PenFileItemModel> currentInstalledFileItemModels = PenFileItemTable.GetPenFileItemsByPen(penID);
            List<PenFileItemModel> updatedFileItemModels = new List<PenFileItemModel>();

            List<PenletData> preFilterPenletDataList = penletDataList;
            // Rebuilds the list without repeated UniqueNames, keeping the first occurrence: A, B,
            // A becomes A, B, so no GUID gets two rows.
            penletDataList = new List<PenletData>();

            foreach (PenletData preFilteredPenletData in preFilterPenletDataList)
            {
                Boolean isDuplicate = false;

                foreach (PenletData filteredPenletData in penletDataList)
                {
                    if (preFilteredPenletData.UniqueName == filteredPenletData.UniqueName)
                    {
                        isDuplicate = true;
                        break;
                    }
                }

                if (!isDuplicate)
                {
                    penletDataList.Add(preFilteredPenletData);
                }
            }

            foreach (PenletData penletData in penletDataList)
            {
                PenFileItemModel pdaModel = null;

                foreach (PenFileItemModel installedPenAppModel in currentInstalledFileItemModels)
                {
                    if (penletData.UniqueName == installedPenAppModel.GUID)
                    {
                        pdaModel = installedPenAppModel;
                        break;
                    }
                }

                if (pdaModel == null)
                {
                    pdaModel = PenFileItemTable.CreateInstance().CreateRow();
                    pdaModel.GUID = penletData.UniqueName;
                }

                pdaModel.Name = penletData.Name;
                pdaModel.Size = penletData.SizeInBytes;
                pdaModel.Version = penletData.Version;
                pdaModel.PenID = penID;
                pdaModel.FileFolder = String.Empty;
                pdaModel.FileName = penletData.FileName;
                pdaModel.FileType = GetPenletFileType(pdaModel);
                pdaModel.GroupName = penletData.GroupName;
                pdaModel.GroupVersion = penletData.GroupVersion;
                pdaModel.CategoryName = penletData.CategoryName;
                pdaModel.Locked = penletData.Locked;
                pdaModel.Private = penletData.Private;

                updatedFileItemModels.Add(pdaModel);
            }

            // Rows that the pen no longer reports are flagged IsDeleting. Rows still Pending
            // transfer and not being removed are the exception and are left untouched.
            foreach (PenFileItemModel currentInstalledFileItemModel in currentInstalledFileItemModels)
            {
                Boolean isInRetrievedList = false;

                foreach (PenletData penletData in penletDataList)
                {
                    if (penletData.UniqueName == currentInstalledFileItemModel.GUID)
                    {
                        isInRetrievedList = true;
                        break;
                    }
                }

                if (!isInRetrievedList)
                {
                    if (currentInstalledFileItemModel.TransferStatus != PenFileItemModel.TransferStatusType.Pending || currentInstalledFileItemModel.TransferAction == FileItemModel.TransferActionType.Removing)
                    {
                        currentInstalledFileItemModel.IsDeleting = true;
                        updatedFileItemModels.Add(currentInstalledFileItemModel);
                    }
                }
            }

            PenFileItemTable.CreateInstance().UpdateItems(updatedFileItemModels);
        }

        /// <summary>
        /// Reads the penlet list from the pen and syncs it into the table. Any exception is logged
        /// and swallowed, so callers continue with whatever rows already exist.
        /// </summary>
        public void UpdatePenletList(long penID)
        {
            Logger.LogCategory(String.Format("Updating Penlet list for smartpen {0}", penID), LoggingCategory);

            try
            {
                Logger.LogCategory(String.Format("Calling PenService.UpdatePenlets for smartpen {0}", penID), LoggingCategory);
                List<PenletData> penletDataList = PenService.UpdatePenlets(penID);
                Logger.LogCategory(String.Format("Calling UpdatePenFileItemModels for smartpen {0}", penID), LoggingCategory);
                UpdatePenFileItemModels(penletDataList, penID);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                Logger.LogCategory(String.Format("Penlet list for Smartpen {0} NOT updated, an error occured", penID), LoggingCategory);
                return;
            }

            Logger.LogCategory(String.Format("Penlet list for Smartpen {0} updated", penID), LoggingCategory);
        }
    }
}
