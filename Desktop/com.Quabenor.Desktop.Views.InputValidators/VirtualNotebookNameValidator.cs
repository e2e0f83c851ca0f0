namespace com.Quabenor.Desktop.Views.InputValidators
{
    using com.Quabenor.Common.Controls.Dialogs;
    using com.Quabenor.Desktop.Database.Models;
    using com.Quabenor.Desktop.Database.Tables;
    using State = com.Quabenor.Desktop.Database.Models.NotebookModel.NotebookState;

    using com.Quabenor.Desktop.Resources.Strings;

    using Strings = com.Quabenor.Desktop.Resources.Strings.Strings;

    public class VirtualNotebookNameValidator : BaseValidator
    {
        /// <summary>
        /// Initializes this object with the given control to validate and control for showing error messages
        /// </summary>
        /// <param name="controlToValidate">Control containing the string to validate</param>
        /// <param name="messageControl">Control used to show error messages</param>
        public override void Initialize( System.Windows.Forms.Control controlToValidate, System.Windows.Forms.Control messageControl )
        {
            this.MessagePrefix = Strings.VIRTUAL_NOTEBOOK_NAMEVALIDATOR_ERROR;
            base.Initialize( controlToValidate, messageControl );
            this.MaxChars = 50;
        }

        /// <summary>
        /// Validates the specified value for emptiness, surrounding spaces and uniqueness.
        /// </summary>
        /// <returns>True if valid; otherwise false</returns>
        protected override bool Validate( bool validatingOnKeypress )
        {
            // Check that the control is not empty
            if ( ! ValidateEntryNotEmpty( validatingOnKeypress ) )
            {
                return false;
            }

            // Validate the string is not surrounded by spaces
            if ( ! ValidateEntryNotSurroundedBySpaces( validatingOnKeypress ) )
            {
                return false;
            }

            if ( ! validatingOnKeypress )
            {
                NotebookTable notebookTable = NotebookTable.CreateInstance();
                if ( notebookTable.NotebookNameExists( _controlToValidate.Text, null, NotebookModel.NotebookState.Current ) )
                {
                    ShowErrorMessage( Strings.VALIDATOR_NOTEBOOKNAME_UNIQUEERROR );
                    return false;
                }
            }

            return true;
        }
    }
}
