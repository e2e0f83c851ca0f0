/*
 * Deletes notebooks through PageDataManager, taking them either from a DeleteNotebookArgs passed
 * with the command or from the notebooks selected on the Notebooks tab of the form. DoExecute
 * hands off to DeleteTheNotebook, which picks the source. RemoveSelectedNotebooks then asks for
 * one overall confirmation before calling RemoveNotebook for each notebook. RemoveNotebook asks
 * separately whether to delete recorded audio, but only for notebooks that are neither Pencast nor
 * Custom and that have recordings. The command is enabled when the base tab check passes and the
 * selected item's ID is found in the notebook table.
 */
namespace com.Quabenor.Desktop.Controllers.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;


    using com.Quabenor.Common.Controls.UI;
    using com.Quabenor.Common.Debugging.Logging;
    using com.Quabenor.Desktop.Database.Models;
    using com.Quabenor.Desktop.Database.Tables;
    using com.Quabenor.Desktop.Services;
    using com.Quabenor.Desktop.Utilities;
    using com.Quabenor.Desktop.Utilities.Commands;
    using com.Quabenor.Desktop.Views;
    using com.Quabenor.Desktop.Views.Dialogs;

    using Strings = com.Quabenor.Desktop.Resources.Strings.Strings;

    /// <summary>
    /// Command that deletes the selected notebooks from the Notebooks tab, optionally
    /// deleting their recorded audio as well.
    /// </summary>
    public class DeleteNotebook : WindowsTabCommand
    {
        #region Constants

        private const string LoggerCategory = "DELETENOTEBOOK";

        public const string CommandName = "DeleteNotebook";

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteNotebook"/> class.
        /// </summary>
        public DeleteNotebook(
            object[] controls, NotebookAndPageForm nbForm, CollapsibleListView notebookLibraryList)
            : base(CommandName, controls, nbForm, notebookLibraryList, NotebookAndPageForm.TabPages.Notebooks)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Lets a caller supply the notebooks directly and choose whether the confirmation and
        /// success dialogs appear. Without it, the form's current selection is used with
        /// confirmation on.
        /// </summary>
        public class DeleteNotebookArgs : EventArgs
        {
            public List<NotebookModel> NotebooksToRemove { get; set; }
            public bool ShowConfirmDialog { get; set; }
        }

        /// <summary>
        /// Deletes one notebook, first asking about its audio when it has recordings. Choosing
        /// Cancel on that question skips only this notebook, and the caller's loop continues with
        /// the next one.
        /// </summary>
        private void RemoveNotebook(NotebookModel notebook, bool showsuccess)
        {
            bool deleteAudio = false; // don't delete any audio by default...
            // Pencast and Custom notebooks go straight to deletion with deleteAudio left false,
            // without querying AudioDataManager.
            if (notebook.State != NotebookModel.NotebookState.Pencast
                && notebook.State != NotebookModel.NotebookState.Custom)
            {
                // check if the notebook has audio
                if (AudioDataManager.GetNotebookHasRecordings(notebook.ID))
                {
                    Logger.LogCategory(
                        "Notebook " + notebook.Name + " has audio on some of pages.", 
                        LoggerCategory);

                    DialogResult result = StandardDialog.Show(
                        string.Format(Strings.DELETE_NOTEBOOK_AUDIO_QUESTION, notebook.Name),
                        MessageBoxButtons.YesNoCancel,
                        this.NbForm,
                        Strings.DELETE_NOTEBOOK_AUDIO_QUESTION_TITLE);

                    // Yes sets deleteAudio. No leaves it false and still deletes the notebook
                    // while keeping its audio.
                    if (result == DialogResult.Yes)
                    {
                        Logger.LogCategory(
                            "User wants to delete associated audio for notebook '" + notebook.Name + "'", 
                            LoggerCategory);
                        deleteAudio = true;
                    }

                    if (result == DialogResult.Cancel)
                    {
                        return;
                    }
                }
                else
                {
                    Logger.LogCategory("Notebook " + notebook.Name + " has NO audio associated with it.", LoggerCategory);
                }
            }
            else
            {
                Logger.LogCategory("Notebook " + notebook.Name + " is custom or pencast, so not deleting/checking audio", LoggerCategory);
            }

            PageDataManager.DeleteNotebook(notebook.ID, deleteAudio);

            // The caller passes its showConfirm flag here, so a success dialog appears for each
            // notebook only when the confirmation dialog was shown first.
            if (showsuccess == false)
            {
                return;
            }

            StandardDialog.Show(
                String.Format(Strings.DELETE_NOTEBOOK_SUCCESS, notebook.Name), 
                MessageBoxButtons.OK, 
                this.NbForm, 
                Strings.DELETE_NOTEBOOK_TITLE);
        }

        private void RemoveSelectedNotebooks(IList<NotebookModel> notebooksToRemove, bool showConfirm)
        {
            // With confirmation on, one dialog covers the whole batch. A single notebook is shown
            // by name; otherwise only the count is shown, so three selected notebooks give the
            // multi question formatted with 3. Any answer other than Yes deletes nothing.
            if (showConfirm == true)
            {
                DialogResult result;
                if (notebooksToRemove.Count == 1)
                {
                    result = StandardDialog.Show(
                        String.Format(Strings.DELETE_NOTEBOOK_QUESTION, notebooksToRemove[0].Name), 
                        MessageBoxButtons.YesNo, 
                        this.NbForm, 
                        Strings.DELETE_NOTEBOOK_TITLE);
                }
                else
                {
                    result = StandardDialog.Show(
                        String.Format(Strings.DELETE_NOTEBOOK_MULTI_QUESTION, notebooksToRemove.Count), 
                        MessageBoxButtons.YesNo,
                        this.NbForm, 
                        Strings.DELETE_NOTEBOOK_TITLE);
                }

                if (result != DialogResult.Yes)
                {
                    return;
                }
            }

            // Notebooks are deleted one at a time, and each may raise its own audio question even
            // when showConfirm is false.
            foreach (var notebook in notebooksToRemove)
            {
                Logger.LogCategory(
                    "User deleting notebook " + notebook.ID + " for smartpen " + notebook.PenID + " (" + notebook.Name + ")", 
                    LoggerCategory);
                RemoveNotebook(notebook, showConfirm);
            }
        }

        /// <summary>
        /// Event fired when remove button is clicked on the Notebooks and Pages screen.
        /// Calls the page data manager to delete selected notebook and all its pages..
        /// </summary>
        private void RemoveSelectedNotebooks(NotebookAndPageForm form)
        {
            // Selected notebooks other than Pencast are collected first, then the selected Pencast
            // ones are appended, so both kinds end up in one list.
            List<NotebookModel> normalNotebooksToRemove =
                form.GetSelectedNotebooks().FindAll(notebook => notebook.State != NotebookModel.NotebookState.Pencast);
            List<NotebookModel> pencastNotebooksToRemove = form.GetSelectedNotebooks(NotebookModel.NotebookState.Pencast);

            normalNotebooksToRemove.AddRange(pencastNotebooksToRemove);

            // An empty selection returns before any dialog appears.
            if (normalNotebooksToRemove.Count <= 0)
            {
                return;
            }
            
            RemoveSelectedNotebooks(normalNotebooksToRemove, true);
        }

        /// <summary>
        /// Falls back to the form's selection when there are no arguments or when they are not
        /// DeleteNotebookArgs. It returns true in every case.
        /// </summary>
        public object DeleteTheNotebook(WindowsCommandArguments param)
        {
            if ((param != null) && (param.Args != null))
            {
                if (param.Args is DeleteNotebookArgs)
                {
                    var notebooksToRemove = ((DeleteNotebookArgs)param.Args).NotebooksToRemove;
                    RemoveSelectedNotebooks(notebooksToRemove, ((DeleteNotebookArgs)param.Args).ShowConfirmDialog);
                }
                else
                {
                    RemoveSelectedNotebooks(this.NbForm);
                }
            }
            else
            {
                RemoveSelectedNotebooks(this.NbForm);
            }

            return true;
        }

        protected override object DoExecute(WindowsCommandArguments param)
        {
            return DeleteTheNotebook(param);
        }

        public override bool CalculateCanExecute()
        {
            // The base check requires the Notebooks tab to be showing and the first selected item
            // to carry a long Tag. If either fails, the method returns false before the Tag is
            // cast below.
            bool retval = base.CalculateCanExecute();

            if (!retval)
            {
                return retval;
            }

            ListViewItem item = SelectedTabItem;

            long primaryKeyValue = (long)item.Tag;

            // The Tag is treated as the notebook's primary key, and the command is enabled only if
            // the notebook table still has a row for it.
            var notebookTable = NotebookTable.CreateInstance();

            return notebookTable.GetRow(primaryKeyValue) != null;
        }

        #endregion
    }
}
