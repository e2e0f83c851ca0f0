/*
 * Checks a password field in three steps and stops at the first failure: the field must not be
 * empty, must hold at least four characters, and must not begin with a space. Each failure moves
 * focus back to the field and returns false.
 */
namespace com.Quabenor.Desktop.Views.InputValidators
{
    using System;
    using System.Windows.Forms;

    using com.Quabenor.Common.Controls.Dialogs;
    using com.Quabenor.Desktop.Resources.Strings;

    using Strings = com.Quabenor.Desktop.Resources.Strings.Strings;

    /// <summary>
    /// Validator for password value entered.
    /// </summary>
    public class PasswordValidator : BaseValidator
    {
        #region Public Methods

        public override void Initialize(Control controlToValidate, Control messageControl)
        {
            // The prefix and allowed characters are set before base.Initialize runs, so they are
            // already in place during the base setup.
            this.MessagePrefix = Strings.PASSWORD_ERROR_PREFIX;
            this.AllowedCharacters = Strings.PASSWORD_ALLOWED_CHARS;
            base.Initialize(controlToValidate, messageControl);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Validate password entered.
        /// </summary>
        /// <param name="validatingOnKeypress">
        /// The validating On Keypress.
        /// </param>
        protected override bool Validate(Boolean validatingOnKeypress)
        {
            if (!this.ValidateEntryNotEmpty(validatingOnKeypress))
            {
                this._controlToValidate.Focus();
                return false;
            }

            // For example, "abc" fails here, while " abcd" passes this check with five characters
            // but is rejected by the next one.
            if (this._controlToValidate.Text.Length < 4)
            {
                ShowErrorMessage(Strings.PASSWORD_ATLEAST4CHARS);
                this._controlToValidate.Focus();
                return false;
            }

            if (this._controlToValidate.Text.StartsWith(" "))
            {
                ShowErrorMessage(Strings.PASSWORD_CANNOTSTART_SPACE);
                this._controlToValidate.Focus();
                return false;
            }

            return true;
        }
        
        #endregion
    }
}
