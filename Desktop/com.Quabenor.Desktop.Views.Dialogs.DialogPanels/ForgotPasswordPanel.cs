/*
 * Collects an email for a password reset and checks it with an EmailValidator tied to the text box
 * and its error label; wizard buttons and the panel's own button pass only when the visible
 * controls validate.
 */
using System;
using System.Windows.Forms;
using com.Quabenor.Desktop.CustomControls.Dialogs;
using com.Quabenor.Desktop.Updates;
using com.Quabenor.Desktop.Views.InputValidators;
using com.Quabenor.Desktop.WebServices;
using com.Quabenor.Common.Controls.UI;

namespace com.Quabenor.Desktop.Views.Dialogs.DialogPanels
{
  public partial class ForgotPasswordPanel : BaseDialogPanel
  {
     private readonly EmailValidator _emailValidator = 
     new EmailValidator();

    public ForgotPasswordPanel()
    {
      InitializeComponent();

      // Must follow InitializeComponent, which creates txtEmail and lblEmailError.
      _emailValidator.Initialize(txtEmail, lblEmailError);
    }

    public override bool ProcessWizardButton(WizardButton button)
    {
      // Go back to login panel
      if (button == WizardButton.Cancel ||
          button == WizardButton.None)
      {
        // Cancel and None skip validation, so an invalid email never blocks leaving.
        return true;
      }

      if (ValidateChildren(ValidationConstraints.Visible))
      {
        return true;
      }
      return false;
    }

    private void btnForgotPassword_Click(object sender, EventArgs e)
    {
      // Uses the same visible-control check as ProcessWizardButton before passing the click on.
      if (ValidateChildren(ValidationConstraints.Visible))
      {
        //Trigger the forgot password action by passing it to parent
        DoChildWizardButtonClicked(this, e);
      }
    }
 

  }
}
