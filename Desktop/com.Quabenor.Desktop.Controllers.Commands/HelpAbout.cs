/*
 * Opens the About dialog as a modal window owned by the main form supplied at construction; the
 * command can always run and returns no result.
 */
#region Namespaces

using com.Quabenor.Desktop.Utilities.Commands;
using System.Windows.Forms;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Utilities;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;

#endregion

namespace com.Quabenor.Desktop.Controllers.Commands
{
	/// <summary>
	/// HelpAbout
	/// </summary>
    public class HelpAbout : WindowsCommand
    {
		public const string CommandName = "HelpAbout";

		private MainForm _mainForm;

		public HelpAbout(object[] controls, MainForm mainForm)
			: base(CommandName, controls)
		{
			this._mainForm = mainForm;
		}

        override protected object DoExecute(WindowsCommandArguments param)
        {
			AboutDialog MyDialog = new AboutDialog();
			// Show the about dialog centered over the mainform
			MyDialog.StartPosition = FormStartPosition.CenterParent;
			// ShowDialog blocks until the user closes the dialog, and passing the main form makes
			// it the owner that CenterParent centers over.
			MyDialog.ShowDialog(_mainForm);

            return null;
        }

        public override bool CalculateCanExecute()
        {
            return true;
        }
	}
}
