/*
 * Lists groups of items for the selected pen, with their version, size, on-pen state and transfer
 * progress, and lets the user install, update or remove each group. Rows come from the data
 * manager's GridDataList, and every column binds to the same row item. CellFormatting turns that
 * item into a per-column ValueData (text, image, button or progress bar) and stores it on the
 * cell. CellContentClick reads that stored view back to decide what a click means, then shows
 * dialogs and calls the installer controller on a culture-preserving thread pool. The expected
 * order is construction, then Initialize (data manager, sorter, event hooks), then InitData to
 * bind; header clicks re-sort through the shared sorter and the data manager.
 */
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Resources.Art;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Utilities.Helpers;
using com.Quabenor.Desktop.WebServices;
using System.Windows.Forms;
using CommonControls = com.Quabenor.Common.Controls.DataControls;
using ValueData = com.Quabenor.Common.Controls.DataControls.DataGridViewMultiCell.ValueData;
using ViewType = com.Quabenor.Common.Controls.DataControls.DataGridViewMultiCell.ViewType;
using System.Threading;

namespace com.Quabenor.Desktop.CustomControls.DataControls
{
    using VersionHelper = com.Quabenor.Desktop.Utilities.Helpers.VersionHelper;
    /// <summary>
    /// This class is used in the ApplicationManager View
    /// </summary>
    public class ApplicationManagerGridView : LSGridView
    {
        /// <summary>
        /// Button style for the transfer column's Add button. InitializeFormatProperties builds it,
        /// and TransferFormat assigns it to a cell each time that cell shows Add. It stays null
        /// until InitColumns has run.
        /// </summary>
        private CommonControls.DataGridViewMultiColumn.ButtonCellPropertiesType AddButtonProperties;
        /// <summary>
        /// Style for the Remove button. It shares the hover gradient and disabled look of the Add
        /// style and differs only in its normal gradient and pressed color.
        /// </summary>
        private CommonControls.DataGridViewMultiColumn.ButtonCellPropertiesType RemoveButtonProperties;

        /// <summary>
        /// Owns the bound row list. The constructor creates it with this grid and the shared
        /// sorter, and InitData binds the grid to its GridDataList.
        /// </summary>
        private ApplicationManagerGridDataManager _dataManager;
        /// <summary>
        /// Initialised at declaration, so it already exists when the constructor body passes it to
        /// the data manager. Both objects then hold the same sorter, which is how a header click
        /// changes the order the data manager produces.
        /// </summary>
        private ApplicationManagerGridDataSorter _dataSorter = new ApplicationManagerGridDataSorter();

        #region Public Members

        /// <summary>
        /// Constructor for the ApplicationManager
        /// </summary>
        public ApplicationManagerGridView()
        {
            _dataManager = new ApplicationManagerGridDataManager(this, _dataSorter);
        }

        /// <summary>
        /// Initialize the ApplicationManager
        /// </summary>
        public void Initialize()
        {
            // The data manager and the sorter are set up before any event is hooked, so the first
            // header click or binding event finds both ready.
            _dataManager.Initialize();
            // The sorter gets this grid, a starting column index of -1 and ascending order. Later
            // changes go through ChangeSort in the header-click handler.
            _dataSorter.Initialize(this, -1, SortOrder.Ascending);

            // A header click re-sorts through the sorter and the data manager, and every finished
            // binding redraws the sort glyphs.
            ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(ApplicationManagerGridView_ColumnHeaderMouseClick);
            DataBindingComplete += new DataGridViewBindingCompleteEventHandler(ApplicationManagerGridView_DataBindingComplete);
        }

        /// <summary>
        /// Clean up the ApplicationManager
        /// </summary>
        public void Uninitialize()
        {
            // Only the data manager is torn down here; the sorter and the event subscriptions made
            // in Initialize are left as they are.
            _dataManager.Uninitialize();
        }

