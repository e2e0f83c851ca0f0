using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using com.Quabenor.Common.Controls.UI.StrokeRendering;

namespace com.Quabenor.Common.Controls.UI.PageViewer.Highlighting
{
    /// <summary>
    /// A highlighted part of a page's ink, known by an id that starts with its type.
    /// </summary>
    public abstract class HighlightArea
    {
        public string HighlightID { get; protected set; }
    }

    /// <summary>
    /// A highlight given by stroke numbers (ink search hits).
    /// </summary>
    public class StrokeHighlightArea : HighlightArea
    {
        public int StartStroke { get; set; }
        public int EndStroke { get; set; }
    }

    /// <summary>
    /// A highlight over a range of pen points, drawn with its own pen at its z-order.
    /// </summary>
    public abstract class PointHighlightArea : HighlightArea
    {
        private Pen _highlightPen;

        protected PointHighlightArea(int? startPoint, int? endPoint)
        {
            StartPoint = startPoint ?? 0;
            EndPoint = endPoint ?? 0;
            ResetHighlight();
        }

        public int StartPoint { get; set; }
        public int EndPoint { get; set; }
        public int ZOrder { get; set; }

        /// <summary>
        /// A copy of the pen: the caller disposes it.
        /// </summary>
        public Pen HighlightPen
        {
            get { return (Pen)_highlightPen.Clone(); }
            set { _highlightPen = value; }
        }

        public float HighlightPenSize
        {
            get { return _highlightPen.Width; }
        }

        public abstract string GetBaseHighlightID();

        public virtual void ResetHighlight()
        {
            HighlightPen = new Pen(Color.Yellow, 4f) { StartCap = LineCap.Round, EndCap = LineCap.Round, LineJoin = LineJoin.Round };
            ZOrder = StrokeDrawer.ZOrderLowForMainStrokes;
        }

        public void BuildID(string id)
        {
            HighlightID = GetBaseHighlightID() + "_" + id;
        }

        public void BuildID(string[] ids)
        {
            BuildID(string.Join("_", ids));
        }

        public PointHighlightArea Clone()
        {
            return (PointHighlightArea)MemberwiseClone();
        }
    }

    /// <summary>
    /// Orders highlights by z-order, lowest first.
    /// </summary>
    public class ZOrderComparer : IComparer<int>
    {
        public int Compare(int x, int y)
        {
            return x.CompareTo(y);
        }
    }
}
