using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.API;
using com.Quabenor.Desktop.API.Notebooks;
using com.Quabenor.Desktop.CustomControls;
using com.Quabenor.Desktop.Database;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Graphics;
using com.Quabenor.Desktop.Pen;
using com.Quabenor.Desktop.Plugins.DesktopPlugins;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.DesktopSettings;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Utilities.FileSystem;
using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Desktop.Views.Dialogs;
using com.Quabenor.Desktop.WebServices;
using com.Quabenor.Common.Controls;
using com.prilatro.gardetix.inksearch;

namespace com.Quabenor.Desktop.Views
{
    #region Thumbnail Tab Enhancements


    public partial class NotebookAndPageForm : BaseViewForm
    {
        private partial class NotebookTabManager
        {
            internal void NotebookLibraryList_ItemActivate(object sender, EventArgs e)
            {
                // user is selecting notebook in the library list
                ListView listView = (ListView)sender;
                if (listView.SelectedItems[0].Tag == null)
                {
                    // is a breaker, ignore it
                    return;
                }
                if (listView.SelectedItems[0].Tag is CustomNotebookCreateListItem)
                {
                    long? notebookID = (long?)_NotebookForm._commandController.cmdCreateVirtualNotebook.Execute(new WindowsCommandArguments(_NotebookForm.NotebookLibraryList, null));
                    if (notebookID == null)
                    {
                        // Something went wrong, back to the currently selected thing.
                        HighlightNotebook(_NotebookForm.CurrentViewManager.CurrentlyViewedNotebookID ?? -1);
                        return;
                    }

                    HighlightNotebook((long)notebookID);

                    _NotebookForm.SelectNotebook(notebookID);
                }
                else if (listView.SelectedItems.Count > 0)
                {
                    _lastViewedItem = new WeakReference(listView.SelectedItems[0], false);

                    _NotebookForm.SelectNotebook((long?)listView.SelectedItems[0].Tag);
                }
            }

            /// <summary>
            /// Sorts breakers first, then the create custom notebook item - otherwise this is a standard name comparison.
            /// </summary>
            private class ListViewOrderByNameSorter : IComparer
            {
                #region IComparer interface implementations
                public int Compare(object x, object y)
                {
                    ListViewItem xItem = (ListViewItem)x;
                    ListViewItem yItem = (ListViewItem)y;

                    if (xItem.Tag == null && yItem.Tag != null)
                        return -1;                          // Breakers before notebooks
                    if (xItem.Tag != null && yItem.Tag == null)
                        return 1;
                    if (xItem.Tag is CustomNotebookCreateListItem && !(yItem.Tag is CustomNotebookCreateListItem))
                        return -1;                          // Create custom notebook before notebooks
                    if (yItem.Tag is CustomNotebookCreateListItem && !(xItem.Tag is CustomNotebookCreateListItem))
                        return 1;

                    return xItem.Text.CompareTo(yItem.Text);
                }
                #endregion
            }

            /// <summary>
            /// Represents an item that is not a notebook at all; it's a link for creating a new custom notebook.
            /// </summary>
            internal class CustomNotebookCreateListItem
            {
            }
        }

        /// <summary>
        /// Manages what the dude is viewing and focused on
        /// </summary>
        internal class CurrentView
        {
            public DesktopThumbnailViewer DesktopThumbnailViewer;
            public DesktopPageViewer DesktopPageViewer;

            /// <summary>
            /// Modes for current view
            /// </summary>
            public enum ViewMode
            {
                /// <summary>
                /// Once viewing page, one page at a time
                /// </summary>
                Page,

                /// <summary>
                /// Notebook shown as thumbnails
                /// </summary>
                Notebook,
            }

            /// <summary>
            /// Signature of an event used to notify that the overall view mode has changed (i.e. the window itself is in notebook or page mode).
            /// </summary>
            public delegate void ViewModeChangeEvent(ViewMode oldViewMode, ViewMode newViewMode);

