/*
 * Lets a user log in with an existing account or create a new one, collecting an email, a password
 * and, for a new account, a password confirmation. Both constructors build the controls, then pair
 * three validators with their text boxes and error labels and add extra checks through
 * BeforeValidationComplete callbacks. Switching the new-account radio button enables the confirm
 * field, disables forgot-password and passes Create or Login to DoChildWizardButtonClicked.
 * Forgot-password clicks go the same way, and ProcessWizardButton runs validation before moving
 * forward.
 */
using System;
using System.Windows.Forms;
using com.Quabenor.Common.Controls.Dialogs;
using com.Quabenor.Desktop.CustomControls.Dialogs;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Views.InputValidators;

namespace com.Quabenor.Desktop.Views.Dialogs.DialogPanels
{
    internal partial class UserAccountLoginPanel : BaseDialogPanel
    {
        private readonly PasswordValidator _passwordValidator = new PasswordValidator();
        private readonly EmailValidator _emailValidator = new EmailValidator();
        /// <summary>
        /// A separate PasswordValidator on the confirm field, so it has its own message prefix and
        /// its own match check.
        /// </summary>
        private readonly PasswordValidator _confirmValidator = new PasswordValidator();

        public bool CreatingAccount
        {
            // rbExisting starts checked, so this is false until the user picks the new-account
            // option.
            get { return (rbNew.Checked); }
        }

        public enum UserAccountLoginButtons
        {
            ForgotPassword,
            Create,
            Login,
            SendForgotPassword
        };

        /// <summary>
        /// Text reads and writes the message label instead of the panel's own caption.
        /// </summary>
        public override string Text
        {
            get { return lblMessage.Text; }
            set { lblMessage.Text = value; }
        }

        private void InitializeControl(string userEmail)
        {
            btnForgotPassword.AutoValidate = AutoValidate.EnablePreventFocusChange;
            panel1.BorderStyle = BorderStyle.FixedSingle;
            // With the panel's AutoValidate disabled, leaving a field does not validate it, so
            // validation happens mainly through ValidateChildren in ProcessWizardButton.
            this.AutoValidate = AutoValidate.Disable;

            _passwordValidator.Initialize(txtPassword, lblPasswordError);
            _confirmValidator.Initialize(txtConfirm, lblConfirmError);
            _emailValidator.Initialize(txtEmail, lblEmailError);
            // The trailing space is for prefixing messages; the mismatch message lowercases and
            // trims it again.
            _confirmValidator.MessagePrefix = Strings.LOGIN_CONFIRMPASSWORDFIELD + " ";

            _passwordValidator.BeforeValidationComplete += new BaseValidator.BeforeValidationCompleteEvent(PasswordValidator_BeforeValidationComplete);
            _confirmValidator.BeforeValidationComplete += new BaseValidator.BeforeValidationCompleteEvent(ConfirmValidator_BeforeValidationComplete);

            // The parameterless constructor passes null here, which leaves the email box empty.
            txtEmail.Text = userEmail;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public UserAccountLoginPanel()
        {
            InitializeComponent();
            InitializeControl(null);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public UserAccountLoginPanel(string userEmail)
        {
            InitializeComponent();
            InitializeControl(userEmail);
        }

        private bool ConfirmValidator_BeforeValidationComplete(ref string message, bool validatingOnKeypress)
        {
            // Only checked while the confirm box is enabled, that is in new-account mode; when
            // logging in, leftover confirm text is ignored.
            if (txtConfirm.Enabled && !txtConfirm.Text.Equals(txtPassword.Text))
            {
                //Check if the two passwords match
                message = String.Format(Strings.LOGIN_PASSWORDANDCONFIRMDONOTMATCH,
                             _passwordValidator.MessagePrefix,
                             _confirmValidator.MessagePrefix.ToLower().Trim());
                return false;
            }
            return true;
        }

        private bool PasswordValidator_BeforeValidationComplete(ref string message, bool validatingOnKeypress)
        {
            if (txtEmail.Text.ToUpper().Equals(txtPassword.Text.ToUpper()))
            {
                //Make sure password is not the same as email address
                message = String.Format(Strings.LOGIN_PASSWORDNOTSAMEASEMAIL,
                                        _passwordValidator.MessagePrefix);
                return false;
            }
            return true;
        }

        #region event handler

        private void rbNew_CheckedChanged(object sender, EventArgs e)
        {
            txtConfirm.Enabled = rbNew.Checked;
            lblConfirmPassword.Enabled = txtConfirm.Enabled;
            // Forgot-password makes sense only for an existing account, so it is disabled while
            // creating one.
            btnForgotPassword.Enabled = !rbNew.Checked;

            if (rbNew.Checked)
                DoChildWizardButtonClicked(UserAccountLoginButtons.Create, e);
            else
                DoChildWizardButtonClicked(UserAccountLoginButtons.Login, e);

            // Focus returns to the email box after each switch, so entry restarts from the top.
            txtEmail.Focus();
        }

        #endregion

        /// <summary>
        /// Handle wizard button
        /// </summary>
        public override bool ProcessWizardButton(WizardButton button)
        {
            // Going back or cancelling skips validation, so the user can leave with incomplete
            // input.
            if (button == WizardButton.Cancel || button == WizardButton.Previous)
                return true;

            //Verify contents and return if valid.
            if (this.ValidateChildren(ValidationConstraints.Visible))
                return true;

            //If we didn't return already, we failed validation.  The control handling the failed validation shows the message itself
            return false;
        }

        private void btnForgotPassword_Click(object sender, EventArgs e)
        {
            // The panel raises the ForgotPassword request itself and does not validate the fields
            // first.
            DoChildWizardButtonClicked(UserAccountLoginButtons.ForgotPassword, e);
        }
    }
}
