using System.Drawing;
using System.Windows.Forms;

namespace com.Quabenor.Common.Controls
{
    /// <summary>
    /// A borderless window that shows a bitmap as its whole surface, with the given alpha (0-255).
    /// </summary>
    public class TransparentForm : Form
    {
        public TransparentForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
        }

        public void SetAlphaBackground(Bitmap bitmap, int alpha)
        {
            ClientSize = bitmap.Size;
            BackgroundImage = bitmap;
            Opacity = alpha / 255.0;
        }
    }
}
