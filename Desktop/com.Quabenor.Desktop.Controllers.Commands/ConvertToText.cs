/*
 * Declares the ConvertToText page-selection command, built from a notebook-and-page form and its
 * controls; executing it does no work and returns null, and its enablement logic is inherited from
 * the base class.
 */
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;
using com.Quabenor.Desktop.Pen;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    /// <summary>
    /// ConvertToText command class
    /// </summary>
    public class ConvertToText: BasePageSelectionCommand
    {
        /// <summary>
        /// Name handed to the base constructor to identify this command.
        /// </summary>
        public const string CommandName = "ConvertToText";

        public ConvertToText(object[] controls, NotebookAndPageForm form)
            : base(CommandName, controls, form)
        {
        }

        protected override object DoExecute(WindowsCommandArguments param)
        {
            return null;
        }

    }
}
