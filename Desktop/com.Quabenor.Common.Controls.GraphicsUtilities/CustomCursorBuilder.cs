using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace com.Quabenor.Common.Controls.GraphicsUtilities
{
    /// <summary>
    /// Makes a mouse cursor from a picture (the page being dragged), drawn with the given alpha (0-255).
    /// </summary>
    public static class CustomCursorBuilder
    {
        public static Cursor CreateCursorFromBitmap(Bitmap bitmap, int alpha, Point hotSpot)
        {
            using (Bitmap faded = new Bitmap(bitmap.Width, bitmap.Height))
            {
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(faded))
                using (ImageAttributes attributes = new ImageAttributes())
                {
                    attributes.SetColorMatrix(new ColorMatrix { Matrix33 = alpha / 255f });
                    graphics.DrawImage(bitmap, new Rectangle(Point.Empty, bitmap.Size), 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, attributes);
                }
                return new Cursor(faded.GetHicon());
            }
        }
    }
}
