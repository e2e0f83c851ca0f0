using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Common.Debugging.Logging;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    /// <summary>
    /// Command to navigate to the first page in the notebook
    /// </summary>
    public class FirstPage : BasePageNavigationCommand
    {
        #region Static variables

        public const string CommandName = "FirstPage";

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="controls">controls affected by the command</param>
        /// <param name="mainForm">the mainform instance</param>
        public FirstPage(object[] controls, NotebookAndPageForm mainForm)
            : base(CommandName, controls, mainForm)
        {
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Executes the command
        /// </summary>
        /// <param name="param">none</param>
        /// <returns>none</returns>
        protected override object DoExecute(WindowsCommandArguments param)
        {
            if (PageNumbers == null || PageNumbers.Length < 1)
            {
                Logger.LogError("Attempt made to move to first page when notebook not found, current notebookID:"
                    + _notebookForm.CurrentViewManager.CurrentlyViewedNotebookID.GetValueOrDefault(-1L));
                return null;
            }
            if (_notebookForm.CurrentViewManager.CurrentViewMode == NotebookAndPageForm.CurrentView.ViewMode.Page)
            {
                PageModel page = PageTable.GetPageByPageNumber(
                    _notebookForm.CurrentViewManager.CurrentlyViewedNotebookID.Value, PageNumbers[0]);
                // disable paper replay page transitions for this command, user has different expectations with
                // this menu command
                _notebookForm.PaperReplayAnimator.AllowPageTransitions = false;
                _notebookForm.ViewPage(page.NotebookID.Value, page.ID);
            }
            else
            {
                _notebookForm.NotebookThumbnailList.MoveToFirstNonStackedItem();
            }

            return null;
        }

        /// <summary>
        /// Calculates whether or not the command can be executed
        /// </summary>
        /// <returns>whether or not the command can be executed</returns>
        public override bool CalculateCanExecute()
        {
            if (!base.CalculateCanExecute())
            {
                return false;
            }

            lock (PageNumberLock)
            {
                if (PageNumbers.Length == 0)
                {
                    return false;
                }

                if (_notebookForm.CurrentViewManager.CurrentViewMode == NotebookAndPageForm.CurrentView.ViewMode.Page)
                {
                    return PageNumbers[0] != _notebookForm.PageViewer.CurrentPageItem.PageNumber;
                }
                
                return ((Common.Controls.UI.DesktopListView.DesktopListViewItemData)_notebookForm.NotebookThumbnailList.FocusedItem.Tag).PageNumber != PageNumbers[0];
            }
        }

        #endregion
    }
}
