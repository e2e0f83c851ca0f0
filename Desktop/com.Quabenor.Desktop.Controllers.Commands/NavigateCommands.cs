/*
 * Implements the LastPage command and two abstract bases for notebook navigation commands.
 * BasePageNavigationCommand keeps one static array of the current notebook's page numbers, shared
 * by every instance and guarded by PageNumberLock. It listens to the form's page-change,
 * view-mode, notebook-change and thumbnail-selection events, reloading that array from
 * NotebookTable when needed and recomputing CanExecute. LastPage reads the array's final entry. In
 * page view it opens that page; in notebook view it moves the thumbnail focus instead.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using static com.Quabenor.Common.Controls.UI.DesktopListView;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;

using com.Quabenor.Common.Debugging.Logging;


namespace com.Quabenor.Desktop.Controllers.Commands
{
    #region Documentation commandName:LastPage
    /// <summary name="NavigateCommands">
    /// LastPage:
    /// Shows the last page in the current notebook.
    /// </summary>
    #endregion
    public class LastPage : BasePageNavigationCommand
    {
        public const string CommandName = "LastPage";

        public LastPage(object[] controls, NotebookAndPageForm mainForm)
            : base(CommandName, controls, mainForm)
        {
        }

        /// <summary>
        /// Overrides the base DoExecute without calling it, so it disables page transitions itself
        /// in the page-view branch.
        /// </summary>
        protected override object DoExecute(WindowsCommandArguments param)
        {
            // The whole method holds the shared lock, so no event handler can replace the array
            // between the emptiness check and indexing its last element. The property getters lock
            // again on the same thread, which Monitor allows.
            lock (PageNumberLock)
            {
                // The array is null when PageChanged received a null page; the log records -1 when
                // no notebook id is set.
                if (PageNumbers == null || PageNumbers.Length < 1)
                {
                    Logger.LogError("Attempt made to move to lastpage when notebook not found, current notebookID:" + this._notebookForm.CurrentViewManager.CurrentlyViewedNotebookID.GetValueOrDefault(-1));
                    return null;
                }

                if (this._notebookForm.CurrentViewManager.CurrentViewMode ==
                    NotebookAndPageForm.CurrentView.ViewMode.Page)
                {

                    // For example, with PageNumbers {1, 2, 5} this looks up page number 5 of the
                    // currently viewed notebook.
                    Database.Engine.Models.BaseObjectModel baseObject =
                        PageTable.GetPageByPageNumber(
                            this._notebookForm.CurrentViewManager.CurrentlyViewedNotebookID.Value,
                            PageNumbers[PageNumbers.Length - 1]);

                    PageModel lastPage = (PageModel)baseObject;

                    this._notebookForm.PaperReplayAnimator.AllowPageTransitions = false;

                    this._notebookForm.ViewPage(lastPage.NotebookID.Value, baseObject.ID, null);

                }
                else
                {
                    // In notebook view nothing is opened; the last thumbnail that is not part of a
                    // stack receives focus.
                    this._notebookForm.NotebookThumbnailList.MoveToLastNonStackedItem();
                }

                return null;
            }
        }


        public override bool CalculateCanExecute()
        {
            // The base check covers the view-mode rules: a valid page in page view, or a focused
            // thumbnail and a valid notebook in notebook view.
            if (!base.CalculateCanExecute())
            {
                return false;
            }
            lock (PageNumberLock)
            {
                if (this.PageNumbers.Length == 0)
                {
                    return false;
                }
                if (this._notebookForm.CurrentViewManager.CurrentViewMode ==
                    NotebookAndPageForm.CurrentView.ViewMode.Page)
                {
                    // Disabled when already on the last page: with {1, 2, 5} and page 5 shown,
                    // this returns false.
                    return (this.PageNumbers[this.PageNumbers.Length - 1] !=
                            this._notebookForm.PageViewer.CurrentPageItem.PageNumber);
                }
                else
                {

                    // The focused thumbnail's Tag carries its page number, which is compared with
                    // the last entry of the array.
                    return (
                               ((DesktopListViewItemData)this._notebookForm.NotebookThumbnailList.FocusedItem.Tag).
                                   PageNumber != this.PageNumbers[this.PageNumbers.Length - 1]);
                }
            }
        }
    }

    ///<summary>
    /// Abstract class that you can extend to get a Windows Command that navigates within a notebook.
    ///</summary>
    public abstract class NavigationWindowsCommand : WindowsCommand
    {
        /// <summary>
        /// The form whose views, animator and thumbnail list every navigation command reads and
        /// drives.
        /// </summary>
        protected NotebookAndPageForm _notebookForm;

        /// <summary>
        /// Default behaviour only disables page transitions; subclasses that override DoExecute
        /// lose this unless they call base.
        /// </summary>
        protected override object DoExecute(WindowsCommandArguments param)
        {
            this._notebookForm.PaperReplayAnimator.AllowPageTransitions = false;
            return null;
        }

        protected NavigationWindowsCommand(string commandName, object[] controls, NotebookAndPageForm notebookForm)
            : base(commandName, controls)
        {
            this._notebookForm = notebookForm;
        }
    }

    ///<summary>
    /// Abstract class that you can extend to get a Windows Command that can be enabled based on whether or not 
    /// a page is currently being viewed.
    ///</summary>
    public abstract class BasePageNavigationCommand : NavigationWindowsCommand
    {
        /// <summary>
        /// Static, so one lock is shared by every instance of every subclass, matching the single
        /// shared array.
        /// </summary>
        protected static object PageNumberLock = new object();
        /// <summary>
        /// Static, so all page navigation commands see one array. Whichever instance's handler runs
        /// last decides its contents, and all of them then refer to the same notebook.
        /// </summary>
        private static int[] _pageNumbers;

        protected int[] PageNumbers
        {
            get
            {
                lock (PageNumberLock)
                {
                    return _pageNumbers;
                }
            }
            set
            {
                lock (PageNumberLock)
                {
                    _pageNumbers = value;
                }
            }
        }

        /// <summary>
        /// Hooks the four form events that can change which pages exist or which page or thumbnail
        /// is current; each handler ends by recomputing CanExecute.
        /// </summary>
        protected BasePageNavigationCommand(string commandName, object[] controls, NotebookAndPageForm notebookForm)
            : base(commandName, controls, notebookForm)
        {
            notebookForm.PageViewer.PageChanged += PageViewer_PageChanged;
            notebookForm.CurrentViewManager.ViewModeChange += notebookForm_ViewModeChange;
            notebookForm.CurrentViewManager.NotebookViewNotebookChanged += CurrentViewManager_NotebookViewNotebookChanged;
            notebookForm.NotebookThumbnailList.SelectedIndexChanged += NotebookThumbnailList_SelectedIndexChanged;
        }

        /// <summary>
        /// A null notebook id disables the command without touching the array; otherwise it reloads
        /// the page numbers and then recomputes CanExecute.
        /// </summary>
        private void HandleViewingNotebookThumbs(long? notebookID)
        {
            if (notebookID == null)
            {
                this.CanExecute = false;
                return;
            }

            this.PageNumbers = NotebookTable.CreateInstance().GetNotebookPageNumbers(notebookID.Value);
            this.CanExecute = this.CalculateCanExecute();
        }

        private void CurrentViewManager_NotebookViewNotebookChanged(long? newNotebookID)
        {
            // Ignored outside notebook view; in page view the PageChanged handler keeps the array
            // current.
            if (!this._notebookForm.CurrentViewManager.IsViewMode(NotebookAndPageForm.CurrentView.ViewMode.Notebook))
            {
                return;
            }

            this.HandleViewingNotebookThumbs(newNotebookID);
        }

        private void NotebookThumbnailList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!this._notebookForm.CurrentViewManager.IsViewMode(NotebookAndPageForm.CurrentView.ViewMode.Notebook))
            {
                return;
            }
            // Selection changes matter because LastPage compares the focused thumbnail's page
            // number with the last page.
            this.CanExecute = this.CalculateCanExecute();
        }

        private void notebookForm_ViewModeChange(NotebookAndPageForm.CurrentView.ViewMode oldViewMode, NotebookAndPageForm.CurrentView.ViewMode newViewMode)
        {
            // Entering notebook view reloads the array for the viewed notebook; CanExecute is then
            // recomputed for every mode change.
            if (newViewMode == NotebookAndPageForm.CurrentView.ViewMode.Notebook)
            {
                this.HandleViewingNotebookThumbs(this._notebookForm.CurrentViewManager.CurrentlyViewedNotebookID);
            }
            this.CanExecute = this.CalculateCanExecute();
        }

        private void PageViewer_PageChanged(PageModel newPage, PageModel oldPage)
        {
            if (newPage == null)
            {
                // A null page clears the array and returns without recomputing CanExecute, so the
                // command keeps its previous state.
                this.PageNumbers = null;
                return;
            }

            // The array is reloaded only on the first page or when the notebook changes. Moving
            // between pages of one notebook reuses it, and a page with no notebook id sets it to
            // null.
            if (oldPage == null || newPage.NotebookID != oldPage.NotebookID)
            {
                this.PageNumbers = newPage.NotebookID == null
                                       ? null
                                       : NotebookTable.CreateInstance().GetNotebookPageNumbers(
                                           newPage.NotebookID.Value);
            }
            this.CanExecute = CalculateCanExecute();
        }

    
        /// <summary>
        /// Page view requires a valid page; notebook view requires a focused thumbnail and a valid
        /// notebook. Page view and any other mode then also require a non-empty array.
        /// </summary>
        public override bool CalculateCanExecute()
        {
            if (this._notebookForm.CurrentViewManager.IsViewMode(NotebookAndPageForm.CurrentView.ViewMode.Page))
            {
                if (!this._notebookForm.CurrentViewManager.IsViewingValidPage())
                {
                    return false;
                }
            }
            else if (this._notebookForm.CurrentViewManager.IsViewMode(NotebookAndPageForm.CurrentView.ViewMode.Notebook))
            {
                if (this._notebookForm.NotebookThumbnailList.FocusedItem == null)
                {
                    return false;
                }

                // Lazily fills a missing array in notebook view, for example after a null page
                // cleared it.
                if (this.PageNumbers == null && this._notebookForm.CurrentViewManager.CurrentlyViewedNotebookID != null)
                {
                    PageNumbers = NotebookTable.CreateInstance().GetNotebookPageNumbers(
                        (long)this._notebookForm.CurrentViewManager.CurrentlyViewedNotebookID);
                }

                return this._notebookForm.CurrentViewManager.IsViewingValidNotebook();
            }

            if (PageNumbers == null || PageNumbers.Length < 1)
            {
                return false;
            }
            return true;
        }
    }
}