            /// <summary>
            /// Event used to notify that the overall view mode has changed (i.e. the window itself is in notebook or page mode).
            /// </summary>
            public event ViewModeChangeEvent ViewModeChange;

            /// <summary>
            /// Signature of an event used to notify that the notebook selected in the notebook view has changed.
            /// </summary>
            public delegate void NotebookViewNotebookChangedEvent(long? newNotebookID);

            /// <summary>
            /// Event used to notify that the notebook selected in the notebook view has changed.
            /// </summary>
            public event NotebookViewNotebookChangedEvent NotebookViewNotebookChanged;

            internal CurrentView(DesktopThumbnailViewer desktopThumbnailViewer, DesktopPageViewer desktopPageViewer)
            {
                //get our hand on the thumbnail and page viewers
                DesktopThumbnailViewer = desktopThumbnailViewer;
                DesktopThumbnailViewer.NotebookChanged += DesktopThumbnailViewer_NotebookChanged;
                DesktopPageViewer = desktopPageViewer;
            }

            /// <summary>
            /// Event used to notify that the notebook selected in the thumbnails view has changed.
            /// </summary>
            /// <param name="newNotebookID"></param>
            private void DesktopThumbnailViewer_NotebookChanged(long? newNotebookID)
            {
                // Notify that the notebook that was selected in the thumbnails viewer has changed
                DoNotebookViewNotebookChanged(newNotebookID);
            }

            /// <summary>
            /// Are we viewing a valid page.
            /// </summary>
            /// <returns></returns>
            public bool IsViewingValidPage()
            {
                if (DesktopPageViewer == null)
                {
                    return false;
                }

                return IsViewMode(ViewMode.Page) && (DesktopPageViewer.CurrentPageID != null) && (DesktopPageViewer.CurrentPageID != -1);
            }

            /// <summary>
            /// Are we viewing the specified page.
            /// </summary>
            /// <returns></returns>
            public bool IsViewingValidPage(long pageID)
            {
                if (DesktopPageViewer == null)
                {
                    return false;
                }

                return IsViewMode(ViewMode.Page) && (DesktopPageViewer.CurrentPageID != null) && (DesktopPageViewer.CurrentPageID == pageID);
            }

            /// <summary>
            /// Are we viewing a valid notebook in notebook view mode.
            /// </summary>
            /// <returns></returns>
            public bool IsViewingValidNotebook()
            {
                return IsViewMode(ViewMode.Notebook) && (CurrentlyViewedNotebookID != null) && (CurrentlyViewedNotebookID != -1);
            }

            /// <summary>
            /// Is the viewer in notebook view mode and showing the specified notebook thumbnails
            /// </summary>
            /// <param name="notebookID"></param>
            /// <returns></returns>
            public bool IsViewingNotebookThumbnails(long notebookID)
            {
                return (CurrentlyViewedNotebookID != null) &&
                       (notebookID == CurrentlyViewedNotebookID) &&
                       IsViewMode(ViewMode.Notebook);
            }

            /// <summary>
            /// Returns true if the top level window is in the mode passed.
            /// </summary>
            /// <param name="modeToCheck">Mode to check</param>
            /// <returns>True if the window is in the mode specified.</returns>
            public bool IsViewMode(ViewMode modeToCheck)
            {
                return _currentViewMode == modeToCheck;
            }

            /// <summary>
            /// Fire the notebook changed event.
            /// </summary>
            /// <param name="newNotebookID">New currently selected notebook</param>
            private void DoNotebookViewNotebookChanged(long? newNotebookID)
            {
                NotebookViewNotebookChangedEvent eventToFire = NotebookViewNotebookChanged;

                if (eventToFire != null)
                {
                    eventToFire(newNotebookID);
                }
            }

