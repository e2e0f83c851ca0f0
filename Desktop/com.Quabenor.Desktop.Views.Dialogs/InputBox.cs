namespace com.Quabenor.Desktop.Views.Dialogs
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using com.Quabenor.Common.Controls.Dialogs;
    using com.Quabenor.Common.Debugging.Logging;
    using com.Quabenor.Desktop.CustomControls.Dialogs;

    using Common.Controls.UI;
    using static Pen.PenService;
    using static Utilities.Windows.DialogManager;

    /// <summary>
    /// A basic text input box displaying a message in a body, and tailored to support string inputting.
    /// Uses the BaseDialog base class.
    /// </summary>
    public class InputBox : BaseDialog
    {

        /// <summary>
        /// Contains the result of the dialoginput.
        /// </summary>
        public class InputBoxDialogResult
        {
            /// <summary>
            /// Gets the DialogResult.
            /// </summary>
            public DialogResult DialogResult { get; private set; }

            /// <summary>
            /// Gets or sets the Text.
            /// </summary>
            public string Text { get; set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="InputBoxDialogResult"/> class.
            /// </summary>
            /// <param name="dialogResult">
            ///     The dialog result.
            /// </param>
            /// <param name="text">
            ///     The text.
            /// </param>
            public InputBoxDialogResult(DialogResult dialogResult, string text)
            {
                Text = text;
                DialogResult = dialogResult;
            }
        }

        #region Constants and Fields

        /// <summary>
        /// The components.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// The layEditBox field.
        /// </summary>
        private TableLayoutPanel layEditBox;

        /// <summary>
        /// The textbox for editing the input.
        /// </summary>
        protected TextBox txtEditBox;

        /// <summary>
        /// The label containing the label shown next to the textbox.
        /// </summary>
        private Label lblTextboxLabel;

        /// <summary>
        /// The label for the error label.
        /// </summary>
        private Label lblError;

        /// <summary>
        /// The layButtonBar field.
        /// </summary>
        private FlowLayoutPanel layButtonBar;

        /// <summary>
        /// The ok button.
        /// </summary>
        private VistaGlowButton btnOK;

        /// <summary>
        /// The cancel button.
        /// </summary>
        protected VistaGlowButton btnCancel;

        /// <summary>
        /// The Label control that hold the input text's info message.
        /// </summary>
        private Label lblMessage;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="InputBox"/> class.
        /// </summary>
        protected InputBox()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InputBox"/> class.
        /// And adds a validator object to check validity of input.
        /// </summary>
        /// <param name="validator">
        ///     validator for the text in the box.
        /// </param>
        protected InputBox(IInputValidator validator)
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            InitializeComponent();
            
            lblError.Text = string.Empty;
            lblMessage.Text = string.Empty;

            if (validator != null)
            {
                validator.Initialize(this.txtEditBox, this.lblError);
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// On Pen undocked, cancel out of the dialog
        /// </summary>
        /// <param name="sender">Senders of the event</param>
        /// <param name="e">Pen disconnect event args</param>
        private void PenService_PenUndocked(object sender, PenUndockedEventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Button clicked event handler.
        /// </summary>
        /// <param name="sender">
        ///     The sender.
        /// </param>
        /// <param name="e">
        ///     The event args.
        /// </param>
        private void StandardButton_Click(object sender, EventArgs e)
        {
            if (sender == btnCancel)
            {
                DialogResult = DialogResult.Cancel;
            }

            if (sender == btnOK)
            {
                if (this.ValidateChildren(ValidationConstraints.Visible))
                {
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    txtEditBox.Focus();
                }
            }
        }

        /// <summary>
        /// Opens the dialog in a blocking manner.
        /// You can check dialogresult afterwards (like for a MessageBox).
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <param name="editLabel">
        /// The edit label.
        /// </param>
        /// <param name="showCancel">
        /// Whether to show or hide the cancel button.
        /// </param>
        /// <param name="parentWindow">
        /// The form which opens the dialog.
        /// </param>
        /// <param name="validator">
        /// The validator.
        /// </param>
        /// <param name="initialValue">
        /// The initial value.
        /// </param>
        /// <param name="title">
        /// The title.
        /// </param>
        /// <returns>
        /// Returns input box results.
        /// </returns>
        public static InputBoxDialogResult Show(
            string message, string editLabel, bool showCancel, Form parentWindow, IInputValidator validator, string initialValue, string title)
        {
            return Show(message, editLabel, showCancel, parentWindow, validator, initialValue, null, title);
        }

        /// <summary>
        /// Opens the dialog in a blocking manner and locks the DialogManager.
        /// You can check dialogresult afterwards (like for a MessageBox).
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <param name="editLabel">
        /// The edit label.
        /// </param>
        /// <param name="showCancel">
        /// Whether to show or hide the cancel button.
        /// </param>
        /// <param name="parentWindow">
        /// The form which opens the dialog.
        /// </param>
        /// <param name="validator">
        /// The validator.
        /// </param>
        /// <param name="initialValue">
        /// The initial value.
        /// </param>
        /// <param name="lockHandle">
        /// received when DialogManager is locked by calling some preceding code. use Null if there's no preceding code.
        /// </param>
        /// <param name="title">
        /// The title.
        /// </param>
        /// <returns>
        /// Returns input box results.
        /// </returns>
        public static InputBoxDialogResult Show(
           string message, string editLabel, bool showCancel, Form parentWindow, IInputValidator validator, string initialValue, LockHandle lockHandle, string title)
        {
            var inputBox = new InputBox(validator) { btnCancel = { Visible = showCancel }, Text = title, txtEditBox = { Text = initialValue }, ControlBox = showCancel };
            inputBox.ShowMessage(message, editLabel);
            DialogResult result = lockHandle == null ? inputBox.Show(parentWindow) : inputBox.Show(parentWindow, lockHandle);
            return new InputBoxDialogResult(result, inputBox.txtEditBox.Text);
        }

        /// <summary>
        /// Sets dialog input boxes.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <param name="editLabel">
        /// The edit label.
        /// </param>
        protected void ShowMessage(string message, string editLabel)
        {
            string normalizedMessage = message.Replace("\r", string.Empty);  
            normalizedMessage = normalizedMessage.Replace("\n", Environment.NewLine);
            int heightRemainder = lblMessage.Height - Padding.Vertical;

            lblMessage.Text = normalizedMessage;
            heightRemainder -= lblMessage.PreferredHeight - Padding.Vertical;
            Height -= heightRemainder;

            int widthRemainder = lblTextboxLabel.PreferredWidth;
            lblTextboxLabel.Text = editLabel;
            widthRemainder -= lblTextboxLabel.PreferredWidth;
            Width -= widthRemainder;
        }

        /// <summary>
        /// Input box activated.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The arguments.
        /// </param>
        private void InputBox_Activated(object sender, EventArgs e)
        {
            this.txtEditBox.Focus();
        }

        /// <summary>
        /// The release or reset unmanaged resources.
        /// </summary>
        /// <param name="disposing">
        /// The disposing.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The initialize component.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputBox));
            layEditBox = new System.Windows.Forms.TableLayoutPanel();
            this.lblMessage = new System.Windows.Forms.Label();
            this.lblError = new System.Windows.Forms.Label();
            this.txtEditBox = new System.Windows.Forms.TextBox();
            this.lblTextboxLabel = new System.Windows.Forms.Label();
            this.btnOK = new com.Quabenor.Common.Controls.UI.VistaGlowButton();
            this.layButtonBar = new System.Windows.Forms.FlowLayoutPanel();
            this.btnCancel = new com.Quabenor.Common.Controls.UI.VistaGlowButton();
            this.pnlDialogButtons.SuspendLayout();
            layEditBox.SuspendLayout();
            layButtonBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.FlatAppearance.BorderSize = 0;
            this.btnClose.FlatAppearance.MouseOverBackColor = Color.FromArgb(((int)(((byte)(142)))), ((int)(((byte)(213)))), ((int)(((byte)(254)))));
            resources.ApplyResources(this.btnClose, "btnClose");
            // 
            // pnlDialogButtons
            // 
            this.pnlDialogButtons.Controls.Add(this.layButtonBar);
            resources.ApplyResources(this.pnlDialogButtons, "pnlDialogButtons");
            // 
            // layEditBox
            // 
            resources.ApplyResources(layEditBox, "layEditBox");
            layEditBox.Controls.Add(this.lblMessage, 0, 0);
            layEditBox.Controls.Add(this.lblError, 0, 2);
            layEditBox.Controls.Add(this.txtEditBox, 2, 1);
            layEditBox.Controls.Add(this.lblTextboxLabel, 1, 1);
            layEditBox.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
            layEditBox.Name = "layEditBox";
            // 
            // lblMessage
            // 
            layEditBox.SetColumnSpan(this.lblMessage, 4);
            resources.ApplyResources(this.lblMessage, "lblMessage");
            this.lblMessage.Name = "lblMessage";
            // 
            // lblError
            // 
            layEditBox.SetColumnSpan(this.lblError, 4);
            resources.ApplyResources(this.lblError, "lblError");
            this.lblError.ForeColor = Color.FromArgb(((int)(((byte)(181)))), ((int)(((byte)(39)))), ((int)(((byte)(4)))));
            this.lblError.Name = "lblError";
            this.lblError.UseMnemonic = false;
            // 
            // txtEditBox
            // 
            resources.ApplyResources(this.txtEditBox, "txtEditBox");
            this.txtEditBox.Name = "txtEditBox";
            // 
            // lblTextboxLabel
            // 
            resources.ApplyResources(this.lblTextboxLabel, "lblTextboxLabel");
            this.lblTextboxLabel.Name = "lblTextboxLabel";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.AutoValidate = AutoValidate.EnablePreventFocusChange;
            this.btnOK.BackColor = Color.White;
            this.btnOK.BackgroundColor = Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(235)))), ((int)(((byte)(255)))));
            this.btnOK.BackgroundHoverColor = Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(237)))), ((int)(((byte)(251)))));
            this.btnOK.BackgroundPressedColor = Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(167)))), ((int)(((byte)(207)))));
            this.btnOK.BorderColor = Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnOK.CornerRadius = 0;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.ForeColor = Color.Black;
            this.btnOK.GlowEffect.GlowColor = Color.White;
            this.btnOK.GlowEffect.GlowPosition = com.Quabenor.Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.Center;
            this.btnOK.HasBorder = true;
            this.btnOK.HighlightedInnerBorderColor = Color.Transparent;
            this.btnOK.HoverBorderColor = Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnOK.HoverGlassEffect.DrawNormalGlass = true;
            this.btnOK.HoverGlassEffect.DrawSquareGlass = false;
            this.btnOK.HoverGlassEffect.GlassAlphaEnd = 85;
            this.btnOK.HoverGlassEffect.GlassAlphaStart = 255;
            this.btnOK.Name = "btnOK";
            this.btnOK.NormalGlassEffect.DrawNormalGlass = true;
            this.btnOK.NormalGlassEffect.DrawSquareGlass = false;
            this.btnOK.NormalGlassEffect.GlassAlphaStart = 150;
            this.btnOK.PressedBorderColor = Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnOK.PressedGlassEffect.DrawNormalGlass = true;
            this.btnOK.PressedGlassEffect.DrawSquareGlass = false;
            this.btnOK.PressedGlassEffect.GlassAlphaStart = 150;
            this.btnOK.TextOffset = new Point(0, 0);
            this.btnOK.Click += new EventHandler(this.StandardButton_Click);
            // 
            // layButtonBar
            // 
            this.layButtonBar.Controls.Add(this.btnCancel);
            this.layButtonBar.Controls.Add(this.btnOK);
            resources.ApplyResources(this.layButtonBar, "layButtonBar");
            this.layButtonBar.Name = "layButtonBar";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.AutoValidate = AutoValidate.Disable;
            this.btnCancel.BackColor = Color.White;
            this.btnCancel.BackgroundColor = Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(235)))), ((int)(((byte)(255)))));
            this.btnCancel.BackgroundHoverColor = Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(237)))), ((int)(((byte)(251)))));
            this.btnCancel.BackgroundPressedColor = Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(167)))), ((int)(((byte)(207)))));
            this.btnCancel.BorderColor = Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnCancel.CausesValidation = false;
            this.btnCancel.CornerRadius = 0;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.ForeColor = Color.Black;
            this.btnCancel.GlowEffect.GlowColor = Color.White;
            this.btnCancel.GlowEffect.GlowPosition = com.Quabenor.Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.Center;
            this.btnCancel.HasBorder = true;
            this.btnCancel.HighlightedInnerBorderColor = Color.Transparent;
            this.btnCancel.HoverBorderColor = Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnCancel.HoverGlassEffect.DrawNormalGlass = true;
            this.btnCancel.HoverGlassEffect.DrawSquareGlass = false;
            this.btnCancel.HoverGlassEffect.GlassAlphaEnd = 85;
            this.btnCancel.HoverGlassEffect.GlassAlphaStart = 255;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.NormalGlassEffect.DrawNormalGlass = true;
            this.btnCancel.NormalGlassEffect.DrawSquareGlass = false;
            this.btnCancel.NormalGlassEffect.GlassAlphaStart = 150;
            this.btnCancel.PressedBorderColor = Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnCancel.PressedGlassEffect.DrawNormalGlass = true;
            this.btnCancel.PressedGlassEffect.DrawSquareGlass = false;
            this.btnCancel.PressedGlassEffect.GlassAlphaStart = 150;
            this.btnCancel.TextOffset = new Point(0, 0);
            this.btnCancel.Click += new EventHandler(this.StandardButton_Click);
            // 
            // InputBox
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoValidate = AutoValidate.Disable;
            this.BackColor = Color.Transparent;
            this.CancelButton = this.btnCancel;
            this.ControlBox = true;
            this.Controls.Add(layEditBox);
            this.MinimizeBox = false;
            this.Name = "InputBox";
            this.Activated += new EventHandler(this.InputBox_Activated);
            this.Controls.SetChildIndex(this.pnlDialogButtons, 0);
            this.Controls.SetChildIndex(layEditBox, 0);
            this.pnlDialogButtons.ResumeLayout(false);
            layEditBox.ResumeLayout(false);
            layEditBox.PerformLayout();
            layButtonBar.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
