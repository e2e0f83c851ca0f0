/*
 * Adds copies of existing pages to one or more custom notebooks. DoExecute takes one of two paths.
 * Drag and drop passes the pages and destination notebooks directly in
 * AddPagesToCustomNotebookArgs. A menu item's Tag instead points to a page view tab or list view,
 * which supplies the selected pages, and a dialog then asks which notebooks to use. Both paths end
 * in AddPagesToVirtualNotebooks, which for each destination creates numbered pages, links each one
 * back to its source page, saves pages and links in batches, and then updates the notebook's page
 * totals.
 */
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.CustomControls.PageViewTabs;
using com.Quabenor.Desktop.Database.Engine.TableManagers;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Utilities.FileSystem;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    public class AddPagesToCustomNotebook : BasePageSelectionCommand
    {
        #region Constructor

        public AddPagesToCustomNotebook(Object[] controls, NotebookAndPageForm nbForm)
            : base(AddPagesToCustomNotebook.CommandName, controls, nbForm)
        {
        }

        protected AddPagesToCustomNotebook(string commandName, Object[] controls, NotebookAndPageForm nbForm)
            : base(commandName, controls, nbForm)
        {
        }

        #endregion

        #region Command Processing

        /// <summary>
        /// Builds one link row that pairs the new page's notebook and ID with the notebook and page
        /// it was created from. The row is appended to the caller's list so that all links for a
        /// notebook are saved in a single batch.
        /// </summary>
        private static void AddPageToLinkedTableList(PageModel newPage, ICollection<LinkedPageModel> linkedPages)
        {
            LinkedPageModel model = LinkedPageTable.CreateInstance().CreateRow();
            model.DestNotebookID = (long)newPage.NotebookID;
            model.DestPageID = newPage.ID;
            model.SourceNotebookID = (long)newPage.SourceNotebookID;
            model.SourcePageID = (long)newPage.SourcePageID;
            linkedPages.Add(model);
        }

        /// <summary>
        /// For each new page, copies the source page's VOI file under the AppImageData "Pages"
        /// folder to the name derived from the new page's notebook, ID and rotation, overwriting
        /// any existing file. A missing source file is skipped silently. A copy error is logged and
        /// the loop moves on, so one bad file does not stop the rest.
        /// </summary>
        private static void CopySearchFilesForVirtualPages(Dictionary<long, PageModel> newPages)
        {
            foreach (var newPage in newPages)
            {
                string sourceFile = Paths.GetVOFileName(System.IO.Path.Combine(Paths.GetFolder(Paths.SpecialFolder.AppImageData), "Pages"), (long)newPage.Value.SourceNotebookID, (long)newPage.Value.SourcePageID, newPage.Value.Rotation);
                string destFile = Paths.GetVOFileName(System.IO.Path.Combine(Paths.GetFolder(Paths.SpecialFolder.AppImageData), "Pages"), (long)newPage.Value.NotebookID, newPage.Value.ID, newPage.Value.Rotation);

                try
                {
                    if (File.Exists(sourceFile))
                    {
                        File.Copy(sourceFile, destFile, true);
                    }
                }
                catch (Exception e)
                {
                    Logger.LogCategory(String.Format("!!! Problem copying VOI file Src:'{0}' Dest:'{1}' for new Custom Page." + e.Message, sourceFile, destFile), "ADDPAGETOCUSTOM");
                }

                // A rotated page also gets its rotation-0 file copied. For example, rotation 90
                // copies both the 90 file and the 0 file for the new page.
                if (newPage.Value.Rotation != 0)
                {
                    sourceFile = Paths.GetVOFileName(System.IO.Path.Combine(Paths.GetFolder(Paths.SpecialFolder.AppImageData), "Pages"), (long)newPage.Value.SourceNotebookID, (long)newPage.Value.SourcePageID, 0);
                    destFile = Paths.GetVOFileName(System.IO.Path.Combine(Paths.GetFolder(Paths.SpecialFolder.AppImageData), "Pages"), (long)newPage.Value.NotebookID, newPage.Value.ID, 0);

                    try
                    {
                        if (File.Exists(sourceFile))
                        {
                            File.Copy(sourceFile, destFile, true);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.LogCategory(String.Format("!!! Problem copying VOI file Src:'{0}' Dest:'{1}' for new Custom Page. " + e.Message, sourceFile, destFile), "ADDPAGETOCUSTOM");
                    }
                }

                Logger.LogCategory(String.Format("Copied VOI files for virtual page {0}, notebook {1}", newPage.Value.ID, newPage.Value.NotebookID), "ADDPAGETOCUSTOM");
            }
        }

        /// <summary>
        /// Each destination notebook gets its own copy of every page, so 3 pages into 2 notebooks
        /// creates 6 pages and 6 links. A null pages list or a null notebookIDs array throws
        /// ArgumentNullException before anything is written.
        /// </summary>
        public void AddPagesToVirtualNotebooks(long[] notebookIDs, List<PageModel> pages, bool performRefresh)
        {
            if (pages == null)
            {
                throw new ArgumentNullException("pages");
            }
            if (notebookIDs == null)
            {
                throw new ArgumentNullException("notebookIDs");
            }

            foreach (long virtualNotebookID in notebookIDs)
            {
                // Keyed by the new page ID, so Add throws if the service ever returns the same ID
                // twice within one notebook.
                Dictionary<long, PageModel> newPages = new Dictionary<long, PageModel>(pages.Count);
                List<LinkedPageModel> linkedPages = new List<LinkedPageModel>();

                long existingPageCount = PageTable.GetPageCountForNotebook(virtualNotebookID);

                foreach (PageModel sourcePage in pages)
                {
                    // Incremented before each page is created, so numbering continues after the
                    // existing pages. With 5 existing pages and 3 added, the new pages get numbers
                    // 6, 7 and 8, and the counter ends at 8.
                    existingPageCount++;
                    PageModel newPage = VirtualNotebookService.CreateVirtualNotebookPageFromExisting((int)existingPageCount,
                        virtualNotebookID, sourcePage.ID, (long)sourcePage.NotebookID);
                    newPages.Add(newPage.ID, newPage);
                    AddPageToLinkedTableList(newPage, linkedPages);
                }

                // Pages are saved before the links that refer to them, and both are saved before
                // the notebook totals change.
                PageTable.CreateInstance().UpdateItems(newPages, performRefresh);
                LinkedPageTable.CreateInstance().UpdateItems(linkedPages, performRefresh);

                var notebook = NotebookTable.CreateInstance().GetRow(virtualNotebookID);
                // Total and active counts are both set to the final counter, which equals the
                // existing count plus pages.Count.
                notebook.TotalPages = (int)existingPageCount;
                notebook.ActivePages = (int)existingPageCount;
                // This save always passes true for refresh, whatever performRefresh was.
                NotebookTable.CreateInstance().UpdateItem(notebook, true);
                Logger.LogCategory(String.Format("Added {0} pages to custom notebook {1}.", newPages.Count, virtualNotebookID), "ADDPAGETOCUSTOM");
            }

            // Posted once after all notebooks are done. It reports pages per notebook and the
            // number of notebooks, not the total of pages created.
            MainForm.StatusController.StatusMessageService.AddMessage("CUSTOMPAGEADD", String.Format(Strings.VIRTUAL_NOTEBOOK_PAGES_ADDMULTI_SUCCESS, pages.Count, notebookIDs.Length));
        }

        /// <summary>
        /// Opens the notebook picker with the currently viewed notebook preselected, or -1 when
        /// none is viewed. It returns null when the user does not confirm with OK or no IDs come
        /// back, and DoExecute treats null as a cancel.
        /// </summary>
        private static long[] GetVirtualNotebookSelection(int pageCount)
        {
            long selectedNotebook = NbForm.CurrentViewManager.CurrentlyViewedNotebookID.GetValueOrDefault(-1L);
            var pageCountStatus = SelectVirtualNotebookDialog.Show(String.Format(Strings.VIRTUAL_NOTEBOOK_PAGES_QUESTION, pageCount), SelectVirtualNotebookDialog.SelectVirtualNotebookDialogButtons.OK, NbForm, selectedNotebook);
            if (pageCountStatus.DialogResult != SelectVirtualNotebookDialog.SelectVirtualNotebookDialogButtons.OK || pageCountStatus.SelectedNotebookIDs == null)
            {
                return null;
            }
            long[] selectedVirtualNotebookIDs = pageCountStatus.SelectedNotebookIDs;
            return selectedVirtualNotebookIDs;
        }

        protected override Object DoExecute(WindowsCommandArguments param)
        {
            // Drag-and-drop path: pages and destinations arrive ready-made, so no dialog is shown.
            // SourcePages must be set, because its Count is read before the null checks in
            // AddPagesToVirtualNotebooks.
            if (param.Args != null && param.Args is AddPagesToCustomNotebookArgs)
            {
                AddPagesToCustomNotebookArgs commandArgs = (AddPagesToCustomNotebookArgs)param.Args;
                int sourcePageCount = commandArgs.SourcePages.Count;
                Logger.LogCategory(String.Format("User selected to add {0} pages to {1} custom notebook from Drag N Drop.",
                        sourcePageCount, commandArgs.DestinationNotebooks.Length), "ADDPAGETOCUSTOM");
                AddPagesToVirtualNotebooks(commandArgs.DestinationNotebooks, commandArgs.SourcePages, commandArgs.PerformRefresh);
            }
            else
            {
                List<PageModel> selectedPages = null;
                var sender = param.Sender;

                // Menu path: the item's Tag decides where the selection comes from. Either a
                // specific page view tab or the form's list view supplies it. Any other sender
                // leaves selectedPages null.
                if (sender != null && sender is ToolStripDropDownItem)
                {
                    ToolStripDropDownItem toolStripMenuItem = (ToolStripDropDownItem)sender;
                    if (toolStripMenuItem.Tag is BasePageViewTab)
                    {
                        BasePageViewTab currentPageViewTab = (BasePageViewTab)toolStripMenuItem.Tag;
                        selectedPages = currentPageViewTab.GetSelectedPages();
                    }
                    else if (toolStripMenuItem.Tag != null && (toolStripMenuItem.Tag is com.Quabenor.Common.Controls.UI.DesktopListView))
                    {
                        selectedPages = NbForm.GetSelectedPages();
                    }
                }

                // With no selection the command ends quietly and no dialog appears.
                if (selectedPages != null && selectedPages.Count > 0)
                {
                    int sourcePageCount = selectedPages.Count;

                    long[] selectedVirtualNotebookIds = null;
                    selectedVirtualNotebookIds = GetVirtualNotebookSelection(sourcePageCount);

                    if (selectedVirtualNotebookIds == null)
                    {
                        return null;
                    }

                    Logger.LogCategory(String.Format("User selected to add {0} pages to {1} custom notebook from a List view.",
                        sourcePageCount, selectedVirtualNotebookIds.Length), "ADDPAGETOCUSTOM");
                    AddPagesToVirtualNotebooks(selectedVirtualNotebookIds, selectedPages, performRefresh: true);
                }
            }

            return null; // Executed synchronously - do not report status and don't change button enables
        }

        /// <summary>
        /// Payload for the drag-and-drop path. PerformRefresh defaults to true, and SourcePages and
        /// DestinationNotebooks must be filled before the command executes.
        /// </summary>
        public class AddPagesToCustomNotebookArgs : EventArgs
        {
            public bool PerformRefresh { get; set; }
            public List<PageModel> SourcePages { get; set; }
            public long[] DestinationNotebooks { get; set; }

            public AddPagesToCustomNotebookArgs()
            {
                PerformRefresh = true;
            }
        }
        #endregion //Command Processing

        #region Command Properties

        /// <summary>
        /// Hides the base class's CommandName. The public constructor registers the command under
        /// this value.
        /// </summary>
        public new const String CommandName = "AddPagesToCustomNotebook";

        #endregion // Command Properties

    }
}
