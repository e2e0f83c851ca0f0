/*
 * Keeps a command's enabled state in step with the notebook form. On construction the form is
 * stored in a static field shared by every subclass, and three of its events (thumbnail selection,
 * view-mode change and page change) are hooked so that each one recomputes CanExecute.
 */
using System;
using com.Quabenor.Desktop.CustomControls;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    public abstract class BasePageSelectionCommand : WindowsCommand
    {
        /// <summary>
        /// Static, so every derived command reads the form passed to the most recently constructed
        /// command.
        /// </summary>
        protected static NotebookAndPageForm NbForm;

        /// <summary>
        /// Each handler is removed before it is added, so a repeat call on the same instance does
        /// not subscribe twice. The handlers are instance methods, so other commands' subscriptions
        /// are left untouched.
        /// </summary>
        private void Initialize(NotebookAndPageForm nbForm)
        {
            NbForm = nbForm;
            NbForm.NotebookThumbnailList.SelectedIndexChanged -= NotebookThumbnailList_SelectedIndexChanged;
            NbForm.NotebookThumbnailList.SelectedIndexChanged += NotebookThumbnailList_SelectedIndexChanged;

            nbForm.CurrentViewManager.ViewModeChange -= NbFormViewModeChange;
            nbForm.CurrentViewManager.ViewModeChange += NbFormViewModeChange;

            NbForm.PageViewer.PageChanged -= PageViewer_PageChanged;
            NbForm.PageViewer.PageChanged += PageViewer_PageChanged;
        }

        protected BasePageSelectionCommand(string commandName, object[] autoStateChangeControls, NotebookAndPageForm nbForm)
            : base(commandName, autoStateChangeControls)
        {
            Initialize(nbForm);
        }
        

        /// <summary>
        /// In Notebook view the command is enabled only when at least one page is selected, so 0
        /// selected gives false. In any other view it needs a current page in the viewer.
        /// </summary>
        public override Boolean CalculateCanExecute()
        {
            if (NbForm.CurrentViewManager.IsViewMode(NotebookAndPageForm.CurrentView.ViewMode.Notebook))
            {
                bool retValue = (NbForm.GetSelectedPageCount() > 0);
                return (retValue);
            }

            return (NbForm.PageViewer.CurrentPageItem != null);
        }

        private void PageViewer_PageChanged(PageModel newPage, PageModel oldPage)
        {
            if (NbForm.CurrentViewManager.IsViewingValidPage())
            {
                CanExecute = CalculateCanExecute();
                return;
            }

            CanExecute = CalculateCanExecute();
        }

        private void NbFormViewModeChange(NotebookAndPageForm.CurrentView.ViewMode oldViewMode, NotebookAndPageForm.CurrentView.ViewMode newViewMode)
        {
            CanExecute = CalculateCanExecute();
        }

        private void NotebookThumbnailList_SelectedIndexChanged(object sender, EventArgs e)
        {
            CanExecute = CalculateCanExecute();
        }
    }
}
