/*
 * Command that always reports itself as executable and, when run, opens the debug user settings
 * form as a modal dialog owned by the main form given at construction.
 */
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    public class ShowDebugUserSettings : WindowsCommand
    {
        public const string CommandName = "ShowDebugUserSettings";

        private MainForm _mainForm;

        public ShowDebugUserSettings(object[] controls, MainForm mainForm)
            : base(CommandName, controls)
        {
            _mainForm = mainForm;
        }

        protected override object DoExecute(WindowsCommandArguments param)
        {
            DesktopSettings.DebugUserSettingsForm form = new DesktopSettings.DebugUserSettingsForm(this._mainForm);
            // ShowDialog blocks until the form is closed, and the command returns null because
            // there is no result to hand back.
            form.ShowDialog(_mainForm);
            return null;
        }

        public override bool CalculateCanExecute()
        {
            return true;
        }
    }
}
