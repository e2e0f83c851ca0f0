/*
 * Opens a new ShowDatabasesForm window each time the command runs and returns null. The command
 * always reports itself as executable, so no selection or state disables it.
 */
using System;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views.Dialogs;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    public class DebugShowDatabases : WindowsCommand
    {
        #region Constants

        public const String CommandName = "DebugShowDatabases";

        #endregion

        #region Constructors and Destructors

        public DebugShowDatabases(Object[] controls)
            : base(CommandName, controls)
        {
        }

        #endregion

        #region Methods

        protected override Object DoExecute(WindowsCommandArguments param)
        {
            var f = new ShowDatabasesForm();

            // Show is modeless, so execution returns at once without waiting for the form to
            // close.
            f.Show();

            return null;
        }

        public override Boolean CalculateCanExecute()
        {
            return true;
        }

        #endregion
    }
}
