using System.Windows.Forms;

namespace com.Quabenor.Common.Controls.Dialogs
{
    public interface IInputValidator
    {
        void Initialize(Control controlToValidate, Control messageControl);
    }
}
