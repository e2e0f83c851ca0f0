#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using com.Quabenor.Common.Controls;
using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Controllers;
using com.Quabenor.Desktop.CustomControls;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.TableManagers.Core;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.DesktopSettings;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Utilities.FileSystem;
using com.Quabenor.Desktop.WebServices;

#endregion

namespace com.Quabenor.Desktop.Views
{
    public partial class NotebookAndPageForm : BaseViewForm
    {
        // Moving/reordering page thumbs.
        private List<PageModel> BuildNewOrderPagelist(int targetIndex, ListView.SelectedListViewItemCollection draggedItems)
        {
            int startPageReOrderNumber = GetStartPageReorderNumber(draggedItems, targetIndex);

            // The pages being reordered are always within the same notebook
            var firstItemData = (DesktopListView.DesktopListViewItemData)draggedItems[0].Tag;
            long currentNotebook = firstItemData.NotebookID;
            int currentIndex = firstItemData.PageNumber;

            ResultSet<PageModel> pages = PageTable.GetPagesAfterPageNumber(currentNotebook, startPageReOrderNumber);
            var resultsRow = new List<PageModel>(draggedItems.Count);
            var remainingRows = new List<PageModel>();
            remainingRows.AddRange(pages.Rows.Values);

            _reOrdering = true;
            foreach (ListViewItem item in draggedItems)
            {
                // For the selected item, we stash away the corresponding pageModel object
                // so that we can stack it in correctly as the new order is created
                var itemData = (DesktopListView.DesktopListViewItemData)item.Tag;
                PageModel pageModel = pages.Rows[itemData.PageID];

                // resutlsRow is the new row that we want to renumber.
                resultsRow.Add(pageModel);
                remainingRows.Remove(pageModel); // for consistency
            }

            var allRows = new List<PageModel>();
            resultsRow.Sort(new pageThumbnailPageNumberComparer());
            remainingRows.Sort(new pageThumbnailPageNumberComparer());

            // If we are moving pages from left to right (under the same notebook)
            // We use a different delta/strategy as opposed to moving a single
            // page left/right or moving pages right to left.
            int delta;
            if ((targetIndex + 1) < currentIndex)
            {
                // We find the pages which bookend this range 
                // and re-number those pages shifting the selected
                // page numbers by the delta. By converting our current 
                // index (lower) to the target index+1 then we can just 
                // use the entire remaining list and shift those page
                // numbers as well.
                delta = (targetIndex + 1);

                // Our ResultSetCollection (allRows) will be re-ordered into the proper
                // sequence for us to perform a re-order of pages where:
                allRows.AddRange(resultsRow); // old pages are moved inside (higher) by
                allRows.AddRange(remainingRows); // the same amount as our new pages were moved outside (lower)
            }
            else
            {
                // Otherwise, we are moving pages from right to left or we are moving
                // a single selected page right or left in this notebook. It's the
                // same strategy for all three (right->left, leftOnePage, rightOnePage)
                //
                // We just need to find the pages in the right selected set which interlope
                // with our candidate rows (submitted as our target position between two pages),
                // move the interloping rows to their new position outside of them, then
                // move our candidate rows in the middle.
                var interlopers = new List<PageModel>();
                int foundIndex = -1;
                int index = 0;
                foreach (PageModel model in remainingRows)
                {
                    if (model.PageNumber <= targetIndex)
                    {
                        if (foundIndex == -1)
                        {
                            foundIndex = index;
                        }
                        ++index;
                        interlopers.Add(model);
                    }
                }
                if (foundIndex != -1 && interlopers.Count > 0)
                {
                    remainingRows.RemoveRange(foundIndex, interlopers.Count);
                }
                delta = currentIndex;
                allRows.AddRange(interlopers);
                allRows.AddRange(resultsRow);
                allRows.AddRange(remainingRows);
            }

            // The starting delta depends on where the selected 'packet' of pages
            // is moved in relation to the target.
            foreach (PageModel row in allRows)
            {
                row.PageNumber = delta;
                delta += 1;
            }
            return allRows;
        }

