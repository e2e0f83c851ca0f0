using System.Windows.Forms;
using com.Quabenor.Desktop.Utilities.Windows;

namespace com.Quabenor.Desktop.Views.Dialogs
{
    /// <summary>
    /// The desktop's message box: shown on the owner's thread, one dialog at a time (DialogManager).
    /// </summary>
    public static class StandardDialog
    {
        public static DialogResult Show(string text, MessageBoxButtons buttons, IWin32Window owner, string title)
        {
            DialogManager manager = DialogManager.CreateInstance();
            DialogManager.LockHandle lockHandle = manager.Lock();
            try
            {
                return Show(text, buttons, owner, title, lockHandle);
            }
            finally
            {
                manager.Unlock(lockHandle);
            }
        }

        public static DialogResult Show(string text, MessageBoxButtons buttons, IWin32Window owner, string title, DialogManager.LockHandle lockHandle)
        {
            Control control = owner as Control;
            if (control != null && control.InvokeRequired)
            {
                return (DialogResult)control.Invoke(new System.Func<DialogResult>(() => MessageBox.Show(owner, text, title, buttons)));
            }
            return MessageBox.Show(owner, text, title, buttons);
        }
    }
}
