namespace com.Quabenor.Desktop.Views.InputValidators
{
    using com.Quabenor.Common.Controls.Dialogs;

    /// <summary>
    /// Validator for a smartpen name entered.
    /// </summary>
    public class PenNameValidator : BaseValidator
    {
        public override void Initialize(System.Windows.Forms.Control controlToValidate, System.Windows.Forms.Control messageControl)
        {
            MessagePrefix = "Smartpen name ";
            base.Initialize(controlToValidate, messageControl);
        }

        protected override bool Validate(bool validatingOnKeypress)
        {
            return ValidateEntryNotEmpty(validatingOnKeypress) && ValidateEntryNotSurroundedBySpaces(validatingOnKeypress);
        }
    }
}
