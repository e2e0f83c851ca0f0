/*
 * Decides whether a pen may go on from its firmware check. InitializeService stores a UI form and
 * subscribes to pen state changes. When a pen enters FirmwareCheck, the handler skips the check if
 * a group transfer is pending, and otherwise compares the stored firmware version against a fixed
 * range. A good version moves the pen to Initializing; any other result shows a dialog through the
 * form and moves the pen to Error. A static flag shared by all pens limits version logging to the
 * first verification that reaches it.
 */
#region

using System;
using System.Windows.Forms;

using com.Quabenor.Common.Debugging.Logging;

using com.Quabenor.Desktop.Controllers;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Pen;
using com.Quabenor.Desktop.Views.Dialogs;

#endregion

namespace com.Quabenor.Desktop.Services
{
    /// <summary>
    ///   Used to determine whether pen firmware version is supported by this version of the desktop player.
    /// If not, it sends user to appropriate portal.
    /// </summary>
    internal class FirmwareVerificationService
    {
        #region Variables

        /// <summary>
        ///   The form used to marshal dialog creation onto the UI thread
        /// </summary>
        private static Form _interfaceSyncForm = null;

        /// <summary>
        /// The range is half-open: 2.1.0 up to but not including 3.0.0, so 2.9.5 is good, 3.0.0 is
        /// too new and 2.0.9 is too old.
        /// </summary>
        private static Version MIN_FW_VERSION = new Version("2.1.0");
        private static Version MAX_FW_VERSION = new Version("3.0.0");
        /// <summary>
        /// Shared across all pens for the process lifetime; a parse failure or a completed
        /// comparison clears it, but a missing pen row does not.
        /// </summary>
        private static bool firstTime = true;
        #endregion

        #region Static Functions
        /// <summary>
        ///   Initializes the service.
        /// </summary>
        public static void InitializeService(Form interfaceSyncForm)
        {
            // Only the first call takes effect, so the handler is subscribed once and later forms
            // are ignored; a second subscription would verify and prompt twice per event.
            if (_interfaceSyncForm == null)
            {
                _interfaceSyncForm = interfaceSyncForm;

                PenService.PenStateChanged += new EventHandler<PenService.PenStateChangedEventArgs>(PenService_PenStateChanged);
            }
        }
        #endregion
        #region PenService_PenStateChanged - corrects the version of the pen firmware
        /// <summary>
        ///   Executes when pen state change...checks to see if pen firmware is compatible to this version of desktop player.
        /// </summary>
        /// <param name="sender"> The <see cref="System.Object" /> instance containing the event data. </param>
        /// <param name="e"> The <see cref="PenService.PenStateChangedEventArgs" /> instance containing the event data. </param>
        private static void PenService_PenStateChanged(object sender,
            PenService.PenStateChangedEventArgs e)
        {
            if (e.NewState == PenState.FirmwareCheck)
            {
                // Value throws InvalidOperationException if the event carries no database ID.
                long penDbId = e.StateSpecificArgs.DatabaseID.Value;

                // check if Utilities Manager is going to update firmware
                if (!String.IsNullOrEmpty(PenTable.GetUpdatingGroupNameForPen(penDbId)))
                {
                    Logger.LogCategory("Skipping Firmware Verification because of unfinished group transfer", "FirmwareVerification");
                    // A pending group transfer bypasses verification and advances the pen exactly
                    // as a good firmware result would.
                    PenService.ChangePenState(PenState.Initializing, e.StateSpecificArgs);
                    return;
                }
                FirmwareVerificationResult result = VerifyFirmwareVersion(e.StateSpecificArgs.DatabaseID);
                if (result == FirmwareVerificationResult.FirmwareGood)
                {
                    PenService.ChangePenState(PenState.Initializing, e.StateSpecificArgs);
                }
                else
                {
                    // Unknown (no pen row or an unparsable version) also lands here, so it is
                    // handled as a failure.
                    DealWithFirmwareVerificationFailure(e, result);
                }
            }
        }

        #endregion
        #region VerifyFirmwareVersion - checks to see if firmware version is compatible with desktop player
        /// <summary>
        ///   Verifies the firmware version.
        /// </summary>
        internal static FirmwareVerificationResult VerifyFirmwareVersion(long? nullablePenID)
        {
            long penID = nullablePenID.Value;
            var penModel = PenTable.CreateInstance().GetRow(penID);
            if (penModel == null)
            {
                return FirmwareVerificationResult.Unknown;
            }
            Version penFW = null;
            try
            {
                // Version throws on null, malformed text or fewer than two components, e.g. "2";
                // the catch turns any of these into Unknown.
                penFW = new Version(penModel.FirmwareVersion);
            }
            catch(Exception ex)
            {
                if(firstTime)
                {
                    if(penModel.FirmwareVersion != null)
                    {
                        Logger.LogError("Invalid Firmware Version(" + penModel.FirmwareVersion + "): " + ex.Message);
                    }
                    else
                    {
                        Logger.LogError("Invalid Firmware Version: " + ex.Message);
                    }
                    firstTime = false;
                }
                return FirmwareVerificationResult.Unknown;
            }
            FirmwareVerificationResult result;
            // Unset components compare lower, so "2.1" has Build -1 and is less than 2.1.0, giving
            // FirmwareTooOld.
            bool passValidation = penFW >= MIN_FW_VERSION;
            if (passValidation)
            {
                passValidation = penFW < MAX_FW_VERSION;
                if(passValidation) result = FirmwareVerificationResult.FirmwareGood;
                else result = FirmwareVerificationResult.FirmwareTooNew;
            }
            else result = FirmwareVerificationResult.FirmwareTooOld;
            // passValidation is false for both too-old and too-new results, so both log FAILED.
            if(firstTime)
            {
                string passed = passValidation ? "SUCCEEDED" : "FAILED";
                Logger.LogCategory("Firmware Verification " + passed + ", Minimum Version:" +
                    MIN_FW_VERSION + ", Maximum Version:" + MAX_FW_VERSION + ", Pen Version:" + penFW.ToString(), "FirmwareVerification");
                firstTime = false;
            }
            return result;
        }
        #endregion
        #region DealwithFirmware Verification Failure - prompt user to redirect to portal to update firmware
        /// <summary>
        ///   Deal withs the firmware verification failure.
        /// </summary>
        private static void DealWithFirmwareVerificationFailure(PenService.PenStateChangedEventArgs e, FirmwareVerificationResult verificationResult)
        {
            InvalidFirmwareDialog dlg = null;
            // Off the UI thread the dialog is constructed through the form's Invoke; on the UI
            // thread dlg stays null and the fallback below builds it directly.
            if (_interfaceSyncForm.InvokeRequired)
            {
                _interfaceSyncForm.Invoke((MethodInvoker)(() =>
                {
                    dlg = new InvalidFirmwareDialog(verificationResult);
                }));
            }
            if(dlg == null)
            {
                dlg = new InvalidFirmwareDialog(verificationResult);
            }
            if (dlg.Show(_interfaceSyncForm) == DialogResult.OK)
            {
                //Need to always update firmware
                UpdateCheckController.Instance.CheckForPenDownloadAsync(true, true);
            }

            // The pen moves to Error whatever the user answers, even after a download check is
            // started.
            PenService.ChangePenState(PenState.Error, e.StateSpecificArgs);
        } 
        #endregion
    }
}
