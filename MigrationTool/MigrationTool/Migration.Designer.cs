namespace MigrationTool
{
	partial class Migration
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Migration));
			this.pnlStatus = new System.Windows.Forms.Panel();
			this.lblStatusTitle = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.pbStatus = new System.Windows.Forms.ProgressBar();
			this.label1 = new System.Windows.Forms.Label();
			this.pnlStatus.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnClose
			// 
			this.btnClose.FlatAppearance.BorderSize = 0;
			this.btnClose.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(142, 213, 254);
			resources.ApplyResources(this.btnClose, "btnClose");
			// 
			// pnlDialogButtons
			// 
			resources.ApplyResources(this.pnlDialogButtons, "pnlDialogButtons");
			// 
			// pnlStatus
			// 
			this.pnlStatus.BackColor = System.Drawing.Color.Transparent;
			this.pnlStatus.Controls.Add(this.lblStatusTitle);
			this.pnlStatus.Controls.Add(this.panel1);
			this.pnlStatus.Controls.Add(this.label1);
			resources.ApplyResources(this.pnlStatus, "pnlStatus");
			this.pnlStatus.Name = "pnlStatus";
			// 
			// lblStatusTitle
			// 
			resources.ApplyResources(this.lblStatusTitle, "lblStatusTitle");
			this.lblStatusTitle.Name = "lblStatusTitle";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.pbStatus);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// pbStatus
			// 
			resources.ApplyResources(this.pbStatus, "pbStatus");
			this.pbStatus.Name = "pbStatus";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// Migration
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pnlStatus);
			this.Name = "Migration";
			this.ShowIcon = true;
			this.ShowInTaskbar = true;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Migration_FormClosing);
			this.Controls.SetChildIndex(this.pnlDialogButtons, 0);
			this.Controls.SetChildIndex(this.pnlStatus, 0);
			this.pnlStatus.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.Panel pnlStatus;
		private System.Windows.Forms.Label lblStatusTitle;
		internal System.Windows.Forms.ProgressBar pbStatus;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panel1;
	}
}
