namespace com.Quabenor.Desktop.Controllers.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using Common.Controls.UI.PageViewer.Highlighting;
    using Common.Debugging.Logging;
    using Database.Models;
    using Database.Tables;
    using Utilities.Commands;
    using Views;

    using DesktopListViewItemData = com.Quabenor.Common.Controls.UI.DesktopListView.DesktopListViewItemData;

    /// <summary>
    /// Command for giving the notebook form the ability to navigate back, preview the previous page.
    /// </summary>
    public class PrevPage : BasePageNavigationCommand
    {
        #region Constants and Fields

        /// <summary>
        /// Represents the unique name of this command.
        /// </summary>
        public const string CommandName = "PrevPage";

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PrevPage"/> class.
        /// </summary>
        /// <param name="controls">
        /// </param>
        /// <param name="mainForm">
        /// The main form.
        /// </param>
        public PrevPage(object[] controls, NotebookAndPageForm mainForm)
            : base(CommandName, controls, mainForm)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Determines whether this instance can be executed.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance can be executed; otherwise, <c>false</c>.
        /// </returns>
        public override bool CalculateCanExecute()
        {
            if (!base.CalculateCanExecute())
            {
                return false;
            }

            // This static lock will ensure only one thread will access 
            // our page numbers at a time.
            lock (PageNumberLock)
            {
                // Should never happen, the control should be disabled as pages load and only enabled after pages
                // are loaded
                if (PageNumbers.Length == 0)
                {
                    return false;
                }

                if (_notebookForm.CurrentViewManager.CurrentViewMode == NotebookAndPageForm.CurrentView.ViewMode.Page)
                {
                    return PageNumbers[0] != _notebookForm.PageViewer.CurrentPageItem.PageNumber;
                }

                return
                    ((DesktopListViewItemData)_notebookForm.NotebookThumbnailList.FocusedItem.Tag).PageNumber !=
                    PageNumbers[0];
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the previous page number.
        /// </summary>
        /// <param name="pageNumbers">
        /// The page numbers.
        /// </param>
        /// <param name="currentPage">
        /// The current page.
        /// </param>
        /// <returns>
        /// Returns the previous page number.
        /// </returns>
        private static int GetPreviousPage(int[] pageNumbers, int currentPage)
        {
            int pageIndex = 0; 
            lock (PageNumberLock)
            {
                foreach (int pageNumber in pageNumbers)
                {
                    if (pageNumber == currentPage)
                    {
                        return pageNumbers[Math.Max(0, pageIndex - 1)];
                    }
                    pageIndex++;
                }
                return 0;
            }
        }

        /// <summary>
        /// Invokes the command.
        /// </summary>
        /// <param name="param">
        /// not used.
        /// </param>
        /// <returns>
        /// Null.
        /// </returns>
        protected override object DoExecute(WindowsCommandArguments param)
        {
            lock (PageNumberLock)
            {
                if (PageNumbers == null || PageNumbers.Length < 1)
                {
                    Logger.LogError(
                        "Attempt made to move to previous when notebook not found, current notebookID:" +
                        (_notebookForm.CurrentViewManager.CurrentlyViewedNotebookID ?? -1));
                    return null;
                }

                if (_notebookForm.CurrentViewManager.CurrentViewMode == NotebookAndPageForm.CurrentView.ViewMode.Page)
                {
                    var previousPageNumber = GetPreviousPage(
                        PageNumbers, _notebookForm.PageViewer.CurrentPageItem.PageNumber);
                    var page = PageTable.GetPageByPageNumber(
                        _notebookForm.CurrentViewManager.CurrentlyViewedNotebookID.Value, previousPageNumber);

                    // Suppress the animation while the user manually moves to a new page
                    _notebookForm.PaperReplayAnimator.AllowPageTransitions = false;

                    if (page != null)
                    {
                        _notebookForm.ViewPage(
                            page.NotebookID.Value, page.ID, default(Dictionary<string, StrokeHighlightArea>));
                    }
                }
                else
                {
                    _notebookForm.NotebookThumbnailList.MoveToPreviousNonStackedItem();
                }
                return null;
            }
        }
        #endregion
    }
}
