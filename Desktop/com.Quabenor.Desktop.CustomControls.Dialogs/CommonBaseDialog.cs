/*
 * Shows a dialog for one pen and closes it with Cancel when that pen is docked and verified. Show
 * records the pen ID, refuses unknown or already connected pens, then subscribes to the docking
 * event and unsubscribes when the form closes.
 */
using System;
using System.Windows.Forms;

using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Pen;

namespace com.Quabenor.Desktop.CustomControls.Dialogs
{
    public class BaseCloseOnPenDockDialog : com.Quabenor.Desktop.CustomControls.Dialogs.BaseDialog
    {
        protected long _penID = 0;

        protected BaseCloseOnPenDockDialog()
        {

        }

        /// <summary>
        /// Hides the base Show so that callers must pass a pen ID; this overload always throws.
        /// </summary>
        public new DialogResult Show(Form parentWindow)
        {
            throw new NotSupportedException("Call not supported");
        }


        public DialogResult Show(Form parentWindow, long penID)
        {
            _penID = penID;

            // Returning Cancel here and below happens before any handler is attached, so nothing
            // needs removing.
            if (PenTable.CreateInstance().GetRow(penID) == null)
            {
                return DialogResult.Cancel;
            }

            if (PenService.GetPenConnected(penID) == true)
            {
                return DialogResult.Cancel;
            }
            FormClosing += new FormClosingEventHandler(BaseCloseOnPenDockDialog_FormClosing);
            // Handler on a static event, removed in FormClosing.
            PenService.PenDockedAndVerified += new EventHandler<PenService.PenDockedAndVerifiedEventArgs>(PenService_PenDockedAndVerified);
            return base.Show(parentWindow);
        }

        void PenService_PenDockedAndVerified(object sender, PenService.PenDockedAndVerifiedEventArgs e)
        {
            // Docking of other pens is ignored.
            if (e.PenID == _penID)
            {
                DialogResult = DialogResult.Cancel;
            }
        }

        void BaseCloseOnPenDockDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            PenService.PenDockedAndVerified -= PenService_PenDockedAndVerified;
        }


        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.FlatAppearance.BorderSize = 0;
            this.btnClose.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(142)))), ((int)(((byte)(213)))), ((int)(((byte)(254)))));
            // 
            // BaseCloseOnPenUndockDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(225, 162);
            this.Name = "BaseCloseOnPenUndockDialog";
            this.ResumeLayout(false);

        }

        #endregion

        private void BaseCloseOnPenDockDialog_Load(object sender, EventArgs e)
        {

        }
    }
}
