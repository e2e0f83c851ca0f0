using com.Quabenor.Common.Controls;
using com.Quabenor.Common.Controls.Dialogs;
using System.Windows.Forms;

namespace com.Quabenor.Desktop.Views.InputValidators
{
    public class PencastNameValidator:BaseValidator
    {
        /// <summary>
        /// Initializes the validator
        /// </summary>
        public override void Initialize(Control controlToValidate, Control messageControl)
        {
            MessagePrefix = "Pencast name ";
            base.Initialize(controlToValidate, messageControl);
            // Assigned after base.Initialize, so this 50-character limit replaces any value the
            // base call sets.
            MaxChars = 50;
        }

  
        /// <summary>
        /// Validates the current input based on type of validator
        /// </summary>
        protected override bool Validate(bool validatingOnKeypress)
        {
            /*            don't allow empty string */
            if (!ValidateEntryNotEmpty(validatingOnKeypress))
            {
                return false;
            }

            // Runs only once the name is non-empty; the first failing check returns false and
            // skips later checks.
            if (!ValidateEntryNotSurroundedBySpaces(validatingOnKeypress))
            {
                return false;
            }
           
            return true;
        }

    }
}
