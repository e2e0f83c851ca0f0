using System.Windows.Forms;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Views.InputValidators;

namespace com.Quabenor.Desktop.Views.Dialogs
{
    /// <summary>
    /// Asks the name of a pencast to upload.
    /// </summary>
    public class PencastNameDialog
    {
        public static InputBox.InputBoxDialogResult Show(Form parentWindow)
        {
            return InputBox.Show(Strings.PENCAST_NAME_DESCRIPTION, Strings.PENCAST_NAME_LABEL, true, parentWindow, new PencastNameValidator(), string.Empty, Strings.PENCAST_NAME_TITLE);
        }
    }
}
