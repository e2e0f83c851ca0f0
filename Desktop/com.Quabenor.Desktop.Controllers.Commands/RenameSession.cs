/*
 * Renames the selected session by handing the whole task to the recordings form's
 * RenameSelectedSession; DoExecute returns true once that call finishes.
 */
#region Namespaces

using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Utilities.Commands;
using System.Resources;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;
using com.Quabenor.Desktop.Database.Tables;

#endregion

namespace com.Quabenor.Desktop.Controllers.Commands
{
	/// <summary>
	/// RenameSession
	/// 
	/// Command to rename a user session.
	/// </summary>
	public class RenameSession : BaseRecordingsViewSelectionCommand
	{
		public const string CommandName = "RenameSession";


		public RenameSession(object[] controls, RecordingsForm mainForm)
            : base(CommandName, controls, mainForm, true)
		{
		}

		override protected object DoExecute(WindowsCommandArguments param)
        {
            RenameSessionFunc();            
            return true;
        }

        private void RenameSessionFunc()
        {
            // The choice of session and the rename itself happen in the form; this command adds no
            // checks of its own.
            RecordingsForm.RenameSelectedSession();
        }
	}
}
