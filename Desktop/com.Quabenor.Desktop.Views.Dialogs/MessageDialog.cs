using System.Drawing;
using System.Windows.Forms;

namespace com.Quabenor.Desktop.Views.Dialogs
{
    /// <summary>
    /// A small window with a title and a message and no buttons (closed by its owner).
    /// </summary>
    public class MessageDialog : Form
    {
        private readonly Label _lblMessage = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };

        public MessageDialog()
        {
            Size = new Size(300, 120);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            Controls.Add(_lblMessage);
        }

        public string Message
        {
            get { return _lblMessage.Text; }
            set { _lblMessage.Text = value; }
        }

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }
    }
}
