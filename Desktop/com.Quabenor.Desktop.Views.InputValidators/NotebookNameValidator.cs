/*
 * Checks a notebook name entry: it must not be empty, must not start or end with spaces, and may
 * be at most 50 characters. Only on final validation is it also checked for a clash with a current
 * notebook's name.
 */
using System.Windows.Forms;
using com.Quabenor.Common.Controls.Dialogs;
using Strings = com.Quabenor.Desktop.Resources.Strings.Strings;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Database.Models;

namespace com.Quabenor.Desktop.Views.InputValidators
{
    public class NotebookNameValidator : BaseValidator
    {
        public override void Initialize(Control controlToValidate, Control messageControl)
        {
            MessagePrefix = Strings.NOTEBOOK_NAME_VALIDATORPREFIX;
            base.Initialize(controlToValidate, messageControl);
            // Set after base.Initialize, so 50 is the limit in effect afterwards.
            MaxChars = 50;
        }

        protected override bool Validate(bool validatingOnKeypress)
        {
            // EntryNotEmpty Validation
            if (!ValidateEntryNotEmpty(validatingOnKeypress)) { return false; }

            // EntryNotSurroundedBySpaces Validation
            if (!ValidateEntryNotSurroundedBySpaces(validatingOnKeypress)) { return false; }

            // only if FINISH is pressed, dup check.
            if (!validatingOnKeypress)
            {
                // NotebookNameExists
                NotebookTable notebookTable = NotebookTable.CreateInstance();
                // The database lookup runs only when validation is not triggered by a keypress.
                // Only notebooks in the Current state are checked, so names held by notebooks in
                // other states do not block this one.
                if (notebookTable.NotebookNameExists(_controlToValidate.Text, null, NotebookModel.NotebookState.Current))
                {
                    ShowErrorMessage(Strings.VALIDATOR_NOTEBOOKNAME_UNIQUEERROR);
                    return false;
                }

            }

            return true;
        }
    }
}
