using System.Windows.Forms;

namespace com.Quabenor.Desktop.Views.Dialogs
{
    /// <summary>
    /// The desktop's message box (013 is not built yet).
    /// </summary>
    public static class StandardDialog
    {
        public static DialogResult Show(string text, MessageBoxButtons buttons, IWin32Window owner, string title)
        {
            return MessageBox.Show(owner, text, title, buttons);
        }
    }
}