        private void HandlePageReordering(int targetIndex, ListView.SelectedListViewItemCollection draggedItems)
        {
            NotebookThumbnailList.InsertionMark.Index = -1;

            if (NotebookThumbnailList.InsertionMark.AppearsAfterItem)
            {
                targetIndex++;
            }

            if (draggedItems == null || draggedItems.Count < 1)
            {
                return;
            }
            List<PageModel> newOrder;
            try
            {
                _reOrdering = true;
                newOrder = BuildNewOrderPagelist(targetIndex, draggedItems);
                PageTable.ReOrderPages(newOrder, false);
            }
            finally
            {
                _reOrdering = false;
            }
            long currentNotebook = _desktopThumbnailViewer.CurrentNotebook.Value;

            //Set the notebook to a non-sense value so that it doesn't match the notebook we're moving the pages to.
            //Remove paramter always as the state of the page items has been modified (page number)            
            _desktopThumbnailViewer.CurrentNotebook = (-1);
            ViewNotebook(currentNotebook);
        }

        private static int _lastZoomTime = 0;

        public static readonly string FixedEmptyStackImageKey = "**FixedEmptyStack**";

        #region Nested type: NotebookTabManager

        // The notebook library tab. This controller class handles:
        //  - Loading notebook icons
        //  - Highlighting a notebook from another view
        //  - The 'New Notebook...' entry of the tab view
        private partial class NotebookTabManager
        {
            private WeakReference _lastViewedItem = null;
            private readonly NotebookAndPageForm _NotebookForm;

            public NotebookTabManager(NotebookAndPageForm parent)
            {
                _NotebookForm = parent;
                PenTable.CreateInstance().TableAfterUpdate += penTable_TableAfterUpdate;
            }

            void penTable_TableAfterUpdate(AfterUpdateEventArguments<PenModel> updateArguments)
            {
                if (_NotebookForm.InvokeRequired)
                {
                    AfterUpdateEventArguments<PenModel> updateArgumentsCopy = updateArguments;
                    _NotebookForm.BeginInvoke(new MethodInvoker(() => penTable_TableAfterUpdate(updateArgumentsCopy)));
                    return;
                }

                if (_NotebookForm.NotebookActiveLibraryGroup == null
                    || _NotebookForm.NotebookActiveLibraryGroup.Tag == null)
                {
                    return;
                }

                var penDatabaseID = -1L;
                if (_NotebookForm.NotebookActiveLibraryGroup.Tag != null)
                {
                    penDatabaseID = ((PenModel)_NotebookForm.NotebookActiveLibraryGroup.Tag).ID;
                }

                if (penDatabaseID == -1L)
                {
                    return;
                }
                foreach (var updatedModel in updateArguments.ModelsUpdated)
                {
                    if ((updatedModel.Value.ID == penDatabaseID)
                        && (_NotebookForm.NotebookActiveLibraryGroup.Header != updatedModel.Value.Name))
                    {
                        _NotebookForm.NotebookLibraryList.SuspendLayout();
                        _NotebookForm.NotebookActiveLibraryGroup.Header = updatedModel.Value.Name;
                        _NotebookForm.NotebookLibraryList.ResumeLayout();
                    }
                }
            }

            private void AddIconsForNotebookIfNeeded(NotebookModel notebook)
            {
                if (PenSelectorService.GetSelectedPenDatabaseID() != notebook.PenID)
                {
                    return;
                }

                // If an icon already exists in the image list, return.
                if (_NotebookForm.NotebookLibraryThumbs.Images.ContainsKey(notebook.NotebookIcon))
                {
                    return;
                }

                string basePath = Paths.GetFolder(Paths.SpecialFolder.DesktopData_IconsNotebook);

                if (string.IsNullOrEmpty(notebook.NotebookIcon)
                    || !File.Exists(Path.Combine(basePath, notebook.NotebookIcon)))
                {
                    return;
                }

                Image image = Image.FromFile(Path.Combine(basePath, notebook.NotebookIcon));

                // Add using the name minus the extension.
                _NotebookForm.NotebookLibraryThumbs.Images.Add(Path.GetFileNameWithoutExtension(notebook.NotebookIcon), image);
            }

