using System;
using System.Windows.Forms;

namespace com.Quabenor.Desktop.CustomControls.Dialogs
{
    /// <summary>
    /// A page of a wizard (or of a dialog that swaps panels).
    /// </summary>
    public class BaseDialogPanel : UserControl, IWizardChild
    {
        public event ChildWizardButtonClickedEvent ChildWizardButtonClicked;

        public bool CanFinish { get; set; }

        public virtual void Show(BaseWizard parent)
        {
            if (Parent != parent)
            {
                parent.Controls.Add(this);
            }
            Visible = true;
            BringToFront();
        }

        public void Hide(BaseWizard parent)
        {
            Visible = false;
        }

        public virtual bool ProcessWizardButton(WizardButton button)
        {
            return true;
        }

        protected void DoChildWizardButtonClicked(object buttonEnum, EventArgs args)
        {
            if (ChildWizardButtonClicked != null)
            {
                ChildWizardButtonClicked(buttonEnum, args);
            }
        }
    }
}
