/*
 * Unregisters the pen currently chosen in the pen selector, using its serial number. When no pen
 * is selected it does nothing. CalculateCanExecute is always true, so the command is never
 * disabled; the null check in DoExecute covers the no-selection case.
 */
using System;

using com.Quabenor.Desktop.Utilities;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Services;

using com.Quabenor.Common.Debugging;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    #region Documentation commandName:UnregisterPen
    /// <summary commandName="UnregisterPen">
    /// Description: Unregisters the currently selected pen.
    /// </summary>
    #endregion
    public class UnregisterPen : WindowsCommand
    {
        public const string CommandName = "UnregisterPen";

        public UnregisterPen(Object[] controls) : base(CommandName, controls) { }

        protected override object DoExecute(WindowsCommandArguments param)
        {
            Database.Models.PenModel penModel = PenSelectorService.GetSelectedPenModel();
            // No selected pen means there is nothing to unregister, so execution ends quietly.
            if (penModel == null)
            {
                return null;
            }

            // The pen is identified to the registration service only by its serial number.
            PenRegistrationService.UnregisterPen(penModel.SerialNumber);
            
            return null;
        }


        public override bool CalculateCanExecute()
        {
            return true;
        }
    }
}
