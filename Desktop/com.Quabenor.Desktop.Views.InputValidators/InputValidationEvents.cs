/*
 * Declares callbacks for reporting invalid input with a message and reporting valid input.
 */
using System;
using System.Windows.Forms;
using com.Quabenor.Common.Debugging.Logging;

namespace com.Quabenor.Desktop.Views.InputValidators
{
    public delegate void InputInvalidEvent(String message);
    public delegate void InputValidEvent();
}
