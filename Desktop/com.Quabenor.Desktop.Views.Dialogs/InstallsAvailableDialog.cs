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
            Controls.Find("label1", true)[0].Text = Strings.INSTALLS_AVAILABLE_DIALOG_MESSAGE;
            ((VistaGlowButton)Controls.Find("buttonOK", true)[0]).ButtonText = Strings.INSTALLS_AVAILABLE_DIALOG_DOWNLOADBUTTON;
            ((VistaGlowButton)Controls.Find("buttonCancel", true)[0]).ButtonText = Strings.INSTALLS_AVAILABLE_DIALOG_CANCELBUTTON;
        }
    }
}
