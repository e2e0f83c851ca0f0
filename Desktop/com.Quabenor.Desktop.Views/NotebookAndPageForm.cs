/*
 * Keeps the notebook and page form in step with the database, the pen services and the page
 * viewer, and handles its zoom, mouse wheel, keyboard, tooltip and highlight input. Initialize
 * subscribes to table-update and pen events, and Uninitialize removes the table subscriptions and
 * sets _unInit, which stops a pen change from reloading the lists. Notebook, page and recording
 * updates arrive through the AfterUpdate handlers. These test the change against
 * CurrentViewManager and _desktopThumbnailViewer, then refresh the tab lists, thumbnails, media
 * items or toolbar. Highlight clicks on paper replay strokes start PaperReplayAnimator for the
 * session encoded in the highlight ID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Windows.Forms;

using com.Quabenor.Common.Controls.UI;
using static com.Quabenor.Common.Controls.UI.DesktopListView;
using com.Quabenor.Common.Controls.UI.PageViewer.Highlighting;
using com.Quabenor.Common.Debugging;
using com.Quabenor.Desktop.Controllers;
using com.Quabenor.Desktop.CustomControls;
using com.Quabenor.Desktop.CustomControls.PageViewTabs;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.TableManagers.Core;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.DesktopSettings;
using com.Quabenor.Desktop.Pen;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views.Highlights;
using com.Quabenor.Desktop.Resources.Strings;
using Advanced = com.Quabenor.Desktop.CustomControls.DesktopPageViewer;
using Strings = com.Quabenor.Desktop.Resources.Strings.Strings;



namespace com.Quabenor.Desktop.Views
{
    public partial class NotebookAndPageForm : BaseViewForm
    {


        #region Windows Form Designer generated code

        /// <summary>
        /// Uses the navigation bar that matches the current view mode: the single page bar in Page
        /// mode, and the thumbnail bar otherwise. Each zoom menu item is enabled only while that
        /// bar can still move in its direction, so at MaximumZoom the zoom-in item turns off and at
        /// MinimumZoom the zoom-out item turns off.
        /// </summary>
        private void OnZoomChanged(object sender, EventArgs e)
        {
            if(CurrentViewManager.IsViewMode(CurrentView.ViewMode.Page))
            {
                zoomInToolStripmenuItem.Enabled = singlePageNavBar.ZoomAmount < singlePageNavBar.MaximumZoom;
                zoomOutToolStripmenuItem.Enabled = singlePageNavBar.ZoomAmount > singlePageNavBar.MinimumZoom;
            }
            else
            {
                zoomInToolStripmenuItem.Enabled = thumbnailNavBar.ZoomAmount < thumbnailNavBar.MaximumZoom;
                zoomOutToolStripmenuItem.Enabled = thumbnailNavBar.ZoomAmount > thumbnailNavBar.MinimumZoom;
            }
        }


        /// <summary>
        /// Passes focus from the zoom bar straight on to the page viewer, so the zoom control never
        /// keeps keyboard focus itself.
        /// </summary>
        private void zoomBar_GotFocus(object sender, EventArgs e)
        {
            PageViewer.Focus();
        }

        /// <summary>
        /// Passes focus from the thumbnail track bar on to the thumbnail list, in the same way as
        /// the zoom bar handler above.
        /// </summary>
        private void trackBar1_GotFocus(object sender, EventArgs e)
        {
            NotebookThumbnailList.Focus();
        }

        /// <summary>
        /// The wheel only zooms while Control is held; a plain wheel turn is ignored here.
        /// </summary>
        private void NotebookAndPageForm_MouseWheel(object sender, MouseEventArgs e)
        {
            if ((ModifierKeys & Keys.Control) == 0)
            {
                return;
            }

            if (CurrentViewManager.IsViewMode(CurrentView.ViewMode.Notebook))
            {
                // One standard wheel notch reports a delta of 120, so each notch moves the track
                // bar one step. Deltas between -100 and 100 are ignored.
                if (e.Delta > 100)
                {
                    // Clamping to Maximum keeps the assignment inside the TrackBar range, because
                    // an out-of-range Value makes TrackBar throw. For example, at Value 5 with
                    // Maximum 5 the value stays at 5.
                    thumbnailNavBar.trackBar1.Value = thumbnailNavBar.trackBar1.Value < (thumbnailNavBar.trackBar1.Maximum) ? thumbnailNavBar.trackBar1.Value + 1 : thumbnailNavBar.trackBar1.Value;
                    
                }
                else if (e.Delta < -100)
                {
                    // Same clamp at the lower end, so Value never drops below Minimum.
                    thumbnailNavBar.trackBar1.Value = thumbnailNavBar.trackBar1.Value > thumbnailNavBar.trackBar1.Minimum ? thumbnailNavBar.trackBar1.Value - 1 : thumbnailNavBar.trackBar1.Value;                
                }
            }
            else if (CurrentViewManager.IsViewMode(CurrentView.ViewMode.Page))
            {
                // In Page mode the wheel zoom goes to the page viewer's own handler.
                PageViewMouseWheelhandler(e);
            }
        }

        #endregion

        #region GENERAL WINDOW STUFF

        public override void Initialize()
        {
            // The default stroke pen is set only on the first call, but every later step runs on
            // each call.
            if (!_initialized)
            {
                PageViewer.DefaultStrokePen = Highlights.Highlights.DefaultStrokePen;
            }

            // The notebook lists are rebuilt on every Initialize, so they reflect any change made
            // while the form was uninitialized.
            _notebookTabManager.PopulateNotebookLists();

            NotebookListTabs.SelectedIndexChanged += NotebookListTabs_SelectedIndexChanged;

            //Called after the database tables are updated so the view can mirror the changes
            NotebookTable.CreateInstance().TableAfterUpdate -= AfterNotebookTableUpdate;
            // Removing the handler before adding it keeps a single subscription when Initialize
            // runs more than once. The pen handlers below use the same remove-then-add pair.
            NotebookTable.CreateInstance().TableAfterUpdate += AfterNotebookTableUpdate;
            PageTable.CreateInstance().TableAfterUpdate += AfterPageTableUpdate;
            PenSelectorService.SelectedPenChanged -= PenSelectorService_SelectedPenChanged;
            PenService.PenDockedAndVerified -= PenService_PenDockedAndVerified;
            PenService.PenDockedAndVerified += PenService_PenDockedAndVerified;
            PenSelectorService.SelectedPenChanged += PenSelectorService_SelectedPenChanged;
            AudioBarController.Instance.Initialize(lsAudioBar1);

            // Clearing _unInit lets PenSelectorService_SelectedPenChanged reload the notebook
            // lists again.
            _unInit = false;
            _initialized = true;
        }

        private void NotebookListTabs_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Looks up the tab page that is now in view and lets DoVisibleTabPageChange switch the
            // display to it.
            TabPages tabpage = GetCurrentViewedTab();
            DoVisibleTabPageChange(tabpage);
        }

        private void PenService_PenDockedAndVerified(object sender, PenService.PenDockedAndVerifiedEventArgs e)
        {
            // Once the pen is docked and verified, the prompt asking the user to dock it is
            // hidden.
            HideDockPenMessage();
        }

        public override void Uninitialize()
        {
            // The animator is stopped and disabled before the subscriptions are removed, so replay
            // does not keep driving the viewer after the form is torn down.
            PaperReplayAnimator.StopAnimation();
            PaperReplayAnimator.Enabled = false;

            //remove the database updates
            NotebookTable.CreateInstance().TableAfterUpdate -= AfterNotebookTableUpdate;            
            // The pen service handlers stay attached here; the next Initialize replaces them
            // through its remove-then-add pair.
            PageTable.CreateInstance().TableAfterUpdate -= AfterPageTableUpdate;
            AudioBarController.Instance.Uninitialize();
            // Marks the form as uninitialized, so a pen change arriving from now on only closes
            // tabs.
            _unInit = true;
        }


        private void PenSelectorService_SelectedPenChanged(object sender, PenSelectorService.SelectedPenChangedEventArgs e)
        {
            // The session and search tabs are closed on every pen change, even while
            // uninitialized, because their results belong to the previous pen.
            CloseSessionTab();
            CloseSearchTab();

            // we are in the process of clearing things
            if (!_unInit)
            {
                // Clears the viewed notebook before the lists are rebuilt for the newly selected
                // pen.
                ViewNotebook(null);
                _notebookTabManager.PopulateNotebookLists();
            }
        }

        /// <summary>
        /// This function is called everytime a notebook is updated in the database
        /// This allows our forms to update to mirror the changes made to the notebook
        /// </summary>
        /// <param name="updateArguments"></param>
        private void AfterNotebookTableUpdate(AfterUpdateEventArguments<NotebookModel> updateArguments)
        {
            // The tab lists receive every updated model first, and only then is the currently
            // viewed notebook checked.
            _notebookTabManager.ApplyNotebooksToTabs(updateArguments.ModelsUpdated);

            foreach(var modelUpdated in updateArguments.ModelsUpdated.Values)
            {
                //check if we are updating the currently viewed notebook
                if(modelUpdated.ID == CurrentViewManager.CurrentlyViewedNotebookID && CurrentViewManager.CurrentlyViewedNotebookID != null)
                {
                    //reset thumbnail viewer and reload the notebook if it was inserted again
                    if(modelUpdated.LastUpdateAction == UpdateActionPerformed.Created)
                    {
                        // Clearing CurrentNotebook means the thumbnail viewer no longer matches
                        // the ID, so ViewNotebook loads the re-created notebook instead of
                        // treating it as already shown.
                        _desktopThumbnailViewer.CurrentNotebook = null;
                        ViewNotebook(modelUpdated.ID);
                    }

                    //stop viewing our notebook since it was deleted
                    if(modelUpdated.LastUpdateAction == UpdateActionPerformed.Deleted)
                    {
                        ViewNotebook(null);                        
                    }
                }
            }
        }

        /// <summary>
        /// Whenever a notebook is viewed, we so so to update its last viewed time
        /// </summary>
        /// <param name="notebookID"></param>
        private static void UpdateViewTimeForNotebook(long notebookID)
        {
            // Reads the row, stamps it with the local time and writes it back through UpdateItem.
            NotebookTable notebookTable = NotebookTable.CreateInstance();
            NotebookModel notebook = notebookTable.GetRow(notebookID);
            if (notebook == null)
            {
                // Throws rather than writing a timestamp when the ID has no row. SelectNotebook
                // lets this exception propagate, after its finally block restores the cursor.
                throw new ArgumentOutOfRangeException("notebookID", "notebook doesnt exist in database");
            }
            notebook.LastViewed = DateTime.Now;
            notebookTable.UpdateItem(notebook);
        }


        private void SelectNotebook(long? notebookID)
        {
            // Without force, selecting a notebook whose thumbnails are already shown does nothing.
            SelectNotebook(notebookID, false);
        }

        /// <summary>
        /// Allows the user to select a notebook, mainly used when a user clicks on the name of the notebook in an object inside the notebook
        /// </summary>
        /// <param name="notebookID"></param>
        private void SelectNotebook(long? notebookID, bool force)
        {
            // nothing to do if we are already viewing the thumbnails of this notebook
            if(!force && notebookID != null && CurrentViewManager.IsViewingNotebookThumbnails(notebookID.Value))
            {
                // With force set, the notebook is reloaded even when it is already on screen.
                return;
            }

            // The wait cursor is restored in finally, so it also resets after the early return for
            // a null ID and after an exception.
            Cursor = Cursors.WaitCursor;
            try
            {
                // Viewing null clears the view; the timestamp and settings steps below are then
                // skipped by the return.
                ViewNotebook(notebookID);

                if (notebookID == null)
                    return;

                UpdateViewTimeForNotebook(notebookID.Value);

                // The last-viewed notebook is saved to user settings only while the library list
                // has a selected item. Otherwise the view time is still stamped, but the setting
                // keeps its old value.
                if (NotebookLibraryList.SelectedItems.Count > 0 && NotebookLibraryList.SelectedItems[0] != null)
                {
                    UserSettings.Instance.NotebookAndPage.LastNotebookViewed = notebookID.ToString();
                    UserSettings.Serialize();
                }
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        public List<NotebookModel> GetSelectedNotebooks()
        {
            NotebookModel selectedNotebook;
            List<NotebookModel> selectedNotebooks = new List<NotebookModel>();
            NotebookTable notebookTable = NotebookTable.CreateInstance();
            // Walks the selected items in list order. Each item's Tag is expected to hold a
            // notebook ID as a long.
            foreach (ListViewItem selectedListItem in NotebookLibraryList.SelectedItems)
            {
                if (selectedListItem.Tag != null)
                {
                    selectedNotebook = notebookTable.GetRow((long)selectedListItem.Tag);
                    // A selected item whose notebook no longer exists in the table is skipped, so
                    // the result can be shorter than the selection. With no selection the method
                    // returns an empty list, never null.
                    if (selectedNotebook == null)
                        continue;

                    selectedNotebooks.Add(selectedNotebook);
                }
            }

            return selectedNotebooks;
        }

        public List<NotebookModel> GetSelectedNotebooks(NotebookModel.NotebookState state)
        {
            // Reuses the unfiltered selection and keeps only notebooks whose State equals the
            // requested one, in the same order.
            List<NotebookModel> selectedNotebooks = GetSelectedNotebooks();
            List<NotebookModel> selectedNotebooksInState = new List<NotebookModel>();

            foreach (var selectedNotebook in selectedNotebooks)
            {
                if (selectedNotebook.State == state) selectedNotebooksInState.Add(selectedNotebook);
            }

            return selectedNotebooksInState;
        }

        #endregion
        #region NOTEBOOK LIST AND NOTEBOOK THUMBNAIL LIST


        /// <summary>
        /// Handles the double click event for notebook selected or delete notebook
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NotebookLibraryList_ItemActivate(object sender, EventArgs e)
        {
            // All activation handling, including the double-click select or delete, is done by the
            // notebook tab manager.
            _notebookTabManager.NotebookLibraryList_ItemActivate(sender, e);
        }

        private void addToFavoritesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _notebookTabManager.AddToFavorites_Click(sender, e);
        }

        private void removeFromFavoritesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _notebookTabManager.RemoveFromFavorites_Click(sender, e);
        }

        #endregion

        #region PAGE VIEW TAB

        private void SearchParamsClick(object sender, MouseEventArgs e)
        {
            //If user single press, it will change mode to advance search. 
            if (e.Button == MouseButtons.Left)
            {
                HandleAdvancedSearch();
            }
        }

        public Bitmap GetCurrentPageImage(bool bWithBackground)
        {
            // Hands the flag straight to the page viewer, which decides whether the page
            // background is drawn into the bitmap.
            return PageViewer.GetCurrentPageImage(bWithBackground);
        }

        /// <summary>
        /// Returns the current pages name
        /// </summary>
        /// <returns></returns>
        public string GetCurrentPageName()
        {
            // Reads the name from the page item the viewer currently shows.
            return PageViewer.CurrentPageItem.PageName;
        }

        /// <summary>
        /// Handles keyboard functions (DELETE PAGE, CTRL-C (COPY PAGE)) when the thumbnail list has focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NotebookThumbnailList_KeyUp(object sender, KeyEventArgs e)
        {
            // Key commands on the thumbnail list work only in Notebook view mode.
            if (!CurrentViewManager.IsViewMode(CurrentView.ViewMode.Notebook))
                return;

            // Delete and Ctrl+C are checked separately, and each command runs only when its
            // CanExecute reports true.
            if (e.KeyCode == Keys.Delete && _commandController.cmdDeletePage.CanExecute)
            {
                _commandController.cmdDeletePage.Execute(new WindowsCommandArguments(sender, e));
            }
            if (e.KeyCode == Keys.C && e.Control && _commandController.cmdCopyPageToClipboardWithBackground.CanExecute)
            {
                _commandController.cmdCopyPageToClipboardWithBackground.Execute(new WindowsCommandArguments(sender, e));
            }
            // Handled is left false, so the key event stays open to any further handling.
            e.Handled = false;
        }

        private void NotebookThumbnailList_ItemMouseHover(object sender, ListViewItemMouseHoverEventArgs e)
        {
        }

        /// <summary>
        /// Show tooltip on notebook thumbnails Moves over the item takes a long time to show tooltip
        /// from notebook The way to fix this is we listen to our own event instead of on Item_MouseHover
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NotebookThumbnailList_MouseMove(object sender, MouseEventArgs e)
        {
            // The tooltip is rebuilt only when the cursor reaches a new, non-stacked item. Moving
            // within the same item, or over a stacked item, leaves the current tooltip untouched.
            ListViewItem item = NotebookThumbnailList.GetItemAt(e.X, e.Y);
            if ((item != null) && (item != _lastBuildTooltipItem) && (!((DesktopListViewItemData)item.Tag).IsStacked))
            {
                // When no notebook is viewed, -1 is used as the lookup ID.
                long notebookID = CurrentViewManager.CurrentlyViewedNotebookID ?? -1;
                //only notebooks from cache notebooks, do not contain custom objects from another notebook
                NotebookModel notebook = NotebookTable.CreateInstance().GetRow(notebookID);
                // Only pages in a Custom notebook get this tooltip. A thumbnail there is a cache
                // page whose Source IDs point back to the page it was taken from.
                if ((notebook != null) && (notebook.State == NotebookModel.NotebookState.Custom))
                {
                    DesktopListViewItemData diData = ((DesktopListViewItemData)item.Tag);

                    PageModel cachePage = PageTable.GetPage(diData.NotebookID, diData.PageID);
                    if (cachePage != null)
                    {
                        PageModel sourcePage =
                            PageTable.GetPage((long)cachePage.SourceNotebookID, (long)cachePage.SourcePageID);
                        NotebookModel cacheNotebook =
                            NotebookTable.CreateInstance().GetRow((long)cachePage.SourceNotebookID);
                        if (sourcePage != null && cacheNotebook != null)
                        {
                            // An archived source notebook is labelled with the archive group
                            // header; otherwise the label carries the name of the pen that owns
                            // the notebook.
                            string tag = (cacheNotebook.State == NotebookModel.NotebookState.Archived)
                                ? "[" + NotebookArchiveGroup.Header + "]"
                                : string.Format(Strings.NOTEBOOKTHUMB_CUSTOMPAGE_SMARTPENNAME_TOOLTIP,
                                                PenTable.GetPenName(cacheNotebook.PenID));
                            string strTooltip = string.Format(Strings.NOTEBOOKTHUMB_CUSTOMPAGE_TOOLTIP,
                                                              tag, cacheNotebook.Name, sourcePage.PageName);

                            // Toggling Active around SetToolTip makes the new text take effect
                            // while the pointer stays over the list.
                            NotebookThumbToolTip.Active = false;
                            NotebookThumbToolTip.SetToolTip(NotebookThumbnailList, strTooltip);
                            NotebookThumbToolTip.Active = true;
                            // Caching the item stops the lookups from repeating on every mouse
                            // move over it.
                            _lastBuildTooltipItem = item;
                            return;
                        }
                        item = null;
                    }
                    else
                    {
                        item = null;
                    }
                }
                else
                {
                    item = null;
                }
            }
            // Every failed lookup, and empty space under the cursor, ends here: the tooltip is
            // removed and the cache is cleared, so re-entering the same item builds the tooltip
            // again.
            if (item == null)
            {
                NotebookThumbToolTip.RemoveAll();
                _lastBuildTooltipItem = null;
            }
        }

        #endregion

        #region DESKTOP PAGE VIEWER

        #region NAVIGATION BAR
        private void InitializeNavigationBar()
        {
            // Zoom changes from the single page bar feed NavigationZoomChange, and typed page
            // numbers feed NavigationPageNumberEntered.
            singlePageNavBar.ZoomChanged += NavigationZoomChange;
            singlePageNavBar.PageEntered += NavigationPageNumberEntered;
        }
        #endregion

        #region THE DESKTOP PAGE VIEWER

        private void InitializePageView()
        {
            //Loading the recordings table
            RecordingsTable.CreateInstance().TableAfterUpdate += AfterRecordingsTableUpdate;

            // Setting changes are followed while the form lives, but the animator below copies the
            // current values once, when it is constructed.
            UserSettings.Instance.Recordings.PropertyChanged += Recordings_PropertyChanged;
            UserSettings.Instance.NotebookAndPage.PropertyChanged += NotebookAndPage_PropertyChanged;

            PageViewer.HighlightClicked += PageViewer_HighlightClicked;
            PageViewer.PageChanged += PageViewerPageChanged;


            // The animator drives the page viewer. The replay options and the playback start
            // offset come from the recordings settings at this moment.
            PaperReplayAnimator = new PaperReplayAnimator(PageViewer)
            {
                AnimateAnnotations = UserSettings.Instance.Recordings.AnimateAnnotations,
                AllowPageTransitions = true,
                FlickerInhibitTimeInMilliseconds = 500,
                CurrentPageInterestTimeMilliseconds = 2000,
                PlaybackStartOffsetInMilliseconds = UserSettings.Instance.Recordings.PlaybackStartOffsetInMilliseconds
            };

            // The navigation bar is wired last, after the viewer handlers are in place.
            InitializeNavigationBar();
        }

        #endregion
        #endregion

        #region DATABASE UPDATING STUFF

        /// <summary>
        /// Called when a page in our current notebook is tied to another page in another notebook
        /// </summary>
        /// <param name="notebookID"></param>
        /// <param name="pageID"></param>
        /// <returns></returns>
        private bool IsPageInThisNotebook(long notebookID, long pageID)
        {
            // A direct match on the current page ID returns true without comparing notebookID.
            if (pageID == PageViewer.CurrentPageID)
                return true;

            // Otherwise looks for a link from the given source page whose destination is the
            // displayed page. For example, a recording on page 7 of notebook 3 that is linked into
            // the custom page being shown makes this return true.
            var results = LinkedPageTable.SelectLinkedPagesForSourceNotebookAndPage(notebookID, pageID);
            if (!results.HasData()) return false;

            foreach (var linkedPage in results.Rows.Values)
            {
                if (linkedPage.DestPageID == PageViewer.CurrentPageID) 
                    return true;
            }

            return false; 
        }

       
        /// <summary>
        /// Called when a thumbnail page in our custom page view is tied to another notebook
        /// </summary>
        /// <param name="notebookID"></param>
        /// <returns></returns>
        private bool IsNotebookThumbInThisNotebook(long notebookID)
        {
            // we are viewing this notebook
            if(notebookID == _desktopThumbnailViewer.CurrentNotebook)
                return true;

            var results = LinkedPageTable.SelectLinkedPagesForSourceNotebook(notebookID);
            if (!results.HasData()) return false;

            foreach (var linkedPage in results.Rows.Values)
            {
                if (linkedPage.DestNotebookID == _desktopThumbnailViewer.CurrentNotebook)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Called after a new session is added to the database 
        /// This allows us to update thumbnails and update page stroke changes if recordings are added to our current notebook page
        /// </summary>
        /// <param name="updateArguments"></param>
        private void AfterRecordingsTableUpdate(AfterUpdateEventArguments<RecordingsModel> updateArguments)
        {
            //This Boolean is used in this function to determine if we need to update thumbnails
            bool updateThumbnails = false;
            // Set when the session shown in the session tab is among the deleted recordings. The
            // tab is closed only after the loop.
            bool closeSessionTab = false;
            foreach (var updatedModel in updateArguments.ModelsUpdated.Values)
            {
                if (SessionResultsList.CurrentSessionID != null)
                {
                    if ((SessionResultsList.CurrentSessionID == updatedModel.ID) && 
                        updatedModel.LastUpdateAction == UpdateActionPerformed.Deleted)
                    {
                        closeSessionTab = true;
                    }
                }

                //No pages, nothing to refresh
                if (updatedModel.Pages == null || updatedModel.Pages.Count == 0) continue;

                //Determine if we need to update thumbnails
                foreach (var recordingNotebookPage in updatedModel.Pages)
                {
                    //Thumbnails are refreshed once
                    if (!updateThumbnails && IsNotebookThumbInThisNotebook(recordingNotebookPage.NotebookID))
                    {
                        // need to update the current notebook
                        RefreshThumbnails(NotebookThumbnailList);
                        // Once set, this flag stops further thumbnail refreshes for the rest of
                        // this update, across all models and pages.
                        updateThumbnails = true;
                    }

                    //If this page is in our notebook, then refresh our page viewer. This only matters if a recording was added or deleted
                    if (IsPageInThisNotebook(recordingNotebookPage.NotebookID, recordingNotebookPage.PageID))
                    {
                        // Updates that only modify a recording do not reload media items. Only a
                        // created or deleted recording on the displayed page refreshes the page
                        // viewer.
                        if (updatedModel.LastUpdateAction == UpdateActionPerformed.Deleted || 
                            updatedModel.LastUpdateAction == UpdateActionPerformed.Created)
                        {
                            PageViewer.RefreshMediaItems();
                        }
                    }
                }
            }

            //Update thumbnails for search results, as well as current session results
            if (searchResultsTab.Items.Count > 0) RefreshThumbnails(searchResultsTab);
            // The session list is closed when its session was deleted and refreshed otherwise. An
            // empty list is left alone, even when closeSessionTab was set.
            if (SessionResultsList.Items.Count > 0)
            { 
                if (closeSessionTab)
                {
                    CloseSessionTab();
                }
                else 
                {
                    RefreshThumbnails(SessionResultsList);
                }
            }
        }
        #endregion
        #region CONTROLLING THE PAGE VIEWER/PAPER REPLAY

        private void PageViewerPageChanged(PageModel newPage, PageModel oldPage)
        {
            // The event can arrive off the UI thread. BeginInvoke re-runs this handler on the
            // form's thread and returns at once.
            if (this.InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(delegate { PageViewerPageChanged(newPage, oldPage); }));

                return;
            }

            // The toolbar is updated only when the page identity changes. A repeated event for the
            // same page ID, or a null new page, leaves it unchanged.
            if (newPage != null && (oldPage == null || newPage.ID != oldPage.ID))
            {
                UpdatePageNotebookToolbarInfo(newPage);
            }
        }

        private void StartPRanimator()
        {
            // Enables the animator and prepares the session tab before page transitions are
            // allowed. ViewSessionPlaying runs the same three steps.
            PaperReplayAnimator.Enabled = true;
            InitializeSessionTab();
            PaperReplayAnimator.AllowPageTransitions = true;
        }

        private void PaperReplayClicked(int strokeNumber, int pointNumber, int totalPointNumber,
                                        long sessionID)
        {
            StartPRanimator();

            // Replay starts from the point count inside the session, so playback begins at the
            // clicked stroke.
            PaperReplayAnimator.StartAnimationByPoint(totalPointNumber, sessionID);
        }

        //Function called when user clicks "Play" hyperlink in "Sessions" - it starts paper replay
        public void ViewAndPlaySession(long notebookID, long pageID, long sessionID)
        {
            // The page is shown first, so the animator starts on the page the session belongs to,
            // and then plays from the start time given as null.
            ViewPage(notebookID, pageID, null);

            StartPRanimator();
            PaperReplayAnimator.StartAnimationByTime(sessionID, null);
        }


        /// <summary>
        /// Switches viewer mode to paper replay
        /// </summary>
        public void ViewSessionPlaying()
        {
            PaperReplayAnimator.Enabled = true;
            InitializeSessionTab();
            PaperReplayAnimator.AllowPageTransitions = true;
        }


        private static void SearchResultClicked(int strokeNumber, int pointNumber)
        {

        }

        /// <summary>
        /// Called when a user clicks on a highlight
        /// </summary>
        /// <param name="strokes"></param>
        private void PageViewer_HighlightClicked(List<Advanced.HitStroke> strokes, PointF internalCoordinates)
        {
            bool animatorChosen = false;
            bool searchResultChosen = false;

            foreach (var hitStroke in strokes)
            {
                foreach (PointHighlightArea hitStrokeHighlight in hitStroke.HighlightsForHit)
                {
                    // A highlight counts as paper replay when its ID starts with any of the six
                    // inactive, playing-background or playing-foreground prefixes. Only the first
                    // such hit in stroke order starts playback.
                    if (!animatorChosen && (hitStrokeHighlight.HighlightID.StartsWith(Highlights.Highlights.PaperReplayInactiveHighlight.PaperReplayInactiveID) ||
                        hitStrokeHighlight.HighlightID.StartsWith(Highlights.Highlights.PaperReplayInactiveAnnotationHighlight.PaperReplayInactiveID) || 
                        hitStrokeHighlight.HighlightID.StartsWith(Highlights.Highlights.PaperReplayPlayingBackground.PaperReplayPlayingBackgroundID) ||
                        hitStrokeHighlight.HighlightID.StartsWith(Highlights.Highlights.PaperReplayAnnotationPlayingBackground.PaperReplayPlayingBackgroundID) ||
                        hitStrokeHighlight.HighlightID.StartsWith(Highlights.Highlights.PaperReplayPlayingForeground.PaperReplayPlayingForegroundID) ||
                        hitStrokeHighlight.HighlightID.StartsWith(Highlights.Highlights.PaperReplayAnnotationPlayingForeground.PaperReplayPlayingForegroundID)))
                    {
                        // The session ID is the text after the first underscore. For example, an
                        // ID shaped prefix_15_rest gives 15. Int64.Parse throws FormatException if
                        // that part is not a number.
                        var id = hitStrokeHighlight.HighlightID.Split('_')[1];

                        PaperReplayClicked(hitStroke.StrokeNumber, hitStroke.PointNumber, hitStroke.TotalPointNumber, Int64.Parse(id));
                        animatorChosen = true;
                    }

                    // Search-result highlights are tracked separately, so one click can both start
                    // a replay and register a search hit, each at most once.
                    if (!searchResultChosen && hitStrokeHighlight.HighlightID.StartsWith(Highlights.Highlights.SearchResult.SearchID))
                    {
                        SearchResultClicked(hitStroke.StrokeNumber, hitStroke.PointNumber);
                        searchResultChosen = true;
                    }
                }
            }

        }

        #endregion

        #region PAGE AND NOTEBOOK INFORMATION

        private void UpdatePageNotebookToolbarInfo(PageModel newPage)
        {
            //update the navbar's current page number
            singlePageNavBar.CurrentPage = newPage.PageNumber;

            NotebookModel notebook = NotebookTable.CreateInstance().GetRow(newPage.NotebookID.Value);

            singlePageNavBar.MaximumPages = notebook.TotalPages;
            singlePageNavBar.NotebookIcon = _notebookTabManager.GetNotebookIcon(notebook);
            singlePageNavBar.NotebookName = notebook.Name;
        }

        #endregion

        #region NAVIGATION BAR

        private void NavigationZoomChange(object sender, EventArgs e)
        {
            // The navigation bar's zoom amount becomes the viewer's fit-to-page zoom level,
            // converted to float.
            PageViewer.FitToPageZoomLevel = (float)singlePageNavBar.ZoomAmount;
        }

        #endregion
    }
}
