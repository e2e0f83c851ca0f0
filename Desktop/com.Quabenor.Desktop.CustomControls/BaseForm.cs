using System.Windows.Forms;

namespace com.Quabenor.Desktop.CustomControls
{
    /// <summary>
    /// The main window's base: its own control box, and the views are hosted as MDI children.
    /// </summary>
    public class BaseForm : Form
    {
        protected DesktopControlBox desktopControlBox1;

        public BaseForm()
        {
            IsMdiContainer = true;
            desktopControlBox1 = new DesktopControlBox { Name = "desktopControlBox1", Anchor = AnchorStyles.Top | AnchorStyles.Right };
            Controls.Add(desktopControlBox1);
        }
    }
}
