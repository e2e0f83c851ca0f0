namespace com.Quabenor.Desktop.Views.InputValidators
{
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    using com.Quabenor.Common.Controls.Dialogs;

    using Strings = com.Quabenor.Desktop.Resources.Strings.Strings;

    /// <summary>
    /// Validator for an e-mail address entered.
    /// </summary>
    public class EmailValidator : BaseValidator
    {
        public override void Initialize(Control controlToValidate, Control messageControl)
        {
            MessagePrefix = Strings.EMAIL_INVALID_PREFIX;
            base.Initialize(controlToValidate, messageControl);
        }

        protected override bool Validate(bool validatingOnKeypress)
        {
            if (!ValidateEntryNotEmpty(validatingOnKeypress))
            {
                return false;
            }
            if (!validatingOnKeypress && !Regex.IsMatch(_controlToValidate.Text, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
            {
                ShowErrorMessage(Strings.EMAIL_INVALID_ERROR_MESSAGE);
                return false;
            }
            return true;
        }
    }
}