            public Image GetNotebookIcon(NotebookModel notebookModel)
            {
                // IMPORTANT: we now support two kind of icon key generation. If the source is Plugin,
                // then we're expecting a full path. If not, we're expecting Simple names. We need
                // to discover based on the format used for the icon name, not the source itself.
                int iconIndex = IconController.GetNotebookIconIndex(notebookModel.NotebookIcon,
                                                                    _NotebookForm.NotebookLibraryThumbs,
                                                                    notebookModel.State);

                return iconIndex >= 0 ? _NotebookForm.NotebookLibraryThumbs.Images[iconIndex] : null;
            }

            private void ClearNotebookLists()
            {
                _NotebookForm.NotebookLibraryList.Items.Clear();
            }

            private ListViewItem CreateDefaultCustomNotebookItem()
            {
                ListViewGroup virtualGroup = _NotebookForm.NotebookVirtualGroup;

                var item = new ListViewItem
                           {
                               Text = Strings.NOTEBOOKTAB_DEFAULT_CUSTOM_NOTEBOOK_NAME,
                               Group = virtualGroup,
                               Tag = new CustomNotebookCreateListItem(),
                               ImageIndex = -1
                           };

                item.Font = new Font(item.Font, FontStyle.Italic);
                item.ForeColor = Color.LightSteelBlue;

                return item;
            }

            internal void PopulateNotebookLists()
            {
                if (_NotebookForm.InvokeRequired)
                {
                    _NotebookForm.Invoke(new MethodInvoker(PopulateNotebookLists));
                    return;
                }

                // Pen and notebook group info
                PenModel currentPen = PenSelectorService.GetSelectedPenModel();

                if (currentPen != null)
                {
                    _NotebookForm.NotebookActiveLibraryGroup.Header = currentPen.Name;
                    _NotebookForm.NotebookActiveLibraryGroup.Tag = currentPen;
                }

                ClearNotebookLists();
                IconController.LoadIconsForNotebooks(_NotebookForm.NotebookLibraryThumbs);

                ResultSet<NotebookModel> notebookModels;

                //used if wee are viewing a pen that is offline - ie. not plugged in but using an archived notebook
                if (currentPen != null)
                {
                    notebookModels = NotebookTable.SelectAllNotebooksForTabView(currentPen.ID);
                }
                else
                {
                    notebookModels = NotebookTable.SelectAllNotebooksForTabView(-1);
                }

                if (!notebookModels.HasData())
                {
                    _NotebookForm.ViewNotebook(null, null);
                    return;
                }

                var itemsList = new List<ListViewItem>();

                NotebookModel selectedNotebookModel = null;
                ListViewItem selectedNotebookItem = null;

                // Create a dynamic 'custom notebook' entry
                // That exists only if a pen has been selected.
                itemsList.Add(CreateDefaultCustomNotebookItem());

                foreach (NotebookModel model in notebookModels.Rows.Values)
                {
                    if (model.State == NotebookModel.NotebookState.Pencast)
                    {
                        continue;
                    }

                    ListViewGroup currentGroup;
                    switch (model.State)
                    {
                        case NotebookModel.NotebookState.Archived:
                            currentGroup = _NotebookForm.NotebookArchiveGroup;
                            break;

                        case NotebookModel.NotebookState.Custom:
                            currentGroup = _NotebookForm.NotebookVirtualGroup;
                            break;

                        default:
                            currentGroup = _NotebookForm.NotebookActiveLibraryGroup;
                            break;
                    }

                    ListViewItem item = PopulateNotebookLibraryListItem(model, currentGroup);

                    // The first notebook in the list is the last viewed notebook.
                    // If this notebook exists and there is a current view, then do not
                    // perform this operation until after the selection event has taken place for
                    // the last viewed notebook
                    if (_NotebookForm.CurrentViewManager.CurrentlyViewedNotebookID != null)
                    {
                        // For the last viewed notebook, highlight it
                        if (model.ID == _NotebookForm.CurrentViewManager.CurrentlyViewedNotebookID.GetValueOrDefault()
                            && _NotebookForm.CurrentViewManager.CurrentlyViewedNotebookID != null)
                        {
                            selectedNotebookItem = item;
                            selectedNotebookModel = model;
                        }
                    }
                    else
                    {
                        // If there is no selected notebook, then we have to determine which notebook to select now.
                        // Select the notebook with the most-recently viewed date
                        if (model.State == NotebookModel.NotebookState.Current)
                        {
                            if (selectedNotebookModel != null)
                            {
                                if (model.LastViewed != null && model.LastViewed > selectedNotebookModel.LastViewed)
                                {
                                    // The notebook we're viewing is more recent.
                                    selectedNotebookModel = model;
                                    selectedNotebookItem = item;
                                }
                            }
                            else
                            {
                                selectedNotebookModel = model;
                                selectedNotebookItem = item;
                            }
                        }
                    }
                    itemsList.Add(item);
                }

                _NotebookForm.NotebookLibraryList.Items.AddRange(itemsList.ToArray());
                //default is to sort list by name
                if (_NotebookForm.NotebookLibraryList.ListViewItemSorter == null)
                {
                    _NotebookForm.NotebookLibraryList.ListViewItemSorter = new ListViewOrderByNameSorter();
                }
                _NotebookForm.NotebookLibraryList.Sort();
                itemsList.Clear();

                try
                {
                    if (_NotebookForm.CurrentViewManager.CurrentlyViewedNotebookID == null)
                    {
                        if (selectedNotebookItem != null)
                        {
                            _NotebookForm.NotebookLibraryList.SetSelection(selectedNotebookItem);
                            _NotebookForm.ViewNotebook((long)selectedNotebookItem.Tag, null);
                        }
                        else
                        {
                            _NotebookForm.ViewNotebook(null, null);
                        }
                    }
                    else
                    {
                        if (selectedNotebookItem != null)
                        {
                            _NotebookForm.NotebookLibraryList.SetSelection(selectedNotebookItem);
                        }
                    }
                }
                catch (Exception)
                {
                    Logger.LogCategory("!!! Was an Error Viewing Last Notebook during Population of notebook list",
                                       _loggerPageViewCategory);
                }
            }

