using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace com.Quabenor.Common.Controls.UI
{
    /// <summary>
    /// A panel filled with a gradient from its highlight colour (top) to its base colour, with an optional top border.
    /// </summary>
    public class VistaPanel : Panel
    {
        public VistaPanel()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BaseColor = Color.FromArgb(28, 55, 82);
            HighlightColor = Color.FromArgb(41, 119, 182);
            BorderTopColor = Color.White;
        }

        public Color BaseColor { get; set; }
        public Color HighlightColor { get; set; }
        public bool BorderTop { get; set; }
        public Color BorderTopColor { get; set; }
        public int CornerRadius { get; set; }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            if (Width < 1 || Height < 1)
                return;
            using (var path = new GraphicsPath())
            using (var brush = new LinearGradientBrush(ClientRectangle, HighlightColor, BaseColor, LinearGradientMode.Vertical))
            {
                int d = CornerRadius * 2;
                if (d > 0 && d < Width && d < Height)
                {
                    path.AddArc(0, 0, d, d, 180, 90);
                    path.AddArc(Width - d - 1, 0, d, d, 270, 90);
                    path.AddArc(Width - d - 1, Height - d - 1, d, d, 0, 90);
                    path.AddArc(0, Height - d - 1, d, d, 90, 90);
                    path.CloseFigure();
                }
                else
                {
                    path.AddRectangle(ClientRectangle);
                }
                e.Graphics.FillPath(brush, path);
            }
            if (BorderTop)
            {
                using (var pen = new Pen(BorderTopColor))
                    e.Graphics.DrawLine(pen, 0, 0, Width, 0);
            }
        }
    }
}
