/*
 * Builds the notebook and page form's command objects, gives each one the menu items and buttons
 * listed in its object array, and subscribes its ExecuteEvent to those controls' Click events.
 * Most of the commands are also registered with _commands through AddCommand, while a few are only
 * created and wired. Archive notebook is routed through a small private handler. A selection
 * handler on NotebookThumbnailList keeps the print and delete-page commands' CanExecute and the
 * thumbnail nav bar's current page in step with the selection. InitializeCommands dereferences the
 * form's controls, so it can only run once they exist.
 */
using System;
using com.Quabenor.Desktop.Controllers.Commands;
using com.Quabenor.Desktop.Utilities.Commands;
using System.Windows.Forms;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Utilities;

namespace com.Quabenor.Desktop.Views
{
    partial class NotebookAndPageForm
    {
        internal partial class CommandController
        {
            /// <summary>
            /// This method is responsible for creating the command objects, adding them to the command
            /// manager as applicable, and most critically, hooking them up to their respective event
            /// handlers - this method specifically connects the command object's ExecuteEvent
            /// (handling the event on the command)
            /// </summary>
            private void InitializeCommands()
            {
                //Command Declarations:

                cmdUploadSessionFromTab = new UploadSessionFromTab(
                    new object[] { _form.btnUploadSession },
                    _form,
                    _form.SessionResultsList);
                // The session upload command gets SessionResultsList as its third argument, is
                // fired only by btnUploadSession, and is not passed to AddCommand.
                _form.btnUploadSession.Click += new EventHandler(cmdUploadSessionFromTab.ExecuteEvent);

                // One UploadPages instance serves fileUploadToolStripmenuItem, btnUploadPages and
                // uploadContextToolStripMenuItem alike, each subscribed below to the same
                // ExecuteEvent.
                CmdUploadPages = new UploadPages(
                    new object[] { _form.fileUploadToolStripmenuItem, _form.btnUploadPages, _form.uploadContextToolStripMenuItem}, 
                    _form);
                _form.fileUploadToolStripmenuItem.Click += new EventHandler(CmdUploadPages.ExecuteEvent);
                _form.btnUploadPages.Click += new EventHandler(CmdUploadPages.ExecuteEvent);
                _form.uploadContextToolStripMenuItem.Click += new EventHandler(CmdUploadPages.ExecuteEvent);

                CmdConvertToText = new ConvertToText(new object[] {_form.convertToTextToolStripMenuItem,_form.ConvertToTextBtn}, _form);

                //notebook and page command objects

                cmdArchiveNotebook = new ArchiveNotebook(
                    new object[] { _form.archiveNotebookToolStripmenuItem, _form.archiveNotebookContextToolStripMenuItem},
                    _form,
                    _form.NotebookLibraryList);
                // Archive is not subscribed directly: both items go through
                // archiveNotebookToolStripmenuItem_Click, which calls ExecuteEvent with _form as
                // the sender instead of the clicked item.
                _form.archiveNotebookToolStripmenuItem.Click += this.archiveNotebookToolStripmenuItem_Click;
                _form.archiveNotebookContextToolStripMenuItem.Click += this.archiveNotebookToolStripmenuItem_Click;
                _commands.AddCommand(cmdArchiveNotebook);

                cmdDeleteNotebook = new DeleteNotebook(
                    new object[] { _form.deleteNotebookToolStripmenuItem, _form.deleteNotebookToolStripMenuItem },
                    _form,
                    _form.NotebookLibraryList);
                // deleteNotebookToolStripmenuItem and deleteNotebookToolStripMenuItem differ only
                // in letter case and are two separate controls, each with its own subscription.
                _form.deleteNotebookToolStripmenuItem.Click += new EventHandler(cmdDeleteNotebook.ExecuteEvent);
                _form.deleteNotebookToolStripMenuItem.Click += new EventHandler(cmdDeleteNotebook.ExecuteEvent);
                _commands.AddCommand(cmdDeleteNotebook);

                cmdRenameNotebook = new RenameNotebook(
                    new object[] { _form.renameNotebookToolStripmenuItem, _form.RenameNotebookContextMenuToolStripMenuItem },
                    _form,
                    _form.NotebookLibraryList);
                _form.renameNotebookToolStripmenuItem.Click += new EventHandler(cmdRenameNotebook.ExecuteEvent);
                _form.RenameNotebookContextMenuToolStripMenuItem.Click += new EventHandler(cmdRenameNotebook.ExecuteEvent);
                _commands.AddCommand(cmdRenameNotebook);

                // cmdPrint's CanExecute is reset on every thumbnail selection change by
                // NotebookThumbnailList_SelectedIndexChanged.
                cmdPrint = new NonDottedPrint(
                    new object[] { _form.printToolStripmenuItem, _form.printContexttoolStripMenuItem },
                    _form);
                _form.printToolStripmenuItem.Click += new EventHandler(cmdPrint.ExecuteEvent);
                _form.printContexttoolStripMenuItem.Click += new EventHandler(cmdPrint.ExecuteEvent);
                _commands.AddCommand(cmdPrint);

                // Both copy commands get the same two menu items in their arrays, but their Click
                // handlers are attached further down to the separate with- and without-background
                // items.
                cmdCopyPageToClipboard = new CopyPageToClipboard(
                    new object[] { _form.copyToClipboardToolStripmenuItem, _form.copyClipboardContextToolStripMenuItem },
                    _form);
                _commands.AddCommand(cmdCopyPageToClipboard);

                cmdCopyPageToClipboardWithBackground = new CopyPageToClipboardWithBackground(
                    new object[] { _form.copyToClipboardToolStripmenuItem, _form.copyClipboardContextToolStripMenuItem },
                    _form);
                _commands.AddCommand(cmdCopyPageToClipboardWithBackground);

                cmdViewPageSource = new ViewPageSource(
                    new object[] { _form.viewPageSourceToolStripMenuItem, _form.fileViewPageSourceToolStripMenuItem },
                    _form);
                _commands.AddCommand(cmdViewPageSource);
                _form.viewPageSourceToolStripMenuItem.Click += new EventHandler(cmdViewPageSource.ExecuteEvent);
                _form.fileViewPageSourceToolStripMenuItem.Click += new EventHandler(cmdViewPageSource.ExecuteEvent);

                // The ...WithBackground items run cmdCopyPageToClipboardWithBackground and the
                // ...WithoutBackground items run cmdCopyPageToClipboard, from both the menu and
                // the context menu.
                _form.copyToClipboardWithBackgroundToolStripmenuItem.Click += new EventHandler(cmdCopyPageToClipboardWithBackground.ExecuteEvent);
                _form.copyToClipboardWithoutBackgroundToolStripmenuItem.Click += new EventHandler(cmdCopyPageToClipboard.ExecuteEvent);
                _form.copyWithBackgroundContextToolStripMenuItem.Click += new EventHandler(cmdCopyPageToClipboardWithBackground.ExecuteEvent);
                _form.copyWithoutBackgroundContextToolStripMenuItem.Click += new EventHandler(cmdCopyPageToClipboard.ExecuteEvent);

                // PrintableNotepadPrint, ImportNotebook and CreateVirtualNotebook receive
                // _form.Main_Form as their second argument rather than _form.
                cmdPrintableNotepadPrint = new PrintableNotepadPrint(
                    new object[] { _form.printableNotepadsToolStripmenuItem },
                    _form.Main_Form);
                _commands.AddCommand(cmdPrintableNotepadPrint);

                // AutoChangeCanExecuteOnBusy is set through the object initializer, right after
                // construction and before the command is registered.
                cmdImportNotebook = new ImportNotebook(
                    new object[] { _form.importNotebookToolStripMenuItem },
                    _form.Main_Form) { AutoChangeCanExecuteOnBusy = true };
                _commands.AddCommand(cmdImportNotebook);
                _form.importNotebookToolStripMenuItem.Click += new EventHandler(cmdImportNotebook.ExecuteEvent);

                // The drag-and-drop manager also calls this command's Execute directly when pages
                // are dropped on the create entry, and uses its return value as the new notebook's
                // ID.
                cmdCreateVirtualNotebook = new CreateVirtualNotebook(
                    new object[] { _form.CreateCustomNotebookMenuItem },
                    _form.Main_Form) { AutoChangeCanExecuteOnBusy = true };
                _commands.AddCommand(cmdCreateVirtualNotebook);

                _form.CreateCustomNotebookMenuItem.Click -= new EventHandler(cmdCreateVirtualNotebook.ExecuteEvent);
                _form.CreateCustomNotebookMenuItem.Click += new EventHandler(cmdCreateVirtualNotebook.ExecuteEvent);

                //Fast Ink Search Command
                cmdSearchInk = new SearchInk(_form,
                    new object[] { _form.txtSearchControl }) { AutoChangeCanExecuteOnBusy = false };
                // SearchInk takes the form first and the control array second, the reverse of the
                // other constructors, and has AutoChangeCanExecuteOnBusy set to false;
                // txtSearchControl gets no Click handler here.
                _commands.AddCommand(cmdSearchInk);

                // Every selection change on the thumbnail list runs
                // NotebookThumbnailList_SelectedIndexChanged below.
                _form.NotebookThumbnailList.SelectedIndexChanged += NotebookThumbnailList_SelectedIndexChanged;

                //Page and Notebook Viewing Commands

                cmdFirstPage = new FirstPage(
                    new object[] { _form.firstPageToolStripmenuItem, _form.singlePageNavBar.btnFirst, _form.thumbnailNavBar.btnFirst },
                    _form);

                // For first, next, previous and last page, only the two nav bar buttons are
                // subscribed here; the menu items in each array get no Click handler in this
                // method.
                _form.singlePageNavBar.btnFirst.Click += new EventHandler(cmdFirstPage.ExecuteEvent);
                _form.thumbnailNavBar.btnFirst.Click += new EventHandler(cmdFirstPage.ExecuteEvent);
                _commands.AddCommand(cmdFirstPage);

                cmdNextPage = new NextPage(
                    new object[] { _form.nextPageToolStripmenuItem, _form.singlePageNavBar.btnNext, _form.thumbnailNavBar.btnNext },
                    _form);

                _form.singlePageNavBar.btnNext.Click += new EventHandler(cmdNextPage.ExecuteEvent);
                _form.thumbnailNavBar.btnNext.Click += new EventHandler(cmdNextPage.ExecuteEvent);
                _commands.AddCommand(cmdNextPage);

                cmdPrevPage = new PrevPage(
                    new object[] { _form.previousPageToolStripmenuItem, _form.singlePageNavBar.btnPrev, _form.thumbnailNavBar.btnPrev }, _form);

                _form.singlePageNavBar.btnPrev.Click += new EventHandler(cmdPrevPage.ExecuteEvent);
                _form.thumbnailNavBar.btnPrev.Click += new EventHandler(cmdPrevPage.ExecuteEvent);
                _commands.AddCommand(cmdPrevPage);

                cmdLastPage = new LastPage(
                    new object[] { _form.lastPageToolStripmenuItem, _form.singlePageNavBar.btnLast, _form.thumbnailNavBar.btnLast }, _form);

                _form.singlePageNavBar.btnLast.Click += new EventHandler(cmdLastPage.ExecuteEvent);
                _form.thumbnailNavBar.btnLast.Click += new EventHandler(cmdLastPage.ExecuteEvent);
                _commands.AddCommand(cmdLastPage);

                cmdSinglePage = new SinglePage(
                    new object[] { _form.singlePageToolStripmenuItem, _form.thumbnailNavBar.btnSinglePage }, _form);

                // Only thumbnailNavBar.btnSinglePage is subscribed, and
                // singlePageToolStripmenuItem gets no handler here.
                _form.thumbnailNavBar.btnSinglePage.Click += new EventHandler(cmdSinglePage.ExecuteEvent);
                _commands.AddCommand(cmdSinglePage);

                cmdDeletePage = new DeletePage(
                    new object[] { this._form.fileDeletePageToolStripMenuItem, this._form.deletePagesToolStripMenuItem },
                    _form);
                // DeletePage gets no Click handler in this method; its CanExecute is toggled by
                // thumbnail selection.
                _commands.AddCommand(cmdDeletePage);

                cmdNotebookPage = new NotebookPage(
                    new object[] { _form.thumbnailsToolStripmenuItem, _form.singlePageNavBar.btnNotebookThumb, _form.thumbnailNavBar.btnNotebookThumb },
                    _form);
                // Of the three controls in the array, only singlePageNavBar.btnNotebookThumb gets
                // a Click handler here.
                _form.singlePageNavBar.btnNotebookThumb.Click += new EventHandler(cmdNotebookPage.ExecuteEvent);
                _commands.AddCommand(cmdNotebookPage);

                cmdExportPage = new ExportPage(
                    new object[] {this._form.fileExportToolStripmenuItem, this._form.exportPagesToolStripMenuItem },
                    _form);
                _commands.AddCommand(cmdExportPage);

                this.cmdAddPagesToCustom = new AddPagesToCustomNotebook(
                    new object[]
                                {
                                    _form.addToVirtualNotebookToolStripMenuItem,
                                    _form.addPagesToToolStripMenuItem,
                                    _form.addPagesToCustomFromTabSearchToolStripMenuItem1,
                                    _form.addPagesToCustomFromTabSessionToolStripMenuItem1
                                },
                    _form);


                // Each add-to-custom item has a source control put in its Tag before its handler
                // is attached: NotebookThumbnailList for the first two, searchResultsTab and
                // SessionResultsList for the tab items. The drag-and-drop manager calls this
                // command with explicit AddPagesToCustomNotebookArgs instead.
                _form.addToVirtualNotebookToolStripMenuItem.Tag = _form.NotebookThumbnailList;
                _form.addToVirtualNotebookToolStripMenuItem.Click += new EventHandler(cmdAddPagesToCustom.ExecuteEvent);
                
                _form.addPagesToToolStripMenuItem.Tag = _form.NotebookThumbnailList;
                _form.addPagesToToolStripMenuItem.Click += new EventHandler(cmdAddPagesToCustom.ExecuteEvent);

                _form.addPagesToCustomFromTabSearchToolStripMenuItem1.Tag = _form.searchResultsTab;
                _form.addPagesToCustomFromTabSearchToolStripMenuItem1.Click += new EventHandler(cmdAddPagesToCustom.ExecuteEvent);
                _form.addPagesToCustomFromTabSessionToolStripMenuItem1.Tag = _form.SessionResultsList;
                _form.addPagesToCustomFromTabSessionToolStripMenuItem1.Click += new EventHandler(cmdAddPagesToCustom.ExecuteEvent);
            }

