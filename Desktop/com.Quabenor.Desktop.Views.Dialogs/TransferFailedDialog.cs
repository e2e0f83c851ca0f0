using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using com.Quabenor.Desktop.CustomControls.Dialogs;
using com.Quabenor.Desktop.Plugins;

namespace com.Quabenor.Desktop.Views.Dialogs
{
    /// <summary>
    /// Lists the applications whose data could not be taken from the pen; Retry or Ignore.
    /// </summary>
    public class TransferFailedDialog : BaseDialog
    {
        public enum TransferFailedDialogButtons
        {
            Retry,
            Ignore
        }

        private TransferFailedDialog(ICollection<DataExtractionPluginRequest> failedItems)
        {
            Text = "Transfer failed";
            Size = new Size(400, 260);
            List<string> titles = new List<string>();
            foreach (DataExtractionPluginRequest request in failedItems)
            {
                titles.Add(request.Plugin.GetPluginTitle());
            }
            AddContentPanel(new Label { Text = "The data of these applications could not be transferred:", AutoSize = true },
                            new Label { Text = string.Join("\n", titles), AutoSize = true });
            CancelButton = AddDialogButton("Ignore", DialogResult.Ignore);
            AcceptButton = AddDialogButton("Retry", DialogResult.Retry);
        }

        public static TransferFailedDialogButtons Show(ICollection<DataExtractionPluginRequest> failedItems, Form parentWindow)
        {
            using (TransferFailedDialog dialog = new TransferFailedDialog(failedItems))
            {
                return dialog.Show(parentWindow) == DialogResult.Retry ? TransferFailedDialogButtons.Retry : TransferFailedDialogButtons.Ignore;
            }
        }
    }
}
