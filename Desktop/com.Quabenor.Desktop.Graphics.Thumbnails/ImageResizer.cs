using System.Drawing;
using System.Drawing.Drawing2D;

namespace com.Quabenor.Desktop.Graphics.Thumbnails
{
    public static class ImageResizer
    {
        /// <summary>
        /// Returns a copy of the image scaled by the given factors.
        /// </summary>
        public static Image ZoomThumbnail(Image source, float scaleX, float scaleY)
        {
            Bitmap thumb = new Bitmap(System.Math.Max(1, (int)(source.Width * scaleX)), System.Math.Max(1, (int)(source.Height * scaleY)));
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(thumb))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(source, 0, 0, thumb.Width, thumb.Height);
            }
            return thumb;
        }
    }
}
