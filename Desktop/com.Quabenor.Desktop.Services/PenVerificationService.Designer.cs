using System;
using System.Threading;

using com.Quabenor.Common.Debugging.Logging;

using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.DesktopSettings;
using com.Quabenor.Desktop.Pen;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;

using UsePenDialogButtons = com.Quabenor.Desktop.Views.Dialogs.UsePenDialog.UsePenDialogButtons;

namespace com.Quabenor.Desktop.Services {
    internal class PenVerificationService {
        #region Fields

        private static object _penValidationLock = new object();
        private static System.Windows.Forms.Form _interfaceSyncForm;

        #endregion

        #region Methods

        public static void InitializeService(System.Windows.Forms.Form interfaceSyncForm)
        {
            _interfaceSyncForm = interfaceSyncForm;
            PenService.PenStateChanged -=
                new EventHandler<PenService.PenStateChangedEventArgs>(PenService_PenStateChanged);
            PenService.PenStateChanged +=
                new EventHandler<PenService.PenStateChangedEventArgs>(PenService_PenStateChanged);
        }

        private static void PenService_PenStateChanged(object sender, PenService.PenStateChangedEventArgs e)
        {
            if (e.NewState == PenState.Verifying)
            {
                Logger.LogCategory("Waiting for mainform initialization to complete", "PenVerificationService");

                // Wait for main form to finish being initialized before showing any dialogs to user
                while (!MainForm.Instance.InitializationComplete)
                {
                    Thread.Sleep(1000);
                }

                Logger.LogCategory("Mainform initialization complete", "PenVerificationService");

                WaitCallback waitCallback = delegate
                    {
                        var penEventArgs = (PenService.VerificationPenEventArgs) e.StateSpecificArgs;
                        var penVerificationService = new PenVerificationService();
                        PenService.VerificationPenEventArgs updatedPenEventArgs =
                            penVerificationService.ValidatePen(penEventArgs);
                        if (updatedPenEventArgs != null)
                        {
                            PenService.ChangePenState(PenState.Verified, updatedPenEventArgs);
                        }
                        else
                        {
                            var ignoringPenEventArgs = new PenService.IgnoringPenEventArgs(penEventArgs);

                            PenService.ChangePenState(PenState.Ignoring, ignoringPenEventArgs);
                        }
                    };
                com.Quabenor.Desktop.Utilities.Threads.CurrentCultureThreadPool.CultureQueueUserWorkItem(
                    waitCallback);
            } // end if PenDocking
        } // end method private void PenService_PenStateChanged(object sender, PenService.PenStateChangedEventArgs e)

        private static bool HandleWeddingRingCheck(string localWeddingRing,
                                                   PenService.VerificationPenEventArgs penEventArgs)
        {
            if (!string.IsNullOrEmpty(penEventArgs.WeddingRing) &&
                !localWeddingRing.ToUpperInvariant().Equals(penEventArgs.WeddingRing.ToUpperInvariant()))
            {
                string tempMessage = Strings.PEN_UNKNOWN_AFFAIR;

                if (!string.IsNullOrEmpty(penEventArgs.PenName))
                {
                    tempMessage = string.Format(Strings.PEN_KNOWN_AFFAIR, penEventArgs.PenName);
                }

                UsePenDialogButtons resultForQueryDialog =
                    UsePenDialog.Show(penEventArgs.HardwareData.SerialNumber, tempMessage,
                                      UsePenDialogButtons.Continue |
                                      UsePenDialogButtons.Recharge,
                                       _interfaceSyncForm);

                if (resultForQueryDialog != UsePenDialogButtons.Continue)
                {
                    // If user doesn't want to continue and merge them,
                    // do nothing since we have nothing else to do.
                    return false;
                }
            }

            // Either the wedding ring is the same or the user accepted merging the objects,
            // so we want to set the wedding ring since
            // it may have changed since our local copy...
            penEventArgs.WeddingRing = localWeddingRing;

            return true;
        }

        public PenService.VerificationPenEventArgs ValidatePen(PenService.VerificationPenEventArgs penEventArgs)
        {
            PenService.VerificationPenEventArgs updatedPenEventArgs;

            // Don't allow multiple pens to verify at the same time
            lock (_penValidationLock)
            {
                updatedPenEventArgs = AcceptPen(penEventArgs, false);
            }

            return updatedPenEventArgs;
        }

