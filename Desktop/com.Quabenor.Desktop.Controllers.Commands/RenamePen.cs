/*
 * Renames the pen currently chosen in the pen selector. It loads that pen's stored row by serial
 * number and shows the pen name dialog. On OK it pushes the new name to the live pen service, the
 * model, the database row and then the selector. The command can always run.
 */
using com.Quabenor.Desktop.Utilities.Commands;
using System.Windows.Forms;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Database.Models;
using static com.Quabenor.Desktop.Views.Dialogs.InputBox;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Views.InputValidators;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    public class RenamePen : WindowsCommand
    {
        // --- public fields ---
        public const string CommandName = "RenamePen";

        // --- member variables ---
        private MainForm _mainForm;

        // --- constructors ---

        public RenamePen( object[] controls, 
                          MainForm mainForm)
            : base(CommandName, controls)
        {
            _mainForm = mainForm;
        }

        protected override object DoExecute(WindowsCommandArguments param)
        {
            // The selector's model supplies only the serial number; the row read back from
            // PenTable is the copy that gets edited and saved.
            PenModel penModel = PenTable.GetPenBySerialNumber( PenSelectorService.GetSelectedPenModel().SerialNumber );

            InputBoxDialogResult result = PenNameDialog.Show(_mainForm, penModel.SerialNumber, penModel.Name, true);
            
            if (result.DialogResult == DialogResult.OK)
            {
                // Update pen object
                Pen.PenService.SetPenNameFromPenSerialNumber(penModel.SerialNumber, result.Text);
                penModel.Name = result.Text;

                // Update database
                PenTable.CreateInstance().UpdateItem(penModel);

                // Runs last, after the database update, and is given the new name.
                PenSelectorService.Reinitialize(result.Text);
            }

            return true;
        }

        /// <summary>
        /// The command stays enabled whatever the base class would calculate.
        /// </summary>
        public override bool CalculateCanExecute()
        {
            return true;
        }
    }
}
