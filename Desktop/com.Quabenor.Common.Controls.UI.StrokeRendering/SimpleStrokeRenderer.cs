using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace com.Quabenor.Common.Controls.UI.StrokeRendering
{
    /// <summary>
    /// Turns a page's pen strokes into one GraphicsPath, a figure a stroke (the form the page viewer and StrokeDrawer draw).
    /// </summary>
    public interface IStrokeRenderer
    {
        GraphicsPath CreateStrokeGraphicsPathFromStrokeData(List<IStroke> strokes);
    }

    public class SimpleStrokeRenderer : IStrokeRenderer
    {
        /// <summary>
        /// Null if there is no stroke list; a single-point stroke becomes a dot (a line from the point to itself).
        /// </summary>
        public GraphicsPath CreateStrokeGraphicsPathFromStrokeData(List<IStroke> strokes)
        {
            if (strokes == null)
                return null;
            var path = new GraphicsPath();
            foreach (IStroke stroke in strokes)
            {
                if (stroke.Points == null || stroke.Points.Length == 0)
                    continue;
                path.StartFigure();
                if (stroke.Points.Length == 1)
                    path.AddLine(stroke.Points[0], stroke.Points[0]);
                else
                    path.AddLines(stroke.Points);
            }
            return path;
        }
    }
}
