/*
 * This partial form runs the session (playback) tab and the search tab in the left tab control. It
 * also reports which tab is selected, returns the selected pages and builds the form.
 * InitializeSessionTab inserts and selects the session tab and hooks the animator, list and
 * notebook-table events; the animator then fills the list and moves its selection as pages change,
 * and CloseSessionTab undoes the view. InitializeSearchTab resets the result list and labels
 * before DoSearch hands the work to the "SearchInk" command. Each page found is passed to
 * AddPageToSearchResults, which adds to the counters and highlights. Most public entry points
 * first check InvokeRequired and re-run themselves on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using static com.Quabenor.Common.Controls.UI.DesktopListView;
using com.Quabenor.Common.Controls.UI.PageViewer.Highlighting; 
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.CustomControls;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.DesktopSettings;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views.Dialogs;

namespace com.Quabenor.Desktop.Views
{
    /// <summary>
    /// Main form of the desktop.  This window has two panels: It's left and
    /// right edges dictate the panels for.  It's left panel is the notebook
    /// tabs: Notebooks, Search, History and Favorites.  The right panel is the
    /// notebook and page view screens.
    /// </summary>
    public partial class NotebookAndPageForm : BaseViewForm
    {
        #region Playback and Session

        /// <summary>
        /// Runs once the animator is ready. It fills the session list from the recording's page
        /// transitions and binds the list to PageViewer for this recording.
        /// </summary>
        void AnimatorInitialized(List<com.Quabenor.Desktop.Database.Models.RecordingsModel.RecordingNotebookPage> pageTransitions, long recordingID, long sessionTime)
        {

            SessionResultsList.PopulateSessionToTab(pageTransitions, PageViewer, recordingID);
            if (SessionResultsList.Items.Count > 0)
            {
                // Index 0 exists only when the list has at least one row, so an empty session
                // never scrolls.
                SessionResultsList.EnsureVisible(0);
            }
        }



        /// <summary>
        /// Animator callback that may arrive off the UI thread. In that case it re-enters itself
        /// through a blocking Invoke, so the list is only touched on the UI thread.
        /// </summary>
        void PageTransitionOccured(long recordingID, long notebookID, long pageID)
        {
            if (InvokeRequired)
            {
                MethodInvoker d = delegate
                {
                    PageTransitionOccured(recordingID, notebookID, pageID);
                };
                Invoke(d);
            }
            else
            {
                // The handler is detached while the matching row is selected and reattached
                // afterwards. A transition raised during that selection is therefore not handled
                // here.
                PaperReplayAnimator.PageTransitionOccured -= PageTransitionOccured;
                // Linear scan: the first row whose notebook and page IDs both match is selected.
                // If no row matches, the selection stays as it was.
                for (int i = 0; i < SessionResultsList.Items.Count; i++)
                {
                    if (SessionResultsList.Items[i].NotebookID == notebookID && SessionResultsList.Items[i].PageID == pageID)
                    {
                        SessionResultsList.SelectAndFocusItem(i);
                        break;
                    }
                }

                PaperReplayAnimator.PageTransitionOccured += PageTransitionOccured;
            }
        }

        /// <summary>
        /// Shows the session tab and wires its events. It is safe to call again for each new
        /// session, because every handler is removed before it is added.
        /// </summary>
        public void InitializeSessionTab()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(InitializeSessionTab));
                return;
            }

            // A null Parent means the tab is not in the tab control. The constructor removes it at
            // startup and CloseSessionTab removes it again.
            if (tabSession.Parent == null)
            {
                // With more than two tabs the session tab goes to index 2, otherwise to index 1.
                // For example, with only the notebook tab (count 1) it lands at 1; with three tabs
                // it lands at 2, between the second and third.
                int index = NotebookListTabs.TabPages.Count > 2 ? 2 : 1;
                NotebookListTabs.TabPages.Insert(index, tabSession);
                // Pumps pending window messages after the insert and before the tab is selected.
                // Other queued handlers may run at this point.
                Application.DoEvents();
            }

            if (NotebookListTabs.SelectedTab != tabSession)
            {
                NotebookListTabs.SelectedTab = tabSession;
            }

            // Removing before adding keeps exactly one subscription per handler. Repeated calls
            // therefore do not make each animator event fire the handler several times.
            PaperReplayAnimator.AnimatorInitialized -= AnimatorInitialized;
            PaperReplayAnimator.AnimatorInitialized += AnimatorInitialized;

            PaperReplayAnimator.PageTransitionOccured -= PageTransitionOccured;
            PaperReplayAnimator.PageTransitionOccured += PageTransitionOccured;

            SessionResultsList.ItemActivate -= SessionResultsList_ItemActivate;
            SessionResultsList.ItemActivate += SessionResultsList_ItemActivate;

            // The same single-subscription pattern, here for updates to the notebook table.
            NotebookTable.CreateInstance().TableAfterUpdate -= AfterNotebookTableUpdate;
            NotebookTable.CreateInstance().TableAfterUpdate += AfterNotebookTableUpdate;
        }

        /// <summary>
        /// Tears down the session view, but the handlers stay subscribed. The remove-then-add steps
        /// in InitializeSessionTab keep a later reopen from doubling them.
        /// </summary>
        public void CloseSessionTab()
        {
            if (InvokeRequired)
            {
                MethodInvoker d = delegate
                {
                    CloseSessionTab();
                };
                Invoke(d);
            }
            else
            {
                // Page transitions are turned off before the audio clip is stopped and unloaded
                // and the tab is removed.
                PaperReplayAnimator.AllowPageTransitions = false;
                AudioService.StopAndUnloadClip();
                NotebookListTabs.TabPages.Remove(tabSession);

                // Clearing the session ID and the rows resets the list for the next
                // PopulateSessionToTab.
                SessionResultsList.CurrentSessionID = null;
                SessionResultsList.ClearItems();

            }
        }

        private void btnCloseSession_Click(object sender, EventArgs e)
        {
            CloseSessionTab();
        }
        #endregion

        /// <summary>
        /// Acts only when exactly one row is selected. With no selection or several selected rows
        /// it does nothing.
        /// </summary>
        private void SessionResultsList_ItemActivate(object sender, EventArgs e)
        {

            if (SessionResultsList.SelectedItems != null && SessionResultsList.SelectedItems.Count == 1)
            {
                //Get item data
                DesktopListViewItemData data =
                    (DesktopListViewItemData)SessionResultsList.SelectedItems[0].Tag;
                // Playback page transitions are switched off before the chosen page is shown, as
                // the search list does.
                PaperReplayAnimator.AllowPageTransitions = false;
                ViewPage(data.NotebookID, data.PageID);

            }
        }

        #region Search Handling
        /// <summary>
        /// Prepares the search tab for a new search and shows the chosen scope. The search itself
        /// is started separately, through DoSearch.
        /// </summary>
        public void InitializeSearchTab()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(InitializeSearchTab));
                return;
            }

            //Bring the Search tab into view
            if (tabSearch.Parent == null)
            {
                // With more than one tab present, the search tab goes to index 2, otherwise to
                // index 1. For example, with the notebook and session tabs (count 2) it is added
                // at the end, index 2.
                int index = NotebookListTabs.TabPages.Count > 1 ? 2 : 1;
                NotebookListTabs.TabPages.Insert(index, tabSearch);
            }

            // Old highlights and results are cleared so a new search starts from empty.
            PageViewer.SearchResults = null;
            searchResultsTab.Clear();

            this.searchResultsTab.ItemActivate -= SearchResultsTabItemActivate;
            this.searchResultsTab.ItemActivate += SearchResultsTabItemActivate;

            if (NotebookListTabs.SelectedTab != tabSearch)
            {
                NotebookListTabs.SelectedTab = tabSearch;
            }

            // Both counters restart at "0", because AddPageToSearchResults builds the result total
            // by parsing this label and adding to it.
            lblResultsValue.Text = "0";
            lblPagesValue.Text = "0";
            // The term shown is the search box text at the moment of the call.
            lblSearchTermValue.Text = txtSearchControl.Text;

            //Set search parameters based on user settings
            if (UserSettings.Instance.SearchSettings.NotebookScope.Equals(SearchSettings.SCOPE_ALLNOTEBOOKS))
            {
                lblSearchParamsValue.Text = Strings.SEARCH_RESULTS_ALLNOTEBOOKS;
            }
            else if (UserSettings.Instance.SearchSettings.NotebookScope.Equals(SearchSettings.SCOPE_SELECTEDNOTEBOOKS))
            {
                lblSearchParamsValue.Text = Strings.SEARCH_RESULTS_SELECTEDNOTEBOOKS;
            }
            else//search scope is only current notebook
            {
                // In the current-notebook case, the first entry of SelectedNotebookIDs is taken as
                // the current notebook.
                long? currentNotebookID = UserSettings.Instance.SearchSettings.SelectedNotebookIDs[0];
                if (currentNotebookID == null)
                {
                    //There is no current notebook ID, skip the search because we are in some weird state
                    Logger.LogCategory("Search of current notebook selected, but unable to get current notebook ID, skipping search", LoggerSearchCategory);
                    // This early return happens after the tab was shown and the counters reset, so
                    // the tab stays visible and the scope label keeps its earlier text.
                    return;
                }

                NotebookModel model = NotebookTable.CreateInstance().GetRow(currentNotebookID.Value);
                // The notebook's name from the table is used as the scope label.
                lblSearchParamsValue.Text = model.Name;
            }
            
        }

        /// <summary>
        /// Takes the first selected result and passes its stored highlight areas to ViewPage, so
        /// the opened page shows where the term matched.
        /// </summary>
        void SearchResultsTabItemActivate(object sender, EventArgs e)
        {
            DesktopListViewItemData data =
                (DesktopListViewItemData)searchResultsTab.SelectedItems[0].Tag;
            PaperReplayAnimator.AllowPageTransitions = false;
            ViewPage(data.NotebookID, data.PageID, data.SearchResults);
        }


        /// <summary>
        /// This will make the ghost text based on the current search scope
        /// settings.
        /// </summary>
        private void SetSearchGhostText()
        {
            // The ghost text depends on both the saved scope and whether a notebook is open right
            // now.
            long? currentNotebookID = CurrentViewManager.CurrentlyViewedNotebookID;
            // All-notebooks scope, or open-notebook scope with nothing open, gives the "search
            // all" text. Open-notebook scope with a notebook open gives "search current". Any
            // other scope gives "search selected".
            if (UserSettings.Instance.SearchSettings.NotebookScope.Equals(SearchSettings.SCOPE_ALLNOTEBOOKS) ||
                (UserSettings.Instance.SearchSettings.NotebookScope.Equals(SearchSettings.SCOPE_OPENNOTEBOOK) &&
                 (currentNotebookID == null)))
            {
                txtSearchControl.GhostText = Strings.SEARCHBOX_SEARCHALL;
                    
            }
            else if (UserSettings.Instance.SearchSettings.NotebookScope.Equals(SearchSettings.SCOPE_OPENNOTEBOOK) && (currentNotebookID != null))
            {
                txtSearchControl.GhostText = Strings.SEARCHBOX_SEARCHCURRENT;
            }
            else
            {
                txtSearchControl.GhostText = Strings.SEARCHBOX_SEARCHSELECTED;
            }
        }

        private void DoSearch()
        {
            // The search is done by the command registered as "SearchInk"; this form only supplies
            // itself as the argument source.
            _commandController.ExecuteCommand("SearchInk", new WindowsCommandArguments(this, new EventArgs()));
        }


        /// <summary>
        /// Cause the ink on the current page being viewed to be highlighted
        /// for it's search result ink strokes.
        /// </summary>
        /// <param name="notebookID"></param>
        /// <param name="pageID"></param>
        /// <param name="searchResults"></param>
        internal void HighlightSearchOnCurrentPage(long notebookID, long pageID, Dictionary<string, StrokeHighlightArea> searchResults)
        {
            // Highlights are applied only when pageID is the page being viewed. Results for other
            // pages are stored in the list but not drawn.
            if (CurrentViewManager.IsViewingValidPage(pageID))
            {
                PageViewer.SearchResults = searchResults;
            }
        }

        /// <summary>
        /// The list control records the page and returns its highlight areas. A null return means
        /// nothing is counted or highlighted.
        /// </summary>
        internal void AddPageToSearchResults(long notebookID, long pageID, int[] startStroke, int[] endStroke)
        {
            Dictionary<string, StrokeHighlightArea> strokes = searchResultsTab.AddPageToSearchResults(notebookID, pageID, startStroke, endStroke);
            if (strokes == null)
            {
             return;   
            }

            // Labels and highlights are updated only through BeginInvoke when the call comes from
            // a non-UI thread. A call on the UI thread only adds the page to the list.
            if (InvokeRequired)
            {
                MethodInvoker d = delegate
                {
                    int num;
                    // The running total lives in the label text. If it does not parse, num is 0.
                    // For example, "3" plus 2 new highlight areas gives "5".
                    int.TryParse(lblResultsValue.Text, out num);
                    lblResultsValue.Text = (num + strokes.Count).ToString();
                    // The page counter is simply the number of rows now in the result list.
                    lblPagesValue.Text = searchResultsTab.Items.Count.ToString();

                    HighlightSearchOnCurrentPage(notebookID, pageID, strokes);
                };
                // BeginInvoke posts the update and returns at once, so the searching thread does
                // not wait for the UI.
                BeginInvoke(d);
            }
        }

        /// <summary>
        /// Only Enter starts a search. The trimmed text is saved as the last term and the settings
        /// are written to disk before the search runs.
        /// </summary>
        private void txtSearchControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Return)
            {
                return;
            }

            txtSearchControl.Text = txtSearchControl.Text.Trim();
            UserSettings.Instance.SearchSettings.LastSearchTerm = txtSearchControl.Text;
            UserSettings.Serialize();
            DoSearch();
        }

        /// <summary>
        /// Opens the advanced search dialog, seeded with the open notebook, the current text, the
        /// selected pen and the saved scope and selection.
        /// </summary>
        private void HandleAdvancedSearch()
        {
            long? notebookID = CurrentViewManager.CurrentlyViewedNotebookID;
            SelectNotebooksToSearch.SelectNotebooksToSearchResult result = SelectNotebooksToSearch.Show(String.Format(Strings.SEARCH_SELECTNOTEBOOKS), SelectNotebooksToSearch.SelectNotebooksToSearchButtons.OK, this, notebookID, txtSearchControl.Text, (long)PenSelectorService.GetSelectedPenDatabaseID(), UserSettings.Instance.SearchSettings.SelectedNotebookIDs, UserSettings.Instance.SearchSettings.NotebookScope);
            // Any result other than OK leaves the settings and the search box unchanged.
            if (result.DialogResult != SelectNotebooksToSearch.SelectNotebooksToSearchButtons.OK)
            {
                return;
            }

            txtSearchControl.Text = result.SearchText;
            UserSettings.Instance.SearchSettings.LastSearchTerm = txtSearchControl.Text;
            // The saved notebook selection is replaced only for the selected-notebooks scope, so a
            // previous selection survives a switch to another scope.
            if (result.NotebookScope.Equals(SearchSettings.SCOPE_SELECTEDNOTEBOOKS))
            {
                UserSettings.Instance.SearchSettings.SelectedNotebookIDs = result.SelectedNotebookIDs;
            }
            UserSettings.Instance.SearchSettings.NotebookScope = result.NotebookScope;
            UserSettings.Instance.SearchSettings.WholeWordSearch = result.MatchWholeWord;
            UserSettings.Instance.SearchSettings.IncludeLinkedPages = result.IncludeLinkedPages;
            // The settings are saved and the ghost text is refreshed for the new scope before the
            // search starts.
            UserSettings.Serialize();
            SetSearchGhostText();
            DoSearch();
        }

        private void txtSearchControl_ImageMouseClick(object sender, MouseEventArgs e)
        {
            HandleAdvancedSearch();
        }

        /// <summary>
        /// There is no InvokeRequired check here, unlike the session version, so callers must
        /// already be on the UI thread.
        /// </summary>
        public void CloseSearchTab()
        {
            NotebookListTabs.TabPages.Remove(tabSearch);
            PageViewer.SearchResults = null;
        }

        private void btnSearchClose_Click(object sender, EventArgs e)
        {
            CloseSearchTab();
        }
        #endregion

        #region Determine Tab Viewed

        public event VisibleTabPageChangeEvent VisibleTabPageChange;

        protected void DoVisibleTabPageChange(TabPages newPage)
        {
            // Copying the delegate to a local first means an unsubscribe between the null check
            // and the call cannot leave a null to invoke.
            VisibleTabPageChangeEvent del = VisibleTabPageChange;
            if (del != null)
            {
                del(newPage);
            }
        }

        /// <summary>
        /// Responsible for retrieving the current open tab selected.
        /// <remarks>
        /// This method will retrieve one of four values:
        /// TabPages.Notebooks,
        /// TabPages.Search,
        /// TabPages.Session,
        /// TabPages.Other
        /// </remarks>
        /// </summary>
        /// <returns></returns>
        public TabPages GetCurrentViewedTab()
        {
            // Points at this same method so a call from another thread can be marshalled with
            // Invoke and its boxed result unboxed.
            viewTabDelegate del = GetCurrentViewedTab;
            if (this.InvokeRequired)
            {
                return (TabPages)this.Invoke(del);
            }
            else
            {
                // Maps the selected tab to the enum. Favorites, History, any other tab, or no
                // selection all give Other.
                TabPage value = this.NotebookListTabs.SelectedTab;
                if (value == this.tabLibrary)
                {
                    return TabPages.Notebooks;
                }
                if (value == this.tabSearch)
                {
                    return TabPages.Search;
                }
                if (value == this.tabSession)
                {
                    return TabPages.Session;
                }

                return TabPages.Other;
            }
        }
        #endregion

        #region Notebook Tab Management

        /// <summary>
        /// Every read rebuilds the group's header and Tag from the currently selected pen.
        /// </summary>
        private ListViewGroup NotebookActiveLibraryGroup
        {
            set { _notebookActiveLibraryGroup = value; }
            get
            {
                PenModel penModel = PenSelectorService.GetSelectedPenModel();
                // With a selected pen, the header shows the pen's name and Tag holds its model.
                // Otherwise both are cleared.
                if (penModel != null && _notebookActiveLibraryGroup != null)
                {
                    _notebookActiveLibraryGroup.Header = penModel.Name;
                    _notebookActiveLibraryGroup.Tag = penModel;
                }
                else
                {
                    _notebookActiveLibraryGroup.Header = "";
                    _notebookActiveLibraryGroup.Tag = null;
                }

                return _notebookActiveLibraryGroup;                
            }
        }
        #endregion

        #region Current Viewers

        #region Thumbnail View

        /// <summary>
        /// This function gets the number of page thumbnails that are
        /// currently selected.
        /// </summary>
        /// <returns></returns>
        public int GetSelectedPageCount()
        {
            // The count is captured in the closure during a blocking Invoke, then returned on the
            // calling thread.
            if (InvokeRequired)
            {
                int count = 0;
                Invoke(new MethodInvoker(delegate
                                             {
                                                 count = GetSelectedPageCount();
                                             }));
                return count;
            }
            else
            {
                return NotebookThumbnailList.SelectedItems.Count;
            }
        }

        #endregion

        #region General Viewer
        /// <summary>
        /// Retrieves the currently viewed page in the Notebook and Page tab
        /// </summary>
        /// <returns></returns>
        public PageModel GetSelectedPage()
        {
            // Same blocking-Invoke pattern as GetSelectedPageCount, returning the page captured by
            // the delegate.
            if (InvokeRequired)
            {
                PageModel item = null;
                Invoke(new MethodInvoker(delegate
                                             {
                                                 item = GetSelectedPage();
                                             }));
                return item;
            }

            // In notebook mode, only the first selected thumbnail counts. Its page is looked up in
            // PageTable, and a thumbnail with no Tag gives null.
            if (CurrentViewManager.IsViewMode(CurrentView.ViewMode.Notebook) &&
                NotebookThumbnailList.SelectedItems.Count > 0)
            {
                ListViewItem item = NotebookThumbnailList.SelectedItems[0];
                if (item.Tag == null)
                {
                    return null;
                }
                DesktopListViewItemData data = (DesktopListViewItemData) item.Tag;
                PageModel pageModel = PageTable.GetPage(data.NotebookID, data.PageID);
                return pageModel;
            }
            
            // In page mode, the page shown in the viewer is the selection. Any other mode returns
            // null.
            if (CurrentViewManager.IsViewMode(CurrentView.ViewMode.Page))
            {
                return PageViewer.CurrentPageItem;
            }

            return null;
        }

        public List<PageModel> GetSelectedPages()
        {
            // The empty list made here is replaced by the list built on the UI thread during
            // Invoke.
            if (InvokeRequired)
            {
                List<PageModel> result = new List<PageModel>();
                Invoke(new MethodInvoker(delegate
                                             {
                                                 result = GetSelectedPages();
                                             }));
                return result;
            }

            List<PageModel> pageModelList = new List<PageModel>();

            if (CurrentViewManager.IsViewMode(CurrentView.ViewMode.Notebook) && 
                NotebookThumbnailList.SelectedItems.Count > 0) 
            {
                // Thumbnails with no Tag, or whose page is not found in PageTable, are skipped
                // rather than added as nulls.
                foreach (ListViewItem item in NotebookThumbnailList.SelectedItems)
                {
                    if (item.Tag == null)
                    {
                        continue;
                    }
                    DesktopListViewItemData data = (DesktopListViewItemData)item.Tag;
                    PageModel pageModel = PageTable.GetPage(data.NotebookID, data.PageID);
                    if (pageModel != null)
                    {
                        pageModelList.Add(pageModel);
                    }
                }
                
            }

            // In page mode the viewer's current page is added. With neither mode active, the list
            // comes back empty.
            if (CurrentViewManager.IsViewMode(CurrentView.ViewMode.Page))
            {
                pageModelList.Add(PageViewer.CurrentPageItem);
            }
            
            return pageModelList;
        }
        #endregion
        #endregion

        #region Dock Pen
        private void HideDockPenMessage()
        {
            // The message label is cleared only when called from a non-UI thread, through a posted
            // BeginInvoke.
            if (InvokeRequired)
            {
                MethodInvoker d = delegate
                {
                    lblBackgroundMessage.Text = "";
                };
                BeginInvoke(d);
            }
        }
        #endregion

        #region Library Management
        public long GetCurrentlyHighlightedNotebookID()
        {
            // The highlighted notebook's ID is read from the item's Tag, which must hold a boxed
            // long. Returns -1 when nothing is highlighted.
            ListViewItem highlightedItem = NotebookLibraryList.GetHighlightedItem();
            if (highlightedItem != null)
            {
                return (long)highlightedItem.Tag;
            }
            return -1;
        }
        #endregion

        #region Constant Variables

        /// <summary>
        /// Resource manager tied to this form type, used to look up its localized resources.
        /// </summary>
        private readonly ComponentResourceManager resources = new ComponentResourceManager(typeof(NotebookAndPageForm));
        /// <summary>
        /// The menu items and separators are created once per form. readonly fixes only the
        /// references; their text, handlers and placement can still be set.
        /// </summary>
        private readonly ToolStripMenuItem archiveNotebookToolStripmenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem deleteNotebookToolStripmenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem importNotebookToolStripMenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem fileViewPageSourceToolStripMenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem printToolStripmenuItem = new ToolStripMenuItem();
        private readonly ToolStripSeparator separator = new ToolStripSeparator();
        private readonly ToolStripSeparator viewSeparator1 = new ToolStripSeparator();
        private readonly ToolStripSeparator viewSeparator2 = new ToolStripSeparator();
        private readonly ToolStripSeparator toolsSeparator = new ToolStripSeparator();
        private readonly ToolStripMenuItem fileToolStripmenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem fileUploadToolStripmenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem fileExportToolStripmenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem fileExportToPdfToolStripmenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem fileExportToImageToolStripmenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem fileExportToImageWithBackgroundToolStripmenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem fileExportToImageWithoutBackgroundToolStripmenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem fileDeletePageToolStripMenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem copyToClipboardWithBackgroundToolStripmenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem copyToClipboardWithoutBackgroundToolStripmenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem copyToClipboardToolStripmenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem renameNotebookToolStripmenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem editToolStripmenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem viewToolStripmenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem firstPageToolStripmenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem previousPageToolStripmenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem nextPageToolStripmenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem lastPageToolStripmenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem thumbnailsToolStripmenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem singlePageToolStripmenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem zoomInToolStripmenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem zoomOutToolStripmenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem printableNotepadsToolStripmenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem toolsToolStripmenuItem = new ToolStripMenuItem();
        #endregion

        private List<ListViewItem> _stackedPages = new List<ListViewItem>();

        /// <summary>
        /// Initializes the Notebook and Page Form
        /// </summary>
        /// <param name="mainForm"></param>
        public NotebookAndPageForm(MainForm mainForm)
        {
            // The owning main form is stored before anything else is built.
            Main_Form = mainForm;

            // Instantiate NotebookTabManager - responsible for retrieving models from database, adding models into library
            // group, and managing information within the library
            _notebookTabManager = new NotebookTabManager(this);

            // The controls used below (tabs, list groups, nav bars) exist only after
            // InitializeComponent. The tab manager above is created before it with just the form
            // reference.
            InitializeComponent();

            // Groups are found by their designer keys, and their headers come from the localized
            // strings.
            NotebookLibraryList.Groups["NotebookArchiveGroup"].Header = Strings.NOTEBOOKTAB_CATEGORY_ARCHIVED_NOTEBOOKS;
            NotebookLibraryList.Groups["NotebookVirtualGroup"].Header = Strings.NOTEBOOKTAB_CATEGORY_CUSTOM_NOTEBOOKS;

            // Instantiate Desktop Thumbnail Viewer - responsible for retrieving information and implementing thumbnail
            // in Active Notebook tab
            _desktopThumbnailViewer = new DesktopThumbnailViewer();

            // Instantiate CurrentViewManager - responsible to switching between single Page Mode and Notebook Thumbnail
            // view
            CurrentViewManager = new CurrentView(_desktopThumbnailViewer, PageViewer);

            // Instantiate DesktopDragAndDropManager - Responsible for drag and drop functionality within 
            // Notebook and Page Form
            _dragAndDropManager = new DragAndDropManager(this);

            // Remove Favorites, History, Search and Session tabs from the initial view
            NotebookListTabs.Controls.Remove(tabFavorites);
            // Only the notebook tab remains at startup. InitializeSessionTab and
            // InitializeSearchTab put their tabs back when Parent is null.
            NotebookListTabs.Controls.Remove(tabHistory);
            NotebookListTabs.Controls.Remove(tabSearch);
            NotebookListTabs.Controls.Remove(tabSession);

            // The exporters get the form reference, as the tab manager and drag-and-drop manager
            // do.
            _exporters = new Exporters(this);

            // Initialize search results list view
            searchResultsTab.ListViewItemSorter = new PageSorter();

            // Going through the property setter stores the group; its header is rewritten from the
            // selected pen on each later read.
            NotebookActiveLibraryGroup = NotebookLibraryList.Groups["NotebookActiveLibraryGroup"];
            NotebookArchiveGroup = NotebookLibraryList.Groups["NotebookArchiveGroup"];
            NotebookVirtualGroup = NotebookLibraryList.Groups["NotebookVirtualGroup"];
            HistoryGroup = HistoryList.Groups["HistoryGroup"];
            FavoritesGroup = FavoritesList.Groups["FavoritesGroup"];
            NotebookThumbnailList.EmptyStackImageKey = FixedEmptyStackImageKey;

            // DoSearch and other commands are executed through this controller.
            _commandController = new CommandController(this);
            //Hide backup, SVG, C and OneNote export menu items
            backupNotebookToolStripMenuItem.Visible = false;
            toSVGToolStripMenuItem.Visible = false;
            toCToolStripMenuItem.Visible = false;
            toMicrosoftOneNoteToolStripMenuItem.Visible = false;

            //Initialize Menu Strip
            InitializeMenuStrip();
            
            //Initialize Page View
            InitializePageView();

            //Initialize Thumbnail View
            InitializeThumbnailView();
            
            // Sets the ghost text once from the saved scope. HandleAdvancedSearch refreshes it
            // after the scope changes.
            SetSearchGhostText();

            this.MouseWheel += NotebookAndPageForm_MouseWheel;

            this.singlePageNavBar.GotFocus += trackBar1_GotFocus;

            //Enable or Disable GardeTix Notes Exporter
            bool isInstalled = com.Quabenor.Desktop.Plugins.DesktopPlugins.GardeTixNotesExporter.IsInstalled();
            // Whether the plugin is installed is recorded as a metric, and the same flag decides
            // whether the convert-to-text menu item and button are shown.
            MetricsTable.AddGardeTixInstalledMetric(isInstalled);
            this.convertToTextToolStripMenuItem.Visible = isInstalled;
            this.ConvertToTextBtn.Visible = isInstalled;

            //set splitter to default upon start
            this.splitContainerMain.SplitterDistance = this.splitContainerMain.Height -  this.lsAudioBar1.PreferredSize.Height -10;

            // Hook event handlers for syncing zoom values between toolbars
            singlePageNavBar.ZoomChanged += OnZoomChanged;
            thumbnailNavBar.ZoomChanged += OnZoomChanged;

            // The thumbnail nav bar is put into its thumbnail mode at the end of construction.
            thumbnailNavBar.SetThumbnailView();
        }

        #region Zoom methods
        /// <summary>
        /// Forwards zoom-in to the nav bar for the current mode: the single-page bar in page mode,
        /// the thumbnail bar in any other mode.
        /// </summary>
        private void OnZoomIn(object sender, EventArgs e)
        {
            if (CurrentViewManager.IsViewMode(CurrentView.ViewMode.Page))
            {
                singlePageNavBar.zoomInBtn_Click(sender, e);                
            }
            else
            {
                thumbnailNavBar.zoomInBtn_Click(sender, e);                
            }
        }

        /// <summary>
        /// Forwards zoom-out the same way as OnZoomIn, so both buttons always act on the nav bar of
        /// the visible view.
        /// </summary>
        private void OnZoomOut(object sender, EventArgs e)
        {
            if (CurrentViewManager.IsViewMode(CurrentView.ViewMode.Page))
            {
                singlePageNavBar.zoomOutBtn_Click(sender, e);                
            }
            else
            {
                thumbnailNavBar.zoomOutBtn_Click(sender, e);                
            }
        }
        #endregion

    }
}