            /// <summary>
            /// Shared Click handler for both archive items; it ignores sender and passes _form, so
            /// the command always sees the form as its sender.
            /// </summary>
            private void archiveNotebookToolStripmenuItem_Click(Object sender, EventArgs e)
            {
                cmdArchiveNotebook.ExecuteEvent(_form, e);
            }

            /// <summary>
            /// Recomputes command state from the current thumbnail selection each time it changes.
            /// </summary>
            void NotebookThumbnailList_SelectedIndexChanged(object sender, EventArgs e)
            {
                // Print and delete-page are enabled only while at least one thumbnail is selected;
                // with none selected both are disabled.
                cmdPrint.CanExecute = _form.NotebookThumbnailList.SelectedItems.Count > 0;
                if (_form.NotebookThumbnailList.SelectedItems.Count > 0)
                {
                    cmdDeletePage.CanExecute = true;
                }              
                else
                {
                    cmdDeletePage.CanExecute = false;
                }

                // CurrentPage takes the parsed Text only when exactly one item is selected and its
                // Text parses as an int: one item with Text "3" sets 3, while two selected items
                // or Text "x" give -1.
                int selectedRowIndex = 0;

                if (_form.NotebookThumbnailList.SelectedItems.Count == 1 &&
                    int.TryParse(_form.NotebookThumbnailList.SelectedItems[0].Text, out selectedRowIndex))
                {
                    _form.thumbnailNavBar.CurrentPage = selectedRowIndex;
                }
                else
                {
                    // -1 covers no selection, multiple selection and unparsable text alike.
                    _form.thumbnailNavBar.CurrentPage = -1;
                }

            }
        }
    }
}
