using System;
using System.Windows.Forms;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;
using com.Quabenor.Desktop.Graphics;
using com.Quabenor.Desktop.Database.Engine.Models;
using static com.Quabenor.Desktop.Views.Dialogs.InputBox;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    /// <summary>
    /// CreateVirtualNotebook command class
    /// </summary>
    class CreateVirtualNotebook : WindowsCommand
    {
        public const string CommandName = "CreateVirtualNotebook";

        private MainForm _mainForm;

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateVirtualNotebook"/> class.
        /// Create a virtual notebook.
        /// </summary>
        /// <param name="controls">The controls.</param>
        /// <param name="mainForm">The main form.</param>
        public CreateVirtualNotebook(object[] controls, MainForm mainForm)
            : base(CommandName, controls)
        {
            _mainForm = mainForm;
        }

        /// <summary>
        /// Creates the new virtual notebook.
        /// </summary>
        public long? CreateNewVirtualNotebook()
        {
            // Get a notebook name.
            InputBoxDialogResult idr = VirtualNotebookNameDialog.Show(_mainForm);

            if (idr.DialogResult == DialogResult.OK)
            {
                // Create the notebook
                NotebookModel nb = NotebookTable.CreateInstance().CreateRow();
                nb.Name = idr.Text;
                nb.State = NotebookModel.NotebookState.Custom;
                nb.GUID = Guid.NewGuid().ToString();
                NotebookTable.CreateInstance().UpdateItem(nb);
                return nb.ID;
            }

            return null;
        }

        /// <summary>
        /// Execute the DoExecute function of the command.
        /// </summary>
        protected override object DoExecute(WindowsCommandArguments param)
        {
            return CreateNewVirtualNotebook();
        }

        /// <summary>
        /// A virtual notebook can always be created.
        /// </summary>
        public override bool CalculateCanExecute()
        {
            return true;
        }

    }
}