        /// <summary>
        /// Create the Column Template
        /// </summary>
        protected override void InitColumns()
        {
            // Initialize the cell properties
            InitializeFormatProperties();

            // Update
            CommonControls.DataGridViewMultiColumn column = new CommonControls.DataGridViewMultiColumn();
            // Column names are the keys the click and format dispatchers switch on. Renaming one
            // here disconnects its handlers without any error.
            column.Name = "update";
            // Every column binds to the same Instance property, so each cell's raw value is the
            // whole row item. The format handlers choose what each column shows, and the click
            // handlers read the item back from the cell's Value.
            column.DataPropertyName = "Instance";
            column.HeaderText = Strings.APPMGR_COLUMN_TRANSFER_UPDATE;
            column.MinimumWidth = 80;
            column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            // Programmatic sort mode means the grid never sorts this column by itself on a header
            // click; ordering is left to the header-click handler and the sorter.
            column.SortMode = DataGridViewColumnSortMode.Programmatic;
            // Only the Image view is listed for this column. UpdateFormat uses the Image view
            // solely for an available update, and that is also the only view UpdateClick acts on.
            column.ShowCursorViewTypeList.Add(ViewType.Image);
            Columns.Add(column);

            // Name
            column = new CommonControls.DataGridViewMultiColumn();
            column.Name = "name";
            column.DataPropertyName = "Instance";
            column.HeaderText = Strings.APPMGR_COLUMN_NAME;
            column.MinimumWidth = 30;
            // Fill gives this column the width left over by the fixed and auto-sized columns, and
            // MinimumWidth 30 limits how far it can shrink.
            column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            column.SortMode = DataGridViewColumnSortMode.Automatic;
            // Text is the only view NameFormat produces for this column.
            column.ShowCursorViewTypeList.Add(ViewType.Text);
            column.CellProperties.TextCellProperties.ForeColor = DefaultCellStyle.ForeColor;
            // This hover color matches the end color of both button hover gradients set in
            // InitializeFormatProperties.
            column.CellProperties.TextCellProperties.HoverForeColor = System.Drawing.Color.FromArgb(24, 130, 186);
            Columns.Add(column);

            // Version
            DataGridViewTextBoxColumn columnTextData = new DataGridViewTextBoxColumn();
            columnTextData.Name = "version";
            columnTextData.DataPropertyName = "Instance";
            columnTextData.HeaderText = Strings.APPMGR_COLUMN_VERSION;
            columnTextData.MinimumWidth = 100;
            columnTextData.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            columnTextData.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            columnTextData.SortMode = DataGridViewColumnSortMode.Automatic;
            Columns.Add(columnTextData);
            // The column is hidden after being added but stays in Columns. Its name therefore
            // remains a valid key and it can be made visible without rebuilding the columns.
            columnTextData.Visible = false;

            // Size
            columnTextData = new DataGridViewTextBoxColumn();
            columnTextData.Name = "size";
            columnTextData.DataPropertyName = "Instance";
            columnTextData.HeaderText = Strings.APPMGR_COLUMN_SIZE;
            columnTextData.MinimumWidth = 100;
            columnTextData.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            columnTextData.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            columnTextData.SortMode = DataGridViewColumnSortMode.Automatic;
            Columns.Add(columnTextData);
            // Hidden in the same way as the version column, so SizeFormat keeps a column to format
            // if it is shown.
            columnTextData.Visible = false;

            // Status
            column = new CommonControls.DataGridViewMultiColumn();
            column.Name = "status";
            column.DataPropertyName = "Instance";
            // The header uses the on-pen status text. StatusFormat shows a check mark only when
            // the item is on the pen with a nonzero size.
            column.HeaderText = Strings.APPMGR_COLUMN_STATUS_ONPEN;
            column.MinimumWidth = 100;
            column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            column.SortMode = DataGridViewColumnSortMode.Automatic;
            Columns.Add(column);

            // Transfer
            column = new CommonControls.DataGridViewMultiColumn();
            column.Name = "transfer";
            column.DataPropertyName = "Instance";
            column.HeaderText = Strings.APPMGR_COLUMN_TRANSFER;
            // This column holds the waiting text, progress bar, Add or Remove button or lock image
            // chosen by TransferFormat. It is not auto-sized, so 150 is its minimum width.
            column.MinimumWidth = 150;
            column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            column.SortMode = DataGridViewColumnSortMode.Automatic;
            Columns.Add(column);
        }

