/*
 * Command that switches the notebook form to its single-page view by calling ViewSelectedNotebook
 * after the base navigation step. It is unavailable while the view mode is already Page and
 * otherwise follows the base class's check. The constructor hooks the form's view-mode change so
 * CanExecute is refreshed on every switch.
 */
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Common.Debugging.Logging;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    public class SinglePage : BasePageNavigationCommand
    {
        public const string CommandName = "SinglePage";

        public SinglePage(object[] controls, NotebookAndPageForm notebookForm) : base(CommandName, controls, notebookForm)
        {
            // Add the change of mode
            notebookForm.CurrentViewManager.ViewModeChange += new NotebookAndPageForm.CurrentView.ViewModeChangeEvent(MainFormViewModeChange);
        }

        void MainFormViewModeChange(NotebookAndPageForm.CurrentView.ViewMode oldViewMode, NotebookAndPageForm.CurrentView.ViewMode newViewMode)
        {
            // Both mode arguments are ignored, and availability is recomputed from the current
            // state.
            CanExecute = CalculateCanExecute();            
        }

        protected override object DoExecute(WindowsCommandArguments param)
        {
            // The base step runs first and its return value is discarded.
            base.DoExecute(param);

            // Swap to the Notebook and Page view
            _notebookForm.ViewSelectedNotebook();

            return null;
        }

        public override bool CalculateCanExecute()
        {
            // Not available when already in NotebookAndPage mode
            if (_notebookForm.CurrentViewManager.CurrentViewMode == NotebookAndPageForm.CurrentView.ViewMode.Page)
            {
                // Being in Page mode is enough to disable the command, so the base check is not
                // consulted.
                return false;
            }

            if (!base.CalculateCanExecute())
            {
                return false;
            }

            return true;
        }
    }
}
