/*
 * Defines the wizard buttons and the contract a wizard page implements so a BaseWizard can show
 * it, hide it and pass it button presses.
 */
using System;

namespace com.Quabenor.Desktop.CustomControls.Dialogs
{
    public enum WizardButton
    {
        Previous = 0,
        Next = 1,
        Finish = 2,
        Cancel = 3,
        None = 4
    }

    /// <summary>
    /// The button argument is typed as object, so handlers must cast it to WizardButton.
    /// </summary>
    public delegate void ChildWizardButtonClickedEvent(object buttonEnum, EventArgs args);

    public interface IWizardChild
    {
        string Name { get; }

        void Show(BaseWizard parent);

        void Hide(BaseWizard parent);

        event ChildWizardButtonClickedEvent ChildWizardButtonClicked;
        
        bool ProcessWizardButton(WizardButton button);
    }
}