        /// <summary>
        /// Populate the ApplicationManager with items
        /// </summary>
        public override void InitData()
        {
            // Disable events
            CellFormatting -= new DataGridViewCellFormattingEventHandler(ApplicationManagerGridView_CellFormatting);
            // The handlers are removed before clearing and rebinding, so no formatting or click is
            // processed against half-replaced data. Because -= with an equal delegate removes the
            // earlier subscription, re-adding them below keeps repeated InitData calls from
            // stacking duplicate handlers.
            CellContentClick -= new DataGridViewCellEventHandler(ApplicationManagerGridView_CellContentClick);

            // Clear all data
            ClearData();

            // Bind to data
            DataSource = _dataManager.GridDataList;

            // Enable events
            CellFormatting += new DataGridViewCellFormattingEventHandler(ApplicationManagerGridView_CellFormatting);
            CellContentClick += new DataGridViewCellEventHandler(ApplicationManagerGridView_CellContentClick);
        }

        /// <summary>
        /// Select a pen by ID
        /// </summary>
        /// <param name="penID"></param>
        public void SelectPen(long penID)
        {
            // If the manager is missing, a new one is created with the shared sorter before
            // selecting. This path does not call Initialize on it.
            if(_dataManager == null)
            {
                _dataManager = new ApplicationManagerGridDataManager(this, _dataSorter);
            }
            _dataManager.SelectPen(penID);
        }

        #endregion

        #region Cell Event Behaviors

        // Click handling for all cells
        private void ApplicationManagerGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header-row clicks arrive with RowIndex -1, and the upper bound check catches indexes
            // past the current rows. Both cases return before any Rows lookup.
            if (e.RowIndex < 0 || e.RowIndex >= Rows.Count) return;

            // Dispatches on column name. Clicks in the version, size and status columns do
            // nothing.
            switch (Columns[e.ColumnIndex].Name)
            {
                case "update":
                    UpdateClick(e);
                    break;
                case "name":
                    NameClick(e);
                    break;
                case "version":
                    break;
                case "size":
                    break;
                case "status":
                    break;
                case "transfer":
                    TransferClick(e);
                    break;
            }
        }

        /// <summary>
        /// Update column click handler
        /// </summary>
        /// <param name="e"></param>
        private void UpdateClick(DataGridViewCellEventArgs e)
        {
            // Cast column value
            ApplicationManagerGridDataItem item = Rows[e.RowIndex].Cells["update"].Value as ApplicationManagerGridDataItem;
            // Value is the bound row item, following the shared Instance binding. Rows without an
            // item are skipped.
            if (item == null) return;

            CommonControls.DataGridViewMultiCell multiCell = Rows[e.RowIndex].Cells["update"] as CommonControls.DataGridViewMultiCell;
            // CurrentValue holds the ValueData that UpdateFormat last stored for this cell, so the
            // click acts on what was drawn. Only the Image view, which marks an available update,
            // opens the dialog.
            ValueData data = multiCell.CurrentValue;
            if (data != null && data.View == ViewType.Image)
            {
                // Update dialog parameters
                string name = item.GroupName + " " + item.LocalGroupVersion;
                // The dialog title is GroupName, a space and LocalGroupVersion. The info text is
                // LocalSize formatted by StringHelper.FormatBytes.
                string info = StringHelper.FormatBytes(item.LocalSize);
                // The pen ID is read before the work is queued. The install later targets the pen
                // that was selected at click time, even if the selection changes while the dialog
                // is open.
                long penID = PenSelectorService.GetSelectedPenDatabaseID();


                // Run on a seperate thread to keep the CurrentCulture and CurrentUICulture
                Utilities.Threads.CurrentCultureThreadPool.CultureQueueUserWorkItem((a) =>
                {
                    // Get Dialog
                    Views.Dialogs.UpdateAvailableDialog dlg = null;
                    // On the worker thread InvokeRequired is true once the control's handle
                    // exists, so the dialog is constructed on the UI thread. The null check below
                    // builds it on the current thread if the Invoke path did not.
                    if (InvokeRequired)
                    {
                        Invoke(new MethodInvoker(() => dlg = new Views.Dialogs.UpdateAvailableDialog(name, info, penID)));
                    }
                    if (dlg == null)
                    {
                        dlg = new Views.Dialogs.UpdateAvailableDialog(name, info, penID);
                    }

                    // The install starts only on OK, using the pen ID and group name captured at
                    // click time.
                    if (dlg.Show(Views.MainForm.Instance) == DialogResult.OK)
                    {
                        // Prepare update transfer
                        Controllers.FileItemInstaller.FileItemInstallerController.Instance.InstallGroup(penID, item.GroupName);
                    }
                });
            }
        }

