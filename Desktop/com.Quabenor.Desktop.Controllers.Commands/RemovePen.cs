/*
 * Removes or archives the currently selected smartpen after the user picks an option in a removal
 * dialog. DoExecute reads the pen from PenSelectorService and shows the dialog. An OK result goes
 * to PenRemoval, Ignore goes to PenArchive, and any other result leaves data untouched. Both paths
 * flag the pen's application and transfer-history rows with IsDeleting, then handle its notebooks
 * and recordings, and flag the pen row last. Availability is recomputed whenever the selected pen
 * changes and is true only for a selected pen that is not connected.
 */
using System;
using System.Windows.Forms;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Pen;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    /// <summary>
    /// RemovePen command class
    /// </summary>
    public class RemovePen : WindowsCommand
    {
        public const string CommandName = "RemovePen";
        /// <summary>
        /// Category tag passed to every Logger.LogCategory call here, so removal and archive
        /// messages share one filter.
        /// </summary>
        private static string LogCategory = "REMOVEPEN";

        /// <summary>
        /// Owner of the dialogs, and the control whose cursor shows a wait state while removal or
        /// archiving runs.
        /// </summary>
        private MainForm _mainForm;


        /// <summary>
        /// Initializes a new instance of the <see cref="RemovePen"/> class.
        /// Remove a smartpen.
        /// </summary>
        /// <param name="controls">The controls.</param>
        /// <param name="mainForm">The main form.</param>
        public RemovePen(object[] controls, MainForm mainForm)
            : base(CommandName, controls)
        {
            _mainForm = mainForm;
            // Subscribing to the static selection event keeps CanExecute in step with the selected
            // pen instead of the state computed for an earlier one.
            PenSelectorService.SelectedPenChanged += PenSelectorService_SelectedPenChanged;
        }

        /// <summary>
        /// Handles the SelectedPenChanged event of the PenSelectorService control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="com.Quabenor.Desktop.Services.PenSelectorService.SelectedPenChangedEventArgs"/> instance containing the event data.</param>
        private void PenSelectorService_SelectedPenChanged(object sender, PenSelectorService.SelectedPenChangedEventArgs e)
        {
            CanExecute = CalculateCanExecute();
        }


        /// <summary>
        /// Executes the specified param.
        /// </summary>
        /// <param name="param">The param.</param>
        /// <returns></returns>
        protected override object DoExecute(WindowsCommandArguments param)
        {

            // With no selected pen, no dialog is shown and the method still returns true.
            PenModel penModel = PenSelectorService.GetSelectedPenModel();

            if (penModel != null)
            {
                var penName = penModel.Name;
                var message = string.Format(Strings.REMOVE_PEN_QUESTION, penName);

                // The dialog result picks the action: OK removes the pen, Ignore archives it, and
                // anything else such as Cancel changes nothing.
                DialogResult result = RemovePenDialog.Show(penModel.ID, _mainForm);

                if (result == DialogResult.OK)
                {
                    try
                    {
                        // The finally block restores the default cursor whether removal succeeds,
                        // reports false or throws.
                        _mainForm.Cursor = Cursors.WaitCursor;
                        if (PenRemoval(penModel))
                        {
                            message = string.Format(Strings.REMOVE_PEN_SUCCESS, penName);

                            StandardDialog.Show(message, MessageBoxButtons.OKCancel, _mainForm, Strings.REMOVE_PEN_TITLE);
                        }
                        else
                        {
                            // A false result is turned into an exception so it reaches the same
                            // catch block as unexpected failures, which logs it and shows the
                            // error dialog.
                            throw new Exception("Error removing pen");
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.LogCategory("!!! Problem removing pen, " + e.Message, LogCategory);
                        StandardDialog.Show(Strings.REMOVE_SMARTPEN_ERROR, MessageBoxButtons.OKCancel, _mainForm, Strings.REMOVE_PEN_TITLE);
                    }
                    finally
                    {
                        _mainForm.Cursor = Cursors.Default;
                    }
                }
                else if (result == DialogResult.Ignore) // Archive
                {
                    try
                    {
                        _mainForm.Cursor = Cursors.WaitCursor;
                        // Exceptions from archiving notebooks, recordings or the pen row surface
                        // in the catch below, while failures in the apps and transfer-history
                        // steps are logged inside those helpers and do not stop archiving.
                        if (PenArchive(penModel))
                        {
                            message = string.Format(Strings.ARCHIVE_SMARTPEN_SUCCESS, penName);

                            StandardDialog.Show(message, MessageBoxButtons.OK, _mainForm, Strings.REMOVE_PEN_TITLE);
                        }
                        else
                        {
                            throw new Exception("Error removing pen");
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.LogCategory("!!! Problem archiving pen, " + e.Message, LogCategory);
                        StandardDialog.Show(Strings.ARCHIVE_SMARTPEN_ERROR, MessageBoxButtons.OK, _mainForm, Strings.REMOVE_PEN_TITLE);
                    }
                    finally
                    {
                        _mainForm.Cursor = Cursors.Default;
                    }
                }
                // Operation cancelled.  Do nothing.
            }

            // The result is true on every path, including cancel and failure, so it does not
            // report the outcome.
            return true;
        }

        /// <summary>
        /// Calculates the can execute.
        /// </summary>
        public override bool CalculateCanExecute()
        {
            // Example: no selection gives false, and so does a selected pen that is connected;
            // only a selected, disconnected pen enables the command.
            PenModel penModel = PenSelectorService.GetSelectedPenModel();

            if (penModel == null)
            {
                return false;
            }

            if (PenSelectorService.IsSelectedPenConnected())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only this pen's notebooks in the Current state are deleted; notebooks in any other state
        /// are left alone.
        /// </summary>
        private static void RemoveNotebooks(long penID)
        {
            ResultSet<NotebookModel> notebooks =
                NotebookTable.SelectNotebooksByState(penID, NotebookModel.NotebookState.Current);

            if (!notebooks.HasData())
            {
                return;
            }

            foreach (NotebookModel model in notebooks.Rows.Values)
            {
                // Notebooks are deleted one by one, so an exception stops the loop and reaches
                // PenRemoval with earlier notebooks already deleted.
                PageDataManager.DeleteNotebook(model.ID, true);
            }
        }

        /// <summary>
        /// Unlike RemoveNotebooks, this keeps the notebooks and only moves them from Current to
        /// Archived.
        /// </summary>
        private static void ArchiveNotebooks(long penID)
        {
            ResultSet<NotebookModel> notebooks =
                NotebookTable.SelectNotebooksByState(penID, NotebookModel.NotebookState.Current);

            if (!notebooks.HasData())
            {
                return;
            }

            foreach (NotebookModel model in notebooks.Rows.Values)
            {
                model.State = NotebookModel.NotebookState.Archived;
            }

            // All changed rows are saved in one UpdateItems call after the loop.
            NotebookTable.CreateInstance().UpdateItems(notebooks.Rows);
        }

        /// <summary>
        /// Recordings are kept; each one for the pen is just marked as no longer on the pen.
        /// </summary>
        private static void ArchiveSessions(long penID)
        {
            ResultSet<RecordingsModel> sessions = RecordingsTable.GetAllRecordingsForPen(penID);
            if (!sessions.HasData())
            {
                return;
            }

            foreach (RecordingsModel model in sessions.Rows.Values)
            {
                model.OnPen = false;
            }

            RecordingsTable.CreateInstance().UpdateItems(sessions.Rows);
        }

        /// <summary>
        /// The pen row is flagged last, after its notebooks and recordings are archived, and the
        /// method returns true whenever it finishes without throwing.
        /// </summary>
        private static bool PenArchive(PenModel penModel)
        {
            //Remove Pen Applications
            PenAppsRemoval(penModel.ID);

            //Remove Pen Transfer History
            TransferHistoryRemoval(penModel.ID);

            //Archive NotebookModel
            ArchiveNotebooks(penModel.ID);

            //Archive Sessions
            ArchiveSessions(penModel.ID);

            penModel.IsDeleting = true;
            PenTable.CreateInstance().UpdateItem(penModel);
            return true;
        }

        /// <summary>
        /// Rows are flagged with IsDeleting and saved rather than deleted here; any exception is
        /// logged and swallowed, so the caller carries on.
        /// </summary>
        private static void PenAppsRemoval(long penID)
        {
            try
            {
                var itemsToDelete = PenFileItemTable.GetPenFileItemsByPen(penID);
                if (itemsToDelete.Count > 0)
                {
                    foreach (var model in itemsToDelete)
                    {
                        model.IsDeleting = true;
                    }

                    PenFileItemTable.CreateInstance().UpdateItems(itemsToDelete);
                }
            }
            catch (Exception ex)
            {
                Logger.LogCategory("Unable to delete PenApplication items for pen " + penID + ", skipping :" + ex.Message,
                                   LogCategory);
            }
        }

        /// <summary>
        /// Same flag, batch-save and swallow pattern as PenAppsRemoval, applied to transfer history
        /// rows.
        /// </summary>
        private static void TransferHistoryRemoval(long penID)
        {
            try
            {
                ResultSet<TransferHistoryModel> itemsToDelete = TransferHistoryTable.GetTransferItemsForPen(penID);

                if (itemsToDelete.HasData())
                {
                    foreach (TransferHistoryModel model in itemsToDelete.Rows.Values)
                    {
                        model.IsDeleting = true;
                    }

                    TransferHistoryTable.CreateInstance().UpdateItems(itemsToDelete.Rows);
                }
            }
            catch (Exception ex)
            {
                Logger.LogCategory(
                                    "Unable to delete transfer history items for pen " + penID + ", skipping :" + ex.Message,
                                    LogCategory);
            }
        }

        /// <summary>
        /// An instance method because it may clear CanExecute. The pen row is flagged only after
        /// every earlier step succeeds; an exception from notebook or audio removal returns false,
        /// though apps and transfer history already flagged stay flagged.
        /// </summary>
        private bool PenRemoval(PenModel penModel)
        {
            // The connection is checked again because CanExecute is only recomputed on selection
            // changes; a connected pen disables the command and removal reports failure.
            if (PenService.GetPenConnected(penModel.ID))
            {
                CanExecute = false;
                return false;
            }

            try
            {
                Logger.LogCategory(
                    "Removing Pen " + penModel.ID + " from the database...(Files will be removed during next startup)",
                    LogCategory);
                PenAppsRemoval(penModel.ID);
                TransferHistoryRemoval(penModel.ID);
                RemoveNotebooks(penModel.ID);

                // also remove all paperless audio
                AudioDataManager.RemovePaperlessAudioForPen(penModel.ID); 

                penModel.IsDeleting = true;
                PenTable.CreateInstance().UpdateItem(penModel);
            }
            catch (Exception e)
            {
                Logger.LogCategory("Unable to delete Pen " + penModel.ID + ", Aborting:" + e.Message, LogCategory);
                return false;
            }

            return true;
        }
    }
}