            /// <summary>
            /// Fire the view mode changed event.
            /// </summary>
            /// <param name="oldViewMode">Old view mode</param>
            /// <param name="newViewMode">New view mode</param>
            private void DoViewModeChange(ViewMode oldViewMode, ViewMode newViewMode)
            {
                ViewModeChangeEvent eventToFire = ViewModeChange;

                if (eventToFire != null)
                {
                    eventToFire(oldViewMode, newViewMode);
                }
            }

            /// <summary>
            /// Current view mode
            /// </summary>
            private ViewMode _currentViewMode;
            /// <summary>
            /// Mode of operation
            /// </summary>
            public ViewMode CurrentViewMode
            {
                get { return _currentViewMode; }
                set
                {
                    ViewMode oldViewMode = _currentViewMode;
                    _currentViewMode = value;
                    DoViewModeChange(oldViewMode, _currentViewMode);
                }
            }

            /// <summary>
            /// Get the currently viewed page id or null if in a different viewing mode
            /// </summary>
            public long? CurrentlyViewedPageID
            {
                get
                {
                    if (CurrentViewMode != ViewMode.Page)
                    {
                        return null;
                    }
                    return DesktopPageViewer.CurrentPageID;
                }
            }

            /// <summary>
            /// Get the key of the currently viewed notebook regardless of view mode
            /// </summary>
            public long? CurrentlyViewedNotebookID
            {
                get
                {
                    if (CurrentViewMode == ViewMode.Page)
                    {
                        return DesktopPageViewer.CurrentNotebookID;
                    }
                    return DesktopThumbnailViewer.CurrentNotebook;
                }
            }
        }

        /// <summary>
        /// Collection of all exporters to make available to the main form...no reason to be media specific at this level
        /// </summary>
        public class Exporters
        {
            private readonly NotebookAndPageForm _form;
            private const string LoggerExportCategory = "EXPORT";

            public Exporters(NotebookAndPageForm form)
            {
                _form = form;
                //setup all menu items to export as needed
                _form.toPDFToolStripMenuItem.Click += HandleMenuConvertToPDF;
                _form.fileExportToPdfToolStripmenuItem.Click += HandleMenuConvertToPDF;
                _form.toSVGToolStripMenuItem.Click += HandleMenuConvertToSVG;
                _form.toCToolStripMenuItem.Click += HandleMenuConvertToCS;
                _form.backupNotebookToolStripMenuItem.Click += HandleMenuConvertToAFD;
                _form.imageWithBackgroundToolStripMenuItem.Click += HandleMenuConvertToImageWithBackground;
                _form.imageWithoutBackgroundToolStripMenuItem.Click += HandleMenuConvertToImageWithoutBackground;
                _form.fileExportToImageWithBackgroundToolStripmenuItem.Click += HandleMenuConvertToImageWithBackground;
                _form.fileExportToImageWithoutBackgroundToolStripmenuItem.Click += HandleMenuConvertToImageWithoutBackground;
                _form.convertToTextToolStripMenuItem.Click += HandleMenuConvertToText;
                _form.ConvertToTextBtn.Click += HandleMenuConvertToText;
            }