        /// <summary>
        /// Name column click handler
        /// </summary>
        /// <param name="e"></param>
        private void NameClick(DataGridViewCellEventArgs e)
        {
            // Cast column value
            ApplicationManagerGridDataItem item = Rows[e.RowIndex].Cells["name"].Value as ApplicationManagerGridDataItem;
            if (item == null) return;

            string name = item.GroupName;
            // Unlike UpdateClick, the info dialog gets GroupVersion rather than LocalGroupVersion,
            // and no pen ID.
            string info = item.GroupVersion;

            // Run on a seperate thread to keep the CurrentCulture and CurrentUICulture
            Utilities.Threads.CurrentCultureThreadPool.CultureQueueUserWorkItem((a) =>
            {
                // Get Dialog
                Views.Dialogs.UpdateInfoDialog dlg = null;

                // Uses the same construct-on-UI-thread pattern as UpdateClick, with a fallback to
                // direct construction.
                if (InvokeRequired)
                {
                    Invoke(new MethodInvoker(() => dlg = new Views.Dialogs.UpdateInfoDialog(name, info)));
                }
                if (dlg == null)
                {
                    dlg = new Views.Dialogs.UpdateInfoDialog(name, info);
                }
                // The dialog's result is not used; no install or removal follows from this click.
                dlg.Show(Views.MainForm.Instance);
            });
        }

