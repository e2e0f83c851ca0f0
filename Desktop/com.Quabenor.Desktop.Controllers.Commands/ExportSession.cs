/*
 * Command registered as "ExportSession" on the recordings view selection. Executing it returns
 * true and does no other work, so any effect comes from the base command class alone.
 */
using System.Windows.Forms;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Engine.TableManagers;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Utilities.FileSystem;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    public class ExportSession : BaseRecordingsViewSelectionCommand
    {
        #region Static Members

        // Commands
        public const string CommandName = "ExportSession";

        // Constructor
        public ExportSession(object[] controls, RecordingsForm mainForm)
            : base(CommandName, controls, mainForm, true)
        {
        }

        // Methods
        protected override object DoExecute(WindowsCommandArguments param)
        {
            // True is returned whatever the selection holds, including an empty one.
            return true;
        }
        #endregion
    }
}