            /// <summary>
            /// Show shared save file dialog (to let the user select which file to save) plus track the lastexportfolder
            /// </summary>
            /// <param name="destinationFile">In/out param that will contain the entire selected filename</param>
            /// <param name="fileExtension">file extension to save with</param>
            /// <param name="fileFilter">file filter (x.Y|*.Y) to clarify what will be used for selection</param>
            /// <param name="title">Title</param>
            /// <returns>DialogResult from the save file dialog</returns>
            private DialogResult ShowExportSingleFileDialog(ref string destinationFile, string fileExtension, string fileFilter, string title)
            {
                //try to support the 'last used export folder'
                if (!String.IsNullOrEmpty(UserSettings.Instance.SystemSettings.LastExportFolder) && Directory.Exists(UserSettings.Instance.SystemSettings.LastExportFolder))
                {
                    //if the user has the last used settings, replace the destination file with it
                    destinationFile = Path.Combine(UserSettings.Instance.SystemSettings.LastExportFolder, Path.GetFileName(destinationFile));
                }
                //always attempt to create the folder (i.e. all users have thiers- its just now they dont have to type it each time)
                //since windows handles the lacking directory case very badly
                try
                {
                    if (!Directory.Exists(Path.GetDirectoryName(destinationFile)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(destinationFile));
                    }
                }
                catch (Exception)
                {
                    //we need to just let it go since probably a permissions issue or something silly- what windows does is better than trying to enforce somehing different
                    Logger.LogCategory("Cant create default export folder '" + Path.GetDirectoryName(destinationFile) + "', allowing windows to decide", LoggerExportCategory);
                }
                //launch the save dialog now
                SaveFileDialog saveFileDialog = new SaveFileDialog()
                {
                    CreatePrompt = false,
                    OverwritePrompt = true,
                    AddExtension = true,
                    CheckPathExists = true,
                    DefaultExt = fileExtension,
                    DereferenceLinks = true,
                    Filter = fileFilter,
                    InitialDirectory = Path.GetDirectoryName(destinationFile),
                    FileName = Path.GetFileName(destinationFile),
                    SupportMultiDottedExtensions = true,
                    Title = title,
                    ValidateNames = true
                };
                DialogResult dialogResult = saveFileDialog.ShowDialog(_form);
                //assign the output filename (since it may not include the extension at all)
                destinationFile = saveFileDialog.FileName;

                //only store it if they didnt cancel it (so if they cancelled then the previous one will be used)
                if (dialogResult != DialogResult.Cancel)
                {
                    UserSettings.Instance.SystemSettings.LastExportFolder = Path.GetDirectoryName(destinationFile);
                }

                return dialogResult;
            }

            /// <summary>
            /// Get the set of pages to export from the notebook/page viewer
            /// </summary>
            /// <param name="pageNumbers"></param>
            /// <param name="notebook"></param>
            /// <returns>Pages selected to export from the notebook/page viewer</returns>
            private bool GetExportPagesAndNotebook(out List<long> pageNumbers, out Notebook notebook)
            {
                pageNumbers = new List<long>();
                notebook = null;
                if (_form.CurrentViewManager.IsViewingValidPage())
                {
                    //single page export- easier to do
                    if (_form.PageViewer.CurrentPageItem == null)
                    {
                        Logger.LogCategory("Export called in page view with no page being viewed, aborting", LoggerExportCategory);
                        return false;
                    }
                    notebook = NotebookTable.GetAPINotebook(_form.PageViewer.CurrentPageItem.NotebookID.Value);
                    pageNumbers.Add(_form.PageViewer.CurrentPageItem.PageNumber);
                }
                else
                {
                    //lets get all selected pages from the notebook thumbnails
                    if (!_form._desktopThumbnailViewer.CurrentNotebook.HasValue)
                    {
                        Logger.LogCategory("Export called in thumbnail view with no notebook being viewed, aborting", LoggerExportCategory);
                        return false;
                    }
                    notebook = NotebookTable.GetAPINotebook(_form._desktopThumbnailViewer.CurrentNotebook.Value);
                    foreach (ListViewItem selectedItem in _form.NotebookThumbnailList.SelectedItems)
                    {
                        DesktopListView.DesktopListViewItemData viewerPage = (DesktopListView.DesktopListViewItemData)selectedItem.Tag;
                        pageNumbers.Add(viewerPage.PageNumber);
                    }
                    if (pageNumbers.Count < 1)
                    {
                        //add all changed pages
                        foreach (Notebook.PageInstance page in notebook.ChangedPages)
                        {
                            pageNumbers.Add(page.PageNumber);
                        }
                    }
                    //make sure theyre in order
                    pageNumbers.Sort();
                }
                return true;
            }

