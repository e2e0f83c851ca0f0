/*
 * Displays recordings in a grid with one row per bound RecordingsGridDataItem. Each row's Tag is
 * set to its item during cell formatting, and the display text and icons come from that item plus
 * database lookups. Initialize hooks up the form's context menu, the static AudioService events
 * and the saved sort. InitData creates the data manager if needed, binds its list and re-attaches
 * the cell and key handlers. A header click re-sorts through the shared sorter, refreshes the
 * items and saves the sort. Selection is kept as a list of IDs, which DataBindingComplete uses to
 * reselect rows after a rebind.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using com.Quabenor.Common.Controls;
using com.Quabenor.Desktop.Controllers.Commands;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Resources.Art;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Utilities.Helpers;
using com.Quabenor.Desktop.Views;
using Bitmap = System.Drawing.Bitmap;
using Color = System.Drawing.Color;
using com.Quabenor.Desktop.Properties;
using Settings = com.Quabenor.Desktop.Properties.Settings;

#endregion

namespace com.Quabenor.Desktop.CustomControls.DataControls
{
    public class RecordingsGridView : LSGridView
    {
        #region Private Fields

        /// <summary>
        /// Created lazily by InitData or SelectItems and given the same _dataSorter instance, so
        /// its items follow the sorter's current column and direction; header clicks and
        /// Uninitialize dereference it, so one of those two must run first.
        /// </summary>
        private RecordingsGridDataManager _dataManager;
        private RecordingsGridDataSorter _dataSorter = new RecordingsGridDataSorter();
        /// <summary>
        /// Set only in Initialize; the context menu, the delete command and the page-viewer command
        /// all go through it, so those paths need Initialize to have run.
        /// </summary>
        private RecordingsForm _form;
        /// <summary>
        /// Together with _playing this mirrors AudioService: NowPlayingFormat compares each row's
        /// ID with this model's ID and picks the playing or paused icon from _playing.
        /// </summary>
        private RecordingsModel _playingRecordingsModel;
        private bool _playing;

        /// <summary>
        /// IDs rather than rows are kept, so the selection can be matched against new row objects
        /// after the grid is rebound.
        /// </summary>
        private readonly List<long> _selectedSessionIDList = new List<long>();

        #endregion

        #region Constructor

        public RecordingsGridView()
        { }

        #endregion

        #region Public Methods

        /// <summary>
        /// Must run after InitColumns has added the columns, because Columns["name"] is indexed
        /// below. The handlers attached to static AudioService events keep this grid referenced
        /// until Uninitialize removes them.
        /// </summary>
        public void Initialize(RecordingsForm form)
        {
            _form = form;
            ContextMenuStrip = _form.gridViewContextMenu;
            MultiSelect = true;
            ReadOnly = false; //false because we want to allow rename column to be edited but make others readonly
            // Every column is made read-only first and only "name" is reopened, so BeginEdit can
            // change nothing but the name cell even though the grid itself is editable.
            foreach (DataGridViewColumn column in Columns)
            {                
                column.ReadOnly = true;
            }
            Columns["name"].ReadOnly = false;

            // Seeds the state from the service so the now-playing icon is right before any audio
            // event arrives.
            _playingRecordingsModel = AudioService.CurrentRecordingModel;
            _playing = AudioService.Playing;
            AudioService.NewSessionLoaded += AudioService_NewSessionLoaded;
            AudioService.SessionStarted += AudioService_SessionStarted;
            AudioService.SessionStopped += AudioService_SessionStopped;
            // Restores the sort column and direction that the header click handler last saved to
            // Settings.
            _dataSorter.Initialize(this, Settings.Default.RecordingsGridView_SortColumn, Settings.Default.RecordingsGridView_SortDirection);            
            ColumnHeaderMouseClick += RecordingsGridView_ColumnHeaderMouseClick;
            DataBindingComplete += RecordingsGridView_DataBindingComplete;
            SelectionChanged += RecordingsGridView_SelectionChanged;
        }

        /// <summary>
        /// Returns the field itself, not a copy, so a caller holding it sees it rebuilt on each
        /// selection change.
        /// </summary>
        public List<long> SelectedSessionIDs
        {
            get { return _selectedSessionIDList; }
        }

        void RecordingsGridView_SelectionChanged(object sender, EventArgs e)
        {
            // While selection events are ignored the stored IDs are left unchanged.
            if (IgnoreSelectionEvents == true) return;

            _selectedSessionIDList.Clear();
            // Rows without a bound item add nothing; the cast of sender assumes the handler is
            // attached only to this grid.
            foreach (DataGridViewRow row in ((RecordingsGridView)sender).SelectedRows)
            {
                if (null != row.DataBoundItem)
                {
                    _selectedSessionIDList.Add(((RecordingsGridDataItem) row.DataBoundItem).ID);
                }
            }
        }

        /// <summary>
        /// After binding, every row is deselected, then each row whose Tag holds an item with an ID
        /// in the stored list is selected again. Rows whose Tag has not yet been set by
        /// CellFormatting cannot match.
        /// </summary>
        void RecordingsGridView_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            RecordingsGridView grid = (RecordingsGridView)sender;
            foreach (DataGridViewRow row in grid.SelectedRows)
            {
                row.Selected = false;
            }
            foreach (DataGridViewRow row in grid.Rows)
            {
                if(null != row.Tag && _selectedSessionIDList.Contains(((RecordingsGridDataItem) row.Tag).ID))
                {
                    row.Selected = true;
                }
            }
            _dataSorter.UpdateSortGlyphs();
        }

        void RecordingsGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // The sorter is changed first so that UpdateItems orders by the new column; the
            // settings are written afterwards so the saved values match what is shown.
            _dataSorter.ChangeSort(e.ColumnIndex);
            _dataManager.UpdateItems();
            Settings.Default.RecordingsGridView_SortColumn = _dataSorter.SortColumnIndex;
            Settings.Default.RecordingsGridView_SortDirection = _dataSorter.SortOrder;
            Settings.Default.Save();

        }

        void AudioService_SessionStarted(object sender, AudioService.SessionStartedEventArgs e)
        {
            _playing = true;
            // Invalidate repaints the grid, which raises CellFormatting again and so redraws the
            // now-playing icons with the new state.
            Invalidate();
        }

        void AudioService_SessionStopped(object sender, AudioService.SessionStoppedEventArgs e)
        {
            _playing = false;
            Invalidate();
        }

        void AudioService_NewSessionLoaded(object sender, AudioService.NewSessionLoadedEventArgs e)
        {
            _playingRecordingsModel = e.Model;
            Invalidate();
        }

        /// <summary>
        /// Removes the same handlers that Initialize added; _dataManager must exist by now.
        /// </summary>
        public void Uninitialize()
        {
            AudioService.NewSessionLoaded -= AudioService_NewSessionLoaded;
            AudioService.SessionStarted -= AudioService_SessionStarted;
            AudioService.SessionStopped -= AudioService_SessionStopped;
            _dataManager.Uninitialize();
        }

        internal void RenameSelectedSession()
        {
            // Makes the name cell of the first row in SelectedRows current and opens it for
            // editing; the edit is saved by the CellEndEdit handler.
            if (SelectedRows.Count > 0)
            {
                CurrentCell = SelectedRows[0].Cells["name"];
                BeginEdit(true);
            }
        }

        #endregion

        #region Overrides

        public void AddMenuHandler(ToolStripMenuItem menuItem)
        {
            // Menu items are matched by their localized text, so an item whose text differs from
            // the resource string gets no handler. Each call adds another Click handler, so wiring
            // the same item twice runs the action twice.
            if (menuItem.Text == Strings.SESSION_CONTEXT_RENAMERECORDING.ToString())
            {
                menuItem.Click += (a, b) =>
                                  {
                                      RenameSelectedSession();
                                  };
            }
            else if (menuItem.Text == Strings.SESSION_CONTEXT_PLAYRECORDING.ToString())
            {
                menuItem.Click += (a, b) => PlayClipForSelectedRow();
            }
        }

        protected override void InitColumns()
        {
            // colIndex follows the position of each new column so that Columns[colIndex] addresses
            // the text column just added by name. Every column except "name" binds to "Instance",
            // so CellFormatting receives a value that the format methods test for
            // RecordingsGridDataItem before turning it into text or an icon.
            var colIndex = 0;

            // "nowPlaying"
            var nowPlayingCol = new DataGridViewImageColumn();
            nowPlayingCol.Name = "nowPlaying";
            nowPlayingCol.DataPropertyName = "Instance";
            nowPlayingCol.HeaderText = "";
            nowPlayingCol.Width = 30;
            nowPlayingCol.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            nowPlayingCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            nowPlayingCol.SortMode = DataGridViewColumnSortMode.Automatic;
            Columns.Add(nowPlayingCol);
            // After the two image columns colIndex is 2, which is where "name" is added.
            colIndex++;

            // "viewPages"
            var viewPagesCol = new DataGridViewImageColumn();
            viewPagesCol.Name = "viewPages";
            viewPagesCol.DataPropertyName = "Instance";
            viewPagesCol.HeaderText = Strings.SESSION_COLUMN_VIEWPAGES;
            viewPagesCol.MinimumWidth = 30;
            viewPagesCol.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            viewPagesCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            viewPagesCol.SortMode = DataGridViewColumnSortMode.Automatic;
            Columns.Add(viewPagesCol);
            colIndex++;

            // "name"
            Columns.Add("name", Strings.SESSION_COLUMN_NAME);
            Columns[colIndex].DataPropertyName = "Name";
            Columns[colIndex].MinimumWidth = 80;
            Columns[colIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            colIndex++;

            // "duration"
            Columns.Add("duration", Strings.SESSION_COLUMN_DURATION);
            Columns[colIndex].DataPropertyName = "Instance";
            Columns[colIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            colIndex++;

            // "modified"
            Columns.Add("modified", Strings.SESSION_COLUMN_MODIFIED);
            Columns[colIndex].DataPropertyName = "Instance";
            Columns[colIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            colIndex++;

            // "size"
            Columns.Add("size", Strings.SESSION_COLUMN_SIZE);
            Columns[colIndex].DataPropertyName = "Instance";
            Columns[colIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            colIndex++;

            // "status"
            Columns.Add("status", Strings.SESSION_COLUMN_STATUS);
            Columns[colIndex].DataPropertyName = "Instance";
            Columns[colIndex].MinimumWidth = 30;
            Columns[colIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            Columns[colIndex].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            Columns[colIndex].SortMode = DataGridViewColumnSortMode.Automatic;
        }

        public override void InitData()
        {
            // Reuses a manager already made by SelectItems instead of replacing it.
            _dataManager = _dataManager ?? new RecordingsGridDataManager(this, _dataSorter);

            // Handlers are detached before the rebind and attached again after it, so repeated
            // InitData calls do not stack duplicate handlers, and ClearData and the DataSource
            // change run without them. Removing a handler that is not attached does nothing.
            CellFormatting -= RecordingsGridView_CellFormatting;
            CellContentClick -= RecordingsGridView_CellContentClick;
            CellDoubleClick -= RecordingsGridView_CellContentDoubleClick;
            MouseDown -= RecordingsGridView_MouseDown;
            CellEndEdit -= RecordingsGridView_CellEndEdit;
            KeyPress -= RecordingsGridView_KeyPress;
            UserDeletingRow -= RecordingsGridView_UserDeletingRow;

            AllowUserToAddRows = false;
            // Built-in row deletion is allowed, but UserDeletingRow always cancels it, so rows
            // leave only through the delete command and a later rebind.
            AllowUserToDeleteRows = true;
            ClearData();
            DataSource = _dataManager.GridDataList;

            UserDeletingRow += RecordingsGridView_UserDeletingRow;
            KeyPress += RecordingsGridView_KeyPress;
            CellFormatting += RecordingsGridView_CellFormatting;
            CellContentClick += RecordingsGridView_CellContentClick;
            CellDoubleClick += RecordingsGridView_CellContentDoubleClick;
            MouseDown += RecordingsGridView_MouseDown;
            CellEndEdit += RecordingsGridView_CellEndEdit;
        }

        private void RecordingsGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // The empty check below returns early, so an empty or whitespace-only name is never
            // saved.
            string newName = (string)Rows[e.RowIndex].Cells["name"].Value;//get new name

            //if new name is empty, do nothing
            if (string.IsNullOrEmpty(newName) || newName.Trim().Length < 1)
            {
                return;
            }

            //get previous name
            RecordingsGridDataItem item = (RecordingsGridDataItem)Rows[e.RowIndex].Tag;
            // The stored name is read fresh from the table, so an edit that leaves the name
            // unchanged writes nothing, and a recording that is no longer found is skipped.
            RecordingsModel recording = RecordingsTable.CreateInstance().GetRow(item.ID);

            //if previous name is different from new name, update the name
            if (recording != null && recording.Name != newName)
            {
                recording.Name = newName;//update the name
                BeginInvoke((MethodInvoker)(() => RecordingsTable.CreateInstance().UpdateItem(recording)));//after EndEdit: its refill would leave Mono's grid with no current cell mid-EndEdit
            }
        }

        void RecordingsGridView_MouseDown(object sender, MouseEventArgs e)
        {
        }

        void RecordingsGridView_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Index -1 is the header row. The clip played is the first row in SelectedRows, not
            // the row at e.RowIndex.
            if (e.RowIndex >= 0)
            {
                PlayClipForSelectedRow();
            }
        }

        void RecordingsGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Only clicks in the "viewPages" column open the page viewer, which is passed the
            // recording ID through the form's command controller.
            if (e.RowIndex >= 0 && e.RowIndex < Rows.Count && e.ColumnIndex == Rows[e.RowIndex].Cells["viewPages"].ColumnIndex)
            {
                var dataItem = (RecordingsGridDataItem)Rows[e.RowIndex].Tag;
                _form._commandController.ExecuteCommand(ViewSessionInPageViewer.CommandName, new WindowsCommandArguments(this, new ViewSessionInPageViewer.ViewSessionInPageViewerEventArgs(dataItem.ID)));
            }
        }

        /// <summary>
        /// Return the selected grid row.  Null if no rows are selected.
        /// </summary>
        /// <returns></returns>
        private DataGridViewRow GetSelectedRow()
        {
            if (SelectedRows.Count > 0)
            {
                return SelectedRows[0];
            }
            return null;
        }


        /// <summary>
        /// Get the grid data item for the first selected row.
        /// </summary>
        /// <returns></returns>
        internal RecordingsGridDataItem GetSelectedGridDataItem()
        {
            // A selected row whose Tag has not yet been set by CellFormatting yields null here.
            if (SelectedRows.Count > 0)
            {
                return (RecordingsGridDataItem)SelectedRows[0].Tag;
            }
            return null;
        }

        /// <summary>
        /// Get the list of all selected grid data items.
        /// </summary>
        /// <returns>List<GridDataItem></returns>
        internal List<RecordingsGridDataItem> GetSelectedGridDataItems()
        {
            // One entry per selected row in SelectedRows order; a row whose Tag has not yet been
            // set adds a null entry.
            var dataItems = new List<RecordingsGridDataItem>();
            if (SelectedRows.Count > 0)
            {
                for (var i = 0; i < SelectedRows.Count; i++)
				{
				    dataItems.Add((RecordingsGridDataItem)SelectedRows[i].Tag);
				}
            }
            return dataItems;
        }

        /// <summary>
        /// Return grid data item in a row.
        /// </summary>
        /// <param name="row">DataGridViewRow</param>
        /// <returns></returns>
        private RecordingsGridDataItem GetGridDataItemForRow(DataGridViewRow row)
        {
            return (RecordingsGridDataItem)row.Tag;
        }

        private void PlayClipForSelectedRow()
        {
            if (SelectedRows.Count > 0)
            {
                var dataItem = (RecordingsGridDataItem)SelectedRows[0].Tag;

                // The recording is read again by ID so AudioService gets the stored model; if none
                // is found, nothing plays.
                var manager = RecordingsTable.CreateInstance();

                var recordingsModel = manager.GetRow(dataItem.ID);

                if (null != recordingsModel)
                {
                    AudioService.PlayClip(recordingsModel);
                }
            }
        }
    
        public void SelectItems(List<long> penDatabaseIDList)
        {
            // Creating the manager here lets selection be requested before InitData has bound the
            // grid; InitData then keeps this instance.
            if (_dataManager == null)
                _dataManager = new RecordingsGridDataManager(this, _dataSorter);

            _dataManager.SelectItems(penDatabaseIDList);
        }

        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            // The delete command runs, and the key still goes to the base handler; any built-in
            // row deletion it starts is cancelled by UserDeletingRow.
            if (e.KeyCode == Keys.Delete)
            {
                DeleteSelectedRows();
                
            }

            return base.ProcessDataGridViewKey(e);
        }

        #endregion

		#region Designer generated code

		private void InitializeComponent()
		{
			((ISupportInitialize)(this)).BeginInit();
			SuspendLayout();
			// 
			// RecordingsGridView
			// 
			((ISupportInitialize)(this)).EndInit();
			ResumeLayout(false);

		}

		#endregion

		#region Private Methods

        private void DeleteSelectedRows()
        {
            // The command is cast to BaseCommand<WindowsCommandArguments, object> to read
            // CanExecute; a command registered under this name with another type makes the cast
            // throw InvalidCastException.
            if (((BaseCommand<WindowsCommandArguments, object>)_form._commandController.Commands.GetCommand(RemoveRecordingFromLD.CommandName)).CanExecute)
            {
                _form._commandController.ExecuteCommand(RemoveRecordingFromLD.CommandName, new WindowsCommandArguments(this, null));
            }
        }

        void RecordingsGridView_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\u007f') // DEL; the Delete key goes through ProcessDataGridViewKey
            {
                DeleteSelectedRows();
            }
        }

        void RecordingsGridView_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            // Always cancelled, so the grid never removes a bound row on its own.
            e.Cancel = true;
        }

        void RecordingsGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.Value is RecordingsGridDataItem)
            {
                // This is where each row's Tag is set to its item, the first time one of its cells
                // is formatted. The rename, click and selection-item methods all read the Tag.
                Rows[e.RowIndex].Tag = e.Value;
            }

            // Dispatches by column name; each format method checks the name again and applies
            // formatting only when the value is a RecordingsGridDataItem.
            switch (Columns[e.ColumnIndex].Name)
            {
                case "viewPages":
                    ViewPagesFormat(e);
                    break;
                case "nowPlaying":
                    NowPlayingFormat(e);
                    break;
                case "name":
                    NameFormat(e);
                    break;
                case "duration":
                    DurationFormat(e);
                    break;
                case "modified":
                    ModifiedFormat(e);
                    break;
                case "size":
                    SizeFormat(e);
                    break;
                case "status":
                    StatusFormat(e);
                    break;
            }
        }

        void ViewPagesFormat(DataGridViewCellFormattingEventArgs e)
        {
            if (Columns[e.ColumnIndex].Name == "viewPages")
            {
                var dataItem = e.Value as RecordingsGridDataItem;
                if (dataItem != null)
                {
                    // A table lookup runs for every formatted cell in this column. A recording
                    // with at least one page gets the active icon; otherwise a 1×1 bitmap is shown
                    // instead of an empty image.
                    var manager = RecordingsTable.CreateInstance();

                    var recordingsModel = manager.GetRow(dataItem.ID);

                    if (null != recordingsModel && null != recordingsModel.Pages && recordingsModel.Pages.Count > 0)
                    {
                        e.Value = Art.PageViewerActive;
                    }
                    else
                    {
                        e.Value = new Bitmap(1, 1);
                    }
                    // FormattingApplied tells the grid to use e.Value as given, without its own
                    // conversion.
                    e.FormattingApplied = true;
                }
            }
        }

        void NowPlayingFormat(DataGridViewCellFormattingEventArgs e)
        {
            if (Columns[e.ColumnIndex].Name == "nowPlaying")
            {
                var dataItem = e.Value as RecordingsGridDataItem;
                if (dataItem != null)
                {
                    // For example, if the loaded model has ID 12, row 12 shows the playing icon
                    // while _playing is true and the paused icon when it is false; every other row
                    // gets a blank 1×1 bitmap.
                    if (_playingRecordingsModel != null && dataItem.ID == _playingRecordingsModel.ID)
                    {
                        if (_playing)
                        {
                            e.Value = Art.AudioPlaying;
                        }
                        else
                        {
                            e.Value = Art.AudioPaused;
                        }
                    }
                    else
                    {
                        e.Value = new Bitmap(1, 1);
                    }
                    e.FormattingApplied = true;
                }
            }
        }

        void NameFormat(DataGridViewCellFormattingEventArgs e)
        {
           
        }

        void DurationFormat(DataGridViewCellFormattingEventArgs e)
        {
            if (Columns[e.ColumnIndex].Name == "duration")
            {
                var dataItem = e.Value as RecordingsGridDataItem;
                if (dataItem != null)
                {
                    // Duration is passed in milliseconds, for example 3,725,000 gives "01:02:05"
                    // when the time separator is ":".
                    e.Value = MillisecondsToHMS(dataItem.Duration);
                    e.FormattingApplied = true;
                }
            }
        }

        void ModifiedFormat(DataGridViewCellFormattingEventArgs e)
        {
            if (Columns[e.ColumnIndex].Name == "modified")
            {
                var dataItem = e.Value as RecordingsGridDataItem;
                if (dataItem != null)
                {
                    String result;
                    try
                    {
                        // Uses the "d" and "t" standard short date and time formats of the UI
                        // culture. If that throws NotSupportedException, the fallback builds the
                        // same pair from CurrentCulture's short patterns.
                        result = dataItem.DateModified.ToString("d", Thread.CurrentThread.CurrentUICulture) + " " +
                                 dataItem.DateModified.ToString("t", Thread.CurrentThread.CurrentUICulture);
                    }
                    catch (NotSupportedException)
                    {
                        result = string.Format("{0} {1}", 
                            dataItem.DateModified.ToString(Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern), 
                            dataItem.DateModified.ToString(Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortTimePattern));
                    }
                    e.Value = result;
                    e.FormattingApplied = true;
                }
            }
        }

        void SizeFormat(DataGridViewCellFormattingEventArgs e)
        {
            if (Columns[e.ColumnIndex].Name == "size")
            {
                var dataItem = e.Value as RecordingsGridDataItem;
                if (dataItem != null)
                {
                    e.Value = dataItem.Size.FormatBytes();
                    e.FormattingApplied = true;
                }
            }
        }

        void StatusFormat(DataGridViewCellFormattingEventArgs e)
        {
            if (Columns[e.ColumnIndex].Name == "status")
            {
                var dataItem = e.Value as RecordingsGridDataItem;
                if (dataItem != null)
                {
                    // -1 and -2 are pen ID values that mean imported and archived. Any other ID is
                    // looked up: if the pen exists and the recording is marked OnPen, the pen's
                    // name is shown, otherwise archived. For example, PenID 7 with the pen found
                    // and OnPen false shows the archived text.
                    if (dataItem.PenID == -1L)
                    {
                        e.Value = Strings.SESSIONVIEW_ONPENVALUE_IMPORTED;
                    }
                    else if (dataItem.PenID == -2L)
                    {
                        e.Value = Strings.SESSIONVIEW_ONPENVALUE_ARCHIVED;
                    }
                    else
                    {
                        var penTable = PenTable.CreateInstance();
                        var pen = penTable.GetRow(dataItem.PenID);
                        if (pen != null)
                        {
                            var recordingsTable = RecordingsTable.CreateInstance();
                            var session = recordingsTable.GetRow(dataItem.ID);
                            e.Value = session.OnPen ? pen.Name : Strings.SESSIONVIEW_ONPENVALUE_ARCHIVED;
                        }
                        else
                        {
                            e.Value = Strings.SESSIONVIEW_ONPENVALUE_ARCHIVED;
                        }
                    }
                    e.FormattingApplied = true;
                }
            }
        }

        static string MillisecondsToHMS(long milliseconds)
        {
            // Uses only the Hours, Minutes and Seconds parts of the TimeSpan, so whole days are
            // left out: 90,000,000 ms is 1 day 1 hour and formats as "01:00:00".
            var t = TimeSpan.FromMilliseconds(milliseconds);

            try
            {
                // {0} is the separator and {1} to {3} are the two-digit hours, minutes and
                // seconds.
                return String.Format("{1:00}{0}{2:00}{0}{3:00}", CultureInfo.CurrentUICulture.DateTimeFormat.TimeSeparator,
                                     t.Hours, t.Minutes, t.Seconds);
            }
            catch (Exception)
            {
                // If reading the UI culture's separator throws, the same layout is built with ":".
                return String.Format("{1:00}{0}{2:00}{0}{3:00}", ":", t.Hours, t.Minutes, t.Seconds);
            } 
        }
        #endregion
    }
}