        private PenService.VerificationPenEventArgs AcceptPen(PenService.VerificationPenEventArgs penEventArgs, bool forceRegistrationDone)
        {
            DateTime penDateTime = penEventArgs.PenDockedDateTime.GetValueOrDefault(DateTime.Now);

            try
            {
                MetricsTable.AddPenDockMetric(penDateTime, penEventArgs.HardwareData.SerialNumber, penEventArgs.PenDockedRTCTime.GetValueOrDefault(0), penEventArgs.HardwareData.Version.FirmwareVersion, penEventArgs.HardwareData.Battery.Level);
            }
            catch (Exception e)
            {
                Logger.LogCategory("Error adding pendock metric " + e.Message, LoggerCategories.DATAMETRICS);
            }

            // Get this before we check registrations...
            bool isPenKnown = (PenTable.GetPenBySerialNumber(penEventArgs.HardwareData.SerialNumber) != null);
            PenRegistrationService.PenValidationResults penValidationResults =
                PenRegistrationService.ValidatePenRegistration(penEventArgs.HardwareData.SerialNumber);

            switch (penValidationResults)
            {
                case PenRegistrationService.PenValidationResults.ChargeErase:
                    UsePenDialogButtons buttonResponse = UsePenDialog.Show(
                        penEventArgs.HardwareData.SerialNumber,
                        Strings.PEN_REGISTERED_ANOTHERUSER,
                        UsePenDialogButtons.Erase |
                        UsePenDialogButtons.Recharge,
                         MainForm.Instance);

                    if (buttonResponse == UsePenDialogButtons.Erase)
                    {
                        if (StandardDialog.Show(Strings.ERASE_PEN_CONFIRMATION_DIALOG_MESSAGE,
                                                System.Windows.Forms.MessageBoxButtons.OKCancel,
                                                MainForm.Instance, "") ==
                            System.Windows.Forms.DialogResult.OK)
                        {
                            PenService.MasterReset(penEventArgs.HardwareData.SerialNumber);
                        }
                    }

                    return null;

                case PenRegistrationService.PenValidationResults.PenUndocked:
                    return null;
            }


            // Update the pen entry
            PenModel currentPenModel = PenTable.GetPenBySerialNumber(penEventArgs.HardwareData.SerialNumber);

            penEventArgs.DatabaseID = currentPenModel.ID;
            penEventArgs.PenName = currentPenModel.Name;

            if (isPenKnown && !string.IsNullOrEmpty(currentPenModel.FirmwareVersion))
            {
                currentPenModel.RTCTimePenLastConnected = penEventArgs.PenDockedRTCTime;
                currentPenModel.PreviousTimePenLastConnected = currentPenModel.TimePenLastConnected;
                currentPenModel.TimePenLastConnected = penDateTime;
                currentPenModel.FirmwareVersion = penEventArgs.HardwareData.Version.FirmwareVersion;
            }
            else
            {
                try
                {
                    currentPenModel.RTCTimePenLastConnected = penEventArgs.PenDockedRTCTime;
                    currentPenModel.TimePenLastConnected = penDateTime;


                    currentPenModel.Memory = new PenModel.PenMemory();

                    ulong calculateUsed;
                    if (penEventArgs.HardwareData.Memory.System == 0)
                    {
                        currentPenModel.Memory.Total = penEventArgs.HardwareData.Memory.PenSize;

                        calculateUsed = penEventArgs.HardwareData.Memory.PenSize - penEventArgs.HardwareData.Memory.Free;

                        currentPenModel.Memory.Applications = calculateUsed/5;
                        currentPenModel.Memory.Files = calculateUsed/5;
                        currentPenModel.Memory.System = calculateUsed - currentPenModel.Memory.Applications -
                                                        currentPenModel.Memory.Files;


                        // The pen reports no type here, so assume the default type.
                        currentPenModel.PenType = (int) PenService.PenType.Pencil;
                        currentPenModel.PenLocale = "0";
                    }
                    else
                    {
                        currentPenModel.Memory.Total = penEventArgs.HardwareData.Memory.PenSize;
                        currentPenModel.Memory.System = penEventArgs.HardwareData.Memory.System;
                        currentPenModel.Memory.Applications = penEventArgs.HardwareData.Memory.Application;
                        currentPenModel.Memory.Files = penEventArgs.HardwareData.Memory.Files;
                        currentPenModel.Memory.Free = penEventArgs.HardwareData.Memory.Free;
                        currentPenModel.PenType = PenService.GetPenType(currentPenModel.SerialNumber);
                        if (currentPenModel.PenType == (int) PenService.PenType.UnSet)
                        {
                            currentPenModel.PenType = (int) PenService.PenType.Pencil;
                            currentPenModel.PenLocale = "0";
                        }
                        else
                        {
                            currentPenModel.PenLocale = PenService.GetPenLocale(currentPenModel.SerialNumber);
                        }
                    }

                    currentPenModel.FirmwareVersion = penEventArgs.HardwareData.Version.FirmwareVersion;
                }
                catch (Exception e)
                {
                    Logger.LogError("Pen was removed: " + e.Message);
                    currentPenModel.IsDeleting = true;
                }
            }

            PenTable.CreateInstance().UpdateItem(currentPenModel);
            return penEventArgs;
        }

        #endregion
    }
}
