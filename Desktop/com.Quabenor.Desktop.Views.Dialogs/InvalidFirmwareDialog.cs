using System.Drawing;
using System.Windows.Forms;
using com.Quabenor.Desktop.CustomControls.Dialogs;
using com.Quabenor.Desktop.Services;
using Strings = com.Quabenor.Desktop.Resources.Strings.Strings;

namespace com.Quabenor.Desktop.Views.Dialogs
{
    /// <summary>
    /// The pen's firmware is too old or too new for the desktop: OK looks for the firmware update.
    /// </summary>
    public class InvalidFirmwareDialog : BaseDialog
    {
        public InvalidFirmwareDialog(FirmwareVerificationResult result)
        {
            bool tooNew = result == FirmwareVerificationResult.FirmwareTooNew;
            Text = tooNew ? Strings.SMARTPEN_FIRMWARE_NEW_ERROR_TITLE : Strings.SMARTPEN_FIRMWARE_OLD_ERROR_TITLE;
            Size = new Size(420, 220);
            AddContentPanel(new Label { Text = tooNew ? Strings.SMARTPEN_FIRMWARE_NEW_ERROR : Strings.SMARTPEN_FIRMWARE_OLD_ERROR, AutoSize = true, MaximumSize = new Size(380, 0) });
            CancelButton = AddDialogButton("Cancel", DialogResult.Cancel);
            AcceptButton = AddDialogButton("OK", DialogResult.OK);
        }
    }
}
