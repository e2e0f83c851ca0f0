/*
 * Shows a modal open-file dialog filtered on the .LSNB extension that allows several files to be
 * picked. It returns the user's answer and the chosen paths together in an OpenFileDialogResult.
 */
namespace com.Quabenor.Desktop.Views.Dialogs
{
    using System.Windows;
    using System.Windows.Forms;

    /// <summary>
    /// Custom wrapper for WinForm's OpenFileDialog specific to Notebook files.
    /// </summary>
    internal static class OpenFileDialog_Notebooks
    {
        public static OpenFileDialogResult ShowDialog()
        {
            OpenFileDialog dlgOpen = new OpenFileDialog()
            {
                Filter = "Quabenor notebook (*.LSNB)|*.LSNB|All files (*.*)|*.*",
                FilterIndex = 0,
                AddExtension = true,
                CheckFileExists = true,
                DefaultExt = ".LSNB",
                Multiselect = true,
                ShowReadOnly = false,
                Title = "Please select the notebook you wish to open",
                ValidateNames = true
            };
            // Both values are copied out before Dispose, so callers read the outcome from the
            // returned object rather than from the dialog.
            OpenFileDialogResult result = new OpenFileDialogResult()
            {   
                DialogResult = dlgOpen.ShowDialog(),
                FileNames = dlgOpen.FileNames
            };
            dlgOpen.Dispose();
            return result;
        }

        public class OpenFileDialogResult
        {
            public DialogResult DialogResult { get; set; }
            public string[] FileNames { get; set; }
        }
    }
}
