using System;
using System.Drawing;
using System.Windows.Forms;
using com.Quabenor.Desktop.CustomControls.Dialogs;

namespace com.Quabenor.Desktop.Views.Dialogs
{
    /// <summary>
    /// Printing a printable (dotted) notepad: the printer and the range of pages.
    /// </summary>
    public class DottedPrintDialog : BaseDialog
    {
        private readonly ComboBox _cmbPrinters = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 300 };
        private readonly NumericUpDown _numStart = new NumericUpDown { Minimum = 1 };
        private readonly NumericUpDown _numEnd = new NumericUpDown { Minimum = 1 };

        public int startPage;
        public int endPage;

        public DottedPrintDialog(string notepadName, int numberOfPages)
        {
            Text = notepadName;
            Size = new Size(360, 260);
            _numStart.Maximum = _numEnd.Maximum = Math.Max(1, numberOfPages);
            _numEnd.Value = _numEnd.Maximum;
            AddContentPanel(new Label { Text = "Printer:", AutoSize = true }, _cmbPrinters,
                            new Label { Text = "From page:", AutoSize = true }, _numStart,
                            new Label { Text = "To page:", AutoSize = true }, _numEnd);
            CancelButton = AddDialogButton("Cancel", DialogResult.Cancel);
            AcceptButton = AddDialogButton("Print", DialogResult.OK);
            FormClosing += (sender, e) =>
            {
                startPage = (int)Math.Min(_numStart.Value, _numEnd.Value);
                endPage = (int)Math.Max(_numStart.Value, _numEnd.Value);
            };
        }

        public int SelectedPrinterIndex
        {
            get { return _cmbPrinters.SelectedIndex; }
        }

        public void AddPrinter(string name)
        {
            _cmbPrinters.Items.Add(name);
        }

        public void SelectPrinter(int index)
        {
            if (index >= 0 && index < _cmbPrinters.Items.Count)
            {
                _cmbPrinters.SelectedIndex = index;
            }
        }
    }
}