            private static int UpdateActivePageCount(NotebookModel notebookModel)
            {
                int activePages = notebookModel.ActivePages.GetValueOrDefault(-1);
                if (activePages == -1)
                {
                    // The notebook was uplifted but active pages has not been updated. Update now.
                    activePages = PageTable.GetPageCountForNotebook(notebookModel.ID);
                    notebookModel.ActivePages = activePages;
                    NotebookTable.CreateInstance().UpdateItem(notebookModel, false);
                }

                return activePages;
            }

            /// <summary>
            /// Adds an item to the ListView based on the notebook model.
            /// </summary>
            private ListViewItem PopulateNotebookLibraryListItem(NotebookModel notebookModel, ListViewGroup group)
            {
                int activePages = UpdateActivePageCount(notebookModel);

                var item = new ListViewItem
                           {
                               Text = string.Format(Strings.NOTEBOOKNAME_FORMAT, notebookModel.Name, activePages),
                               Group = group,
                               Tag = notebookModel.ID,
                               ImageIndex = IconController.GetNotebookIconIndex(notebookModel.NotebookIcon,
                                                                                _NotebookForm.NotebookLibraryThumbs,
                                                                                notebookModel.State)
                           };


                return item;
            }

            private List<ListViewItem> GetListOfListViewItemsForNotebook(long notebookID)
            {
                List<ListViewItem> itemList = new List<ListViewItem>(3);

                foreach (ListViewItem item in _NotebookForm.NotebookLibraryList.Items)
                {
                    if (item.Tag != null && item.Tag is long && ((long)item.Tag) == notebookID)
                    {
                        itemList.Add(item);
                        break;
                    }
                }
                return itemList;
            }

