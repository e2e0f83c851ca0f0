/*
 * Shows a settings dialog over the shared UserSettings.Instance object. After the designer
 * controls are built, each control is data-bound to a property of one of the settings'
 * sub-objects, so edits flow straight into those objects as they happen. Clicking a color swatch
 * opens the color dialog, and the folder button opens a folder browser; both only change a
 * control, and its binding carries the new value into the settings. Closing the form by any route
 * writes the settings out.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using com.Quabenor.Desktop.Utilities.FileSystem;

namespace com.Quabenor.Desktop.DesktopSettings
{
    public partial class DebugUserSettingsForm : Desktop.CustomControls.BaseWindow
    {
        private Views.MainForm _mainForm;
        public DebugUserSettingsForm(Views.MainForm mainForm)
        {
            if (mainForm == null)
                throw new ArgumentNullException();

            _mainForm = mainForm;

            // Must come before any line that touches controls, since it creates them; setting
            // ActionForm or adding bindings earlier would hit null fields.
            InitializeComponent();
            SkipCompositing = true;

            // close button should only close this dialog, not everything
            desktopControlBox1.ActionForm = this;
            desktopControlBox1.ShowExitButtonOnly = true;

            this.Initialize();
        }

        private void Initialize()
        {
            // serialize user settings
            this.FormClosing += new FormClosingEventHandler(DebugUserSettingsForm_FormClosing);

            // remove the debug tab page
            if (tcSystem.TabPages.Contains(tabPageDebug))
            {
                tcSystem.TabPages.Remove(tabPageDebug);
            }

            // The property grid still gets the Debug object even though its tab page was just
            // removed, so it is filled but not shown.
            InitializeDebugSettings();
            InitializeRecordingsSettings();
            InitializeApplicationManagerSettings();
            InitializeSystemSettings();


        }

        /// <summary>
        /// Runs on every close, including the title-bar control box and cancelled edits, so
        /// whatever the bindings have already pushed is persisted.
        /// </summary>
        void DebugUserSettingsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            UserSettings.Serialize();
        }

        private void InitializeDebugSettings()
        {
            this.propertyGridDebugSettings.SelectedObject = UserSettings.Instance.Debug;
        }


        private void InitializeSystemSettings()
        {
            this.txtAppDataFolder.DataBindings.Add("Text", UserSettings.Instance.SystemSettings, "ApplicationDataFolder", false, DataSourceUpdateMode.OnPropertyChanged);

        }

        /// <summary>
        /// Every binding uses OnPropertyChanged, so the settings object changes as soon as the
        /// control does, not when the form closes. Swatch labels bind BackColor, which
        /// ColorLabelClick changes in code.
        /// </summary>
        private void InitializeRecordingsSettings()
        {
            this.checkBoxShowRecordingsForAllPens.DataBindings.Add("Checked", UserSettings.Instance.Recordings, "ShowAllPens", false, DataSourceUpdateMode.OnPropertyChanged);
            this.lblInactiveRecording.DataBindings.Add("BackColor", UserSettings.Instance.Recordings, "InactivePRColor", false, DataSourceUpdateMode.OnPropertyChanged);
            this.lblPlayingRecording.DataBindings.Add("BackColor", UserSettings.Instance.Recordings, "ActivePlayingBackgroundPRColor", false, DataSourceUpdateMode.OnPropertyChanged);
            this.lblForegroundColor.DataBindings.Add("BackColor", UserSettings.Instance.Recordings, "ActivePlayingForegroundPRColor", false, DataSourceUpdateMode.OnPropertyChanged);

            this.lblInactiveAnnotRecording.DataBindings.Add("BackColor", UserSettings.Instance.Recordings, "InactiveAnnotPRColor", false, DataSourceUpdateMode.OnPropertyChanged);
            this.lblPlayingAnnotRecording.DataBindings.Add("BackColor", UserSettings.Instance.Recordings, "ActiveAnnotPlayingBackgroundPRColor", false, DataSourceUpdateMode.OnPropertyChanged);
            this.lblForegroundAnnotColor.DataBindings.Add("BackColor", UserSettings.Instance.Recordings, "ActiveAnnotPlayingForegroundPRColor", false, DataSourceUpdateMode.OnPropertyChanged);
            // Unlike the other swatches here, the ink color binds to NotebookAndPage rather than
            // Recordings.
            this.lblInkColor.DataBindings.Add("BackColor", UserSettings.Instance.NotebookAndPage, "DefaultStrokeColor", false, DataSourceUpdateMode.OnPropertyChanged);
            this.chbAnnotationAnimate.DataBindings.Add("Checked", UserSettings.Instance.Recordings, "AnimateAnnotations", false, DataSourceUpdateMode.OnPropertyChanged);
            // The designer caps this control at 0 to 2000, with the arrows stepping by 100.
            this.playbackOffset.DataBindings.Add("Value", UserSettings.Instance.Recordings, "PlaybackStartOffsetInMilliseconds", false, DataSourceUpdateMode.OnPropertyChanged);
        }

        private void InitializeApplicationManagerSettings()
        {
            this.txtCultureCode.DataBindings.Add("Text", UserSettings.Instance.ApplicationManager, "CultureCodeOverride", false, DataSourceUpdateMode.OnPropertyChanged);

            this.checkBoxShowAllDownloads.DataBindings.Add("Checked", UserSettings.Instance.ApplicationManager, "ShowAllDownloads", false, DataSourceUpdateMode.OnPropertyChanged);
        }

        /// <summary>
        /// Shared by all six color swatches; the sender cast is valid because only Label controls
        /// are wired to this handler. Assigning BackColor fires the binding, which copies the color
        /// into the settings. Cancelling the dialog leaves both the label and the setting as they
        /// were.
        /// </summary>
        private void ColorLabelClick(object sender, EventArgs e)
        {
            // update the label
            DialogResult result = this.colorPicker.ShowDialog(this);
            if (result == DialogResult.OK)
            {
                Label label = (Label)sender;

                label.BackColor = this.colorPicker.Color;
            }
        }

        private void label2_Click(object sender, EventArgs e)
        {

        }

        private void btnAppDataFolder_Click(object sender, EventArgs e)
        {
            // A null or empty stored folder falls back to My Documents as the dialog's starting
            // point.
            string startFolder = UserSettings.Instance.SystemSettings.ApplicationDataFolder;
            if (string.IsNullOrEmpty(startFolder))
            {
                startFolder = Desktop.Utilities.FileSystem.Paths.GetFolder(Paths.SpecialFolder.MyDocuments);
            }
            folderDialog.SelectedPath = startFolder;
            if (folderDialog.ShowDialog() == DialogResult.OK)
            {
                // The text box is read-only to the user, so this assignment is the only way it
                // changes. Its OnPropertyChanged binding then updates ApplicationDataFolder.
                this.txtAppDataFolder.Text = folderDialog.SelectedPath;
            }
        }
    }
}
