/*
 * Shows a name and an info text for an available update and offers an Update button. Clicking
 * Update sets DialogResult to OK, which closes the modal dialog. Given a pen ID of zero or more,
 * the dialog enables and disables the button as that pen docks and undocks.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using com.Quabenor.Desktop.CustomControls.Dialogs;

namespace com.Quabenor.Desktop.Views.Dialogs
{
    public partial class UpdateAvailableDialog : BaseDialog
    {
        private long _penID;

        public UpdateAvailableDialog(string name, string info, long penID)
        {
            InitializeComponent();
            labelName.Text = name;
            labelInfo .Text = info;
            _penID = penID;
            // A negative pen ID subscribes to no events and leaves the button enabled. The
            // starting state comes from the selected pen; later events change it only for _penID.
            if (_penID > -1)
            {
                Pen.PenService.PenUndocked += new EventHandler<com.Quabenor.Desktop.Pen.PenService.PenUndockedEventArgs>(PenService_PenUndocked);
                Pen.PenService.PenDockedAndVerified += new EventHandler<com.Quabenor.Desktop.Pen.PenService.PenDockedAndVerifiedEventArgs>(PenService_PenDockedAndVerified);
                buttonUpdate.Enabled = com.Quabenor.Desktop.Services.PenSelectorService.IsSelectedPenConnected();
            }
        }

        private void PenService_PenUndocked(object sender, Pen.PenService.PenUndockedEventArgs e)
        {
            if (e.PenID == _penID)
            {
                // Pen events may arrive off the UI thread, so the change is posted to the button's
                // thread.
                if (buttonUpdate.InvokeRequired)
                {
                    buttonUpdate.BeginInvoke((MethodInvoker)delegate { buttonUpdate.Enabled = false; });
                }
                else
                {
                    buttonUpdate.Enabled = false;
                }
            }
        }

        private void PenService_PenDockedAndVerified(object sender, Pen.PenService.PenDockedAndVerifiedEventArgs e)
        {
            if (e.PenID == _penID)
            {
                if (buttonUpdate.InvokeRequired)
                {
                    buttonUpdate.BeginInvoke((MethodInvoker)delegate { buttonUpdate.Enabled = true; });
                }
                else
                {
                    buttonUpdate.Enabled = true;
                }
            }
        }

        private void buttonUpdate_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }
    }
}
