using System.Drawing;
using System.Windows.Forms;
using com.Quabenor.Desktop.CustomControls;
using com.Quabenor.Desktop.CustomControls.Dialogs;

namespace com.Quabenor.Desktop.Views.Dialogs
{
    /// <summary>
    /// Help > About: the program's name and version.
    /// </summary>
    public class AboutDialog : BaseDialog
    {
        public AboutDialog()
        {
            Text = "About " + Application.ProductName;
            Size = new Size(360, 200);
            AddContentPanel(new Label { Text = Application.ProductName, AutoSize = true, Font = new Font(Font, FontStyle.Bold) },
                            new Label { Text = "Version " + VersionHelper.GetVersionInfo(), AutoSize = true });
            AcceptButton = AddDialogButton("OK", DialogResult.OK);
        }
    }
}
