/*
 * Copies the crash log from the selected pen into a temp file and tells the user whether the copy
 * worked. The command is enabled only while the selected pen is connected and idle. It
 * re-evaluates that whenever the selected pen changes or any pen enters or leaves idle.
 */
using System;
using System.IO;
using System.Windows.Forms;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Pen;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Utilities.FileSystem;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;
using System.Net.NetworkInformation;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    public class TransferPenLog : WindowsCommand
    {
        // Commands
        public const string CommandName = "TransferPenLog";

        // Member Variables
        private MainForm _mainForm;

        // Construction
        public TransferPenLog(object[] controls, MainForm mainForm) 
            : base(CommandName, controls)
        {
            _mainForm = mainForm;
            // These three events are the only triggers shown here for refreshing CanExecute.
            PenSelectorService.SelectedPenChanged += PenSelectorService_SelectedPenChanged;
            PenService.PenEnteredIdleState += PenService_PenEnteredIdleState;
            PenService.PenLeftIdleState += PenService_PenLeftIdleState;
        }

        private void PenService_PenLeftIdleState(object sender, PenService.PenStateEventArgs e)
        {
            CanExecute = CalculateCanExecute();
        }

        private void PenService_PenEnteredIdleState(object sender, PenService.PenStateEventArgs e)
        {
            CanExecute = CalculateCanExecute();
        }

        private void PenSelectorService_SelectedPenChanged(object sender, PenSelectorService.SelectedPenChangedEventArgs e)
        {
            CanExecute = CalculateCanExecute();
        }

        // Methods
        protected override object DoExecute(WindowsCommandArguments param)
        {
            try
            {
                // The return values differ by case. No selected pen returns false, a disconnected
                // pen returns null without a dialog, and the outcome of the transfer returns true
                // or false.
                PenModel pm = PenSelectorService.GetSelectedPenModel();

                if (pm == null)
                {
                    return false;
                }

                if (PenSelectorService.IsSelectedPenConnected() == false)
                {
                    return null;
                }

                // The file is named after the pen's serial number, so serial 1234 gives
                // Pen_1234.log in the temp folder.
                string path = Paths.GetFolder(Paths.SpecialFolder.Temp);
                path = Path.Combine(path, "Pen_" + pm.SerialNumber + ".log");

                // A file left by an earlier transfer of the same pen is deleted before GetCrashLog
                // runs.
                if (File.Exists(path))
                {
                    File.Delete(path);
                }

                // The boolean from GetCrashLog alone picks the dialog and the result.
                if (PenService.GetCrashLog(pm.ID, path))
                {
                    StandardDialog.Show(Strings.TRANSFER_PEN_LOG_GOOD, MessageBoxButtons.OK, _mainForm,
                                        Strings.TRANSFER_PEN_LOG_TITLE);
                }
                else
                {
                    StandardDialog.Show(Strings.TRANSFER_PEN_LOG_BAD, MessageBoxButtons.OK, _mainForm,
                                        Strings.TRANSFER_PEN_LOG_TITLE);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                // Any exception, including a failure to delete the old file, is logged and shown
                // with the same failure dialog as a failed transfer.
                Logger.LogError(e);
                StandardDialog.Show(Strings.TRANSFER_PEN_LOG_BAD, MessageBoxButtons.OK, _mainForm,
                                    Strings.TRANSFER_PEN_LOG_TITLE);
                return false;
            }
        }
        public override bool CalculateCanExecute()
        {
            // The idle check uses the database ID of the currently selected pen.
            return (PenSelectorService.IsSelectedPenConnected() &&
                    PenService.PenInIdleState(PenSelectorService.GetSelectedPenDatabaseID()));
        }
    }
}
