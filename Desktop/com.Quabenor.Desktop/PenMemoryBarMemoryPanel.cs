namespace com.Quabenor.Desktop
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    using com.Quabenor.Common.Controls.UI;

    /// <summary>
    /// The pen memory bar memory panel.
    /// </summary>
    internal class PenMemoryBarMemoryPanel : DoubleBufferedPanel
    {
        /// <summary>
        /// Gets or sets SystemGradientStartColor.
        /// </summary>
        public Color SystemGradientStartColor { get; set; }

        /// <summary>
        /// Gets or sets SystemGradientEndColor.
        /// </summary>
        public Color SystemGradientEndColor { get; set; }

        /// <summary>
        /// Gets or sets AppsGradientStartColor.
        /// </summary>
        public Color AppsGradientStartColor { get; set; }

        /// <summary>
        /// Gets or sets AppsGradientEndColor.
        /// </summary>
        public Color AppsGradientEndColor { get; set; }

        /// <summary>
        /// Gets or sets FilesGradientStartColor.
        /// </summary>
        public Color FilesGradientStartColor { get; set; }

        /// <summary>
        /// Gets or sets FilesGradientEndColor.
        /// </summary>
        public Color FilesGradientEndColor { get; set; }

        /// <summary>
        /// Gets or sets FreeGradientStartColor.
        /// </summary>
        public Color FreeGradientStartColor { get; set; }

        /// <summary>
        /// Gets or sets FreeGradientEndColor.
        /// </summary>
        public Color FreeGradientEndColor { get; set; }

        #region Fields

        /// <summary>
        /// The _system rect.
        /// </summary>
        private Rectangle _systemRect = new Rectangle(0, 0, 0, 0);

        /// <summary>
        /// The _apps rect.
        /// </summary>
        private Rectangle _appsRect = new Rectangle(0, 0, 0, 0);

        /// <summary>
        /// The _files rect.
        /// </summary>
        private Rectangle _filesRect = new Rectangle(0, 0, 0, 0);

        /// <summary>
        /// The _free rect.
        /// </summary>
        private Rectangle _freeRect = new Rectangle(0, 0, 0, 0);

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="PenMemoryBarMemoryPanel"/> class.
        /// </summary>
        public PenMemoryBarMemoryPanel()
        {
        }

        /// <summary>
        /// The print memory bar section.
        /// </summary>
        /// <param name="g">
        /// The g.
        /// </param>
        /// <param name="rect">
        /// The rect.
        /// </param>
        /// <param name="gradientStartColor">
        /// The gradient start color.
        /// </param>
        /// <param name="gradientEndColor">
        /// The gradient end color.
        /// </param>
        public static void PaintMemoryBarSection(System.Drawing.Graphics g, Rectangle rect, Color gradientStartColor, Color gradientEndColor)
        {
            if (rect.Width == 0 || rect.Height == 0)
            {
                return;
            }

            Rectangle r = new Rectangle(rect.X, rect.Y, rect.Width, rect.Height);

            using (Brush gradientBrush = new LinearGradientBrush(r, gradientStartColor, gradientEndColor, LinearGradientMode.Vertical))
            {
                g.FillRectangle(gradientBrush, r);
            }
        }

        /// <summary>
        /// The get rounded corner path for rectangle.
        /// </summary>
        /// <param name="rect">
        /// The rect.
        /// </param>
        /// <returns>
        /// The <see cref="GraphicsPath"/>.
        /// </returns>
        public static GraphicsPath GetRoundedCornerPathForRectangle(Rectangle rect)
        {
            Point p1 = new Point((rect.Left + (rect.Height / 2)), (rect.Bottom));
            Point p2 = new Point((rect.Right - (rect.Height / 2)), (rect.Top));
            Rectangle r1 = new Rectangle(rect.Left, rect.Top, rect.Height, rect.Height);
            Rectangle r2 = new Rectangle(rect.Right - rect.Height, rect.Top, rect.Height, rect.Height);

            GraphicsPath gp = new GraphicsPath();
            gp.AddArc(r1, 90, 180);
            gp.AddLine(gp.GetLastPoint(), p2);
            gp.AddArc(r2, 270, 180);
            gp.AddLine(gp.GetLastPoint(), p1);

            return gp;
        }

        /// <summary>
        /// The set memory values.
        /// </summary>
        /// <param name="penMemory">
        /// The pen memory.
        /// </param>
        /// <param name="systemMemory">
        /// The system memory.
        /// </param>
        /// <param name="appsMemory">
        /// The apps memory.
        /// </param>
        /// <param name="filesMemory">
        /// The files memory.
        /// </param>
        public void SetMemoryValues(long penMemory, long systemMemory, long appsMemory, long filesMemory)
        {
            float memSize = ((float)penMemory / (float)base.ClientSize.Width);
            int systemWidth = (int)(systemMemory / memSize);
            int appsWidth = (int)(appsMemory / memSize);
            int filesWidth = (int)(filesMemory / memSize);
            int x = 0;

            this._systemRect = new Rectangle(x, 0, systemWidth, base.ClientSize.Height);
            x += systemWidth;
            this._appsRect = new Rectangle(x, 0, appsWidth, base.ClientSize.Height);
            x += appsWidth;
            this._filesRect = new Rectangle(x, 0, filesWidth, base.ClientSize.Height);
            x += (filesWidth);
            this._freeRect = new Rectangle(x, 0, base.ClientSize.Width - (this._systemRect.Width + this._appsRect.Width + this._filesRect.Width) - 2, base.ClientSize.Height);
        }

        /// <summary>
        /// The on paint background.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            this.BackColor = Color.Transparent;
            base.OnPaintBackground(e);

            if (this._systemRect.Width <= 0)
            {
                return;
            }

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            // Paint rounded corners
            Rectangle rect = new Rectangle(this._systemRect.X, this._systemRect.Y, this._systemRect.Height - 1, this._systemRect.Height - 1);
            e.Graphics.FillEllipse(new LinearGradientBrush(rect, this.SystemGradientStartColor, this.SystemGradientEndColor, LinearGradientMode.Vertical), rect);
            rect = new Rectangle(this._freeRect.X + this._freeRect.Width - this._freeRect.Height, this._freeRect.Y, this._freeRect.Height - 1, this._freeRect.Height - 1);
            e.Graphics.FillEllipse(new LinearGradientBrush(rect, this.FreeGradientStartColor, this.FreeGradientEndColor, LinearGradientMode.Vertical), rect);
            e.Graphics.SmoothingMode = SmoothingMode.None;

            // Clip the memory bars to the rounded outer shape
            e.Graphics.Clip = new Region(GetRoundedCornerPathForRectangle(new Rectangle(base.ClientRectangle.X + 4, ClientRectangle.Y, ClientRectangle.Width - 10, ClientRectangle.Height)));

            if (this._systemRect.Width > 0)
            {
                PaintMemoryBarSection(e.Graphics, this._systemRect, this.SystemGradientStartColor, this.SystemGradientEndColor);
            }

            if (this._appsRect.Width > 0)
            {
                PaintMemoryBarSection(e.Graphics, this._appsRect, this.AppsGradientStartColor, this.AppsGradientEndColor);
            }

            if (this._filesRect.Width > 0)
            {
                PaintMemoryBarSection(e.Graphics, this._filesRect, this.FilesGradientStartColor, this.FilesGradientEndColor);
            }

            if (this._freeRect.Width > 0)
            {
                PaintMemoryBarSection(e.Graphics, this._freeRect, this.FreeGradientStartColor, this.FreeGradientEndColor);
            }
        }
    }
}
