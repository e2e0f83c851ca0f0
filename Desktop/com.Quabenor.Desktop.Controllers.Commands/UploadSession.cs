/*
 * Uploads the first selected recording together with the notebook pages it refers to. It resolves
 * the recording row, collects each distinct page that can be found, and passes both lists to the
 * pencast upload controller. Every path returns null. A missing recording row is the only case
 * that shows an error dialog; the other problems are only logged.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using com.Quabenor.Desktop.Database.Engine.TableManagers;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;
using com.Quabenor.Common.Debugging.Logging;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    public class UploadSession : BaseRecordingsViewSelectionCommand
    {
        public const string CommandName = "UploadSession";

        public UploadSession(object[] controls, RecordingsForm mainForm)
            : base(CommandName, controls, mainForm, true)
        {
        }

        protected object UploadTheSession(Form parentForm)
        {
            // A null list and an empty list are told apart in the log, but both abort with null.
            List<long> uploadIDs = GetUploadRecordingIDs();
            if (uploadIDs == null)
            {
                Logger.LogCategory("Upload Sessions called but none found selected.", CommandName.ToUpper());
                return null;
            }

            // More than one selected ID is logged, and the upload continues with the first.
            if (uploadIDs.Count > 1)
            {
                Logger.LogCategory("Multiple Sessions attempted to be uploaded, taking first. Not Supported!", CommandName.ToUpper());
            }

            if (uploadIDs.Count < 1)
            {
                Logger.LogCategory("Upload Session from tab called with no loaded sessions, Aborting", CommandName.ToUpper());
                return null;
            }

            RecordingsModel recording = RecordingsTable.CreateInstance().GetRow(uploadIDs[0]);
            if (recording == null)
            {
                Logger.LogCategory("Unable to locate recording to upload in database, ID '" + uploadIDs[0] + ", aborting.",
                                   CommandName.ToUpper());
                // The dialog is parented to the form passed in, which DoExecute sets to the
                // recordings form.
                StandardDialog.Show(Strings.UPLOADSESSION_ERROR, MessageBoxButtons.OK, parentForm,
                                    Strings.UPLOADSESSION_ERROR_TITLE);
                return null;
            }

            // Can only be one pencast here, but going to keep the architecture intact
            List<RecordingsModel> pencastsToUpload = new List<RecordingsModel>{recording};
            List<PageModel> pagesToUpload = new List<PageModel>();

            // Add the pages only once to the upload
            if (recording.Pages != null && recording.Pages.Count >= 1)
            {
                // Duplicate pages are dropped through PageModel's equality. Pages that cannot be
                // found are logged and skipped, so the upload can go ahead with fewer pages or
                // with none.
                foreach (RecordingsModel.RecordingNotebookPage nbPageID in recording.Pages)
                {
                    PageModel pageModel = PageTable.GetPage(nbPageID.NotebookID, nbPageID.PageID);
                    if (pageModel != null)
                    {
                        if (!pagesToUpload.Contains(pageModel))
                        {
                            pagesToUpload.Add(pageModel);
                        }
                    }
                    else
                    {
                        Logger.LogCategory("Unable to locate a page for a pencast upload, Notebook '" + nbPageID.NotebookID + "', page '" +
                                           nbPageID.PageID + "'., skipping",
                                           CommandName.ToUpper());
                    }
                }
            }

            // This call happens even when no pages were found, or when the recording lists no
            // pages at all.
            PencastUploadController.UploadPencast(pagesToUpload, pencastsToUpload);

            return null;
        }
        
        protected override object DoExecute(WindowsCommandArguments param)
        {
            return UploadTheSession(RecordingsForm);
        }
    }
}
