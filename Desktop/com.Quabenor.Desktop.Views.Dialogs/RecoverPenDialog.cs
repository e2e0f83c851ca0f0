/*
 * Modal dialog that asks how to recover a pen and reports the choice through DialogResult. The
 * constructor subscribes to the static PenService.PenStateChanged event, and FormClosing removes
 * that subscription, so the handler runs only while the dialog is open. The OK button swaps which
 * buttons are visible instead of closing. Reload, Get Latest and Cancel close the dialog with
 * Abort, Retry and Cancel, and removal of the matching pen cancels it.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.CustomControls.Dialogs;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Pen;

namespace com.Quabenor.Desktop.Views.Dialogs
{
    public partial class RecoverPenDialog : BaseDialog
    {
        /// <summary>
        /// Each value equals a DialogResult, so a caller can cast the dialog's result to this enum.
        /// </summary>
        public enum RecoverPenDialogResult
        {
            Cancel = DialogResult.Cancel,
            ReloadCurrent = DialogResult.Abort,
            GetLatest = DialogResult.Retry,
            PenUndocked = DialogResult.Ignore,
        }

        private PenModel _penModel;
        private RecoverPenDialogResult _result = RecoverPenDialogResult.Cancel;

        public RecoverPenDialog(PenModel penModel)
        {
            InitializeComponent();

            _penModel = penModel;

            FormClosing += RecoverPenDialog_FormClosing;

            PenService.PenStateChanged += PenService_PenStateChanged;
        }

        private void RecoverPenDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Without this, the static event would keep a reference to the closed dialog and keep
            // calling into it.
            PenService.PenStateChanged -= PenService_PenStateChanged;
        }


        /// <summary>
        /// If we detect that the pen is undocked, close this and
        /// set the DialogResult accordingly.
        /// </summary>
        private void PenService_PenStateChanged(object sender, PenService.PenStateChangedEventArgs e)
        {
            try
            {
                // Acts only when the pen being removed has a database ID equal to this dialog's
                // pen; events for other pens are ignored.
                if ((e.NewState == PenState.Removing)
                    && (_penModel.ID == e.StateSpecificArgs.DatabaseID)
                    && e.StateSpecificArgs.DatabaseID.HasValue)
                {
                    // The event may come from a thread other than the UI thread, so the close is
                    // posted to the form's thread with BeginInvoke.
                    if (InvokeRequired)
                    {
                        MethodInvoker del = delegate
                        {
                            DialogResult = DialogResult.Cancel;
                            Close();
                        };
                        BeginInvoke(del);
                    }
                    else
                    {
                        DialogResult = DialogResult.Cancel;
                        Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogCategory("RecoverPenDialog.PenService_PenStateChanged: " + ex.Message, "EventHandlerException");
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Keeps the dialog open, hiding OK and Get Latest and showing Reload, which closes
            // with Abort.
            buttonOK.Visible = false;
            reloadButton.Visible = true;
            getLatestButton.Visible = false;
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // LinkLabel derives from Label, so the cast succeeds and the link's text is started as
            // a process.
            Label label = sender as Label;
            if (label != null)
                Process.Start(label.Text);
        }

    
        private void reloadButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Abort;
            Close();
        }

        private void getLatestButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Retry;
            Close();
        }

    }
}
