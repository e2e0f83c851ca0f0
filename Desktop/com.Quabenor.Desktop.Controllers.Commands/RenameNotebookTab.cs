/*
 * Renames the notebook behind the selected notebooks tab item. It reads the row id from the item's
 * Tag and loads that row from NotebookTable. It then shows an input box prefilled with the current
 * name and checked by NotebookNameValidator. Only on OK does it write the new name back to the
 * table. The command returns false only when the row is missing, and true otherwise, even when the
 * user cancels.
 */
using System.Windows.Forms;
using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Engine.TableManagers;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Views.InputValidators;
using com.Quabenor.Desktop.Views.Dialogs;
using static com.Quabenor.Desktop.Views.Dialogs.InputBox;
using com.Quabenor.Desktop.Utilities;


namespace com.Quabenor.Desktop.Controllers.Commands
{
    public class RenameNotebook : WindowsTabCommand
    {
        // --- public fields ---
        public const string CommandName = "RenameNotebook";

        // --- constructors ---

        public RenameNotebook( object[] controls,
                               NotebookAndPageForm nbForm,
                               CollapsibleListView notebookLibraryList)
            : base(CommandName, controls, nbForm, notebookLibraryList, NotebookAndPageForm.TabPages.Notebooks)
        {
        }

        protected override object DoExecute(WindowsCommandArguments param)
        {
            // Tag must hold a boxed long, or this cast throws.
            long nbIndex = (long)SelectedTabItem.Tag;

            NotebookTable nbTable = NotebookTable.CreateInstance();
            NotebookModel nbModel = nbTable.GetRow(nbIndex);
            
            // A missing row stops the command before any dialog is shown.
            if (nbModel == null)
            {
                return false;
            }
           
            InputBoxDialogResult dialogResult;
            NotebookNameValidator notebookValidator = new NotebookNameValidator();

            dialogResult = InputBox.Show(Strings.INPUT_NOTEBOOK_NAME_DESC,
                                         Strings.INPUT_NOTEBOOK_NAME_LABEL,
                                         true, NbForm, notebookValidator, nbModel.Name, Strings.INPUT_NOTEBOOK_NAME_TITLE);

            // On cancel, neither the model nor the table is changed.
            if (dialogResult.DialogResult == DialogResult.OK)
            {
                nbModel.Name = dialogResult.Text;
                nbTable.UpdateItem(nbModel);
            }

            return true;
        }
    }
}
