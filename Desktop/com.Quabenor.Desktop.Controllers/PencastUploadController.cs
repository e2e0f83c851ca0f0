/*
 * Turns selected pages and recordings into a pencast and uploads it. The public UploadPencast
 * checks that a pen is selected and has a user certificate, makes the user log in and name the
 * pencast, then calls BuildPencast to write an AFD file at a temporary path and
 * UploadPencast(afdInfo) to send it. Status-bar messages are keyed by file path so each one can
 * later be replaced or cleared. The file upload service's static events are subscribed only while
 * a single upload runs. The UploadBegan and UploadFinished hooks bracket the work, and the
 * temporary file is deleted in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Services;
using static com.Quabenor.Desktop.Services.WebServicesService;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;

namespace com.Quabenor.Desktop.Controllers
{
    /// <summary>
    /// This controller takes care of creating pencast from pages/recordings and uploading them.
    /// </summary>
    internal static class PencastUploadController
    {
        private const string LogCategory = "PencastUploadController";

        /// <summary>
        /// Invoked with null sender and args once a selected pen has been found, before the
        /// registration, login and naming checks run.
        /// </summary>
        public static EventHandler UploadBegan;

        /// <summary>
        /// Invoked from the finally block of the public UploadPencast after temp-file cleanup, so
        /// it also runs on early returns and errors that happen after UploadBegan.
        /// </summary>
        public static EventHandler UploadFinished;

        /// <summary>
        /// Create physical AFD file to be ready for upload.
        /// </summary>
        private static bool BuildPencast(AfdCreationService.PencastCreationData afdInfo)
        {
            // The outer finally clears the status message whether creation succeeds, returns false
            // or throws and is handled by the catch below.
            try
            {
                try
                {
                    // The status message is keyed by the destination AFD path, and the finally
                    // below clears it with the same key.
                    Views.MainForm.StatusController.StatusMessageService.AddMessage(afdInfo.DestinationAFD, String.Format(Strings.PENCAST_CREATION_STATUS, afdInfo.PencastName));
                    // Processes pending window messages so the status text can be drawn before
                    // CreateAfd runs.
                    Application.DoEvents();

                    // Create AFD/pencast
                    if (!AfdCreationService.CreateAfd(afdInfo))
                    {
                        // No dialog is shown here. The caller shows its own creation-error dialog
                        // when false comes back.
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogCategory("!!! Error creating AFD for pencast upload." + ex.Message, LogCategory);
                    // When false is returned after this dialog, the caller also shows its own
                    // creation-error dialog.
                    StandardDialog.Show(Strings.PENCAST_CREATION_ERROR, MessageBoxButtons.OK, Views.MainForm._viewController.CurrentViewForm, Strings.PENCAST_ERROR_TITLE);

                    return false;
                }
            }
            finally
            {
                Views.MainForm.StatusController.StatusMessageService.ClearMessage(afdInfo.DestinationAFD);
            }

            // Only reached on success, because every failure path above returns first.
            Logger.LogCategory("Pencast '" + afdInfo.PencastName + "' (AFD) created ready for upload, uploading...", LogCategory);
            return true;
        }

        /// <summary>
        /// Uploads the designated pencast (AFD) file.
        /// </summary>
        private static bool UploadPencast(AfdCreationService.PencastCreationData afdInfo)
        {
            // Any recordings make this a session upload. For example, two recordings give
            // UserSession, while a null or empty list gives UserPages.
            UploadFileType pageType = ((afdInfo.AudioList != null) && (afdInfo.AudioList.Count > 0)) ? UploadFileType.UserSession : UploadFileType.UserPages;
 
            try
            {
            
                // The handlers are attached before UploadFile so they receive its start, status
                // and stop events. They are detached in the finally so handlers on these static
                // events do not pile up across calls.
                FileUploadService.UploadStarted += FileUploadServiceUploadStarted;
                FileUploadService.UploadStatus += FileUploadServiceUploadStatus;
                FileUploadService.UploadStopped += FileUploadServiceUploadStopped;                                
                
                // A false result is logged and returned, and the caller then shows the web-error
                // dialog. Exceptions pass up to the caller's catch after the finally has
                // unsubscribed.
                if (!FileUploadService.UploadFile(afdInfo.DestinationAFD, pageType, afdInfo.PencastName))
                {
                    Logger.LogCategory("Uploading " + pageType + " '" + afdInfo.PencastName + "' failed (2)", LogCategory);
                    return false;
                }

            }
            finally
            {
                FileUploadService.UploadStarted -= FileUploadServiceUploadStarted;
                FileUploadService.UploadStatus -= FileUploadServiceUploadStatus;
                FileUploadService.UploadStopped -= FileUploadServiceUploadStopped;
            }

            return true;
        }


        private static void DoUploadBegan()
        {
            // The delegate is copied to a local before the null check, so a handler removed
            // between the check and the call cannot cause a null reference.
            EventHandler handler = UploadBegan;
            if (handler != null) handler(null, null);
        }

        private static void DoUploadFinished()
        {
            EventHandler handler = UploadFinished;
            if (handler != null) handler(null, null);
        }

        public static void UploadPencast(List<PageModel> pages, List<RecordingsModel> recordings)
        {
            // GetTempFileName reserves a unique temporary path. It becomes the AFD destination and
            // the status-message key, and is deleted in the finally below.
            string afdFileName = Path.GetTempFileName();

            PenModel selectedPen = null;
            if (PenSelectorService.GetSelectedPenModel() != null)
            {
                // The pen row is read again from PenTable by the selected model's ID to get its
                // stored fields, such as UserCertificate.
                selectedPen = Database.Tables.PenTable.CreateInstance().GetRow(PenSelectorService.GetSelectedPenModel().ID);
            }
            // This is null when no pen is selected or no row matches the ID. The method returns
            // here, before UploadBegan is invoked.
            if (selectedPen == null)
            {
                Logger.LogCategory("User tried to upload pencast and no pen is selected", LogCategory);
                StandardDialog.Show(Strings.DOCKPEN_FOR_UPLOAD, MessageBoxButtons.OK, Views.MainForm._viewController.CurrentViewForm, Strings.UPLOADSESSION_ERROR_TITLE);
                return;
            }

            // From this point every return passes through the finally block, which deletes the
            // temporary file and invokes UploadFinished.
            DoUploadBegan();         
            
            try
            {
                // Registered
                if (String.IsNullOrEmpty(selectedPen.UserCertificate))
                {
                    // An unregistered pen that is not connected cannot be sent to registration, so
                    // the user is asked to dock it.
                    if (!PenSelectorService.IsSelectedPenConnected())
                    {
                        Logger.LogCategory("User tried to upload pencast and penselected is not registered or connected, showing error msg and aborting.", LogCategory);
                        StandardDialog.Show(Strings.DOCKPEN_FOR_UPLOAD, MessageBoxButtons.OK, Views.MainForm._viewController.CurrentViewForm, Strings.UPLOADSESSION_ERROR_TITLE);
                        DoUploadFinished();
                        return;
                    }
                    Logger.LogCategory("User tried to upload pencast and penselected is not registered, redirecting to registration flow", LogCategory);
                    var dlgResult = StandardDialog.Show(Strings.UPLOADPENCAST_REGISTERPENMESSAGE_DIALOG, MessageBoxButtons.OKCancel, Views.MainForm._viewController.CurrentViewForm, Strings.UPLOADSESSION_ERROR_TITLE);
                    if (dlgResult == DialogResult.OK)
                    {
                        // Starts registration for the selected pen's serial number. The upload
                        // itself ends at the return below whether or not registration starts.
                        PenRegistrationService.BeginRegisterPen(PenSelectorService.GetSelectedPenModel().SerialNumber, true);
                    }                 
                    return;
                }
          
                String error;
                // Test user login or give change to login or cancel
                if (!UserLoginService.UserLogin(false, out error))
                {
                    // If login fails for any reason, we cancel the upload process.
                    Logger.LogCategory("User tried to upload pencast and cancelled/failed the login, aborting...", LogCategory);
                    return;
                }

                // Ask user to name Pencast
                var pencastName = PencastNameDialog.Show(Views.MainForm._viewController.CurrentViewForm);
                // Cancelling the naming dialog ends the upload without a message. Otherwise its
                // Text becomes the pencast name.
                if (pencastName.DialogResult == DialogResult.Cancel)
                {
                    return;
                }
              

                // Setup AFD values to use.
                var pencastCreationInfo = new AfdCreationService.PencastCreationData
                {
                    DestinationAFD = afdFileName,
                    AudioList = recordings,
                    PageList = pages,
                    PencastName = pencastName.Text
                };

                // Exceptions from building or uploading are logged and reported as a web error
                // here, while the outer finally still cleans up.
                try
                {
                    // Create the AFD pencast file.

                    if (!BuildPencast(pencastCreationInfo))
                    {
                        // These result dialogs are owned by MainForm.Instance, whereas the earlier
                        // checks use the current view form.
                        StandardDialog.Show(
                            String.Format(Strings.UPLOADSESSION_CREATEAFD_ERROR, pencastCreationInfo.PencastName),
                            MessageBoxButtons.OK, Views.MainForm.Instance, Strings.UPLOADSESSION_ERROR_TITLE);
                        return;
                    }

                    //  Upload pencast
                    if (!UploadPencast(pencastCreationInfo))
                    {
                        StandardDialog.Show(String.Format(Strings.UPLOAD_SESSION_WEBERROR, pencastCreationInfo.PencastName), MessageBoxButtons.OK, Views.MainForm.Instance, Strings.UPLOADSESSION_ERROR_TITLE);
                        return;
                    }

                    StandardDialog.Show(string.Format(Strings.UPLOAD_SESSION_GOOD, pencastCreationInfo.PencastName), MessageBoxButtons.OK, Views.MainForm.Instance, Strings.PENCAST_NAME_TITLE);
                }
                catch (Exception ex)
                {
                    Logger.LogCategory("Error uploading pencast," + ex.Message, LogCategory);
                    StandardDialog.Show(String.Format(Strings.UPLOAD_SESSION_WEBERROR, pencastCreationInfo.PencastName), MessageBoxButtons.OK, Views.MainForm.Instance, Strings.UPLOADSESSION_ERROR_TITLE);
                }
               
            }finally
            {
                // Delete the AFD pencast file.
                if (File.Exists(afdFileName))
                {
                    // A failed delete is only logged, so UploadFinished below still runs.
                    try
                    {
                        File.Delete(afdFileName);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogCategory("!!! Error deleting upload file '" + ex.Message + "'.", "PENCASTUPLOAD");
                    }
                }
               DoUploadFinished();
            }
        }


        /// <summary>
        /// FileUploadService events
        /// </summary>
        private static void FileUploadServiceUploadStarted(object sender, FileUploadService.UploadStartedEventArgs e)
        {
            // Events for other upload types are ignored, because the handlers are attached to a
            // shared static service.
            if (e.UploadType != UploadFileType.UserPages && e.UploadType != UploadFileType.UserSession) return;
            // The message is keyed by source file, so the status and stop handlers update and
            // clear the same entry.
            MainForm.StatusController.StatusMessageService.AddMessage(e.SrcFile, String.Format(Strings.PENCAST_UPLOAD_STATUSMESSAGE, e.UploadName));
        }

        private static void FileUploadServiceUploadStatus(object sender, FileUploadService.UploadStatusEventArgs e)
        {
            if (e.UploadType != UploadFileType.UserPages && e.UploadType != UploadFileType.UserSession) return;
            // Percentage from bytes. For example, Progress 512 and Total 2048 give 512/2048 =
            // 0.25, which times 100 is 25.
            int progress = (int)(((float)e.Progress / (float)e.Total) * 100);
            // The message is added again under the same key, this time with a progress value out
            // of 100.
            MainForm.StatusController.StatusMessageService.AddMessage(e.SrcFile, String.Format(Strings.PENCAST_UPLOAD_STATUSMESSAGE, e.UploadName), progress, 100);

        }

        private static void FileUploadServiceUploadStopped(object sender, FileUploadService.UploadStoppedEventArgs e)
        {
            if (e.UploadType != UploadFileType.UserPages && e.UploadType != UploadFileType.UserSession) return;
            // The progress entry is cleared first. The result message uses the key SrcFile + "x",
            // so it stays separate from the entry just cleared.
            MainForm.StatusController.StatusMessageService.ClearMessage(e.SrcFile);
            if (e.Success){
                MainForm.StatusController.StatusMessageService.AddMessage((e.SrcFile + "x"), String.Format(Strings.PENCAST_UPLOAD_STATUSSUCCESS, e.UploadName), 1);
            }else{

                MainForm.StatusController.StatusMessageService.AddMessage((e.SrcFile+"x"), String.Format(Strings.PENCAST_UPLOAD_STATUSBAD, e.UploadName), 1);
            }

        }
    }
}
