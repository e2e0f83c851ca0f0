using com.Quabenor.Common.Controls.UI;
using Strings = com.Quabenor.Desktop.Resources.Strings.Strings;

namespace com.Quabenor.Desktop.Views.Dialogs
{
    /// <summary>
    /// The applications that can be installed on a pen, to check: the downloads dialog with the installs texts.
    /// </summary>
    public class InstallsAvailableDialog : DownloadsAvailableDialog
    {
        public InstallsAvailableDialog()
        {
            Text = Strings.INSTALLS_AVAILABLE_DIALOG_TITLE;
            Controls["label1"].Text = Strings.INSTALLS_AVAILABLE_DIALOG_MESSAGE;
            ((VistaGlowButton)Controls["buttonOK"]).ButtonText = Strings.INSTALLS_AVAILABLE_DIALOG_DOWNLOADBUTTON;
            ((VistaGlowButton)Controls["buttonCancel"]).ButtonText = Strings.INSTALLS_AVAILABLE_DIALOG_CANCELBUTTON;
        }
    }
}