            private void AddNotebookToLibrary(NotebookModel notebook)
            {
                if (notebook == null)
                {
                    throw new ArgumentNullException("notebook");
                }


                if (notebook.State == NotebookModel.NotebookState.Pencast)
                {
                    return;
                }
                // If the current list does not contain an icon for the notebook yet,
                // try to load it now.
                AddIconsForNotebookIfNeeded(notebook);

                ListViewGroup currentGroup;
                //Determine which group this notebook should be in
                switch (notebook.State)
                {
                    case NotebookModel.NotebookState.Custom:
                        currentGroup = _NotebookForm.NotebookVirtualGroup;
                        break;

                    case NotebookModel.NotebookState.Archived:
                        currentGroup = _NotebookForm.NotebookArchiveGroup;
                        break;

                    default:
                        currentGroup = _NotebookForm.NotebookActiveLibraryGroup;
                        break;
                }
                if (_NotebookForm.InvokeRequired)
                {
                    _NotebookForm.BeginInvoke(new MethodInvoker(() =>
                                                                    {
                                                                        if (_NotebookForm.NotebookLibraryList.ListViewItemSorter == null)
                                                                        {
                                                                            _NotebookForm.NotebookLibraryList.ListViewItemSorter = new ListViewOrderByNameSorter();
                                                                        }
                                                                        //New pen scenario 
                                                                        if (_NotebookForm.NotebookVirtualGroup.Items.Count < 1)
                                                                        {
                                                                            _NotebookForm.NotebookLibraryList.Items.Add(CreateDefaultCustomNotebookItem());
                                                                        }

                                                                        _NotebookForm.NotebookLibraryList.Items.Add(PopulateNotebookLibraryListItem(notebook, currentGroup));
                                                                        _NotebookForm.NotebookLibraryList.Sort();
                                                                    }));
                    return;
                }

                if (_NotebookForm.NotebookLibraryList.ListViewItemSorter == null)
                {
                    _NotebookForm.NotebookLibraryList.ListViewItemSorter = new ListViewOrderByNameSorter();
                }
                //New pen scenario
                if (_NotebookForm.NotebookVirtualGroup.Items.Count < 1)
                {
                    _NotebookForm.NotebookLibraryList.Items.Add(CreateDefaultCustomNotebookItem());
                }

                _NotebookForm.NotebookLibraryList.Items.Add(PopulateNotebookLibraryListItem(notebook, currentGroup));

                _NotebookForm.NotebookLibraryList.Sort();
            }

            private void RemoveNotebookFromLibrary(NotebookModel notebook)
            {
                if (notebook == null)
                {
                    throw new ArgumentNullException("notebook");
                }

                if (_NotebookForm.InvokeRequired)
                {
                    _NotebookForm.Invoke(new MethodInvoker(() => RemoveNotebookFromLibrary(notebook)));
                    return;
                }

                List<ListViewItem> itemList = GetListOfListViewItemsForNotebook(notebook.ID);

                if (itemList.Count < 1)
                {
                    return;
                }

                foreach (ListViewItem item in itemList)
                {
                    item.ListView.Items.Remove(item);
                }


                // If we're in the notebook view for this notebook and it is removed, then simply act like we're going back to the pen view since the 
                // notebook isn't there any more
                if (notebook.ID == _NotebookForm.CurrentViewManager.CurrentlyViewedNotebookID 
                    && notebook.LastUpdateAction == UpdateActionPerformed.Deleted)
                {
                    _NotebookForm.PageViewer.CurrentPageItem = null;
                    _NotebookForm.ViewNotebook(_NotebookForm.CurrentViewManager.CurrentlyViewedNotebookID);
                }
            }

            internal void AddToFavorites_Click(Object sender, EventArgs e)
            {
            }

            internal void RemoveFromFavorites_Click(Object sender, EventArgs e)
            {
            }

            public void ApplyNotebooksToTabs(IDictionary<long, NotebookModel> notebooksToApply)
            {
                foreach (NotebookModel model in notebooksToApply.Values)
                {
                    // Only process models with the currently selected PenID if that pen has been detected.
                    if (model.State == NotebookModel.NotebookState.Current &&
                        PenSelectorService.GetSelectedPenDatabaseID() != model.PenID &&
                        model.PenID > (-1L)) continue;

                    // Ignore hidden ones.
                    if (model.State ==
                        NotebookModel.NotebookState.Pencast) continue;
                    
                    if (model.LastUpdateAction == UpdateActionPerformed.Created)
                    {
                        AddNotebookToLibrary(model);
                    }


                    if (model.LastUpdateAction == UpdateActionPerformed.Deleted)
                    {
                        RemoveNotebookFromLibrary(model);
                    }


                    if (model.LastUpdateAction == UpdateActionPerformed.Modified)
                    {
                        ModifyNotebookInLibrary(model);
                    }
                }
            }

