/*
 * Exposes a command that starts a software update check through the shared UpdateCheckController
 * and stays disabled while a check is running. The constructor subscribes to the controller's
 * started and completed events. Each handler sets a flag and recomputes CanExecute, so the command
 * greys out even when the check was started by some other caller of the controller.
 */
using System;
using com.Quabenor.Desktop.Controllers;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Common.Debugging.Logging;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    /// <summary>
    /// Command to check for software updates
    /// </summary>
    public class CheckForUpdates : WindowsCommand
    {
        #region Static variables

        public const string CommandName = "CheckForUpdates";

        #endregion

        #region Member variables

        /// <summary>
        /// True between the controller's started and completed events; CalculateCanExecute reads
        /// it.
        /// </summary>
        private bool _updateChecking;
        
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="controls">command controls</param>
        /// <param name="mainForm">main form</param>
        public CheckForUpdates(object[] controls, MainForm mainForm)
            : base(CommandName, controls)
        {
            UpdateCheckController.Instance.UpdateCheckStarted += Instance_UpdateCheckStarted;
            UpdateCheckController.Instance.UpdateCheckCompleted += Instance_UpdateCheckCompleted;
        }

        void Instance_UpdateCheckStarted(object sender, EventArgs e)
        {
            _updateChecking = true;
            // Assigning CanExecute here, right when the flag changes, keeps the command's state in
            // step with the controller without waiting for another recompute.
            CanExecute = CalculateCanExecute();
        }

        void Instance_UpdateCheckCompleted(object sender, EventArgs e)
        {
            _updateChecking = false;
            CanExecute = CalculateCanExecute();
        }

        #endregion


        #region WindowsCommand methods

        protected override object DoExecute(WindowsCommandArguments param)
        {
            // The check itself runs in the shared controller. This method only returns true and
            // leaves enabling and disabling to the two event handlers.
            UpdateCheckController.Instance.CheckForUpdates(true, true, true, true);
            return true;
        }

        /// <summary>
        /// Determines whether the CheckForUpdates command can be executed
        /// </summary>
        /// <returns>true if no update check is in progress, false otherwise</returns>
        public override bool CalculateCanExecute()
        {
            return !_updateChecking;
        }

        #endregion
    }
}
