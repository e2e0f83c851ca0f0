using System.Drawing;

namespace com.Quabenor.Desktop.Graphics.Thumbnails
{
    /// <summary>
    /// The pen the page thumbnails' ink is drawn with (set from the ink colour setting).
    /// </summary>
    public static class ThumbnailRenderer
    {
        public static System.Drawing.Pen DefaultThumbnailInkPen = new System.Drawing.Pen(Color.Black);
    }
}
