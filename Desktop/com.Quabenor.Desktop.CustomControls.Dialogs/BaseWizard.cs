/*
 * A Windows Forms wizard dialog that shows one panel at a time from a linked list of main pages,
 * plus optional side panels outside that sequence. Construction copies the main flow into a
 * LinkedList, chooses Cancel or Remind Me Later as the terminal button, and navigates to the first
 * node. Every bottom button routes its Click to one handler, which maps the sender to a
 * WizardButton and lets the current page veto the action. Only if the page allows it does the
 * handler set DialogResult or move to the next or previous node. NavigateToPanel and
 * CalculateButtons share CurrentWizardPage, _lastWizardPage and _terminalButton, so
 * SetTerminalButton must run before the first navigation. Show wraps ShowDialog in a DialogManager
 * lock and marshals onto the parent's thread when needed.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using com.Quabenor.Desktop.Utilities.Windows;
using System.ComponentModel;

namespace com.Quabenor.Desktop.CustomControls.Dialogs {
	/// <summary>
	/// A wizard type dialog that can have arbitrarily many pages.
	/// </summary>
	public class BaseWizard : BaseWindow
    {
        #region Types

        /// <summary>
        /// Selects which button ends the wizard early; both choices map to WizardButton.Cancel and
        /// DialogResult.Cancel in the click handler.
        /// </summary>
        public enum CancelButtonTextType { Cancel, RemindMeLater }

        #endregion

        #region Private Members

        /// <summary>
        /// Either btnCancel or btnRemindMeLater, assigned by SetTerminalButton; CalculateButtons
        /// shows it only on the last page or when no page is given. The parameterless constructor
        /// never assigns it.
        /// </summary>
        private Common.Controls.UI.VistaButton _terminalButton;
        /// <summary>
        /// Non-null only while a side panel is displayed; Previous then returns to
        /// CurrentWizardPage instead of stepping back a node.
        /// </summary>
        private BaseDialogPanel _currentAlternateFlowDialog;
        /// <summary>
        /// The node that was current before the latest NavigateToPanel call; it is hidden once the
        /// new page is shown.
        /// </summary>
        private LinkedListNode<BaseDialogPanel> _lastWizardPage;

        #endregion

        #region Public Properties

        /// <summary>
        /// The outcome of the dialog once it has been closed.
        /// </summary>
        public DialogResult DlgResult { get; protected set; }

        /// <summary>
        /// The main sequence of pages that are displayed.
        /// </summary>
        public LinkedList<BaseDialogPanel> WizardChildren { get; protected set; }

        /// <summary>
        /// Zero or more panels that divert from the main page flow.
        /// </summary>
        public BaseDialogPanel[] WizardAlternateFlow { get; protected set; }

        /// <summary>
        /// The currently selected page.
        /// </summary>
        public LinkedListNode<BaseDialogPanel> CurrentWizardPage { get; private set; }

        /// <summary>
        /// The total number of pages that the wizard contains.  This is a fixed
        /// value that is calculated at instantiation of the dialog.
        /// </summary>
        public int TotalWizardPages { get; private set; }
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Builds the controls only: WizardChildren stays null and no page is shown.
        /// </summary>
        public BaseWizard()
        {
            InitializeComponent();

            DlgResult = DialogResult.None;
        }

        /// <summary>
        /// Show the wizard modally.
        /// </summary>
        public void Show(Form parentWindow, DialogManager.LockHandle lockHandle) {
            // Precondition
            if (lockHandle == null) {
                throw new ArgumentNullException("lockHandle");
            }

            // When called off the parent's UI thread, ShowDialog is run through Invoke, which
            // blocks until the dialog closes, so DlgResult is already set when this returns.
            if ((parentWindow != null) && (parentWindow.InvokeRequired)) {
				parentWindow.Invoke((MethodInvoker) (() => { DlgResult = this.ShowDialog(parentWindow); }));
				return;
			}
        
            // ShowDialog blocks until the form closes and returns the DialogResult assigned by the
            // click handler or by btnClose.
            DlgResult = this.ShowDialog(parentWindow);
        }

        /// <summary>
        /// Acquires a DialogManager lock for the duration of the modal dialog and releases it once
        /// Show returns.
        /// </summary>
        public void Show(Form parentWindow) {
            DialogManager mgr = DialogManager.CreateInstance();
            DialogManager.LockHandle hLock = mgr.Lock();

            Show(parentWindow, hLock);
            mgr.Unlock(hLock);
        }

        /// <summary>
        /// Makes exactly one of the two terminal buttons visible and remembers it; an unknown enum
        /// value changes nothing.
        /// </summary>
        private void SetTerminalButton(CancelButtonTextType buttonTextType) {
            switch (buttonTextType) {
                case CancelButtonTextType.RemindMeLater:
                    _terminalButton = this.btnRemindMeLater;
                    this.btnCancel.Visible          = false;
                    this.btnRemindMeLater.Visible   = true;
                    break;
                case CancelButtonTextType.Cancel:
                    _terminalButton = this.btnCancel;
                    this.btnCancel.Visible          = true;
                    this.btnRemindMeLater.Visible   = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The LinkedList constructor copies the elements, so later changes to the caller's
        /// collection do not affect navigation, and TotalWizardPages stays at the original count.
        /// </summary>
        private void CreateWizard(
            ICollection<BaseDialogPanel> wizardMainFlow,
            BaseDialogPanel[] wizardMiscFlow,
            int? startingWizard,
            CancelButtonTextType buttonTextType) {

            // Pre-condition
            if (wizardMainFlow == null) {
                throw new ArgumentNullException("wizardMainFlow");
            }

            WizardChildren = new LinkedList<BaseDialogPanel>(wizardMainFlow);
            WizardAlternateFlow = wizardMiscFlow;
            TotalWizardPages = wizardMainFlow.Count;

            // InitializeComponent must come first because it creates the buttons;
            // SetTerminalButton must precede NavigateToPanel because CalculateButtons uses
            // _terminalButton.
            InitializeComponent();
            SetTerminalButton(buttonTextType);

            // Hide close button by default
            this.btnClose.Visible = false;

            NavigateToPanel(WizardChildren.First);
        }


        /// <summary>
        /// Uses the Cancel button and no side panels.
        /// </summary>
        protected BaseWizard(ICollection<BaseDialogPanel> wizardChildren, int? startingWizard) {
            CreateWizard(wizardChildren, null, startingWizard, CancelButtonTextType.Cancel);
        }

        protected BaseWizard(
            ICollection<BaseDialogPanel> wizardChildren,
            BaseDialogPanel[] wizardAltChildren,
            int? startingWizard,
            CancelButtonTextType buttonTextType) {
            CreateWizard(wizardChildren, wizardAltChildren, startingWizard, buttonTextType);
        }

        void btnClose_Click(object sender, EventArgs e) {
            Close();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// For a three-page flow, on page 2 Next is shown and Finish and the terminal button are
        /// hidden, with Previous enabled. On page 3 Next is hidden and Finish and the terminal
        /// button are shown. A null page shows the terminal button and disables Previous.
        /// </summary>
        private void CalculateButtons(LinkedListNode<BaseDialogPanel> pageToShow) {
            if (pageToShow != null) {
                if (pageToShow.Next == null) {
                    btnNext.Visible = false;
                    btnFinish.Visible = true;
                    _terminalButton.Visible = true;
                } else {
                    btnNext.Visible = true;
                    btnFinish.Visible = false;
                    _terminalButton.Visible = false;
                }
            } else {
                _terminalButton.Visible = true;
            }

            // With a single page Previous is hidden outright, and its Enabled state is left as it
            // was.
            if (WizardChildren.Count == 1) {
                btnPrevious.Visible = false;
                return;
            }

            // Figure out whether we must disable the "Previous" button.
            bool previousDisabled = (pageToShow == null) || (pageToShow.Previous == null);

            // Disable previous button as needed
            if (btnPrevious.Enabled != !previousDisabled) {
                btnPrevious.Enabled = !previousDisabled;
            }
        }

        /// <summary>
        /// Shows the requested wizard panel.
        /// </summary>
        /// <remarks>
        /// We want the button panel at the bottom to draw in front of the wizard children.
        /// </remarks>
        protected void ShowChildForm(BaseDialogPanel formToShow)
        {
            // The child fills the client area; the button panel is docked to the bottom again
            // after each show.
            formToShow.Dock = DockStyle.Fill;
            formToShow.Show(this);
            this.pnlDialogButtons.Dock = DockStyle.Bottom;
        }

        private void HideChildForm(BaseDialogPanel formToHide)
        {
            // Hiding reasserts the button panel's bottom docking, as ShowChildForm does.
            formToHide.Hide(this);
            this.pnlDialogButtons.Dock = DockStyle.Bottom;
        }

        /// <summary>
        /// Maps both terminal buttons to Cancel; Finish is the fall-through case, so None is never
        /// returned, and any other sender throws ArgumentException.
        /// </summary>
        WizardButton SenderToButton(object sender)
        {
            // Pre-condtion
            if ((sender != btnCancel) && (sender != btnNext) && (sender != btnPrevious) && (sender != btnFinish) && (sender != btnRemindMeLater)) {
                throw new ArgumentException("Sender not a wizard button", "sender");
            }

            if ((sender == btnCancel) || (sender == btnRemindMeLater)) {
                return WizardButton.Cancel;
            }

            if (sender == btnNext) {
                return WizardButton.Next;
            }

            if (sender == btnPrevious) {
                return WizardButton.Previous;
            }

            return WizardButton.Finish;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Navigates to a wizard page other than than the linear sequence.
        /// </summary>
        /// <remarks>
        /// None of the "normal" buttons will be active, only the back button.
        /// </remarks>
        /// <param name="altPanel">The dialog belonging to the chil.</param>
        protected void NavigateToAlternatePanel(BaseDialogPanel altPanel) {
            // Show the back button so the user can return to the main flow.
            this.btnPrevious.Visible = true;

            // Hide notifications
            this.btnFinish.Visible = false;
            this.btnNext.Visible = false;

            // Remember the link to the alternate flow dialog
            _currentAlternateFlowDialog = altPanel;
            // The side panel is shown before the main page is hidden, the same show-then-hide
            // order NavigateToPanel uses. CurrentWizardPage is left unchanged so the wizard can
            // return to it.
            ShowChildForm(altPanel);

            // Hide current wizard page
            if (this.CurrentWizardPage != null) {
                HideChildForm(CurrentWizardPage.Value);
            }
        }

        /// <summary>
        /// Buttons are recomputed for CurrentWizardPage because NavigateToAlternatePanel overrode
        /// them; this relies on CurrentWizardPage being non-null.
        /// </summary>
        protected void NavigateFromAlternatePanel() {
            // Calculate buttons to display
            CalculateButtons(this.CurrentWizardPage);

            // Show original position
            ShowChildForm(CurrentWizardPage.Value);

            // Hide and forget alternate option
            if (_currentAlternateFlowDialog != null) {
                HideChildForm(_currentAlternateFlowDialog);
            }
            _currentAlternateFlowDialog = null;
        }
        
        /// <summary>
        /// Buttons are computed for the target before it becomes current. The new page is shown and
        /// then the old one is hidden, and the finally block resets the cursor even if showing
        /// throws.
        /// </summary>
        void NavigateToPanel(LinkedListNode<BaseDialogPanel> panel) {
            // Preconditions: None

            // Remember what the last wizard dialog was
            _lastWizardPage = CurrentWizardPage;

            // Calculate buttons to display
            CalculateButtons(panel);
            
            // We will always respond to navigation from the wizard dialog.
            this.CurrentWizardPage = panel;

            // Show the wizard panel
            try {
                ShowChildForm(this.CurrentWizardPage.Value);

                // Hide the child form
                if (_lastWizardPage != null) {
                    HideChildForm(_lastWizardPage.Value);
                }
            }
            finally {
                this.Cursor = Cursors.Default; // because some View Controllers will set this to Wait and forget to unset it and that was causing a problem.
            }
        }

        /// <summary>
        /// Cancel and Remind Me Later skip ProcessWizardButton, so they always proceed. Next,
        /// Previous and Finish continue only if the current main page returns true, even while a
        /// side panel is showing.
        /// </summary>
        protected virtual void BaseWizard_WizardButtonClicked(object sender, EventArgs e)
        {
            // Get the type of button clicked
            WizardButton wizardButtonClicked = SenderToButton(sender);

            // Certain buttons require us to call ProcessWizardButton()
            if (wizardButtonClicked != WizardButton.Cancel && wizardButtonClicked != WizardButton.None && !CurrentWizardPage.Value.ProcessWizardButton(wizardButtonClicked)) {
                return;
            }

            // Handle states as they relate to the buttons that are being pressed and navigate to the next dialog if appropriate.
            if ((sender == btnCancel) || (sender == btnRemindMeLater)) {
                // Setting DialogResult on a modal form closes it, and ShowDialog returns this
                // value into DlgResult.
                this.DialogResult = DialogResult.Cancel;
            }

            if (wizardButtonClicked == WizardButton.Finish) {
                this.DialogResult = DialogResult.OK;
            }

            // Next on the last node does nothing, since Next is null there.
            if (sender == btnNext) {
                // Go to the next wizard page
                if (CurrentWizardPage.Next != null) {
                    NavigateToPanel(CurrentWizardPage.Next);
                }
            }

            // On a side panel, Previous restores the main page; otherwise it steps back one node,
            // and on the first node it does nothing.
            if (sender == btnPrevious) {
                // Go to the previous wizard page
                if (_currentAlternateFlowDialog != null) {
                    // We are currently on an alternative page - time to restore to normality.
                    NavigateFromAlternatePanel();
                }
                else if (CurrentWizardPage.Previous != null) {
                    NavigateToPanel(CurrentWizardPage.Previous);
                }
            }
        }

        /// <summary>
        /// Disposes the designer container before the base class releases the form.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Hidden by CreateWizard, but it is the form's CancelButton and carries
        /// DialogResult.Cancel, and its Click closes the form.
        /// </summary>
        protected internal System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label lblProgress;
        /// <summary>
        /// The bottom strip hosting the navigation buttons through layoutMainButtons; ShowChildForm
        /// and HideChildForm reassign its Dock.
        /// </summary>
        protected Common.Controls.UI.VistaPanel pnlDialogButtons;
        private System.Windows.Forms.FlowLayoutPanel layoutMainButtons;
        protected Common.Controls.UI.VistaGlowButton btnCancel;
        protected Common.Controls.UI.VistaGlowButton btnNext;
        protected Common.Controls.UI.VistaGlowButton btnPrevious;
        protected Common.Controls.UI.VistaGlowButton btnFinish;
        protected Common.Controls.UI.VistaGlowButton btnRemindMeLater;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseWizard));
            this.btnClose = new System.Windows.Forms.Button();
            this.pnlDialogButtons = new Common.Controls.UI.VistaPanel();
            this.layoutMainButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.btnCancel = new Common.Controls.UI.VistaGlowButton();
            this.btnFinish = new Common.Controls.UI.VistaGlowButton();
            this.btnRemindMeLater = new Common.Controls.UI.VistaGlowButton();
            this.btnNext = new Common.Controls.UI.VistaGlowButton();
            this.btnPrevious = new Common.Controls.UI.VistaGlowButton();
            this.lblProgress = new System.Windows.Forms.Label();
            this.pnlDialogButtons.SuspendLayout();
            this.layoutMainButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.FlatAppearance.BorderSize = 0;
            this.btnClose.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(142)))), ((int)(((byte)(213)))), ((int)(((byte)(254)))));
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // pnlDialogButtons
            // 
            this.pnlDialogButtons.BackColor = System.Drawing.Color.Transparent;
            this.pnlDialogButtons.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(222)))), ((int)(((byte)(246)))));
            this.pnlDialogButtons.BorderTop = true;
            this.pnlDialogButtons.BorderTopColor = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(202)))), ((int)(((byte)(206)))));
            this.pnlDialogButtons.Controls.Add(this.layoutMainButtons);
            this.pnlDialogButtons.CornerRadius = 0;
            resources.ApplyResources(this.pnlDialogButtons, "pnlDialogButtons");
            this.pnlDialogButtons.Name = "pnlDialogButtons";
            // 
            // layoutMainButtons
            // 
            resources.ApplyResources(this.layoutMainButtons, "layoutMainButtons");
            this.layoutMainButtons.Controls.Add(this.btnCancel);
            this.layoutMainButtons.Controls.Add(this.btnFinish);
            this.layoutMainButtons.Controls.Add(this.btnRemindMeLater);
            this.layoutMainButtons.Controls.Add(this.btnNext);
            this.layoutMainButtons.Controls.Add(this.btnPrevious);
            this.layoutMainButtons.Name = "layoutMainButtons";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.btnCancel.BackColor = System.Drawing.Color.White;
            this.btnCancel.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(235)))), ((int)(((byte)(255)))));
            this.btnCancel.BackgroundHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(237)))), ((int)(((byte)(251)))));
            this.btnCancel.BackgroundPressedColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(167)))), ((int)(((byte)(207)))));
            this.btnCancel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnCancel.ButtonText = "Cancel";
            this.btnCancel.CornerRadius = 0;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnCancel.ForeColor = System.Drawing.Color.Black;
            this.btnCancel.GlowEffect.GlowColor = System.Drawing.Color.White;
            this.btnCancel.GlowEffect.GlowPosition = Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.Top;
            this.btnCancel.HasBorder = true;
            this.btnCancel.HighlightedInnerBorderColor = System.Drawing.Color.Transparent;
            this.btnCancel.HoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnCancel.HoverGlassEffect.DrawNormalGlass = true;
            this.btnCancel.HoverGlassEffect.DrawSquareGlass = false;
            this.btnCancel.HoverGlassEffect.GlassAlphaEnd = 85;
            this.btnCancel.HoverGlassEffect.GlassAlphaStart = 255;
            this.btnCancel.MinimumSize = new System.Drawing.Size(71, 24);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.NormalGlassEffect.DrawNormalGlass = true;
            this.btnCancel.NormalGlassEffect.DrawSquareGlass = false;
            this.btnCancel.NormalGlassEffect.GlassAlphaStart = 150;
            this.btnCancel.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnCancel.PressedGlassEffect.DrawNormalGlass = true;
            this.btnCancel.PressedGlassEffect.DrawSquareGlass = false;
            this.btnCancel.PressedGlassEffect.GlassAlphaStart = 150;
            this.btnCancel.TextOffset = new System.Drawing.Point(0, 0);
            this.btnCancel.Click += new System.EventHandler(this.BaseWizard_WizardButtonClicked);
            // 
            // btnFinish
            // 
            resources.ApplyResources(this.btnFinish, "btnFinish");
            this.btnFinish.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.btnFinish.BackColor = System.Drawing.Color.White;
            this.btnFinish.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(235)))), ((int)(((byte)(255)))));
            this.btnFinish.BackgroundHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(237)))), ((int)(((byte)(251)))));
            this.btnFinish.BackgroundPressedColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(167)))), ((int)(((byte)(207)))));
            this.btnFinish.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnFinish.ButtonText = "Finish";
            this.btnFinish.CornerRadius = 0;
            this.btnFinish.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnFinish.ForeColor = System.Drawing.Color.Black;
            this.btnFinish.GlowEffect.GlowColor = System.Drawing.Color.White;
            this.btnFinish.GlowEffect.GlowPosition = Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.Top;
            this.btnFinish.HasBorder = true;
            this.btnFinish.HighlightedInnerBorderColor = System.Drawing.Color.Transparent;
            this.btnFinish.HoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnFinish.HoverGlassEffect.DrawNormalGlass = true;
            this.btnFinish.HoverGlassEffect.DrawSquareGlass = false;
            this.btnFinish.HoverGlassEffect.GlassAlphaEnd = 85;
            this.btnFinish.HoverGlassEffect.GlassAlphaStart = 255;
            this.btnFinish.MinimumSize = new System.Drawing.Size(71, 24);
            this.btnFinish.Name = "btnFinish";
            this.btnFinish.NormalGlassEffect.DrawNormalGlass = true;
            this.btnFinish.NormalGlassEffect.DrawSquareGlass = false;
            this.btnFinish.NormalGlassEffect.GlassAlphaStart = 150;
            this.btnFinish.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnFinish.PressedGlassEffect.DrawNormalGlass = true;
            this.btnFinish.PressedGlassEffect.DrawSquareGlass = false;
            this.btnFinish.PressedGlassEffect.GlassAlphaStart = 150;
            this.btnFinish.TextOffset = new System.Drawing.Point(0, 0);
            this.btnFinish.Click += new System.EventHandler(this.BaseWizard_WizardButtonClicked);
            // 
            // btnRemindMeLater
            // 
            resources.ApplyResources(this.btnRemindMeLater, "btnRemindMeLater");
            this.btnRemindMeLater.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.btnRemindMeLater.BackColor = System.Drawing.Color.White;
            this.btnRemindMeLater.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(235)))), ((int)(((byte)(255)))));
            this.btnRemindMeLater.BackgroundHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(237)))), ((int)(((byte)(251)))));
            this.btnRemindMeLater.BackgroundPressedColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(167)))), ((int)(((byte)(207)))));
            this.btnRemindMeLater.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnRemindMeLater.ButtonText = "Remind Me Later";
            this.btnRemindMeLater.CornerRadius = 0;
            this.btnRemindMeLater.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnRemindMeLater.ForeColor = System.Drawing.Color.Black;
            this.btnRemindMeLater.GlowEffect.GlowColor = System.Drawing.Color.White;
            this.btnRemindMeLater.GlowEffect.GlowPosition = Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.Top;
            this.btnRemindMeLater.HasBorder = true;
            this.btnRemindMeLater.HighlightedInnerBorderColor = System.Drawing.Color.Transparent;
            this.btnRemindMeLater.HoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnRemindMeLater.HoverGlassEffect.DrawNormalGlass = true;
            this.btnRemindMeLater.HoverGlassEffect.DrawSquareGlass = false;
            this.btnRemindMeLater.HoverGlassEffect.GlassAlphaEnd = 85;
            this.btnRemindMeLater.HoverGlassEffect.GlassAlphaStart = 255;
            this.btnRemindMeLater.MinimumSize = new System.Drawing.Size(71, 24);
            this.btnRemindMeLater.Name = "btnRemindMeLater";
            this.btnRemindMeLater.NormalGlassEffect.DrawNormalGlass = true;
            this.btnRemindMeLater.NormalGlassEffect.DrawSquareGlass = false;
            this.btnRemindMeLater.NormalGlassEffect.GlassAlphaStart = 150;
            this.btnRemindMeLater.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnRemindMeLater.PressedGlassEffect.DrawNormalGlass = true;
            this.btnRemindMeLater.PressedGlassEffect.DrawSquareGlass = false;
            this.btnRemindMeLater.PressedGlassEffect.GlassAlphaStart = 150;
            this.btnRemindMeLater.TextOffset = new System.Drawing.Point(0, 0);
            this.btnRemindMeLater.Click += new System.EventHandler(this.BaseWizard_WizardButtonClicked);
            // 
            // btnNext
            // 
            resources.ApplyResources(this.btnNext, "btnNext");
            this.btnNext.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.btnNext.BackColor = System.Drawing.Color.White;
            this.btnNext.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(235)))), ((int)(((byte)(255)))));
            this.btnNext.BackgroundHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(237)))), ((int)(((byte)(251)))));
            this.btnNext.BackgroundPressedColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(167)))), ((int)(((byte)(207)))));
            this.btnNext.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnNext.ButtonText = "Next";
            this.btnNext.CornerRadius = 0;
            this.btnNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnNext.ForeColor = System.Drawing.Color.Black;
            this.btnNext.GlowEffect.GlowColor = System.Drawing.Color.White;
            this.btnNext.GlowEffect.GlowPosition = Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.Top;
            this.btnNext.HasBorder = true;
            this.btnNext.HighlightedInnerBorderColor = System.Drawing.Color.Transparent;
            this.btnNext.HoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnNext.HoverGlassEffect.DrawNormalGlass = true;
            this.btnNext.HoverGlassEffect.DrawSquareGlass = false;
            this.btnNext.HoverGlassEffect.GlassAlphaEnd = 85;
            this.btnNext.HoverGlassEffect.GlassAlphaStart = 255;
            this.btnNext.MinimumSize = new System.Drawing.Size(71, 24);
            this.btnNext.Name = "btnNext";
            this.btnNext.NormalGlassEffect.DrawNormalGlass = true;
            this.btnNext.NormalGlassEffect.DrawSquareGlass = false;
            this.btnNext.NormalGlassEffect.GlassAlphaStart = 150;
            this.btnNext.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnNext.PressedGlassEffect.DrawNormalGlass = true;
            this.btnNext.PressedGlassEffect.DrawSquareGlass = false;
            this.btnNext.PressedGlassEffect.GlassAlphaStart = 150;
            this.btnNext.TextOffset = new System.Drawing.Point(0, 0);
            this.btnNext.Click += new System.EventHandler(this.BaseWizard_WizardButtonClicked);
            // 
            // btnPrevious
            // 
            resources.ApplyResources(this.btnPrevious, "btnPrevious");
            this.btnPrevious.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.btnPrevious.BackColor = System.Drawing.Color.White;
            this.btnPrevious.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(235)))), ((int)(((byte)(255)))));
            this.btnPrevious.BackgroundHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(237)))), ((int)(((byte)(251)))));
            this.btnPrevious.BackgroundPressedColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(167)))), ((int)(((byte)(207)))));
            this.btnPrevious.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnPrevious.ButtonText = "Previous";
            this.btnPrevious.CornerRadius = 0;
            this.btnPrevious.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnPrevious.ForeColor = System.Drawing.Color.Black;
            this.btnPrevious.GlowEffect.GlowColor = System.Drawing.Color.White;
            this.btnPrevious.GlowEffect.GlowPosition = Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.Top;
            this.btnPrevious.HasBorder = true;
            this.btnPrevious.HighlightedInnerBorderColor = System.Drawing.Color.Transparent;
            this.btnPrevious.HoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnPrevious.HoverGlassEffect.DrawNormalGlass = true;
            this.btnPrevious.HoverGlassEffect.DrawSquareGlass = false;
            this.btnPrevious.HoverGlassEffect.GlassAlphaEnd = 85;
            this.btnPrevious.HoverGlassEffect.GlassAlphaStart = 255;
            this.btnPrevious.MinimumSize = new System.Drawing.Size(71, 24);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.NormalGlassEffect.DrawNormalGlass = true;
            this.btnPrevious.NormalGlassEffect.DrawSquareGlass = false;
            this.btnPrevious.NormalGlassEffect.GlassAlphaStart = 150;
            this.btnPrevious.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnPrevious.PressedGlassEffect.DrawNormalGlass = true;
            this.btnPrevious.PressedGlassEffect.DrawSquareGlass = false;
            this.btnPrevious.PressedGlassEffect.GlassAlphaStart = 150;
            this.btnPrevious.TextOffset = new System.Drawing.Point(0, 0);
            this.btnPrevious.Click += new System.EventHandler(this.BaseWizard_WizardButtonClicked);
            // 
            // lblProgress
            // 
            resources.ApplyResources(this.lblProgress, "lblProgress");
            this.lblProgress.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(105)))), ((int)(((byte)(105)))), ((int)(((byte)(180)))));
            this.lblProgress.Name = "lblProgress";
            // 
            // BaseWizard
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ControlBox = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Controls.Add(this.pnlDialogButtons);
            this.Controls.Add(this.btnClose);
            this.MinimizeBox = true;
            this.Name = "BaseWizard";
            this.ShowInTaskbar = false;
            this.pnlDialogButtons.ResumeLayout(false);
            this.pnlDialogButtons.PerformLayout();
            this.layoutMainButtons.ResumeLayout(false);
            this.ResumeLayout(false);

		}
        #endregion
    }
}
