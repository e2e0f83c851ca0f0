using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.CustomControls;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Controllers.Commands;
using com.Quabenor.Desktop.Controllers;
using com.Quabenor.Desktop.Utilities;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Utilities.Windows;
using Strings = com.Quabenor.Desktop.Resources.Strings.Strings;

namespace com.Quabenor.Desktop.Views
{
    /// <summary>
    /// Form for Page Viewer.
    /// </summary>
    public class MainForm : BaseForm
    {
        #region Fields
        internal static ViewController _viewController;
        internal static SearchController _searchController;
        static StatusController _statusController;
        static CommandController _commandController;
        private static DebugOnlyDesignerCode _debugOnlyDesignerCode;

        #endregion

        /// <summary>
        /// A reference to the MainForm singleton instance
        /// </summary>
        internal static MainForm Instance { get; private set; }

        #region Constructors
        /// <summary>
        /// Constructor. Creates a new Page viewer
        /// </summary>
        internal MainForm()
        {
            Instance = this;
            _statusController = new StatusController(this);
           _viewController = new ViewController(this);
            _searchController = new SearchController();
            _debugOnlyDesignerCode = new DebugOnlyDesignerCode(this);

            SetStyle(ControlStyles.UseTextForAccessibility, true);
            UpdateStyles();

            InitializeComponent();

            // Make sure the smartpen selector is within the window bounds
            if (comboBoxPenSelector.Location.X + comboBoxPenSelector.Width > Width)
            {
                comboBoxPenSelector.Location = new Point(Width - comboBoxPenSelector.Width - 28, comboBoxPenSelector.Location.Y);
            }

            // Paint the MDI parent window's borders
            pnlMDIParent.Paint += new PaintEventHandler(PaintContentWindowBorders);

            userSettingsMenuItem.Visible = true;

#if DEBUG
            _debugOnlyDesignerCode.InitializeDebugComponents(mainMenuStrip);
#endif
            _commandController = new CommandController(this);
        }
        #endregion

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
        }

        #region Graphics event handlers

        private void PaintContentWindowBorders(object sender, PaintEventArgs e)
        {
            System.Drawing.Graphics g = e.Graphics;
            using (System.Drawing.Pen borderPen = new System.Drawing.Pen(Color.Gray))
            {
                g.DrawLines(borderPen, new Point[]
                {
                    new Point(0,0),
                    new Point(0,pnlMDIParent.Height - 1),
                    new Point(pnlMDIParent.Width - 1, pnlMDIParent.Height - 1),
                    new Point(pnlMDIParent.Width - 1, 0)
                });
            }
        }

        #endregion

        #region Event Handlers

        private void MainForm_Shown(object sender, EventArgs e)
        {
            // process pending graphics events before showing the control panel
            // there seem to still be pending graphics events before we get here which can cause a MDI crash
            Application.DoEvents();

            //----------------
            // initialize the UI services
            //----------------
            StartupServiceManager.InitializeUIServices(this, comboBoxPenSelector);

            //------------------
            // setup the initial Notebook and Page form and store it
            //------------------
            NotebookAndPageForm notebookAndPage = new NotebookAndPageForm(this);
            ViewController.StoredViews.Add(notebookAndPage);
            _viewController.SetView(typeof(NotebookAndPageForm));

            //--------------------
            // call the remainder of the initialization in a worker thread - it takes a while for the services to initialize
            // and we want to display the UI prior any updates
            //--------------------
            // Pass the current culture into the threadpool or the cultures get mixed up
            Utilities.Threads.CurrentCultureThreadPool.CultureQueueUserWorkItem(delegate(object param)
            {
                StartupInitialization();
            }, System.Threading.ThreadPriority.BelowNormal);

            if (!string.IsNullOrEmpty(DesktopSettings.UserSettings.InstanceName))
            {
                Text += " - " + DesktopSettings.UserSettings.InstanceName;
            }

        }

        private void StartupInitialization()
        {
           StartupServiceManager.InitializePostUIBackendServices(this);

            //--------------------
            // upload the metrics once on startup
            //--------------------
            MetricsController.UploadMetricsAsync();

            //---------------------
            // check for old pens that were not moved to new version
            //---------------------
            UnregisteredPenController.CheckForUnregisteredPensAndUnregisterThem();

            //------------------
            // if user not logged in, prompt them to login
            //------------------
            com.Quabenor.Desktop.Database.Models.SystemModel systemModel = com.Quabenor.Desktop.Database.Tables.SystemTable.GetSystemData();
            if (string.IsNullOrEmpty(systemModel.UserOnlineSessionToken))
            {
                // user is not logged in, prompt them
                Logger.LogCategory("User not logged in, showing reminder dialog", "MainForm");
                DialogManager dialogManager = DialogManager.CreateInstance();
                DialogManager.LockHandle lHandle = dialogManager.Lock();
                bool doLogin = false;
                try
                {
                    if (Dialogs.StandardDialog.Show(Strings.USER_LOGIN_MESSAGE, MessageBoxButtons.OKCancel, this, string.Empty, lHandle) == DialogResult.OK)
                    {
                        doLogin = true;
                    }
                }
                finally
                {
                    dialogManager.Unlock(lHandle);
                }

                if (doLogin)
                {
                    Logger.LogCategory("User logging in", "MainForm");
                    bool loggedin = UserLoginService.UserLogin(false);
                    Logger.LogCategory("User log in result:" + loggedin.ToString(), "MainForm");
                }
                else
                {
                    Logger.LogCategory("User not logging in", "MainForm");
                }
            }

            //------------------
            // if there is no indication that an update check has occured recently, run the update check immediately
            //------------------
            com.Quabenor.Desktop.Database.Models.SystemModel model = com.Quabenor.Desktop.Database.Tables.SystemTable.GetSystemData();
            if (model.LastDateTimeRun != null && (DateTime.Now - model.LastDateTimeRun) <= TimeSpan.FromHours(24.0))
            {
                // skip the update check - it has been done recently.
            }
            else
            {
                // if we reach here we need to check for updates prior using it because we don't know when it was last run
                UpdateCheckController.Instance.CheckForUpdates(false, true, true, false);
            }

            // OK now ready to perform the final initialization (UI after the backend services have been initialized)
            InitializationComplete = true;
            Logger.LogCategory("Mainform initialization complete", "MainForm");
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            StatusController.ShutDownMessageService();
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        #region Designer control event handlers

        private void helpToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            customerServiceToolsToolStripMenuItem.Visible = (Control.ModifierKeys & Keys.Control) > 0;
        }


        public List<Database.Models.PageModel> GetSelectedPages()
        {
            NotebookAndPageForm notebookAndPage = (NotebookAndPageForm)_viewController.GetRememberedForm(typeof(NotebookAndPageForm));
            return notebookAndPage.GetSelectedPages();
        }

        private void customerServiceToolsToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

     

        #endregion Designer control event handlers