            /// <summary>
            /// Get the name the exported file should be named as
            /// </summary>
            /// <param name="pageNumbers">Pagenumbers to export (assumed to already be sorted correctly)</param>
            /// <param name="baseFileOnly">T/F shortname</param>
            /// <param name="extension">the file extension to use</param>
            /// <returns>Name and path of the exported page</returns>
            private static string GetNameForExportFile(IList<long> pageNumbers, bool baseFileOnly, string extension, string notebookTitle)
            {
                string destinationFile;
                if (baseFileOnly)
                {
                    destinationFile = Paths.GetExportNotebookPageDataFullPath(notebookTitle, null, null, extension);
                }
                else
                {
                    if (pageNumbers.Count > 0)
                    {
                        destinationFile = Paths.GetExportNotebookPageDataFullPath(notebookTitle, pageNumbers[0], pageNumbers[pageNumbers.Count - 1], extension);
                    }
                    else
                    {
                        destinationFile = Paths.GetExportNotebookPageDataFullPath(notebookTitle, null, null, extension);
                    }
                }
                return destinationFile;
            }

            private bool GetExportPreRequisits(ref string destinationFile, out ExportData exportElement, string extension, string filter, string title, bool baseFileOnly, bool entireNotebook)
            {
                //always get the selection of pages to export from the thumbnailviewer/notebookviewer.
                if (!GetExportPagesAndNotebook(out List<long> pageNumbers, out Notebook notebook))
                {
                    exportElement = null;
                    return false;
                }
                //if entirenotebook, then always set the basefilename only escape so that it doesnt have the from-to extension appended
                if (entireNotebook)
                {
                    baseFileOnly = true;
                }
                //get the name of the file to be used for export if there wasnt one provided
                if (string.IsNullOrEmpty(destinationFile))
                {
                    destinationFile = GetNameForExportFile(pageNumbers, baseFileOnly, extension, notebook.Title);
                }
                exportElement = new ExportData(notebook, (Sessions)null, pageNumbers, default(ExportData.ExportType));
                return extension != null ? ShowExportSingleFileDialog(ref destinationFile, extension, filter, title) == DialogResult.OK : true;
            }

            private void ExportData(DataExporter exporter, string extension, string filter, string title, bool baseOnly)
            {
                string destinationFile = null; // transferred to show dialog, will be set there
                if (!GetExportPreRequisits(ref destinationFile, out ExportData exportElement, extension, filter, title, baseOnly, false))
                {
                    return;
                }
                try
                {
                    //report to the status controller each page that gets complete
                    exporter.ExportPageComplete += HandleExportPageCompleted;
                    //attach the failure handler that offers a retry
                    exporter.ExportFailed += HandleExportFailed;
                    //attach the started event to log and pass status to status controller
                    exporter.ExportStarted += HandleExportStarted;
                    //attach the finished event to log and pass status to status controller
                    exporter.ExportFinished += HandleExportFinished;
                    //launch the exporter now that all setup is done- may take a bit of time to return until it gets through the retry loop
                    exporter.Export(destinationFile, exportElement);
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex);
                    string errorMessage = string.Format(Strings.EXPORT_PAGES_ERROR, exporter.GetExportType());
                    Logger.LogCategory("!!!" + errorMessage, LoggerExportCategory);
                    //assume general error if we landed here
                    StandardDialog.Show(errorMessage, MessageBoxButtons.OK, _form, Strings.EXPORT_ERROR_TITLE);
                }
            }

            #region Menu/Button Handlers

            /// <summary>
            /// Convert to SVG File
            /// </summary>
            internal void HandleMenuConvertToSVG(object sender, EventArgs e)
            {
                ExportData(new SVGExporter(), ".SVG", string.Format(Strings.EXPORT_SVG_FILTERNAME + " {0}", "(*.SVG)|*.SVG"), Strings.EXPORT_SVG_DESCRIPTION, true);
            }

