/*
 * Command that writes the current time to the selected pen as milliseconds since 1970-01-01. It
 * can run only while that pen is connected and idle. The constructor subscribes to three service
 * events: selection change, entering idle and leaving idle. Each handler recomputes CanExecute, so
 * the enabled state follows the pen without polling.
 */
using System;
using com.Quabenor.Desktop.Pen;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Utilities.Commands;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    class SetPenDateTime : WindowsCommand
    {

        /// <summary>
        /// CommandName of command.
        /// </summary>
        public const string CommandName = "SetPenDateTime";

        #region Public methods

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="controls"></param>
        public SetPenDateTime(object[] controls) : base(CommandName, controls)
        {
            // These subscriptions are the only place CanExecute is refreshed in this class, so a
            // new state that affects enablement needs its own event here.
            PenSelectorService.SelectedPenChanged += PenSelectorService_SelectedPenChanged;
            PenService.PenEnteredIdleState += PenService_PenEnteredIdleState;
            PenService.PenLeftIdleState += PenService_PenLeftIdleState;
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

        /// <summary>
        /// Handles command execution.
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        protected override object DoExecute(WindowsCommandArguments param)
        {
            // The time comes from the local clock, and the fractional part is dropped by the ulong
            // cast. For example, 1.5 seconds after the epoch is sent as 1500.
            PenService.SetUserTime(PenSelectorService.GetSelectedPenDatabaseID(), (ulong)DateTime.Now.Subtract(new DateTime(1970, 1, 1, 0, 0, 0)).TotalMilliseconds);
            return null;
        }

        /// <summary>
        /// Command is executable when the selected pen is connected and idle.
        /// </summary>
        /// <returns></returns>
        public override bool CalculateCanExecute()
        {
            // The && short-circuits, so the idle state is only queried once the selected pen is
            // known to be connected.
            return PenSelectorService.IsSelectedPenConnected() && PenService.PenInIdleState(PenSelectorService.GetSelectedPenDatabaseID());
        }

        #endregion Public methods

    }
}
