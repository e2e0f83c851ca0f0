/*
 * Shows a pen message and returns which of up to four caller-chosen buttons the user pressed. The
 * static Show builds the dialog through the private constructor, stores the requested flags and
 * pen serial, docks a MessagePanel with the text into pnlContent, then calls the base Show with
 * the parent window and serial. The flags are applied only when Load fires, so they must be stored
 * before the dialog is displayed. A click on any of the four buttons stores its single flag in
 * SelectedButton and sets DialogResult to OK; closing through btnClose leaves SelectedButton at 0,
 * which matches no named flag.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using com.Quabenor.Desktop.CustomControls.Dialogs;
using com.Quabenor.Desktop.Utilities;
using com.Quabenor.Desktop.Views.Dialogs.DialogPanels;
using System.Runtime.CompilerServices;

namespace com.Quabenor.Desktop.Views.Dialogs
{
	/// <summary>
	/// Dialog that shows a message about a pen and asks the user how to proceed
	/// </summary>
	public class UsePenDialog : BaseCloseOnPenUndockDialog
	{
		/// <summary>
		/// This is a flags enumeration,
		/// 
		/// Combine values to show several buttons, e.g. (UsePenDialogButtons.Continue | UsePenDialogButtons.Erase | UsePenDialogButtons.Recharge)
		/// </summary>
		[Flags]
		public enum UsePenDialogButtons
		{
            /// <summary>
            /// Each value is a separate bit, so a mask tests each button on its own; for example,
            /// Continue | Login gives 9, and 9 &amp; Erase is 0.
            /// </summary>
            Continue = 1,
            Erase = 2,
            Recharge = 4,
            Login = 8
		};

		#region Windows Form Designer generated code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Holds the four buttons; a FlowLayoutPanel lays out only visible controls, so hidden
		/// buttons leave no gap between the others.
		/// </summary>
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private com.Quabenor.Common.Controls.UI.VistaGlowButton btnCharge;
		private com.Quabenor.Common.Controls.UI.VistaGlowButton btnContinue;
		private com.Quabenor.Common.Controls.UI.VistaGlowButton btnErase;
		private com.Quabenor.Common.Controls.UI.VistaGlowButton btnLogin;
		private System.Windows.Forms.Panel pnlContent;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UsePenDialog));
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.btnContinue = new Common.Controls.UI.VistaGlowButton();
			this.btnCharge = new Common.Controls.UI.VistaGlowButton();
			this.btnErase = new Common.Controls.UI.VistaGlowButton();
			this.btnLogin = new com.Quabenor.Common.Controls.UI.VistaGlowButton();
			this.pnlContent = new System.Windows.Forms.Panel();
			this.pnlDialogButtons.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.FlatAppearance.BorderSize = 0;
			this.btnClose.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(142)))), ((int)(((byte)(213)))), ((int)(((byte)(254)))));
			resources.ApplyResources(this.btnClose, "btnClose");
			// 
			// pnlDialogButtons
			// 
			this.pnlDialogButtons.Controls.Add(this.flowLayoutPanel1);
			resources.ApplyResources(this.pnlDialogButtons, "pnlDialogButtons");
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Controls.Add(this.btnContinue);
			this.flowLayoutPanel1.Controls.Add(this.btnCharge);
			this.flowLayoutPanel1.Controls.Add(this.btnErase);
			this.flowLayoutPanel1.Controls.Add(this.btnLogin);
			resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			// 
			// btnContinue
			// 
			resources.ApplyResources(this.btnContinue, "btnContinue");
			this.btnContinue.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
			this.btnContinue.BackColor = System.Drawing.Color.White;
			this.btnContinue.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(235)))), ((int)(((byte)(255)))));
			this.btnContinue.BackgroundHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(237)))), ((int)(((byte)(251)))));
			this.btnContinue.BackgroundPressedColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(167)))), ((int)(((byte)(207)))));
			this.btnContinue.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
			this.btnContinue.CornerRadius = 0;
			this.btnContinue.DialogResult = System.Windows.Forms.DialogResult.None;
			this.btnContinue.ForeColor = System.Drawing.Color.Black;
			this.btnContinue.GlowEffect.GlowColor = System.Drawing.Color.White;
			this.btnContinue.GlowEffect.GlowPosition = Quabenor.Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.Top;
			this.btnContinue.HasBorder = true;
			this.btnContinue.HighlightedInnerBorderColor = System.Drawing.Color.Transparent;
			this.btnContinue.HoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
			this.btnContinue.HoverGlassEffect.DrawNormalGlass = true;
			this.btnContinue.HoverGlassEffect.DrawSquareGlass = false;
			this.btnContinue.HoverGlassEffect.GlassAlphaEnd = 85;
			this.btnContinue.HoverGlassEffect.GlassAlphaStart = 255;
			this.btnContinue.Name = "btnContinue";
			this.btnContinue.NormalGlassEffect.DrawNormalGlass = true;
			this.btnContinue.NormalGlassEffect.DrawSquareGlass = false;
			this.btnContinue.NormalGlassEffect.GlassAlphaStart = 150;
			this.btnContinue.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
			this.btnContinue.PressedGlassEffect.DrawNormalGlass = true;
			this.btnContinue.PressedGlassEffect.DrawSquareGlass = false;
			this.btnContinue.PressedGlassEffect.GlassAlphaStart = 150;
			this.btnContinue.TextOffset = new System.Drawing.Point(0, 0);
			this.btnContinue.Click += new System.EventHandler(this.UsePenDialogButton_Click);
			// 
			// btnCharge
			// 
			resources.ApplyResources(this.btnCharge, "btnCharge");
			this.btnCharge.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
			this.btnCharge.BackColor = System.Drawing.Color.White;
			this.btnCharge.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(235)))), ((int)(((byte)(255)))));
			this.btnCharge.BackgroundHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(237)))), ((int)(((byte)(251)))));
			this.btnCharge.BackgroundPressedColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(167)))), ((int)(((byte)(207)))));
			this.btnCharge.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
			this.btnCharge.CornerRadius = 0;
			this.btnCharge.DialogResult = System.Windows.Forms.DialogResult.None;
			this.btnCharge.ForeColor = System.Drawing.Color.Black;
			this.btnCharge.GlowEffect.GlowColor = System.Drawing.Color.White;
			this.btnCharge.GlowEffect.GlowPosition = Quabenor.Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.Top;
			this.btnCharge.HasBorder = true;
			this.btnCharge.HighlightedInnerBorderColor = System.Drawing.Color.Transparent;
			this.btnCharge.HoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
			this.btnCharge.HoverGlassEffect.DrawNormalGlass = true;
			this.btnCharge.HoverGlassEffect.DrawSquareGlass = false;
			this.btnCharge.HoverGlassEffect.GlassAlphaEnd = 85;
			this.btnCharge.HoverGlassEffect.GlassAlphaStart = 255;
			this.btnCharge.Name = "btnCharge";
			this.btnCharge.NormalGlassEffect.DrawNormalGlass = true;
			this.btnCharge.NormalGlassEffect.DrawSquareGlass = false;
			this.btnCharge.NormalGlassEffect.GlassAlphaStart = 150;
			this.btnCharge.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
			this.btnCharge.PressedGlassEffect.DrawNormalGlass = true;
			this.btnCharge.PressedGlassEffect.DrawSquareGlass = false;
			this.btnCharge.PressedGlassEffect.GlassAlphaStart = 150;
			this.btnCharge.TextOffset = new System.Drawing.Point(0, 0);
			this.btnCharge.Click += new System.EventHandler(this.UsePenDialogButton_Click);
			// 
			// btnErase
			// 
			resources.ApplyResources(this.btnErase, "btnErase");
			this.btnErase.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
			this.btnErase.BackColor = System.Drawing.Color.White;
			this.btnErase.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(235)))), ((int)(((byte)(255)))));
			this.btnErase.BackgroundHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(237)))), ((int)(((byte)(251)))));
			this.btnErase.BackgroundPressedColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(167)))), ((int)(((byte)(207)))));
			this.btnErase.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
			this.btnErase.CornerRadius = 0;
			this.btnErase.DialogResult = System.Windows.Forms.DialogResult.None;
			this.btnErase.ForeColor = System.Drawing.Color.Black;
			this.btnErase.GlowEffect.GlowColor = System.Drawing.Color.White;
			this.btnErase.GlowEffect.GlowPosition = Quabenor.Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.Top;
			this.btnErase.HasBorder = true;
			this.btnErase.HighlightedInnerBorderColor = System.Drawing.Color.Transparent;
			this.btnErase.HoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
			this.btnErase.HoverGlassEffect.DrawNormalGlass = true;
			this.btnErase.HoverGlassEffect.DrawSquareGlass = false;
			this.btnErase.HoverGlassEffect.GlassAlphaEnd = 85;
			this.btnErase.HoverGlassEffect.GlassAlphaStart = 255;
			this.btnErase.Name = "btnErase";
			this.btnErase.NormalGlassEffect.DrawNormalGlass = true;
			this.btnErase.NormalGlassEffect.DrawSquareGlass = false;
			this.btnErase.NormalGlassEffect.GlassAlphaStart = 150;
			this.btnErase.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
			this.btnErase.PressedGlassEffect.DrawNormalGlass = true;
			this.btnErase.PressedGlassEffect.DrawSquareGlass = false;
			this.btnErase.PressedGlassEffect.GlassAlphaStart = 150;
			this.btnErase.TextOffset = new System.Drawing.Point(0, 0);
			this.btnErase.Click += new System.EventHandler(this.UsePenDialogButton_Click);
			// 
			// btnLogin
			// 
			resources.ApplyResources(this.btnLogin, "btnLogin");
			this.btnLogin.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
			this.btnLogin.BackColor = System.Drawing.Color.White;
			this.btnLogin.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(235)))), ((int)(((byte)(255)))));
			this.btnLogin.BackgroundHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(237)))), ((int)(((byte)(251)))));
			this.btnLogin.BackgroundPressedColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(167)))), ((int)(((byte)(207)))));
			this.btnLogin.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
			this.btnLogin.CornerRadius = 0;
			this.btnLogin.DialogResult = System.Windows.Forms.DialogResult.None;
			this.btnLogin.ForeColor = System.Drawing.Color.Black;
			this.btnLogin.GlowEffect.GlowColor = System.Drawing.Color.White;
			this.btnLogin.GlowEffect.GlowPosition = Quabenor.Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.Top;
			this.btnLogin.HasBorder = true;
			this.btnLogin.HighlightedInnerBorderColor = System.Drawing.Color.Transparent;
			this.btnLogin.HoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
			this.btnLogin.HoverGlassEffect.DrawNormalGlass = true;
			this.btnLogin.HoverGlassEffect.DrawSquareGlass = false;
			this.btnLogin.HoverGlassEffect.GlassAlphaEnd = 85;
			this.btnLogin.HoverGlassEffect.GlassAlphaStart = 255;
			this.btnLogin.Name = "btnLogin";
			this.btnLogin.NormalGlassEffect.DrawNormalGlass = true;
			this.btnLogin.NormalGlassEffect.DrawSquareGlass = false;
			this.btnLogin.NormalGlassEffect.GlassAlphaStart = 150;
			this.btnLogin.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
			this.btnLogin.PressedGlassEffect.DrawNormalGlass = true;
			this.btnLogin.PressedGlassEffect.DrawSquareGlass = false;
			this.btnLogin.PressedGlassEffect.GlassAlphaStart = 150;
			this.btnLogin.TextOffset = new System.Drawing.Point(4, 3);
			this.btnLogin.Click += new System.EventHandler(this.UsePenDialogButton_Click);
			// 
			// pnlContent
			// 
			this.pnlContent.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.pnlContent, "pnlContent");
			this.pnlContent.Name = "pnlContent";
			// 
			// UsePenDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.ControlBox = true;
			this.Controls.Add(this.pnlContent);
			this.MinimizeBox = false;
			this.Name = "UsePenDialog";
			this.Load += new System.EventHandler(this.UsePenDialog_Load);
			this.Controls.SetChildIndex(this.pnlContent, 0);
			this.Controls.SetChildIndex(this.pnlDialogButtons, 0);
			this.pnlDialogButtons.ResumeLayout(false);
			this.flowLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		/// <summary>
		/// Buttons requested by the caller
		/// </summary>
		private UsePenDialogButtons _buttons;

		/// <summary>
		/// Which button was selected by the dlg user
		/// </summary>
		public UsePenDialogButtons SelectedButton
		{
			get;
			protected set;
		}

		/// <summary>
		/// flag for if this is a child or not
		/// </summary>
		public bool IsWizardChild
		{
			get;
			protected set;
		}


		/// <summary>
		/// Raised when a child wizard button is clicked
		/// </summary>
		public event ChildWizardButtonClickedEvent ChildWizardButtonClicked;
		/// <summary>
		/// The constructor is private so the dialog is built only through the static Show, which
		/// sets the fields that Load depends on.
		/// </summary>
		private UsePenDialog()
			: base()
		{
			InitializeComponent();
		}

		protected void DoChildWizardClicked(object sender, EventArgs args)
		{
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a null reference.
            ChildWizardButtonClickedEvent childButtonEvent = ChildWizardButtonClicked;
            if (childButtonEvent != null)
                childButtonEvent(sender, args);

		}

		/// <summary>
		/// Shows only the requested buttons and picks the accept button
		/// </summary>
		/// <param name="buttonsToShow"></param>
		private void CalculateButtons(UsePenDialogButtons buttonsToShow)
		{
			// Each button is shown only when its bit is set; for Erase | Recharge (6), 6 & 1 and 6
			// & 8 are both 0, so Continue and Login are hidden.
			this.btnContinue.Visible = 0 != (buttonsToShow & UsePenDialogButtons.Continue);
			this.btnErase.Visible = 0 != (buttonsToShow & UsePenDialogButtons.Erase);
			this.btnLogin.Visible = 0 != (buttonsToShow & UsePenDialogButtons.Login);
			this.btnCharge.Visible = 0 != (buttonsToShow & UsePenDialogButtons.Recharge);

			// Continue takes priority over Login as the Enter-key button; if neither is visible,
			// AcceptButton is left as it was.
			if (this.btnContinue.Visible == true)
			{
				this.AcceptButton = this.btnContinue;
			}
			else if (this.btnLogin.Visible == true)
			{
				this.AcceptButton = this.btnLogin;
			}

		}

		/// <summary>
		/// Show the dlg
		/// </summary>
		/// <param name="penSN"></param>
		/// <param name="message"></param>
		/// <param name="buttons"></param>
		/// <param name="parentWindow"></param>
		/// <returns></returns>
		public static UsePenDialogButtons Show(string penSN, string message, UsePenDialogButtons buttons, Form parentWindow)
		{
			return Show(penSN, message, buttons, parentWindow, ContentAlignment.MiddleCenter);
		}

		/// <summary>
		/// Show the dlg
		/// </summary>
		/// <param name="penSN"></param>
		/// <param name="message"></param>
		/// <param name="buttons"></param>
		/// <param name="parentWindow"></param>
		/// <param name="textAlignment"></param>
		/// <returns></returns>
		private static UsePenDialogButtons Show(string penSN, string message, UsePenDialogButtons buttons, Form parentWindow, ContentAlignment textAlignment)
		{
			UsePenDialog dlg = new UsePenDialog
								{
									_buttons = buttons,
									_penSN = penSN
								};

			// Setting Parent adds the panel to pnlContent's controls, so no variable needs to hold
			// it.
			new MessagePanel(message, textAlignment)
			{
				Parent = dlg.pnlContent,
				Dock = DockStyle.Fill
			};

			dlg.Show(parentWindow, penSN);
			// This is read after the base Show returns, and it holds one flag, never a
			// combination.
			return dlg.SelectedButton;
		}

		void UsePenDialog_Load(object sender, EventArgs e)
		{
			CalculateButtons(_buttons);
		}

		/// <summary>
		/// Handles a wizard button; always succeeds.
		/// </summary>
		public new bool ProcessWizardButton(WizardButton button)
		{
			// Because this method hides rather than overrides, it runs only for calls made through
			// a UsePenDialog reference.
			return true;
		}

		void UsePenDialogButton_Click(object sender, EventArgs e)
		{
			if (sender == btnErase)
			{
				SelectedButton = UsePenDialogButtons.Erase;
			}
			if (sender == btnCharge)
			{
				SelectedButton = UsePenDialogButtons.Recharge;
			}
			if (sender == btnContinue)
			{
				SelectedButton = UsePenDialogButtons.Continue;
			}
            if (sender == btnLogin)
            {
                SelectedButton = UsePenDialogButtons.Login;
            }
			
			// SelectedButton is set before this line, so the choice is recorded before setting
			// DialogResult ends the modal dialog.
			DialogResult = DialogResult.OK;
		}

	}
}
