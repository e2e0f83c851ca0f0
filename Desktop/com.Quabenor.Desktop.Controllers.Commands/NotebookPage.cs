using System;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    /// <summary>
    /// NotebookPage command class
    /// </summary>
    public class NotebookPage : NavigationWindowsCommand
    {
        public const string CommandName = "NotebookPage";

        /// <summary>
        /// Initializes a new instance of the <see cref="NotebookPage"/> class.
        /// PageForm single page viewer command.
        /// </summary>
        /// <param name="controls">The controls.</param>
        /// <param name="notebookForm"></param>
        public NotebookPage(object[] controls, NotebookAndPageForm notebookForm)
            : base(CommandName, controls, notebookForm)
        {
            // Recomputes availability on every view mode change; the view manager keeps this
            // command reachable through the handler.
            notebookForm.CurrentViewManager.ViewModeChange += MainFormViewModeChange;
        }

        private void MainFormViewModeChange(NotebookAndPageForm.CurrentView.ViewMode oldViewMode, NotebookAndPageForm.CurrentView.ViewMode newViewMode)
        {
            // Both modes are ignored, so availability rests only on whether the current page is
            // valid.
            CanExecute = CalculateCanExecute();
        }

        /// <summary>
        /// Executes the specified param.
        /// </summary>
        /// <param name="param">The param.</param>
        /// <returns></returns>
        protected override object DoExecute(WindowsCommandArguments param)
        {
            // The form is transitioning to this page viewer because the users wants to view their notebooks as pages.
            _notebookForm.ViewNotebook(_notebookForm.PageViewer.CurrentNotebookID, _notebookForm.PageViewer.CurrentPageID);
            // Blocks this thread until finalizers already queued have run; no collection is forced
            // here, so only objects found unreachable earlier get finalized.
            GC.WaitForPendingFinalizers();

            return null;
        }

        /// <summary>
        /// Calculates the can execute.
        /// </summary>
        public override bool CalculateCanExecute()
        {
            return _notebookForm.CurrentViewManager.IsViewingValidPage();
        }
    }
}
