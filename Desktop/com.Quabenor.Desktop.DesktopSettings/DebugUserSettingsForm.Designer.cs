namespace com.Quabenor.Desktop.DesktopSettings
{
    partial class DebugUserSettingsForm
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
            this.components = new System.ComponentModel.Container();
            this.tcSystem = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.txtProxyType = new System.Windows.Forms.TextBox();
            this.txtAppDataFolder = new System.Windows.Forms.TextBox();
            this.btnAppDataFolder = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.tabPageDebug = new System.Windows.Forms.TabPage();
            this.propertyGridDebugSettings = new System.Windows.Forms.PropertyGrid();
            this.tabPageRecordings = new System.Windows.Forms.TabPage();
            this.label9 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.playbackOffset = new System.Windows.Forms.NumericUpDown();
            this.chbAnnotationAnimate = new System.Windows.Forms.CheckBox();
            this.lblForegroundAnnotColor = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.lblPlayingAnnotRecording = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.lblInactiveAnnotRecording = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.lblInkColor = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lblForegroundColor = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lblPlayingRecording = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblInactiveRecording = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.checkBoxShowRecordingsForAllPens = new System.Windows.Forms.CheckBox();
            this.tabPageAppManager = new System.Windows.Forms.TabPage();
            this.checkBoxShowAllDownloads = new System.Windows.Forms.CheckBox();
            this.txtCultureCode = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.systemSettingsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.desktopControlBox1 = new com.Quabenor.Desktop.CustomControls.DesktopControlBox();
            this.colorPicker = new System.Windows.Forms.ColorDialog();
            this.folderDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.tcSystem.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPageDebug.SuspendLayout();
            this.tabPageRecordings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.playbackOffset)).BeginInit();
            this.tabPageAppManager.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.systemSettingsBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // tcSystem
            // 
            this.tcSystem.Controls.Add(this.tabPage1);
            this.tcSystem.Controls.Add(this.tabPageDebug);
            this.tcSystem.Controls.Add(this.tabPageRecordings);
            this.tcSystem.Controls.Add(this.tabPageAppManager);
            this.tcSystem.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcSystem.Location = new System.Drawing.Point(0, 0);
            this.tcSystem.Name = "tcSystem";
            this.tcSystem.SelectedIndex = 0;
            this.tcSystem.Size = new System.Drawing.Size(601, 397);
            this.tcSystem.TabIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.txtProxyType);
            this.tabPage1.Controls.Add(this.txtAppDataFolder);
            this.tabPage1.Controls.Add(this.btnAppDataFolder);
            this.tabPage1.Controls.Add(this.label2);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(593, 371);
            this.tabPage1.TabIndex = 3;
            this.tabPage1.Text = "System";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // txtProxyType
            // 
            this.txtProxyType.Font = new System.Drawing.Font("Microsoft Sans Serif", 1F);
            this.txtProxyType.Location = new System.Drawing.Point(159, 76);
            this.txtProxyType.Name = "txtProxyType";
            this.txtProxyType.Size = new System.Drawing.Size(1, 9);
            this.txtProxyType.TabIndex = 6;
            this.txtProxyType.Text = "NONE";
            // 
            // txtAppDataFolder
            // 
            this.txtAppDataFolder.Location = new System.Drawing.Point(144, 28);
            this.txtAppDataFolder.Name = "txtAppDataFolder";
            this.txtAppDataFolder.ReadOnly = true;
            this.txtAppDataFolder.Size = new System.Drawing.Size(371, 20);
            this.txtAppDataFolder.TabIndex = 2;
            // 
            // btnAppDataFolder
            // 
            this.btnAppDataFolder.Location = new System.Drawing.Point(521, 28);
            this.btnAppDataFolder.Name = "btnAppDataFolder";
            this.btnAppDataFolder.Size = new System.Drawing.Size(27, 23);
            this.btnAppDataFolder.TabIndex = 1;
            this.btnAppDataFolder.Text = "...";
            this.btnAppDataFolder.UseVisualStyleBackColor = true;
            this.btnAppDataFolder.Click += new System.EventHandler(this.btnAppDataFolder_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(21, 31);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(117, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Application Data Folder";
            this.label2.Click += new System.EventHandler(this.label2_Click);
            // 
            // tabPageDebug
            // 
            this.tabPageDebug.Controls.Add(this.propertyGridDebugSettings);
            this.tabPageDebug.Location = new System.Drawing.Point(4, 22);
            this.tabPageDebug.Name = "tabPageDebug";
            this.tabPageDebug.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDebug.Size = new System.Drawing.Size(593, 371);
            this.tabPageDebug.TabIndex = 0;
            this.tabPageDebug.Text = "Debug";
            this.tabPageDebug.UseVisualStyleBackColor = true;
            // 
            // propertyGridDebugSettings
            // 
            this.propertyGridDebugSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGridDebugSettings.Location = new System.Drawing.Point(3, 3);
            this.propertyGridDebugSettings.Name = "propertyGridDebugSettings";
            this.propertyGridDebugSettings.Size = new System.Drawing.Size(587, 365);
            this.propertyGridDebugSettings.TabIndex = 1;
            // 
            // tabPageRecordings
            // 
            this.tabPageRecordings.Controls.Add(this.label9);
            this.tabPageRecordings.Controls.Add(this.label7);
            this.tabPageRecordings.Controls.Add(this.playbackOffset);
            this.tabPageRecordings.Controls.Add(this.chbAnnotationAnimate);
            this.tabPageRecordings.Controls.Add(this.lblForegroundAnnotColor);
            this.tabPageRecordings.Controls.Add(this.label8);
            this.tabPageRecordings.Controls.Add(this.lblPlayingAnnotRecording);
            this.tabPageRecordings.Controls.Add(this.label10);
            this.tabPageRecordings.Controls.Add(this.lblInactiveAnnotRecording);
            this.tabPageRecordings.Controls.Add(this.label12);
            this.tabPageRecordings.Controls.Add(this.lblInkColor);
            this.tabPageRecordings.Controls.Add(this.label5);
            this.tabPageRecordings.Controls.Add(this.lblForegroundColor);
            this.tabPageRecordings.Controls.Add(this.label4);
            this.tabPageRecordings.Controls.Add(this.lblPlayingRecording);
            this.tabPageRecordings.Controls.Add(this.label3);
            this.tabPageRecordings.Controls.Add(this.lblInactiveRecording);
            this.tabPageRecordings.Controls.Add(this.label1);
            this.tabPageRecordings.Controls.Add(this.checkBoxShowRecordingsForAllPens);
            this.tabPageRecordings.Location = new System.Drawing.Point(4, 22);
            this.tabPageRecordings.Name = "tabPageRecordings";
            this.tabPageRecordings.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageRecordings.Size = new System.Drawing.Size(593, 371);
            this.tabPageRecordings.TabIndex = 1;
            this.tabPageRecordings.Text = "Recordings";
            this.tabPageRecordings.UseVisualStyleBackColor = true;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(189, 226);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(64, 13);
            this.label9.TabIndex = 18;
            this.label9.Text = "Milliseconds";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(19, 226);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(110, 13);
            this.label7.TabIndex = 17;
            this.label7.Text = "Audio Playback offset";
            // 
            // playbackOffset
            // 
            this.playbackOffset.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.playbackOffset.Location = new System.Drawing.Point(129, 224);
            this.playbackOffset.Maximum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.playbackOffset.Name = "playbackOffset";
            this.playbackOffset.Size = new System.Drawing.Size(54, 20);
            this.playbackOffset.TabIndex = 16;
            // 
            // chbAnnotationAnimate
            // 
            this.chbAnnotationAnimate.AutoSize = true;
            this.chbAnnotationAnimate.Checked = true;
            this.chbAnnotationAnimate.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbAnnotationAnimate.Location = new System.Drawing.Point(22, 201);
            this.chbAnnotationAnimate.Name = "chbAnnotationAnimate";
            this.chbAnnotationAnimate.Size = new System.Drawing.Size(123, 17);
            this.chbAnnotationAnimate.TabIndex = 15;
            this.chbAnnotationAnimate.Text = "Animate Annotations";
            this.chbAnnotationAnimate.UseVisualStyleBackColor = true;
            // 
            // lblForegroundAnnotColor
            // 
            this.lblForegroundAnnotColor.BackColor = System.Drawing.Color.LimeGreen;
            this.lblForegroundAnnotColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblForegroundAnnotColor.Location = new System.Drawing.Point(204, 175);
            this.lblForegroundAnnotColor.Name = "lblForegroundAnnotColor";
            this.lblForegroundAnnotColor.Size = new System.Drawing.Size(32, 13);
            this.lblForegroundAnnotColor.TabIndex = 14;
            this.lblForegroundAnnotColor.Click += new System.EventHandler(this.ColorLabelClick);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(19, 176);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(179, 13);
            this.label8.TabIndex = 13;
            this.label8.Text = "Playing Annotation Foreground Color";
            // 
            // lblPlayingAnnotRecording
            // 
            this.lblPlayingAnnotRecording.BackColor = System.Drawing.Color.FromArgb(189, 254, 180);
            this.lblPlayingAnnotRecording.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblPlayingAnnotRecording.Location = new System.Drawing.Point(204, 151);
            this.lblPlayingAnnotRecording.Name = "lblPlayingAnnotRecording";
            this.lblPlayingAnnotRecording.Size = new System.Drawing.Size(32, 13);
            this.lblPlayingAnnotRecording.TabIndex = 12;
            this.lblPlayingAnnotRecording.Click += new System.EventHandler(this.ColorLabelClick);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(19, 152);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(183, 13);
            this.label10.TabIndex = 11;
            this.label10.Text = "Playing Annotation Background Color";
            // 
            // lblInactiveAnnotRecording
            // 
            this.lblInactiveAnnotRecording.BackColor = System.Drawing.Color.DarkOliveGreen;
            this.lblInactiveAnnotRecording.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblInactiveAnnotRecording.Location = new System.Drawing.Point(151, 129);
            this.lblInactiveAnnotRecording.Name = "lblInactiveAnnotRecording";
            this.lblInactiveAnnotRecording.Size = new System.Drawing.Size(32, 13);
            this.lblInactiveAnnotRecording.TabIndex = 10;
            this.lblInactiveAnnotRecording.Click += new System.EventHandler(this.ColorLabelClick);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(19, 129);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(126, 13);
            this.label12.TabIndex = 9;
            this.label12.Text = "Inactive Annotation Color";
            // 
            // lblInkColor
            // 
            this.lblInkColor.BackColor = System.Drawing.Color.Black;
            this.lblInkColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblInkColor.Location = new System.Drawing.Point(405, 58);
            this.lblInkColor.Name = "lblInkColor";
            this.lblInkColor.Size = new System.Drawing.Size(32, 13);
            this.lblInkColor.TabIndex = 8;
            this.lblInkColor.Click += new System.EventHandler(this.ColorLabelClick);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(313, 58);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(86, 13);
            this.label5.TabIndex = 7;
            this.label5.Text = "Default Ink Color";
            // 
            // lblForegroundColor
            // 
            this.lblForegroundColor.BackColor = System.Drawing.Color.LimeGreen;
            this.lblForegroundColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblForegroundColor.Location = new System.Drawing.Point(154, 104);
            this.lblForegroundColor.Name = "lblForegroundColor";
            this.lblForegroundColor.Size = new System.Drawing.Size(32, 13);
            this.lblForegroundColor.TabIndex = 6;
            this.lblForegroundColor.Click += new System.EventHandler(this.ColorLabelClick);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(19, 104);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(125, 13);
            this.label4.TabIndex = 5;
            this.label4.Text = "Playing Foreground Color";
            // 
            // lblPlayingRecording
            // 
            this.lblPlayingRecording.BackColor = System.Drawing.Color.FromArgb(189, 254, 180);
            this.lblPlayingRecording.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblPlayingRecording.Location = new System.Drawing.Point(154, 80);
            this.lblPlayingRecording.Name = "lblPlayingRecording";
            this.lblPlayingRecording.Size = new System.Drawing.Size(32, 13);
            this.lblPlayingRecording.TabIndex = 4;
            this.lblPlayingRecording.Click += new System.EventHandler(this.ColorLabelClick);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(19, 80);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(129, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Playing Background Color";
            // 
            // lblInactiveRecording
            // 
            this.lblInactiveRecording.BackColor = System.Drawing.Color.DarkOliveGreen;
            this.lblInactiveRecording.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblInactiveRecording.Location = new System.Drawing.Point(97, 57);
            this.lblInactiveRecording.Name = "lblInactiveRecording";
            this.lblInactiveRecording.Size = new System.Drawing.Size(32, 13);
            this.lblInactiveRecording.TabIndex = 2;
            this.lblInactiveRecording.Click += new System.EventHandler(this.ColorLabelClick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(19, 57);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Inactive Color";
            // 
            // checkBoxShowRecordingsForAllPens
            // 
            this.checkBoxShowRecordingsForAllPens.AutoSize = true;
            this.checkBoxShowRecordingsForAllPens.Location = new System.Drawing.Point(22, 28);
            this.checkBoxShowRecordingsForAllPens.Name = "checkBoxShowRecordingsForAllPens";
            this.checkBoxShowRecordingsForAllPens.Size = new System.Drawing.Size(169, 17);
            this.checkBoxShowRecordingsForAllPens.TabIndex = 0;
            this.checkBoxShowRecordingsForAllPens.Text = "Show Recordings For All Pens";
            this.checkBoxShowRecordingsForAllPens.UseVisualStyleBackColor = true;
            // 
            // tabPageAppManager
            // 
            this.tabPageAppManager.Controls.Add(this.checkBoxShowAllDownloads);
            this.tabPageAppManager.Controls.Add(this.txtCultureCode);
            this.tabPageAppManager.Controls.Add(this.label6);
            this.tabPageAppManager.Location = new System.Drawing.Point(4, 22);
            this.tabPageAppManager.Name = "tabPageAppManager";
            this.tabPageAppManager.Size = new System.Drawing.Size(593, 371);
            this.tabPageAppManager.TabIndex = 2;
            this.tabPageAppManager.Text = "Application Manager";
            this.tabPageAppManager.UseVisualStyleBackColor = true;
            // 
            // checkBoxShowAllDownloads
            // 
            this.checkBoxShowAllDownloads.AutoSize = true;
            this.checkBoxShowAllDownloads.Location = new System.Drawing.Point(33, 165);
            this.checkBoxShowAllDownloads.Name = "checkBoxShowAllDownloads";
            this.checkBoxShowAllDownloads.Size = new System.Drawing.Size(123, 17);
            this.checkBoxShowAllDownloads.TabIndex = 3;
            this.checkBoxShowAllDownloads.Text = "Show All Downloads";
            this.checkBoxShowAllDownloads.UseVisualStyleBackColor = true;
            // 
            // txtCultureCode
            // 
            this.txtCultureCode.Location = new System.Drawing.Point(147, 80);
            this.txtCultureCode.Name = "txtCultureCode";
            this.txtCultureCode.Size = new System.Drawing.Size(100, 20);
            this.txtCultureCode.TabIndex = 2;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(30, 83);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(111, 13);
            this.label6.TabIndex = 1;
            this.label6.Text = "Culture Code Override";
            // 
            // systemSettingsBindingSource
            // 
            this.systemSettingsBindingSource.DataSource = typeof(SystemSettings);
            // 
            // desktopControlBox1
            // 
            this.desktopControlBox1.ActionForm = null;
            this.desktopControlBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.desktopControlBox1.Location = new System.Drawing.Point(524, 0);
            this.desktopControlBox1.Name = "desktopControlBox1";
            this.desktopControlBox1.ShowExitButtonOnly = false;
            this.desktopControlBox1.Size = new System.Drawing.Size(76, 24);
            this.desktopControlBox1.TabIndex = 0;
            // 
            // colorPicker
            // 
            this.colorPicker.AnyColor = true;
            // 
            // folderDialog
            // 
            this.folderDialog.RootFolder = System.Environment.SpecialFolder.MyComputer;
            // 
            // DebugUserSettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(601, 397);
            this.ControlBox = true;
            this.Controls.Add(this.tcSystem);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "DebugUserSettingsForm";
            this.ShowInTaskbar = false;
            this.Text = "User Settings";
            this.Controls.SetChildIndex(this.tcSystem, 0);
            this.tcSystem.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPageDebug.ResumeLayout(false);
            this.tabPageRecordings.ResumeLayout(false);
            this.tabPageRecordings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.playbackOffset)).EndInit();
            this.tabPageAppManager.ResumeLayout(false);
            this.tabPageAppManager.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.systemSettingsBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tcSystem;
        private System.Windows.Forms.TabPage tabPageDebug;
        private System.Windows.Forms.TabPage tabPageRecordings;
        private com.Quabenor.Desktop.CustomControls.DesktopControlBox desktopControlBox1;
        private System.Windows.Forms.CheckBox checkBoxShowRecordingsForAllPens;
        private System.Windows.Forms.PropertyGrid propertyGridDebugSettings;
        private System.Windows.Forms.TabPage tabPageAppManager;
        private System.Windows.Forms.Label lblInactiveRecording;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ColorDialog colorPicker;
        private System.Windows.Forms.Label lblPlayingRecording;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblForegroundColor;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lblInkColor;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtAppDataFolder;
        private System.Windows.Forms.Button btnAppDataFolder;
        private System.Windows.Forms.FolderBrowserDialog folderDialog;
        private System.Windows.Forms.TextBox txtCultureCode;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox checkBoxShowAllDownloads;
        private System.Windows.Forms.Label lblForegroundAnnotColor;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label lblPlayingAnnotRecording;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label lblInactiveAnnotRecording;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.CheckBox chbAnnotationAnimate;
        private System.Windows.Forms.NumericUpDown playbackOffset;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.BindingSource systemSettingsBindingSource;
        private System.Windows.Forms.TextBox txtProxyType;
    }
}
