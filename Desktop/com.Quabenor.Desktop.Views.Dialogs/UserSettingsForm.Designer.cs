namespace com.Quabenor.Desktop.Views.Dialogs
{
    partial class UserSettingsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserSettingsForm));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageApplication = new System.Windows.Forms.TabPage();
            this.checkBoxDisableStartupSound = new System.Windows.Forms.CheckBox();
            this.groupBoxProxyServer = new System.Windows.Forms.GroupBox();
            this.textBoxSystemProxyServer = new System.Windows.Forms.TextBox();
            this.textBoxSpecifiedProxyServer = new System.Windows.Forms.TextBox();
            this.radioButtonSpecifiedProxyServer = new System.Windows.Forms.RadioButton();
            this.radioButtonSystemProxyServer = new System.Windows.Forms.RadioButton();
            this.radioButtonNoProxyServer = new System.Windows.Forms.RadioButton();
            this.checkBoxKeepMeSignedIn = new System.Windows.Forms.CheckBox();
            this.tabPageSmartpen = new System.Windows.Forms.TabPage();
            this.checkBoxDefaultPen = new System.Windows.Forms.CheckBox();
            this.checkBoxAutoInstall = new System.Windows.Forms.CheckBox();
            this.comboBoxDefaultPens = new System.Windows.Forms.ComboBox();
            this.tabPagePages = new System.Windows.Forms.TabPage();
            this.labelAnnotationColorPicker = new System.Windows.Forms.Label();
            this.labelAnnotationColor = new System.Windows.Forms.Label();
            this.labelInactiveInkColorPicker = new System.Windows.Forms.Label();
            this.labelInactiveInkColor = new System.Windows.Forms.Label();
            this.labelActiveInkColorPicker = new System.Windows.Forms.Label();
            this.labelActiveInkColor = new System.Windows.Forms.Label();
            this.checkBoxHideBlankPages = new System.Windows.Forms.CheckBox();
            this.btnOK = new com.Quabenor.Common.Controls.UI.VistaGlowButton();
            this.btnCancel = new com.Quabenor.Common.Controls.UI.VistaGlowButton();
            this.btnSetToDefaults = new com.Quabenor.Common.Controls.UI.VistaGlowButton();
            this.pnlDialogButtons.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPageApplication.SuspendLayout();
            this.groupBoxProxyServer.SuspendLayout();
            this.tabPageSmartpen.SuspendLayout();
            this.tabPagePages.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.FlatAppearance.BorderSize = 0;
            this.btnClose.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(142, 213, 254);
            resources.ApplyResources(this.btnClose, "btnClose");
            // 
            // pnlDialogButtons
            // 
            this.pnlDialogButtons.Controls.Add(this.btnSetToDefaults);
            this.pnlDialogButtons.Controls.Add(this.btnCancel);
            this.pnlDialogButtons.Controls.Add(this.btnOK);
            resources.ApplyResources(this.pnlDialogButtons, "pnlDialogButtons");
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageApplication);
            this.tabControl1.Controls.Add(this.tabPageSmartpen);
            this.tabControl1.Controls.Add(this.tabPagePages);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Multiline = true;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabPageApplication
            // 
            this.tabPageApplication.Controls.Add(this.checkBoxDisableStartupSound);
            this.tabPageApplication.Controls.Add(this.groupBoxProxyServer);
            this.tabPageApplication.Controls.Add(this.checkBoxKeepMeSignedIn);
            resources.ApplyResources(this.tabPageApplication, "tabPageApplication");
            this.tabPageApplication.Name = "tabPageApplication";
            this.tabPageApplication.UseVisualStyleBackColor = true;
            // 
            // checkBoxDisableStartupSound
            // 
            resources.ApplyResources(this.checkBoxDisableStartupSound, "checkBoxDisableStartupSound");
            this.checkBoxDisableStartupSound.Name = "checkBoxDisableStartupSound";
            this.checkBoxDisableStartupSound.UseVisualStyleBackColor = true;
            // 
            // groupBoxProxyServer
            // 
            this.groupBoxProxyServer.Controls.Add(this.textBoxSystemProxyServer);
            this.groupBoxProxyServer.Controls.Add(this.textBoxSpecifiedProxyServer);
            this.groupBoxProxyServer.Controls.Add(this.radioButtonSpecifiedProxyServer);
            this.groupBoxProxyServer.Controls.Add(this.radioButtonSystemProxyServer);
            this.groupBoxProxyServer.Controls.Add(this.radioButtonNoProxyServer);
            resources.ApplyResources(this.groupBoxProxyServer, "groupBoxProxyServer");
            this.groupBoxProxyServer.Name = "groupBoxProxyServer";
            this.groupBoxProxyServer.TabStop = false;
            // 
            // textBoxSystemProxyServer
            // 
            resources.ApplyResources(this.textBoxSystemProxyServer, "textBoxSystemProxyServer");
            this.textBoxSystemProxyServer.Name = "textBoxSystemProxyServer";
            // 
            // textBoxSpecifiedProxyServer
            // 
            resources.ApplyResources(this.textBoxSpecifiedProxyServer, "textBoxSpecifiedProxyServer");
            this.textBoxSpecifiedProxyServer.Name = "textBoxSpecifiedProxyServer";
            // 
            // radioButtonSpecifiedProxyServer
            // 
            resources.ApplyResources(this.radioButtonSpecifiedProxyServer, "radioButtonSpecifiedProxyServer");
            this.radioButtonSpecifiedProxyServer.Name = "radioButtonSpecifiedProxyServer";
            this.radioButtonSpecifiedProxyServer.TabStop = true;
            this.radioButtonSpecifiedProxyServer.UseVisualStyleBackColor = true;
            this.radioButtonSpecifiedProxyServer.CheckedChanged += new System.EventHandler(this.OnProxyRadioChange);
            // 
            // radioButtonSystemProxyServer
            // 
            resources.ApplyResources(this.radioButtonSystemProxyServer, "radioButtonSystemProxyServer");
            this.radioButtonSystemProxyServer.Name = "radioButtonSystemProxyServer";
            this.radioButtonSystemProxyServer.TabStop = true;
            this.radioButtonSystemProxyServer.UseVisualStyleBackColor = true;
            this.radioButtonSystemProxyServer.CheckedChanged += new System.EventHandler(this.OnProxyRadioChange);
            // 
            // radioButtonNoProxyServer
            // 
            resources.ApplyResources(this.radioButtonNoProxyServer, "radioButtonNoProxyServer");
            this.radioButtonNoProxyServer.Name = "radioButtonNoProxyServer";
            this.radioButtonNoProxyServer.TabStop = true;
            this.radioButtonNoProxyServer.UseVisualStyleBackColor = true;
            this.radioButtonNoProxyServer.CheckedChanged += new System.EventHandler(this.OnProxyRadioChange);
            // 
            // checkBoxKeepMeSignedIn
            // 
            resources.ApplyResources(this.checkBoxKeepMeSignedIn, "checkBoxKeepMeSignedIn");
            this.checkBoxKeepMeSignedIn.Name = "checkBoxKeepMeSignedIn";
            this.checkBoxKeepMeSignedIn.UseVisualStyleBackColor = true;
            // 
            // tabPageSmartpen
            // 
            this.tabPageSmartpen.Controls.Add(this.checkBoxDefaultPen);
            this.tabPageSmartpen.Controls.Add(this.checkBoxAutoInstall);
            this.tabPageSmartpen.Controls.Add(this.comboBoxDefaultPens);
            resources.ApplyResources(this.tabPageSmartpen, "tabPageSmartpen");
            this.tabPageSmartpen.Name = "tabPageSmartpen";
            this.tabPageSmartpen.UseVisualStyleBackColor = true;
            // 
            // checkBoxDefaultPen
            // 
            resources.ApplyResources(this.checkBoxDefaultPen, "checkBoxDefaultPen");
            this.checkBoxDefaultPen.Name = "checkBoxDefaultPen";
            this.checkBoxDefaultPen.UseVisualStyleBackColor = true;
            // 
            // checkBoxAutoInstall
            // 
            resources.ApplyResources(this.checkBoxAutoInstall, "checkBoxAutoInstall");
            this.checkBoxAutoInstall.Name = "checkBoxAutoInstall";
            this.checkBoxAutoInstall.UseVisualStyleBackColor = true;
            // 
            // comboBoxDefaultPens
            // 
            this.comboBoxDefaultPens.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDefaultPens.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxDefaultPens, "comboBoxDefaultPens");
            this.comboBoxDefaultPens.Name = "comboBoxDefaultPens";
            // 
            // tabPagePages
            // 
            this.tabPagePages.Controls.Add(this.labelAnnotationColorPicker);
            this.tabPagePages.Controls.Add(this.labelAnnotationColor);
            this.tabPagePages.Controls.Add(this.labelInactiveInkColorPicker);
            this.tabPagePages.Controls.Add(this.labelInactiveInkColor);
            this.tabPagePages.Controls.Add(this.labelActiveInkColorPicker);
            this.tabPagePages.Controls.Add(this.labelActiveInkColor);
            this.tabPagePages.Controls.Add(this.checkBoxHideBlankPages);
            resources.ApplyResources(this.tabPagePages, "tabPagePages");
            this.tabPagePages.Name = "tabPagePages";
            this.tabPagePages.UseVisualStyleBackColor = true;
            // 
            // labelAnnotationColorPicker
            // 
            this.labelAnnotationColorPicker.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.labelAnnotationColorPicker, "labelAnnotationColorPicker");
            this.labelAnnotationColorPicker.Name = "labelAnnotationColorPicker";
            this.labelAnnotationColorPicker.Click += new System.EventHandler(this.colorLabelClick);
            // 
            // labelAnnotationColor
            // 
            resources.ApplyResources(this.labelAnnotationColor, "labelAnnotationColor");
            this.labelAnnotationColor.Name = "labelAnnotationColor";
            // 
            // labelInactiveInkColorPicker
            // 
            this.labelInactiveInkColorPicker.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.labelInactiveInkColorPicker, "labelInactiveInkColorPicker");
            this.labelInactiveInkColorPicker.Name = "labelInactiveInkColorPicker";
            this.labelInactiveInkColorPicker.Click += new System.EventHandler(this.colorLabelClick);
            // 
            // labelInactiveInkColor
            // 
            resources.ApplyResources(this.labelInactiveInkColor, "labelInactiveInkColor");
            this.labelInactiveInkColor.Name = "labelInactiveInkColor";
            // 
            // labelActiveInkColorPicker
            // 
            this.labelActiveInkColorPicker.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.labelActiveInkColorPicker, "labelActiveInkColorPicker");
            this.labelActiveInkColorPicker.Name = "labelActiveInkColorPicker";
            this.labelActiveInkColorPicker.Click += new System.EventHandler(this.colorLabelClick);
            // 
            // labelActiveInkColor
            // 
            resources.ApplyResources(this.labelActiveInkColor, "labelActiveInkColor");
            this.labelActiveInkColor.Name = "labelActiveInkColor";
            // 
            // checkBoxHideBlankPages
            // 
            resources.ApplyResources(this.checkBoxHideBlankPages, "checkBoxHideBlankPages");
            this.checkBoxHideBlankPages.Name = "checkBoxHideBlankPages";
            this.checkBoxHideBlankPages.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.btnOK.BackColor = System.Drawing.Color.White;
            this.btnOK.BackgroundColor = System.Drawing.Color.FromArgb(204, 235, 255);
            this.btnOK.BackgroundHoverColor = System.Drawing.Color.FromArgb(213, 237, 251);
            this.btnOK.BackgroundPressedColor = System.Drawing.Color.FromArgb(84, 167, 207);
            this.btnOK.BorderColor = System.Drawing.Color.FromArgb(45, 82, 115);
            this.btnOK.CornerRadius = 0;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.ForeColor = System.Drawing.Color.Black;
            this.btnOK.GlowEffect.GlowColor = System.Drawing.Color.White;
            this.btnOK.GlowEffect.GlowPosition = com.Quabenor.Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.Top;
            this.btnOK.HasBorder = true;
            this.btnOK.HighlightedInnerBorderColor = System.Drawing.Color.Transparent;
            this.btnOK.HoverBorderColor = System.Drawing.Color.FromArgb(45, 82, 115);
            this.btnOK.HoverGlassEffect.DrawNormalGlass = true;
            this.btnOK.HoverGlassEffect.DrawSquareGlass = false;
            this.btnOK.HoverGlassEffect.GlassAlphaEnd = 85;
            this.btnOK.HoverGlassEffect.GlassAlphaStart = 255;
            this.btnOK.Name = "btnOK";
            this.btnOK.NormalGlassEffect.DrawNormalGlass = true;
            this.btnOK.NormalGlassEffect.DrawSquareGlass = false;
            this.btnOK.NormalGlassEffect.GlassAlphaStart = 150;
            this.btnOK.PressedBorderColor = System.Drawing.Color.FromArgb(45, 82, 115);
            this.btnOK.PressedGlassEffect.DrawNormalGlass = true;
            this.btnOK.PressedGlassEffect.DrawSquareGlass = false;
            this.btnOK.PressedGlassEffect.GlassAlphaStart = 150;
            this.btnOK.TextOffset = new System.Drawing.Point(0, 0);
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.btnCancel.BackColor = System.Drawing.Color.White;
            this.btnCancel.BackgroundColor = System.Drawing.Color.FromArgb(204, 235, 255);
            this.btnCancel.BackgroundHoverColor = System.Drawing.Color.FromArgb(213, 237, 251);
            this.btnCancel.BackgroundPressedColor = System.Drawing.Color.FromArgb(84, 167, 207);
            this.btnCancel.BorderColor = System.Drawing.Color.FromArgb(45, 82, 115);
            this.btnCancel.CornerRadius = 0;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.ForeColor = System.Drawing.Color.Black;
            this.btnCancel.GlowEffect.GlowColor = System.Drawing.Color.White;
            this.btnCancel.GlowEffect.GlowPosition = com.Quabenor.Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.Top;
            this.btnCancel.HasBorder = true;
            this.btnCancel.HighlightedInnerBorderColor = System.Drawing.Color.Transparent;
            this.btnCancel.HoverBorderColor = System.Drawing.Color.FromArgb(45, 82, 115);
            this.btnCancel.HoverGlassEffect.DrawNormalGlass = true;
            this.btnCancel.HoverGlassEffect.DrawSquareGlass = false;
            this.btnCancel.HoverGlassEffect.GlassAlphaEnd = 85;
            this.btnCancel.HoverGlassEffect.GlassAlphaStart = 255;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.NormalGlassEffect.DrawNormalGlass = true;
            this.btnCancel.NormalGlassEffect.DrawSquareGlass = false;
            this.btnCancel.NormalGlassEffect.GlassAlphaStart = 150;
            this.btnCancel.PressedBorderColor = System.Drawing.Color.FromArgb(45, 82, 115);
            this.btnCancel.PressedGlassEffect.DrawNormalGlass = true;
            this.btnCancel.PressedGlassEffect.DrawSquareGlass = false;
            this.btnCancel.PressedGlassEffect.GlassAlphaStart = 150;
            this.btnCancel.TextOffset = new System.Drawing.Point(0, 0);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnSetToDefaults
            // 
            resources.ApplyResources(this.btnSetToDefaults, "btnSetToDefaults");
            this.btnSetToDefaults.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.btnSetToDefaults.BackColor = System.Drawing.Color.White;
            this.btnSetToDefaults.BackgroundColor = System.Drawing.Color.FromArgb(204, 235, 255);
            this.btnSetToDefaults.BackgroundHoverColor = System.Drawing.Color.FromArgb(213, 237, 251);
            this.btnSetToDefaults.BackgroundPressedColor = System.Drawing.Color.FromArgb(84, 167, 207);
            this.btnSetToDefaults.BorderColor = System.Drawing.Color.FromArgb(45, 82, 115);
            this.btnSetToDefaults.CornerRadius = 0;
            this.btnSetToDefaults.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnSetToDefaults.ForeColor = System.Drawing.Color.Black;
            this.btnSetToDefaults.GlowEffect.GlowColor = System.Drawing.Color.White;
            this.btnSetToDefaults.GlowEffect.GlowPosition = com.Quabenor.Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.Top;
            this.btnSetToDefaults.HasBorder = true;
            this.btnSetToDefaults.HighlightedInnerBorderColor = System.Drawing.Color.Transparent;
            this.btnSetToDefaults.HoverBorderColor = System.Drawing.Color.FromArgb(45, 82, 115);
            this.btnSetToDefaults.HoverGlassEffect.DrawNormalGlass = true;
            this.btnSetToDefaults.HoverGlassEffect.DrawSquareGlass = false;
            this.btnSetToDefaults.HoverGlassEffect.GlassAlphaEnd = 85;
            this.btnSetToDefaults.HoverGlassEffect.GlassAlphaStart = 255;
            this.btnSetToDefaults.Name = "btnSetToDefaults";
            this.btnSetToDefaults.NormalGlassEffect.DrawNormalGlass = true;
            this.btnSetToDefaults.NormalGlassEffect.DrawSquareGlass = false;
            this.btnSetToDefaults.NormalGlassEffect.GlassAlphaStart = 150;
            this.btnSetToDefaults.PressedBorderColor = System.Drawing.Color.FromArgb(45, 82, 115);
            this.btnSetToDefaults.PressedGlassEffect.DrawNormalGlass = true;
            this.btnSetToDefaults.PressedGlassEffect.DrawSquareGlass = false;
            this.btnSetToDefaults.PressedGlassEffect.GlassAlphaStart = 150;
            this.btnSetToDefaults.TextOffset = new System.Drawing.Point(0, 0);
            this.btnSetToDefaults.Click += new System.EventHandler(this.btnSetToDefaults_Click);
            // 
            // UserSettingsForm
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ControlBox = true;
            this.Controls.Add(this.tabControl1);
            this.MinimizeBox = false;
            this.Name = "UserSettingsForm";
            this.Controls.SetChildIndex(this.tabControl1, 0);
            this.Controls.SetChildIndex(this.pnlDialogButtons, 0);
            this.pnlDialogButtons.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPageApplication.ResumeLayout(false);
            this.tabPageApplication.PerformLayout();
            this.groupBoxProxyServer.ResumeLayout(false);
            this.groupBoxProxyServer.PerformLayout();
            this.tabPageSmartpen.ResumeLayout(false);
            this.tabPageSmartpen.PerformLayout();
            this.tabPagePages.ResumeLayout(false);
            this.tabPagePages.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPageApplication;
        private System.Windows.Forms.TabPage tabPageSmartpen;
        private System.Windows.Forms.TabPage tabPagePages;
        private System.Windows.Forms.CheckBox checkBoxKeepMeSignedIn;
        private System.Windows.Forms.GroupBox groupBoxProxyServer;
        private System.Windows.Forms.CheckBox checkBoxDisableStartupSound;
        private System.Windows.Forms.CheckBox checkBoxDefaultPen;
        private System.Windows.Forms.CheckBox checkBoxAutoInstall;
        private System.Windows.Forms.ComboBox comboBoxDefaultPens;
        private System.Windows.Forms.CheckBox checkBoxHideBlankPages;
        private System.Windows.Forms.RadioButton radioButtonSpecifiedProxyServer;
        private System.Windows.Forms.RadioButton radioButtonSystemProxyServer;
        private System.Windows.Forms.RadioButton radioButtonNoProxyServer;
        private System.Windows.Forms.TextBox textBoxSpecifiedProxyServer;
        private System.Windows.Forms.Label labelActiveInkColor;
        private System.Windows.Forms.Label labelActiveInkColorPicker;
        private System.Windows.Forms.Label labelAnnotationColorPicker;
        private System.Windows.Forms.Label labelAnnotationColor;
        private System.Windows.Forms.Label labelInactiveInkColorPicker;
        private System.Windows.Forms.Label labelInactiveInkColor;
        private com.Quabenor.Common.Controls.UI.VistaGlowButton btnOK;
        private com.Quabenor.Common.Controls.UI.VistaGlowButton btnCancel;
        private com.Quabenor.Common.Controls.UI.VistaGlowButton btnSetToDefaults;
        private System.Windows.Forms.TextBox textBoxSystemProxyServer;
    }
}
