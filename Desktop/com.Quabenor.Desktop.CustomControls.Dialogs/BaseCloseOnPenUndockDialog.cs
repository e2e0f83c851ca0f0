/*
 * Base for dialogs bound to one pen's serial number. Show refuses to open the dialog and returns
 * Cancel when the pen name lookup throws. Otherwise it attaches an undock handler that cancels the
 * dialog when that pen is undocked, and FormClosing detaches the handler again.
 */
using System;
using System.Windows.Forms;
using com.Quabenor.Desktop.Pen;

namespace com.Quabenor.Desktop.CustomControls.Dialogs
{
    /// <summary>
    /// A base dialog for all dialogs that need to close when the pen is undocked
    /// </summary>
    public class BaseCloseOnPenUndockDialog : BaseDialog
    {
        /// <summary>
        /// Serial number of the pen this dialog is bound to, compared against each undock event.
        /// </summary>
        protected string _penSN;

        /// <summary>
        /// Public constructor is disabled.
        /// </summary>
        protected BaseCloseOnPenUndockDialog()
        {
        }

        public new DialogResult Show(Form parentWindow)
        {
            // Hides the single-argument Show so callers have to supply a pen serial number.
            throw new NotSupportedException("Call not supported");
        }

        public DialogResult Show(Form parentWindow, string penSN)
        {
            _penSN = penSN;
            try
            {
                // The returned name is discarded; the call serves only as a check, and any
                // exception aborts before any handler is attached.
                PenService.GetPenNameFromPenSerialNumber(penSN);
            }
            catch
            {
                return DialogResult.Cancel;
            }
            this.FormClosing += BaseCloseOnPenUndockDialog_FormClosing;
            PenService.PenUndocked += PenService_PenUndocked;
            return base.Show(parentWindow);
        }

        void BaseCloseOnPenUndockDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Detaching here stops a closed dialog from reacting to later undock events.
            PenService.PenUndocked -= PenService_PenUndocked;
        }

        void PenService_PenUndocked(object sender, PenService.PenUndockedEventArgs e)
        {
            // Undocking any other pen is ignored.
            if (e.SerialNumber == _penSN)
            {
                // Setting DialogResult ends a modally shown dialog with Cancel, which raises
                // FormClosing and removes the undock handler.
                DialogResult = DialogResult.Cancel;
            }
        }
 
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // btnClose
            //
            btnClose.FlatAppearance.BorderSize = 0;
            btnClose.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(142, 213, 254);
            //
            // BaseCloseOnPenUndockDialog
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(225, 162);
            this.Name = "BaseCloseOnPenUndockDialog";
            this.ResumeLayout(false);
        }

        private void BaseCloseOnPenUndockDialog_Load(object sender, EventArgs e)
        {

        }
    }
}