        #endregion
        public void SetAppManagerView()
        {
            _viewController.SetView(typeof(AppManagerForm));
        }
        public bool InitializationComplete;

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuStrip mainMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem navigationMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pageViewerMenuItem;
        private System.Windows.Forms.ToolStripMenuItem recordingsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem quabenorOnlineMenuItem;
        private System.Windows.Forms.ToolStripMenuItem smartpenManagerMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem exitMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem userSettingsMenuItem;
        private PenSelectorComboBox comboBoxPenSelector;
        private VistaPanel toolbarPanel;
        private DoubleBufferedPanel pnlMDIParent;
        private VistaCheckedButton btnLibrary;
        private VistaCheckedButton btnRecordings;
        private VistaCheckedButton btnApplicationManager;
        private VistaCheckedButton btnOnline;
        private System.Windows.Forms.TableLayoutPanel toolbarLayout;
        private EnhancedStatusWindow StatusWindow;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem quabenorDesktopManualToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pulseSmartpenManualToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem onlineHelpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem checkForUpdatesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem registerSmartpenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem unregisterSmartpenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem renameSmartpenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeSmartpenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem recoverSmartpenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveCustomerServiceDataMenuItem;
        private System.Windows.Forms.ToolStripMenuItem transferPenLogToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewLDDataFolder;
        private System.Windows.Forms.ToolStripMenuItem smartpenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem customerServiceToolsToolStripMenuItem;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.mainMenuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.navigationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pageViewerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.recordingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.quabenorOnlineMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.smartpenManagerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.smartpenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.registerSmartpenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.unregisterSmartpenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renameSmartpenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeSmartpenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.userSettingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.recoverSmartpenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.quabenorDesktopManualToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pulseSmartpenManualToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.onlineHelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveCustomerServiceDataMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.checkForUpdatesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.transferPenLogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewLDDataFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.comboBoxPenSelector = new PenSelectorComboBox();
            this.pnlMDIParent = new DoubleBufferedPanel();
            this.toolbarPanel = new VistaPanel();
            this.toolbarLayout = new System.Windows.Forms.TableLayoutPanel();
            this.StatusWindow = new EnhancedStatusWindow();
            this.btnLibrary = new VistaCheckedButton();
            this.btnRecordings = new VistaCheckedButton();
            this.btnApplicationManager = new VistaCheckedButton();
            this.btnOnline = new VistaCheckedButton();
            this.customerServiceToolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mainMenuStrip.SuspendLayout();
            this.toolbarPanel.SuspendLayout();
            this.toolbarLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // desktopControlBox1
            // 
            this.desktopControlBox1.ActionForm = this;
            resources.ApplyResources(this.desktopControlBox1, "desktopControlBox1");
            // 
            // mainMenuStrip
            // 
            this.mainMenuStrip.BackColor = System.Drawing.Color.Transparent;
            this.mainMenuStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Visible;
            this.mainMenuStrip.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.mainMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.navigationMenuItem,
            this.toolsMenuItem,
            this.helpToolStripMenuItem});
            this.mainMenuStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            resources.ApplyResources(this.mainMenuStrip, "mainMenuStrip");
            this.mainMenuStrip.Name = "mainMenuStrip";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exitMenuItem});
            this.fileToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(40, 40, 40);
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
            // 
            // exitMenuItem
            // 
            this.exitMenuItem.ForeColor = System.Drawing.Color.FromArgb(40, 40, 40);
            this.exitMenuItem.Name = "exitMenuItem";
            resources.ApplyResources(this.exitMenuItem, "exitMenuItem");
            // 
            // navigationMenuItem
            // 
            this.navigationMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.pageViewerMenuItem,
            this.recordingsMenuItem,
            this.quabenorOnlineMenuItem,
            this.smartpenManagerMenuItem});
            this.navigationMenuItem.ForeColor = System.Drawing.Color.FromArgb(40, 40, 40);
            this.navigationMenuItem.Name = "navigationMenuItem";
            resources.ApplyResources(this.navigationMenuItem, "navigationMenuItem");
            // 
            // pageViewerMenuItem
            // 
            this.pageViewerMenuItem.ForeColor = System.Drawing.Color.FromArgb(40, 40, 40);
            this.pageViewerMenuItem.Name = "pageViewerMenuItem";
            resources.ApplyResources(this.pageViewerMenuItem, "pageViewerMenuItem");
            // 
            // recordingsMenuItem
            // 
            this.recordingsMenuItem.ForeColor = System.Drawing.Color.FromArgb(40, 40, 40);
            this.recordingsMenuItem.Name = "recordingsMenuItem";
            resources.ApplyResources(this.recordingsMenuItem, "recordingsMenuItem");
            // 
            // quabenorOnlineMenuItem
            // 
            this.quabenorOnlineMenuItem.ForeColor = System.Drawing.Color.FromArgb(40, 40, 40);
            this.quabenorOnlineMenuItem.Name = "quabenorOnlineMenuItem";
            resources.ApplyResources(this.quabenorOnlineMenuItem, "quabenorOnlineMenuItem");
            // 
            // smartpenManagerMenuItem
            // 
            this.smartpenManagerMenuItem.ForeColor = System.Drawing.Color.FromArgb(40, 40, 40);
            this.smartpenManagerMenuItem.Name = "smartpenManagerMenuItem";
            resources.ApplyResources(this.smartpenManagerMenuItem, "smartpenManagerMenuItem");
            // 
            // toolsMenuItem
            // 
            this.toolsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.smartpenToolStripMenuItem,
            this.userSettingsMenuItem});
            this.toolsMenuItem.ForeColor = System.Drawing.Color.FromArgb(40, 40, 40);
            this.toolsMenuItem.Name = "toolsMenuItem";
            resources.ApplyResources(this.toolsMenuItem, "toolsMenuItem");
            // 
            // smartpenToolStripMenuItem
            // 
            this.smartpenToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.registerSmartpenToolStripMenuItem,
            this.unregisterSmartpenToolStripMenuItem,
            this.renameSmartpenToolStripMenuItem,
            this.removeSmartpenToolStripMenuItem});
            this.smartpenToolStripMenuItem.Name = "smartpenToolStripMenuItem";
            resources.ApplyResources(this.smartpenToolStripMenuItem, "smartpenToolStripMenuItem");
            // 
            // registerSmartpenToolStripMenuItem
            // 
            this.registerSmartpenToolStripMenuItem.Name = "registerSmartpenToolStripMenuItem";
            resources.ApplyResources(this.registerSmartpenToolStripMenuItem, "registerSmartpenToolStripMenuItem");
            // 
            // unregisterSmartpenToolStripMenuItem
            // 
            this.unregisterSmartpenToolStripMenuItem.Name = "unregisterSmartpenToolStripMenuItem";
            resources.ApplyResources(this.unregisterSmartpenToolStripMenuItem, "unregisterSmartpenToolStripMenuItem");
            // 
            // renameSmartpenToolStripMenuItem
            // 
            this.renameSmartpenToolStripMenuItem.Name = "renameSmartpenToolStripMenuItem";
            resources.ApplyResources(this.renameSmartpenToolStripMenuItem, "renameSmartpenToolStripMenuItem");
            // 
            // removeSmartpenToolStripMenuItem
            // 
            this.removeSmartpenToolStripMenuItem.Name = "removeSmartpenToolStripMenuItem";
            resources.ApplyResources(this.removeSmartpenToolStripMenuItem, "removeSmartpenToolStripMenuItem");
            // 
            // userSettingsMenuItem
            // 
            this.userSettingsMenuItem.ForeColor = System.Drawing.Color.FromArgb(40, 40, 40);
            this.userSettingsMenuItem.Name = "userSettingsMenuItem";
            resources.ApplyResources(this.userSettingsMenuItem, "userSettingsMenuItem");
            // 
            // recoverSmartpenToolStripMenuItem
            // 
            this.recoverSmartpenToolStripMenuItem.Name = "recoverSmartpenToolStripMenuItem";
            resources.ApplyResources(this.recoverSmartpenToolStripMenuItem, "recoverSmartpenToolStripMenuItem");
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.quabenorDesktopManualToolStripMenuItem,
            this.pulseSmartpenManualToolStripMenuItem,
            this.onlineHelpToolStripMenuItem,
            this.saveCustomerServiceDataMenuItem,
            this.checkForUpdatesToolStripMenuItem,
            this.aboutToolStripMenuItem,
            this.customerServiceToolsToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            this.helpToolStripMenuItem.DropDownOpening += new System.EventHandler(this.helpToolStripMenuItem_DropDownOpening);
            // 
            // quabenorDesktopManualToolStripMenuItem
            // 
            this.quabenorDesktopManualToolStripMenuItem.Name = "quabenorDesktopManualToolStripMenuItem";
            resources.ApplyResources(this.quabenorDesktopManualToolStripMenuItem, "quabenorDesktopManualToolStripMenuItem");
            // 
            // pulseSmartpenManualToolStripMenuItem
            // 
            this.pulseSmartpenManualToolStripMenuItem.Name = "pulseSmartpenManualToolStripMenuItem";
            resources.ApplyResources(this.pulseSmartpenManualToolStripMenuItem, "pulseSmartpenManualToolStripMenuItem");
            // 
            // onlineHelpToolStripMenuItem
            // 
            this.onlineHelpToolStripMenuItem.Name = "onlineHelpToolStripMenuItem";
            resources.ApplyResources(this.onlineHelpToolStripMenuItem, "onlineHelpToolStripMenuItem");
            // 
            // saveCustomerServiceDataMenuItem
            // 
            this.saveCustomerServiceDataMenuItem.Name = "saveCustomerServiceDataMenuItem";
            resources.ApplyResources(this.saveCustomerServiceDataMenuItem, "saveCustomerServiceDataMenuItem");
            // 
            // checkForUpdatesToolStripMenuItem
            // 
            resources.ApplyResources(this.checkForUpdatesToolStripMenuItem, "checkForUpdatesToolStripMenuItem");
            this.checkForUpdatesToolStripMenuItem.Name = "checkForUpdatesToolStripMenuItem";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            resources.ApplyResources(this.aboutToolStripMenuItem, "aboutToolStripMenuItem");
            // 
            // transferPenLogToolStripMenuItem
            // 
            this.transferPenLogToolStripMenuItem.Name = "transferPenLogToolStripMenuItem";
            resources.ApplyResources(this.transferPenLogToolStripMenuItem, "transferPenLogToolStripMenuItem");
            // 
            // viewLDDataFolder
            // 
            this.viewLDDataFolder.Name = "viewLDDataFolder";
            resources.ApplyResources(this.viewLDDataFolder, "viewLDDataFolder");
            // 
            // comboBoxPenSelector
            // 
            resources.ApplyResources(this.comboBoxPenSelector, "comboBoxPenSelector");
            this.comboBoxPenSelector.BackColor = System.Drawing.SystemColors.Control;
            this.comboBoxPenSelector.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBoxPenSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPenSelector.FormattingEnabled = true;
            this.comboBoxPenSelector.Name = "comboBoxPenSelector";
            // 
            // pnlMDIParent
            // 
            this.pnlMDIParent.BackColor = System.Drawing.Color.FromArgb(249, 253, 255);
            resources.ApplyResources(this.pnlMDIParent, "pnlMDIParent");
            this.pnlMDIParent.Name = "pnlMDIParent";
            // 
            // toolbarPanel
            // 
            this.toolbarPanel.BackColor = System.Drawing.Color.FromArgb(47, 92, 138);
            this.toolbarPanel.BaseColor = System.Drawing.Color.FromArgb(47, 92, 138);
            this.toolbarPanel.BorderTop = false;
            this.toolbarPanel.BorderTopColor = System.Drawing.Color.White;
            this.toolbarPanel.Controls.Add(this.toolbarLayout);
            this.toolbarPanel.CornerRadius = 0;
            resources.ApplyResources(this.toolbarPanel, "toolbarPanel");
            this.toolbarPanel.HighlightColor = System.Drawing.Color.FromArgb(41, 119, 182);
            this.toolbarPanel.Name = "toolbarPanel";
            // 
            // toolbarLayout
            // 
            resources.ApplyResources(this.toolbarLayout, "toolbarLayout");
            this.toolbarLayout.BackColor = System.Drawing.Color.Transparent;
            this.toolbarLayout.Controls.Add(this.StatusWindow, 2, 0);
            this.toolbarLayout.Controls.Add(this.btnLibrary, 0, 0);
            this.toolbarLayout.Controls.Add(this.btnRecordings, 1, 0);
            this.toolbarLayout.Controls.Add(this.btnApplicationManager, 4, 0);
            this.toolbarLayout.Controls.Add(this.btnOnline, 3, 0);
            this.toolbarLayout.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.toolbarLayout.Name = "toolbarLayout";
            // 
            // StatusWindow
            // 
            this.StatusWindow.AllowProgressBar = false;
            this.StatusWindow.BorderColor = System.Drawing.Color.FromArgb(211, 238, 255);
            resources.ApplyResources(this.StatusWindow, "StatusWindow");
            this.StatusWindow.ForeColor = System.Drawing.Color.FromArgb(120, 120, 120);
            this.StatusWindow.GlassEffect.DrawNormalGlass = false;
            this.StatusWindow.GlassEffect.DrawSquareGlass = false;
            this.StatusWindow.MessageDefaultColor = System.Drawing.Color.FromArgb(26, 63, 82);
            this.StatusWindow.MinimumSize = new System.Drawing.Size(250, 40);
            this.StatusWindow.Name = "StatusWindow";
            this.StatusWindow.NextPreviousButtonBorderColor = System.Drawing.Color.Black;
            this.StatusWindow.NextPreviousButtonColor = System.Drawing.Color.FromArgb(104, 174, 202);
            this.StatusWindow.NextPreviousButtonColorDisabled = System.Drawing.Color.FromArgb(169, 217, 238);
            this.StatusWindow.NextPreviousButtonDownColor = System.Drawing.Color.FromArgb(208, 228, 205);
            this.StatusWindow.NextPreviousButtonHoverColor = System.Drawing.Color.GhostWhite;
            this.StatusWindow.NextPreviousButtonShow = true;
            this.StatusWindow.NextPreviousButtonWidth = 16;
            this.StatusWindow.NextPreviousEnabled = true;
            this.StatusWindow.ProgressBackgroundColor = System.Drawing.Color.FromArgb(211, 238, 255);
            this.StatusWindow.ProgressFillColor = System.Drawing.Color.FromArgb(120, 108, 255);
            this.StatusWindow.ProgressMax = null;
            this.StatusWindow.ProgressValue = null;
            // 
            // btnLibrary
            // 
            resources.ApplyResources(this.btnLibrary, "btnLibrary");
            this.btnLibrary.BackColor = System.Drawing.Color.FromArgb(28, 55, 82);
            this.btnLibrary.BackgroundColor = System.Drawing.Color.FromArgb(28, 55, 82);
            this.btnLibrary.BackgroundHoverColor = System.Drawing.Color.FromArgb(47, 92, 138);
            this.btnLibrary.BorderColor = System.Drawing.Color.FromArgb(38, 106, 163);
            this.btnLibrary.CheckedEffect.AllowUncheckOnClick = false;
            this.btnLibrary.CheckedEffect.CheckedButtonColor = System.Drawing.Color.FromArgb(249, 253, 255);
            this.btnLibrary.CheckedEffect.TabStyleCheck = true;
            this.btnLibrary.CornerRadius = 0;
            this.btnLibrary.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnLibrary.GlowEffect.GlowColor = System.Drawing.Color.FromArgb(165, 223, 252);
            this.btnLibrary.GlowEffect.GlowPosition = default(VistaButton.GlowEffectSettings.GlowLocation);
            this.btnLibrary.HasBorder = true;
            this.btnLibrary.HighlightedInnerBorderColor = System.Drawing.Color.Transparent;
            this.btnLibrary.HoverBorderColor = System.Drawing.Color.FromArgb(153, 198, 217);
            this.btnLibrary.HoverGlassEffect.DrawNormalGlass = true;
            this.btnLibrary.HoverGlassEffect.DrawSquareGlass = false;
            this.btnLibrary.HoverGlassEffect.GlassAlphaEnd = 100;
            this.btnLibrary.HoverGlassEffect.GlassAlphaStart = 222;
            this.btnLibrary.HoverGlassEffect.GlassColor = System.Drawing.Color.FromArgb(41, 119, 182);
            this.btnLibrary.Image = ((System.Drawing.Image)(resources.GetObject("btnLibrary.Image")));
            this.btnLibrary.ImageAnimate = false;
            this.btnLibrary.IsChecked = true;
            this.btnLibrary.Name = "btnLibrary";
            this.btnLibrary.NormalGlassEffect.DrawNormalGlass = true;
            this.btnLibrary.NormalGlassEffect.DrawSquareGlass = true;
            this.btnLibrary.NormalGlassEffect.GlassAlphaEnd = 100;
            this.btnLibrary.NormalGlassEffect.GlassAlphaStart = 222;
            this.btnLibrary.NormalGlassEffect.GlassColor = System.Drawing.Color.FromArgb(41, 119, 182);
            this.btnLibrary.PressedBorderColor = System.Drawing.Color.FromArgb(153, 198, 217);
            this.btnLibrary.PressedGlassEffect.DrawNormalGlass = true;
            this.btnLibrary.PressedGlassEffect.DrawSquareGlass = false;
            this.btnLibrary.PressedGlassEffect.GlassAlphaStart = 100;
            this.btnLibrary.PressedGlassEffect.GlassColor = System.Drawing.Color.Black;
            this.btnLibrary.TabBackgroundColor = System.Drawing.Color.FromArgb(249, 253, 255);
            this.btnLibrary.TabBorderColor = System.Drawing.Color.Gray;
            this.btnLibrary.TextOffset = new System.Drawing.Point(45, 0);
            // 
            // btnRecordings
            // 
            resources.ApplyResources(this.btnRecordings, "btnRecordings");
            this.btnRecordings.BackColor = System.Drawing.Color.FromArgb(28, 55, 82);
            this.btnRecordings.BackgroundColor = System.Drawing.Color.FromArgb(28, 55, 82);
            this.btnRecordings.BackgroundHoverColor = System.Drawing.Color.FromArgb(47, 92, 138);
            this.btnRecordings.BorderColor = System.Drawing.Color.FromArgb(38, 106, 163);
            this.btnRecordings.CheckedEffect.AllowUncheckOnClick = false;
            this.btnRecordings.CheckedEffect.CheckedButtonColor = System.Drawing.Color.FromArgb(249, 253, 255);
            this.btnRecordings.CheckedEffect.TabStyleCheck = true;
            this.btnRecordings.CornerRadius = 0;
            this.btnRecordings.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnRecordings.GlowEffect.GlowColor = System.Drawing.Color.FromArgb(165, 223, 252);
            this.btnRecordings.GlowEffect.GlowPosition = default(VistaButton.GlowEffectSettings.GlowLocation);
            this.btnRecordings.HasBorder = true;
            this.btnRecordings.HighlightedInnerBorderColor = System.Drawing.Color.Transparent;
            this.btnRecordings.HoverBorderColor = System.Drawing.Color.FromArgb(153, 198, 217);
            this.btnRecordings.HoverGlassEffect.DrawNormalGlass = true;
            this.btnRecordings.HoverGlassEffect.DrawSquareGlass = false;
            this.btnRecordings.HoverGlassEffect.GlassAlphaEnd = 100;
            this.btnRecordings.HoverGlassEffect.GlassAlphaStart = 222;
            this.btnRecordings.HoverGlassEffect.GlassColor = System.Drawing.Color.FromArgb(41, 119, 182);
            this.btnRecordings.Image = ((System.Drawing.Image)(resources.GetObject("btnRecordings.Image")));
            this.btnRecordings.ImageAnimate = false;
            this.btnRecordings.Name = "btnRecordings";
            this.btnRecordings.NormalGlassEffect.DrawNormalGlass = true;
            this.btnRecordings.NormalGlassEffect.DrawSquareGlass = true;
            this.btnRecordings.NormalGlassEffect.GlassAlphaEnd = 100;
            this.btnRecordings.NormalGlassEffect.GlassAlphaStart = 222;
            this.btnRecordings.NormalGlassEffect.GlassColor = System.Drawing.Color.FromArgb(41, 119, 182);
            this.btnRecordings.PressedBorderColor = System.Drawing.Color.FromArgb(153, 198, 217);
            this.btnRecordings.PressedGlassEffect.DrawNormalGlass = true;
            this.btnRecordings.PressedGlassEffect.DrawSquareGlass = false;
            this.btnRecordings.PressedGlassEffect.GlassAlphaStart = 100;
            this.btnRecordings.PressedGlassEffect.GlassColor = System.Drawing.Color.Black;
            this.btnRecordings.TabBackgroundColor = System.Drawing.Color.FromArgb(249, 253, 255);
            this.btnRecordings.TabBorderColor = System.Drawing.Color.Gray;
            this.btnRecordings.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnRecordings.TextOffset = new System.Drawing.Point(54, 0);
            // 
            // btnApplicationManager
            // 
            resources.ApplyResources(this.btnApplicationManager, "btnApplicationManager");
            this.btnApplicationManager.BackColor = System.Drawing.Color.FromArgb(28, 55, 82);
            this.btnApplicationManager.BackgroundColor = System.Drawing.Color.FromArgb(28, 55, 82);
            this.btnApplicationManager.BackgroundHoverColor = System.Drawing.Color.FromArgb(47, 92, 138);
            this.btnApplicationManager.BackgroundPressedColor = System.Drawing.Color.FromArgb(8, 35, 62);
            this.btnApplicationManager.BorderColor = System.Drawing.Color.FromArgb(38, 106, 163);
            this.btnApplicationManager.CheckedEffect.AllowUncheckOnClick = false;
            this.btnApplicationManager.CheckedEffect.CheckedButtonColor = System.Drawing.Color.FromArgb(249, 253, 255);
            this.btnApplicationManager.CheckedEffect.TabStyleCheck = true;
            this.btnApplicationManager.CornerRadius = 0;
            this.btnApplicationManager.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnApplicationManager.GlowEffect.GlowColor = System.Drawing.Color.FromArgb(165, 223, 252);
            this.btnApplicationManager.GlowEffect.GlowPosition = default(VistaButton.GlowEffectSettings.GlowLocation);
            this.btnApplicationManager.HasBorder = true;
            this.btnApplicationManager.HighlightedInnerBorderColor = System.Drawing.Color.Transparent;
            this.btnApplicationManager.HoverBorderColor = System.Drawing.Color.FromArgb(153, 198, 217);
            this.btnApplicationManager.HoverGlassEffect.DrawNormalGlass = true;
            this.btnApplicationManager.HoverGlassEffect.DrawSquareGlass = false;
            this.btnApplicationManager.HoverGlassEffect.GlassAlphaEnd = 100;
            this.btnApplicationManager.HoverGlassEffect.GlassAlphaStart = 222;
            this.btnApplicationManager.HoverGlassEffect.GlassColor = System.Drawing.Color.FromArgb(41, 119, 182);
            this.btnApplicationManager.Image = ((System.Drawing.Image)(resources.GetObject("btnApplicationManager.Image")));
            this.btnApplicationManager.ImageAnimate = false;
            this.btnApplicationManager.Name = "btnApplicationManager";
            this.btnApplicationManager.NormalGlassEffect.DrawNormalGlass = true;
            this.btnApplicationManager.NormalGlassEffect.DrawSquareGlass = true;
            this.btnApplicationManager.NormalGlassEffect.GlassAlphaEnd = 100;
            this.btnApplicationManager.NormalGlassEffect.GlassAlphaStart = 222;
            this.btnApplicationManager.NormalGlassEffect.GlassColor = System.Drawing.Color.FromArgb(41, 119, 182);
            this.btnApplicationManager.PressedBorderColor = System.Drawing.Color.FromArgb(153, 198, 217);
            this.btnApplicationManager.PressedGlassEffect.DrawNormalGlass = true;
            this.btnApplicationManager.PressedGlassEffect.DrawSquareGlass = false;
            this.btnApplicationManager.PressedGlassEffect.GlassAlphaStart = 150;
            this.btnApplicationManager.PressedGlassEffect.GlassColor = System.Drawing.Color.Black;
            this.btnApplicationManager.TabBackgroundColor = System.Drawing.Color.FromArgb(249, 253, 255);
            this.btnApplicationManager.TabBorderColor = System.Drawing.Color.Gray;
            this.btnApplicationManager.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnApplicationManager.TextOffset = new System.Drawing.Point(44, 0);
            // 
            // btnOnline
            // 
            resources.ApplyResources(this.btnOnline, "btnOnline");
            this.btnOnline.BackColor = System.Drawing.Color.FromArgb(28, 55, 82);
            this.btnOnline.BackgroundColor = System.Drawing.Color.FromArgb(28, 55, 82);
            this.btnOnline.BackgroundHoverColor = System.Drawing.Color.FromArgb(47, 92, 138);
            this.btnOnline.BorderColor = System.Drawing.Color.FromArgb(38, 106, 163);
            this.btnOnline.CheckedEffect.AllowUncheckOnClick = false;
            this.btnOnline.CheckedEffect.CheckedButtonColor = System.Drawing.Color.FromArgb(249, 253, 255);
            this.btnOnline.CheckedEffect.TabStyleCheck = true;
            this.btnOnline.CornerRadius = 0;
            this.btnOnline.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOnline.GlowEffect.GlowColor = System.Drawing.Color.FromArgb(165, 223, 252);
            this.btnOnline.GlowEffect.GlowPosition = default(VistaButton.GlowEffectSettings.GlowLocation);
            this.btnOnline.HasBorder = true;
            this.btnOnline.HighlightedInnerBorderColor = System.Drawing.Color.Transparent;
            this.btnOnline.HoverBorderColor = System.Drawing.Color.FromArgb(153, 198, 217);
            this.btnOnline.HoverGlassEffect.DrawNormalGlass = true;
            this.btnOnline.HoverGlassEffect.DrawSquareGlass = false;
            this.btnOnline.HoverGlassEffect.GlassAlphaEnd = 100;
            this.btnOnline.HoverGlassEffect.GlassAlphaStart = 222;
            this.btnOnline.HoverGlassEffect.GlassColor = System.Drawing.Color.FromArgb(41, 119, 182);
            this.btnOnline.Image = ((System.Drawing.Image)(resources.GetObject("btnOnline.Image")));
            this.btnOnline.ImageAnimate = false;
            this.btnOnline.Name = "btnOnline";
            this.btnOnline.NormalGlassEffect.DrawNormalGlass = true;
            this.btnOnline.NormalGlassEffect.DrawSquareGlass = true;
            this.btnOnline.NormalGlassEffect.GlassAlphaEnd = 100;
            this.btnOnline.NormalGlassEffect.GlassAlphaStart = 222;
            this.btnOnline.NormalGlassEffect.GlassColor = System.Drawing.Color.FromArgb(41, 119, 182);
            this.btnOnline.PressedBorderColor = System.Drawing.Color.FromArgb(153, 198, 217);
            this.btnOnline.PressedGlassEffect.DrawNormalGlass = true;
            this.btnOnline.PressedGlassEffect.DrawSquareGlass = false;
            this.btnOnline.PressedGlassEffect.GlassAlphaStart = 100;
            this.btnOnline.PressedGlassEffect.GlassColor = System.Drawing.Color.Black;
            this.btnOnline.TabBackgroundColor = System.Drawing.Color.FromArgb(249, 253, 255);
            this.btnOnline.TabBorderColor = System.Drawing.Color.Gray;
            this.btnOnline.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOnline.TextOffset = new System.Drawing.Point(37, 4);
            // 
            // customerServiceToolsToolStripMenuItem
            // 
            this.customerServiceToolsToolStripMenuItem.Name = "customerServiceToolsToolStripMenuItem";
            resources.ApplyResources(this.customerServiceToolsToolStripMenuItem, "customerServiceToolsToolStripMenuItem");
            this.customerServiceToolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.transferPenLogToolStripMenuItem,
            this.viewLDDataFolder,
            this.recoverSmartpenToolStripMenuItem});
            this.customerServiceToolsToolStripMenuItem.Click += new System.EventHandler(this.customerServiceToolsToolStripMenuItem_Click);
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = true;
            this.Controls.Add(this.pnlMDIParent);
            this.Controls.Add(this.toolbarPanel);
            this.Controls.Add(this.comboBoxPenSelector);
            this.Controls.Add(this.mainMenuStrip);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.MainMenuStrip = this.mainMenuStrip;
            this.MaximizeBox = true;
            this.MinimizeBox = true;
            this.Name = "MainForm";
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Controls.SetChildIndex(this.mainMenuStrip, 0);
            this.Controls.SetChildIndex(this.comboBoxPenSelector, 0);
            this.Controls.SetChildIndex(this.toolbarPanel, 0);
            this.Controls.SetChildIndex(this.pnlMDIParent, 0);
            this.mainMenuStrip.ResumeLayout(false);
            this.mainMenuStrip.PerformLayout();
            this.toolbarPanel.ResumeLayout(false);
            this.toolbarPanel.PerformLayout();
            this.toolbarLayout.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion


        #region sub-controllers
        internal class StatusController
        {
            private bool _noMessages;
            static MainForm _mainForm;
            internal static com.Quabenor.Common.Controls.MultiStatusHandler StatusMessageService = new com.Quabenor.Common.Controls.MultiStatusHandler();

            public StatusController(MainForm mainForm)
            {
                _mainForm = mainForm;
            }

            internal static void InitializeMessageService()
            {
                // Setup message event handlers
                StatusMessageService.OnStatusMessageChanged += new com.Quabenor.Common.Controls.MultiStatusHandler.StatusMessageChangedEvent(StatusMessageService_OnStatusMessageChanged);
                StatusMessageService.OnStatusMessageEmpty += new com.Quabenor.Common.Controls.MultiStatusHandler.StatusMessageEmptyEvent(StatusMessageService_OnStatusMessageEmpty);
                StatusMessageService.OnStatusMessageRotated += new com.Quabenor.Common.Controls.MultiStatusHandler.StatusMessageRotatedEvent(StatusMessageService_OnStatusMessageRotated);

                // Initialize the status bar
                StatusMessageService.AddMessage(null, Strings.STATUS_WELCOME, 1); // add default welcome message
                Logger.LogCategory("Service Initialized", "MESSAGESERVICE");
            }


            static void StatusMessageService_OnStatusMessageRotated(string group, string message, Action<int> actionChanged, int messagesRemaining, int? progressValue, int? progressMax)
            {
                if (message != _mainForm.StatusWindow.MessageText)
                {
                    if (actionChanged != null)
                    {
                        _mainForm.StatusWindow.TransitionToText(message, EnhancedStatusWindow.TransitionEffect.DownNext);
                    }
                    else
                    {
                        _mainForm.StatusWindow.TransitionToText(message, EnhancedStatusWindow.TransitionEffect.DownNext);
                    }
                }
                _mainForm.StatusWindow.ProgressMax = progressMax;
                _mainForm.StatusWindow.ProgressValue = progressValue;
            }

            static void MessageGettingStartedAction(int param)
            {
                System.Diagnostics.Process.Start("Http://www.smartpen.example");
            }

            internal static void ShutDownMessageService()
            {
                StatusMessageService.Dispose();
            }

            static void StatusMessageService_OnStatusMessageChanged(com.Quabenor.Common.Controls.MultiStatusHandler.MessageChangeReason changeReason, string group, string message, Action<int> actionChanged, int messagesRemaining, int? progressValue, int? progressMax, bool isCurrentMessage)
            {
                _mainForm.StatusWindow.NextPreviousEnabled = messagesRemaining > 1;

                // New messages need to clear the WELCOMEHELP status.
                if (changeReason == com.Quabenor.Common.Controls.MultiStatusHandler.MessageChangeReason.NewMessage)
                {
                    if (group != "WELCOMEHELP")
                    {
                        StatusMessageService.ClearMessage("WELCOMEHELP");
                    }
                }

                // New messages interrupt the current message
                if (changeReason == com.Quabenor.Common.Controls.MultiStatusHandler.MessageChangeReason.NewMessage)
                {
                    if (_statusController._noMessages)
                    {
                        _mainForm.StatusWindow.TransitionToText(message, EnhancedStatusWindow.TransitionEffect.DownNext, progressValue, progressMax);
                    }
                    _statusController._noMessages = false;
                    
                    
                }

                // If it's the current message, change it to the new text and max value
                if (changeReason == com.Quabenor.Common.Controls.MultiStatusHandler.MessageChangeReason.Update)
                {
                    if (isCurrentMessage)
                    {
                        _mainForm.StatusWindow.TransitionToText(message, EnhancedStatusWindow.TransitionEffect.None, progressValue, progressMax);
                        _mainForm.StatusWindow.ProgressMax = progressMax;
                        _mainForm.StatusWindow.ProgressValue = progressValue;
                    }
                }

                // If it's the current message, change it to the new progress
                if (changeReason == com.Quabenor.Common.Controls.MultiStatusHandler.MessageChangeReason.ProgressUpdate)
                {
                    if (isCurrentMessage)
                    {
                        _mainForm.StatusWindow.ProgressMax = progressMax;
                        _mainForm.StatusWindow.ProgressValue = progressValue;
                    }
                }
                               
                _mainForm.StatusWindow.NextPreviousEnabled = StatusMessageService.MessageCount() > 1;
            }

            static void StatusMessageService_OnStatusMessageEmpty()
            {
                // Force the Next/Previous Buttons to display correctly when no messages are available
                _mainForm.StatusWindow.NextPreviousEnabled = false;
                
                _mainForm.StatusWindow.TransitionToText(Strings.STATUS_WELCOME, EnhancedStatusWindow.TransitionEffect.DownNext);
                _statusController._noMessages = true;
                
            }

            public static void StatusWindow_MessageClick(object sender, MouseEventArgs e)
            {
                com.Quabenor.Common.Controls.MultiStatusHandler.MessageData messageData = StatusMessageService.GetCurrentMessage();
                if (messageData == null || messageData.MessageAction == null)
                {
                    return;
                }
                Logger.LogCategory("Message '" + messageData.MessageText + "' Clicked.", "_mainForm.StatusWindow");
                messageData.MessageAction(0);
            }

            public static void StatusWindow_NextButtonClick(object sender, MouseEventArgs e)
            {
                StatusMessageService.ShowNextMessage();
            }

            public static void StatusWindow_PreviousButtonClick(object sender, MouseEventArgs e)
            {
                StatusMessageService.ShowPreviousMessage();
            }
        }

        internal class DebugOnlyDesignerCode
        {
            public ToolStripMenuItem DebugToolStripMenuItem;
            public ToolStripMenuItem ShowDebugWindowsMenuItem;
            public ToolStripMenuItem RegenerateIndexes;
            public ToolStripMenuItem PauseDatabase;
            public ToolStripMenuItem SetPenDateTime;
            public ToolStripMenuItem WipeUserDataFromPen;
            public ToolStripMenuItem ShowLogToolStripMenuItem;
            public ToolStripMenuItem ShowDatabasesToolStripMenuItem;
            public ToolStripMenuItem ShowDebugUserSettingsToolStripMenuItem;
            public ToolStripMenuItem ShowDebugPenPropertiesToolStripMenuItem;
            private MainForm _mainForm;

            public DebugOnlyDesignerCode(MainForm mainform)
            {
                _mainForm = mainform;
            }
            private void InitializeDebugMenus(ToolStrip mainMenuStrip)
            {
                this.DebugToolStripMenuItem = new ToolStripMenuItem();
                this.ShowDebugWindowsMenuItem = new ToolStripMenuItem();
                this.RegenerateIndexes = new ToolStripMenuItem();
                this.PauseDatabase = new ToolStripMenuItem();
                this.SetPenDateTime = new ToolStripMenuItem();
                this.WipeUserDataFromPen = new ToolStripMenuItem();
                this.ShowLogToolStripMenuItem = new ToolStripMenuItem();
                this.ShowDatabasesToolStripMenuItem = new ToolStripMenuItem();
                this.ShowDebugUserSettingsToolStripMenuItem = new ToolStripMenuItem();
                this.ShowDebugPenPropertiesToolStripMenuItem = new ToolStripMenuItem();

                // 
                // mainMenuStrip
                // 
                mainMenuStrip.Items.AddRange(new ToolStripItem[] {
                this.DebugToolStripMenuItem});
                // 
                // DebugToolStripMenuItem
                // 
                this.DebugToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.ShowDebugWindowsMenuItem,
                this.RegenerateIndexes,
                this.PauseDatabase,
                this.ShowLogToolStripMenuItem,
                this.ShowDatabasesToolStripMenuItem,
                this.ShowDebugUserSettingsToolStripMenuItem,
                this.SetPenDateTime,
                this.WipeUserDataFromPen,
                this.ShowDebugPenPropertiesToolStripMenuItem});
                this.DebugToolStripMenuItem.Name = "DebugToolStripMenuItem";
                this.DebugToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
                this.DebugToolStripMenuItem.Text = "&Debug";
                // 
                // ShowDebugWindowsMenuItem
                // 
                this.ShowDebugWindowsMenuItem.Name = "ShowDebugWindowsMenuItem";
                this.ShowDebugWindowsMenuItem.Size = new System.Drawing.Size(152, 22);
                this.ShowDebugWindowsMenuItem.Text = "Show Debug Windows";

                this.PauseDatabase.Name = "PauseDatabase";
                this.PauseDatabase.Size = new System.Drawing.Size(152, 22);
                this.PauseDatabase.Text = "Pause Database";
                this.PauseDatabase.Checked = false;

                // 
                // RegenerateIndexes
                // 
                this.RegenerateIndexes.Name = "GenerateSearchIndexes";
                this.RegenerateIndexes.Size = new System.Drawing.Size(152, 22);
                this.RegenerateIndexes.Text = "Regenerate Search Indexes";
                // 
                // SetPenDateTime
                // 
                this.SetPenDateTime.Name = "SetPenDateTime";
                this.SetPenDateTime.Size = new System.Drawing.Size(152, 22);
                this.SetPenDateTime.Text = "Set Pen Date Time";
                // 
                // WipeUserDataFromPen
                // 
                this.WipeUserDataFromPen.Name = "WipeUserDataFromPen";
                this.WipeUserDataFromPen.Size = new System.Drawing.Size(152, 22);
                this.WipeUserDataFromPen.Text = "Wipe User Data From Pen";
                // 
                // viewlog
                // 
                this.ShowLogToolStripMenuItem.Name = "viewlog";
                this.ShowLogToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
                this.ShowLogToolStripMenuItem.Text = "View Log";
                // 
                // showdatabase
                // 
                this.ShowDatabasesToolStripMenuItem.Name = "showdatabases";
                this.ShowDatabasesToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
                this.ShowDatabasesToolStripMenuItem.Text = "Show Databases";
                // 
                // ShowDebugUserSettingsToolStripMenuItem
                // 
                this.ShowDebugUserSettingsToolStripMenuItem.Name = "showdebugusersettings";
                this.ShowDebugUserSettingsToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
                this.ShowDebugUserSettingsToolStripMenuItem.Text = "Show Debug User Settings";
                // 
                // ShowDebugPenPropertiesToolStripMenuItem
                // 
                this.ShowDebugPenPropertiesToolStripMenuItem.Name = "showdebugpenproperties";
                this.ShowDebugPenPropertiesToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
                this.ShowDebugPenPropertiesToolStripMenuItem.Text = "Pen Properties Tool";
            }

            public void InitializeDebugComponents(ToolStrip mainMenuStrip)
            {
                InitializeDebugMenus(mainMenuStrip);
            }
        }

        internal class CommandController
        {
            private static readonly CommandInvoker Commands = new CommandInvoker();
            static MainForm _mainForm;

            WindowsCommand cmdRegisterPen;
            WindowsCommand cmdUnregisterPen;
            WindowsCommand cmdRenamePen;
            WindowsCommand cmdRemovePen;
            WindowsCommand cmdRecoverPen;
            WindowsCommand cmdViewLDFolder;
            WindowsCommand cmdTransferPenLog;
            WindowsCommand cmdCheckForUpdates;

            public CommandController(MainForm mainform)
            {
                _mainForm = mainform;
                InitializeCommands();
            }

            public static void ExecuteCommand(string commandName)
            {
                Commands.Execute(commandName);
            }

            public static void ExecuteCommand(string commandName, WindowsCommandArguments arguments)
            {
                Commands.Execute(commandName, arguments);
            }

            public void InitializeCommands()
            {

                #region File Menu Commands
                WindowsCommand cmd = Commands.AddCommand(new CloseApplication(_mainForm, new object[] { _mainForm.exitMenuItem }));
                _mainForm.exitMenuItem.Click += new EventHandler(cmd.ExecuteEvent);
                _mainForm.FormClosing += new FormClosingEventHandler(cmd.ExecuteEvent);        
                
                #endregion

                #region Navigation Menu Commands
                _mainForm.userSettingsMenuItem.Click += new EventHandler(Commands.AddCommand(new ShowUserSettings(new object[] { _mainForm.userSettingsMenuItem }, _mainForm)).ExecuteEvent);

                #endregion
                #region Tools Menu commands

                cmdRegisterPen = new RegisterPen(new object[] { _mainForm.registerSmartpenToolStripMenuItem }, _mainForm);
                cmdUnregisterPen = new UnregisterPen(new object[] { _mainForm.unregisterSmartpenToolStripMenuItem});
                cmdRenamePen = new RenamePen(new object[] { _mainForm.renameSmartpenToolStripMenuItem }, _mainForm);
                cmdRemovePen = new RemovePen(new object[] { _mainForm.removeSmartpenToolStripMenuItem }, _mainForm);
                cmdRecoverPen = new RecoverPen(new object[] { _mainForm.recoverSmartpenToolStripMenuItem }, _mainForm);
                cmdTransferPenLog = new TransferPenLog(new object[] { _mainForm.transferPenLogToolStripMenuItem }, _mainForm);
                cmdViewLDFolder = new ViewLDFolder(new object[] { _mainForm.viewLDDataFolder });

                _mainForm.registerSmartpenToolStripMenuItem.Click += new EventHandler(Commands.AddCommand(cmdRegisterPen).ExecuteEvent);
                _mainForm.unregisterSmartpenToolStripMenuItem.Click += new EventHandler(Commands.AddCommand(cmdUnregisterPen).ExecuteEvent);
                _mainForm.renameSmartpenToolStripMenuItem.Click += new EventHandler(Commands.AddCommand(cmdRenamePen).ExecuteEvent);
                _mainForm.removeSmartpenToolStripMenuItem.Click += new EventHandler(Commands.AddCommand(cmdRemovePen).ExecuteEvent);
                _mainForm.recoverSmartpenToolStripMenuItem.Click += new EventHandler(Commands.AddCommand(cmdRecoverPen).ExecuteEvent);
                _mainForm.transferPenLogToolStripMenuItem.Click += new EventHandler(Commands.AddCommand(cmdTransferPenLog).ExecuteEvent);
                _mainForm.viewLDDataFolder.Click += new EventHandler(Commands.AddCommand(cmdViewLDFolder).ExecuteEvent);

                #endregion

                #region Help Menu Commands

                _mainForm.aboutToolStripMenuItem.Click += new EventHandler(Commands.AddCommand(new HelpAbout(new object[] { _mainForm.aboutToolStripMenuItem }, _mainForm)).ExecuteEvent);
                

                WindowsCommand cmdViewHelpFile;

                cmdViewHelpFile = new ViewHelpFile(new object[] { _mainForm.quabenorDesktopManualToolStripMenuItem }, _mainForm, ("QuabenorDesktopUserGuide_Win.pdf"));
                cmdViewHelpFile.AutoChangeCanExecuteOnBusy = false;
                Commands.AddCommand(cmdViewHelpFile);
                _mainForm.quabenorDesktopManualToolStripMenuItem.Click += new EventHandler(cmdViewHelpFile.ExecuteEvent);


                cmdViewHelpFile = new ViewHelpFile(new object[] { _mainForm.pulseSmartpenManualToolStripMenuItem }, _mainForm, ("PulseSmartpenUserGuide.pdf"));
                cmdViewHelpFile.AutoChangeCanExecuteOnBusy = false;
                Commands.AddCommand(cmdViewHelpFile);
                _mainForm.pulseSmartpenManualToolStripMenuItem.Click += new EventHandler(cmdViewHelpFile.ExecuteEvent);


                WindowsCommand cmdQuabenorOnlineHelp = new OnlineHelp(new object[] { _mainForm.onlineHelpToolStripMenuItem }, _mainForm);
                cmdQuabenorOnlineHelp.AutoChangeCanExecuteOnBusy = false;
                Commands.AddCommand(cmdQuabenorOnlineHelp);
                _mainForm.onlineHelpToolStripMenuItem.Click += new EventHandler(cmdQuabenorOnlineHelp.ExecuteEvent);

                WindowsCommand cmdSaveCustomerServiceData = new SaveCustomerServiceData(_mainForm, _mainForm.saveCustomerServiceDataMenuItem);
                cmdSaveCustomerServiceData.AutoChangeCanExecuteOnBusy = false;
                Commands.AddCommand(cmdSaveCustomerServiceData);
                _mainForm.saveCustomerServiceDataMenuItem.Click += new EventHandler(cmdSaveCustomerServiceData.ExecuteEvent);

                cmdCheckForUpdates = new CheckForUpdates(new object[] { _mainForm.checkForUpdatesToolStripMenuItem }, _mainForm);
                Commands.AddCommand(cmdCheckForUpdates);
                _mainForm.checkForUpdatesToolStripMenuItem.Click += new EventHandler(cmdCheckForUpdates.ExecuteEvent);       
         
                #endregion Help Menu Commands

                #region Window Commands

                cmd = new ShowPageViewer(new object[] { _mainForm.btnLibrary, _mainForm.pageViewerMenuItem });
                Commands.AddCommand(cmd);
                _mainForm.btnLibrary.Click += new EventHandler(cmd.ExecuteEvent);
                _mainForm.pageViewerMenuItem.Click += new EventHandler(cmd.ExecuteEvent);

                cmd = new ShowRecordings(new object[] { _mainForm.btnRecordings, _mainForm.recordingsMenuItem });
                Commands.AddCommand(cmd);
                _mainForm.btnRecordings.Click += new EventHandler(cmd.ExecuteEvent);
                _mainForm.recordingsMenuItem.Click += new EventHandler(cmd.ExecuteEvent);

                cmd = new ShowQuabenorOnline(new object[] { _mainForm.btnOnline, _mainForm.quabenorOnlineMenuItem });
                Commands.AddCommand(cmd);
                _mainForm.btnOnline.Click += new EventHandler(cmd.ExecuteEvent);
                _mainForm.quabenorOnlineMenuItem.Click += new EventHandler(cmd.ExecuteEvent);

                cmd = new ShowApplicationManager(new object[] { _mainForm.btnApplicationManager, _mainForm.smartpenManagerMenuItem });
                Commands.AddCommand(cmd);
                _mainForm.btnApplicationManager.Click += new EventHandler(cmd.ExecuteEvent);
                _mainForm.smartpenManagerMenuItem.Click += new EventHandler(cmd.ExecuteEvent);

                _viewController.ViewChanged += new EventHandler<ViewController.ViewChangedEventArgs>(MainFormViewChanged);     
                #endregion
#if DEBUG
                DebugOnlyDesignerCode debug = _debugOnlyDesignerCode;
                debug.RegenerateIndexes.Click += new EventHandler(Commands.AddCommand(new DebugRegenerateSearchIndexes(new object[] { debug.RegenerateIndexes })).ExecuteEvent);
                debug.PauseDatabase.Click += new EventHandler(Commands.AddCommand(new DebugPauseDatabase(new object[] { debug.PauseDatabase })).ExecuteEvent);
                debug.SetPenDateTime.Click += new EventHandler(Commands.AddCommand(new SetPenDateTime(new object[] { debug.SetPenDateTime })).ExecuteEvent);
                debug.WipeUserDataFromPen.Click += new EventHandler(Commands.AddCommand(new WipeUserDataFromPen(new object[] { debug.WipeUserDataFromPen })).ExecuteEvent);
                debug.ShowLogToolStripMenuItem.Click += new EventHandler(Commands.AddCommand(new DebugShowLog(new object[] { debug.ShowLogToolStripMenuItem })).ExecuteEvent);
                debug.ShowDatabasesToolStripMenuItem.Click += new EventHandler(Commands.AddCommand(new DebugShowDatabases(new object[] { debug.ShowDatabasesToolStripMenuItem })).ExecuteEvent);
                debug.ShowDebugUserSettingsToolStripMenuItem.Click += new EventHandler(Commands.AddCommand(new ShowDebugUserSettings(new object[] { debug.ShowDebugUserSettingsToolStripMenuItem }, _mainForm)).ExecuteEvent);
#endif

                PenSelectorService.SelectedPenChanged += new EventHandler<PenSelectorService.SelectedPenChangedEventArgs>(PenSelectorService_SelectedPenChanged);
                PenSelectorService.PenSelectorServiceInitialized += new EventHandler(PenSelectorService_PenSelectorServiceInitialized); 
                Pen.PenService.PenStateChanged += new EventHandler<Pen.PenService.PenStateChangedEventArgs>(PenService_PenStateChanged);
             }

            static void MainFormViewChanged(object sender, ViewController.ViewChangedEventArgs e)
            {
            }

            void PenSelectorService_PenSelectorServiceInitialized(object sender, EventArgs e)
            {
                UpdatePenCommands();
            }

            void PenSelectorService_SelectedPenChanged(object sender, PenSelectorService.SelectedPenChangedEventArgs e)
            {
                UpdatePenCommands();
            }

            void PenService_PenStateChanged(object sender, Pen.PenService.PenStateChangedEventArgs e)
            {
                if (e.NewState == Pen.PenState.Initialized)
                {
                    UpdatePenCommands();
                }
                if (e.NewState == Pen.PenState.Verified || e.NewState == Pen.PenState.Removing)
                {
                    UpdatePenCommands();
                }
            }

            void UpdatePenCommands()
            {
                int penID = PenSelectorService.GetSelectedPenDatabaseID();
                bool validPen = (penID != -1);
                bool penConnected = validPen && Pen.PenService.GetPenConnected(penID);

                cmdRegisterPen.CanExecute = validPen && penConnected;
                cmdUnregisterPen.CanExecute = validPen && penConnected;
                cmdRenamePen.CanExecute = validPen && penConnected;
                cmdRemovePen.CanExecute = validPen && !penConnected;
            }
        }

        internal class ViewController
        {
            internal class ViewChangedEventArgs : EventArgs
            {
                public BaseViewForm NewViewForm { get; private set; }
                public Type OldViewFormType { get; private set; }

                public ViewChangedEventArgs(BaseViewForm newForm, Type oldFormType)
                {
                    this.NewViewForm = newForm;
                    this.OldViewFormType = oldFormType;
                }
            }

            private static MainForm _mainForm;
            public BaseViewForm CurrentViewForm;
            private Type _prevViewFormType;

            public ViewController(MainForm mainform)
            {
                _mainForm = mainform;
            }


            
            internal BaseViewForm GetRememberedForm(Type formToRemember)
            {
                foreach(BaseViewForm form in StoredViews)
                {
                    if (form.GetType() == formToRemember)
                    {
                        return form;
                    }
                }
                return null;
            }
            
            private bool RememberView()
            {
                if (!(CurrentViewForm is NotebookAndPageForm))
                {
                    return false;
                }

                foreach (BaseViewForm form in StoredViews)
                {
                    if (form is NotebookAndPageForm)
                    {
                        return true;
                    }
                }

                StoredViews.Add(CurrentViewForm);
                return true;
            }

            public BaseViewForm SetView(Type form)
            {
                System.GC.Collect();

                if (form.BaseType != typeof(BaseViewForm))
                {
                    throw new ArgumentException("form must be of type BaseViewForm");
                }

                _prevViewFormType = CurrentViewForm == null ? null : CurrentViewForm.GetType();

                if (CurrentViewForm != null)
                {
                    if (form == CurrentViewForm.GetType())
                    {
                        return CurrentViewForm;
                    }

                    if (CurrentViewForm.MainMenuStrip != null)
                    {
                        ToolStripManager.RevertMerge(_mainForm.MainMenuStrip);
                    }

                    // RememberView will only remember the Page View.
                    if (! RememberView())
                    { 
                        CurrentViewForm.Uninitialize();
                        CurrentViewForm.Close();
                        CurrentViewForm = null;
                    }
                    else
                    { 
                        CurrentViewForm.Uninitialize();
                        CurrentViewForm.Visible = false; 
                    }

                }

                BaseViewForm newForm = GetRememberedForm(form);
                if (newForm == null)
                {
                    System.Reflection.ConstructorInfo info = form.GetConstructor(new Type[] { typeof(MainForm) });
                    newForm = (BaseViewForm)info.Invoke(new object[] { _mainForm });
                }

                CurrentViewForm = newForm;

                newForm.Initialize();

                newForm.MdiParent = _mainForm;

                newForm.Parent = _mainForm.pnlMDIParent;
                newForm.Dock = DockStyle.Fill;
                newForm.BackColor = _mainForm.pnlMDIParent.BackColor;
                newForm.Show();

                if (newForm.MainMenuStrip != null)
                {
                    ToolStripManager.Merge(newForm.MainMenuStrip, _mainForm.MainMenuStrip);
                }
                _mainForm.comboBoxPenSelector.Enabled = !(CurrentViewForm is DownloadManagerForm);
                this.OnViewChanged();
                return CurrentViewForm;
            }

            public void CancelOnlineView()
            {
                if (_mainForm.InvokeRequired)
                {
                    _mainForm.BeginInvoke((MethodInvoker)delegate()
                       {
                           CancelOnlineView();
                       });
                    return;
                }

                if (CurrentViewForm != null)
                {
                    this.OnViewChanged();
                }
            }

            internal static readonly List<BaseViewForm> StoredViews = new List<BaseViewForm>();

    

            
            #region View Changed

            /// <summary>
            /// Occurs after the ViewController switches the displayed view.
            /// </summary>
            internal event EventHandler<ViewChangedEventArgs> ViewChanged;

            private void OnViewChanged()
            {
                EventHandler<ViewChangedEventArgs> viewChanged = ViewChanged;
                if (viewChanged != null)
                {
                    viewChanged(this, new ViewChangedEventArgs(this.CurrentViewForm, _prevViewFormType));
                }
            }

            #endregion

        }

        internal class SearchController
        {
            public SearchController()
            {
                InitializeSearchController();
            }

            #region public functions
            internal void Search(string searchTerm, bool searchWholeWord, long[] notebookIDs, long currentPenID, bool reportLinkedPages)
            {
                PrilaTroSearchService.Search(searchTerm, searchWholeWord, notebookIDs, currentPenID, reportLinkedPages);
            }
            #endregion

            #region Search Event handlers
            private static void InitializeSearchController()
            {
                PrilaTroSearchService.IndexProgressChanged += new PrilaTroSearchService.ProgressChangedEvent(IndexingProgressChangedHandler);
                PrilaTroSearchService.SearchStarted += new PrilaTroSearchService.SearchSearcherWorker.SearchStartedEvent(SearchStartedHandler);
                PrilaTroSearchService.SearchProgressChanged += new PrilaTroSearchService.ProgressChangedEvent(SearchProgressChangedHandler);
                PrilaTroSearchService.SearchCompleted += new PrilaTroSearchService.SearchSearcherWorker.SearchCompletedEvent(SearchCompletedHandler);
                PrilaTroSearchService.SearchItemFound += new PrilaTroSearchService.SearchSearcherWorker.SearchItemFoundEvent(SearchItemFoundHandler);
            }

            static void SearchItemFoundHandler(long notebookID, long pageID, int[] startStroke, int[] endStroke)
            {
                NotebookAndPageForm notebookAndPage = (NotebookAndPageForm)_viewController.GetRememberedForm(typeof(NotebookAndPageForm));
                if (notebookAndPage == null)
                {
                    return;
                }
                notebookAndPage.AddPageToSearchResults(notebookID, pageID, startStroke, endStroke);
            }

            static void SearchStartedHandler(string searchTerm)
            {
                StatusController.StatusMessageService.ClearMessage("Search_Status_Complete");
                StatusController.StatusMessageService.AddMessage("Search_Status", string.Format(Strings.STATUS_SEARCH, searchTerm));
                
                if (!(_viewController.CurrentViewForm is NotebookAndPageForm))
                {
                    _viewController.SetView(typeof(NotebookAndPageForm));
                    
                }

                ((NotebookAndPageForm)_viewController.CurrentViewForm).InitializeSearchTab();
            }

            private static void SearchProgressChangedHandler(PrilaTroSearchService.ProgressChangedEventArgs args)
            {
                if (args == null)
                {
                    throw new ArgumentNullException("args");
                }
                StatusController.StatusMessageService.ChangeMessage("Search_Status", null, args.CurrentItem, args.SearchItems);
            }

            static void SearchCompletedHandler(int hits)
            {
                if (hits > 0)
                {
                    SystemSoundService.PlaySound(SystemSoundService.SystemSoundType.SearchGood);
                }
                else
                {
                    SystemSoundService.PlaySound(SystemSoundService.SystemSoundType.SearchBad);
                }

                StatusController.StatusMessageService.ClearMessage("Search_Status");
                StatusController.StatusMessageService.AddMessage("Search_Status_Complete", Strings.SEARCH_COMPLETE_STATUSMESSAGE, 2);
                
            }

            private static void IndexingProgressChangedHandler(PrilaTroSearchService.ProgressChangedEventArgs args)
            {
                if (args == null)
                {
                    throw new ArgumentNullException("args");
                }
                
                if (args.CurrentItem == args.SearchItems) // we are complete
                {
                    // remove the indexing message
                    StatusController.StatusMessageService.ClearMessage("SearchIndex_Status");
                }
                else
                {
                    StatusController.StatusMessageService.AddMessage("SearchIndex_Status", Strings.STATUS_INDEXING,
                        args.CurrentItem, args.SearchItems);
                }

            }
            #endregion
        }

        #endregion
    }
}
