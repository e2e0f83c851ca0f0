using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using com.Quabenor.Common.Controls.GraphicsUtilities;
using com.Quabenor.Common.Controls.UI.PageViewer;
using com.Quabenor.Common.Controls.UI.PageViewer.Highlighting;
using Xunit;

namespace Desktop.Tests
{
    public class ControlsTests
    {
        private class TestHighlight : PointHighlightArea
        {
            public TestHighlight(int? start, int? end) : base(start, end)
            {
                BuildID("1");
                HighlightPen = new Pen(Color.Red, 10f);
            }

            public override string GetBaseHighlightID()
            {
                return "TEST";
            }
        }

        // Page units are 677 a inch; a 170x220 control shows the 8.5x11 inch page at 20 pixels a inch.
        private static PointF In(float x, float y)
        {
            return new PointF(x * 677f, y * 677f);
        }

        private static GraphicsPath TwoStrokes()
        {
            var path = new GraphicsPath();
            path.StartFigure();
            path.AddLines(new[] { In(3, 5.5f), In(4, 5.5f), In(5, 5.5f) });
            path.StartFigure();
            path.AddLines(new[] { In(3, 7), In(4, 7), In(5, 7) });
            return path;
        }

        private static Bitmap Render(Control control)
        {
            var bitmap = new Bitmap(control.Width, control.Height);
            using (var g = Graphics.FromImage(bitmap))
                g.Clear(Color.White);
            control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
            return bitmap;
        }

        // The colour nearest to (x, y) within 2 pixels that isn't white, or white.
        private static Color Ink(Bitmap b, int x, int y)
        {
            for (int dy = -2; dy <= 2; dy++)
                for (int dx = -2; dx <= 2; dx++)
                {
                    var c = b.GetPixel(x + dx, y + dy);
                    if (c.R + c.G + c.B < 600)
                        return c;
                }
            return Color.White;
        }

        [Fact]
        public void PageViewControlDrawsStrokesZoomsRotatesAndHighlights()
        {
            using (var viewer = new PageViewControl { Size = new Size(170, 220), DefaultStrokePen = new Pen(Color.Black, 10f) })
            {
                viewer.Strokes = TwoStrokes();
                using (var b = Render(viewer))
                {
                    Assert.True(Ink(b, 80, 110).R < 100);
                    Assert.True(Ink(b, 80, 140).R < 100);
                    Assert.Equal(Color.White.ToArgb(), Ink(b, 40, 110).ToArgb());
                }

                int start, end;
                GraphicsPathHelper.StrokeNumberToPointNumber(viewer.Strokes, 1, out start, out end);
                viewer.AddHighlight(new TestHighlight(start, end));
                using (var b = Render(viewer))
                {
                    Assert.True(Ink(b, 80, 110).R < 100);
                    var c = Ink(b, 80, 140);
                    Assert.True(c.R > 200 && c.G < 100);
                }
                viewer.ClearHighlights();

                viewer.FitToPageZoomLevel = 200;
                using (var b = Render(viewer))
                    Assert.True(Ink(b, 40, 110).R < 100);

                viewer.FitToPageZoomLevel = 100;
                viewer.Rotation = 90;
                using (var b = Render(viewer))
                {
                    Assert.True(Ink(b, 85, 105).R < 100);
                    Assert.Equal(Color.White.ToArgb(), Ink(b, 70, 110).ToArgb());
                }
            }
        }
    }
}
