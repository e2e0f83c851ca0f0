using System.Windows.Forms;

namespace com.Quabenor.Common.Controls.Dialogs
{
    /// <summary>
    /// Checks the text of a control as it is typed and when the form validates its children; the error shows in a message control.
    /// </summary>
    public abstract class BaseValidator : IInputValidator
    {
        public delegate bool BeforeValidationCompleteEvent(ref string message, bool validatingOnKeypress);

        public event BeforeValidationCompleteEvent BeforeValidationComplete;

        protected Control _controlToValidate;
        private Control _messageControl;

        public string MessagePrefix { get; set; }

        public string AllowedCharacters { get; set; }

        public int MaxChars { get; set; }

        public virtual void Initialize(Control controlToValidate, Control messageControl)
        {
            _controlToValidate = controlToValidate;
            _messageControl = messageControl;
            controlToValidate.TextChanged += (sender, e) => Check(true);
            controlToValidate.Validating += (sender, e) => e.Cancel = controlToValidate.Enabled && !Check(false); // a field that is off (the login's confirm box) holds nothing to check
        }

        private bool Check(bool validatingOnKeypress)
        {
            _messageControl.Text = string.Empty;
            string text = _controlToValidate.Text;
            if (MaxChars > 0 && text.Length > MaxChars)
            {
                ShowErrorMessage(string.Format("must be {0} characters or fewer.", MaxChars));
                return false;
            }
            if (AllowedCharacters != null)
            {
                foreach (char c in text)
                {
                    if (AllowedCharacters.IndexOf(c) < 0)
                    {
                        ShowErrorMessage(string.Format("may not contain '{0}'.", c));
                        return false;
                    }
                }
            }
            if (!Validate(validatingOnKeypress))
            {
                return false;
            }
            string message = null;
            if (BeforeValidationComplete != null && !BeforeValidationComplete(ref message, validatingOnKeypress))
            {
                _messageControl.Text = message;
                return false;
            }
            return true;
        }

        protected abstract bool Validate(bool validatingOnKeypress);

        protected bool ValidateEntryNotEmpty(bool validatingOnKeypress)
        {
            if (_controlToValidate.Text.Length > 0)
            {
                return true;
            }
            if (!validatingOnKeypress)
            {
                ShowErrorMessage("cannot be empty.");
            }
            return false;
        }

        protected bool ValidateEntryNotSurroundedBySpaces(bool validatingOnKeypress)
        {
            if (_controlToValidate.Text == _controlToValidate.Text.Trim())
            {
                return true;
            }
            ShowErrorMessage("cannot start or end with a space.");
            return false;
        }

        protected void ShowErrorMessage(string message)
        {
            _messageControl.Text = MessagePrefix + message;
        }
    }
}
