/*
 * Handles user input and data-change events for the notebook-and-page form: keyboard shortcuts,
 * mouse-wheel zoom, typed page numbers, settings changes and page table updates. Navigation
 * requests are turned into a page through PageTable and end in ViewPage, which loads the page into
 * PageViewer and switches CurrentViewManager to page mode. Page table updates branch by action:
 * created pages go into the notebook thumbnail list through GetPageInsertLocation,
 * SplitStackedPages and thumbnail image building; modified pages are repainted; deleted pages
 * close a search tab that lists them. Handlers that can be reached off the UI thread call
 * themselves again through Invoke before touching controls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using System.Windows.Forms;

using System.Drawing;


using com.Quabenor.Desktop.CustomControls;


using com.Quabenor.Desktop.CustomControls.PageViewTabs;
using com.Quabenor.Desktop.Database;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Engine.TableManagers.Core;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;

using com.Quabenor.Common.Debugging.Logging;


using com.Quabenor.Common.Controls.UI.StrokeRendering;

using com.Quabenor.Desktop.Graphics.Thumbnails;

using com.Quabenor.Desktop.Plugins.PenPlugins;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Updates;
using com.Quabenor.Desktop.Utilities;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views.Dialogs;
using com.Quabenor.Desktop.Views.Highlights;
using com.Quabenor.Common.Controls.UI;
using static com.Quabenor.Common.Controls.UI.DesktopListView;
using static com.Quabenor.Common.Controls.UI.DesktopTabControl;
using com.Quabenor.Common.Controls.UI.PageViewer;
using com.Quabenor.Common.Controls.UI.PageViewer.Highlighting;
using com.Quabenor.Desktop.DesktopSettings;
using com.Quabenor.Desktop.Resources.Strings;



namespace com.Quabenor.Desktop.Views
{
    public partial class NotebookAndPageForm : BaseViewForm
    {
        #region Methods
        #region Event Handlers



        /// <summary>
        /// Jumps to a typed page number in the notebook being viewed. The -1 fallback means a
        /// missing notebook ID is queried as -1 here rather than throwing, and the guard below
        /// returns before the later (long) casts of the nullable ID.
        /// </summary>
        private void NavigationPageNumberEntered(int pageNumber)
        {
            int[] pageNumbers =
                NotebookTable.CreateInstance().GetNotebookPageNumbers(CurrentViewManager.CurrentlyViewedNotebookID.GetValueOrDefault(-1));
            // A null or empty page-number array is treated as "notebook not found"; nothing is
            // shown to the user, only logged.
            if (pageNumbers == null || pageNumbers.Length < 1)
            {
                Logger.LogError("Attempt made to jump to page when notebook not found, current notebookID:" +
                                CurrentViewManager.CurrentlyViewedNotebookID.GetValueOrDefault(-1));
                return;
            }

            PageModel page = PageTable.GetPageByPageNumber((long) CurrentViewManager.CurrentlyViewedNotebookID, pageNumber);
            // No page has that number: show an error naming the typed number and the notebook,
            // then put both navigation bars back to the page still on screen so the rejected
            // number does not stay displayed.
            if (page == null)
            {
                NotebookModel notebook =
                    NotebookTable.CreateInstance().GetRow((long) CurrentViewManager.CurrentlyViewedNotebookID);

                StandardDialog.Show(
                    string.Format(Strings.VIEW_PAGE_ERROR, pageNumber, notebook.Name),
                    MessageBoxButtons.OK, this, Strings.VIEW_PAGE_ERROR_TITLE);

                singlePageNavBar.CurrentPage = PageViewer.CurrentPageItem.PageNumber;
                thumbnailNavBar.CurrentPage = PageViewer.CurrentPageItem.PageNumber;
                return;
            }

            // Null search results means the page opens without search highlighting.
            ViewPage((long) page.NotebookID, page.ID, null);
        }

        #region SettingsBase.PropertyChanged handler
        /// <summary>
        /// Reacts to two settings. A stroke colour change rebuilds the pens and repaints everything
        /// that draws ink; the stacked-empty-pages toggle is only applied while the notebook
        /// thumbnail view is active.
        /// </summary>
        private void NotebookAndPage_PropertyChanged(object sender, SettingsBase.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DefaultStrokeColorARGB")
            {
                // The thumbnail pen must be replaced before RefreshThumbnails runs, otherwise
                // thumbnails would redraw in the old colour.
                ThumbnailRenderer.DefaultThumbnailInkPen = Highlights.Highlights.DefaultTabStrokePen;
                // The above sets the color of annotations in the thumbnail viewer; refresh the notebook tab thumbnails
                // as well as the search tab thumbnails.
                RefreshThumbnails(NotebookThumbnailList);
                PageViewer.DefaultStrokePen = Highlights.Highlights.DefaultStrokePen;
                // Invalidate forces the page viewer to repaint with the new pen assigned just
                // above.
                PageViewer.Invalidate();
                // Search thumbnails are only refreshed when a search tab has results to redraw.
                if (searchResultsTab.Items.Count > 0)
                {
                    RefreshThumbnails(searchResultsTab);
                }
            }

            if ((e.PropertyName == "ShowStackedEmptyPages") && (CurrentViewManager.CurrentViewMode == CurrentView.ViewMode.Notebook))
            {
                ShowEmptyStackedPagesChanged();
            }
        }
        #endregion

        #region Recordings.PropertyChanged handler
        /// <summary>
        /// Applies paper replay settings. Animator properties are pushed straight through; colour
        /// settings reset matching highlight styles and refresh thumbnails.
        /// </summary>
        private void Recordings_PropertyChanged(object sender, SettingsBase.PropertyChangedEventArgs e)
        {
            if (PaperReplayAnimator != null)
            {
                if (e.PropertyName == "PlaybackStartOffsetInMilliseconds")
                {
                    // The unboxing casts require NewValue to hold exactly a ulong here and a bool
                    // below; any other boxed type throws InvalidCastException.
                    PaperReplayAnimator.PlaybackStartOffsetInMilliseconds = (ulong)e.NewValue;
                }
                if (e.PropertyName == "AnimateAnnotations")
                {
                    PaperReplayAnimator.AnimateAnnotations = (bool)e.NewValue;
                }
            }
            // Active-playback styles are keyed as style ID + "_" + recording ID, so only the
            // styles of the animator's current recording are reset, and only while a page is
            // shown.
            if (CurrentViewManager.IsViewMode(CurrentView.ViewMode.Page))
            {
                //Reset pageviewer highlighting for paper replay playing mode.
                if (e.PropertyName == "ActivePlayingBackgroundPRColorARGB")
                {
                    PageViewer.ResetHighlightStyle(Highlights.Highlights.PaperReplayPlayingBackground.PaperReplayPlayingBackgroundID + "_" + PaperReplayAnimator.RecordingID);
                }
                if (e.PropertyName == "ActiveForegroundPRColorARGB")
                {
                    PageViewer.ResetHighlightStyle(Highlights.Highlights.PaperReplayPlayingForeground.PaperReplayPlayingForegroundID + "_" + PaperReplayAnimator.RecordingID);
                }

                if (e.PropertyName == "ActiveAnnotPlayingBackgroundPRColorARGB")
                {
                    PageViewer.ResetHighlightStyle(Highlights.Highlights.PaperReplayAnnotationPlayingBackground.PaperReplayPlayingBackgroundID + "_" + PaperReplayAnimator.RecordingID);
                }
                if (e.PropertyName == "ActiveAnnotForegroundPRColorARGB")
                {
                    PageViewer.ResetHighlightStyle(Highlights.Highlights.PaperReplayAnnotationPlayingForeground.PaperReplayPlayingForegroundID + "_" + PaperReplayAnimator.RecordingID);
                }
            }
            
            //Reset pageviwer highlighting for paper replay inactive mode.
            if (e.PropertyName == "InactivePRColorARGB" || e.PropertyName == "InactiveAnnotPRColorARGB")
            {
                // Inactive colours also show on thumbnails; passing the paper replay plugin's
                // identifier narrows the refresh to that plugin.
                RefreshThumbnails(NotebookThumbnailList, PaperReplayPlugin.UniqueIdentifier);

                if (e.PropertyName == "InactivePRColorARGB")
                {
                    // Unlike the per-recording keys above, inactive styles are reset by type ID
                    // alone.
                    PageViewer.ResetHighlightStyleForType(Highlights.Highlights.PaperReplayInactiveHighlight
                    .PaperReplayInactiveID);
                }
                else
                {
                    PageViewer.ResetHighlightStyleForType(Highlights.Highlights.PaperReplayInactiveAnnotationHighlight
                    .PaperReplayInactiveID);
                }
                // Same refresh for search results, skipped when the search tab is empty.
                if (searchResultsTab.Items.Count > 0)
                {
                    RefreshThumbnails(searchResultsTab, PaperReplayPlugin.UniqueIdentifier);
                }
            }
        }
        #endregion
        #endregion
        #region Public Methods

        #endregion        
        #region Private Methods

        #region Notebook Thumbnail Viewer

        #region Adding and Refreshing

        



        /// <summary>
        /// Rebuilds the thumbnail for a modified page, then repaints only its row. The scan skips
        /// untagged items and stops at the first item whose PageID matches; if none matches,
        /// nothing is redrawn.
        /// </summary>
        private void RefreshViewedPageOrNotebook(PageModel updatedPage)
        {
            UpdateThumbnailForPage(updatedPage);
            // Find updatedPage in NotebookThumbnailList.Items and repaint it.
            foreach (ListViewItem item in NotebookThumbnailList.Items)
            {
                if (item.Tag != null)
                {
                    DesktopListView.DesktopListViewItemData tag = (DesktopListView.DesktopListViewItemData) item.Tag;
                    if (tag.PageID == updatedPage.ID)
                    {
                        // invalidateOnly false redraws the single row at once instead of waiting
                        // for the next paint.
                        NotebookThumbnailList.RedrawItems(tag.Item.Index, tag.Item.Index, false);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Relabels the stacked items around index before a new page is inserted there, so no stack
        /// still claims the new page's number. A stacked item's PageNumber is its first page and
        /// its text is either one number or "first&lt;separator&gt;last". Only Item.Text is changed
        /// on existing stacks, never PageNumber.
        /// </summary>
        private void SplitStackedPages(int index, PageModel updatedPage)
        {
            ListViewItem newItem;
            // check for a stacked page before updatedPage
            if (index > 0)
            {
                // Stack ending just before the new page: with stack start 3 and new page 5 the
                // label becomes "3<separator>4"; with start 4 it becomes just "4".
                DesktopListView.DesktopListViewItemData listItem = NotebookThumbnailList.Items[index - 1];
                if (listItem.IsStacked)
                {
                    if (listItem.PageNumber == updatedPage.PageNumber - 1)
                    {
                        listItem.Item.Text = listItem.PageNumber.ToString();
                    }
                    else
                    {
                        listItem.Item.Text = listItem.PageNumber + DesktopListView.DesktopListViewItemData.StackedSeperator +
                                             (updatedPage.PageNumber - 1);
                    }
                }
            }
            // check for a stacked page after updatedPage
            if (index < (NotebookThumbnailList.Items.Count - 1))
            {
                // The item currently at index is the one that will follow the new page. For a
                // stack 5..8 and new page 5, the label becomes "6<separator>8"; for a stack 5..6
                // it becomes "6".
                DesktopListView.DesktopListViewItemData listItem = NotebookThumbnailList.Items[index];
                if (listItem.IsStacked)
                {
                    int bottomOfStack = listItem.GetLastStackedPage();
                    // if bottom of the stack is updatedPage remove it.  Shift the stack down by one.
                    if ((bottomOfStack == listItem.PageNumber) && (bottomOfStack == updatedPage.PageNumber))
                    {
                        NotebookThumbnailList.Items.RemoveAt(index);
                    }
                    if ((listItem.PageNumber + 1) == bottomOfStack)
                    {
                        listItem.Item.Text = bottomOfStack.ToString();
                    }
                    else
                    {
                        listItem.Item.Text = (listItem.PageNumber + 1) + DesktopListView.DesktopListViewItemData.StackedSeperator +
                                             bottomOfStack;
                    }
                }
                else
                {
                    // The following item is a normal page, so the gap between it and the new page
                    // becomes a new stack. New page 5, next page 9: numStackedPages = 9 - 5 - 1 =
                    // 3, label "6<separator>8", PageNumber 6. Next page 7 gives 1 and label "6";
                    // next page 6 gives 0 and nothing is inserted.
                    int curListItemPageNumber = NotebookThumbnailList.Items[index].PageNumber;
                    int numStackedPages = (NotebookThumbnailList.Items[index].PageNumber - updatedPage.PageNumber) - 1;   
                    // this is now a stacked page.  Split the normal page and insert a stacked thumbnail from the updatedPage
                    // at the current index.
                    if (numStackedPages > 0)
                    {
                        string text;
                        if (numStackedPages == 1)
                        {
                            text = (updatedPage.PageNumber + 1).ToString();
                        }
                        else
                        {
                            text = (updatedPage.PageNumber + 1) + DesktopListView.DesktopListViewItemData.StackedSeperator +
                                   (curListItemPageNumber - 1); 
                        }
                        newItem = new ListViewItem(text);
                        newItem.Tag = new DesktopListView.DesktopListViewItemData(newItem)
                                          {
                                              PageNumber = updatedPage.PageNumber + 1,
                                              IsStacked = true
                                          };
                        // The stack is inserted at index; the caller then inserts the new page at
                        // the same index, which puts the page in front of this stack.
                        NotebookThumbnailList.Items.Insert(index, newItem);
                    }
                }
            }
            // Page inserted as the first page - check for stacked page at index+1
            if ((index == 0) && (NotebookThumbnailList.Items.Count > 1))
            {
                // Inserting at the top: the first item, if stacked, is relabeled to start one page
                // later, and the single-page case returns early.
                DesktopListView.DesktopListViewItemData listItem = NotebookThumbnailList.Items[index];
                if (listItem.IsStacked)
                {
                    int bottomOfStack = listItem.GetLastStackedPage();
                    if ((listItem.PageNumber + 1) == bottomOfStack)
                    {
                        listItem.Item.Text = bottomOfStack.ToString();
                        return;
                    }
                    listItem.Item.Text = (listItem.PageNumber + 1) + DesktopListView.DesktopListViewItemData.StackedSeperator +
                                         bottomOfStack;

                }
            }
        }

        /// <summary>
        /// Returns the first index whose PageNumber is at least the given number, or the item count
        /// when every item is lower, which appends. Items 1, 3, 7 and page 5 give 2. Stacks compare
        /// by their first page. It relies on the list being in ascending page order and on every
        /// Tag being a DesktopListViewItemData.
        /// </summary>
        private int GetPageInsertLocation(int pagePageNumber)
        {
            int index = 0;

            foreach (ListViewItem item in NotebookThumbnailList.Items)
            {
                DesktopListView.DesktopListViewItemData tag = (DesktopListView.DesktopListViewItemData)item.Tag;
                if (tag.PageNumber >= pagePageNumber) break;
                index++;
            }
            return index;
        }

        /// <summary>
        /// Adds a newly created page to the notebook thumbnail list. Off the UI thread it re-enters
        /// itself through a synchronous Invoke. The insert index is computed and stacks are split
        /// against the list before the new item exists.
        /// </summary>
        private void AddNewPageToNotebook(PageModel updatedPage)
        {
            if (InvokeRequired)
            {
                MethodInvoker invoker = delegate { AddNewPageToNotebook(updatedPage); };
                Invoke(invoker);
                return;
            }
            int pageInsertLocation = GetPageInsertLocation(updatedPage.PageNumber);
            SplitStackedPages(pageInsertLocation, updatedPage);
            // create a ListViewItem - tag it with the page object.
            ListViewItem newItem = CreateListViewItemFromPageModel(updatedPage);
            // add the page to the thumbnail image list(s).
            IStrokeRenderer defaultRenderer = new SimpleStrokeRenderer();
            // Builds one thumbnail per supported size. The list from GetImageListForSize(size,
            // true) caches template backgrounds by image name and is filled on a miss; the list
            // from GetImageListForSize(size, false) holds per-page images keyed by page ID.
            foreach (int thumbnailSize in BasePageViewTab.ThumbnailSizes)
            {
                var imageListStored = GetImageListForSize(thumbnailSize, true);

                // Note:  this could probably be moved to a publicly 
                // accessible area for re-use for search results and  notebook view mode.
                Image templateImage = imageListStored.ContainsKey(updatedPage.BackgroundImageName)
                    ? imageListStored[updatedPage.BackgroundImageName]
                    : BasePageViewTab.LoadTemplateBackgroundForPage(updatedPage, thumbnailSize,
                                                                    imageListStored, null);

                imageListStored = GetImageListForSize(thumbnailSize, false);
                // Strokes are drawn onto a clone so the cached template shared by other pages with
                // the same background stays unmarked.
                Image instanceImage = (Image)templateImage.Clone();
                imageListStored.Add(updatedPage.ID.ToString(), instanceImage);
                // Renders the page's strokes onto its own image with a simple renderer.
                BasePageViewTab.CreatePageInstanceImage(instanceImage, updatedPage, defaultRenderer, null, true);
            }
            // add the tag to the listview 
            NotebookThumbnailList.BeginUpdate();
            // BeginUpdate and StopDrawing here pair with EndUpdate and ResumeDrawing below; the
            // insert and layout change happen in between without intermediate repaints.
            NotebookThumbnailList.StopDrawing();

            NotebookThumbnailList.Items.Insert(pageInsertLocation, newItem);

            // Switching Alignment to Top and back to the saved value makes the list view rearrange
            // its items so the inserted one takes its place in the layout.
            ListViewAlignment alignment = NotebookThumbnailList.Alignment;
            NotebookThumbnailList.Alignment = ListViewAlignment.Top;
            NotebookThumbnailList.Alignment = alignment;
            NotebookThumbnailList.EndUpdate();
            NotebookThumbnailList.ResumeDrawing(true);
        }

        #endregion

        #region Removing

        /// <summary>
        /// Closes the whole search tab if any of its results refers to the deleted page, since that
        /// result would point at a page that no longer exists. Items whose Tag is not
        /// DesktopListViewItemData are skipped, and the loop stops once the tab is closed.
        /// </summary>
        private void CheckSearchTabForDeletedPage(long pageID)
        {
            if (InvokeRequired)
            {
                MethodInvoker invoker = delegate { CheckSearchTabForDeletedPage(pageID); };
                Invoke(invoker);
                return;
            }
            foreach (ListViewItem viewedPage in searchResultsTab.Items)
            {
                if ((viewedPage.Tag != null) && (viewedPage.Tag is DesktopListView.DesktopListViewItemData))
                {
                    DesktopListView.DesktopListViewItemData tag = (DesktopListView.DesktopListViewItemData) viewedPage.Tag;
                    if (tag.PageID == pageID)
                    {
                        CloseSearchTab();
                        break;
                    }
                }
            }
        }

        #endregion
        #region Table Update Event Handlers



        /// <summary>
        /// Responds after pages are created, modified or deleted. Nothing happens while _reOrdering
        /// is set, so updates made during a reorder never touch the viewer or lists.
        /// </summary>
        private void AfterPageTableUpdate(AfterUpdateEventArguments<PageModel> updateArguments)
        {
            if (_reOrdering)
            {
                return;
            }

            // Each model carries its own LastUpdateAction, so one batch can mix creations, edits
            // and deletions.
            foreach (PageModel updatedPage in updateArguments.ModelsUpdated.Values)
            {
                // if updated page is currently viewed - update pageviewer currentpageitem & API
                if ((updatedPage.NotebookID == PageViewer.CurrentNotebookID) &&
                    (updatedPage.ID == PageViewer.CurrentPageID) &&
                    (updatedPage.LastUpdateAction == UpdateActionPerformed.Modified))
                {
                    if (updatedPage.LastUpdateAction == UpdateActionPerformed.Modified)
                    {
                        // The page on screen was edited: hand the viewer the fresh model so it
                        // shows the new content.
                        PageViewer.CurrentPageItem = updatedPage;
                    }
                }
                // check if updated pages can be viewed in current notebook.
                if (_desktopThumbnailViewer.CurrentNotebook == updatedPage.NotebookID)
                {
                    // Only pages of the notebook shown in the thumbnail viewer change that list.
                    // AddNewPageToNotebook handles thread marshalling itself; the modified branch
                    // does it here.
                    if (updatedPage.LastUpdateAction == UpdateActionPerformed.Created)
                    {
                        AddNewPageToNotebook(updatedPage);
                    }
                    if (updatedPage.LastUpdateAction == UpdateActionPerformed.Modified)
                    {
                        if (InvokeRequired)
                        {
                            // The delegate captures this local copy of the loop variable; Invoke
                            // blocks until RefreshViewedPageOrNotebook has run on the UI thread.
                            PageModel model = updatedPage;
                            MethodInvoker invoker = delegate { RefreshViewedPageOrNotebook(model); };
                            Invoke(invoker);
                        }
                        else
                        {
                            RefreshViewedPageOrNotebook(updatedPage);
                        }
                    }
                }
                // if deleting, check for open search results containing page.
                if ((searchResultsTab.Items.Count > 0) && (updatedPage.LastUpdateAction == UpdateActionPerformed.Deleted))
                {
                    // Deleted pages are checked against search results whatever notebook they
                    // belong to.
                    CheckSearchTabForDeletedPage(updatedPage.ID);
                }
            }
            // Search and session thumbnails are refreshed once after the whole batch, for every
            // kind of action.
            if (searchResultsTab.Items.Count > 0)
            {
                RefreshThumbnails(searchResultsTab);
            }
            if (SessionResultsList.Items.Count > 0)
            {
                RefreshThumbnails(SessionResultsList);
            }
        }


        #endregion 

        #endregion
        #region PageViewer Methods





        #endregion

        #endregion
        #region Public Methods
       


        /// <summary>
        /// Zooms on mouse-wheel turns, with larger steps when turns come fast: under 100 ms since
        /// the last turn adds 50, under 150 ms adds 20, otherwise 1. The result is clamped to the
        /// nav bar's limits; zoom 300 with maximum 320 and a fast turn gives 350, stored as 320. A
        /// Delta of zero takes the zoom-out branch.
        /// </summary>
        private void PageViewMouseWheelhandler(MouseEventArgs e)
        {
            int timeSinceLastZoom = Environment.TickCount - _lastZoomTime ;
            int incrementToZoom = 0;
            if(timeSinceLastZoom < 100)
            {
                incrementToZoom = 50;
            }
            else if (timeSinceLastZoom < 150)
            {
                incrementToZoom = 20;
            }
            else
            {
                incrementToZoom = 1;
            }

            // I would have gone for incrementing by one consistantly which is what this
            // used to do.  It was surprisingly bad.
            // make sure this doesn't mess with the bounds.
            if(e.Delta > 0)
            {
                singlePageNavBar.ZoomAmount = (singlePageNavBar.ZoomAmount + incrementToZoom) <= singlePageNavBar.MaximumZoom ? (singlePageNavBar.ZoomAmount + incrementToZoom) : singlePageNavBar.MaximumZoom;
            }
            else
            {
                singlePageNavBar.ZoomAmount = (singlePageNavBar.ZoomAmount - incrementToZoom) >= singlePageNavBar.MinimumZoom ? (singlePageNavBar.ZoomAmount - incrementToZoom) : singlePageNavBar.MinimumZoom;  
            }
            // Stamped after the change so the next turn measures its speed from this one.
            _lastZoomTime = Environment.TickCount;
        }
        #region Base Navigation Methods
        /// <summary>
        /// Changes the Notebook and Page form into Page view mode
        /// </summary>
        public void ViewPage(long notebookID, long pageID)
        {
            // Plain navigation, with no search highlighting.
            ViewPage(notebookID, pageID, null);
        }

        
        /// <summary>
        /// Shows a page and switches the form to page view. The page, its notebook highlight and
        /// search results are only loaded when pageID differs from the page already shown; for the
        /// same page, the searchResults argument is ignored and only the mode, visibility and focus
        /// steps run.
        /// </summary>
        internal void ViewPage(long notebookID, long pageID, Dictionary<string, StrokeHighlightArea> searchResults)
        {
            if (PageViewer.CurrentPageID != pageID)
            {
                // Since this is a case where page is actually loaded by going back or forth
                // This is one of the two places where PenSelectorService should be used - to Load the previous or next page of a different pen
                // Just as we do from NotebookView.cs GoToSelectedPage()
                NotebookModel parentNotebook =
                    NotebookTable.CreateInstance().GetRow(notebookID);
                
                // For an archived notebook its pen is selected before the page loads, so the page
                // opens in that pen's context.
                if (parentNotebook != null && parentNotebook.State == NotebookModel.NotebookState.Archived)
                {
                    // if going back to review a notebook load the correct pen in the correct content
                    PenSelectorService.SelectPen(parentNotebook.PenID);
                }

                PageModel pageToView =
                    PageTable.GetPage(notebookID, pageID);

                _notebookTabManager.HighlightNotebook(notebookID);
                
                // CurrentPageItem is set before SearchResults, so highlights are applied to the
                // page just loaded.
                PageViewer.CurrentPageItem = pageToView;
                PageViewer.SearchResults = searchResults;  
            }
            
            // The mode is set even when the page did not change, so reopening the same page from
            // another view still switches to page mode.
            CurrentViewManager.CurrentViewMode =
                CurrentView.ViewMode.Page;
            // make the pageview tab visible and the results tab not visible
            if (!PageViewPanel.Visible)
            {
                // Panels are made visible and the search ghost text updated only on the first
                // switch into page view.
                PageViewPanel.Visible = true;
                NotebookView.Visible = true;
                SetSearchGhostText();
            }
            // Focus sends later key events to the page viewer, where PageViewer_KeyUp handles page
            // shortcuts.
            PageViewer.Focus();
        }
        #endregion
        #endregion
        #region Commands and Command Handlers
        /// <summary>
        /// Intercepts navigation keys before focused controls see them, only on key-down and system
        /// key-down messages. Returning true consumes the key. Left and Right are always consumed
        /// even when their command cannot run; Up, Down, Home and End only in notebook mode; PageUp
        /// and PageDown are consumed and do nothing. Other keys go to the base handler.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (msg.Msg == (int)WindowManagement.WindowMessages.WM_KEYDOWN ||
                msg.Msg == (int)WindowManagement.WindowMessages.WM_SYSKEYDOWN)
            {
                switch (keyData)
                {
                    case Keys.Left:
                        if (_commandController.cmdPrevPage.CanExecute)
                        {
                            _commandController.cmdPrevPage.Execute(new WindowsCommandArguments(this, new EventArgs()));
                        }
                        return true;

                    case Keys.Right:
                        if (_commandController.cmdNextPage.CanExecute)
                        {
                            _commandController.cmdNextPage.Execute(new WindowsCommandArguments(this, new EventArgs()));
                        }
                        return true;

                    case Keys.Up:
                        if (CurrentViewManager.IsViewMode(CurrentView.ViewMode.Notebook))
                        {
                            // Moves the selection up while skipping stacked placeholder items.
                            NotebookThumbnailList.MoveToAboveNonStackedItem();
                            return true;
                        }
                        break;

                    case Keys.Down:
                        if (CurrentViewManager.IsViewMode(CurrentView.ViewMode.Notebook))
                        {
                            // Same as Up, moving downward.
                            NotebookThumbnailList.MoveToBelowNonStackedItem();
                            return true;
                        }
                        break;

                    case Keys.PageUp:
                        return true;


                    case Keys.PageDown:
                        return true;

                    case Keys.Home:
                        if (CurrentViewManager.IsViewMode(CurrentView.ViewMode.Notebook))
                        {
                            if (_commandController.cmdFirstPage.CanExecute)
                            {
                                _commandController.cmdFirstPage.Execute(new WindowsCommandArguments(this, new EventArgs()));
                            }
                            return true;
                        }
                        break;
                    case Keys.End:
                        if (CurrentViewManager.IsViewMode(CurrentView.ViewMode.Notebook))
                        {
                            if (_commandController.cmdLastPage.CanExecute)
                            {
                                _commandController.cmdLastPage.Execute(new WindowsCommandArguments(this, new EventArgs()));
                            }
                            return true;
                        }
                        break;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Page shortcuts on key-up, only in page view: Delete, Ctrl+C, Ctrl+Home and Ctrl+End. The
        /// checks are independent and each runs only if its command can execute.
        /// </summary>
        private void PageViewer_KeyUp(object sender, KeyEventArgs e)
        {
            // This always uses the currently viewed image, not the one with the mouse over it.  We don't need 
            // to do this stuff when we're not viewing a page.
            if (!CurrentViewManager.IsViewMode(CurrentView.ViewMode.Page))
            {
                return;
            }
            if (e.KeyCode == Keys.Delete && _commandController.cmdDeletePage.CanExecute)
            {
                _commandController.cmdDeletePage.Execute(new WindowsCommandArguments(sender, e));
            }
            if (e.KeyCode == Keys.C && e.Control && _commandController.cmdCopyPageToClipboardWithBackground.CanExecute)
            {
                _commandController.cmdCopyPageToClipboardWithBackground.Execute(new WindowsCommandArguments(sender, e));
            }
            if (e.KeyCode == Keys.Home && e.Control && _commandController.cmdFirstPage.CanExecute)
            {
                _commandController.cmdFirstPage.Execute(new WindowsCommandArguments(sender, e));
            }
            if (e.KeyCode == Keys.End && e.Control && _commandController.cmdLastPage.CanExecute)
            {
                _commandController.cmdLastPage.Execute(new WindowsCommandArguments(sender, e));
            }
        }



        #endregion
        #endregion
    }
}