        /// <summary>
        /// Transfer column click handler
        /// </summary>
        /// <param name="e"></param>
        private void TransferClick(DataGridViewCellEventArgs e)
        {
            ApplicationManagerGridDataItem item = Rows[e.RowIndex].Cells["transfer"].Value as ApplicationManagerGridDataItem;
            
            // Rows with no bound item are ignored.
            if (item == null) return;

            // Cast column value
            CommonControls.DataGridViewMultiCell multiCell = Rows[e.RowIndex].Cells["transfer"] as CommonControls.DataGridViewMultiCell;
            // As in UpdateClick, CurrentValue is what TransferFormat stored on the last formatting
            // pass. Only the Button view reacts, so clicks on waiting text, progress bars or the
            // lock image do nothing.
            ValueData data = multiCell.CurrentValue;
            if (data != null && data.View == ViewType.Button)
            {
                // The action is chosen by comparing the button caption with localized strings, so
                // the text TransferFormat assigns also serves as the action key. Changing a
                // caption in only one of the two places breaks the match.
                if (data.ButtonValues.ButtonText == Strings.APPMGR_COLUMN_TRANSFER_UPDATE || data.ButtonValues.ButtonText == Strings.APPMGR_COLUMN_TRANSFER_ADD)
                {
                    // Disabled buttons are ignored; TransferFormat disables them whenever the
                    // selected pen is not connected.
                    if (!data.ButtonValues.ButtonDisabled)
                    {
                        // Check if pen needs to be registered
                        PenModel penModel = PenSelectorService.GetSelectedPenModel();
                        // Registration is required when a pen model exists, its UserCertificate is
                        // null or empty, and the item is not a system item. A null pen model skips
                        // the prompt and goes straight to the install branch.
                        if (penModel != null && string.IsNullOrEmpty(penModel.UserCertificate) && ! item.IsSystem)
                        {
                            // Run on a seperate thread to keep the CurrentCulture and CurrentUICulture
                            Utilities.Threads.CurrentCultureThreadPool.CultureQueueUserWorkItem((a) =>
                            {
                                // Prompt user for registration dialog
                                Utilities.Windows.DialogManager.LockHandle handle = Utilities.Windows.DialogManager.CreateInstance().Lock();
                                DialogResult result = DialogResult.Cancel;
                                try
                                {
                                    // The DialogManager lock is taken before the dialog is shown
                                    // and passed to it. The finally block releases the lock even
                                    // if Show throws.
                                    result = Views.Dialogs.StandardDialog.Show(Strings.APPMGR_COLUMN_TRANSFER_MUST_REGISTER, MessageBoxButtons.OKCancel, Views.MainForm.Instance, string.Empty, handle);
                                }
                                finally
                                {
                                    Utilities.Windows.DialogManager.CreateInstance().Unlock(handle);
                                }
                                if (result == DialogResult.OK)
                                {
                                    // On OK, only pen registration starts, for the pen's serial
                                    // number. No install is queued here, so the group is not
                                    // transferred by this click.
                                    PenRegistrationService.BeginRegisterPen(penModel.SerialNumber, true);
                                }
                            });
                        }
                        else
                        {
                            // Install or update
                            long penID = PenSelectorService.GetSelectedPenDatabaseID();

                            // Run on a seperate thread to keep the CurrentCulture and CurrentUICulture
                            Utilities.Threads.CurrentCultureThreadPool.CultureQueueUserWorkItem((a) =>
                            {
                                // Install and update share one call. The pen ID was captured on
                                // the UI thread before queuing.
                                Controllers.FileItemInstaller.FileItemInstallerController.Instance.InstallGroup(penID, item.GroupName);
                            });
                        }
                    }
                }
                else if (data.ButtonValues.ButtonText == Strings.APPMGR_COLUMN_TRANSFER_REMOVE && !data.ButtonValues.ButtonDisabled)
                {
                    // Remove
                    long penID = PenSelectorService.GetSelectedPenDatabaseID();

                    // Run on a seperate thread to keep the CurrentCulture and CurrentUICulture
                    Utilities.Threads.CurrentCultureThreadPool.CultureQueueUserWorkItem((a) =>
                    {
                        // Prompt user for confirmation
                        Utilities.Windows.DialogManager.LockHandle handle = Utilities.Windows.DialogManager.CreateInstance().Lock();
                        DialogResult result = DialogResult.Cancel;
                        try
                        {
                            // Removal needs OK on a warning dialog, shown with the same
                            // lock-and-release pattern as the registration prompt.
                            result = Views.Dialogs.StandardDialog.Show(Strings.APPMGR_COLUMN_TRANSFER_REMOVE_WARNING, MessageBoxButtons.OKCancel, Views.MainForm.Instance, string.Empty, handle);
                        }
                        finally
                        {
                            Utilities.Windows.DialogManager.CreateInstance().Unlock(handle);
                        }
                        if (result == DialogResult.OK)
                        {
                            // Uninstalls the group from the pen that was selected when the button
                            // was clicked.
                            Controllers.FileItemInstaller.FileItemInstallerController.Instance.UninstallGroup(penID, item.GroupName);
                        }
                    });
                }
            }
        }

        #endregion

        #region Load Format Properties

