using System.Drawing;
using System.Windows.Forms;

namespace com.Quabenor.Common.Controls.UI
{
    /// <summary>
    /// A text box with an image button at its right end and a grey hint (ghost text) while it is empty.
    /// </summary>
    public class TextBoxWithButton : UserControl
    {
        private string _ghostText;
        private bool _ghostShown;
        private Image _buttonImage, _disabledButtonImage;
        private bool _imageButtonEnabled = true;

        public event MouseEventHandler ImageMouseClick;

        public TextBoxWithButton()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BorderColor = Color.Gray;
            TextBox = new TextBox { BorderStyle = BorderStyle.None, Location = new Point(4, 4), Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top };
            TextBox.Width = Width - 28;
            TextBox.KeyDown += (s, e) => OnKeyDown(e);
            TextBox.Enter += (s, e) => HideGhost();
            TextBox.Leave += (s, e) => ShowGhost();
            Controls.Add(TextBox);
        }

        public TextBox TextBox { get; private set; }
        public Color BorderColor { get; set; }

        public Image ButtonImage
        {
            get { return _buttonImage; }
            set { _buttonImage = value; Invalidate(); }
        }

        public Image DisabledButtonImage
        {
            get { return _disabledButtonImage; }
            set { _disabledButtonImage = value; Invalidate(); }
        }

        public bool ImageButtonEnabled
        {
            get { return _imageButtonEnabled; }
            set { _imageButtonEnabled = value; Invalidate(); }
        }

        public string GhostText
        {
            get { return _ghostText; }
            set
            {
                HideGhost();
                _ghostText = value;
                ShowGhost();
            }
        }

        public override string Text
        {
            get { return _ghostShown ? "" : TextBox.Text; }
            set
            {
                HideGhost();
                TextBox.Text = value;
                ShowGhost();
            }
        }

        private void ShowGhost()
        {
            if (_ghostShown || TextBox.Focused || TextBox.Text.Length > 0 || string.IsNullOrEmpty(_ghostText))
                return;
            _ghostShown = true;
            TextBox.ForeColor = SystemColors.GrayText;
            TextBox.Text = _ghostText;
        }

        private void HideGhost()
        {
            if (!_ghostShown)
                return;
            _ghostShown = false;
            TextBox.Text = "";
            TextBox.ForeColor = SystemColors.WindowText;
        }

        private Image CurrentImage
        {
            get { return _imageButtonEnabled ? _buttonImage : _disabledButtonImage ?? _buttonImage; }
        }

        private Rectangle ImageBounds
        {
            get
            {
                Image image = CurrentImage;
                return image == null ? Rectangle.Empty : new Rectangle(Width - image.Width - 3, (Height - image.Height) / 2, image.Width, image.Height);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (var back = new SolidBrush(TextBox.BackColor))
            using (var border = new Pen(BorderColor))
            {
                e.Graphics.FillRectangle(back, 0, 0, Width - 1, Height - 1);
                e.Graphics.DrawRectangle(border, 0, 0, Width - 1, Height - 1);
            }
            if (CurrentImage != null)
                e.Graphics.DrawImage(CurrentImage, ImageBounds);
            base.OnPaint(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (_imageButtonEnabled && ImageMouseClick != null && ImageBounds.Contains(e.Location))
                ImageMouseClick(this, e);
        }
    }
}
