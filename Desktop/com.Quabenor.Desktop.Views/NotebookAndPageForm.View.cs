/*
 * Builds the main viewer form's menu bar and handles events from its thumbnail lists.
 * InitializeMenuStrip sets each item's text from string resources and its merge settings, routes
 * clicks to commands on _commandController, and assembles File, Edit, View and Tools into a new
 * MainMenuStrip. The Printable Notepads submenu is filled from the printable paper product table.
 * Changes to the thumbnail selection enable or disable the export and delete-page items, based on
 * how many thumbnails are selected and whether their notebooks are archived. Drag events are
 * forwarded to _dragAndDropManager, and RefreshThumbnails re-reads the listed pages from the page
 * table on the UI thread to redraw those that match a media-type filter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.CustomControls;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.GeneralQueries;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Graphics.Thumbnails;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views.Dialogs;

namespace com.Quabenor.Desktop.Views
{
    /// <summary>
    /// This class encapsulates the main toplevel viewer
    /// </summary>
    public partial class NotebookAndPageForm : BaseViewForm
    {
        private void InitializeMenuStrip()
        {
            // A new MenuStrip replaces MainMenuStrip on each call. The four top-level items
            // configured below are added to it only at the end, once their drop-downs are filled.
            MainMenuStrip = new MenuStrip();

            // In this view the custom notebook items are shown and page rotation stays hidden.
            addToVirtualNotebookToolStripMenuItem.Visible = true;
            customNotebooksToolStripMenuItem.Visible = true;
            rotatePageToolStripMenuItem.Visible = false;

            #region File menu items
            printToolStripmenuItem.Text = Strings.PRINT_MENU;
            // With MergeAction.Insert and MergeIndex 0, this item is inserted at position 0 of the
            // matching target menu when the strip is merged into another. The same pair is set on
            // most items below.
            printToolStripmenuItem.MergeAction = MergeAction.Insert;
            printToolStripmenuItem.MergeIndex = 0;
            printToolStripmenuItem.Enabled = false;

            customNotebooksToolStripMenuItem.MergeAction = MergeAction.Insert;
            customNotebooksToolStripMenuItem.MergeIndex = 0;

            fileUploadToolStripmenuItem.Text = Strings.UPLOAD_PAGES;
            fileUploadToolStripmenuItem.MergeAction = MergeAction.Insert;
            fileUploadToolStripmenuItem.MergeIndex = 0;

            fileExportToPdfToolStripmenuItem.Text = Strings.EXPORT_PAGE_PDF;

            fileExportToImageToolStripmenuItem.Text = Strings.EXPORT_IMAGE_MENU;
            fileExportToImageWithBackgroundToolStripmenuItem.Text = Strings.CLIPBOARD_COPY_WITBACKGROUND;
            fileExportToImageWithoutBackgroundToolStripmenuItem.Text = Strings.CLIPBOARD_COPY_WITHOUTBACKGROUND;
            // The two background variants become a submenu of the image item, which then sits
            // beside the PDF item in the Export submenu. That gives File, Export, Image, then with
            // or without background.
            fileExportToImageToolStripmenuItem.DropDownItems.Add(fileExportToImageWithBackgroundToolStripmenuItem);
            fileExportToImageToolStripmenuItem.DropDownItems.Add(fileExportToImageWithoutBackgroundToolStripmenuItem);
            fileExportToolStripmenuItem.Text = Strings.EXPORT_PAGES_MENU;
            fileExportToolStripmenuItem.MergeAction = MergeAction.Insert;
            fileExportToolStripmenuItem.DropDownItems.Add(fileExportToPdfToolStripmenuItem);
            fileExportToolStripmenuItem.DropDownItems.Add(fileExportToImageToolStripmenuItem);
            fileExportToolStripmenuItem.MergeIndex = 0;

            fileDeletePageToolStripMenuItem.Text = Strings.DELETE_PAGES_MENU;
            fileDeletePageToolStripMenuItem.MergeAction = MergeAction.Insert;
            fileDeletePageToolStripMenuItem.MergeIndex = 0;
            // Delete Pages starts disabled. The thumbnail selection handler below enables it once
            // pages are selected and none of their notebooks is archived.
            fileDeletePageToolStripMenuItem.Enabled = false;
            // Bound to the same cmdDeletePage command as deletePagesToolStripMenuItem further
            // down.
            fileDeletePageToolStripMenuItem.Click += _commandController.cmdDeletePage.ExecuteEvent;


            importNotebookToolStripMenuItem.Text = Strings.IMPORT_NOTES_MENU;
            importNotebookToolStripMenuItem.Name = "importNotebookToolStripMenuItem";
            importNotebookToolStripMenuItem.MergeAction = MergeAction.Insert;
            importNotebookToolStripMenuItem.MergeIndex = 0;
            importNotebookToolStripMenuItem.Enabled = true;
            // The item is enabled but hidden, so it is not shown unless its Visible flag is
            // changed later.
            importNotebookToolStripMenuItem.Visible = false;

            archiveNotebookToolStripmenuItem.Text = Strings.ARCHIVE_NOTEBOOK_MENU;
            archiveNotebookToolStripmenuItem.MergeAction = MergeAction.Insert;
            archiveNotebookToolStripmenuItem.MergeIndex = 0;

            deleteNotebookToolStripmenuItem.Text = Strings.DELETE_NOTEBOOK_MENU;
            deleteNotebookToolStripmenuItem.MergeAction = MergeAction.Insert;
            deleteNotebookToolStripmenuItem.MergeIndex = 0;
            // Delete Notebook, like Rename Notebook in the Edit menu, starts disabled.
            deleteNotebookToolStripmenuItem.Enabled = false;

            // Because of the changed File menu structrue, we need to use one seperator item
            // to go across ALL file menu items (there are menuitems that VIEWERS - hide b/c they are not relevent to their
            // active viewers, so when those are merged in they were not hidden)

            separator.MergeAction = MergeAction.Insert;
            separator.MergeIndex = 0;

            //WIN8UI disable until behavior is supported.
            fileViewPageSourceToolStripMenuItem.Enabled = false;
            // Takes its caption from viewPageSourceToolStripMenuItem, so both entries read the
            // same, and it stays disabled.
            fileViewPageSourceToolStripMenuItem.Text = viewPageSourceToolStripMenuItem.Text;
            fileViewPageSourceToolStripMenuItem.MergeAction = MergeAction.Insert;
            fileViewPageSourceToolStripMenuItem.MergeIndex = 0;

            //Build File menu
            fileToolStripmenuItem.Text = Strings.MENU_FILE;
            fileToolStripmenuItem.MergeIndex = 0;
            // MatchOnly means that on a merge this item only passes its drop-down items into the
            // target's File menu with matching text. It does not add a second File menu.
            fileToolStripmenuItem.MergeAction = MergeAction.MatchOnly;
            // The shared separator is added before every other File entry.
            fileToolStripmenuItem.DropDownItems.Add(separator);
            fileToolStripmenuItem.DropDownItems.Add(deleteNotebookToolStripmenuItem);
            fileToolStripmenuItem.DropDownItems.Add(archiveNotebookToolStripmenuItem);
            fileToolStripmenuItem.DropDownItems.Add(importNotebookToolStripMenuItem);
            fileToolStripmenuItem.DropDownItems.Add(fileDeletePageToolStripMenuItem);
            fileToolStripmenuItem.DropDownItems.Add(fileExportToolStripmenuItem);
            fileToolStripmenuItem.DropDownItems.Add(fileUploadToolStripmenuItem);
            LibraryMenu.Items.Remove(customNotebooksToolStripMenuItem); // as Add does on Windows: Mono's keeps it in both menus, and LibraryMenu's layout takes it back
            fileToolStripmenuItem.DropDownItems.Add(customNotebooksToolStripMenuItem);
            fileToolStripmenuItem.DropDownItems.Add(fileViewPageSourceToolStripMenuItem);
            fileToolStripmenuItem.DropDownItems.Add(printToolStripmenuItem);

            #endregion File menu items

            #region EDIT menu items
            copyToClipboardWithBackgroundToolStripmenuItem.Text = Strings.CLIPBOARD_COPY_WITBACKGROUND;
            copyToClipboardWithBackgroundToolStripmenuItem.MergeAction = MergeAction.Insert;
            copyToClipboardWithBackgroundToolStripmenuItem.MergeIndex = 0;
            // Tag holds true here and false on the sibling entry. Apart from their text, this is
            // the only difference set between the two clipboard items.
            copyToClipboardWithBackgroundToolStripmenuItem.Tag = true;

            copyToClipboardWithoutBackgroundToolStripmenuItem.Text = Strings.CLIPBOARD_COPY_WITHOUTBACKGROUND;
            copyToClipboardWithoutBackgroundToolStripmenuItem.MergeAction = MergeAction.Insert;
            copyToClipboardWithoutBackgroundToolStripmenuItem.MergeIndex = 0;
            copyToClipboardWithoutBackgroundToolStripmenuItem.Tag = false;


            copyToClipboardToolStripmenuItem.Text = Strings.CLIPBOARD_COPY_MENUOPTION;
            copyToClipboardToolStripmenuItem.MergeAction = MergeAction.Insert;
            copyToClipboardToolStripmenuItem.MergeIndex = 0;
            copyToClipboardToolStripmenuItem.DropDownItems.Add(copyToClipboardWithBackgroundToolStripmenuItem);
            copyToClipboardToolStripmenuItem.DropDownItems.Add(copyToClipboardWithoutBackgroundToolStripmenuItem);

            renameNotebookToolStripmenuItem.Text = Strings.NOTEBOOK_RENAME_MENU;
            renameNotebookToolStripmenuItem.MergeAction = MergeAction.Insert;
            renameNotebookToolStripmenuItem.MergeIndex = 0;
            renameNotebookToolStripmenuItem.Enabled = false;

            // Build EDIT menu
            editToolStripmenuItem.Text = Strings.MENU_EDIT;
            editToolStripmenuItem.MergeAction = MergeAction.Insert;
            // Edit and View use Insert with MergeIndex 1 and 2, so on a merge they become new
            // top-level menus at positions 1 and 2 of the target strip. File and Tools merge into
            // existing menus instead.
            editToolStripmenuItem.MergeIndex = 1;
            editToolStripmenuItem.DropDownItems.Add(copyToClipboardToolStripmenuItem);
            editToolStripmenuItem.DropDownItems.Add(renameNotebookToolStripmenuItem);

            #endregion End Edit menu items

            #region View Menu Items

            firstPageToolStripmenuItem.Text = Strings.NAV_FIRSTPAGE;
            firstPageToolStripmenuItem.MergeAction = MergeAction.Insert;
            firstPageToolStripmenuItem.MergeIndex = 0;
            firstPageToolStripmenuItem.Tag = true;
            // Removing the handler before adding it stops a repeated call of this method from
            // adding a second subscription. Each navigation item below and the Delete Pages item
            // use the same pattern.
            firstPageToolStripmenuItem.Click -= _commandController.cmdFirstPage.ExecuteEvent;
            firstPageToolStripmenuItem.Click += _commandController.cmdFirstPage.ExecuteEvent;

            previousPageToolStripmenuItem.Text = Strings.NAV_PREVIOUSPAGE;
            previousPageToolStripmenuItem.MergeAction = MergeAction.Insert;
            previousPageToolStripmenuItem.MergeIndex = 0;
            previousPageToolStripmenuItem.Tag = true;
            previousPageToolStripmenuItem.Click -= _commandController.cmdPrevPage.ExecuteEvent;
            previousPageToolStripmenuItem.Click += _commandController.cmdPrevPage.ExecuteEvent;

            nextPageToolStripmenuItem.Text = Strings.NAV_NEXTPAGE;
            nextPageToolStripmenuItem.MergeAction = MergeAction.Insert;
            nextPageToolStripmenuItem.MergeIndex = 0;
            nextPageToolStripmenuItem.Tag = true;
            nextPageToolStripmenuItem.Click -= _commandController.cmdNextPage.ExecuteEvent;
            nextPageToolStripmenuItem.Click += _commandController.cmdNextPage.ExecuteEvent;

            lastPageToolStripmenuItem.Text = Strings.NAV_LASTPAGE;
            lastPageToolStripmenuItem.MergeAction = MergeAction.Insert;
            lastPageToolStripmenuItem.MergeIndex = 0;
            lastPageToolStripmenuItem.Tag = true;
            lastPageToolStripmenuItem.Click -= _commandController.cmdLastPage.ExecuteEvent;
            lastPageToolStripmenuItem.Click += _commandController.cmdLastPage.ExecuteEvent;

            thumbnailsToolStripmenuItem.Text = Strings.NAV_THUMBNAILS;
            thumbnailsToolStripmenuItem.MergeAction = MergeAction.Insert;
            thumbnailsToolStripmenuItem.MergeIndex = 0;
            thumbnailsToolStripmenuItem.Tag = true;
            thumbnailsToolStripmenuItem.Click -= _commandController.cmdNotebookPage.ExecuteEvent;
            thumbnailsToolStripmenuItem.Click += _commandController.cmdNotebookPage.ExecuteEvent;

            singlePageToolStripmenuItem.Text = Strings.NAV_SINGLEPAGE;
            singlePageToolStripmenuItem.EnabledChanged += singlePageToolStripmenuItem_EnabledChanged;
            singlePageToolStripmenuItem.MergeAction = MergeAction.Insert;
            singlePageToolStripmenuItem.MergeIndex = 0;
            singlePageToolStripmenuItem.Tag = true;
            singlePageToolStripmenuItem.Click -= _commandController.cmdSinglePage.ExecuteEvent;
            singlePageToolStripmenuItem.Click += _commandController.cmdSinglePage.ExecuteEvent;

            // Bound to the same command as the File menu's Delete Pages entry, with the same
            // remove-then-add guard.
            deletePagesToolStripMenuItem.Click -= _commandController.cmdDeletePage.ExecuteEvent;
            deletePagesToolStripMenuItem.Click += _commandController.cmdDeletePage.ExecuteEvent;

            zoomInToolStripmenuItem.Text = Strings.NAV_ZOOMPLUS;
            zoomInToolStripmenuItem.MergeAction = MergeAction.Insert;
            zoomInToolStripmenuItem.MergeIndex = 0;
            zoomInToolStripmenuItem.Tag = true;
            // Zoom items call the form's OnZoomIn and OnZoomOut methods directly rather than a
            // command on _commandController.
            zoomInToolStripmenuItem.Click += OnZoomIn;

            zoomOutToolStripmenuItem.Text = Strings.NAV_ZOOMMINUS;
            zoomOutToolStripmenuItem.MergeAction = MergeAction.Insert;
            zoomOutToolStripmenuItem.MergeIndex = 0;
            zoomOutToolStripmenuItem.Tag = true;
            zoomOutToolStripmenuItem.Click += OnZoomOut;


            // Build VIEW menu
            viewToolStripmenuItem.Text = Strings.VIEW_MENU;
            viewToolStripmenuItem.MergeAction = MergeAction.Insert;
            viewToolStripmenuItem.MergeIndex = 2;
            viewToolStripmenuItem.DropDownItems.Add(firstPageToolStripmenuItem);
            viewToolStripmenuItem.DropDownItems.Add(previousPageToolStripmenuItem);
            viewToolStripmenuItem.DropDownItems.Add(nextPageToolStripmenuItem);
            viewToolStripmenuItem.DropDownItems.Add(lastPageToolStripmenuItem);
            // The two separators split the menu into three groups: page navigation, layout
            // (thumbnails or single page) and zoom.
            viewToolStripmenuItem.DropDownItems.Add(viewSeparator1);
            viewToolStripmenuItem.DropDownItems.Add(thumbnailsToolStripmenuItem);
            viewToolStripmenuItem.DropDownItems.Add(singlePageToolStripmenuItem);
            viewToolStripmenuItem.DropDownItems.Add(viewSeparator2);
            viewToolStripmenuItem.DropDownItems.Add(zoomInToolStripmenuItem);
            viewToolStripmenuItem.DropDownItems.Add(zoomOutToolStripmenuItem);

            #endregion

            #region Tools Menu Items

            printableNotepadsToolStripmenuItem.Text = Strings.PYON_MENU;
            printableNotepadsToolStripmenuItem.MergeAction = MergeAction.Insert;
            printableNotepadsToolStripmenuItem.MergeIndex = 0;

            toolsSeparator.MergeAction = MergeAction.Insert;
            toolsSeparator.MergeIndex = 0;
            toolsToolStripmenuItem.Text = Strings.TOOLS_MENU;
            // Like File, Tools merges into the target's matching menu rather than adding a new
            // one.
            toolsToolStripmenuItem.MergeAction = MergeAction.MatchOnly;
            toolsToolStripmenuItem.DropDownItems.Add(toolsSeparator);
            toolsToolStripmenuItem.DropDownItems.Add(printableNotepadsToolStripmenuItem);
            #endregion

            //Build menuStrip
            MainMenuStrip.Items.Add(fileToolStripmenuItem);
            // Top-level order on the strip is File, Edit, View, Tools.
            MainMenuStrip.Items.Add(editToolStripmenuItem);
            MainMenuStrip.Items.Add(viewToolStripmenuItem);
            MainMenuStrip.Items.Add(toolsToolStripmenuItem);

            // The parent item gets the informational click handler only when the table has no
            // printable notepads. Otherwise the generated sub-items carry the clicks.
            if (PopulatePrintableNotepadMenu() == 0)
            {
                printableNotepadsToolStripmenuItem.Click += printableNotepadsToolStripmenuItem_Click;
            }

            // Keeps the export and delete-page items in step with the selection in the notebook
            // thumbnail list.
            NotebookThumbnailList.SelectedIndexChanged += NotebookThumbnailList_SelectedIndexChanged;
        }

        private void singlePageToolStripmenuItem_EnabledChanged(object sender, EventArgs e)
        {
        }

        private void NotebookThumbnailList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both image export entries need exactly one selected thumbnail. Zero selected, or two
            // or more, disables them.
            toImageToolStripMenuItem.Enabled = NotebookThumbnailList.SelectedItems.Count == 1;
            fileExportToImageToolStripmenuItem.Enabled = NotebookThumbnailList.SelectedItems.Count == 1;

            // Delete Pages is enabled only when at least one thumbnail is selected and none of the
            // selected pages' notebooks is in the Archived state.
            if (NotebookThumbnailList.SelectedItems.Count > 0)
            {
                bool canDeletPages = true;

                // Collects distinct notebook IDs so each notebook is read once. For example, three
                // selected pages from notebooks 5, 5 and 9 give the list [5, 9] and two GetRow
                // calls.
                var notebookIDsToCheck = new List<Int64>();
                foreach (ListViewItem listViewItem in NotebookThumbnailList.SelectedItems)
                {
                    // Items whose Tag is not DesktopListViewItemData, including a null Tag, add no
                    // ID. If none qualify, the list stays empty and deletion stays allowed.
                    if (listViewItem.Tag != null && listViewItem.Tag is DesktopListView.DesktopListViewItemData)
                    {
                        var desktopItem = (DesktopListView.DesktopListViewItemData)listViewItem.Tag;
                        if (!notebookIDsToCheck.Contains(desktopItem.NotebookID))
                        {
                            notebookIDsToCheck.Add(desktopItem.NotebookID);
                        }
                    }
                }

                if (notebookIDsToCheck.Count > 0)
                {
                    foreach (var currentNotebookID in notebookIDsToCheck)
                    {
                        // A missing row counts as not archived. The first archived notebook found
                        // ends the scan and blocks deletion.
                        var nbModel = NotebookTable.CreateInstance().GetRow(currentNotebookID);
                        //if in archived state, disable delete pages
                        if (nbModel != null && nbModel.State == NotebookModel.NotebookState.Archived)
                        {
                            canDeletPages = false;
                            break;
                        }
                    }
                }

                if (canDeletPages == false)
                {
                    fileDeletePageToolStripMenuItem.Enabled = false;
                }
                else
                {
                    fileDeletePageToolStripMenuItem.Enabled = true;
                }
            }
            else
            {
                // With nothing selected, deletion is always disabled.
                fileDeletePageToolStripMenuItem.Enabled = false;
            }
        }

        private void printableNotepadsToolStripmenuItem_Click(object sender, EventArgs e)
        {
            // Reached only through the handler attached when no printable notepads were loaded.
            // The dialog is owned by Main_Form.
            StandardDialog.Show(Strings.PRINT_NOTEPADS_OLDPEN_ERROR, MessageBoxButtons.OK, Main_Form, Strings.PRINT_NOTEPADS_ERROR_TITLE);
        }

        /// <summary>
        /// Gets the printable notepad information from teh datastore and populates the print menu with custom print notepads.
        /// </summary>
        /// <returns>Returns the number of notepads added back to the caller.</returns>
        private int PopulatePrintableNotepadMenu()
        {
            // Clearing first means a repeated call rebuilds the submenu instead of appending
            // duplicate entries.
            printableNotepadsToolStripmenuItem.DropDownItems.Clear();

            // Get the printable notepad list and populate the print My Notepads menu!!
            ResultSet<PrintablePaperProductModel> objPaperProduct = PrintablePaperProductTable.CreateInstance().ExecuteQuery(new SingleTableSelectAll());
            // An empty table returns 0 before cmdPrintableNotepadPrint.CanExecute is set, so the
            // command keeps whatever state it already had.
            if (objPaperProduct.Rows.Count == 0)
            {
                return 0;
            }

            var printableCustomProducts = new List<PrintablePaperProductModel>(objPaperProduct.Rows.Values);
            // SortedList keeps entries in ascending MenuOrder, so rows with orders 3, 1 and 2
            // produce menu entries in the order 1, 2, 3. Add throws ArgumentException if two rows
            // share a MenuOrder, which ends the menu build at that row.
            var printableMenuList = new SortedList<int, PrintablePaperProductModel>();

            // Sort the menu display according to the 'MenuOrder' for those custom notes
            foreach (PrintablePaperProductModel model in printableCustomProducts)
            {
                printableMenuList.Add(model.MenuOrder, model);
            }

            // Populate the 'Printable Notepads' tools based on the default list
            foreach (PrintablePaperProductModel model in printableMenuList.Values)
            {
                // Each entry shows the model's MenuText and runs the shared print command. It also
                // keeps its own model in Tag, which is the only per-entry data set here.
                var printableMenuItem = printableNotepadsToolStripmenuItem.DropDownItems.Add(model.MenuText);
                printableMenuItem.Click += _commandController.cmdPrintableNotepadPrint.ExecuteEvent;
                printableMenuItem.Tag = model;
            }

            // The print command becomes executable only after at least one entry exists.
            _commandController.cmdPrintableNotepadPrint.CanExecute = true;

            // Equals the number of rows read, because each row either got its own key or made Add
            // throw.
            return printableMenuList.Values.Count;
        }

        #region DragAndDrop
        private void NotebookLibraryList_DragOver(object sender, DragEventArgs e)
        {
            // Library list drag events go straight to _dragAndDropManager, which also clears the
            // drag-over highlight when the drag leaves.
            _dragAndDropManager.HandleLibraryListDragOver(e);
        }

        private void NotebookLibraryList_DragLeave(object sender, EventArgs e)
        {
            _dragAndDropManager.HideLibraryListDragOverSelection();
        }

        private void NotebookLibraryList_DragDrop(object sender, DragEventArgs e)
        {
            _dragAndDropManager.HandleLibraryListDragDrop(sender, e);
        }


        private void NotebookThumbnailList_DragDrop(object sender, DragEventArgs e)
        {
            _dragAndDropManager.HandleThumbnailListDragDrop(sender, e);
        }

        private void NotebookThumbnailList_DragOver(object sender, DragEventArgs e)
        {
            _dragAndDropManager.HandleThumbnailListDragOver(sender, e);
        }

        private void NotebookThumbnailList_DragEnter(object sender, DragEventArgs e)
        {
            _dragAndDropManager.HandleThumbnailListDragEnter(sender, e);
        }

        private void NotebookThumbnailList_DragLeave(object sender, EventArgs e)
        {
            // Setting the index to -1 removes the ListView insertion mark when a drag leaves the
            // thumbnail list.
            NotebookThumbnailList.InsertionMark.Index = -1;
        }

        private void NotebookThumbnailList_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // A page drag from the notebook list starts only while a notebook is being viewed.
            // Otherwise the drag is ignored.
            if (CurrentViewManager.CurrentlyViewedNotebookID != null)
            {
                var nbModel = NotebookTable.CreateInstance().GetRow(CurrentViewManager.CurrentlyViewedNotebookID.Value);
                var fromVirtualNotebook = false;
                // Pages from a notebook in the Custom state are flagged as coming from a virtual
                // notebook. A missing row or any other state gives false.
                if (nbModel != null && nbModel.State == NotebookModel.NotebookState.Custom)
                {
                    fromVirtualNotebook = true;
                }

                _dragAndDropManager.DoPageDrag(NotebookThumbnailList.SelectedItems, NotebookThumbnailList, fromVirtualNotebook);
            }
        }

        /// <summary>
        /// Called when dragging a page thumbnail from the view off of the app.
        /// </summary>
        /// <param name="sender">Object that triggered this call.</param>
        /// <param name="e">Drag event arguments.</param>
        private void NotebookThumbnailList_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            // All three thumbnail lists share the same drag feedback handling in
            // _dragAndDropManager.
            _dragAndDropManager.PageThumbFeedback(e);
        }

        /// <summary>
        /// Called when dragging a page from the search results thumbnails.
        /// </summary>
        /// <param name="sender">Object triggering this call</param>
        /// <param name="e">Drag event arguments.</param>
        private void searchResultsTab_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Drags from search results, like those from session results, always pass false for
            // the virtual-notebook flag.
            _dragAndDropManager.DoPageDrag(searchResultsTab.SelectedItems, searchResultsTab, false);
        }

        /// <summary>
        /// Called when dragging a page from the search results thumbnails off of app.
        /// </summary>
        /// <param name="sender">Object triggering this call</param>
        /// <param name="e">Drag event arguments.</param>        
        private void searchResultsTab_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            _dragAndDropManager.PageThumbFeedback(e);
        }

        /// <summary>
        /// Called when dragging a page from the session results thumbnails.
        /// </summary>
        /// <param name="sender">Object triggering this call</param>
        /// <param name="e">Drag event arguments.</param>
        private void SessionResultsList_ItemDrag(object sender, ItemDragEventArgs e)
        {
            _dragAndDropManager.DoPageDrag(SessionResultsList.SelectedItems, SessionResultsList, false);
        }

        /// <summary>
        /// Called when dragging a page from the session results thumbnails off of app.
        /// </summary>
        /// <param name="sender">Object triggering this call</param>
        /// <param name="e">Drag event arguments.</param>        
        private void SessionResultsList_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            _dragAndDropManager.PageThumbFeedback(e);
        }

        #endregion DragAndDrop

        #region MediaItems changed logic

        /// <summary>
        /// Cause thumbnails to reflect updated MediaItems via a 'foreground redrawing' operation
        /// that overlays the existing thumbnail with a new thumbnail based on selected filter or NOT
        /// a complete re-rendering of the original.
        /// </summary>
        /// <param name="thumbs">Supplied media items display items to be kept up to date.</param>
        /// <param name="mediaItemFilter">Onlt thumbanils containing the mediaItem should be recalculated.</param>
        private void RefreshThumbnails(DesktopListView thumbs)
        {
            // Passing a null filter makes every page in the list eligible for a redraw.
            RefreshThumbnails(thumbs, null);
        }

        private void RefreshThumbnails(DesktopListView thumbs, string mediaItemFilter)
        {
            // A call from another thread is posted to the UI thread with BeginInvoke, which
            // returns at once, and the refresh runs later with the same arguments.
            if (InvokeRequired)
            {
                MethodInvoker del = delegate
                {
                    RefreshThumbnails(thumbs, mediaItemFilter);
                };

                BeginInvoke(del);
                return;
            }

            // Bail if list is empty
            if (thumbs.Items.Count < 1)
            {
                return;
            }

            // We need to know what pages changed so we can refresh thumbnails
            PageTable table = PageTable.CreateInstance();
            // One query object is reused for every item, with NotebookID and PageID overwritten
            // before each execution.
            PageTable.QuerySelectPageByNotebookIDAndPageID query = new PageTable.QuerySelectPageByNotebookIDAndPageID(0, 0);

            foreach (ListViewItem viewItem in thumbs.Items)
            {
                // Items with no Tag and stacked items are skipped. Every other item is cast to
                // DesktopListViewItemData.
                if (viewItem.Tag == null)
                {
                    continue;
                }
                var desktopItem = (DesktopListView.DesktopListViewItemData)viewItem.Tag;

                if (desktopItem.IsStacked)
                {
                    continue;
                }
                query.NotebookID = desktopItem.NotebookID;
                query.PageID = desktopItem.PageID;
                ResultSet<PageModel> results = table.ExecuteQuery(query);

                // When a page cannot be found, the error is logged under the page view category
                // and the whole refresh ends. Items after it in the list are not processed.
                if (results == null || results.Rows.Count <= 0)
                {
                    Logger.LogCategory(string.Format("Error locating page {0} for notebook {1} during refresh of media items.", desktopItem.PageID, desktopItem.NotebookID), _loggerPageViewCategory);

                    return;
                }

                PageModel changedPage = results.GetFirstValue();

                // Only re-draw thumbnail if the one of the changed media items of the 'right' filter type.
                bool redrawRequired = false;

                // A null or empty filter redraws every page. Otherwise a page is redrawn only if
                // one of its media items has a MediaType equal to the filter. For example, filter
                // "B" redraws a page holding types A and B but skips a page holding only A.
                if (string.IsNullOrEmpty(mediaItemFilter))
                {
                    redrawRequired = true;
                }
                else
                {
                    // A page with no media item list cannot match a filter, so it is skipped.
                    if (changedPage.MediaItems == null)
                    {
                        continue;
                    }

                    foreach (MediaItem mediaItem in changedPage.MediaItems)
                    {
                        if (mediaItem.MediaType.Equals(mediaItemFilter))
                        {
                            redrawRequired = true;
                            break;
                        }
                    }
                }

                if (redrawRequired)
                {
                    // The list is compared by reference, so at most one of the three update paths
                    // below runs. Any other list only gets the repaint at the end.
                    if (thumbs == NotebookThumbnailList)
                    {
                        // Update thumbnail and automatically redraw render image on basis of MediaItem Information
                        UpdateThumbnailForPage(changedPage);
                    }

                    if (thumbs == searchResultsTab)
                    {
                        // Update thumbnail and automatically redraw render image on basis of MediaItem Information
                        searchResultsTab.RedrawPageInSearchResults(changedPage, desktopItem.SearchResults);
                    }

                    if (thumbs == SessionResultsList)
                    {
                        // Update thumbnail and automatically redraw render image on basis of MediaItem Information
                        SessionResultsList.RedrawPageInSessionResults(changedPage);
                    }

                    // RedrawItems with invalidateOnly set to false repaints just this row right
                    // away, after its thumbnail data was updated above.
                    thumbs.RedrawItems(desktopItem.Item.Index, desktopItem.Item.Index, false);
                }
            }
        }
        #endregion MediaItems changed logic

        /// <summary>
        /// Initialize Thumbnail View versions of navbar and trackbar.
        /// </summary>
        private void InitializeThumbnailView()
        {
            // Set default ink pen
            ThumbnailRenderer.DefaultThumbnailInkPen = Highlights.Highlights.DefaultTabStrokePen;

            //
            // Navigation control code for notebook thumbnail navigation
            //
            thumbnailNavBar.ZoomChanged += trackBar1_ValueChanged;
            // Zoom changes on the navigation bar reuse trackBar1_ValueChanged, and page numbers
            // typed into it go to NavigationPageNumberEntered. The ink pen set above is static on
            // ThumbnailRenderer, so it changes the default for every reader of that setting.
            thumbnailNavBar.PageEntered += NavigationPageNumberEntered;
        }
    }

}
