/*
 * Starts registration for the pen currently chosen in the pen selector, passing its serial number.
 * When no pen is selected it does nothing.
 */
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views;
using System;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    public class RegisterPen : WindowsCommand
    {
        #region Constructor

        public RegisterPen(Object[] controls, MainForm mainForm)
            : base(RegisterPen.CommandName, controls)
        {
        }

        #endregion

        #region Command Processing

        protected override Object DoExecute(WindowsCommandArguments param)
        {
            PenModel pen = PenSelectorService.GetSelectedPenModel();

            if (pen == null)
            {
                return null;
            }

            PenRegistrationService.BeginRegisterPen(pen.SerialNumber, true);
            return null; // Executed synchronously - do not report status and don't change button enables
        }
        #endregion //Command Processing

        #region Requirements

        /// <summary>
        /// The command stays enabled even with no pen selected. DoExecute covers that case by
        /// returning without starting registration.
        /// </summary>
        public override bool CalculateCanExecute()
        {
            return true;
        }

        #endregion




        #region Command Properties

        public const String CommandName = "RegisterPen";

        #endregion // Command Properties
    }
}