            private List<ListViewGroup> GetListOfListViewGroupsForNotebook(NotebookModel notebook)
            {
                List<ListViewGroup> itemGroups = new List<ListViewGroup>();

                foreach (ListViewItem item in _NotebookForm.searchResultsTab.Items)
                {
                    if (((DesktopListView.DesktopListViewItemData)item.Tag).NotebookID == notebook.ID)
                    {
                        itemGroups.Add(item.Group);
                        break;
                    }
                }
                foreach (ListViewItem item in _NotebookForm.SessionResultsList.Items)
                {
                    if (((DesktopListView.DesktopListViewItemData)item.Tag).NotebookID == notebook.ID)
                    {
                        itemGroups.Add(item.Group);
                        break;
                    }
                }

                return itemGroups;
            }

            private void ModifyNotebookInLibrary(NotebookModel notebook)
            {
                if (_NotebookForm.InvokeRequired)
                {
                    _NotebookForm.Invoke(new MethodInvoker(() => ModifyNotebookInLibrary(notebook)));
                    return;
                }

                
                Int64? searchSelectedNotebookId = null;
                if(UserSettings.Instance.SearchSettings.SelectedNotebookIDs != null)
                    searchSelectedNotebookId = UserSettings.Instance.SearchSettings.SelectedNotebookIDs[0];
                
                if (searchSelectedNotebookId.HasValue == true
                    && UserSettings.Instance.SearchSettings.NotebookScope == SearchSettings.SCOPE_OPENNOTEBOOK
                    && searchSelectedNotebookId == notebook.ID)
                {
                    _NotebookForm.lblSearchParamsValue.Text = notebook.Name;
                }

                // rename search results when notebook is renamed
                List<ListViewGroup> itemGroups = GetListOfListViewGroupsForNotebook(notebook);
                foreach (ListViewGroup itemGroup in itemGroups)
                {
                    itemGroup.Header = notebook.Name;
                }

                List<ListViewItem> itemList = GetListOfListViewItemsForNotebook(notebook.ID);

                foreach (ListViewItem item in itemList)
                {
                    if (item.ListView == _NotebookForm.NotebookLibraryList && notebook.State == NotebookModel.NotebookState.Archived )
                    {
                        if (item.Group != _NotebookForm.NotebookArchiveGroup)
                        {
                            item.Group = _NotebookForm.NotebookArchiveGroup;
                            if (_NotebookForm.NotebookLibraryList.ListViewItemSorter == null)
                            {
                                _NotebookForm.NotebookLibraryList.ListViewItemSorter = new ListViewOrderByNameSorter();
                            }
                            _NotebookForm.NotebookLibraryList.Sort();
                            if (item.Selected)
                            {
                                item.Selected = false;
                                item.Selected = true;
                            }
                        }
                    }
                    
                    //We need to do this to ensure we have uplifted the notebook so we can get the correct
                    //Page Count. We don't use the value in the model because it doesn't take into account
                    //the ULSXXX file that may not be there.
                    int activePages = UpdateActivePageCount(notebook);
                    item.Text = string.Format(Strings.NOTEBOOKNAME_FORMAT, notebook.Name, activePages);
                    item.ImageIndex = IconController.GetNotebookIconIndex(notebook.NotebookIcon,
                                                                          _NotebookForm.NotebookLibraryThumbs,
                                                                          notebook.State);
                }
            }

            internal void HighlightNotebook(long notebookID)
            {
                WeakReference selectedItem;
                List<ListViewItem> availableListItems = GetListOfListViewItemsForNotebook(notebookID);

                if (availableListItems != null && availableListItems.Count > 0)
                {
                    _NotebookForm.NotebookLibraryList.SetSelection(availableListItems[0]);
                    if ((_lastViewedItem == null) || 
                        (_lastViewedItem!=null && !_lastViewedItem.IsAlive) ||
                        (_lastViewedItem.IsAlive && _lastViewedItem.Target != _NotebookForm.NotebookLibraryList.SelectedItems[0]))
                    {
                        selectedItem = new WeakReference(_NotebookForm.NotebookLibraryList.SelectedItems[0], false);
                        _lastViewedItem = selectedItem;
                        _NotebookForm.SelectNotebook((long)_NotebookForm.NotebookLibraryList.SelectedItems[0].Tag);
                    }
                    
                }
            }
        }

        #endregion
    }
}
