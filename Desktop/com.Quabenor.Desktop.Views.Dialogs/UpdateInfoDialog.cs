using System.Drawing;
using System.Windows.Forms;
using com.Quabenor.Desktop.CustomControls.Dialogs;

namespace com.Quabenor.Desktop.Views.Dialogs
{
    /// <summary>
    /// Shows the information about an update (its name as the title).
    /// </summary>
    public class UpdateInfoDialog : BaseDialog
    {
        public UpdateInfoDialog(string name, string info)
        {
            Text = name;
            Size = new Size(420, 300);
            AddContentPanel(new Label { Text = info, AutoSize = true, MaximumSize = new Size(380, 0) });
            AcceptButton = AddDialogButton("OK", DialogResult.OK);
        }
    }
}
