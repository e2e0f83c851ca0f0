/*
 * Moves the view forward one page in the notebook being shown, using the base class's PageNumbers
 * array and the main form. In page view, GetNextPage picks the page number that follows the
 * current one, PageTable turns it into a page model, and the form displays that page. In thumbnail
 * view, the thumbnail list moves its own focus instead. CalculateCanExecute disables the command
 * when the current or focused page is already the last entry of PageNumbers. DoExecute returns
 * null in every branch.
 */
using System;
using System.Collections.Generic;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Views;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    /// <summary>
    /// Displays the next page in the current StreamPage notebook
    /// </summary>
    public class NextPage : BasePageNavigationCommand
    {
        /// <summary>
        /// The name of this command; used when raising events so consumers of this class
        /// can determine which command actually raised the event
        /// </summary>
        public const string CommandName = "NextPage";

       

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="controls">The controls this command is operating on</param>
        public NextPage(object[] controls, NotebookAndPageForm mainForm)
            : base(CommandName, controls, mainForm)
        {
            
        }

        /// <summary>
        /// Helper method for return the next pagenumber
        /// </summary>
        /// <remarks>
        /// <para>WARNING: Not 0 indexed</para></remarks>
        private static int GetNextPage(int[] pageNumbers,int currentPage)
        {
            // i counts the entries below the current page, so it ends as the index of the first
            // entry at or above it.
            int i = 0;

            // The whole scan of the array runs while holding the base class's PageNumberLock.
            lock (PageNumberLock)
            {
                foreach (int pagenumber in pageNumbers)
                {
                    if (pagenumber < currentPage)
                        i++;
                    else
                    {
                        // Example with pageNumbers {1,2,5}: for current page 2, i stops at 1 and 5
                        // is returned. For current page 5, i is 2 and 3 > 2, so the last entry 5
                        // is returned again.
                        if ((i + 1) > pageNumbers.Length-1)
                            return pageNumbers[i];

                        return pageNumbers[i + 1];
                    }
                }
            }
            // This is reached only when the array is empty or every entry is below the current
            // page, and 0 is then used as the page number.
            return 0;
        }

        protected override object DoExecute(WindowsCommandArguments param)
        {
            int i;
            PageModel newPage;

            // With no page list there is nothing to move to. The notebook ID is logged as -1 when
            // none is being viewed.
            if (null == PageNumbers || PageNumbers.Length < 1)
            {
                Logger.LogError("Attempt made to move to next when notebook not found, current notebookID:" + _notebookForm.CurrentViewManager.CurrentlyViewedNotebookID.GetValueOrDefault(-1));
                return null;
            }


            if (_notebookForm.CurrentViewManager.CurrentViewMode == NotebookAndPageForm.CurrentView.ViewMode.Page)
            {
                try
                {
                    // The next page number is resolved within the currently viewed notebook, whose
                    // ID must have a value here.
                    i = GetNextPage(PageNumbers, _notebookForm.PageViewer.CurrentPageItem.PageNumber);
                    newPage = PageTable.GetPageByPageNumber(_notebookForm.CurrentViewManager.CurrentlyViewedNotebookID.Value, i);
                    _notebookForm.PaperReplayAnimator.AllowPageTransitions = false;
                    _notebookForm.ViewPage(newPage.NotebookID.Value, newPage.ID, null);
                    return null;
                }
                catch (Exception)
                {
                    // Any exception from the lookup or from displaying the page ends the command
                    // without changing the view.
                    return null;
                }
            }
            else
            {
                // Thumbnail mode leaves the choice of the next item to the list, which skips
                // stacked items.
                _notebookForm.NotebookThumbnailList.MoveToNextNonStackedItem();
                return null;
            }
        }

        public override bool CalculateCanExecute()
        {
            if (!base.CalculateCanExecute())
            {
                return false;
            }

            // An empty page list makes the command unavailable before either mode is checked.
            if (0 == PageNumbers.Length) return false;
            // Page mode compares the viewer's current page with the last entry. Thumbnail mode
            // compares the focused thumbnail's tag page number with the last entry.
            if (NotebookAndPageForm.CurrentView.ViewMode.Page == _notebookForm.CurrentViewManager.CurrentViewMode)
            {
                // return the state based on the current page
                return !(PageNumbers[PageNumbers.Length - 1] == _notebookForm.PageViewer.CurrentPageItem.PageNumber);
            }
            else
            {
                return !((((com.Quabenor.Common.Controls.UI.DesktopListView.DesktopListViewItemData)(_notebookForm.NotebookThumbnailList.FocusedItem.Tag))).PageNumber == PageNumbers[PageNumbers.Length - 1]);
            }
        }
    }
}
