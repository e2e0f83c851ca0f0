using System;
using System.Windows.Forms;

namespace com.Quabenor.Desktop.CustomControls.Dialogs
{
    /// <summary>
    /// The desktop's dialog frame (013 is not built yet): a button strip at the bottom with a Close button.
    /// </summary>
    public class BaseDialog : Form
    {
        protected Button btnClose;
        protected Panel pnlDialogButtons;

        public BaseDialog()
        {
            pnlDialogButtons = new Panel { Dock = DockStyle.Bottom, Height = 40 };
            btnClose = new Button { Text = "Close", Dock = DockStyle.Right, FlatStyle = FlatStyle.Flat };
            btnClose.Click += (sender, e) => Close();
            pnlDialogButtons.Controls.Add(btnClose);
            Controls.Add(pnlDialogButtons);
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
