using System.Drawing;
using System.Windows.Forms;
using com.Quabenor.Common.Controls.UI;

namespace com.Quabenor.Desktop.Views.Dialogs
{
    partial class DownloadsAvailableDialog
    {
        private System.ComponentModel.IContainer components;
        private Label label1;
        private TransparentCheckedListBox transparentCheckedListBox1;
        private VistaGlowButton buttonOK;
        private VistaGlowButton buttonCancel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DownloadsAvailableDialog));
            this.label1 = new Label();
            this.transparentCheckedListBox1 = new TransparentCheckedListBox();
            this.buttonOK = new VistaGlowButton();
            this.buttonCancel = new VistaGlowButton();
            this.pnlDialogButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.FlatAppearance.BorderSize = 0;
            this.btnClose.FlatAppearance.MouseOverBackColor = Color.FromArgb(142, 213, 254);
            // 
            // pnlDialogButtons
            // 
            this.pnlDialogButtons.Controls.Add(this.buttonCancel);
            this.pnlDialogButtons.Controls.Add(this.buttonOK);
            resources.ApplyResources(this.pnlDialogButtons, "pnlDialogButtons");
            // 
            // label1
            // 
            this.label1.BackColor = Color.Transparent;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // transparentCheckedListBox1
            // 
            resources.ApplyResources(this.transparentCheckedListBox1, "transparentCheckedListBox1");
            this.transparentCheckedListBox1.BackColor = Color.Transparent;
            this.transparentCheckedListBox1.Name = "transparentCheckedListBox1";
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.AutoValidate = AutoValidate.EnablePreventFocusChange;
            this.buttonOK.BackColor = Color.White;
            this.buttonOK.BackgroundColor = Color.FromArgb(204, 235, 255);
            this.buttonOK.BackgroundHoverColor = Color.FromArgb(213, 237, 251);
            this.buttonOK.BackgroundPressedColor = Color.FromArgb(84, 167, 207);
            this.buttonOK.BorderColor = Color.FromArgb(45, 82, 115);
            this.buttonOK.CornerRadius = 0;
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.ForeColor = Color.Black;
            this.buttonOK.GlowEffect.GlowColor = Color.White;
            this.buttonOK.GlowEffect.GlowPosition = VistaButton.GlowEffectSettings.GlowLocation.Top;
            this.buttonOK.HasBorder = true;
            this.buttonOK.HighlightedInnerBorderColor = Color.Transparent;
            this.buttonOK.HoverBorderColor = Color.FromArgb(45, 82, 115);
            this.buttonOK.HoverGlassEffect.DrawNormalGlass = true;
            this.buttonOK.HoverGlassEffect.DrawSquareGlass = false;
            this.buttonOK.HoverGlassEffect.GlassAlphaEnd = 85;
            this.buttonOK.HoverGlassEffect.GlassAlphaStart = 255;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.NormalGlassEffect.DrawNormalGlass = true;
            this.buttonOK.NormalGlassEffect.DrawSquareGlass = false;
            this.buttonOK.NormalGlassEffect.GlassAlphaStart = 150;
            this.buttonOK.PressedBorderColor = Color.FromArgb(45, 82, 115);
            this.buttonOK.PressedGlassEffect.DrawNormalGlass = true;
            this.buttonOK.PressedGlassEffect.DrawSquareGlass = false;
            this.buttonOK.PressedGlassEffect.GlassAlphaStart = 150;
            this.buttonOK.TextOffset = new Point(0, 0);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.AutoValidate = AutoValidate.EnablePreventFocusChange;
            this.buttonCancel.BackColor = Color.White;
            this.buttonCancel.BackgroundColor = Color.FromArgb(204, 235, 255);
            this.buttonCancel.BackgroundHoverColor = Color.FromArgb(213, 237, 251);
            this.buttonCancel.BackgroundPressedColor = Color.FromArgb(84, 167, 207);
            this.buttonCancel.BorderColor = Color.FromArgb(45, 82, 115);
            this.buttonCancel.CornerRadius = 0;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.ForeColor = Color.Black;
            this.buttonCancel.GlowEffect.GlowColor = Color.White;
            this.buttonCancel.GlowEffect.GlowPosition = VistaButton.GlowEffectSettings.GlowLocation.Top;
            this.buttonCancel.HasBorder = true;
            this.buttonCancel.HighlightedInnerBorderColor = Color.Transparent;
            this.buttonCancel.HoverBorderColor = Color.FromArgb(45, 82, 115);
            this.buttonCancel.HoverGlassEffect.DrawNormalGlass = true;
            this.buttonCancel.HoverGlassEffect.DrawSquareGlass = false;
            this.buttonCancel.HoverGlassEffect.GlassAlphaEnd = 85;
            this.buttonCancel.HoverGlassEffect.GlassAlphaStart = 255;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.NormalGlassEffect.DrawNormalGlass = true;
            this.buttonCancel.NormalGlassEffect.DrawSquareGlass = false;
            this.buttonCancel.NormalGlassEffect.GlassAlphaStart = 150;
            this.buttonCancel.PressedBorderColor = Color.FromArgb(45, 82, 115);
            this.buttonCancel.PressedGlassEffect.DrawNormalGlass = true;
            this.buttonCancel.PressedGlassEffect.DrawSquareGlass = false;
            this.buttonCancel.PressedGlassEffect.GlassAlphaStart = 150;
            this.buttonCancel.TextOffset = new Point(0, 0);
            // 
            // DownloadsAvailableDialog
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ControlBox = true;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.transparentCheckedListBox1);
            this.MinimizeBox = false;
            this.Name = "DownloadsAvailableDialog";
            this.Controls.SetChildIndex(this.transparentCheckedListBox1, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.pnlDialogButtons, 0);
            this.pnlDialogButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
