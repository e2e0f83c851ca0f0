using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using com.Quabenor.Desktop.CustomControls.Dialogs;

namespace com.Quabenor.Desktop.Views.Dialogs
{
    /// <summary>
    /// Printing pages on plain paper: the printer, and whether to print the page backgrounds.
    /// </summary>
    public class NonDottedPrintDialog : BaseDialog
    {
        private readonly Label _lblNotebook = new Label { AutoSize = true };
        private readonly Label _lblPages = new Label { AutoSize = true };
        private readonly ComboBox _cmbPrinters = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 300 };
        private readonly CheckBox _chkBackground = new CheckBox { Text = "Print page backgrounds", AutoSize = true };
        private PrinterSettings _printerSettings;

        public NonDottedPrintDialog()
        {
            Text = "Print";
            Size = new Size(360, 240);
            foreach (string printer in PrinterSettings.InstalledPrinters)
            {
                _cmbPrinters.Items.Add(printer);
            }
            AddContentPanel(_lblNotebook, _lblPages, new Label { Text = "Printer:", AutoSize = true }, _cmbPrinters, _chkBackground);
            CancelButton = AddDialogButton("Cancel", DialogResult.Cancel);
            AcceptButton = AddDialogButton("Print", DialogResult.OK);
            FormClosing += (sender, e) =>
            {
                if (_cmbPrinters.SelectedItem != null)
                {
                    _printerSettings.PrinterName = (string)_cmbPrinters.SelectedItem;
                }
            };
        }

        public string NotebookName
        {
            get { return _lblNotebook.Text; }
            set { _lblNotebook.Text = value; }
        }

        public string Pages
        {
            get { return _lblPages.Text; }
            set { _lblPages.Text = value; }
        }

        public bool WithBackground
        {
            get { return _chkBackground.Checked; }
        }

        public PrinterSettings PrinterSettings
        {
            get { return _printerSettings; }
            set
            {
                _printerSettings = value;
                _cmbPrinters.SelectedItem = value.PrinterName;
            }
        }
    }
}
