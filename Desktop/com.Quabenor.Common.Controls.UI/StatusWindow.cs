/*
 * Draws a status strip as a custom-painted WinForms control: a gradient or solid background, a
 * two-pen border, optional previous and next arrow buttons at the left and right edges, a centred
 * message and an optional thin progress bar under it. OnResize derives the border, client and text
 * rectangles and the gradient focus scales from the control size. Every paint pass reads those
 * cached values in a fixed order: background, border, buttons, then progress and text. Mouse move,
 * down, up and leave keep per-button hover and pressed flags, which drive both the button shading
 * and which click event fires. Click events are raised on a thread-pool thread that carries the
 * caller's culture, while the progress setters marshal their repaint back to the UI thread.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace com.Quabenor.Common.Controls.UI
{
    /// <summary>
    /// ParentControlDesigner lets the control act as a container for child controls on the designer
    /// surface. The layout fields below are filled in by the constructor and refreshed in OnResize,
    /// and painting only reads them. A change to button width or visibility therefore reaches the
    /// client and text rectangles only on the next resize.
    /// </summary>
    [Designer("System.Windows.Forms.Design.ParentControlDesigner,System.Design", typeof(IDesigner))]
    public class StatusWindow : Control
    {
        /// <summary>
        /// Width in pixels of the band along each edge where the background gradient fades to the
        /// outside colour; OnResize also uses half of it as the inset of the client area.
        /// </summary>
        private const int GradientBorderSize = 8;
        /// <summary>
        /// Height of the progress strip, taken off the bottom of the client area; the text
        /// rectangle is shortened by this much plus one pixel.
        /// </summary>
        private const int ProgressHeight = 4;

        /// <summary>
        /// Clip and layout box for the message: the client area less the progress strip height, and
        /// one pixel less in each dimension.
        /// </summary>
        private Rectangle _textArea;
        /// <summary>
        /// Hover and pressed flags for each arrow button, set by CalculateButtonMouseOver and the
        /// mouse down and up handlers, and read by DrawNextPreviousButtons and OnMouseClick.
        /// </summary>
        private bool _previousMouseOver;
        private bool _previousMouseDown;
        private bool _nextMouseOver;
        private bool _nextMouseDown;

        /// <summary>
        /// Button width actually reserved on each side: the configured width while buttons are
        /// shown and 0 when they are hidden, so hit testing and layout collapse along with the
        /// buttons.
        /// </summary>
        private int _allowedButtonWidth;
        private int _nextPreviousButtonWidth;
        /// <summary>
        /// While false, hover tracking and button clicks are ignored and the arrows use the
        /// disabled colour.
        /// </summary>
        private bool _nextPreviousEnabled;

        /// <summary>
        /// Designer-edited settings object, shown as an expandable entry in the property grid
        /// through StatusPanelConvertor.
        /// </summary>
        private GlassEffectSettings _glassEffect = new GlassEffectSettings();
        private bool _nextPreviousButtonShow = true;

        private Color _nextPreviousButtonColorDisabled;
        private Color _nextPreviousButtonColor;

        private readonly Pen _nextPreviousButtonBorderPen = new Pen(Color.Black);
        /// <summary>
        /// Hover and down fills for the buttons; either one is skipped whenever its colour equals
        /// BackgroundCenterColor.
        /// </summary>
        private SolidBrush _nextPreviousButtonDownBrush;
        private SolidBrush _nextPreviousButtonHoverBrush;

        /// <summary>
        /// FocusScales for the path gradient, (size - GradientBorderSize) / size on each axis. For
        /// example, a 200 by 40 control gives 0.96 horizontally and 0.8 vertically, so the centre
        /// colour covers all but a few pixels at each edge.
        /// </summary>
        private float _topBottomPercentageGradient;
        private float _leftRightPercentageGradient;

        private Color _backgroundCenterColor;

        private bool _backgroundIsGradient;

        /// <summary>
        /// One-element array because PathGradientBrush.SurroundColors takes an array; the single
        /// entry applies to every point on the rectangle path.
        /// </summary>
        private readonly Color[] _gradientOutsideColors = new Color[1];
        private readonly Pen _borderPen;
        private readonly Pen _innerBorderPen;

        /// <summary>
        /// Outer and inner border rectangles; the inner one, offset by one pixel, also anchors the
        /// button hit tests, separators and arrow polygons.
        /// </summary>
        private Rectangle _borderRect;
        private Rectangle _innerBorderRect;

        /// <summary>
        /// Brushes kept for the control's lifetime and handed out by the virtual Get*Brush methods;
        /// callers must not dispose what those methods return.
        /// </summary>
        protected readonly SolidBrush _messageBrush = new SolidBrush(Color.Black);
        protected readonly SolidBrush _progressbackbrush = new SolidBrush(Color.FromArgb(211, 238, 255));
        protected readonly SolidBrush _progressFillbrush = new SolidBrush(Color.FromArgb(120, 108, 255));

        private string _currentMessageText;

        /// <summary>
        /// DrawProgress draws only when both values are non-null; null on either one hides the bar.
        /// </summary>
        private int? _progressMax = null;
        private int? _progressValue = null;

        /// <summary>
        /// Region inside the gradient border and between the two button columns; the progress strip
        /// sits along its bottom edge.
        /// </summary>
        private Rectangle _clientArea;

        public StatusWindow()
            : base()
        {
            // UserPaint, double buffering and AllPaintingInWmPaint make OnPaint alone draw each
            // frame off-screen. ResizeRedraw makes a resize repaint the whole control rather than
            // just the newly exposed part.
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.FixedHeight, true);
            UpdateStyles();

            // Setting the width through the property also sets _allowedButtonWidth to 16, because
            // buttons are shown by default, before the rectangles below are computed.
            NextPreviousButtonWidth = 16;
            NextPreviousButtonBorderColor = Color.Black;
            MessageDefaultColor = Color.Black;

            _nextPreviousButtonBorderPen = new Pen(NextPreviousButtonBorderColor);

            // Initial layout from the size at construction; OnResize replaces all of these values
            // whenever the size changes.
            _topBottomPercentageGradient = (float)(Height - GradientBorderSize) / Height;
            _leftRightPercentageGradient = (float)(Width - GradientBorderSize) / Width;
            _backgroundCenterColor = Color.FromArgb(255, 228, 248, 255);
            // The hover brush starts out equal to the background centre colour, which
            // DrawNextPreviousButtons treats as a reason to skip the hover fill. Setting
            // BackgroundCenterColor later does not update this brush.
            _nextPreviousButtonHoverBrush = new SolidBrush(_backgroundCenterColor);
            _nextPreviousButtonDownBrush = new SolidBrush(Color.Black);

            _nextPreviousButtonColor = Color.Black;
            _nextPreviousButtonColorDisabled = Color.Gray;

            _gradientOutsideColors[0] = Color.FromArgb(255, 154, 199, 218);

            _backgroundIsGradient = true;

            _borderPen = new Pen(Color.FromArgb(255, 211, 238, 255));
            _innerBorderPen = new Pen(Color.FromArgb(255, 165, 160, 164));
            _borderRect = new Rectangle(0, 0, ClientRectangle.Width - 1, ClientRectangle.Height);
            _innerBorderRect = new Rectangle(1, 1, _borderRect.Width - 2, _borderRect.Height - 2);
            _clientArea = new Rectangle((GradientBorderSize + _allowedButtonWidth), GradientBorderSize,
                                  Width - ((_allowedButtonWidth * 2) + 16), Height - (GradientBorderSize * 2));

            _messageBrush = new SolidBrush(MessageDefaultColor);

            ProgressBackgroundColor = Color.FromArgb(211, 238, 255);
            _progressbackbrush.Color = ProgressBackgroundColor;
            ProgressFillColor = Color.FromArgb(120, 108, 255);
            _progressFillbrush.Color = ProgressFillColor;

            _currentMessageText = null;

            // Same derivation as in OnResize: the text box is the client area without the progress
            // strip and one more pixel in each direction.
            _textArea = _clientArea;
            _textArea.Height -= ProgressHeight;

            _textArea.Height -= 1;
            _textArea.Width -= 1;
        }


        /// <summary>
        /// These events are raised from OnMouseClick on a thread-pool thread, not the UI thread, so
        /// handlers must marshal to the UI thread, for example with Invoke, before touching
        /// controls. MessageClick fires for any click that an enabled, hovered button does not
        /// claim.
        /// </summary>
        public event EventHandler<MouseEventArgs> PreviousButtonClick;
        public event EventHandler<MouseEventArgs> NextButtonClick;
        public event EventHandler<MouseEventArgs> MessageClick;

        /// <summary>
        /// The delegate is copied to a local first, so a handler removed on another thread between
        /// the null test and the call cannot cause a call through null. The two methods below
        /// follow the same pattern.
        /// </summary>
        protected void DoPreviousClick(MouseEventArgs args)
        {
            var clickHandler = PreviousButtonClick;
            if (clickHandler != null) clickHandler(this, args);
        }

        protected void DoNextClick(MouseEventArgs args)
        {
            var clickHandler = NextButtonClick;
            if (clickHandler != null) clickHandler(this, args);
        }

        protected void DoMessageClick(MouseEventArgs args)
        {
            var clickHandler = MessageClick;
            if (clickHandler != null) clickHandler(this, args);
        }

        /// <summary>
        /// Outside the designer the base erase is skipped because OnPaint fills the whole client
        /// rectangle itself; in design mode the base background is still drawn.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            if (DesignMode) base.OnPaintBackground(pevent);
        }

        /// <summary>
        /// Sets a 581 by 321 size between SuspendLayout and ResumeLayout; passing false leaves any
        /// pending layout to the next layout request.
        /// </summary>
        protected void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // StatusWindow
            // 
            this.Size = new System.Drawing.Size(581, 321);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Groups the glass colour and two draw flags into one designer property; the type
        /// converter makes it expandable and lets the property grid rebuild it from its three
        /// values.
        /// </summary>
        [TypeConverter(typeof(StatusPanelConvertor))]
        public class GlassEffectSettings
        {
            /// <summary>
            /// DrawSquareGlass keeps the bool default of false.
            /// </summary>
            public GlassEffectSettings()
            {
                GlassColor = Color.White;
                DrawNormalGlass = true;
            }

            /// <summary>
            /// NotifyParentProperty makes a change to any of these sub-properties mark the parent
            /// GlassEffect property as changed, and RefreshProperties.Repaint redraws the grid.
            /// </summary>
            [Category("Appearance")]
            [Description("The colour of the highlight on the top of the button.")]
            [RefreshProperties(RefreshProperties.Repaint)]
            [DefaultValue(typeof(Color), "White")]
            [NotifyParentProperty(true)]
            public Color GlassColor { get; set; }

            [Description("Draw the glass effect square for use in glass panel")]
            [Category("Appearance")]
            [NotifyParentProperty(true)]
            [RefreshProperties(RefreshProperties.Repaint)]
            public bool DrawSquareGlass { get; set; }

            [Category("Appearance")]
            [RefreshProperties(RefreshProperties.Repaint)]
            [Description("Draw glass background when not hovered over")]
            [NotifyParentProperty(true)]
            public bool DrawNormalGlass { get; set; }
        }

        /// <summary>
        /// Message layout depends on Font, so a font change must repaint.
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            Invalidate();
        }


        /// <summary>
        /// The colour setters change the shared brush in place and invalidate, so the next paint
        /// uses the new colour without allocating a brush.
        /// </summary>
        public Color ProgressFillColor
        {
            get { return _progressFillbrush.Color; }
            set
            {
                _progressFillbrush.Color = value;
                Invalidate();
            }
        }

        public Color ProgressBackgroundColor
        {
            get { return _progressbackbrush.Color; }
            set
            {
                _progressbackbrush.Color = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Controls both the drawing and the immediate refresh in ProgressMax and ProgressValue;
        /// toggling it does not repaint by itself.
        /// </summary>
        public bool AllowProgressBar { get; set; }

        /// <summary>
        /// Stores the maximum, then repaints at once with Refresh instead of waiting for
        /// Invalidate. When set from a worker thread, the refresh is posted to the UI thread with
        /// BeginInvoke, so the setter returns before the repaint. When AllowProgressBar is false,
        /// the value is stored without any repaint.
        /// </summary>
        public int? ProgressMax
        {
            get { return _progressMax; }

            set
            {
                _progressMax = value;
                if (AllowProgressBar)
                {
                    if (InvokeRequired)
                    {
                        BeginInvoke(new MethodInvoker(Refresh));
                    }
                    else
                    {
                        Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same repaint rules as ProgressMax. The fill is value times track width
        /// divided by max, with no clamping, so a value outside 0 to ProgressMax draws a fill that
        /// does not match the track.
        /// </summary>
        public int? ProgressValue
        {
            get
            {
                return _progressValue;
            }

            set
            {
                _progressValue = value;
                if (AllowProgressBar)
                {
                    if (InvokeRequired)
                    {
                        BeginInvoke(new MethodInvoker(Refresh));
                    }
                    else
                    {
                        Refresh();
                    }
                }
            }
        }


        public Color MessageDefaultColor
        {
            get { return _messageBrush.Color; }
            set
            {
                _messageBrush.Color = value;
                Invalidate();
            }
        }

        public Color NextPreviousButtonBorderColor
        {
            get { return _nextPreviousButtonBorderPen.Color; }
            set { _nextPreviousButtonBorderPen.Color = value; }
        }

        public Color NextPreviousButtonColor
        {
            get { return _nextPreviousButtonColor; }
            set
            {
                _nextPreviousButtonColor = value;
                Invalidate();
            }
        }

        public Color NextPreviousButtonColorDisabled
        {
            get { return _nextPreviousButtonColorDisabled; }
            set
            {
                _nextPreviousButtonColorDisabled = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Does not invalidate, so the new colour appears at the next repaint, such as one caused
        /// by a hover change. The null branch creates the brush if it does not exist yet.
        /// </summary>
        public Color NextPreviousButtonHoverColor
        {
            get { return _nextPreviousButtonHoverBrush.Color; }
            set
            {
                if (_nextPreviousButtonHoverBrush == null)
                {
                    _nextPreviousButtonHoverBrush = new SolidBrush(value);
                }
                else
                {
                    _nextPreviousButtonHoverBrush.Color = value;
                }
            }
        }

        public Color NextPreviousButtonDownColor
        {
            get { return _nextPreviousButtonDownBrush.Color; }
            set
            {
                if (_nextPreviousButtonDownBrush == null)
                {
                    _nextPreviousButtonDownBrush = new SolidBrush(value);
                }
                else
                {
                    _nextPreviousButtonDownBrush.Color = value;
                }
            }
        }

        /// <summary>
        /// Disabling clears both hover flags so no button stays highlighted; the pressed flags are
        /// left for OnMouseUp to clear.
        /// </summary>
        public bool NextPreviousEnabled
        {
            get { return _nextPreviousEnabled; }
            set
            {
                _nextPreviousEnabled = value;
                if (!_nextPreviousEnabled)
                {
                    _previousMouseOver = false;
                    _nextMouseOver = false;
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Recomputes the reserved button width, which is 0 when hidden, but not the client or text
        /// rectangles; those follow only on the next OnResize.
        /// </summary>
        public bool NextPreviousButtonShow
        {
            get { return _nextPreviousButtonShow; }
            set
            {
                _nextPreviousButtonShow = value;
                _allowedButtonWidth = _nextPreviousButtonShow ? NextPreviousButtonWidth : 0;
                Invalidate();
            }
        }

        /// <summary>
        /// The reserved width is updated only while buttons are shown. While they are hidden it
        /// stays 0, and NextPreviousButtonShow applies the new width when it is turned back on.
        /// </summary>
        public int NextPreviousButtonWidth
        {
            get { return _nextPreviousButtonWidth; }
            set
            {
                _nextPreviousButtonWidth = value;
                if (_nextPreviousButtonShow)
                {
                    _allowedButtonWidth = _nextPreviousButtonShow ? NextPreviousButtonWidth : 0;
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Content serialization makes the designer write the settings object's sub-properties into
        /// generated code instead of a single value.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GlassEffectSettings GlassEffect
        {
            get { return _glassEffect; }
            set
            {
                _glassEffect = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Also the colour that the hover and down fills are compared against: a fill brush with
        /// exactly this colour is not painted.
        /// </summary>
        [DefaultValue(typeof(Color), "228, 248, 255")]
        [Category("Appearance")]
        [Description("The Center color for the background in using a gradient or the entire background color if Gradient is Off")]
        public Color BackgroundCenterColor
        {
            get { return _backgroundCenterColor; }
            set
            {
                _backgroundCenterColor = value;
                Invalidate();
            }
        }

        [DefaultValue(typeof(Color), "165,160,164")]
        [Category("Appearance")]
        [Description("The inside Color of the Border")]
        public Color BorderColorInner
        {
            get { return _innerBorderPen.Color; }
            set
            {
                _innerBorderPen.Color = value;
                Invalidate();
            }
        }

        [Category("Appearance")]
        [DefaultValue(typeof(Color), "255,208,235,242")]
        [Description("The Outside color of the Border.")]
        public Color BorderColor
        {
            get { return _borderPen.Color; }
            set
            {
                _borderPen.Color = value;
                Invalidate();
            }
        }

        [Category("Appearance")]
        [DefaultValue(typeof(Color), "154, 199, 218")]
        [Description("The Outside color for the background in using a gradient.")]
        public Color BackgroundOutsideColor
        {
            get { return _gradientOutsideColors[0]; }
            set
            {
                _gradientOutsideColors[0] = value;
                Invalidate();
            }
        }

        [Category("Appearance")]
        [DefaultValue(typeof(bool), "True")]
        [Description("Set to true to use a gradient for the background")]
        public bool BackgroundIsGradient
        {
            get { return _backgroundIsGradient; }
            set
            {
                _backgroundIsGradient = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Localizable lets the designer store the message per culture in resources. Setting it
        /// only invalidates; DrawString lays the text out at paint time.
        /// </summary>
        [Localizable(true)]
        [Browsable(true)]
        public string MessageText
        {
            get
            {
                return _currentMessageText;
            }
            set
            {
                _currentMessageText = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Virtual so a subclass can supply other brushes; the returned brush belongs to the
        /// control and DrawProgress does not dispose it.
        /// </summary>
        protected virtual Brush GetProgressBackBrush()
        {
            return _progressbackbrush;
        }

        protected virtual Brush GetProgressBrush()
        {
            return _progressFillbrush;
        }

        /// <summary>
        /// Draws the track across the bottom of the client area, inset 5 pixels on the left and 6
        /// on the right, then fills value / max of it. For example, with a 160-pixel client area
        /// starting at x 20, the track is 149 pixels wide from x 25. A max of 10 and a value of 3
        /// give 14.9 pixels per unit and a 44.7-pixel fill.
        /// </summary>
        private void DrawProgress(Graphics graphics)
        {
            Rectangle progressRectangle;

            if (!ProgressMax.HasValue || !ProgressValue.HasValue)
            {
                return;
            }

            progressRectangle = new Rectangle
                                    {
                                        Height = ProgressHeight,
                                        Y = _clientArea.Bottom - ProgressHeight,
                                        X = _clientArea.X + 5,
                                        Width = _clientArea.Width - 11
                                    };

            graphics.FillRectangle(GetProgressBackBrush(), progressRectangle);

            float percentageWidth;

            // A zero maximum would divide by zero, so each unit then counts as the whole track
            // width. A value of 0 then equals the maximum and fills the whole track.
            if (ProgressMax.Value != 0)
            {
                percentageWidth = (progressRectangle.Width / (float)ProgressMax.Value);
            }
            else
            {
                percentageWidth = progressRectangle.Width;
            }

            // Equal value and maximum draw the exact integer track width instead of the multiplied
            // float width.
            if (ProgressMax.Value == ProgressValue.Value)
            {
                //Compensate wenn we 100% completed hebben, dan one pixel overshaot (are om specifiek te zijn, 1 px voor 100%, slecht gedaan)
                graphics.FillRectangle(GetProgressBrush(), progressRectangle.X, progressRectangle.Y, progressRectangle.Width, ProgressHeight);
            }
            else
            {
                graphics.FillRectangle(GetProgressBrush(), progressRectangle.X, progressRectangle.Y, percentageWidth * ProgressValue.Value, ProgressHeight);
            }
        }

        protected virtual Brush GetMessageBrush()
        {
            return _messageBrush;
        }

        /// <summary>
        /// LineLimit shows only lines that fit entirely, EllipsisWord ends cut-off text at a word
        /// with an ellipsis, and both alignments centre the message in the text area.
        /// </summary>
        protected virtual void DrawText(Graphics graphics)
        {
            StringFormat format = new StringFormat(StringFormatFlags.LineLimit)
                                      {
                                          Alignment = StringAlignment.Center,
                                          LineAlignment = StringAlignment.Center,
                                          Trimming = StringTrimming.EllipsisWord
                                      };

            // The progress strip is drawn first and lies below _textArea, so the clip set next
            // keeps the message from drawing over it or over the button columns.
            if (AllowProgressBar)
            {
                DrawProgress(graphics);
            }

            graphics.SetClip(_textArea);
            graphics.DrawString(_currentMessageText, Font, GetMessageBrush(), _textArea, format);
            // Clearing the clip leaves the Graphics unrestricted for anything a subclass draws
            // after calling this method.
            graphics.ResetClip();
        }

        /// <summary>
        /// Draws the outer pen on _borderRect, then the inner pen one pixel inside it on
        /// _innerBorderRect, giving a two-colour edge.
        /// </summary>
        private void DrawBorder(Graphics graphics)
        {
            graphics.DrawRectangle(_borderPen, _borderRect);
            graphics.DrawRectangle(_innerBorderPen, _innerBorderRect);
        }

        /// <summary>
        /// The gradient brush is built over a path holding the client rectangle. The centre colour
        /// fills the focus area, scaled by the focus scales, and blends out to the surround colour
        /// at the edges. The path and brush are disposed after each paint.
        /// </summary>
        private void DrawBackground(Graphics graphics)
        {
            if (BackgroundIsGradient)
            {
                using (GraphicsPath path = new GraphicsPath())
                {
                    path.AddRectangle(ClientRectangle);
                    using (PathGradientBrush pgb = new PathGradientBrush(path))
                    {
                        pgb.CenterColor = BackgroundCenterColor;
                        pgb.SurroundColors = _gradientOutsideColors;
                        pgb.FocusScales = new PointF(_leftRightPercentageGradient, _topBottomPercentageGradient);
                        graphics.FillRectangle(pgb, ClientRectangle);
                    }
                }
            }
            else
            {
                using (SolidBrush background = new SolidBrush(BackgroundCenterColor))
                {
                    graphics.FillRectangle(background, ClientRectangle);
                }
            }
        }

        /// <summary>
        /// Paints hover or pressed shading over a button column, a separator at each inner edge,
        /// and an arrow triangle on each side. With the 200 by 40 layout (inner rectangle
        /// 1,1,197,37) and 16-pixel buttons, the previous arrow points left from (4,18) to a base
        /// at x 15 running from y 13 to y 25. The next arrow points right from x 194 to a base at x
        /// 184.
        /// </summary>
        private void DrawNextPreviousButtons(Graphics graphics)
        {
            if (_previousMouseOver)
            {
                // The down brush is used whenever the first test fails. That covers a pressed
                // button, and also plain hover when the hover brush equals the background centre.
                // Either fill is skipped when its colour equals that background.
                if (!_previousMouseDown && _nextPreviousButtonHoverBrush.Color != BackgroundCenterColor)
                {
                    graphics.FillRectangle(_nextPreviousButtonHoverBrush, _innerBorderRect.X + 1, _innerBorderRect.Top + 1, _allowedButtonWidth + 2, _innerBorderRect.Height - 1);
                }
                else if (_nextPreviousButtonDownBrush.Color != BackgroundCenterColor)
                {
                    graphics.FillRectangle(_nextPreviousButtonDownBrush, _innerBorderRect.X + 1, _innerBorderRect.Top + 1, _allowedButtonWidth + 2, _innerBorderRect.Height - 1);
                }
            }

            if (_nextMouseOver)
            {
                if (!_nextMouseDown && _nextPreviousButtonHoverBrush.Color != BackgroundCenterColor)
                {
                    // The next fill starts allowed + 1 pixels left of the inner right edge and is
                    // 2 pixels narrower than the previous fill.
                    graphics.FillRectangle(_nextPreviousButtonHoverBrush, _innerBorderRect.Right - (_allowedButtonWidth + 1), _innerBorderRect.Top + 1, _allowedButtonWidth, _innerBorderRect.Height - 1);
                }
                else if (_nextPreviousButtonDownBrush.Color != BackgroundCenterColor)
                {
                    graphics.FillRectangle(_nextPreviousButtonDownBrush, _innerBorderRect.Right - (_allowedButtonWidth + 1), _innerBorderRect.Top + 1, _allowedButtonWidth, _innerBorderRect.Height - 1);
                }
            }

            //Previous
            graphics.DrawRectangle(_borderPen, _innerBorderRect.X + _allowedButtonWidth, _innerBorderRect.Top + 1, 2, _innerBorderRect.Height - 2);
            // A 2-pixel strip in the outer border colour and a line in the inner border colour
            // mark the edge between the previous button and the message.
            graphics.DrawLine(_innerBorderPen, _innerBorderRect.X + _allowedButtonWidth, _innerBorderRect.Top,
                              _innerBorderRect.X + _allowedButtonWidth, _innerBorderRect.Bottom);

            // Arrow colour follows NextPreviousEnabled; a new brush is created and disposed for
            // each arrow.
            using (SolidBrush brush = _nextPreviousEnabled ? new SolidBrush(NextPreviousButtonColor) : new SolidBrush(NextPreviousButtonColorDisabled))
            {
                // The container saves the Graphics state, so EndContainer undoes the antialiasing
                // turned on for the arrow and leaves later progress and text drawing unaffected.
                GraphicsContainer c = graphics.BeginContainer();
                //Head of the arrow is the right triangle point
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.FillPolygon(brush,
                                     new[] {new Point(_innerBorderRect.X + 3, _innerBorderRect.Height / 2),
                                            new Point(_innerBorderRect.X + (_allowedButtonWidth - 2), _innerBorderRect.Y + _innerBorderRect.Height / 3),
                                            new Point(_innerBorderRect.X + (_allowedButtonWidth - 2), _innerBorderRect.Height - _innerBorderRect.Height / 3)});
                graphics.EndContainer(c);
            }

            //Next
            graphics.DrawRectangle(_borderPen, _innerBorderRect.Right - (_allowedButtonWidth + 3), _innerBorderRect.Top + 1, 2, _innerBorderRect.Height - 2);
            // Mirrors the previous-button separator, placed allowed + 1 pixels left of the inner
            // right edge.
            graphics.DrawLine(_innerBorderPen, _innerBorderRect.Right - (_allowedButtonWidth + 1), _innerBorderRect.Top,
                              _innerBorderRect.Right - (_allowedButtonWidth + 1), _innerBorderRect.Bottom);
            using (SolidBrush brush = _nextPreviousEnabled ? new SolidBrush(NextPreviousButtonColor) : new SolidBrush(NextPreviousButtonColorDisabled))
            {
                GraphicsContainer c = graphics.BeginContainer();
                //Head of the arrow is the right triangle point
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.FillPolygon(brush,
                                     new[] {new Point(_innerBorderRect.Right - (GradientBorderSize / 2), _innerBorderRect.Height / 2),
                                            new Point(_innerBorderRect.Right - (_allowedButtonWidth -2 ), _innerBorderRect.Y + _innerBorderRect.Height / 3),
                                            new Point(_innerBorderRect.Right - (_allowedButtonWidth - 2), _innerBorderRect.Height - _innerBorderRect.Height / 3)});
                graphics.EndContainer(c);
            }
        }

        /// <summary>
        /// Later steps draw over earlier ones, so the background must come first and the text, with
        /// its clip, last.
        /// </summary>
        private void PaintControl(Graphics graphics)
        {
            DrawBackground(graphics);
            DrawBorder(graphics);

            if (NextPreviousButtonShow)
            {
                DrawNextPreviousButtons(graphics);
            }

            DrawText(graphics);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            PaintControl(e.Graphics);
        }

        /// <summary>
        /// Invalidates only when a flag actually changes, so leaving the control without hovering
        /// over a button causes no repaint.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            bool previousState = _previousMouseOver;
            _previousMouseOver = false;
            if (previousState != _previousMouseOver) Invalidate();

            previousState = _nextMouseOver;
            _nextMouseOver = false;
            if (previousState != _nextMouseOver) Invalidate();
        }

        /// <summary>
        /// Hit testing uses x only: previous covers inner X to X + width + 1, and next covers Right
        /// - width to Right. With the 16-pixel example that is x 1 to 18 and x 182 to 198. Pressed
        /// flags follow hover and the left button, so dragging off a button drops its pressed look.
        /// Returns early while buttons are hidden or disabled, leaving the flags unchanged.
        /// </summary>
        private void CalculateButtonMouseOver(int mouseX, bool leftButtonPressed)
        {
            if (!NextPreviousButtonShow || !_nextPreviousEnabled) return;
            bool previousState = _previousMouseOver;
            _previousMouseOver = (mouseX >= _innerBorderRect.X && mouseX <= _innerBorderRect.X + _allowedButtonWidth + 1);
            _previousMouseDown = _previousMouseOver && leftButtonPressed;
            if (previousState != _previousMouseOver) Invalidate();

            previousState = _nextMouseOver;
            _nextMouseOver = (mouseX >= _innerBorderRect.Right - _allowedButtonWidth && mouseX <= _innerBorderRect.Right);
            _nextMouseDown = _nextMouseOver && leftButtonPressed;
            if (previousState != _nextMouseOver) Invalidate();
        }

        /// <summary>
        /// Passes whether the left button is held, so pressed shading stays while dragging inside a
        /// button.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            CalculateButtonMouseOver(e.X, (e.Button == MouseButtons.Left));
        }


        /// <summary>
        /// Runs the callback on the thread pool with the calling thread's CurrentCulture copied to
        /// the pool thread, so culture-dependent formatting in handlers matches the caller.
        /// CurrentUICulture is not copied.
        /// </summary>
        public static void QueueUserWorkItem(WaitCallback callback, object state)
        {
            var currentCulture = Thread.CurrentThread.CurrentCulture;
            ThreadPool.QueueUserWorkItem(o =>
                                             {
                                                 Thread.CurrentThread.CurrentCulture = currentCulture;

                                                 callback(state);
                                             });
        }

        /// <summary>
        /// Previous wins over next. Any click that an enabled button does not claim, including a
        /// click on a button while disabled, raises MessageClick. The queued lambda captures the
        /// MouseEventArgs, so handlers see the original click coordinates.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            if (_nextPreviousEnabled && _previousMouseOver)
            {
                QueueUserWorkItem(o => DoPreviousClick(e), null);
                return;
            }

            if (_nextPreviousEnabled && _nextMouseOver)
            {
                QueueUserWorkItem(o => DoNextClick(e), null);
                return;
            }

            QueueUserWorkItem(o => DoMessageClick(e), null);
        }

        /// <summary>
        /// Only the left button on an enabled control marks a button pressed, by copying the
        /// current hover flags; this path always repaints.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left || !_nextPreviousEnabled) return;
            _previousMouseDown = _previousMouseOver;
            _nextMouseDown = _nextMouseOver;
            Invalidate();
        }

        /// <summary>
        /// Clears both pressed flags on any button release, whether or not it was the left button.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _previousMouseDown = false;
            _nextMouseDown = false;
            Invalidate();
        }

        /// <summary>
        /// Recomputes all cached geometry from the new size. For example, 200 by 40 with 16-pixel
        /// buttons gives _borderRect 0,0,198,38, _innerBorderRect 1,1,197,37, _clientArea
        /// 20,4,160,32 and _textArea 20,4,159,27.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            _topBottomPercentageGradient = (Height - GradientBorderSize) / (float)Height;
            _leftRightPercentageGradient = (Width - GradientBorderSize) / (float)Width;

            _borderRect = new Rectangle(0, 0, ClientRectangle.Width - 2, ClientRectangle.Height - 2);
            _innerBorderRect = new Rectangle(1, 1, _borderRect.Width - 1, _borderRect.Height - 1);
            _clientArea = new Rectangle((GradientBorderSize / 2 + _allowedButtonWidth), (GradientBorderSize / 2),
                                  Width - ((_allowedButtonWidth * 2) + GradientBorderSize), Height - GradientBorderSize);

            _textArea = _clientArea;
            _textArea.Height -= ProgressHeight;

            _textArea.Height -= 1;
            _textArea.Width -= 1;

        }

        /// <summary>
        /// Makes GlassEffectSettings expandable in the property grid and lets the grid create new
        /// instances of it.
        /// </summary>
        public class StatusPanelConvertor : ExpandableObjectConverter
        {
            /// <summary>
            /// Reports that the property grid can rebuild the value through CreateInstance when a
            /// sub-property changes, only for properties whose type name is GlassEffectSettings;
            /// context and its PropertyDescriptor must be non-null.
            /// </summary>
            public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
            {
                return context.PropertyDescriptor.PropertyType.Name.Equals("GlassEffectSettings");
            }

            /// <summary>
            /// Builds a fresh settings object from the grid's value dictionary. All three keys must
            /// be present with bool and Color values, because the casts unbox them directly.
            /// Returns null for any other property type.
            /// </summary>
            public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
            {
                if (context.PropertyDescriptor.PropertyType.Name.Equals("GlassEffectSettings"))
                {
                    GlassEffectSettings newSetting = new GlassEffectSettings
                    {
                        DrawNormalGlass = (bool)propertyValues["DrawNormalGlass"],
                        DrawSquareGlass = (bool)propertyValues["DrawSquareGlass"],
                        GlassColor = (Color)propertyValues["GlassColor"]
                    };

                    return newSetting;
                }

                return null;
            }

            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture,
                                             object value, Type destinationType)
            {
                // An empty string leaves the collapsed grid row blank instead of showing the type
                // name; other target types go to the base converter.
                if (destinationType == typeof(string)) return "";
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
