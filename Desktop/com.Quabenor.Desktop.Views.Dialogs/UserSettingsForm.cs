/*
 * Shows a modal dialog for editing the user settings kept in the UserSettings.Instance singleton,
 * across application, smartpen and pages tabs. On construction it sets the localized captions and
 * then copies each stored value into its control. Until OK is pressed, edits live only in the
 * controls; colors are held as label BackColor values. btnOK_Click runs SaveSettings to write
 * every control back to the singleton, with event firing on the two color groups suspended so that
 * a single notification follows. The defaults button fills the controls from a defaulted copy of
 * the settings, so nothing is stored until OK.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.CustomControls.Dialogs;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.DesktopSettings;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Utilities.WebClient;

#endregion

namespace com.Quabenor.Desktop.Views.Dialogs
{
    public partial class UserSettingsForm : BaseDialog
    {
        public UserSettingsForm()
        {
            InitializeComponent();

            // InitializeComponent has to come first, because Initialize writes to the controls it
            // creates.
            Initialize();
        }

        #region Initialization
        /// <summary>
        /// Sets the localized captions and then fills the three tabs from the current
        /// UserSettings.Instance.
        /// </summary>
        private void Initialize()
        {
            Text = Strings.USER_SETTINGS_FORM_TITLE;

            tabPageApplication.Text = Strings.USER_SETTINGS_FORM_APPLICATION_TAB_NAME;
            tabPageSmartpen.Text = Strings.USER_SETTINGS_FORM_SMARTPEN_TAB_NAME;
            tabPagePages.Text = Strings.USER_SETTINGS_FORM_PAGES_TAB_NAME;

            checkBoxKeepMeSignedIn.Text = Strings.USER_SETTINGS_FORM_APPLICATION_KEEP_ME_SIGNED_IN;
            groupBoxProxyServer.Text = Strings.USER_SETTINGS_FORM_APPLICATION_PROXY_GROUP_NAME;
            radioButtonNoProxyServer.Text = Strings.USER_SETTINGS_FORM_APPLICATION_PROXY_NO_SERVER;
            radioButtonSystemProxyServer.Text = Strings.USER_SETTINGS_FORM_APPLICATION_PROXY_SYSTEM_SERVER;
            radioButtonSpecifiedProxyServer.Text = Strings.USER_SETTINGS_FORM_APPLICATION_PROXY_SPECIFIED_SERVER;
            checkBoxDisableStartupSound.Text = Strings.USER_SETTINGS_FORM_APPLICATION_DISABLE_STARTUP_SOUND;

            checkBoxAutoInstall.Text = Strings.USER_SETTINGS_FORM_SMARTPEN_AUTOINSTALL_TO_PEN;
            checkBoxDefaultPen.Text = Strings.USER_SETTINGS_FORM_SMARTPEN_DEFAULT_PEN;

            checkBoxHideBlankPages.Text = Strings.USER_SETTINGS_FORM_PAGES_HIDE_BLANK_PAGES;
            labelActiveInkColor.Text = Strings.USER_SETTINGS_FORM_PAGES_ACTIVE_INK_COLOR;
            labelInactiveInkColor.Text = Strings.USER_SETTINGS_FORM_PAGES_INACTIVE_INK_COLOR;
            labelAnnotationColor.Text = Strings.USER_SETTINGS_FORM_PAGES_ANNOTATION_INK_COLOR;


            // The three loaders read only UserSettings.Instance, so btnSetToDefaults_Click can
            // call them again against a swapped-in copy.
            InitializeApplicationSettings();
            InitializeSmartpenSettings();
            InitializePagesSettings();
        }

        /// <summary>
        /// Each radio button is checked by comparing the stored ProxyServerSelection with its own
        /// enum value.
        /// </summary>
        private void InitializeApplicationSettings()
        {
            //get user settings
            //  application
            //      keep me signed in
            checkBoxKeepMeSignedIn.Checked = UserSettings.Instance.Application.KeepUserSignedInToQuabenorOnline;

            //      use proxy server
            radioButtonNoProxyServer.Checked = UserSettings.Instance.Application.ProxyServerSelection ==
                                               ApplicationSettings.ProxyServerSelectionType.None;
            radioButtonSystemProxyServer.Checked = UserSettings.Instance.Application.ProxyServerSelection ==
                                                   ApplicationSettings.ProxyServerSelectionType.System;
            radioButtonSpecifiedProxyServer.Checked = UserSettings.Instance.Application.ProxyServerSelection ==
                                                      ApplicationSettings.ProxyServerSelectionType.Specific;

            // This box shows what LSProxyServer.GetDefaultProxy returns at load time; SaveSettings
            // never reads it back.
            textBoxSystemProxyServer.Text = LSProxyServer.GetDefaultProxy();
            textBoxSpecifiedProxyServer.Text = UserSettings.Instance.Application.SpecificProxyServerName;

            checkBoxDisableStartupSound.Checked = UserSettings.Instance.Application.DisableStartupSound;
        }

        /// <summary>
        /// Rebuilds the default-pen list from PenTable on every call, and unchecks the default-pen
        /// box when the stored DefaultPenID matches no listed pen.
        /// </summary>
        private void InitializeSmartpenSettings()
        {
            //get user settings
            //  smartpen
            //      auto sync to pen
            checkBoxAutoInstall.Checked = UserSettings.Instance.Smartpen.AutoInstallToPen;
            checkBoxDefaultPen.Checked = UserSettings.Instance.Smartpen.UseSelectedDefaultPen;

            //      pen list
            var selectionMade = false;

            // For an empty pen list the combo box stays empty with no selection, and selectionMade
            // stays false.
            List<PenModel> penList = PenTable.GetAllPens();
            lock (comboBoxDefaultPens)
            {
                comboBoxDefaultPens.Items.Clear();
                if (penList.Count > 0)
                {
                    foreach (PenModel pm in penList)
                    {
                        comboBoxDefaultPens.Items.Add(new ComboBoxPenType
                                                            {
                                                                PenModelID = pm.ID,
                                                                PenName = pm.Name
                                                            }
                                                    );
                        // Each match sets SelectedIndex to the item just added, so if two pens
                        // shared the ID the later one would stay selected.
                        if (pm.ID == UserSettings.Instance.Smartpen.DefaultPenID)
                        {
                            comboBoxDefaultPens.SelectedIndex = comboBoxDefaultPens.Items.Count - 1;
                            selectionMade = true;
                        }
                    }

                    // The fallback to the first item does not set selectionMade. For example, with
                    // pens 5 and 7 and a stored default of 9, pen 5 is shown but the checkbox is
                    // cleared below.
                    if (comboBoxDefaultPens.SelectedIndex == -1)
                    {
                        comboBoxDefaultPens.SelectedIndex = 0;
                    }
                }
            }
            // Runs outside the lock and after the loop, so it sees the final result of the
            // matching.
            if (!selectionMade)
            {
                checkBoxDefaultPen.Checked = false;
            }
        }

        /// <summary>
        /// The checkbox is the inverse of ShowStackedEmptyPages. The labels map as follows: the
        /// inactive-ink label holds DefaultStrokeColor, the active-ink label holds InactivePRColor,
        /// and the annotation label holds InactiveAnnotPRColor. SaveSettings writes back through
        /// the same mapping.
        /// </summary>
        private void InitializePagesSettings()
        {
            //get user settings
            //  notebooks and pages
            checkBoxHideBlankPages.Checked = !UserSettings.Instance.NotebookAndPage.ShowStackedEmptyPages;
            labelInactiveInkColorPicker.BackColor = UserSettings.Instance.NotebookAndPage.DefaultStrokeColor;
            labelActiveInkColorPicker.BackColor = UserSettings.Instance.Recordings.InactivePRColor;
            labelAnnotationColorPicker.BackColor = UserSettings.Instance.Recordings.InactiveAnnotPRColor;
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Shared click handler for the color labels; the sender must be a Label. Canceling the
        /// color dialog leaves the label's color unchanged.
        /// </summary>
        private void colorLabelClick(object sender, EventArgs e)
        {
            var cd = new ColorDialog();
            if (cd.ShowDialog() == DialogResult.OK)
            {
                ((Label) sender).BackColor = cd.Color;
            }
        }
        #endregion

        #region SaveSettings
        /// <summary>
        /// Save each setting to the user settings singleton.  
        /// </summary>
        private void SaveSettings()
        {
            // Writes the settings in tab order. The color section is the only part that suspends
            // events and tracks changes.
            Logger.LogCategory("SaveSettings() - START", "UserSettingsForm");


            //set user settings
            //  application
            //      keep me signed in
            UserSettings.Instance.Application.KeepUserSignedInToQuabenorOnline = checkBoxKeepMeSignedIn.Checked;
            // Unchecking keep-signed-in blanks the stored session token in the system record. If
            // no record exists, nothing is written.
            if (!UserSettings.Instance.Application.KeepUserSignedInToQuabenorOnline)
            {
                //we need to clear user's online session token
                SystemModel rec = SystemTable.GetSystemData();

                if (rec != null)
                {
                    rec.UserOnlineSessionToken = string.Empty;
                    SystemTable.CreateInstance().UpdateItem(rec);
                }
            }

            //      disable startup sound
            UserSettings.Instance.Application.DisableStartupSound = checkBoxDisableStartupSound.Checked;

            //      use proxy server
            UserSettings.Instance.Application.SpecificProxyServerName = textBoxSpecifiedProxyServer.Text;
            // The specific server name is saved whatever the selection. If neither the system nor
            // the specific radio button is checked, the selection falls back to None.
            if (radioButtonSystemProxyServer.Checked)
            {
                UserSettings.Instance.Application.ProxyServerSelection = ApplicationSettings.ProxyServerSelectionType.System;
            }
            else if (radioButtonSpecifiedProxyServer.Checked)
            {
                UserSettings.Instance.Application.ProxyServerSelection = ApplicationSettings.ProxyServerSelectionType.Specific;
            }
            else
            {
                UserSettings.Instance.Application.ProxyServerSelection = ApplicationSettings.ProxyServerSelectionType.None;
            }

            //  smartpen
            //      auto sync to pen
            UserSettings.Instance.Smartpen.AutoInstallToPen = checkBoxAutoInstall.Checked;
            UserSettings.Instance.Smartpen.UseSelectedDefaultPen = checkBoxDefaultPen.Checked;

            //      default pen
            if (comboBoxDefaultPens.SelectedItem != null)
            {
                // With nothing selected (an empty pen list), the previously stored DefaultPenID is
                // kept.
                UserSettings.Instance.Smartpen.DefaultPenID = ((ComboBoxPenType) comboBoxDefaultPens.SelectedItem).PenModelID;
            }

            // Supress event firing so we don't get repaints until all properties are set
            UserSettings.Instance.Recordings.SuspendEventFiring = true;

            // Goes true if any page or ink setting below differs from its stored value.
            bool changes = false;

            //  notebooks and pages
            if (UserSettings.Instance.NotebookAndPage.ShowStackedEmptyPages != !checkBoxHideBlankPages.Checked)
            {
                UserSettings.Instance.NotebookAndPage.ShowStackedEmptyPages = !checkBoxHideBlankPages.Checked;
                changes = true;
            }

            //  ink colors
            UserSettings.Instance.NotebookAndPage.SuspendEventFiring = true;
            if (UserSettings.Instance.NotebookAndPage.DefaultStrokeColor != labelInactiveInkColorPicker.BackColor)
            {
                UserSettings.Instance.NotebookAndPage.DefaultStrokeColor = labelInactiveInkColorPicker.BackColor;
                changes = true;
            }

            if (UserSettings.Instance.Recordings.InactivePRColor != labelActiveInkColorPicker.BackColor)
            {
                UserSettings.Instance.Recordings.InactivePRColor = labelActiveInkColorPicker.BackColor;
                changes = true;
            }
            // The active-ink label is written to three Recordings properties: InactivePRColor,
            // ActivePlayingForegroundPRColor and ActiveAnnotPlayingForegroundPRColor.
            if (UserSettings.Instance.Recordings.ActivePlayingForegroundPRColor != labelActiveInkColorPicker.BackColor)
            {
                UserSettings.Instance.Recordings.ActivePlayingForegroundPRColor = labelActiveInkColorPicker.BackColor;
                changes = true;
            }

            if (UserSettings.Instance.Recordings.ActiveAnnotPlayingForegroundPRColor != labelActiveInkColorPicker.BackColor)
            {
                UserSettings.Instance.Recordings.ActiveAnnotPlayingForegroundPRColor = labelActiveInkColorPicker.BackColor;
                changes = true;
            }
          
            if (UserSettings.Instance.Recordings.InactiveAnnotPRColor != labelAnnotationColorPicker.BackColor)
            {
                UserSettings.Instance.Recordings.InactiveAnnotPRColor = labelAnnotationColorPicker.BackColor;
                changes = true;
            }

            // Event firing is resumed before the final assignment, so that assignment is not
            // suppressed.
            UserSettings.Instance.NotebookAndPage.SuspendEventFiring = false;
            UserSettings.Instance.Recordings.SuspendEventFiring = false;


            // When nothing differed, this step is skipped and SaveSettings raises no color
            // notification of its own.
            if (changes)
            {
                // now make one call to fire events forcing property browser to repaint
                UserSettings.Instance.NotebookAndPage.DefaultStrokeColor = labelInactiveInkColorPicker.BackColor;
            }
            

            Logger.LogCategory("SaveSettings() - END", "UserSettingsForm");
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// During the OK Button Click Event, the settings modal will save the form's state and close the form.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            Logger.LogCategory("btnOK_Click()", "UserSettingsForm");
            // The finally block restores the cursor even if saving throws.
            Cursor = Cursors.WaitCursor;
            try
            {
                SaveSettings();
                // This is set only after SaveSettings returns. An exception therefore leaves the
                // dialog open and propagates to the caller.
                DialogResult = DialogResult.OK;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// During the Cancel Button Click Event, the settings modal will close without saving settings.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the modal form. Colors and other edits held only in the
            // controls are discarded.
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Loads default values into the controls by pointing UserSettings.Instance at a throwaway
        /// copy while the three loaders run. Pressing OK afterwards saves them through
        /// SaveSettings.
        /// </summary>
        private void btnSetToDefaults_Click(object sender, EventArgs e)
        {
            // the defaults go on a copy of the settings: only OK saves them
            UserSettings current = UserSettings.Instance;
            var serializer = new XmlSerializer(typeof(UserSettings));
            using (var copy = new StringWriter())
            {
                serializer.Serialize(copy, current);
                // The XmlSerializer round trip produces an independent object, so SetDefaults
                // cannot touch the live settings. Only members that XmlSerializer writes are
                // carried into the copy.
                UserSettings.Instance = (UserSettings)serializer.Deserialize(new StringReader(copy.ToString()));
            }
            try
            {
                UserSettings.Instance.SetDefaults();

                // update the screen
                InitializeApplicationSettings();
                InitializeSmartpenSettings();
                InitializePagesSettings();
            }
            finally
            {
                // Restoring in finally puts the live settings back even if SetDefaults or a loader
                // throws.
                UserSettings.Instance = current;
            }
        }

        /// <summary>
        /// Enables only the text box that belongs to the checked radio button. With No proxy
        /// checked, both text boxes are disabled.
        /// </summary>
        private void OnProxyRadioChange(object sender, EventArgs e)
        {
            textBoxSpecifiedProxyServer.Enabled = radioButtonSpecifiedProxyServer.Checked;
            textBoxSystemProxyServer.Enabled = radioButtonSystemProxyServer.Checked;
        }
        #endregion

        /// <summary>
        /// Represents the combo box type
        /// </summary>
        private class ComboBoxPenType
        {
            #region Public Methods

            /// <summary>
            /// Gets or sets the PenModelID
            /// </summary>
            /// <returns></returns>
            public long PenModelID
            {
                get; 
                set;
            }

            /// <summary>
            /// Gets or sets the PenName
            /// </summary>
            /// <returns></returns>
            public string PenName
            {
                get; set;
            }

            /// <summary>
            /// The combo box shows each pen by this string, while SaveSettings reads PenModelID
            /// from the selected item.
            /// </summary>
            public override string ToString()
            {
                return PenName;
            }

            #endregion Public Methods
        }
    }
}
