/*
 * Turns web store items into files stored on this computer. DownloadItem stores a pending row in
 * the download table and starts the download processor. When an item finishes, its stopped event
 * queues ProcessDownloadedItem on a background thread. That method reads the bundle's update info,
 * checks the BOM and its signature against a certificate list, and copies each signed file into a
 * folder for its pen type and locale, recording a FileItem row for each. New firmware retires
 * older firmware of the same kind, and auto install pushes the groups to matching connected pens.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using com.Quabenor.Desktop.Database.Engine.TableManagers;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.DesktopSettings;
using com.Quabenor.Desktop.Services;
using static com.Quabenor.Desktop.Services.WebStoreQueryService;
using com.Quabenor.Desktop.Utilities.Threads;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Utilities.FileSystem;
using com.Quabenor.Desktop.Views.Dialogs;
using com.Quabenor.Desktop.Updates;
using com.Quabenor.Desktop.Utilities.Security;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using com.Quabenor.Desktop.Pen;
using com.Quabenor.Desktop.Controllers.FileItemInstaller;

namespace com.Quabenor.Desktop.Controllers.WebStoreDownload
{
    static class WebStoreDownloadController 
    {
        /// <summary>
        /// Serializes ProcessDownloadedItem, so only one bundle is extracted and written to the
        /// file tables at a time, even when several downloads finish together.
        /// </summary>
        private static readonly object ProcessDownloadedItemsLock;

        /// <summary>
        /// Gathers, per group name, every pen type and locale seen across the bundle's groups with
        /// that name. For example, two groups named "A" with locale "en" and "fr" and pen types 1
        /// and 2 give one entry with PenTypeList {1, 2} and RegionList {"en", "fr"}. SystemGroup
        /// becomes true if any of those groups is a system group.
        /// </summary>
        class GroupAutoInstallParams
        {
            public GroupAutoInstallParams()
            {
                RegionList = new List<String>();
                PenTypeList = new List<int>();
            }

            public List<String> RegionList
            {
                get;
                set;
            }

            public List<int> PenTypeList
            {
                get;
                set;
            }

            public bool SystemGroup
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Runs once, before the class is first used. It creates the lock and wires the three
        /// processor events, so status messages and post-download processing work without any setup
        /// call.
        /// </summary>
        static WebStoreDownloadController()
        {
            ProcessDownloadedItemsLock = new object();
            WebStoreDownloadProcessor.Instance.WebStoreItemTransferStopped += new EventHandler<WebStoreItemTransferStoppedEventArgs>(InstanceWebStoreItemTransferStopped);
            WebStoreDownloadProcessor.Instance.WebStoreTransferStarted += new EventHandler<WebStoreTransferStartedEventArgs>(InstanceWebStoreTransferStarted);
            WebStoreDownloadProcessor.Instance.WebStoreTransferStopped += new EventHandler<WebStoreTransferStoppedEventArgs>(InstanceWebStoreTransferStopped);
        }

        private static void InstanceWebStoreTransferStarted(object sender, WebStoreTransferStartedEventArgs e)
        {
            // The fixed key "WebStoreDownloadController" lets the transfer-stopped handler clear
            // this same message.
            MainForm.StatusController.StatusMessageService.AddMessage("WebStoreDownloadController", Resources.Strings.Strings.WEB_DOWNLOADINGUPDATES_MESSAGE);
        }

        private static void InstanceWebStoreTransferStopped(object sender, WebStoreTransferStoppedEventArgs e)
        {
            MainForm.StatusController.StatusMessageService.ClearMessage("WebStoreDownloadController");
        }

        /// <summary>
        /// Reuses the row with the same DownloadID if there is one, so a repeat request does not
        /// add a second row. The row is saved and processing is started even when a pending or
        /// transferring row was left unchanged.
        /// </summary>
        private static void DownloadItem(WebStoreQueryItem webStoreQueryItem, bool autoInstall)
        {
            DownloadManagerModel model = DownloadManagerTable.SelectByDownloadID(webStoreQueryItem.DownloadID);

            if (model == null)
            {
                model = DownloadManagerTable.CreateInstance().CreateRow();
            }

            // Only update values if it is new, or is not in process, or it has not been not finished (error in downloading)
            if (model.TransferStatus != DownloadManagerModel.TransferStatusType.Pending && model.TransferStatus != DownloadManagerModel.TransferStatusType.Transferring)
            {
                model.PenTypes = new List<int>(webStoreQueryItem.PenTypes);
                model.Locale = webStoreQueryItem.Locale;
                model.DownloadFileGUID = webStoreQueryItem.DownloadFileGUID;
                model.DownloadURL = webStoreQueryItem.DownloadURL;
                model.InfoURL = webStoreQueryItem.InfoURL;
                model.Description = webStoreQueryItem.Description;
                model.Name = webStoreQueryItem.Name;
                model.FileName = " ";
                model.FolderName = " ";
                model.DownloadID = webStoreQueryItem.DownloadID;
                model.DownloadVersion = webStoreQueryItem.DownloadVersion;
                model.TransferStatus = DownloadManagerModel.TransferStatusType.Pending;
                // Auto install is kept only when the user's smartpen setting allows it; otherwise
                // it is stored as false, whatever the caller asked for.
                model.AutoInstall = UserSettings.Instance.Smartpen.AutoInstallToPen ? autoInstall : false;
            }

            DownloadManagerTable.CreateInstance().UpdateItem(model);

            StartWebStoreDownloadProcessing();
        }

        /// <summary>
        /// Downloads an Item to the users computer.
        /// </summary>
        /// <param name="downloadGUID"></param>
        public static void DownloadItem(String downloadGUID, bool autoInstall)
        {
            Logger.LogCategory("DownloadItem called for DownloadGUID:" + downloadGUID.ToString() + " AutoInstall:" + autoInstall.ToString(), "DownloadItem");
            List<WebStoreQueryItem> foundItems = WebStoreQueryService.AvailableItems;

            foreach (WebStoreQueryItem webStoreQueryItem in foundItems)
            {
                if (String.Compare(webStoreQueryItem.DownloadFileGUID, downloadGUID, true) == 0)
                {
                    DownloadItem(webStoreQueryItem, autoInstall);
                    return;
                }
            }

            // if we got here, there was no matching item found in the available list for download
            Logger.LogCategory("ERROR - attempt to download an item that is not available on the server, DownloadGUID:" + downloadGUID.ToString(), "DownloadItem");
        }

        public static void StartWebStoreDownloadProcessing()
        {
            WebStoreDownloadProcessor.Instance.DownloadPendingItems();
        }

        /// <summary>
        /// Marks the download row as deleting, when the row still exists, and shows the error
        /// dialog. It removes the temp extract folder only when a non-empty path to an existing
        /// folder is given; the early failures pass null because nothing has been extracted yet.
        /// </summary>
        private static void HandleBadBundle(long modelID, String tempExtractFolder, String message, String title)
        {
            DownloadManagerModel model = DownloadManagerTable.CreateInstance().GetRow(modelID);
            if (model != null)
            {
                model.IsDeleting = true;
                DownloadManagerTable.CreateInstance().UpdateItem(model);
            }

            StandardDialog.Show(message, MessageBoxButtons.OK, MainForm.Instance, title);

            if (!String.IsNullOrEmpty(tempExtractFolder) && Directory.Exists(tempExtractFolder))
            {
                Directory.Delete(tempExtractFolder, true);
            }
        }

        private static void BackupBundle(String filePath, String prefix)
        {
        }

        /// <summary>
        /// The checks run in a fixed order: read Update.xml, confirm the bundle holds a BOM,
        /// extract, then verify the signature. Files are copied only after all of these pass, so a
        /// rejected bundle leaves no FileItem rows behind. All rows share one downloadTime.
        /// </summary>
        static void ProcessDownloadedItem(long modelID, String filePath, bool autoInstall)
        { 
            lock (ProcessDownloadedItemsLock)
            {
                DateTime downloadTime = DateTime.Now;

                UpdateBundle bundle = new UpdateBundle(filePath);

                bool useQuabenorCertificate = false;

                UpdateInfo updateInfo = null;
                // A read or parse failure is logged and not rethrown. It leaves updateInfo null,
                // which is then handled as a bad bundle.
                try
                {
                    bundle.Read();

                    // Bundle file contains Update.xml - this is where the 
                    // information about the contents of the bundle file is
                    updateInfo = bundle.GetUpdateInfo();
                }
                catch (Exception e)
                {
                    Logger.LogError(e);
                    Logger.LogCategory("!!! Error with downloaded bundle, showing user message and aborting", "DRM");
                }

                if (updateInfo == null)
                {
                    Logger.LogCategory("!!! Bad Downloaded bundle. Does not contain Update.XML", "DRM");
                    HandleBadBundle(modelID, null, Resources.Strings.Strings.BUNDLE_DOWNLOAD_FAILED_DRM_MESSAGE, Resources.Strings.Strings.BUNDLE_DOWNLOAD_FAILED_DRM_TITLE);
                    return;
                }

                // If any group is a system group, the whole bundle is checked against the built-in
                // certificate alone, and a user certificate is not accepted.
                foreach (UpdateGroup updateGroup in updateInfo.GroupList)
                {
                    if (updateGroup.System == true)
                    {
                        useQuabenorCertificate = true;
                        break;
                    }
                }

                bool validBundle = ValidateBundle(bundle);
                if (validBundle == false)
                {
                    Logger.LogCategory("!!! Bad Downloaded bundle. Does not contain BOM.XML", "DRM");
                    HandleBadBundle(modelID, null, Resources.Strings.Strings.BUNDLE_DOWNLOAD_FAILED_DRM_MESSAGE, Resources.Strings.Strings.BUNDLE_DOWNLOAD_FAILED_DRM_TITLE);
                    return;
                }

                // A random name under the temp path keeps each extraction apart from other bundles
                // and from earlier runs.
                String tempExtractFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                Directory.CreateDirectory(tempExtractFolder); 

                bundle.ExtractFiles(tempExtractFolder);
                bundle.ExtractBOM(tempExtractFolder);

                // validate our extracted bundle DRM
                if (!ValidateBundleDRM(tempExtractFolder, useQuabenorCertificate))
                {
                    // Bad bundle, bail out now
                    Logger.LogCategory("!!! Downloaded bundle was invalid (DRM failure), not adding entries to database.", "DRM");
                    HandleBadBundle(modelID, tempExtractFolder, Resources.Strings.Strings.BUNDLE_DOWNLOAD_FAILED_DRM_MESSAGE, Resources.Strings.Strings.BUNDLE_DOWNLOAD_FAILED_DRM_TITLE);
                    try
                    {
                        Directory.Delete(tempExtractFolder, true);
                    }
                    catch (Exception)
                    {
                        Logger.LogCategory("!!! problem deleting temp download folder '" + tempExtractFolder + "'.", "DRM");
                    }
                    return;
                }


                // Gets the list of files the BOM signs, using the same certificate choice as the
                // DRM check. Each copied file must appear in it.
                List<String> validFiles = DRMHelper.GetValidFilesFromBOM(Path.Combine(tempExtractFolder, "BOM.XML"), tempExtractFolder, GetCertificateList(useQuabenorCertificate), false);
                List<FileItemModel> models = new List<FileItemModel>();
                Dictionary<String, GroupAutoInstallParams> groupAutoInstallList = new Dictionary<String, GroupAutoInstallParams>();

                // for each update group, save the grouped files in a new folder
                foreach (UpdateGroup group in updateInfo.GroupList)
                {
                    String groupFolder = Path.Combine(tempExtractFolder, group.Folder);

                    // Each group is installed once for each pen type it lists. Its files are
                    // copied, and rows written, separately for every pen type and locale pair.
                    foreach (int penType in group.PenTypeList)
                    {
                        // auto install needs 1 list per group name, current thinking is new group name=new list item
                        if (groupAutoInstallList.ContainsKey(group.Name) == false)
                        {
                            groupAutoInstallList.Add(group.Name, new GroupAutoInstallParams());
                        }

                        if (groupAutoInstallList[group.Name].PenTypeList.Contains(penType) == false)
                        {
                            groupAutoInstallList[group.Name].PenTypeList.Add(penType);
                        }

                        if (groupAutoInstallList[group.Name].RegionList.Contains(group.Locale) == false)
                        {
                            groupAutoInstallList[group.Name].RegionList.Add(group.Locale);
                        }

                        if (group.System == true)
                        {
                            groupAutoInstallList[group.Name].SystemGroup = true;
                        }

                        // The destination depends only on pen type and locale, so groups that
                        // share both write into the same folder.
                        String updateFolder = Paths.GetExtractedDownloadFilesFolder(penType, group.Locale);
                        if (Directory.Exists(updateFolder) == false)
                        {
                            Directory.CreateDirectory(updateFolder);
                        }


                        // copy from temp bundle folder to specific download folder
                        foreach (UpdateFile updateFile in group.FileList)
                        {
                            String fromFilePath = Path.Combine(groupFolder, updateFile.FileName);                        
                            // Path.GetFileName drops any subfolder from the bundle entry, so
                            // "sub/a.bin" is stored as a.bin directly in the update folder, and an
                            // existing file of that name is overwritten.
                            String destFilePath = Path.Combine(updateFolder, Path.GetFileName(updateFile.FileName));

                            // Rejects entries whose resolved path leaves the extract folder, such
                            // as names containing "..". Nothing from outside the bundle is copied
                            // in.
                            if (!IsPathInsideFolder(fromFilePath, tempExtractFolder))
                            {
                                Logger.LogCategory("!!! File '" + updateFile.FileName + "' lies outside the extracted bundle, skipping it.", "DRM");
                                continue;
                            }

                            if (!IsFileInList(fromFilePath, tempExtractFolder, validFiles))
                            {
                                Logger.LogCategory("!!! File '" + updateFile.FileName + "' is not signed in the BOM, skipping it.", "DRM");
                                continue;
                            }

                            // copy each file to the correct folder
                            File.Copy(fromFilePath, destFilePath, true);

                            // Add to database
                            FileItemModel f = FileItemTable.SelectByGuidAndPenTypeAndLocale(updateFile.GUID, penType, group.Locale);
                            if (f == null)
                            {
                                f = FileItemTable.CreateInstance().CreateRow();
                                f.GUID = updateFile.GUID;
                            }

                            // Set the Transfer action from the XML value given in the Update.XML File
                            f.TransferAction = updateFile.Action;
                            f.CategoryName = group.Category;
                            f.FileName = updateFile.FileName;
                            f.Name = updateFile.Name;
                            f.FileFolder = Path.GetDirectoryName(destFilePath);
                            f.Version = updateFile.Version;
                            // The size is read from the file on disk after the copy, not taken
                            // from Update.xml.
                            f.Size = (ulong)new System.IO.FileInfo(f.FilePath).Length;
                            f.FileType = updateFile.FileType;
                            f.TransferOrder = updateFile.TransferOrder;
                            f.GroupName = group.Name;
                            f.GroupVersion = group.Version;
                            f.SystemGroup = group.System;
                            f.Locked = group.Locked;
                            f.Private = group.Private;
                            f.DownloadDateTime = downloadTime;
                            f.PenType = penType;
                            f.Locale = group.Locale;

                            models.Add(f);

                            // Cleanup - type if firmware
                            if (f.FileType == FileItemModel.FileTypes.Firmware)
                            {
                                CleanupFirmwareFiles(f);
                            }
                        }

                    }
                }

                // Every row collected across all groups is written in one call, after all the
                // copies have finished.
                FileItemTable.CreateInstance().UpdateItems(models);

                // remove any temporary update folder(s)
                Directory.Delete(tempExtractFolder, true);

                // groupAutoInstallList is filled for every bundle but is used only when auto
                // install was requested.
                if (autoInstall == true)
                {
                    AutoInstallGroupsToConnectedPens(groupAutoInstallList);
                }

            }
        }

        /// <summary>
        /// Both sides go through Path.GetFullPath and are compared without regard to case. So
        /// "a\..\b.bin" in the list matches folder\b.bin.
        /// </summary>
        private static bool IsFileInList(String path, String folder, List<String> files)
        {
            String fullPath = Path.GetFullPath(path);
            foreach (String file in files)
            {
                if (String.Compare(Path.GetFullPath(Path.Combine(folder, file)), fullPath, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsPathInsideFolder(String path, String folder)
        {
            // Adding one trailing separator after trimming makes the prefix test match whole
            // folder names. With folder C:\T\x, the path C:\T\x2\f is rejected, because
            // "C:\T\x2\f" does not start with "C:\T\x\".
            String fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Deletes firmware files for the same pen type and locale that share the new file's
        /// bootloader kind but have a different file name. A new bootloader replaces older
        /// bootloaders, and other firmware replaces older non-bootloader firmware. Each removed
        /// file is deleted from disk, and its row is saved with IsDeleting set.
        /// </summary>
        static void CleanupFirmwareFiles(FileItemModel fileItemModel)
        {
            if ( fileItemModel.FileType != FileItemModel.FileTypes.Firmware )
            {
                return;
            }

            // select all firmware files 
            List<FileItemModel> f = FileItemTable.SelectByPenTypeAndLocale(fileItemModel.PenType, fileItemModel.Locale);
            if (f.Count > 0)
            {
                List<FileItemModel> deleteList = new List<FileItemModel>();

                // look for firmware files other than this one
                foreach (FileItemModel file in f)
                {
                    // look for different name and firmware
                    if (file.FileType == FileItemModel.FileTypes.Firmware && file.FileName != fileItemModel.FileName)
                    {
                        // if it is the bootloader
                        if (fileItemModel.IsBootloader == true)
                        {
                            // if it is a file that isnt the bootloader, remove it.
                            if (file.IsBootloader == true)
                            {
                                deleteList.Add(file);
                            }
                        }
                        else
                        {
                            // if it is not a bootloader and one of our found files is not s bootloader, remove it
                            if (file.IsBootloader == false)
                            {
                                deleteList.Add(file);
                            }
                        }
                    }
                }

                // found files to delete
                if ( deleteList.Count > 0 )
                {
                    foreach (FileItemModel f2 in deleteList)
                    {
                        Logger.LogCategory("Removing old File: " + f2.FilePath, "FileCleanup");
                        File.Delete(f2.FilePath);
                        f2.IsDeleting = true;
                    }                        

                    // update tables
                    FileItemTable.CreateInstance().UpdateItems(deleteList);
                }
            }
        }

        /// <summary>
        /// Goes through every pen in the pen table and skips those not connected. A group is
        /// installed to a pen when the pen's type and locale both appear in the group's lists. It
        /// must also be a system group, or the pen must have a user certificate.
        /// </summary>
        static void AutoInstallGroupsToConnectedPens(Dictionary<String, GroupAutoInstallParams> groupAutoInstallList)
        {
            // find all connected pens, and install groups to them
            List<PenModel> pens = PenTable.GetAllPens();
            foreach (PenModel penModel in pens)
            {
                if (PenService.GetPenConnected(penModel.ID) == true)
                {
                    List<String> installList = new List<String>();
                    foreach (String key in groupAutoInstallList.Keys)
                    {
                        if (groupAutoInstallList[key].PenTypeList.Contains(penModel.PenType) && groupAutoInstallList[key].RegionList.Contains(penModel.PenLocale))
                        {
                            if (groupAutoInstallList[key].SystemGroup == true || String.IsNullOrEmpty(penModel.UserCertificate) == false)
                            {
                                installList.Add(key);
                            }
                        }
                    }

                    if (installList.Count > 0)
                    {
                        InstallGroupsToPen(penModel.ID, installList);
                    }
                }
            }
        }
        #region Install non Default Groups


        /// <summary>
        /// Connection is checked again here because time may pass between the pen scan and the
        /// install. Groups are installed one at a time, in list order.
        /// </summary>
        static void InstallGroupsToPen(long penID, List<String> groupList)
        {
            if (PenService.GetPenConnected(penID) == true)
            {
                groupList.ForEach(group =>
                {
                    FileItemInstallerController.Instance.InstallGroup(penID, group);
                });
            }
        }
        #endregion

        #region DRM Code
        /// <summary>
        /// Always starts the list with the built-in certificate: index 1 of the key array is
        /// decoded as a base64 X509 certificate, and index 0 is only logged. For system bundles the
        /// list stops there. Otherwise the user certificate from the system table is added when one
        /// is present. A value that fails to decode is logged and skipped, so it does not fail the
        /// download.
        /// </summary>
        static List<DRMHelper.CertificateSubject> GetCertificateList(bool onlyUseQuabenor)
        {
            List<DRMHelper.CertificateSubject> certificateSubjectList = new List<DRMHelper.CertificateSubject>();

            // Load Certificates and check DRM signature
            String[] strPublicKey = DRMHelper.GetQuabenorPublicKey();
            X509Certificate2 certQuabenor = DRMHelper.GetX509FromBase64(strPublicKey[1]);
            certificateSubjectList.Add(new DRMHelper.CertificateSubject(certQuabenor.Subject, certQuabenor));
            Logger.LogCategory("Found Public Certificate '" + strPublicKey[0] + "'", "DRM");

            if (onlyUseQuabenor == true)
            {
                Logger.LogCategory("Bundle is system bundle, only using quabenor certificate.", "DRM");
                return certificateSubjectList;
            }

            // Now add the certificate from the database
            String strCertificate = Desktop.Database.Tables.SystemTable.GetUserCertificate();

            if (!String.IsNullOrEmpty(strCertificate))
            {
                try
                {

                    X509Certificate2 x509Certificate = DRMHelper.GetX509FromBase64(strCertificate);
                    Logger.LogCategory("Found User Certificate '" + x509Certificate.Subject + "'", "DRM");
                    certificateSubjectList.Add(new DRMHelper.CertificateSubject(x509Certificate.Subject, x509Certificate));
                }
                catch (Exception)
                {
                    Logger.LogCategory("!!! Found User Certificate in Database, but it appears invalid, ignoring it...", "DRM");
                }
            }
            return certificateSubjectList;
        }

        static bool ValidateBundleBOMExists(String extractedBundleFolder)
        {
            // make sure files were extracted and BOM file is there
            String bomFilePath = Path.Combine(extractedBundleFolder, "BOM.XML");
            if (File.Exists(bomFilePath) == false)
            {
                // If does not exist - fail
                Logger.LogCategory("!!! BOM.XML File not extracted for download, aborting...", "DRM");
                return false;

            }
            return true;
        }
        
        /// <summary>
        /// Returns false when BOM.XML was not extracted, when the BOM yields no valid files, or
        /// when DRMHelper throws a DRMException. Any other exception is not caught here and passes
        /// to the caller.
        /// </summary>
        static bool ValidateBundleDRM(String extractedBundleFolder, bool forceQuabenor)
        {
            // make sure files were extracted and BOM file is there
            String bomFilePath = Path.Combine(extractedBundleFolder, "BOM.XML");
            if (File.Exists(bomFilePath) == false)
            {
                // If does not exist - fail
                Logger.LogCategory("!!! BOM.XML File not extracted for download, aborting...", "DRM");
                return false;
                   
            }

            List<DRMHelper.CertificateSubject> certificateSubjectList = GetCertificateList(forceQuabenor);

            // Now check BOM file -- 
            // If checks out, return list of files in BOM (to check again against new file lists).
            // If fails, return exception with the reason for failing, caller can deal with it how they want.
            
            try
            {
                List<String> validFiles = DRMHelper.GetValidFilesFromBOM(bomFilePath, extractedBundleFolder, certificateSubjectList, false);
                if (validFiles.Count < 1)
                {
                    Logger.LogCategory("!!! No files are valid in downloaded BOM, aborting...", "DRM");
                    return false;
                }
            }
            catch (DRMException e)
            {
                Logger.LogCategory("DRM Exception: " + e.Message, "DRM");
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Checks only that the bundle carries a BOM. Its signature is checked after extraction in
        /// ValidateBundleDRM.
        /// </summary>
        static bool ValidateBundle(UpdateBundle bundle)
        {
            if (bundle.DoesBundleContainBOM() == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// On success, the download row is looked up, and the bundle work runs on a below-normal
        /// priority pool thread that keeps the current culture, off the thread that raised the
        /// event. On failure, only a dialog is shown. A missing row on success is ignored.
        /// </summary>
        static void InstanceWebStoreItemTransferStopped(object sender, WebStoreItemTransferStoppedEventArgs e)
        {
            if (e.Success == true)
            {
                DownloadManagerModel model = DownloadManagerTable.CreateInstance().GetRow(e.ModelID);

                if (model != null)
                {
                    CurrentCultureThreadPool.CultureQueueUserWorkItem(a =>
                            {
                                ProcessDownloadedItem(model.ID, model.PathName, e.AutoInstall);
                                // The downloaded bundle file is deleted once ProcessDownloadedItem
                                // returns, whether it was accepted or rejected. It is not deleted
                                // if processing throws.
                                File.Delete(model.PathName);
                            }, ThreadPriority.BelowNormal);
                }
            }
            else
            {
                StandardDialog.Show(Desktop.Resources.Strings.Strings.FAILED_DOWNLOAD_DIALOG_MESSAGE, MessageBoxButtons.OK, MainForm.Instance, "");
            }
        }


    }
}
