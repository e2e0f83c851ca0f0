using System.Windows.Forms;

namespace com.Quabenor.Common.Controls.UI
{
    /// <summary>
    /// A glow button that shows its Image.
    /// </summary>
    public class VistaImageButton : VistaGlowButton
    {
        protected override void VistaButton_Paint(object sender, PaintEventArgs paintEventArgs)
        {
            base.VistaButton_Paint(sender, paintEventArgs);
            DrawDisabledBackgound(paintEventArgs.Graphics);
        }
    }
}