            /// <summary>
            /// Convert to C#
            /// </summary>
            internal void HandleMenuConvertToCS(object sender, EventArgs e)
            {
                ExportData(new CSharpExporter(), ".CS", string.Format(Strings.EXPORT_CS_FILTERNAME + " {0}", "(*.CS)|*.CS"), Strings.EXPORT_CSHARP_DESCRIPTION, true);
            }

            /// <summary>
            /// Convert to PDF
            /// </summary>
            internal void HandleMenuConvertToPDF(object sender, EventArgs e)
            {
                ExportData(new PDFExporter(), ".PDF", string.Format(Strings.EXPORT_PDF_FILTERNAME + " {0}", "(*.PDF)|*.PDF"), Strings.EXPORT_PDF_DESCRIPTION, false);
            }

            /// <summary>
            /// Backup to AFD
            /// </summary>
            internal void HandleMenuConvertToAFD(object sender, EventArgs e)
            {
                ExportData(new AFDExporter(), ".LSNB", string.Format(Strings.EXPORT_AFD_FILTERNAME + " {0}", "(*.LSNB)|*.LSNB"), Strings.EXPORT_AFD_DESCRIPTION, true);
            }

            /// <summary>
            /// Report successful export to the logger
            /// </summary>
            /// <param name="filename">Output filename</param>
            /// <param name="data">Element assocciated with the export</param>
            /// <param name="messageID">Messageid to clear since it is through now</param>
            /// <param name="exportType">Type of export so it can be cleared correctly from the status controller</param>
            private static void HandleExportFinished(string filename, ExportData data, string messageID, string exportType)
            {
                Logger.LogCategory("Finished exporting to file '" + filename + "'", LoggerExportCategory);
                //attach to a metrics (needs to know the exporttype so that it can increase the count correctly)
                MetricsTable.AddExportSuccess(exportType);
                //final clearing of the messageid since it is through since no more relevant updates will be on it
                MainForm.StatusController.StatusMessageService.ClearMessage(messageID);
            }

            /// <summary>
            /// Log and send status to the status controller
            /// </summary>
            /// <param name="filename">Output filename</param>
            /// <param name="data">Element assocciated with the export</param>
            /// <param name="messageID">Messageid to report status with to the status controller</param>
            /// <param name="exportType">Type of export so it can be reported correctly to the status controller</param>
            private static void HandleExportStarted(string filename, ExportData data, string messageID, string exportType)
            {
                Logger.LogCategory("Started exporting to file '" + filename + "'", LoggerExportCategory);
                //report that its getting started to the status controller
                MainForm.StatusController.StatusMessageService.AddMessage(messageID, string.Format(Strings.STATUS_EXPORT, data.Notebook.Title, exportType), 0, data.Pagenumbers.Count);
            }

            /// <summary>
            /// Its failed!
            /// </summary>
            /// <param name="data">Element that failed to be exported</param>
            /// <param name="exportType">Exporttype for use in popup and such</param>
            /// <param name="messageID">Messageid to clear from the status controller</param>
            /// <param name="error">Original exception, cleared here since the user is told via the popup</param>
            /// <param name="retry">T/F on retry or not- a messagebox is always shown at this time since otherwise its hard to back out</param>
            private void HandleExportFailed(ExportData data, string exportType, string messageID, ref Exception error, ref bool retry)
            {
                Logger.LogCategory("!!!Failed exporting to '" + exportType + "'", LoggerExportCategory);
                //show retry/cancel popup
                DialogResult dlgResult = StandardDialog.Show(string.Format(Strings.EXPORT_FILE_ERROR, exportType), MessageBoxButtons.RetryCancel, _form, Strings.EXPORT_ERROR_TITLE);
                //remove the error
                error = null;
                //retry if its retry
                retry = dlgResult == DialogResult.Retry;
                //clear it in case this is also retry (will add it again)
                MainForm.StatusController.StatusMessageService.ClearMessage(messageID);
            }

