namespace com.Quabenor.Desktop.Views.Dialogs.DialogPanels
{
  partial class ForgotPasswordPanel
  {
    private System.ComponentModel.IContainer components = null;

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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ForgotPasswordPanel));
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.btnForgotPassword = new com.Quabenor.Common.Controls.UI.VistaGlowButton();
      this.lblEmailError = new System.Windows.Forms.Label();
      this.txtEmail = new System.Windows.Forms.TextBox();
      this.lblUserName = new System.Windows.Forms.Label();
      this.lblMessage = new System.Windows.Forms.Label();
      this.tableLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.CausesValidation = false;
      resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
      this.tableLayoutPanel1.Controls.Add(this.btnForgotPassword, 0, 4);
      this.tableLayoutPanel1.Controls.Add(this.lblEmailError, 1, 3);
      this.tableLayoutPanel1.Controls.Add(this.txtEmail, 2, 2);
      this.tableLayoutPanel1.Controls.Add(this.lblUserName, 1, 2);
      this.tableLayoutPanel1.Controls.Add(this.lblMessage, 1, 1);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      // 
      // btnForgotPassword
      // 
      resources.ApplyResources(this.btnForgotPassword, "btnForgotPassword");
      this.btnForgotPassword.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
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
      this.btnForgotPassword.GlowEffect.GlowPosition = com.Quabenor.Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.Top;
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
      // lblEmailError
      // 
      this.tableLayoutPanel1.SetColumnSpan(this.lblEmailError, 2);
      resources.ApplyResources(this.lblEmailError, "lblEmailError");
      this.lblEmailError.ForeColor = System.Drawing.Color.FromArgb(181, 39, 4);
      this.lblEmailError.Name = "lblEmailError";
      // 
      // txtEmail
      // 
      resources.ApplyResources(this.txtEmail, "txtEmail");
      this.txtEmail.Name = "txtEmail";
      // 
      // lblUserName
      // 
      resources.ApplyResources(this.lblUserName, "lblUserName");
      this.lblUserName.Name = "lblUserName";
      // 
      // lblMessage
      // 
      resources.ApplyResources(this.lblMessage, "lblMessage");
      this.tableLayoutPanel1.SetColumnSpan(this.lblMessage, 2);
      this.lblMessage.Name = "lblMessage";
      // 
      // ForgotPasswordPanel
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
      this.CausesValidation = false;
      this.Controls.Add(this.tableLayoutPanel1);
      this.Name = "ForgotPasswordPanel";
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.PerformLayout();
      this.ResumeLayout(false);
    }

    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.Label lblMessage;
    private System.Windows.Forms.Label lblUserName;
    private System.Windows.Forms.Label lblEmailError;
    internal System.Windows.Forms.TextBox txtEmail;
    private com.Quabenor.Common.Controls.UI.VistaGlowButton btnForgotPassword;
  }
}
