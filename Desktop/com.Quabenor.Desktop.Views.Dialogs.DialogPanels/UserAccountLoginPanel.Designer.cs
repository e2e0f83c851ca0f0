using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Desktop.CustomControls.Dialogs;
using com.Quabenor.Desktop.Resources;
using com.Quabenor.Desktop.Views.InputValidators;
using System.Windows.Forms;

namespace com.Quabenor.Desktop.Views.Dialogs.DialogPanels
{
    partial class UserAccountLoginPanel
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserAccountLoginPanel));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.btnForgotPassword = new VistaGlowButton();
            this.lblConfirmError = new System.Windows.Forms.Label();
            this.txtConfirm = new System.Windows.Forms.TextBox();
            this.lblConfirmPassword = new System.Windows.Forms.Label();
            this.lblPasswordError = new System.Windows.Forms.Label();
            this.lblPassword = new System.Windows.Forms.Label();
            this.lblUserName = new System.Windows.Forms.Label();
            this.txtEmail = new System.Windows.Forms.TextBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblEmailError = new System.Windows.Forms.Label();
            this.lblMessage = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rbExisting = new System.Windows.Forms.RadioButton();
            this.rbNew = new System.Windows.Forms.RadioButton();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.btnForgotPassword, 0, 9);
            this.tableLayoutPanel1.Controls.Add(this.lblConfirmError, 1, 8);
            this.tableLayoutPanel1.Controls.Add(this.txtConfirm, 2, 7);
            this.tableLayoutPanel1.Controls.Add(this.lblConfirmPassword, 1, 7);
            this.tableLayoutPanel1.Controls.Add(this.lblPasswordError, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.lblPassword, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.lblUserName, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.txtEmail, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.txtPassword, 2, 5);
            this.tableLayoutPanel1.Controls.Add(this.lblEmailError, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.lblMessage, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 1, 2);
            this.tableLayoutPanel1.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // btnForgotPassword
            // 
            resources.ApplyResources(this.btnForgotPassword, "btnForgotPassword");
            this.btnForgotPassword.BackColor = System.Drawing.Color.White;
            this.btnForgotPassword.BackgroundColor = System.Drawing.Color.FromArgb(204, 235, 255);
            this.btnForgotPassword.BackgroundHoverColor = System.Drawing.Color.FromArgb(213, 237, 251);
            this.btnForgotPassword.BackgroundPressedColor = System.Drawing.Color.FromArgb(84, 167, 207);
            this.btnForgotPassword.BorderColor = System.Drawing.Color.FromArgb(45, 82, 115);
            this.tableLayoutPanel1.SetColumnSpan(this.btnForgotPassword, 4);
            this.btnForgotPassword.CornerRadius = 0;
            this.btnForgotPassword.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnForgotPassword.ForeColor = System.Drawing.Color.Black;
            this.btnForgotPassword.GlowEffect.GlowColor = System.Drawing.Color.White;
            this.btnForgotPassword.GlowEffect.GlowPosition = com.Quabenor.Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.Bottom;
            this.btnForgotPassword.HasBorder = true;
            this.btnForgotPassword.HighlightedInnerBorderColor = System.Drawing.Color.Transparent;
            this.btnForgotPassword.HoverBorderColor = System.Drawing.Color.FromArgb(45, 82, 115);
            this.btnForgotPassword.HoverGlassEffect.DrawNormalGlass = true;
            this.btnForgotPassword.HoverGlassEffect.DrawSquareGlass = false;
            this.btnForgotPassword.HoverGlassEffect.GlassAlphaEnd = 85;
            this.btnForgotPassword.HoverGlassEffect.GlassAlphaStart = 255;
            this.btnForgotPassword.Name = "btnForgotPassword";
            this.btnForgotPassword.NormalGlassEffect.DrawNormalGlass = true;
            this.btnForgotPassword.NormalGlassEffect.DrawSquareGlass = false;
            this.btnForgotPassword.NormalGlassEffect.GlassAlphaStart = 150;
            this.btnForgotPassword.PressedBorderColor = System.Drawing.Color.FromArgb(45, 82, 115);
            this.btnForgotPassword.PressedGlassEffect.DrawNormalGlass = true;
            this.btnForgotPassword.PressedGlassEffect.DrawSquareGlass = false;
            this.btnForgotPassword.PressedGlassEffect.GlassAlphaStart = 150;
            this.btnForgotPassword.TextOffset = new System.Drawing.Point(0, 0);
            this.btnForgotPassword.Click += new System.EventHandler(this.btnForgotPassword_Click);
            // 
            // lblConfirmError
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.lblConfirmError, 2);
            resources.ApplyResources(this.lblConfirmError, "lblConfirmError");
            this.lblConfirmError.ForeColor = System.Drawing.Color.FromArgb(181, 39, 4);
            this.lblConfirmError.Name = "lblConfirmError";
            // 
            // txtConfirm
            // 
            resources.ApplyResources(this.txtConfirm, "txtConfirm");
            this.txtConfirm.Name = "txtConfirm";
            this.txtConfirm.UseSystemPasswordChar = true;
            // 
            // lblConfirmPassword
            // 
            resources.ApplyResources(this.lblConfirmPassword, "lblConfirmPassword");
            this.lblConfirmPassword.Name = "lblConfirmPassword";
            // 
            // lblPasswordError
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.lblPasswordError, 2);
            resources.ApplyResources(this.lblPasswordError, "lblPasswordError");
            this.lblPasswordError.ForeColor = System.Drawing.Color.FromArgb(181, 39, 4);
            this.lblPasswordError.Name = "lblPasswordError";
            // 
            // lblPassword
            // 
            resources.ApplyResources(this.lblPassword, "lblPassword");
            this.lblPassword.Name = "lblPassword";
            // 
            // lblUserName
            // 
            resources.ApplyResources(this.lblUserName, "lblUserName");
            this.lblUserName.Name = "lblUserName";
            // 
            // txtEmail
            // 
            resources.ApplyResources(this.txtEmail, "txtEmail");
            this.txtEmail.Name = "txtEmail";
            // 
            // txtPassword
            // 
            resources.ApplyResources(this.txtPassword, "txtPassword");
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.UseSystemPasswordChar = true;
            // 
            // lblEmailError
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.lblEmailError, 2);
            resources.ApplyResources(this.lblEmailError, "lblEmailError");
            this.lblEmailError.ForeColor = System.Drawing.Color.FromArgb(181, 39, 4);
            this.lblEmailError.Name = "lblEmailError";
            // 
            // lblMessage
            // 
            resources.ApplyResources(this.lblMessage, "lblMessage");
            this.tableLayoutPanel1.SetColumnSpan(this.lblMessage, 2);
            this.lblMessage.Name = "lblMessage";
            // 
            // panel1
            // 
            this.panel1.CausesValidation = false;
            this.tableLayoutPanel1.SetColumnSpan(this.panel1, 2);
            this.panel1.Controls.Add(this.rbExisting);
            this.panel1.Controls.Add(this.rbNew);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.ForeColor = System.Drawing.Color.Coral;
            this.panel1.Name = "panel1";
            // 
            // rbExisting
            // 
            resources.ApplyResources(this.rbExisting, "rbExisting");
            this.rbExisting.Checked = true;
            this.rbExisting.ForeColor = System.Drawing.Color.Black;
            this.rbExisting.Name = "rbExisting";
            this.rbExisting.TabStop = true;
            this.rbExisting.UseVisualStyleBackColor = true;
            // 
            // rbNew
            // 
            resources.ApplyResources(this.rbNew, "rbNew");
            this.rbNew.ForeColor = System.Drawing.Color.Black;
            this.rbNew.Name = "rbNew";
            this.rbNew.UseVisualStyleBackColor = true;
            this.rbNew.CheckedChanged += new System.EventHandler(this.rbNew_CheckedChanged);
            // 
            // UserAccountLoginPanel
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimumSize = new System.Drawing.Size(307, 301);
            this.Name = "UserAccountLoginPanel";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Label lblConfirmError;
        private Label lblConfirmPassword;
        private Label lblPasswordError;
        private Label lblPassword;
        private Label lblUserName;
        private Label lblEmailError;
        private Label lblMessage;
        private Panel panel1;
        internal RadioButton rbExisting;
        internal RadioButton rbNew;
        private VistaGlowButton btnForgotPassword;
        private TableLayoutPanel tableLayoutPanel1;
        internal TextBox txtEmail;
        internal TextBox txtPassword;
        private TextBox txtConfirm;


    }
}
