using System.Windows.Forms;

namespace com.Quabenor.Desktop.CustomControls
{
    /// <summary>
    /// A desktop window; SkipCompositing asks for no glass (DWM) composition, which is a Windows-only effect.
    /// </summary>
    public class BaseWindow : Form
    {
        public bool SkipCompositing { get; set; }
    }
}
