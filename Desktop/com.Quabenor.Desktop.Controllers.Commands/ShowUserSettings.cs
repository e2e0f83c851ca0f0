/*
 * Opens the user settings form as a modal dialog owned by the main form. The command is always
 * enabled and returns null once the dialog closes, whatever the user chose.
 */
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    public class ShowUserSettings : WindowsCommand
    {
        // Commands
        public const string CommandName = "ShowUserSettings";

        // Member Variables
        private MainForm _mainForm;

        // Construction
        public ShowUserSettings(object[] controls, MainForm mainForm) 
            : base(CommandName, controls)
        {
            _mainForm = mainForm;
        }

        // Methods
        protected override object DoExecute(WindowsCommandArguments param)
        {
            // Show the form
            UserSettingsForm usf = new UserSettingsForm();
            // ShowDialog blocks until the form closes. Passing the main form as owner ties the
            // dialog to that window.
            usf.ShowDialog(_mainForm);

            return null;
        }
        public override bool CalculateCanExecute()
        {
            return true;
        }

    }
}
