/*
 * Command that recovers the selected pen by reinstalling its system software group. The
 * constructor subscribes to selection and idle-state events so CanExecute is recomputed whenever
 * the selected pen changes or enters or leaves idle. DoExecute shows a RecoverPenDialog for the
 * selected pen and acts on the choice only if the pen is still connected afterwards. ReloadCurrent
 * clears and requeues the system group, moves the pen to TransferPenlets and shows the App Manager
 * view.
 */
using System;
using com.Quabenor.Desktop.Controllers.FileItemInstaller;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Pen;
using com.Quabenor.Desktop.Database.Models;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    public class RecoverPen : WindowsCommand
    {
        public const string CommandName = "RecoverPen";

        MainForm _mainForm;

        public RecoverPen(object[] controls, MainForm mainForm) : base(CommandName, controls)
        {
            _mainForm = mainForm;
            // These are static service events, so this instance stays subscribed for as long as
            // those services hold the handlers.
            PenSelectorService.SelectedPenChanged += new EventHandler<PenSelectorService.SelectedPenChangedEventArgs>(PenSelectorService_SelectedPenChanged);
            PenService.PenEnteredIdleState += new EventHandler<PenService.PenStateEventArgs>(PenService_PenEnteredIdleState);
            PenService.PenLeftIdleState += new EventHandler<PenService.PenStateEventArgs>(PenService_PenLeftIdleState);
        }

        void PenService_PenLeftIdleState(object sender, PenService.PenStateEventArgs e)
        {
            CanExecute = CalculateCanExecute();
        }

        void PenService_PenEnteredIdleState(object sender, PenService.PenStateEventArgs e)
        {
            CanExecute = CalculateCanExecute();
        }

        void PenSelectorService_SelectedPenChanged(object sender, PenSelectorService.SelectedPenChangedEventArgs e)
        {
            CanExecute = CalculateCanExecute();
        }

        protected override object DoExecute(WindowsCommandArguments param)
        {
            PenModel model = PenSelectorService.GetSelectedPenModel();
            if (model == null)
            {
                // False means no pen was selected, so no dialog is shown.
                return false;
            }

            // Create the recovery dialog for the selected pen
            RecoverPenDialog dialog = new RecoverPenDialog(model);

            // Show the dialog
            RecoverPenDialog.RecoverPenDialogResult result = (RecoverPenDialog.RecoverPenDialogResult)dialog.ShowDialog(_mainForm);

            // The pen can be unplugged while the modal dialog is open, so the chosen result is
            // discarded and null is returned if it is no longer connected.
            if (!PenSelectorService.IsSelectedPenConnected()) return null;

            // Selection made
            switch (result)
            {
                case RecoverPenDialog.RecoverPenDialogResult.ReloadCurrent:
                    ReloadCurrent(model);
                    break;

                case RecoverPenDialog.RecoverPenDialogResult.GetLatest:
                    System.Windows.Forms.MessageBox.Show("Get latest software to be implemented");
                    break;
            }

            // True is returned for every result that reaches here, including results the switch
            // does not handle.
            return true;
        }

        public override bool CalculateCanExecute()
        {
            // Both conditions must hold: the selected pen is connected, and the pen with the
            // selected database ID is idle.
            return PenSelectorService.IsSelectedPenConnected() && PenService.PenInIdleState(PenSelectorService.GetSelectedPenDatabaseID());
        }

        /// <summary>
        /// The order matters: the existing system-group installation is cleared before InstallGroup
        /// queues a new one. AllowSameFirmwareVersion lets the current version be reinstalled
        /// rather than skipped.
        /// </summary>
        private void ReloadCurrent(BaseObjectModel penModel)
        {
            // First - it may already be in a weird state and want to cancel that out
            FileItemInstallerController.Instance.ClearGroupInstallation(penModel.ID, BaseFileItemModel.SystemSoftwareGroupName);

            // Next we need to initiate the installation in case the bundle was bad and didn't install all the artifacts correctly!
            FileItemInstallerController.Instance.InstallGroup(penModel.ID, BaseFileItemModel.SystemSoftwareGroupName, false,   FileItemInstallerController.InstallGroupOptions.AllowSameFirmwareVersion);

            // Update the pen's state to Start
            PenService.PenStateEventArgs e = new PenService.PenStateEventArgs(penModel.ID, null, null);
            // The event arguments carry only the pen ID, with the other two values null.
            PenService.ChangePenState(Pen.PenState.TransferPenlets, e);

            // Show the App Manager view
            _mainForm.SetAppManagerView();
        }
    }
}