        /// <summary>
        /// Called at the start of InitColumns, so both styles exist before the first TransferFormat
        /// assigns them to cells. Each style defines a normal and a hover gradient, plus a flat
        /// disabled color and a flat pressed color.
        /// </summary>
        private void InitializeFormatProperties()
        {
            // Update
            AddButtonProperties = new CommonControls.DataGridViewMultiColumn.ButtonCellPropertiesType();
            AddButtonProperties.NormalProperties.GradientStartColor = System.Drawing.Color.FromArgb(138, 168, 192);
            AddButtonProperties.NormalProperties.GradientEndColor = System.Drawing.Color.FromArgb(127, 186, 217);
            AddButtonProperties.NormalProperties.UseGradient = true;
            AddButtonProperties.HoverProperties.GradientStartColor = System.Drawing.Color.FromArgb(46, 94, 137);
            AddButtonProperties.HoverProperties.GradientEndColor = System.Drawing.Color.FromArgb(24, 130, 186);
            AddButtonProperties.HoverProperties.UseGradient = true;
            // The disabled and pressed states set UseGradient to false, so they use the single
            // ButtonColor instead of a gradient pair.
            AddButtonProperties.DisabledProperties.ButtonColor = System.Drawing.Color.LightGray;
            AddButtonProperties.DisabledProperties.UseGradient = false;
            AddButtonProperties.PressedProperties.ButtonColor = System.Drawing.Color.FromArgb(71, 118, 154);
            AddButtonProperties.PressedProperties.UseGradient = false;

            // Remove
            RemoveButtonProperties = new CommonControls.DataGridViewMultiColumn.ButtonCellPropertiesType();
            RemoveButtonProperties.NormalProperties.GradientStartColor = System.Drawing.Color.FromArgb(110, 191, 196);
            RemoveButtonProperties.NormalProperties.GradientEndColor = System.Drawing.Color.FromArgb(139, 215, 219);
            RemoveButtonProperties.NormalProperties.UseGradient = true;
            RemoveButtonProperties.HoverProperties.GradientStartColor = System.Drawing.Color.FromArgb(46, 94, 137);
            RemoveButtonProperties.HoverProperties.GradientEndColor = System.Drawing.Color.FromArgb(24, 130, 186);
            RemoveButtonProperties.HoverProperties.UseGradient = true;
            RemoveButtonProperties.DisabledProperties.ButtonColor = System.Drawing.Color.LightGray;
            RemoveButtonProperties.DisabledProperties.UseGradient = false;
            // Only the normal gradient and this pressed color differ from the Add style; the hover
            // and disabled settings are identical.
            RemoveButtonProperties.PressedProperties.ButtonColor = System.Drawing.Color.FromArgb(71, 142, 154);
            RemoveButtonProperties.PressedProperties.UseGradient = false;
        }

        #endregion

        #region Content Format Behaviors

