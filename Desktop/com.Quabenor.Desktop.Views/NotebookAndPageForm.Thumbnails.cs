/*
 * Builds and maintains the page-thumbnail grid of the notebook view and its per-size image caches.
 * ViewNotebook switches the form into notebook mode; for a different notebook it clears the lists
 * and calls LoadNotebookIntoView, which reads the pages and passes them to
 * CreateThumbnailsForPages. That method fills the NotebookPageBackgrounds image lists from
 * background templates, draws strokes onto pages that have them and builds list items. It also
 * builds "stacked" placeholder items from GenerateStackedImages for page-number runs that have no
 * page record. Other zoom sizes are rendered later by LoadThumbsForSize, tracked in
 * _desktopThumbnailViewer.ThumbnailSizesRendered, and stacked items are kept in _stackedPages so
 * the empty-pages setting can show or hide them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.DesktopSettings;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Views.Dialogs;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.CustomControls;
using com.Quabenor.Desktop.CustomControls.PageViewTabs;
using Strings = com.Quabenor.Desktop.Resources.Strings.Strings;
using com.Quabenor.Common.Controls.UI.StrokeRendering;
using com.Quabenor.Desktop.Pen;
using com.Quabenor.Desktop.Resources.Art;
using com.Quabenor.Desktop.Graphics;
using com.Quabenor.Desktop.Database;
using DesktopImageContainer = com.Quabenor.Common.Controls.UI.DesktopImageContainer;

namespace com.Quabenor.Desktop.Views
{
    /// <summary>
    /// Form where notebook and page information is shown. Can view page/notebooks, change layouts.
    /// </summary>
    public partial class NotebookAndPageForm : BaseViewForm
    {
        /// <summary>
        /// Renders image lists for one thumbnail size at most once per loaded notebook. It passes
        /// addToThumbnailList as false, so only images are produced and the visible list items stay
        /// as they are. CurrentNotebook must have a value, because .Value is read directly.
        /// </summary>
        private void LoadThumbsForSize(int sizeToDraw)
        {
            if (!_desktopThumbnailViewer.HasRenderedThumbnailSize(sizeToDraw))
            {
                PageTable pages = PageTable.CreateInstance();
                ResultSet<PageModel> selectPageResultSet;

                try
                {
                    selectPageResultSet =
                        pages.ExecuteQuery(
                            new PageTable.QuerySelectPagesByNotebookID(_desktopThumbnailViewer.CurrentNotebook.Value));
                }
                catch (Exception e)
                {
                    // On a query failure the method returns before the size is recorded as
                    // rendered, so the next zoom change to this size tries the query again.
                    Logger.LogCategory("!!! Unable to find database Entry (pages) for notebook, Investigate with desktop group.",
                                           _loggerPageViewCategory);
                    Logger.LogError(e);
                    StandardDialog.Show(Strings.VIEW_NOTEBOOK_ERROR, MessageBoxButtons.OK, this,
                                                  Strings.VIEW_NOTEBOOK_ERROR_TITLE);
                    return;
                }

                // TotalPages is passed through, but with addToThumbnailList false no stacked items
                // are built, so it does not change the outcome here.
                NotebookModel notebookToDraw =
                    NotebookTable.CreateInstance().GetRow(_desktopThumbnailViewer.CurrentNotebook.Value);

                CreateThumbnailsForPages(selectPageResultSet.Rows.Values, sizeToDraw, false, notebookToDraw.TotalPages);

                // The size is marked rendered only after its images exist;
                // HasRenderedThumbnailSize then skips it on later zoom changes until
                // LoadNotebookIntoView resets the set.
                _desktopThumbnailViewer.ThumbnailSizesRendered.Add(sizeToDraw);
            }
        }

        /// <summary>
        /// Makes sure images exist for the zoom size now selected, then points the list at that
        /// size's image container. StopDrawing and ResumeDrawing bracket the swap so the list is
        /// not repainted while ImageSize and the image list disagree.
        /// </summary>
        private void DisplayThumbnails()
        {
            try
            {
                Cursor = Cursors.WaitCursor;

                int sizeToDraw = GetCurrentThumbnailSize();

                LoadThumbsForSize(sizeToDraw);

                NotebookThumbnailList.StopDrawing();
                NotebookThumbnailList.ImageSize = sizeToDraw;
                NotebookThumbnailList.ImageContainerList =
                        GetImageListForSize(sizeToDraw, false);
                NotebookThumbnailList.ResumeDrawing(true);
            }
            finally
            {
                // Runs in finally so the wait cursor is removed even when loading throws.
                Cursor = Cursors.Default;
            }
            
        } // End function displayThumbnails


        private void trackBar1_ValueChanged(object sender, EventArgs e)
        {
            DisplayThumbnails();
        }

        /// <summary>
        /// Maps the nav bar's ZoomAmount, used as an index, into ThumbnailSizes. From another
        /// thread, Invoke runs the lambda synchronously on the control's thread, so the captured
        /// local holds the size by the time it is returned.
        /// </summary>
        private int GetCurrentThumbnailSize()
        {
            if (thumbnailNavBar.InvokeRequired)
            {
                int size = 0;
                thumbnailNavBar.Invoke(new MethodInvoker( () => {size = BasePageViewTab.ThumbnailSizes[thumbnailNavBar.ZoomAmount];}));
                return size;
            }
            return (BasePageViewTab.ThumbnailSizes[thumbnailNavBar.ZoomAmount]);
        }

        /// <summary>
        /// Size ThumbnailSizes[0] selects the small lists, ThumbnailSizes[1] the medium lists, and
        /// every other value, including one not in the table, the large lists. templateList chooses
        /// the background-template lists, keyed by background image name, over the per-page lists
        /// keyed by page ID string.
        /// </summary>
        private DesktopImageContainer.DesktopImageList GetImageListForSize(int size, bool templateList)
        {
            DesktopImageContainer.DesktopImageList imageList;
            if (size == BasePageViewTab.ThumbnailSizes[0])
            {
                imageList = templateList ? this.NotebookPageBackgrounds.SmallTemplateImages :
                                             this.NotebookPageBackgrounds.SmallImages;
            }
            else if (size == BasePageViewTab.ThumbnailSizes[1])
            {
                imageList = templateList ? this.NotebookPageBackgrounds.MediumTemplateImages :
                                             this.NotebookPageBackgrounds.MediumImages;
            }
            else
            {
                imageList = templateList ? this.NotebookPageBackgrounds.LargeTemplateImages :
                                             this.NotebookPageBackgrounds.LargeImages;
            }
            return imageList;
        }

        /// <summary>
        /// Re-renders one page in every size rendered so far, so all cached zoom levels stay in
        /// step. A template for the page's BackgroundImageName must already be in each size's
        /// template list.
        /// </summary>
        private void UpdateThumbnailForPage(PageModel pageModel)
        {
            SimpleStrokeRenderer renderer = new SimpleStrokeRenderer();

            foreach (int size in _desktopThumbnailViewer.ThumbnailSizesRendered)
            {
                DesktopImageContainer.DesktopImageList templateList = GetImageListForSize(size, true);
                Image templateImage = templateList[pageModel.BackgroundImageName];
                DesktopImageContainer.DesktopImageList stackedList = GetImageListForSize(size, false);

                if (stackedList.ContainsKey(pageModel.ID.ToString()))
                {
                    Image imageToUpdate = stackedList[pageModel.ID.ToString()];
                    // The old image is disposed first and its entry is overwritten further down by
                    // the new image under the same key.
                    imageToUpdate.Dispose();
                }

                // Drawing goes onto a clone so the shared template, used by every page with that
                // background, stays unmarked.
                Image newImage = (Bitmap)templateImage.Clone();
                BasePageViewTab.CreatePageInstanceImage(newImage, pageModel, renderer, null, true);

                if (stackedList.ContainsKey(pageModel.ID.ToString()))
                {
                    stackedList[pageModel.ID.ToString()] = newImage;
                }
                else
                {
                    stackedList.Add(pageModel.ID.ToString(), newImage);
                }
            }
        }

        /// <summary>
        /// The label is the page name alone when it equals the page number, otherwise name plus
        /// number. For example PageName "Intro" with PageNumber 3 becomes "Intro [3]". The image
        /// key is the page ID string, which matches the keys of the per-page image lists, and
        /// NotebookID must be non-null.
        /// </summary>
        private static ListViewItem CreateListViewItemFromPageModel(PageModel page)
        {
            ListViewItem newItem = page.PageName == page.PageNumber.ToString()
                                       ? new ListViewItem(page.PageName, page.ID.ToString())
                                       : new ListViewItem(page.PageName + " [" + page.PageNumber + "]",
                                                          page.ID.ToString());
            newItem.Tag = new DesktopListView.DesktopListViewItemData(newItem)
            {
                PageID = page.ID,
                NotebookID = page.NotebookID.Value,
                PageNumber = page.PageNumber
            };
            return newItem;
        }

        /// <summary>
        /// Order matters. Templates are loaded and pages grouped by background name first. Next the
        /// fixed empty-stack image and any stacked items are produced. Then each group's template
        /// is copied to a per-page image, and strokes are drawn only on pages whose Strokes is
        /// non-null. With addToThumbnailList false, only the image lists are filled.
        /// </summary>
        private void CreateThumbnailsForPages( // NOSONAR - Known complexity
            ICollection<PageModel> selectedNotebookPages, int srcImageSize, 
            bool addToThumbnailList, int totalPages)
        {
            DesktopImageContainer.DesktopImageList srcTemplateList = GetImageListForSize(srcImageSize,true);
            IStrokeRenderer simpleStrokeRenderer = new SimpleStrokeRenderer();

            Dictionary<string, List<PageModel>> pagesByTemplate =
                        BasePageViewTab.LoadTemplateBackgroundsForPages(selectedNotebookPages, srcTemplateList, srcImageSize);

            DesktopImageContainer.DesktopImageList srcImageList = GetImageListForSize(srcImageSize, false);

            List<ListViewItem> itemsToAdd = new List<ListViewItem>(selectedNotebookPages.Count);
            GenerateStackedImages(selectedNotebookPages, StackedViewMode.FixedImage, totalPages, srcImageList, srcImageSize, itemsToAdd, addToThumbnailList);

            // If addToThumbnailList is true then we are adding this to our main list (and not just loading images into memory)
            //   because of this we want to update the _stackedPages list if needed
            if (addToThumbnailList)
            {
                // _stackedPages keeps the stacked items whatever the user setting is, so
                // ShowEmptyStackedPagesChanged can put them back later without rebuilding them.
                _stackedPages.Clear();
                _stackedPages.AddRange(itemsToAdd);
            }

            // Clearing happens after the copy into _stackedPages, so hidden stacked items stay
            // stored but are not shown.
            if (!UserSettings.Instance.NotebookAndPage.ShowStackedEmptyPages)
            {
                // User doesn't want to see the stacked empty pages, so clear the itemsToAdd list
                itemsToAdd.Clear();
            }

            // Create all the images that are check-markable
            foreach (KeyValuePair<string,List<PageModel>> keyValuePair in pagesByTemplate)
            {
                String templateImageName = keyValuePair.Key;
                // The capacity uses the number of template groups and serves only as a starting
                // size hint.
                List<String> listOfPageIDs = new List<string>(pagesByTemplate.Count);
                foreach (PageModel page in keyValuePair.Value)
                {
                    listOfPageIDs.Add(page.ID.ToString());

                    if (addToThumbnailList)
                    {
                        ListViewItem newItem = CreateListViewItemFromPageModel(page);

                        itemsToAdd.Add(newItem);
                    }
                }

                // The loop below indexes srcImageList by each page ID, so entries for every ID in
                // listOfPageIDs must exist once this call returns.
                DesktopNotebookImageContainer.CreateImagesFromTemplate(srcTemplateList, templateImageName,
                    listOfPageIDs, srcImageList);

                // Draw on important pages (those with strokes, etc.)
                foreach (PageModel page in keyValuePair.Value)
                {
                    Image checkableImageForPage = srcImageList[page.ID.ToString()];
                    if (null != page.Strokes)
                    {
                        BasePageViewTab.CreatePageInstanceImage(checkableImageForPage, page, simpleStrokeRenderer, null, true);
                    }
                }
            }

            // Sorting merges stacked placeholders and real page items into one page-number order.
            itemsToAdd.Sort(new pageThumbnailPageNumberComparer());

            // If we are going to add our sorted items to the thumbnail list, then add them
            if (addToThumbnailList)
            {
                NotebookThumbnailList.StopDrawing();
                // ImageSize follows the current zoom, which matches srcImageSize when called from
                // LoadNotebookIntoView since both come from GetCurrentThumbnailSize.
                NotebookThumbnailList.ImageSize = GetCurrentThumbnailSize();
                NotebookThumbnailList.Items.AddRange(itemsToAdd.ToArray());
                NotebookThumbnailList.ResumeDrawing(true);
            }
        }

        // We need to see if the first page in the notebook isn't page 1
        private static void GenerateStackedImages(
            IEnumerable<int> pageNumbers, StackedViewMode stackedViewMode, int totalPages,
            ICollection<ListViewItem> listToAddToo)
        {
            // Produces one stacked item per gap in the page numbers and one for pages after the
            // last one up to totalPages. Gaps are only found correctly when the numbers are
            // ascending; LoadNotebookIntoView supplies results ordered by page number.
            if (stackedViewMode != StackedViewMode.FixedImage)
            {
                // If we aren't using our fixed stacked view mode, then just return
                return;
            }

            // Traced with pages 3, 4, 7 and totalPages 10. Page 3 creates "1", the separator, then
            // "2", and the counter becomes 4. Page 4 matches, so the counter becomes 5. Page 7
            // creates "5..6" and the counter becomes 8. After the loop, "8..10" is added. A first
            // page of 2 yields just "1", and empty input yields no items.
            int? pageCounter = null;

            foreach (int pageNumber in pageNumbers)
            {
                if (!pageCounter.HasValue)
                {
                    if (pageNumber != 1)
                    {
                        ListViewItem listItem = (pageNumber == 2) ?
                            new ListViewItem("1") :
                            new ListViewItem("1" + DesktopListView.DesktopListViewItemData.StackedSeperator + (pageNumber - 1));

                        listItem.Tag = new DesktopListView.DesktopListViewItemData(listItem)
                                           {
                                               PageNumber = 1,
                                               IsStacked = true
                                           };
                        listToAddToo.Add(listItem);
                    }
                    pageCounter = pageNumber + 1;
                    continue;
                }

                // A page that equals the counter continues the consecutive run, so no placeholder
                // is needed.
                if (pageCounter.Value == pageNumber)
                {
                    pageCounter = pageNumber + 1;
                    continue;
                }

                // We aren't a consecutive block at this point
                ListViewItem newListItem = (pageCounter.Value == (pageNumber-1)) ?
                    new ListViewItem(pageCounter.Value.ToString()) :
                    new ListViewItem(pageCounter.Value.ToString() + ".."
                                       + (pageNumber - 1));

                newListItem.Tag = new DesktopListView.DesktopListViewItemData(newListItem)
                {
                    PageNumber = pageCounter.Value,
                    IsStacked = true
                };
                listToAddToo.Add(newListItem);     
                pageCounter = pageNumber + 1;
            }

            // Now if the last page didn't equal the total number of pages, we know
            //   we are at the end of the notebook but we didn't created a stacked entry for the last
            //   few pages.  Thus create the last stacked entry and return
            if (!pageCounter.HasValue || pageCounter.Value > totalPages) return;

            ListViewItem newItem = (pageCounter.Value == totalPages) ?
                new ListViewItem(pageCounter.Value.ToString()) :
                new ListViewItem(pageCounter.Value.ToString() + ".." + totalPages);

            newItem.Tag = new DesktopListView.DesktopListViewItemData(newItem)
            {
                PageNumber = pageCounter.Value,
                IsStacked = true
            };
            listToAddToo.Add(newItem);       
        }

        /// <summary>
        /// Makes sure the fixed empty-page image exists under FixedEmptyStackImageKey in the given
        /// page image list, even when no list items are wanted. It then collects the page numbers
        /// of non-null pages in collection order and hands them to the numeric overload.
        /// </summary>
        private static void GenerateStackedImages(ICollection<PageModel> selectedNotebookPages, 
            StackedViewMode stackedViewMode, int pages,
            IDictionary<string, Image> srcTemplateList,
            int size, ICollection<ListViewItem> itemsToAdd, bool addToListView)
        {
            if (stackedViewMode != StackedViewMode.FixedImage)
            {
                // If we aren't using the fixed stacked view mode, then just return
                return;
            }

            // Get the emptypage.png out of the list, and become our fixed image
            //  We don't really care about the value, we are really just checking if it exists
            if (!srcTemplateList.ContainsKey(FixedEmptyStackImageKey))
            {
                Bitmap backgroundImage = Art.emptypage;
                // The thumbnail is square, size by size, using the usual null callback and zero
                // pointer for GetThumbnailImage.
                Image thumbImage = backgroundImage.GetThumbnailImage(size, size, null, new IntPtr());
                srcTemplateList.Add(FixedEmptyStackImageKey, thumbImage);
            }

            // If we don't want to add the items to the list, then return
            if (!addToListView) return;

            List<int> pageNumbers = new List<int>(selectedNotebookPages.Count);
            foreach (PageModel page in selectedNotebookPages)
            {
                if (page != null)
                {
                    pageNumbers.Add(page.PageNumber);
                }
            }

            GenerateStackedImages(pageNumbers, stackedViewMode, pages, itemsToAdd);
        }

        /// <summary>
        /// Loads a notebook given its ID rather than reading CurrentNotebook, because ViewNotebook
        /// only updates CurrentNotebook after this call returns.
        /// </summary>
        private void LoadNotebookIntoView(long notebookID)
        {
            int sizeToDraw = GetCurrentThumbnailSize();
            // Mark the other sizes to be recalculated
            List<int> othersToRecalc = new List<int>(BasePageViewTab.ThumbnailSizes.Length - 1);
            foreach (int size in BasePageViewTab.ThumbnailSizes)
            {
                if (size != sizeToDraw) othersToRecalc.Add(size);
            }


            ResultSet<PageModel> selectPageResultSet = _desktopThumbnailViewer.GetPagesForThumbnails(notebookID);
            NotebookModel notebookToDraw = NotebookTable.CreateInstance().GetRow(notebookID);


            // With no pages, loading stops only when the notebook is missing or not in the Current
            // state. A Current notebook with no pages still updates the nav bar, but the empty
            // page list produces no thumbnail or stacked items.
            if (!selectPageResultSet.HasData())
            {
                if (notebookToDraw == null || notebookToDraw.State != NotebookModel.NotebookState.Current)
                {
                    if (notebookToDraw != null)
                        Logger.LogCategory("NO Pages for Notebook ID:" + notebookToDraw.ID + ", GUID:" +
                                           notebookToDraw.GUID + ", Name:'" + notebookToDraw.Name + "'.",
                                           _loggerPageViewCategory);
                    return;
                }
            }

            // When the result set has data, this line needs the notebook row to exist, since its
            // fields are read directly.
            Logger.LogCategory("Loading Notebook into View, ID:" + notebookToDraw.ID + ", GUID:" + notebookToDraw.GUID +
                               ", Name:'" + notebookToDraw.Name + "'.", _loggerPageViewCategory);

            thumbnailNavBar.NotebookIcon = _notebookTabManager.GetNotebookIcon(notebookToDraw);
            thumbnailNavBar.MaximumPages = notebookToDraw.TotalPages;
            thumbnailNavBar.NotebookName = notebookToDraw.Name;
            // -1 leaves the nav bar with no current page while in notebook view.
            thumbnailNavBar.CurrentPage = -1;

            // Only the size being drawn is marked rendered, so the other sizes of the new notebook
            // render on demand through LoadThumbsForSize.
            _desktopThumbnailViewer.ThumbnailSizesRendered.Clear();
            _desktopThumbnailViewer.ThumbnailSizesRendered.Add(sizeToDraw);

            // Create thumbnails for current page 
            CreateThumbnailsForPages(
                selectPageResultSet.GetOrderedResults(new pageThumbnailPageNumberComparer()),
                sizeToDraw, true, notebookToDraw.TotalPages);
        }

        /// <summary>
        /// Selects every real page and deselects stacked placeholders and items without a Tag, so a
        /// select-all never includes page ranges that have no record.
        /// </summary>
        private void SelectAllPages()
        {
            if (NotebookThumbnailList.Items.Count > 0)
            {
                foreach (ListViewItem listViewItem in NotebookThumbnailList.Items)
                {
                    // If the page isn't stacked then select it
                    if (listViewItem.Tag != null
                        && !((DesktopListView.DesktopListViewItemData)listViewItem.Tag).IsStacked)
                        listViewItem.Selected = true;
                    else
                        listViewItem.Selected = false;
                }
            }
        }

        private void NotebookThumbnailList_KeyDown(object sender, KeyEventArgs e)
        {
            // Handled and SuppressKeyPress stop the list's own handling of Ctrl+A, leaving the
            // selection made by SelectAllPages.
            if (e.Control && e.KeyCode == Keys.A)
            {
                SelectAllPages();
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Stops at the first non-stacked item whose PageID matches. Stacked items never have
        /// PageID set, so the IsStacked check keeps a placeholder from matching on its default ID.
        /// </summary>
        private void SelectPageInNotebookView(long pageID)
        {
            // Focus the notebook view
            foreach (ListViewItem item in NotebookThumbnailList.Items)
            {
                if (item.Tag == null) continue;

                DesktopListView.DesktopListViewItemData listData = (DesktopListView.DesktopListViewItemData)item.Tag;
                if (listData.PageID != pageID) continue;
                if (listData.IsStacked) continue;

                // Found our page, and it's not a stacked page, so show it!
                NotebookThumbnailList.Focus();
                item.EnsureVisible();
                item.Selected = true;
                item.Focused = true;
                break;
            }
        }

        public void ViewNotebook(long? notebookID)
        {
            ViewNotebook(notebookID, null);
        }

        /// <summary>
        /// Calls from other threads are re-run synchronously on the UI thread through Invoke, and
        /// the return ends the calling thread's pass.
        /// </summary>
        public void ViewNotebook(long? notebookID, long? selectedPageID)
        {
            if (this.InvokeRequired)
            {
                MethodInvoker viewNotebookMethodInvoker = delegate { ViewNotebook(notebookID, selectedPageID); };
                this.Invoke(viewNotebookMethodInvoker);
                return;
            }

            // Clear out our thumbnail lists if it's a new notebook
            long? currentNotebookId = _desktopThumbnailViewer.CurrentNotebook;
            // The HasValue test catches null against 0. For example, current null and new 0 both
            // give 0 from GetValueOrDefault, but their HasValue values differ, so the notebook
            // still counts as new.
            bool loadNewNotebook = currentNotebookId.GetValueOrDefault() != notebookID.GetValueOrDefault()
                                   || currentNotebookId.HasValue != notebookID.HasValue;
            if (loadNewNotebook)
            {
                _stackedPages.Clear();
                NotebookThumbnailList.Items.Clear();
                NotebookPageBackgrounds.Clear();
            }

            GC.Collect();

            // Null or -1 means there is no notebook, so the empty background panel is shown.
            pnlEmptyBackground.Visible = !notebookID.HasValue || notebookID.Value == -1;
            NotebookView.Visible = true;

            PageViewPanel.Visible = false;

            CurrentViewManager.CurrentViewMode = NotebookAndPageForm.CurrentView.ViewMode.Notebook;

            // Null or any ID of -1 or below records the ID and returns before any selection or
            // focus. A valid ID reloads only when the notebook changed; otherwise the current
            // items are reused.
            if (notebookID.GetValueOrDefault(-1) > -1)
            {
               
                if (loadNewNotebook && notebookID.HasValue)
                {
                    LoadNotebookIntoView(notebookID.Value);    
                }
            } else
            {
                _desktopThumbnailViewer.CurrentNotebook = notebookID;
                return;
            }
            _desktopThumbnailViewer.CurrentNotebook = notebookID;

            // An explicit page selection wins. Otherwise the first non-stacked item with list data
            // is selected, and stacked placeholders are skipped.
            if (selectedPageID.HasValue)
            {
                NotebookThumbnailList.SelectedItems.Clear();
                SelectPageInNotebookView(selectedPageID.Value);
            }
            else
            {
                // By default the first thumbnail in the list is selected
                foreach (ListViewItem item in NotebookThumbnailList.Items)
                {
                    if (item.Tag == null
                        || !(item.Tag is DesktopListView.DesktopListViewItemData))
                        continue;

                    DesktopListView.DesktopListViewItemData listData =
                        (DesktopListView.DesktopListViewItemData)item.Tag;

                    if (listData.IsStacked) continue;

                    NotebookThumbnailList.SelectAndFocusItem(item.Index);

                    // Break out of our foreach
                    break;
                }
            }
            NotebookThumbnailList.Focus();

            // Turn on searching ghost text if termsGhost text is there
            SetSearchGhostText();
        }

        private void NotebookThumbnailList_BeforeLabelEdit(object sender, LabelEditEventArgs e)
        {
            DesktopListView desktopListView = (DesktopListView) sender;
            // The edit starts from the first sub-item's text, so the label edit begins from that
            // text and not whatever Text holds at that moment.
            desktopListView.Items[e.Item].Item.Text = desktopListView.Items[e.Item].Item.SubItems[0].Text;
        }

        private void RotatePageToolStripMenuItem_Click( // NOSONAR - Known complexity
            object sender, EventArgs e)
        {
            // In notebook view, rotation needs at least one selected thumbnail and a sender menu
            // item with a Tag. In page view it needs a current page.
            if ((NotebookThumbnailList.SelectedItems.Count < 1)
                && CurrentViewManager.IsViewMode(CurrentView.ViewMode.Notebook))
                return;
            if (CurrentViewManager.IsViewMode(CurrentView.ViewMode.Notebook)
                && (!(sender is ToolStripDropDownItem)
                    || ((ToolStripDropDownItem) sender).Tag == null))
                return;


            if ((PageViewer.CurrentPageItem == null)
                && (CurrentViewManager.IsViewMode(CurrentView.ViewMode.Page)))
                return;

            int rotationValue;
            // The menu item's Tag holds the rotation in degrees as a string; a non-numeric Tag
            // throws NotSupportedException.
            if (!Int32.TryParse((String) ((ToolStripDropDownItem) sender).Tag, out rotationValue))
                throw (new NotSupportedException("Rotate value not set in menu item tag"));

            Dictionary<long, PageModel> pagesToUpdate =
                new Dictionary<long, PageModel>();

            if (CurrentViewManager.IsViewMode(CurrentView.ViewMode.Notebook))
            {
                // Go through and change our notebook thumbnails
                foreach (ListViewItem viewItem in NotebookThumbnailList.SelectedItems)
                {
                    DesktopListView.DesktopListViewItemData itemData =
                        (DesktopListView.DesktopListViewItemData) viewItem.Tag;

                    // Each page is read fresh from the database. A missing page throws before
                    // UpdateItems runs, so no rotation from this click is saved.
                    PageModel page =
                        PageTable.GetPage(_desktopThumbnailViewer.CurrentNotebook.Value, itemData.PageID);

                    if (null == page)
                    {
                        throw (new ArgumentException("Selected Page not found in database!"));
                    }
                    // Wraps once past a full turn, for example 270 + 180 = 450 becomes 90.
                    page.Rotation += rotationValue;
                    if (page.Rotation >= 360)
                        page.Rotation = (page.Rotation - 360);

                    // The list item's data gets the new rotation too, so the thumbnail's stored
                    // state matches the database row.
                    itemData.Rotation = page.Rotation;
                    pagesToUpdate.Add(page.ID, page);
                }
                // All selected pages are written in one batch after the loop.
                PageTable.CreateInstance().UpdateItems(pagesToUpdate);
            }
            else if (CurrentViewManager.IsViewMode(CurrentView.ViewMode.Page))
            {
                PageModel currentPage = PageViewer.CurrentPageItem;
                if (null == currentPage) return;

                // Uses the same single wrap, for example 180 + 270 = 450 becomes 90, before saving
                // the page.
                currentPage.Rotation += rotationValue;
                if (currentPage.Rotation >= 360)
                    currentPage.Rotation = (currentPage.Rotation - 360);
                PageTable.CreateInstance().UpdateItem(currentPage);
            }
        }

        /// <summary>
        /// Rotation is always allowed from the page viewer, and from the thumbnail list only when
        /// something is selected. Any other source control throws, and senders that are not a
        /// ContextMenuStrip change nothing.
        /// </summary>
        private void ThumbnailContextMenu_Opening(object sender, CancelEventArgs e)
        {
            if (null == sender)
            {
                throw (new ArgumentNullException("sender"));
            }

            if (sender is ContextMenuStrip)
            {
                if ((((ContextMenuStrip) sender).SourceControl is DesktopPageViewer))
                {
                    rotatePageToolStripMenuItem.Enabled = true;
                }
                else if (((ContextMenuStrip) sender).SourceControl is DesktopListView)
                {
                    rotatePageToolStripMenuItem.Enabled = (NotebookThumbnailList.SelectedItems.Count > 0);
                }
                else
                {
                    throw (new ArgumentException("sender is of an unsupported object type for this menu"));
                }
            }
        }

        public void ViewSelectedNotebook()
        {
            // Opens a page only when exactly one thumbnail is selected.
            if (NotebookThumbnailList.SelectedItems.Count != 1)
                return;
            
            ListViewItem firstSelectedItem = NotebookThumbnailList.SelectedItems[0];
            DesktopListView.DesktopListViewItemData itemData = (DesktopListView.DesktopListViewItemData) firstSelectedItem.Tag;

            // Page transitions are turned off before ViewPage, so the page opens without a
            // transition animation.
            PaperReplayAnimator.AllowPageTransitions = false;
            ViewPage(_desktopThumbnailViewer.CurrentNotebook.Value, itemData.PageID);
        }

        private void NotebookThumbnailList_ItemActivate(object sender, EventArgs e)
        {
            ViewSelectedNotebook();
        }

        /// <summary>
        /// Turning the setting on merges the stored stacked items with the current items, sorts
        /// them by page number and rebuilds the list. Turning it off removes only the stored
        /// stacked items and keeps the real pages.
        /// </summary>
        private void ShowEmptyStackedPagesChanged()
        {
            // If our boolean is true, then we want to show the empty stacked pages
            //   so we need to add our stored _stackedPages back to the view, else remove them
            if (UserSettings.Instance.NotebookAndPage.ShowStackedEmptyPages)
            {
                ListViewItem[] allItems = new ListViewItem[_stackedPages.Count +
                    NotebookThumbnailList.Items.Count];

                _stackedPages.CopyTo(allItems);
                NotebookThumbnailList.Items.CopyTo(allItems, _stackedPages.Count);
                IComparer<ListViewItem> comparer = new pageThumbnailPageNumberComparer();
                Array.Sort(allItems, comparer);

                NotebookThumbnailList.StopDrawing();
                NotebookThumbnailList.Items.Clear();
                NotebookThumbnailList.Items.AddRange(allItems);
                NotebookThumbnailList.ResumeDrawing(true);
            }
            else
            {
                // With no stored stacked items there is nothing to remove, so the redraw is
                // skipped.
                if (_stackedPages.Count < 1) return;

                NotebookThumbnailList.StopDrawing();
                foreach (ListViewItem stackedItem in _stackedPages)
                {
                    NotebookThumbnailList.Items.Remove(stackedItem);
                }
                NotebookThumbnailList.ResumeDrawing(true);
            }
        }

        /// <summary>
        /// Returns the page number the drag should start as
        /// </summary>
        /// <param name="draggedItems"></param>
        /// <param name="targetIndex"></param>
        /// <returns>Returns -1 if no page data is found at the target index</returns>
        private int GetStartPageReorderNumber(ListView.SelectedListViewItemCollection draggedItems, int targetIndex)
        {
            // The result is the smaller of the target position's page number and the lowest page
            // number being dragged. Index 0 gives 1 and the end position gives item count plus 1.
            // For example, dragging pages 5 and 6 onto page 2 gives 2, and onto page 8 gives 5.
            int startPageNumber = 1;
            int pageMinNumberUserSelected = Int32.MaxValue;
            foreach (ListViewItem draggedItem in draggedItems)
            {
                // Dragged items without a Tag are skipped; if none have one, the minimum stays at
                // Int32.MaxValue and never replaces startPageNumber.
                if (draggedItem.Tag == null) continue;

                DesktopListView.DesktopListViewItemData itemData = (DesktopListView.DesktopListViewItemData)draggedItem.Tag;
                if (itemData.PageNumber < pageMinNumberUserSelected)
                    pageMinNumberUserSelected = itemData.PageNumber;
            }

            if (targetIndex != 0)
            {
                // If we are in the last possible position, then we want
                //   to grab our highest number
                if (targetIndex == NotebookThumbnailList.Items.Count)
                {
                    // Dropping after the last item uses the list's item count plus 1 as the page
                    // number.
                    startPageNumber = NotebookThumbnailList.Items.Count + 1;
                }
                    // else return our proper page number.  We get the number directly from the
                    //   ListViewItem since _stackedPages could be containing the page we are looking for
                else
                {
                    // The list's indexer yields the item's data here; a null result makes the
                    // method return -1, as its summary states.
                    DesktopListView.DesktopListViewItemData targetPageData =
                        NotebookThumbnailList.Items[targetIndex];
                    if (null != targetPageData)
                    {
                        startPageNumber = targetPageData.PageNumber;
                    }
                    else
                    {
                        return -1;
                    }
                }
            }

            // Need to make sure the top page is within our draggedItem group
            //   We don't want moving us from page 1 to the end
            if (pageMinNumberUserSelected < startPageNumber)
            {
                startPageNumber = pageMinNumberUserSelected;
            }

            return startPageNumber;
        }
    }
}
