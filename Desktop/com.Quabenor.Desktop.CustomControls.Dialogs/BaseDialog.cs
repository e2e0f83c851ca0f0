using System;
using System.Drawing;
using System.Windows.Forms;
using com.Quabenor.Desktop.Utilities.Windows;

namespace com.Quabenor.Desktop.CustomControls.Dialogs
{
    /// <summary>
    /// The desktop's modal dialog: a close button, a button bar at the bottom, shown one at a time through DialogManager.
    /// </summary>
    public class BaseDialog : Form
    {
        protected Button btnClose;
        protected Panel pnlDialogButtons;
        protected DialogManager.LockHandle _lockHandle;

        public BaseDialog()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            btnClose = new Button { Name = "btnClose", Text = "X", FlatStyle = FlatStyle.Flat, Size = new Size(24, 24), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            btnClose.Location = new Point(ClientSize.Width - btnClose.Width, 0);
            btnClose.Click += (sender, e) => Close();
            pnlDialogButtons = new Panel { Name = "pnlDialogButtons", Dock = DockStyle.Bottom, Height = 45 };
            Controls.Add(btnClose);
            Controls.Add(pnlDialogButtons);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
        }

        /// <summary>
        /// Adds a button to the button bar (the first added is the rightmost); it closes the dialog with the result.
        /// </summary>
        protected Button AddDialogButton(string text, DialogResult result)
        {
            Button button = new Button { Text = text, DialogResult = result, Dock = DockStyle.Right, Width = 90 };
            pnlDialogButtons.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Adds a panel above the button bar that lays out the dialog's controls from top to bottom.
        /// </summary>
        protected FlowLayoutPanel AddContentPanel(params Control[] controls)
        {
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true, Padding = new Padding(10) };
            panel.Controls.AddRange(controls);
            Controls.Add(panel);
            panel.BringToFront();
            btnClose.BringToFront();
            return panel;
        }

        // The close button goes to the top right once the dialog has its size (Mono keeps anchored controls in place when a form is sized in InitializeComponent).
        protected override void OnLoad(EventArgs e)
        {
            btnClose.Left = ClientSize.Width - btnClose.Width;
            base.OnLoad(e);
        }

        // A transparent dialog (InputBox) shows the control colour, as on Windows; Mono would leave it black.
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (BackColor.A == 0)
                e.Graphics.Clear(SystemColors.Control);
            else
                base.OnPaintBackground(e);
        }

        public DialogResult Show(Form parentWindow)
        {
            DialogManager manager = DialogManager.CreateInstance();
            DialogManager.LockHandle lockHandle = manager.Lock();
            try
            {
                return Show(parentWindow, lockHandle);
            }
            finally
            {
                manager.Unlock(lockHandle);
            }
        }

        public DialogResult Show(Form parentWindow, DialogManager.LockHandle lockHandle)
        {
            _lockHandle = lockHandle;
            if (parentWindow != null && parentWindow.InvokeRequired)
            {
                return (DialogResult)parentWindow.Invoke(new Func<DialogResult>(() => ShowDialog(parentWindow)));
            }
            return ShowDialog(parentWindow);
        }
    }
}
