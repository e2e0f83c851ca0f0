using com.Quabenor.Common.Controls.UI;

namespace com.Quabenor.Desktop.Views.Dialogs
{
    partial class RecoverPenDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecoverPenDialog));
            this.label1 = new System.Windows.Forms.Label();
            this.buttonCancel = new VistaGlowButton();
            this.buttonOK = new VistaGlowButton();
            this.linkToSupportLabel = new System.Windows.Forms.LinkLabel();
            this.reloadButton = new VistaGlowButton();
            this.getLatestButton = new VistaGlowButton();
            this.pnlDialogButtons.SuspendLayout();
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
            this.pnlDialogButtons.Controls.Add(this.getLatestButton);
            this.pnlDialogButtons.Controls.Add(this.reloadButton);
            this.pnlDialogButtons.Controls.Add(this.buttonOK);
            this.pnlDialogButtons.Controls.Add(this.buttonCancel);
            resources.ApplyResources(this.pnlDialogButtons, "pnlDialogButtons");
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.buttonCancel.BackColor = System.Drawing.Color.White;
            this.buttonCancel.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(200)))), ((int)(((byte)(242)))));
            this.buttonCancel.BackgroundHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(237)))), ((int)(((byte)(251)))));
            this.buttonCancel.BackgroundPressedColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(167)))), ((int)(((byte)(207)))));
            this.buttonCancel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.buttonCancel.CornerRadius = 0;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.ForeColor = System.Drawing.Color.Black;
            this.buttonCancel.GlowEffect.GlowColor = System.Drawing.Color.White;
            this.buttonCancel.GlowEffect.GlowPosition = com.Quabenor.Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.Center;
            this.buttonCancel.HasBorder = true;
            this.buttonCancel.HighlightedInnerBorderColor = System.Drawing.Color.Transparent;
            this.buttonCancel.HoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.buttonCancel.HoverGlassEffect.DrawNormalGlass = true;
            this.buttonCancel.HoverGlassEffect.DrawSquareGlass = false;
            this.buttonCancel.HoverGlassEffect.GlassAlphaEnd = 85;
            this.buttonCancel.HoverGlassEffect.GlassAlphaStart = 255;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.NormalGlassEffect.DrawNormalGlass = true;
            this.buttonCancel.NormalGlassEffect.DrawSquareGlass = false;
            this.buttonCancel.NormalGlassEffect.GlassAlphaStart = 150;
            this.buttonCancel.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.buttonCancel.PressedGlassEffect.DrawNormalGlass = true;
            this.buttonCancel.PressedGlassEffect.DrawSquareGlass = false;
            this.buttonCancel.PressedGlassEffect.GlassAlphaStart = 150;
            this.buttonCancel.TextOffset = new System.Drawing.Point(0, 0);
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.buttonOK.BackColor = System.Drawing.Color.White;
            this.buttonOK.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(200)))), ((int)(((byte)(242)))));
            this.buttonOK.BackgroundHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(237)))), ((int)(((byte)(251)))));
            this.buttonOK.BackgroundPressedColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(167)))), ((int)(((byte)(207)))));
            this.buttonOK.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.buttonOK.CornerRadius = 0;
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.None;
            this.buttonOK.ForeColor = System.Drawing.Color.Black;
            this.buttonOK.GlowEffect.GlowColor = System.Drawing.Color.White;
            this.buttonOK.GlowEffect.GlowPosition = com.Quabenor.Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.Center;
            this.buttonOK.HasBorder = true;
            this.buttonOK.HighlightedInnerBorderColor = System.Drawing.Color.Transparent;
            this.buttonOK.HoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.buttonOK.HoverGlassEffect.DrawNormalGlass = true;
            this.buttonOK.HoverGlassEffect.DrawSquareGlass = false;
            this.buttonOK.HoverGlassEffect.GlassAlphaEnd = 85;
            this.buttonOK.HoverGlassEffect.GlassAlphaStart = 255;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.NormalGlassEffect.DrawNormalGlass = true;
            this.buttonOK.NormalGlassEffect.DrawSquareGlass = false;
            this.buttonOK.NormalGlassEffect.GlassAlphaStart = 150;
            this.buttonOK.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.buttonOK.PressedGlassEffect.DrawNormalGlass = true;
            this.buttonOK.PressedGlassEffect.DrawSquareGlass = false;
            this.buttonOK.PressedGlassEffect.GlassAlphaStart = 150;
            this.buttonOK.TextOffset = new System.Drawing.Point(0, 0);
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // linkToSupportLabel
            // 
            resources.ApplyResources(this.linkToSupportLabel, "linkToSupportLabel");
            this.linkToSupportLabel.BackColor = System.Drawing.Color.Transparent;
            this.linkToSupportLabel.Name = "linkToSupportLabel";
            this.linkToSupportLabel.TabStop = true;
            this.linkToSupportLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // reloadButton
            // 
            resources.ApplyResources(this.reloadButton, "reloadButton");
            this.reloadButton.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.reloadButton.BackColor = System.Drawing.Color.White;
            this.reloadButton.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(200)))), ((int)(((byte)(242)))));
            this.reloadButton.BackgroundHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(237)))), ((int)(((byte)(251)))));
            this.reloadButton.BackgroundPressedColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(167)))), ((int)(((byte)(207)))));
            this.reloadButton.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.reloadButton.CornerRadius = 0;
            this.reloadButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.reloadButton.ForeColor = System.Drawing.Color.Black;
            this.reloadButton.GlowEffect.GlowColor = System.Drawing.Color.White;
            this.reloadButton.GlowEffect.GlowPosition = com.Quabenor.Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.Center;
            this.reloadButton.HasBorder = true;
            this.reloadButton.HighlightedInnerBorderColor = System.Drawing.Color.Transparent;
            this.reloadButton.HoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.reloadButton.HoverGlassEffect.DrawNormalGlass = true;
            this.reloadButton.HoverGlassEffect.DrawSquareGlass = false;
            this.reloadButton.HoverGlassEffect.GlassAlphaEnd = 85;
            this.reloadButton.HoverGlassEffect.GlassAlphaStart = 255;
            this.reloadButton.Name = "reloadButton";
            this.reloadButton.NormalGlassEffect.DrawNormalGlass = true;
            this.reloadButton.NormalGlassEffect.DrawSquareGlass = false;
            this.reloadButton.NormalGlassEffect.GlassAlphaStart = 150;
            this.reloadButton.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.reloadButton.PressedGlassEffect.DrawNormalGlass = true;
            this.reloadButton.PressedGlassEffect.DrawSquareGlass = false;
            this.reloadButton.PressedGlassEffect.GlassAlphaStart = 150;
            this.reloadButton.TextOffset = new System.Drawing.Point(0, 0);
            this.reloadButton.Click += new System.EventHandler(this.reloadButton_Click);
            // 
            // getLatestButton
            // 
            resources.ApplyResources(this.getLatestButton, "getLatestButton");
            this.getLatestButton.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.getLatestButton.BackColor = System.Drawing.Color.White;
            this.getLatestButton.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(200)))), ((int)(((byte)(242)))));
            this.getLatestButton.BackgroundHoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(237)))), ((int)(((byte)(251)))));
            this.getLatestButton.BackgroundPressedColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(167)))), ((int)(((byte)(207)))));
            this.getLatestButton.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.getLatestButton.CornerRadius = 0;
            this.getLatestButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.getLatestButton.ForeColor = System.Drawing.Color.Black;
            this.getLatestButton.GlowEffect.GlowColor = System.Drawing.Color.White;
            this.getLatestButton.GlowEffect.GlowPosition = com.Quabenor.Common.Controls.UI.VistaButton.GlowEffectSettings.GlowLocation.Center;
            this.getLatestButton.HasBorder = true;
            this.getLatestButton.HighlightedInnerBorderColor = System.Drawing.Color.Transparent;
            this.getLatestButton.HoverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.getLatestButton.HoverGlassEffect.DrawNormalGlass = true;
            this.getLatestButton.HoverGlassEffect.DrawSquareGlass = false;
            this.getLatestButton.HoverGlassEffect.GlassAlphaEnd = 85;
            this.getLatestButton.HoverGlassEffect.GlassAlphaStart = 255;
            this.getLatestButton.Name = "getLatestButton";
            this.getLatestButton.NormalGlassEffect.DrawNormalGlass = true;
            this.getLatestButton.NormalGlassEffect.DrawSquareGlass = false;
            this.getLatestButton.NormalGlassEffect.GlassAlphaStart = 150;
            this.getLatestButton.PressedBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(82)))), ((int)(((byte)(115)))));
            this.getLatestButton.PressedGlassEffect.DrawNormalGlass = true;
            this.getLatestButton.PressedGlassEffect.DrawSquareGlass = false;
            this.getLatestButton.PressedGlassEffect.GlassAlphaStart = 150;
            this.getLatestButton.TextOffset = new System.Drawing.Point(0, 0);
            this.getLatestButton.Click += new System.EventHandler(this.getLatestButton_Click);
            // 
            // RecoverPenDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ControlBox = true;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.linkToSupportLabel);
            this.MinimizeBox = false;
            this.Name = "RecoverPenDialog";
            this.Controls.SetChildIndex(this.linkToSupportLabel, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.pnlDialogButtons, 0);
            this.pnlDialogButtons.ResumeLayout(false);
            this.pnlDialogButtons.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Label label1;
        private VistaGlowButton buttonCancel;
        private VistaGlowButton buttonOK;
        private System.Windows.Forms.LinkLabel linkToSupportLabel;
        private VistaGlowButton reloadButton;
        private VistaGlowButton getLatestButton;
    }
}
