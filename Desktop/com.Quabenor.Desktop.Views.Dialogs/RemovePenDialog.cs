using System.Windows.Forms;
using com.Quabenor.Desktop.Database.Tables;
using Strings = com.Quabenor.Desktop.Resources.Strings.Strings;

namespace com.Quabenor.Desktop.Views.Dialogs
{
    /// <summary>
    /// Asks whether to remove a smartpen from the desktop.
    /// </summary>
    public static class RemovePenDialog
    {
        public static DialogResult Show(long penID, Form parentWindow)
        {
            return StandardDialog.Show(string.Format(Strings.REMOVE_PEN_QUESTION, PenTable.GetPenName(penID)), MessageBoxButtons.OKCancel, parentWindow, Strings.REMOVE_PEN_TITLE);
        }
    }
}
