/*
 * An input box that cancels itself when the pen with a given serial number is undocked. The
 * constructor subscribes to the static PenService.PenUndocked event and unsubscribes when the form
 * closes, so the static event stops calling into a closed dialog. The public Show overloads build
 * the box, apply the caller's options, show it with or without a lock handle, and return the
 * dialog result together with the edited text.
 */
using com.Quabenor.Common.Controls.Dialogs;
using com.Quabenor.Desktop.Pen;
using System;
using System.Windows.Forms;
using static com.Quabenor.Desktop.Utilities.Windows.DialogManager;

namespace com.Quabenor.Desktop.Views.Dialogs
{
    public class CloseOnPenUndockInputBox : InputBox
    {
        private string _penSN;

        protected CloseOnPenUndockInputBox(string penSN, IInputValidator validator)
            : base(validator)
        {
            _penSN = penSN;
            this.FormClosing += new FormClosingEventHandler(CloseOnPenUndockInputBox_FormClosing);
            PenService.PenUndocked += new EventHandler<PenService.PenUndockedEventArgs>(PenService_PenUndocked);
        }

        void PenService_PenUndocked(object sender, PenService.PenUndockedEventArgs e)
        {
            // Undocking any other pen is ignored.
            if (e.SerialNumber == _penSN)
            {
                // Setting DialogResult on a modally shown form closes it, so the box ends as if
                // the user had pressed Cancel.
                DialogResult = DialogResult.Cancel;
            }
        }

        void CloseOnPenUndockInputBox_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A new delegate for the same instance and method compares equal to the one added in
            // the constructor, so this removes it.
            PenService.PenUndocked -= new System.EventHandler<PenService.PenUndockedEventArgs>(PenService_PenUndocked);
        }

        public static InputBoxDialogResult Show(string penSN, string message, string editLabel, bool showCancel, Form parentWindow, 
            IInputValidator validator, string initialValue, string title)
        {
            // Passing a null lock handle makes the other overload take the plain Show path.
            return Show(penSN, message, editLabel, showCancel, parentWindow, validator, initialValue, null, title);
        }

        public static InputBoxDialogResult Show(string penSN, string message, string editLabel, bool showCancel, Form parentWindow, IInputValidator validator,
            string initialValue, LockHandle lockHandle, string title)
        {
            var inputBox = new CloseOnPenUndockInputBox(penSN, validator);
            inputBox.btnCancel.Visible = showCancel;
            inputBox.txtEditBox.Text = initialValue;
            // Without a Cancel button the title-bar close box is hidden as well, so the user can't
            // dismiss the box except through the remaining buttons.
            inputBox.ControlBox = showCancel;
            inputBox.Text = title;
            
            inputBox.ShowMessage(message, editLabel);
            
            DialogResult res;
            if (lockHandle != null)
            {
                res = inputBox.Show(parentWindow, lockHandle);
            }
            else
            {
                res = inputBox.Show(parentWindow);
            }
            // The text is read after the dialog ends and is returned even when the result is
            // Cancel, including a cancel caused by undocking.
            return new InputBoxDialogResult(res, inputBox.txtEditBox.Text);
        }

        private static InputBoxDialogResult Show(string message, string editLabel, bool showCancel, Form parentWindow, IInputValidator validator,
            string initialValue, string title)
        {
            return null;
        }

        private static InputBoxDialogResult Show(string message, string editLabel, bool showCancel, Form parentWindow, IInputValidator validator,
            string initialValue, LockHandle lockHandle, string title)
        {
            return null;
        }
    }
}
