/*
 * Deletes the selected pages of a notebook from the pen and then from the local database,
 * optionally along with their audio recordings. DoExecute finds the notebook and stops if a
 * Current notebook's known pen is disconnected. Otherwise it calls DoDeletePage, which asks the
 * user to confirm and asks about audio before calling DeletePagesAndAudio. That method handles
 * audio first (pen, then database) and pages second (pen, then database), and lets the user decide
 * at each pen failure whether to go on. Pen steps run only for Current notebooks that have a pen
 * ID.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using com.Quabenor.Desktop.API;
using com.Quabenor.Desktop.CustomControls.Dialogs;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;
using com.Quabenor.Common.Debugging.Logging;
using System;
using com.Quabenor.Desktop.Pen;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    internal class DeletePage : BasePageSelectionCommand
    {
        public new const string CommandName = "DeletePage";

        public DeletePage(object[] controls, NotebookAndPageForm nbForm)
            : base(CommandName, controls, nbForm)
        {
        }

        /// <summary>
        /// Returns true without touching the database when there is nothing to remove. Otherwise it
        /// reports the outcome both as the return value and as a status message, which uses the
        /// same message key for success and failure.
        /// </summary>
        protected virtual bool DeleteAudioFromDatabase(ICollection<RecordingsModel> audioToDelete)
        {
            if (audioToDelete == null || audioToDelete.Count < 1)
                return true;

            bool delFromDBFailed = (!AudioDataManager.RemoveRecordings(audioToDelete));

            if (delFromDBFailed)
            {
                MainForm.StatusController.StatusMessageService.AddMessage("RemoveRecordingFromPen", Strings.RECORDING_REMOVE_FROM_DESKTOP_FAILURE, 1);
                return false;
            }
            MainForm.StatusController.StatusMessageService.AddMessage("RemoveRecordingFromPen", Strings.RECORDING_REMOVE_FROM_DESKTOP_SUCCESS, 1);
            return true;
        }

        /// <summary>
        /// Returns early, deleting nothing, when the page list is null or empty. isCurrentNotebook
        /// and penID together decide whether the pen is touched at all; for other notebooks only
        /// database rows are removed.
        /// </summary>
        private void DeletePagesAndAudio(IList<PageModel> pagesToDelete, long nbID, bool isCurrentNotebook, long? penID, bool deleteAudio)
        {
            if (pagesToDelete == null || pagesToDelete.Count < 1)
            {
                Logger.LogCategory("No pages available to delete for notebook " + nbID + ", not deleting.", CommandName);
                return;
            }

            if (deleteAudio)
            {
                List<RecordingsModel> audioToDelete = AudioDataManager.GetRecordingsForPages(pagesToDelete);
                bool delOnPenOkay = true;
                Logger.LogCategory(string.Format("Deleting {0} pages for notebook {1}. deleting {2} audio files.",pagesToDelete.Count,nbID,audioToDelete.Count),CommandName);

                // Without a Current notebook and a pen, delOnPenOkay stays true and the audio goes
                // straight to the database delete.
                if (isCurrentNotebook && penID != null)
                {
                    delOnPenOkay = DeleteAudioFromPen(audioToDelete, (long)penID);
                }

                if (!delOnPenOkay)
                {
                    Logger.LogCategory("Error deleting audio from pen associated with pages being deleted", CommandName);
                    // Yes removes the audio rows despite the pen failure. No keeps the audio rows
                    // but still goes on to the page deletion. Cancel stops before any page is
                    // deleted.
                    DialogResult del = StandardDialog.Show(string.Format(Strings.DELETE_PAGES_AUDIOPENERROR), MessageBoxButtons.YesNoCancel, NbForm, Strings.DELETE_PAGES_AUDIOPENERROR_TITLE);

                    if (del == DialogResult.Yes)
                    {
                        Logger.LogCategory("User decided to allow pen audio delete failure and continue.", CommandName);
                        DeleteAudioFromDatabase(audioToDelete);
                    }

                    if (del == DialogResult.Cancel)
                    {
                        Logger.LogCategory("User decided to cancel page delete due to pen audio delete failure.", CommandName);
                        return;
                    }
                }
                else
                {
                    DeleteAudioFromDatabase(audioToDelete);
                }
            }
            else
            {
                Logger.LogCategory(string.Format("Deleting {0} pages for notebook {1}. NO Audio to delete.", pagesToDelete.Count, nbID),CommandName);
            }

            bool delPagesOkay = true;

            if (isCurrentNotebook && penID != null)
            {
                delPagesOkay = DeletePagesFromPen(pagesToDelete, (long)penID);
            }

            if (!delPagesOkay)
            {
                Logger.LogCategory("Error deleting pages from pen", CommandName);
                // Only No stops here, and audio removed above stays removed. Yes continues to the
                // database delete while the pen may still hold the pages.
                DialogResult del = StandardDialog.Show(string.Format(Strings.DELETE_PAGES_PENERROR), MessageBoxButtons.YesNo, NbForm, Strings.DELETE_PAGES_AUDIOPENERROR_TITLE);

                if (del == DialogResult.No)
                {
                    Logger.LogCategory("User decided to cancel page delete due to pen page delete failure.", CommandName);
                    return;
                }
            }

            PageDataManager.DeletePagesFromDatabase(pagesToDelete, true); //delete pages
            MainForm.StatusController.StatusMessageService.AddMessage("RemovePagesFromLD", Strings.PAGES_REMOVE_FROM_DESKTOP_SUCCESS, 1);
        }

        /// <summary>
        /// The notebook comes from the viewed notebook when that is valid, else from the page
        /// viewer's notebook.
        /// </summary>
        private void DoDeletePage()
        {
            NotebookModel nb;
            List<PageModel> pagesToDelete;
            bool alsoDeleteAudio = false;
            pagesToDelete = NbForm.GetSelectedPages();

            if (NbForm.CurrentViewManager.IsViewingValidNotebook())
                nb = NotebookTable.CreateInstance().GetRow((long)NbForm.CurrentViewManager.CurrentlyViewedNotebookID);
            else
                nb = NotebookTable.CreateInstance().GetRow((long)NbForm.PageViewer.CurrentNotebookID);

            DialogResult del;
            // Notebook view names the number of selected pages; page view names the single page
            // shown.
            if (NbForm.CurrentViewManager.IsViewMode(NotebookAndPageForm.CurrentView.ViewMode.Notebook))
                del = StandardDialog.Show(string.Format(Strings.DELETEPAGE_THUMBVIEW_INITIAL, pagesToDelete.Count, nb.Name), MessageBoxButtons.YesNo, NbForm, Strings.DELETEPAGE_TITLE);
            else
                del = StandardDialog.Show(string.Format(Strings.DELETEPAGE_PAGEVIEW_INITIAL, NbForm.PageViewer.CurrentPageItem.PageName, nb.Name), MessageBoxButtons.YesNo, NbForm, Strings.DELETEPAGE_TITLE);

            if (del != DialogResult.Yes)
                return;

            //If this is not a data backup or smart notebook, we need to ask about deleting audio (they don't have audio)
            if (AudioDataManager.GetPagesHaveRecordings(pagesToDelete))
            {
                if (NbForm.CurrentViewManager.IsViewMode(NotebookAndPageForm.CurrentView.ViewMode.Notebook))
                    del = StandardDialog.Show(string.Format(Strings.DELETEPAGE_THUMBVIEW_AUDIOEXISTS, pagesToDelete.Count), MessageBoxButtons.YesNoCancel, NbForm, Strings.DELETEPAGE_TITLE_AUDIO);
                else
                    del = StandardDialog.Show(string.Format(Strings.DELETEPAGE_PAGEVIEW_AUDIOEXISTS, pagesToDelete[0]), MessageBoxButtons.YesNoCancel, NbForm, Strings.DELETEPAGE_TITLE_AUDIO);
                if (del == DialogResult.Cancel)
                {
                    return;
                }

                // With Cancel already handled, Yes sets the flag. No keeps the recordings, but the
                // pages are still deleted.
                if (del != DialogResult.No)
                {
                    alsoDeleteAudio = true;
                }
            }
            DeletePagesAndAudio(pagesToDelete, nb.ID, nb.State == NotebookModel.NotebookState.Current, nb.PenID, alsoDeleteAudio);
        }

        /// <summary>
        /// Returns false without trying any page when the pen is not connected or not idle. Each
        /// page's own notebook supplies the GUID and copy number. Pages whose notebook row is
        /// missing are skipped and don't count as errors. A failure does not stop the loop: with
        /// three pages where the second fails, the third is still sent, hadError becomes true and
        /// the result is false.
        /// </summary>
        protected bool DeletePagesFromPen(IList<PageModel> pagesToDelete, long penID)
        {
            if (!PenService.GetPenConnected(penID))
            {
                return false;
            }
            if (!PenService.PenInIdleState(penID))
            {
                return false;
            }

            bool hadError = false;
            foreach (PageModel p in pagesToDelete)
            {
                NotebookModel nb = NotebookTable.CreateInstance().GetRow((long)p.NotebookID);
                if (nb != null)
                {
                    if (!PenService.DeletePage((int)penID, nb.GUID, nb.Copy, p.PageNumber))
                        hadError = true;
                }
            }
            if (hadError)
            {
                Logger.LogCategory("There was an error deleting at least one of the pages from pen " + penID, CommandName);
            }
            else
            {
                Logger.LogCategory("Pages removed from pen " + penID + " successfully.",CommandName);
            }
            return !hadError;
        }

        /// <summary>
        /// A null or empty list counts as success. A disconnected or busy pen fails before any
        /// removal is attempted.
        /// </summary>
        protected bool DeleteAudioFromPen(List<RecordingsModel> audioToDelete, long penID)
        {
            if (audioToDelete == null || audioToDelete.Count < 1)
                return true;

            if (!PenService.GetPenConnected(penID))
            {
                return false;
            }
            if (!PenService.PenInIdleState(penID))
            {
                return false;
            }

            return RemoveRecordingFromPen.RemoveFromPen(audioToDelete);
        }

        /// <summary>
        /// A missing notebook row ends the command silently. For a Current notebook whose pen is
        /// disconnected, the user is told to connect the named pen and nothing is deleted. If that
        /// pen's row cannot be found, deletion goes ahead.
        /// </summary>
        protected override object DoExecute(WindowsCommandArguments param)
        {
            NotebookModel nb;
            if (NbForm.CurrentViewManager.IsViewingValidNotebook())
                nb = NotebookTable.CreateInstance().GetRow((long)NbForm.CurrentViewManager.CurrentlyViewedNotebookID);
            else
                nb = NotebookTable.CreateInstance().GetRow((long)NbForm.PageViewer.CurrentNotebookID);

            if (nb == null)
                return null;
            if (nb.State == NotebookModel.NotebookState.Current)
            {
                bool penIsConnected = PenService.GetPenConnected(nb.PenID);
                if(!penIsConnected)
                {
                    PenModel p = PenTable.CreateInstance().GetRow(nb.PenID);
                    if (p != null)
                    {
                        string name = p.Name;
                        StandardDialog.Show(string.Format(Strings.DELETE_PAGES_CONNECTPEN, name), MessageBoxButtons.OK, NbForm, Strings.DELETE_PAGES_CONNECTPEN_TITLE);
                        return null;
                    }
                }
            }
            DoDeletePage();
            return null;
        }

        public bool CalculateCanExecuteForPen(long penID)
        {
            return false;
        }

        /// <summary>
        /// Enabled only when the base selection checks pass and the notebook for the current view
        /// mode exists. Notebooks not in the Current state are allowed; for Current ones the answer
        /// comes from CalculateCanExecuteForPen.
        /// </summary>
        public override bool CalculateCanExecute()
        {
            if (!base.CalculateCanExecute())
                return false;

            long? currentNBID;
            if (NbForm.CurrentViewManager.IsViewMode(NotebookAndPageForm.CurrentView.ViewMode.Notebook))
                currentNBID = NbForm.CurrentViewManager.CurrentlyViewedNotebookID;
            else
                currentNBID = NbForm.PageViewer.CurrentNotebookID;

            if (currentNBID == null)
                return false;

            NotebookModel nb = NotebookTable.CreateInstance().GetRow((long)currentNBID);
            if (nb == null)
                return false;
            else
                return (nb.State != NotebookModel.NotebookState.Current || CalculateCanExecuteForPen(nb.PenID));
        }
    }
}
