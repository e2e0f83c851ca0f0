using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace com.Quabenor.Common.Controls.UI
{
    /// <summary>
    /// A rounded glass button: background, glass shine, image and text, with its own colours for hover and pressed.
    /// </summary>
    public class VistaButton : UserControl, IButtonControl
    {
        public enum State { None, Hover, Pressed }
        public enum Style { Default, Flat }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        public class GlowEffectSettings
        {
            public enum GlowLocation { Top, TopLeft, Center, Bottom, BottomFlip }

            public GlowEffectSettings()
            {
                GlowColor = Color.FromArgb(141, 189, 255);
                ShowGlow = true;
            }

            [NotifyParentProperty(true)]
            public Color GlowColor { get; set; }
            [NotifyParentProperty(true)]
            public GlowLocation GlowPosition { get; set; }
            [NotifyParentProperty(true)]
            public bool ShowGlow { get; set; }
        }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        public class GlassEffectSettings
        {
            public GlassEffectSettings()
            {
                GlassColor = Color.White;
                DrawNormalGlass = true;
                GlassAlphaStart = 150;
            }

            [NotifyParentProperty(true)]
            public Color GlassColor { get; set; }
            [NotifyParentProperty(true)]
            public bool DrawNormalGlass { get; set; }
            [NotifyParentProperty(true)]
            public bool DrawSquareGlass { get; set; }
            [NotifyParentProperty(true)]
            public int GlassAlphaStart { get; set; }
            [NotifyParentProperty(true)]
            public int GlassAlphaEnd { get; set; }
        }

        protected State _buttonState = State.None;
        protected int _glowAlpha;
        private Image _image;

        public VistaButton()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            BackgroundColor = Color.Black;
            BackgroundHoverColor = Color.FromArgb(47, 92, 138);
            BackgroundPressedColor = Color.Black;
            BorderColor = HoverBorderColor = PressedBorderColor = Color.Black;
            HighlightedInnerBorderColor = Color.White;
            HasBorder = true;
            CornerRadius = 8;
            TextAlign = ContentAlignment.MiddleCenter;
            NormalGlassEffect = new GlassEffectSettings();
            HoverGlassEffect = new GlassEffectSettings();
            PressedGlassEffect = new GlassEffectSettings();
            Paint += VistaButton_Paint;
            MouseEnter += VistaButton_MouseEnter;
            MouseLeave += VistaButton_MouseLeave;
            MouseDown += (s, e) => { if (e.Button == MouseButtons.Left) { _buttonState = State.Pressed; Invalidate(); } };
            MouseUp += (s, e) => { if (e.Button == MouseButtons.Left) { _buttonState = State.Hover; Invalidate(); } };
        }

        public Style ButtonStyle { get; set; }
        public Color BackgroundColor { get; set; }
        public Color BackgroundHoverColor { get; set; }
        public Color BackgroundPressedColor { get; set; }
        public Color BorderColor { get; set; }
        public Color HoverBorderColor { get; set; }
        public Color PressedBorderColor { get; set; }
        public Color HighlightedInnerBorderColor { get; set; }
        public bool HasBorder { get; set; }
        public int CornerRadius { get; set; }
        public Point TextOffset { get; set; }
        public ContentAlignment TextAlign { get; set; }
        public bool ImageAnimate { get; set; }
        public DialogResult DialogResult { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GlassEffectSettings NormalGlassEffect { get; private set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GlassEffectSettings HoverGlassEffect { get; private set; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GlassEffectSettings PressedGlassEffect { get; private set; }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string ButtonText
        {
            get { return Text; }
            set { Text = value; Invalidate(); }
        }

        public Image Image
        {
            get { return _image; }
            set
            {
                if (_image != null && ImageAnimator.CanAnimate(_image))
                    ImageAnimator.StopAnimate(_image, OnFrameChanged);
                _image = value;
                if (_image != null && ImageAnimate && ImageAnimator.CanAnimate(_image))
                    ImageAnimator.Animate(_image, OnFrameChanged);
                Invalidate();
            }
        }

        private void OnFrameChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        private GraphicsPath GetButtonPath(Rectangle r)
        {
            var path = new GraphicsPath();
            int d = Math.Min(CornerRadius * 2, Math.Min(r.Width, r.Height));
            if (d <= 0)
            {
                path.AddRectangle(r);
                return path;
            }
            path.AddArc(r.X, r.Y, d, d, 180, 90);
            path.AddArc(r.Right - d, r.Y, d, d, 270, 90);
            path.AddArc(r.Right - d, r.Bottom - d, d, d, 0, 90);
            path.AddArc(r.X, r.Bottom - d, d, d, 90, 90);
            path.CloseFigure();
            return path;
        }

        protected void SetClip(Graphics graphics)
        {
            using (var path = GetButtonPath(new Rectangle(0, 0, Width - 1, Height - 1)))
            {
                graphics.SetClip(path);
            }
        }

        private GlassEffectSettings CurrentGlass
        {
            get { return _buttonState == State.Pressed ? PressedGlassEffect : _buttonState == State.Hover ? HoverGlassEffect : NormalGlassEffect; }
        }

        protected virtual void VistaButton_Paint(object sender, PaintEventArgs paintEventArgs)
        {
            Graphics g = paintEventArgs.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Color back = _buttonState == State.Pressed ? BackgroundPressedColor : _buttonState == State.Hover ? BackgroundHoverColor : BackgroundColor;
            using (var path = GetButtonPath(new Rectangle(0, 0, Width - 1, Height - 1)))
            using (var brush = new SolidBrush(back))
            {
                g.FillPath(brush, path);
            }
            DrawGlass(g, CurrentGlass);
            DrawImageAndText(g);
            DrawBorder(g);
            if (_buttonState != State.None)
                DrawInnerBorder(g, HighlightedInnerBorderColor);
            if (GetType() == typeof(VistaButton))
                DrawDisabledBackgound(g);
        }

        private void DrawGlass(Graphics g, GlassEffectSettings glass)
        {
            if (!glass.DrawNormalGlass || Height < 2)
                return;
            var top = new Rectangle(0, 0, Width - 1, Height / 2);
            using (var path = glass.DrawSquareGlass ? new GraphicsPath() : GetButtonPath(top))
            using (var brush = new LinearGradientBrush(new Rectangle(0, 0, Width, Height / 2 + 1), Color.FromArgb(glass.GlassAlphaStart, glass.GlassColor), Color.FromArgb(glass.GlassAlphaEnd, glass.GlassColor), LinearGradientMode.Vertical))
            {
                if (glass.DrawSquareGlass)
                    path.AddRectangle(top);
                g.FillPath(brush, path);
            }
        }

        protected void DrawImageAndText(Graphics g)
        {
            var area = new Rectangle(TextOffset.X, TextOffset.Y, Width - TextOffset.X, Height - TextOffset.Y);
            if (_image != null)
            {
                if (ImageAnimate)
                    ImageAnimator.UpdateFrames(_image);
                int x = TextOffset.X > 0 ? (TextOffset.X - _image.Width) / 2 : (Width - _image.Width) / 2;
                g.DrawImage(_image, x, (Height - _image.Height) / 2, _image.Width, _image.Height);
            }
            if (string.IsNullOrEmpty(Text))
                return;
            var flags = TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine;
            if ((TextAlign & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0)
                flags |= TextFormatFlags.HorizontalCenter;
            else if ((TextAlign & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0)
                flags |= TextFormatFlags.Right;
            if ((TextAlign & (ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0)
                flags |= TextFormatFlags.VerticalCenter;
            else if ((TextAlign & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0)
                flags |= TextFormatFlags.Bottom;
            TextRenderer.DrawText(g, Text, Font, area, Enabled ? ForeColor : SystemColors.GrayText, flags);
        }

        protected virtual void DrawBorder(Graphics graphics)
        {
            if (!HasBorder)
                return;
            Color c = _buttonState == State.Pressed ? PressedBorderColor : _buttonState == State.Hover ? HoverBorderColor : BorderColor;
            using (var path = GetButtonPath(new Rectangle(0, 0, Width - 1, Height - 1)))
            using (var pen = new Pen(c))
            {
                graphics.DrawPath(pen, path);
            }
        }

        protected virtual void DrawInnerBorder(Graphics graphics, Color drawColor)
        {
            if (drawColor.A == 0 || Width < 4 || Height < 4)
                return;
            using (var path = GetButtonPath(new Rectangle(1, 1, Width - 3, Height - 3)))
            using (var pen = new Pen(drawColor))
            {
                graphics.DrawPath(pen, path);
            }
        }

        protected void DrawDisabledBackgound(Graphics graphics)
        {
            if (Enabled)
                return;
            using (var path = GetButtonPath(new Rectangle(0, 0, Width - 1, Height - 1)))
            using (var brush = new SolidBrush(Color.FromArgb(120, Color.Gray)))
            {
                graphics.FillPath(brush, path);
            }
        }

        protected void VistaButton_MouseEnter(object sender, EventArgs e)
        {
            _buttonState = State.Hover;
            Invalidate();
        }

        protected void VistaButton_MouseLeave(object sender, EventArgs e)
        {
            _buttonState = State.None;
            Invalidate();
        }

        public void NotifyDefault(bool value)
        {
        }

        public void PerformClick()
        {
            if (CanSelect)
                OnClick(EventArgs.Empty);
        }
    }
}
