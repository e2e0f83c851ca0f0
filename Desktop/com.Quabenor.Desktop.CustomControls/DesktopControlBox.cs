using System;
using System.Drawing;
using System.Windows.Forms;

namespace com.Quabenor.Desktop.CustomControls
{
    /// <summary>
    /// The minimize, maximize and close buttons of a desktop window; they act on ActionForm.
    /// </summary>
    public class DesktopControlBox : UserControl
    {
        private readonly Button _btnMinimize = new Button { Text = "_", Dock = DockStyle.Right, Width = 25, FlatStyle = FlatStyle.Flat };
        private readonly Button _btnMaximize = new Button { Text = "[]", Dock = DockStyle.Right, Width = 25, FlatStyle = FlatStyle.Flat };
        private readonly Button _btnClose = new Button { Text = "X", Dock = DockStyle.Right, Width = 25, FlatStyle = FlatStyle.Flat };

        public Form ActionForm { get; set; }

        public bool ShowExitButtonOnly
        {
            get { return !_btnMinimize.Visible; }
            set { _btnMinimize.Visible = _btnMaximize.Visible = !value; }
        }

        public DesktopControlBox()
        {
            Size = new Size(76, 24);
            Controls.AddRange(new Control[] { _btnMinimize, _btnMaximize, _btnClose });
            _btnMinimize.Click += (sender, e) => ActionForm.WindowState = FormWindowState.Minimized;
            _btnMaximize.Click += (sender, e) => ActionForm.WindowState = ActionForm.WindowState == FormWindowState.Maximized ? FormWindowState.Normal : FormWindowState.Maximized;
            _btnClose.Click += (sender, e) => ActionForm.Close();
        }
    }
}