        // Formatting for all cells
        private void ApplicationManagerGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Any column name not listed leaves FormattingApplied unset, so the grid formats that
            // cell the default way.
            switch (Columns[e.ColumnIndex].Name)
            {
                case "update":
                    UpdateFormat(e);
                    break;
                case "name":
                    NameFormat(e);
                    break;
                case "version":
                    VersionFormat(e);
                    break;
                case "size":
                    SizeFormat(e);
                    break;
                case "status":
                    StatusFormat(e);
                    break;
                case "transfer":
                    TransferFormat(e);
                    break;
            }
        }

        /// <summary>
        /// Update column format handler
        /// </summary>
        /// <param name="e"></param>
        private void UpdateFormat(DataGridViewCellFormattingEventArgs e)
        {
            // Cast column value
            ApplicationManagerGridDataItem item = e.Value as ApplicationManagerGridDataItem;

            // The as-cast yields null for values that are not row items, and such cells keep the
            // default formatting.
            if (item != null)
            {

                // Setup cell
                CommonControls.DataGridViewMultiCell multiCell = Rows[e.RowIndex].Cells[e.ColumnIndex] as CommonControls.DataGridViewMultiCell;
                ValueData data = new ValueData();
                // A fresh ValueData is created on every formatting pass and stored on the cell
                // before it is filled. The click handlers read this CurrentValue, so the most
                // recent formatting decides what a click does.
                multiCell.CurrentValue = data;

                // Update Available
                if (item.Local && item.OnPen && VersionHelper.Compare(item.LocalGroupVersion, item.GroupVersion) > 0 && !item.Transferring && !item.Pending && !item.Aborted)
                {
                    data.ImageValues.Image = Art.ArrowDownBlue;
                    data.View = ViewType.Image;

                    // Returning the ValueData with FormattingApplied set tells the grid the value
                    // is final, so the multi cell draws from the data instead of the raw row item.
                    e.Value = data;
                    e.FormattingApplied = true;
                }
                // Up To Date
                else
                {
                    // Otherwise the cell shows empty text, which UpdateClick ignores.
                    data.TextValues.Text = "";
                    data.View = ViewType.Text;

                    e.Value = data;
                    e.FormattingApplied = true;
                }
            }
        }

        /// <summary>
        /// Name column format handler
        /// </summary>
        /// <param name="e"></param>
        private void NameFormat(DataGridViewCellFormattingEventArgs e)
        {
            // Cast column value
            ApplicationManagerGridDataItem item = (ApplicationManagerGridDataItem)e.Value;

            if (item != null)
            {

                // Setup cell
                CommonControls.DataGridViewMultiCell multiCell = Rows[e.RowIndex].Cells[e.ColumnIndex] as CommonControls.DataGridViewMultiCell;
                ValueData data = new ValueData();
                multiCell.CurrentValue = data;

                // The name column always shows GroupName as text, whatever the item's transfer
                // state.
                data.TextValues.Text = item.GroupName;
                data.View = ViewType.Text;

                e.Value = data;
                e.FormattingApplied = true;
            }
        }

        /// <summary>
        /// Version column format handler
        /// </summary>
        /// <param name="e"></param>
        private void VersionFormat(DataGridViewCellFormattingEventArgs e)
        {
            // Cast column value
            ApplicationManagerGridDataItem item = e.Value as ApplicationManagerGridDataItem;

            if (item != null)
            {
                string version = string.Empty;
                // Worked values: null, "" or exactly "0.0" give an empty cell, while "1.4" is
                // shown unchanged. Only the exact string "0.0" is suppressed, so "0.0.0" would
                // still display.
                if (!string.IsNullOrEmpty(item.GroupVersion) && item.GroupVersion != "0.0")
                {
                    version = item.GroupVersion;
                }
                e.Value = version;
                e.FormattingApplied = true;
            }
        }

        /// <summary>
        /// Size column format handler
        /// </summary>
        /// <param name="e"></param>
        private void SizeFormat(DataGridViewCellFormattingEventArgs e)
        {
            // Cast column value
            ApplicationManagerGridDataItem item = e.Value as ApplicationManagerGridDataItem;

            if (item != null)
            {
                string size = string.Empty;
                // The size appears only for items on the pen with a nonzero Size. An on-pen item
                // with Size 0 gets a blank cell.
                if (item.OnPen && item.Size != 0)
                {
                    size = StringHelper.FormatBytes(item.Size);
                }
                e.Value = size;
                e.FormattingApplied = true;
            }
        }

        /// <summary>
        /// Status column format handler
        /// </summary>
        /// <param name="e"></param>
        private void StatusFormat(DataGridViewCellFormattingEventArgs e)
        {
            // Cast column value
            ApplicationManagerGridDataItem item = e.Value as ApplicationManagerGridDataItem;

            if (item != null)
            {
                // Setup cell
                CommonControls.DataGridViewMultiCell multiCell = Rows[e.RowIndex].Cells[e.ColumnIndex] as CommonControls.DataGridViewMultiCell;
                ValueData data = new ValueData();
                multiCell.CurrentValue = data;

                // This is the same condition as SizeFormat, so the check mark and the size always
                // appear together.
                if (item.OnPen && item.Size != 0)
                {
                    data.ImageValues.Image = Art.CheckMark;
                    data.View = ViewType.Image;

                    e.Value = data;
                    e.FormattingApplied = true;
                }
                else
                {
                    data.TextValues.Text = "";
                    data.View = ViewType.Text;

                    e.Value = data;
                    e.FormattingApplied = true;
                }
            }
        }

        /// <summary>
        /// Transfer column format handler
        /// </summary>
        /// <param name="e"></param>
        private void TransferFormat(DataGridViewCellFormattingEventArgs e)
        {
            // Cast column value
            ApplicationManagerGridDataItem item = e.Value as ApplicationManagerGridDataItem;

            if (item != null)
            {
                // Setup cell
                CommonControls.DataGridViewMultiCell multiCell = Rows[e.RowIndex].Cells[e.ColumnIndex] as CommonControls.DataGridViewMultiCell;
                ValueData data = new ValueData();
                multiCell.CurrentValue = data;

                // Waiting
                if (item.Pending && item.TransferBytesCompleted == 0)
                {
                    data.TextValues.Text = Strings.APPMGR_COLUMN_STATUS_WAITING;
                    data.View = ViewType.Text;

                    e.Value = data;
                    e.FormattingApplied = true;
                }
                // Transferring
                else if (item.Transferring || item.Pending || item.Aborted)
                {
                    // Progress is completed plus current bytes against the total. For example,
                    // 4096 completed and 1024 current out of 10240 gives 5120 of 10240. Aborted
                    // items also show the bar at their last counts.
                    data.ProgressBarValues.BytesCurrent = item.TransferBytesCompleted + item.TransferBytesCurrent;
                    data.ProgressBarValues.BytesTotal = item.TransferBytesTotal;
                    data.View = ViewType.ProgressBar;

                    e.Value = data;
                    e.FormattingApplied = true;
                }
                // Completed
                else if (item.Completed)
                {
                    // Reached only when the item is not transferring, pending or aborted. A
                    // completed item then shows the verifying text instead of a button.
                    data.TextValues.Text = Strings.APPMGR_COLUMN_STATUS_VERIFYING;
                    data.View = ViewType.Text;

                    e.Value = data;
                    e.FormattingApplied = true;
                }
                // Add button
                else if (!item.OnPen && item.Local)
                {
                    // Update button properties
                    PenModel penModel = PenSelectorService.GetSelectedPenModel();
                    // The style is set per cell because one column hosts both Add and Remove
                    // buttons, each with its own style.
                    multiCell.CellProperties.ButtonCellProperties = AddButtonProperties;
                    data.ButtonValues.ButtonText = Strings.APPMGR_COLUMN_TRANSFER_ADD;
                    // The button is disabled whenever the selected pen is not connected, and
                    // TransferClick ignores disabled buttons.
                    data.ButtonValues.ButtonDisabled = !PenSelectorService.IsSelectedPenConnected();
                    data.View = ViewType.Button;

                    e.Value = data;
                    e.FormattingApplied = true;
                }
                // Remove button
                else if (item.OnPen && !item.Locked)
                {
                    // Update button properties
                    multiCell.CellProperties.ButtonCellProperties = RemoveButtonProperties;
                    // Remove is offered for on-pen items that are not locked. Locked items get the
                    // lock image in the next branch instead.
                    data.ButtonValues.ButtonText = Strings.APPMGR_COLUMN_TRANSFER_REMOVE;
                    data.ButtonValues.ButtonDisabled = !PenSelectorService.IsSelectedPenConnected();
                    data.View = ViewType.Button;

                    e.Value = data;
                    e.FormattingApplied = true;
                }
                // Locked
                else if (item.OnPen && item.Locked)
                {
                    data.ImageValues.Image = Art.Lock;
                    data.View = ViewType.Image;

                    e.Value = data;
                    e.FormattingApplied = true;
                }
                // Not on pen
                else
                {
                    // Fallback for items that are neither on the pen nor local, or that match no
                    // earlier branch: empty text, which TransferClick ignores.
                    data.TextValues.Text = "";
                    data.View = ViewType.Text;

                    e.Value = data;
                    e.FormattingApplied = true;
                }
            }
        }

        #endregion

        #region Sort Event Behaviors

        private void ApplicationManagerGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // The sorter records the clicked column first, then UpdateItems has the data manager
            // refresh the bound rows. The two steps must stay in this order so the refresh sees
            // the new sort.
            _dataSorter.ChangeSort(e.ColumnIndex);
            _dataManager.UpdateItems();
        }

        #endregion

        #region Data Binding Behaviors

        private void ApplicationManagerGridView_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // Glyphs are refreshed after every binding pass, including the rebinding in InitData,
            // so the header arrows follow the sorter's state.
            _dataSorter.UpdateSortGlyphs();
        }

        #endregion

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
