/*
 * Command that uploads the pages currently selected in the notebook-and-page form. It reads the
 * selection when it runs and hands that list to the pencast upload controller.
 */
using System.Collections.Generic;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    public class UploadPages : BasePageSelectionCommand
    {
        /// <summary>
        /// CommandName of command.
        /// </summary>
        public const string CommandName = "UploadPages";

        #region Public methods

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="controls"></param>
        /// <param name="form"></param>
        public UploadPages(object[] controls, NotebookAndPageForm form)
            : base(CommandName, controls, form)

        {
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Handles command execution.
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        protected override object DoExecute(WindowsCommandArguments param)
        {
            // The selection is read fresh on each execution rather than stored, so it always
            // reflects the form at the moment the command runs.
            List<PageModel> pages = NbForm.GetSelectedPages();
            // The list is passed exactly as the form returned it, and null is given for the second
            // argument.
            PencastUploadController.UploadPencast(pages, null);
            return null;
        }

        #endregion Private methods
    }
}
