/*
 * Displays the download manager's items in a four-column grid, formats each row from the bound
 * item, and turns clicks on the update arrow, version link and status button into dialogs or
 * background downloads. Every column binds to the item's Instance property, so each cell's raw
 * value is the whole DownloadManagerGridDataItem and the CellFormatting handler chooses what to
 * draw. The formatters also store a ValueData object on each multi-view cell, and the click
 * handlers later read that stored view and button text to decide whether a click counts. Header
 * clicks change the shared sorter and ask the data manager to refresh; Initialize attaches those
 * handlers.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;
using com.Quabenor.Desktop.Controllers.WebStoreDownload;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Utilities.Helpers;
using com.Quabenor.Desktop.Utilities.Threads;
using com.Quabenor.Common.Controls.DataControls;
using com.Quabenor.Desktop.Resources.Art;
using com.Quabenor.Desktop.DesktopSettings;
using com.Quabenor.Common.Debugging;
using System.Drawing;

using com.Quabenor.Desktop.Resources.Strings;


namespace com.Quabenor.Desktop.CustomControls.DataControls
{
    using VersionHelper = com.Quabenor.Desktop.Utilities.Helpers.VersionHelper;
    public class DownloadManagerGridView : LSGridView
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DownloadManagerGridView() : base()
        {

            // The sorter field initializer has already run at this point, so the data manager
            // receives the same sorter instance that header clicks later change.
            _dataManager = new DownloadManagerGridDataManager(this, _dataSorter);
            
        }


        /// <summary>
        /// Initializes the DownloadManagerGridView
        /// </summary>
        public void Initialize()
        {
            // The data manager is set up before the sorter. The sorter starts on column None (-1),
            // so no header glyph is drawn and Sort leaves rows as they come until a header is
            // clicked.
            _dataManager.Initialize();

            // Initialize the grid data sorter
            _dataSorter.Initialize(this, (int)DownloadManagerGridDataSorter.ColumnIndex.None, SortOrder.Ascending);

            // Set the event handlers
            ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(DownloadManagerGridView_ColumnHeaderMouseClick);
            // After each binding pass the header arrows are set again from the sorter's current
            // column and order.
            DataBindingComplete += new DataGridViewBindingCompleteEventHandler(DownloadManagerGridView_DataBindingComplete);
        }
        
        /// <summary>
        /// Uninitializes the grid view by disconnecting event handlers
        /// </summary>
        public void Uninitialize()
        {
            // Only the data manager is uninitialized; the header and binding handlers attached in
            // Initialize stay attached.
            _dataManager.Uninitialize();
        }

        /// <summary>
        /// Initializes the columns for the data grid view
        /// </summary>
        protected override void InitColumns()
        {
            #region Update

            // add update column
            DataGridViewMultiColumn updateColumn = new DataGridViewMultiColumn();
            // Column names are the keys that the click and formatting switches test. The columns
            // are added in the order Update, Name, Version, Status to match the sorter's
            // ColumnIndex values.
            updateColumn.Name = "update";
            // Binding to Instance hands the whole item to the cell, which UpdateFormat then turns
            // into an image or empty text.
            updateColumn.DataPropertyName = "Instance";
            updateColumn.HeaderText = "";
            updateColumn.Width = 30;
            updateColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            updateColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            updateColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            updateColumn.ShowCursorViewTypeList.Add(DataGridViewMultiCell.ViewType.Image);

            Columns.Add(updateColumn);

            #endregion

            #region Name

            // add name column
            DataGridViewTextBoxColumn nameColumn = new DataGridViewTextBoxColumn();
            nameColumn.Name = "name";
            nameColumn.DataPropertyName = "Instance";
            nameColumn.HeaderText = Strings.DLMGR_COLUMN_NAME;
            nameColumn.MinimumWidth = 30;
            nameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            nameColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            nameColumn.SortMode = DataGridViewColumnSortMode.Automatic;

            Columns.Add(nameColumn);

            #endregion

            #region Version

            // add version column
            DataGridViewLinkColumn versionColumn = new DataGridViewLinkColumn();
            versionColumn.Name = "version";
            // A link column, so the version text appears clickable; a click opens the info dialog
            // through VersionClick.
            versionColumn.DataPropertyName = "Instance";
            versionColumn.HeaderText = Strings.APPMGR_COLUMN_VERSION;
            versionColumn.MinimumWidth = 100;
            versionColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            versionColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            versionColumn.SortMode = DataGridViewColumnSortMode.Automatic;

            Columns.Add(versionColumn);

            #endregion

            #region Status

            // add Status column
            DataGridViewMultiColumn statusColumn = new DataGridViewMultiColumn();
            statusColumn.Name = "status";
            statusColumn.DataPropertyName = "Instance";
            statusColumn.HeaderText = Strings.DLMGR_COLUMN_STATUS;
            statusColumn.MinimumWidth = 150;
            statusColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            statusColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            statusColumn.SortMode = DataGridViewColumnSortMode.Automatic;

            // set the cell properties
            statusColumn.CellProperties.ButtonCellProperties.NormalProperties.UseGradient = true;
            // The normal and hover button states each get their own gradient, while the disabled
            // and pressed states below use a flat color.
            statusColumn.CellProperties.ButtonCellProperties.NormalProperties.GradientStartColor = System.Drawing.Color.FromArgb(138, 168, 192);
            statusColumn.CellProperties.ButtonCellProperties.NormalProperties.GradientEndColor = System.Drawing.Color.FromArgb(127, 186, 217);

            statusColumn.CellProperties.ButtonCellProperties.HoverProperties.UseGradient = true;
            statusColumn.CellProperties.ButtonCellProperties.HoverProperties.GradientStartColor = System.Drawing.Color.FromArgb(46, 94, 137);
            statusColumn.CellProperties.ButtonCellProperties.HoverProperties.GradientEndColor = System.Drawing.Color.FromArgb(24, 130, 186);

            statusColumn.CellProperties.ButtonCellProperties.DisabledProperties.ButtonColor = System.Drawing.Color.LightGray;

            statusColumn.CellProperties.ButtonCellProperties.PressedProperties.ButtonColor = System.Drawing.Color.FromArgb(71, 118, 154);

            Columns.Add(statusColumn);

            #endregion
        }

        /// <summary>
        /// Initializes this data grid view's data with the download manager data list
        /// </summary>
        public override void InitData()
        {
            // remove event handler so that its not called when inserting data
            this.CellFormatting -= new DataGridViewCellFormattingEventHandler(DownloadManagerGridView_CellFormatting);
            // Removing the handlers before the re-add at the end keeps repeated InitData calls
            // from subscribing them more than once. It also stops formatting and click handling
            // while the data source is replaced.
            this.CellContentClick -= new DataGridViewCellEventHandler(DownloadManagerGridView_CellContentClick);

            // clear this control's data
            ClearData();

            // set the data to the download manager data list
            this.DataSource = _dataManager.GridDataList;

            // restablish the event handler
            this.CellFormatting += new DataGridViewCellFormattingEventHandler(DownloadManagerGridView_CellFormatting);
            this.CellContentClick += new DataGridViewCellEventHandler(DownloadManagerGridView_CellContentClick);
        }

        #region Private Members

        /// <summary>
        /// Created in the constructor with _dataSorter; its GridDataList becomes the grid's data
        /// source in InitData.
        /// </summary>
        private DownloadManagerGridDataManager _dataManager;
        /// <summary>
        /// Shared with the data manager; header clicks change its column and order.
        /// </summary>
        private DownloadManagerGridDataSorter _dataSorter = new DownloadManagerGridDataSorter();

        #endregion

        #region Private Events/Methods

        /// <summary>
        /// ChangeSort toggles the order when the same column is clicked again, and otherwise
        /// switches to that column in ascending order. The data manager, which holds the same
        /// sorter, then refreshes the rows.
        /// </summary>
        private void DownloadManagerGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // set the data sorter to use this column
            _dataSorter.ChangeSort(e.ColumnIndex);

            // tell the data manager to update the grid
            _dataManager.UpdateItems();
        }

        private void DownloadManagerGridView_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // Keeps the header arrows in step with the sorter after the grid rebinds.
            _dataSorter.UpdateSortGlyphs();
        }


        /// <summary>
        /// Clicked event handler
        /// only hit when the datagridview cells are clicked, not just the formatted parts of the cell
        /// so account for the whole cell
        /// </summary>
        private void DownloadManagerGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // validate
            if ((e.RowIndex < 0) || (e.RowIndex >= Rows.Count))
                return;


            // Header clicks are rejected above because their RowIndex is -1. The name column has
            // no click action and falls to the default case.
            switch (Columns[e.ColumnIndex].Name)
            {
                case "update":
                    {
                        // download update
                        UpdateClick(e);
                        break;
                    }
                
                case "version":
                    {
                        // update info
                        VersionClick(e);
                        break;
                    }
                
                case "status":
                    {
                        StatusClick(e);
                        break;
                    }
                    

                default:
                    break;
            }
        }

        private void UpdateClick(DataGridViewCellEventArgs e)
        {
            // The cell value is the row item because the column binds Instance; as yields null for
            // anything else, and the click is then ignored.
            DownloadManagerGridDataItem gridDataItem = Rows[e.RowIndex].Cells["update"].Value as DownloadManagerGridDataItem;
            if (gridDataItem != null)
            {
                // if we're hitting the icon, then prompt for download update
                DataGridViewMultiCell.ValueData valueData = ((DataGridViewMultiCell)Rows[e.RowIndex].Cells["update"]).CurrentValue;
                // Acts only when the cell currently shows the arrow image, that is when
                // UpdateFormat found a newer store version; clicks on an empty update cell do
                // nothing.
                if ((valueData != null) &&
                          (valueData.View == DataGridViewMultiCell.ViewType.Image))
                {
                    // The name and description are read here, on the UI thread, before the work
                    // moves to a pool thread.
                    string dialogName = gridDataItem.WebStoreDataItem.Name;
                    string dialogInfo = gridDataItem.WebStoreDataItem.Description;
                    CurrentCultureThreadPool.CultureQueueUserWorkItem(new WaitCallback(delegate(object obj)
                    {
                        UpdateAvailableDialog dlg = null;
                        // When the work item runs off the UI thread, the dialog is constructed
                        // there through Invoke; if no invoke was needed, it is created directly
                        // below.
                        if (this.InvokeRequired)
                        {
                            this.Invoke(new MethodInvoker(delegate()
                            {
                                dlg = new UpdateAvailableDialog(dialogName, dialogInfo, -1);
                            }));
                        }
                        if (dlg == null)
                        {
                            dlg = new UpdateAvailableDialog(dialogName, dialogInfo, -1);
                        }
                        // Show is called from the pool thread with the main form as owner, and its
                        // result is waited for. Only OK starts the download, which runs in yet
                        // another work item.
                        DialogResult result = dlg.Show(MainForm.Instance);
                        if (result == DialogResult.OK)
                        {
                            DownloadItemInThread(gridDataItem);
                        }
                    }));
                }  // end if (valueData != null)
            }  // end if (gridDataItem != null)
        }

        private void VersionClick(DataGridViewCellEventArgs e)
        {
            DownloadManagerGridDataItem gridDataItem = Rows[e.RowIndex].Cells["version"].Value as DownloadManagerGridDataItem;
            // Version clicks need an installed model, matching VersionFormat, which shows empty
            // text when the model is missing.
            if ((gridDataItem != null) && (gridDataItem.DownloadManagerModel != null))
            {
                string dialogName = gridDataItem.DownloadManagerModel.Name;
                string dialogInfo = gridDataItem.DownloadManagerModel.Description;
                // Same pattern as UpdateClick: the dialog is built on the UI thread when needed
                // and shown from a pool thread, here without checking its result.
                CurrentCultureThreadPool.CultureQueueUserWorkItem(new WaitCallback(delegate(object obj)
                {
                    UpdateInfoDialog dlg = null;

                    if (this.InvokeRequired)
                    {
                        this.Invoke(new MethodInvoker(delegate()
                        {
                            dlg = new UpdateInfoDialog(dialogName, dialogInfo);
                        }));
                    }
                    if (dlg == null)
                    {
                        dlg = new UpdateInfoDialog(dialogName, dialogInfo);
                    }
                    dlg.Show(MainForm.Instance);
                }));

            }  // end if (gridDataItem != null)
        }

        private void StatusClick(DataGridViewCellEventArgs e)
        {
            DownloadManagerGridDataItem gridDataItem = Rows[e.RowIndex].Cells["status"].Value as DownloadManagerGridDataItem;
            if (gridDataItem != null)
            {
                // cursor view type must be button
                DataGridViewMultiCell.ValueData valueData = ((DataGridViewMultiCell)Rows[e.RowIndex].Cells["status"]).CurrentValue;
                // Only a button view counts; a progress bar or status text in the cell ignores
                // clicks.
                if ((valueData != null) &&
                    (valueData.View == DataGridViewMultiCell.ViewType.Button))
                {
                    // which button?
                    if ((valueData.ButtonValues.ButtonText == Strings.DLMGR_COLUMN_STATUS_GETLATEST) ||
                        (valueData.ButtonValues.ButtonText == Strings.DLMGR_COLUMN_STATUS_DOWNLOAD))
                    {
                        // button must be enabled
                        if (valueData.ButtonValues.ButtonDisabled == false)
                        {
                            // Both button captions set by StatusFormat lead to the same download,
                            // and the disabled flag comes from the ValueData stored on the cell.
                            DownloadItemInThread(gridDataItem);
                        }  // if (valueData.ButtonValues.ButtonDisabled == false)
                    }  // if ((valueData.ButtonValues.ButtonText == DLMGR_COLUMN_STATUS_GETLATEST) ||
                }  // if ((valueData != null) &&
            }  // if (gridDataItem != null)
        }

        private void DownloadItemInThread(DownloadManagerGridDataItem gridDataItem)
        {
            // use a thread since downloading could take a little bit
            CurrentCultureThreadPool.CultureQueueUserWorkItem(new WaitCallback(delegate(object obj)
            {
                // Availability is checked again when the work item runs, so a row that stopped
                // being downloadable in the meantime is skipped.
                if ((gridDataItem.DownloadAvailable) || (gridDataItem.UpdateAvailable))
                {
                    // The auto-install setting is read when the download starts, not when the row
                    // was clicked.
                    bool autoInstallToPen = UserSettings.Instance.Smartpen.AutoInstallToPen;
                    // The store item's DownloadFileGUID identifies the file to fetch.
                    WebStoreDownloadController.DownloadItem(gridDataItem.WebStoreDataItem.DownloadFileGUID, autoInstallToPen);
                }
            }));
        }


        #region Data Formatting

        private void DownloadManagerGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Dispatches on the column names set in InitColumns. Each formatter replaces the bound
            // item with what the cell should show and sets FormattingApplied.
            switch (Columns[e.ColumnIndex].Name)
            {
                case "update":
                    {
                        UpdateFormat(e);
                        break;
                    }

                case "name":
                    {
                        NameFormat(e);
                        break;
                    }

                case "version":
                    {
                        VersionFormat(e);
                        break;
                    }

                case "status":
                    {
                        StatusFormat(e);
                        break;
                    }

                default:
                    break;
            }
        }


        private void UpdateFormat(DataGridViewCellFormattingEventArgs e)
        {
            // The bound value is the whole row item; a null value leaves the cell unformatted.
            DownloadManagerGridDataItem gridDataItem = (DownloadManagerGridDataItem)e.Value;
            if (gridDataItem != null)
            {
                // show the arrow if an update is available
                DataGridViewMultiCell.ValueData valueData = new DataGridViewMultiCell.ValueData();
                ((DataGridViewMultiCell)Rows[e.RowIndex].Cells[e.ColumnIndex]).CurrentValue = valueData;
                // The new ValueData was stored on the cell before being filled, so the object
                // UpdateClick reads later is the one filled below.
                if (gridDataItem.WebStoreDataItem != null)
                {
                    // Same rule as Comparer_Update: no installed model, or a store version newer
                    // than the installed one (Compare > 0), shows the down arrow.
                    if ((gridDataItem.DownloadManagerModel == null) ||
                        (VersionHelper.Compare(gridDataItem.WebStoreDataItem.DownloadVersion, gridDataItem.DownloadManagerModel.DownloadVersion) > 0))
                    {
                        valueData.ImageValues.Image = Art.ArrowDownBlue;
                        valueData.View = DataGridViewMultiCell.ViewType.Image;
                        e.Value = valueData;
                        e.FormattingApplied = true;
                        return;
                    }
                }
                
                // default
                valueData.TextValues.Text = "";
                // Otherwise the cell shows empty text, and UpdateClick ignores it because the view
                // is not Image.
                valueData.View = DataGridViewMultiCell.ViewType.Text;
                e.Value = valueData;
                e.FormattingApplied = true;
            }
           
            
        }

        private void NameFormat(DataGridViewCellFormattingEventArgs e)
        {
            DownloadManagerGridDataItem gridDataItem = (DownloadManagerGridDataItem)e.Value;
            if (gridDataItem != null)
            {
                // Only the name is shown, so the name cell carries no ValueData and has no click
                // behavior.
                e.Value = gridDataItem.Name;
                e.FormattingApplied = true;
            }
        }

        private void VersionFormat(DataGridViewCellFormattingEventArgs e)
        {
            DownloadManagerGridDataItem gridDataItem = (DownloadManagerGridDataItem)e.Value;
            if (gridDataItem != null)
            {
                if (gridDataItem.DownloadManagerModel != null)
                {
                    // The installed version is shown, not the store version, so an available
                    // update does not change this text.
                    e.Value = gridDataItem.DownloadManagerModel.DownloadVersion;
                }
                else
                {
                    // Without an installed model the version cell is blank, and VersionClick does
                    // nothing for that row.
                    e.Value = "";
                }
                e.FormattingApplied = true;
            }
        }

        private void StatusFormat(DataGridViewCellFormattingEventArgs e)
        {
            DownloadManagerGridDataItem gridDataItem = (DownloadManagerGridDataItem)e.Value;
            if (gridDataItem != null)
            {
                DataGridViewMultiCell.ValueData valueData = new DataGridViewMultiCell.ValueData();
                ((DataGridViewMultiCell)Rows[e.RowIndex].Cells[e.ColumnIndex]).CurrentValue = valueData;
                // The first matching state wins, in the order transferring, update, download,
                // pending, downloaded; Comparer_Status follows the same order.
                if (gridDataItem.Transferring)
                {
                    // The byte counts are cast to ulong for the progress bar.
                    valueData.ProgressBarValues.BytesCurrent = (ulong)gridDataItem.TransferBytesCurrent;
                    valueData.ProgressBarValues.BytesTotal = (ulong)gridDataItem.TransferBytesTotal;
                    valueData.View = DataGridViewMultiCell.ViewType.ProgressBar;
                    e.Value = valueData;
                    e.FormattingApplied = true;
                }  // if (gridDataItem.Transferring)
                else if (gridDataItem.UpdateAvailable)
                {
                    // The button captions set here are the texts StatusClick compares against, so
                    // a change to one of these strings affects both methods.
                    valueData.ButtonValues.ButtonText = Strings.DLMGR_COLUMN_STATUS_GETLATEST;
                    valueData.View = DataGridViewMultiCell.ViewType.Button;
                    e.Value = valueData;
                    e.FormattingApplied = true;
                }  // else if (gridDataItem.UpdateAvailable)
                else if (gridDataItem.DownloadAvailable)
                {
                    valueData.ButtonValues.ButtonText = Strings.DLMGR_COLUMN_STATUS_DOWNLOAD;
                    valueData.View = DataGridViewMultiCell.ViewType.Button;
                    e.Value = valueData;
                    e.FormattingApplied = true;
                }  // else if (gridDataItem.DownloadAvailable)
                else if (gridDataItem.DownloadPending)
                {
                    // Pending shows plain text, so StatusClick ignores clicks on it.
                    valueData.TextValues.Text = Strings.DLMGR_COLUMN_STATUS_PENDING;
                    valueData.View = DataGridViewMultiCell.ViewType.Text;
                    e.Value = valueData;
                    e.FormattingApplied = true;
                }  // else if (gridDataItem.DownloadPending)
                else
                {
                    // Any item with none of the states above is shown as downloaded.
                    valueData.TextValues.Text = Strings.DLMGR_COLUMN_STATUS_DOWNLOADED;
                    valueData.View = DataGridViewMultiCell.ViewType.Text;
                    e.Value = valueData;
                    e.FormattingApplied = true;
                }  // else
            }
        }

        #endregion Data Formatting

        #endregion Private Methods

    }
}
