/*
 * Keeps a grid-bound list of recording rows in step with the recordings table. The list is rebuilt
 * on construction, after any recordings table update, on any recordings settings change, and when
 * SelectItems sets new pens. Each rebuild reads every row, filters by pen, sorts with the supplied
 * sorter, and refills the bound list on the grid's UI thread.
 */
using com.Quabenor.Desktop.CustomControls.DataControls;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.GeneralQueries;
using com.Quabenor.Desktop.Database.Engine.TableManagers.Core;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.DesktopSettings;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace com.Quabenor.Desktop.CustomControls.DataControls
{

    internal class RecordingsGridDataManager
    {
        #region Class Fields
        public BindingList<RecordingsGridDataItem> GridDataList
        {
            get { return _gridDataList; }
        }

        /// <summary>
        /// The grid binds to this instance. Its contents are cleared and refilled rather than the
        /// field being reassigned, so the binding stays attached.
        /// </summary>
        private BindingList<RecordingsGridDataItem> _gridDataList = new BindingList<RecordingsGridDataItem>();
        private List<long> _selectedPenIDList = new List<long>();
        #endregion

        #region Class Constructor

        /// <summary>
        /// _gridView and _gridViewSorter must be assigned before UpdateItems runs, because the
        /// rebuild uses both.
        /// </summary>
        public RecordingsGridDataManager(LSGridView gridView, RecordingsGridDataSorter gridViewSorter)
        {
            RecordingsTable.CreateInstance().TableAfterUpdate += RecordingsGridDataManager_TableAfterUpdate;
            _gridView = gridView;
            _gridViewSorter = gridViewSorter;

            UpdateItems();

            UserSettings.Instance.Recordings.PropertyChanged += Recordings_PropertyChanged;
        }

        /// <summary>
        /// Detaches from table updates so they stop rebuilding this list.
        /// </summary>
        public void Uninitialize()
        {
            RecordingsTable.CreateInstance().TableAfterUpdate -= RecordingsGridDataManager_TableAfterUpdate;
        }

        #endregion

        #region Events
        void RecordingsGridDataManager_TableAfterUpdate(AfterUpdateEventArguments<RecordingsModel> updateArguments)
        {
            UpdateItems();
        }

        #endregion

        #region Private Methods
        public void UpdateItems()
        {
            List<RecordingsGridDataItem> newGridDataList = new List<RecordingsGridDataItem>();
            List<RecordingsModel> databaseItems = GetAllDatabaseItems();
            foreach (RecordingsModel recording in databaseItems)
            {
                if (UserSettings.Instance.Recordings.ShowAllPens)
                {
                    RecordingsGridDataItem dataItem = new RecordingsGridDataItem(recording);
                    newGridDataList.Add(dataItem);
                }
                else if (_selectedPenIDList.Contains(recording.PenID) || recording.PenID == -1L || recording.PenID == -2L || !recording.OnPen)
                {
                    RecordingsGridDataItem dataItem = new RecordingsGridDataItem(recording);
                    newGridDataList.Add(dataItem);
                }
            }

            UpdateGridView(_gridViewSorter.Sort(newGridDataList));
        }

        private void UpdateGridView(List<RecordingsGridDataItem> newGridDataList)
        {
            // Table events may arrive on another thread. Invoke re-runs this method on the grid's
            // thread and blocks until it finishes.
            if (_gridView.InvokeRequired)
            {
                _gridView.Invoke(new MethodInvoker(delegate { UpdateGridView(newGridDataList); }));
                return;
            }
            lock (_gridDataList)
            {
                // Selection events are suppressed while the list is cleared and refilled, so the
                // grid does not react to each intermediate change.
                _gridView.IgnoreSelectionEvents = true;
                _gridDataList.Clear();
                foreach (RecordingsGridDataItem dataItem in newGridDataList)
                {
                    _gridDataList.Add(dataItem);
                }
                _gridView.IgnoreSelectionEvents = false;
            }
        }

        /// <summary>
        /// Replaces the pen filter and rebuilds at once. An empty list hides every on-pen recording
        /// with an ordinary PenID unless ShowAllPens is set.
        /// </summary>
        public void SelectItems(List<long> penIDList)
        {
            _selectedPenIDList = penIDList;
            UpdateItems();
        }

        /// <summary>
        /// Runs a select-all on the recordings table and copies the rows into a new list. Their
        /// order follows the result set, and sorting happens later in UpdateItems.
        /// </summary>
        private List<RecordingsModel> GetAllDatabaseItems()
        {
            List<RecordingsModel> itemList = new List<RecordingsModel>();
            RecordingsTable table = RecordingsTable.CreateInstance();
            com.Quabenor.Desktop.Database.Engine.QueryManagement.ResultSet<RecordingsModel> rawItemList = table.ExecuteQuery(new SingleTableSelectAll());
            List<RecordingsModel> outputList = new List<RecordingsModel>(rawItemList.Rows.Values);
            return outputList;
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Any recordings setting change, such as toggling ShowAllPens, triggers a full rebuild.
        /// </summary>
        void Recordings_PropertyChanged(object sender, SettingsBase.PropertyChangedEventArgs e)
        {
            UpdateItems();
        }
        #endregion

        #region Class Fields
        private LSGridView _gridView;
        private RecordingsGridDataSorter _gridViewSorter;
        #endregion
    }
}
