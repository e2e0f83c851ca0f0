using com.Quabenor.Desktop.Views.Dialogs.DialogPanels;
using System.Windows.Forms;
using com.Quabenor.Common.Controls.UI;
namespace com.Quabenor.Desktop.Views.Wizards
{
    partial class NewUserAccountWizard
    {
        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewUserAccountWizard));
            this.forgotPasswordPanel1 = new com.Quabenor.Desktop.Views.Dialogs.DialogPanels.ForgotPasswordPanel();
            this.userAccountLoginPanel1 = new com.Quabenor.Desktop.Views.Dialogs.DialogPanels.UserAccountLoginPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnCancel = new com.Quabenor.Common.Controls.UI.VistaGlowButton();
            this.btnLoginCreate = new com.Quabenor.Common.Controls.UI.VistaGlowButton();
            this.btnBack = new com.Quabenor.Common.Controls.UI.VistaGlowButton();
            this.pnlDialogButtons.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.FlatAppearance.BorderSize = 0;
            this.btnClose.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(142)))), ((int)(((byte)(213)))), ((int)(((byte)(254)))));
            // 
            // pnlDialogButtons
            // 
            this.pnlDialogButtons.Controls.Add(this.flowLayoutPanel1);
            resources.ApplyResources(this.pnlDialogButtons, "pnlDialogButtons");
            // 
            // forgotPasswordPanel1
            // 
            this.forgotPasswordPanel1.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.forgotPasswordPanel1.BackColor = System.Drawing.Color.Transparent;
            this.forgotPasswordPanel1.CanFinish = true;
            this.forgotPasswordPanel1.CausesValidation = false;
            resources.ApplyResources(this.forgotPasswordPanel1, "forgotPasswordPanel1");
            this.forgotPasswordPanel1.Name = "forgotPasswordPanel1";
            this.forgotPasswordPanel1.ChildWizardButtonClicked += new com.Quabenor.Desktop.CustomControls.Dialogs.ChildWizardButtonClickedEvent(this.SendForgotPasswordClicked);
            // 
            // userAccountLoginPanel1
            // 
            resources.ApplyResources(this.userAccountLoginPanel1, "userAccountLoginPanel1");
            this.userAccountLoginPanel1.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.userAccountLoginPanel1.BackColor = System.Drawing.Color.Transparent;
            this.userAccountLoginPanel1.CanFinish = true;
            this.userAccountLoginPanel1.MinimumSize = new System.Drawing.Size(307, 301);
            this.userAccountLoginPanel1.Name = "userAccountLoginPanel1";
            this.userAccountLoginPanel1.Load += new System.EventHandler(this.userAccountLoginPanel1_Load);
            this.userAccountLoginPanel1.ChildWizardButtonClicked += new com.Quabenor.Desktop.CustomControls.Dialogs.ChildWizardButtonClickedEvent(this.UserAccountPanelButtonClicked);
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Controls.Add(this.btnLoginCreate);
            this.flowLayoutPanel1.Controls.Add(this.btnBack);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.btnCancel.BackColor = System.Drawing.Color.White;
            this.btnCancel.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(235)))), ((int)(((byte)(255)))));
            this.btnCancel.BackgroundHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(237)))), ((int)(((byte)(251)))));
            this.btnCancel.BackgroundPressedColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(167)))), ((int)(((byte)(207)))));
            this.btnCancel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnCancel.CornerRadius = 0;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnCancel.ForeColor = System.Drawing.Color.Black;
            this.btnCancel.GlowEffect.GlowColor = System.Drawing.Color.White;
            this.btnCancel.GlowEffect.GlowPosition = com.Quabenor.Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.Top;
            this.btnCancel.HasBorder = true;
            this.btnCancel.HighlightedInnerBorderColor = System.Drawing.Color.Transparent;
            this.btnCancel.HoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnCancel.HoverGlassEffect.DrawNormalGlass = true;
            this.btnCancel.HoverGlassEffect.DrawSquareGlass = false;
            this.btnCancel.HoverGlassEffect.GlassAlphaEnd = 85;
            this.btnCancel.HoverGlassEffect.GlassAlphaStart = 255;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.NormalGlassEffect.DrawNormalGlass = true;
            this.btnCancel.NormalGlassEffect.DrawSquareGlass = false;
            this.btnCancel.NormalGlassEffect.GlassAlphaStart = 150;
            this.btnCancel.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnCancel.PressedGlassEffect.DrawNormalGlass = true;
            this.btnCancel.PressedGlassEffect.DrawSquareGlass = false;
            this.btnCancel.PressedGlassEffect.GlassAlphaStart = 150;
            this.btnCancel.TextOffset = new System.Drawing.Point(0, 0);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnLoginCreate
            // 
            resources.ApplyResources(this.btnLoginCreate, "btnLoginCreate");
            this.btnLoginCreate.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.btnLoginCreate.BackColor = System.Drawing.Color.White;
            this.btnLoginCreate.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(235)))), ((int)(((byte)(255)))));
            this.btnLoginCreate.BackgroundHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(237)))), ((int)(((byte)(251)))));
            this.btnLoginCreate.BackgroundPressedColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(167)))), ((int)(((byte)(207)))));
            this.btnLoginCreate.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnLoginCreate.CornerRadius = 0;
            this.btnLoginCreate.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnLoginCreate.ForeColor = System.Drawing.Color.Black;
            this.btnLoginCreate.GlowEffect.GlowColor = System.Drawing.Color.White;
            this.btnLoginCreate.GlowEffect.GlowPosition = com.Quabenor.Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.Top;
            this.btnLoginCreate.HasBorder = true;
            this.btnLoginCreate.HighlightedInnerBorderColor = System.Drawing.Color.Transparent;
            this.btnLoginCreate.HoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnLoginCreate.HoverGlassEffect.DrawNormalGlass = true;
            this.btnLoginCreate.HoverGlassEffect.DrawSquareGlass = false;
            this.btnLoginCreate.HoverGlassEffect.GlassAlphaEnd = 85;
            this.btnLoginCreate.HoverGlassEffect.GlassAlphaStart = 255;
            this.btnLoginCreate.Name = "btnLoginCreate";
            this.btnLoginCreate.NormalGlassEffect.DrawNormalGlass = true;
            this.btnLoginCreate.NormalGlassEffect.DrawSquareGlass = false;
            this.btnLoginCreate.NormalGlassEffect.GlassAlphaStart = 150;
            this.btnLoginCreate.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnLoginCreate.PressedGlassEffect.DrawNormalGlass = true;
            this.btnLoginCreate.PressedGlassEffect.DrawSquareGlass = false;
            this.btnLoginCreate.PressedGlassEffect.GlassAlphaStart = 150;
            this.btnLoginCreate.TextOffset = new System.Drawing.Point(0, 0);
            this.btnLoginCreate.Click += new System.EventHandler(this.btnLoginCreate_Click);
            // 
            // btnBack
            // 
            resources.ApplyResources(this.btnBack, "btnBack");
            this.btnBack.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.btnBack.BackColor = System.Drawing.Color.White;
            this.btnBack.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(235)))), ((int)(((byte)(255)))));
            this.btnBack.BackgroundHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(237)))), ((int)(((byte)(251)))));
            this.btnBack.BackgroundPressedColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(167)))), ((int)(((byte)(207)))));
            this.btnBack.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnBack.CornerRadius = 0;
            this.btnBack.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnBack.ForeColor = System.Drawing.Color.Black;
            this.btnBack.GlowEffect.GlowColor = System.Drawing.Color.White;
            this.btnBack.GlowEffect.GlowPosition = com.Quabenor.Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.Top;
            this.btnBack.HasBorder = true;
            this.btnBack.HighlightedInnerBorderColor = System.Drawing.Color.Transparent;
            this.btnBack.HoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnBack.HoverGlassEffect.DrawNormalGlass = true;
            this.btnBack.HoverGlassEffect.DrawSquareGlass = false;
            this.btnBack.HoverGlassEffect.GlassAlphaEnd = 85;
            this.btnBack.HoverGlassEffect.GlassAlphaStart = 255;
            this.btnBack.Name = "btnBack";
            this.btnBack.NormalGlassEffect.DrawNormalGlass = true;
            this.btnBack.NormalGlassEffect.DrawSquareGlass = false;
            this.btnBack.NormalGlassEffect.GlassAlphaStart = 150;
            this.btnBack.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.btnBack.PressedGlassEffect.DrawNormalGlass = true;
            this.btnBack.PressedGlassEffect.DrawSquareGlass = false;
            this.btnBack.PressedGlassEffect.GlassAlphaStart = 150;
            this.btnBack.TextOffset = new System.Drawing.Point(0, 0);
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // NewUserAccountWizard
            // 
            this.AcceptButton = this.btnLoginCreate;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.btnClose;
            this.ControlBox = true;
            this.Controls.Add(this.userAccountLoginPanel1);
            this.Controls.Add(this.forgotPasswordPanel1);
            this.MinimizeBox = false;
            this.Name = "NewUserAccountWizard";
            this.Controls.SetChildIndex(this.forgotPasswordPanel1, 0);
            this.Controls.SetChildIndex(this.pnlDialogButtons, 0);
            this.Controls.SetChildIndex(this.userAccountLoginPanel1, 0);
            this.pnlDialogButtons.ResumeLayout(false);
            this.pnlDialogButtons.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private FlowLayoutPanel flowLayoutPanel1;
        private VistaGlowButton btnCancel;
        private VistaGlowButton btnLoginCreate;
        private VistaGlowButton btnBack;
        private ForgotPasswordPanel forgotPasswordPanel1;
        private UserAccountLoginPanel userAccountLoginPanel1;
    }
}
