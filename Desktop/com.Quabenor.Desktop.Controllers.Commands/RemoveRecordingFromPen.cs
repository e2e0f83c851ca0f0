/*
 * Deletes the selected recordings' sessions from the pen after the user confirms, then marks them
 * as off the pen in the database. The static helpers take either models or IDs, and both funnel
 * into RemoveSingleRecordingFromPen. Availability is recomputed whenever the pen enters or leaves
 * its idle state, because CalculateCanExecute needs a connected, idle selected pen.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Engine.TableManagers;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Pen;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    public class RemoveRecordingFromPen : BaseRecordingsViewSelectionCommand
    {
        #region Static Members

        // Commands
        public const string CommandName = "RemoveRecordingFromPen";

        // Constructor
        public RemoveRecordingFromPen(object[] controls, RecordingsForm mainForm)
            : base(CommandName, controls, mainForm, false)
        {
            // Without these subscriptions CanExecute would keep its old value while the pen
            // changes between busy and idle.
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

        // Methods
        internal static bool RemoveSingleRecordingFromPen(RecordingsModel recordingsModel)
        {
            // A null model is skipped. The database is changed only when the pen reports a
            // successful deletion. True is returned regardless, so a refused deletion never
            // reaches callers, though exceptions do propagate.
            if ((recordingsModel != null) &&
                (PenService.DeleteSession(recordingsModel.PenID, recordingsModel.RecordingGUID)))
            {
                // The recording is marked off the pen and saved first, and only then are the pen's
                // stored properties refreshed from the pen.
                recordingsModel.OnPen = false;
                RecordingsTable.CreateInstance().UpdateItem(recordingsModel);
                PenController.Instance.UpdatePenPropertiesInDatabase(recordingsModel.PenID);
            }

            return true;
        }

        internal static bool RemoveFromPen(List<RecordingsModel> modelList)
        {
            bool errors = false;

            // A single try covers the whole loop, so an exception stops the remaining items. If
            // the third of five throws, the last two are not processed. The result means "errors
            // occurred", not success.
            try
            {
                foreach (RecordingsModel model in modelList)
                {
                    RemoveSingleRecordingFromPen(model);
                }
            }
            catch (Exception e)
            {
                errors = true;
                Logger.LogCategory("RemoveRecordingFromPen threw: " + e.Message, CommandName);
            }

            return errors;
        }

        internal static bool RemoveFromPen(List<long> idList)
        {
            bool errors = false;

            try
            {
                foreach (long id in idList)
                {
                    // Each ID is fetched on its own, and a null row is skipped by
                    // RemoveSingleRecordingFromPen.
                    RecordingsModel recording = RecordingsTable.CreateInstance().GetRow(id);
                    RemoveSingleRecordingFromPen(recording);
                }
            }
            catch (Exception e)
            {
                errors = true;
                Logger.LogCategory("RemoveRecordingFromPen threw: " + e.Message, CommandName);
            }

            return errors;
        }

        // Methods
        protected override object DoExecute(WindowsCommandArguments param)
        {
            List<long> idList = SelectedRecordingIDs;

            // An empty selection returns true without asking the user.
            if (idList.Count == 0)
            {
                return true;
            }

            bool errors = false;
            string message = string.Format(Strings.RECORDING_REMOVE_FROM_PEN_MESSAGE);
            if (DialogResult.OK ==
                StandardDialog.Show(message, MessageBoxButtons.OKCancel, RecordingsForm,
                                    Strings.RECORDING_REMOVE_FROM_PEN_TITLE))
            {
                errors = RemoveFromPen(idList);
            }
            else
            {
                // On cancel this returns null and posts no status message.
                return null;
            }

            // Only an exception counts as an error here; a deletion the pen refused still reports
            // success.
            if (errors)
            {
                MainForm.StatusController.StatusMessageService.AddMessage(CommandName, Strings.RECORDING_REMOVE_FROM_PEN_FAILURE,
                                                                     1);
            }
            else
            {
                MainForm.StatusController.StatusMessageService.AddMessage(CommandName, Strings.RECORDING_REMOVE_FROM_PEN_SUCCESS,
                                                                     1);
            }

            return true;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: the base selection rules, then
        /// whether the selected pen is connected, then whether that pen is idle.
        /// </summary>
        public override bool CalculateCanExecute()
        {
            bool canExecute = base.CalculateCanExecute();

            if (canExecute == false)
            {
                return false;
            }

            if (PenSelectorService.IsSelectedPenConnected() == false)
            {
                return false;
            }

            if (PenService.PenInIdleState(PenSelectorService.GetSelectedPenDatabaseID()) == false)
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