            /// <summary>
            /// Report if a page was completed for this notebook if its a multipage export
            /// </summary>
            /// <param name="data">Data assocciated</param>
            /// <param name="exportType">Type of export active</param>
            /// <param name="messageID">Active mssage id</param>
            /// <param name="pageNumber">Page completed</param>
            private static void HandleExportPageCompleted(ExportData data, string exportType, string messageID, int pageNumber)
            {
                //since we know its a multipage export if we get this, update the status controller percentages
                MainForm.StatusController.StatusMessageService.ChangeMessage(messageID, string.Format(Strings.STATUS_EXPORT, data.Notebook.Title, exportType), pageNumber, data.Pagenumbers.Count);
            }

            /// <summary>
            /// Export the image with the background to disk
            /// </summary>
            internal void HandleMenuConvertToImageWithBackground(object sender, EventArgs e)
            {
                ExportData(new ImageExporter() { PageImage = RenderPageImage(true)}, "", Strings.EXPORT_PAGEIMAGE_FILTER, Strings.EXPORT_PAGEIMAGE, false);
            }

            /// <summary>
            /// Export the image without the background to disk
            /// </summary>
            internal void HandleMenuConvertToImageWithoutBackground(object sender, EventArgs e)
            {
                ExportData(new ImageExporter() { PageImage = RenderPageImage(false) }, "", Strings.EXPORT_PAGEIMAGE_FILTER, Strings.EXPORT_PAGEIMAGE, false);
            }

            private Bitmap RenderPageImage(bool withBackground)
            {
                List<PageModel> selectedPages = _form.GetSelectedPages();
                if (selectedPages.Count > 0)
                {
                    return PageRenderingService.RenderPageToBitmap(selectedPages[0], withBackground);
                }

                return null;
            }

            /// <summary>
            /// Convert to GardeTix Text
            /// </summary>
            /// <param name="sender">who called it</param>
            /// <param name="e">not used</param>
            internal void HandleMenuConvertToText(object sender, EventArgs e)
            {
                ExportData(new GardeTixNotesExporter(), null, null, null, false);
            }

            #endregion
        }

        internal partial class CommandController
        {
            NotebookAndPageForm _form;

            private WindowsCommand cmdArchiveNotebook;
            /// <summary>
            /// A reusable container instance which holds commands which can be executed by this form.
            /// </summary>
            private readonly CommandInvoker _commands = new CommandInvoker();

            public WindowsCommand cmdPrint;
            public WindowsCommand cmdCopyPageToClipboard;
            public WindowsCommand cmdViewPageSource;
            public WindowsCommand cmdCopyPageToClipboardWithBackground;
            public WindowsCommand cmdPrintableNotepadPrint;
            private WindowsCommand cmdImportNotebook;
            private WindowsCommand cmdDeleteNotebook;
            private WindowsCommand cmdRenameNotebook;
            public WindowsCommand cmdCreateVirtualNotebook;
            private WindowsCommand cmdSearchInk;
            public WindowsCommand cmdFirstPage;
            public WindowsCommand cmdNextPage;
            public WindowsCommand cmdPrevPage;
            public WindowsCommand cmdLastPage;
            public WindowsCommand cmdSinglePage;
            public WindowsCommand cmdExportPage;
            public WindowsCommand cmdAddPagesToCustom;
            public WindowsCommand cmdDeletePage;
            public WindowsCommand cmdNotebookPage;
            public WindowsCommand cmdUploadSessionFromTab;
            public WindowsCommand CmdUploadPages;
            public WindowsCommand CmdConvertToText;

            public CommandController(NotebookAndPageForm form)
            {
                _form = form;
                InitializeCommands();
            }

            public object ExecuteCommand(string commandName)
            {
                return _commands.Execute(commandName);
            }

            public object ExecuteCommand(string commandName, WindowsCommandArguments args)
            {
                return _commands.Execute(commandName, args);
            }
        }
    }
    #endregion
}
