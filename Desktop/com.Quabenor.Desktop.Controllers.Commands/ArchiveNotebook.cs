using System.Collections.Generic;
using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    /// <summary>
    /// Moves the selected notebooks of the Notebooks tab to the archived notebooks.
    /// </summary>
    public class ArchiveNotebook : WindowsTabCommand
    {
        public const string CommandName = "ArchiveNotebook";

        public ArchiveNotebook(object[] controls, NotebookAndPageForm nbForm, CollapsibleListView notebookLibraryList)
            : base(CommandName, controls, nbForm, notebookLibraryList, NotebookAndPageForm.TabPages.Notebooks)
        {
        }

        protected override object DoExecute(WindowsCommandArguments param)
        {
            List<NotebookModel> notebooks = NbForm.GetSelectedNotebooks(NotebookModel.NotebookState.Current);
            if (notebooks.Count == 0)
            {
                return false;
            }

            NotebookTable nbTable = NotebookTable.CreateInstance();
            foreach (NotebookModel notebook in notebooks)
            {
                notebook.State = NotebookModel.NotebookState.Archived;
                nbTable.UpdateItem(notebook);
                MetricsTable.AddArchiveMetric();
            }

            return true;
        }
    }
}
