using System;
using System.Windows.Forms;
using com.Quabenor.Desktop.Database;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using Strings = com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Utilities;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;
using static com.Quabenor.Desktop.Views.Dialogs.InputBox;
using Settings = com.Quabenor.Desktop.DesktopSettings.UserSettings;
using com.Quabenor.Common.Debugging.Logging;

namespace com.Quabenor.Desktop.Services
{
    static class PenRegistrationService
    {
        private const string _logCategory = "PenRegistrationService";

        /// <summary>
        /// IsPenRegistered, true if cert != ""
        /// </summary>
        /// <param name="penSN"></param>
        /// <returns></returns>
        public static bool IsPenRegistered(string penSN)
        {
            string cert = "";
            try
            {
                cert = Pen.PenService.GetUserCertFromPenSerialNumber(penSN);
            }
            catch(Exception e)
            {
                Logger.LogCategory("IsPenRegistered threw exception getting user cert: " + e.Message,_logCategory);
                return false;
            }

            return (!String.IsNullOrEmpty(cert));
        }

        /// <summary>
        /// DoesPenNeedAName, needs a name if name == "" OR PenModel == null
        /// </summary>
        /// <param name="penSN"></param>
        /// <returns></returns>
        public static bool DoesPenNeedAName(string penSN)
        {
            PenModel pen = PenTable.GetPenBySerialNumber(penSN);
            if (pen == null) { return true; }
            if (String.IsNullOrEmpty(pen.Name)) { return true; }
            return false;
        }

        /// <summary>
        /// DoesLocalUserExist
        /// </summary>
        /// <returns></returns>
        public static bool DoesLocalUserExist()
        {
            string cert = SystemTable.GetUserCertificate();

            return (!(String.IsNullOrEmpty(cert)));
        }

        /// <summary>
        /// IsPenRegisteredToLocalUser
        /// </summary>
        /// <param name="penSN"></param>
        /// <returns></returns>
        public static bool IsPenRegisteredToLocalUser(string penSN)
        {
            // localUser != null && PenRegistered && penCert == localCert?
            if (IsPenRegistered(penSN) && DoesLocalUserExist())
            {
                string localUserCert = SystemTable.GetUserCertificate();
                string cert = Pen.PenService.GetUserCertFromPenSerialNumber(penSN);

                if ((!String.IsNullOrEmpty(cert)) && (cert == localUserCert))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// IsPenRegisteredToSomeoneElse
        /// </summary>
        /// <param name="penSN"></param>
        /// <returns></returns>
        public static bool IsPenRegisteredToSomeoneElse(string penSN)
        {
            // localUser != null && PenRegistered && penCert != localCert?
            if (IsPenRegistered(penSN) && DoesLocalUserExist())
            {
                string localUserCert = SystemTable.GetUserCertificate();
                string cert = Pen.PenService.GetUserCertFromPenSerialNumber(penSN);

                if ((!String.IsNullOrEmpty(cert)) && (cert != localUserCert))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// NamePen
        /// </summary>
        /// <param name="penSN"></param>
        /// <returns></returns>
        public static bool NamePen(string penSN)
        {
            try
            {
                string penName = Pen.PenService.GetPenNameFromPenSerialNumber(penSN);
                InputBoxDialogResult idr = PenNameDialog.Show(MainForm.Instance, penSN, penName, true);
                if (idr.DialogResult == DialogResult.Cancel) { return false; }

                string resultName = idr.Text;
                Pen.PenService.SetPenNameFromPenSerialNumber(penSN, resultName);

                PenModel pen = PenTable.GetPenBySerialNumber(penSN);
                if (pen == null) { pen = PenTable.CreateInstance().CreateRow(); pen.SerialNumber = penSN; }
                pen.Name = resultName;

                PenTable.CreateInstance().UpdateItem(pen);

            }
            catch (Exception e)
            {
                Logger.LogCategory("Exception in NamePen: " + 
                    e.Message, _logCategory);
                return false;

            }
            return true;
        }

        /// <summary>
        /// BeginRegisterPen
        /// </summary>
        /// <param name="penSN"></param>
        public static void BeginRegisterPen(string penSN, bool skipNag)
        {
            //--- if not skipping the nag, present the nag dialog (up to some limit) 
            if (!skipNag) 
            {
                PenModel penModel = PenTable.GetPenBySerialNumber(penSN);
                // Continue if the user answers "YES".
                if ((penModel.RegistrationNagCount > 0) && (!Settings.Instance.Debug.SkipNag))
                {
                    // Ask whether user wants to register pen
                    DialogResult result = Views.Wizards.NewUserRegistrationWizard.Show(MainForm.Instance, "", penSN);
                    penModel.RegistrationNagCount--;
                    PenTable.CreateInstance().UpdateItem(penModel);
                    
                    if (result != DialogResult.OK) { return; }
                }
                else
                {
                    // Don't even try to log them in, they said no so don't ask again.
                    if (!skipNag)
                    {
                        return;
                    } 
                }
            }

            //--- login to quabenor.com
            if (UserLoginService.UserLogin(false))
            {
                //--- get name to send to LS.com which is the pen name
                PenModel penModel = PenTable.GetPenBySerialNumber(penSN);
                string penName = penModel.Name;

                //--- encode name for url usage
                string encodedName = System.Web.HttpUtility.HtmlEncode(penName);

                //--- get URL from LS.com for registering pen
                string penRegUrl = null;
                WebServicesService.returnCodeType rtnCode = WebServicesService.BeginPenRegistration(penSN, encodedName, out penRegUrl);

                //--- go to URL in embedded browser
                if (penRegUrl == null)
                {
                    StandardDialog.Show(Strings.Strings.WEB_ERROR, System.Windows.Forms.MessageBoxButtons.OK, MainForm.Instance, "");
                    return;
                }
                else
                {
                    switch (rtnCode)
                    {
                        case WebServicesService.returnCodeType.Success:
                            MainForm.CommandController.ExecuteCommand("ShowQuabenorOnline", new WindowsCommandArguments(penRegUrl, null));
                            break;
                        case WebServicesService.returnCodeType.ProductAlreadyRegistered:
                            StandardDialog.Show(Strings.Strings.PEN_REGISTERED_ANOTHERUSER, System.Windows.Forms.MessageBoxButtons.OK, MainForm.Instance, "");
                            break;
                        default:
                            Logger.LogCategory("BeginRegisterPen FAILURE - Result:" + rtnCode, _logCategory);
                            StandardDialog.Show(Strings.Strings.PEN_REGISTER_UNKNOWN_ERROR, System.Windows.Forms.MessageBoxButtons.OK, MainForm.Instance, "");
                            StandardDialog.Show(Strings.Strings.REGISTER_PEN_FAILURE, System.Windows.Forms.MessageBoxButtons.OK, MainForm.Instance, "");
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// CompleteRegisterPen
        /// </summary>
        /// <param name="penSN"></param>
        /// <returns></returns>
        public static bool CompleteRegisterPen(string penSN, string penName)
        {
            WebServicesService.returnCodeType rtnCode = WebServicesService.CompletePenRegistration(penSN, penName);

            if (rtnCode == WebServicesService.returnCodeType.Success)
            {
                string cert = SystemTable.GetUserCertificate();
                string userID = SystemTable.GetUserUniqueID();

                PenModel pen = PenTable.GetPenBySerialNumber(penSN);

                // Trying to write to the pen when the pen is undocked WILL crash the DSAPI
                // For now, just testing for a pen being connected
                // will test for PenBusy, but due to the casting errors in DSAPI.NET attempts to 
                // connect can cause hard crashes.
                if ((!Pen.PenService.GetPenConnected(pen.ID)) || (Pen.PenService.GetPenState(pen.ID) != Pen.PenState.Idle))
                {
                    Logger.LogCategory("CompletePenRegistration ERROR - Either pen not connected or not Idle.",_logCategory);
                    return false;
                }

                try
                {
                    bool result = Pen.PenService.SetUserCertFromPenSerialNumber(penSN, cert);
                    if (result)
                    {
                        result = Pen.PenService.SetUserUniqueIDFromPenSerialNumber(penSN, userID);
                    }
                    if (!result)
                    {
                        Logger.LogCategory("CompletePenRegistration ERROR - PenService.SetUserCert or SetUserID failed", _logCategory);
                        return false;
                    }

                }
                catch (Exception e)
                {
                    Logger.LogCategory("CompletePenRegistration ERROR - PenService.SetUserCert threw exception: " + e.Message, _logCategory);
                    return false;
                }

                pen.UserCertificate = cert;
                pen.RegistrationNagCount = 0;
                // NOTE must do after pen is written. This is to prevent sync from occurring
                PenTable.CreateInstance().UpdateItem(pen);

                Logger.LogCategory("CompletePenRegistration Success - certificate and ID placed on pen, tables updated.", _logCategory);
                return true;
            }
            return false;

        }

        public enum PenValidationResults
        {
            FullCapabilites,
            PendingRegistration,
            TransferOnly,
            ChargeErase,
            PenUndocked
        }
        
        /// <summary>
        /// ValidatePenRegistration
        /// </summary>
        /// <param name="penSN"></param>
        /// <returns></returns>
        public static PenValidationResults ValidatePenRegistration(string penSN)
        {
            //--- If there are groups from this pen in a transferring state - do not allow sync
            PenModel pen = PenTable.GetPenBySerialNumber(penSN);
            if ((pen != null) && (!String.IsNullOrEmpty(PenTable.GetUpdatingGroupNameForPen(pen.ID))))
            {
                Logger.LogCategory("Skipping Pen Validation because of unfinished group transfer", _logCategory);
                return PenValidationResults.TransferOnly;
            }

            // Does this pen belong to some other cached user?  If no other cached user has been set (no user has ever logged in on this computer)
            // then this pen belongs to the user anyway because we want to allow third-party software to help pair
            // computers out in the wild with pens with functioning smartpens.  If an existing user is swapped out, though,
            // and someone whose pen is already registered swaps in, we will see this pen belongs to someone else.
            // false, false means we don't know
            // false, true means we know, and it's someone elses!
            if (!IsPenRegisteredToLocalUser(penSN))
            {
                // if false, false or false, true, yes (no database entry, or registered to another desktop user then not registered here)
                if (IsPenRegisteredToSomeoneElse(penSN))
                {
                    return PenValidationResults.ChargeErase;
                }
                // pen is not registered to anyone yet.
                else if (!IsPenRegistered(penSN))
                {
                    // If no name in aux bits, name the pen first.
                    if (DoesPenNeedAName(penSN))
                    {
                        if (!NamePen(penSN))
                        {
                            return PenValidationResults.PenUndocked;
                        }
                    }
                    // Engage the LS.com calls - and don't sync 
                    BeginRegisterPen(penSN, false);

                    return PenValidationResults.PendingRegistration;
                }
                // The pen is registered, but there is no local user (not logged in).  We authenticate the login of the
                // pen's user and, if successful, sync off the pen.  If not successful, don't sync.
                else
                {
                    if (!UserLoginService.UserLoginForRegisteredPen(penSN))
                    {
                        return PenValidationResults.PenUndocked;
                    }
                }
            }

            // It belongs to this user, next phase - name pen
            if (DoesPenNeedAName(penSN))
            {
                if (!NamePen(penSN))
                {
                    return PenValidationResults.PenUndocked;
                }
            }

            //--- Save certificate from pen into database, useful for after registration - but not all paths end up here
            string penUserCert = null;
            try
            {
                penUserCert = Pen.PenService.GetUserCertFromPenSerialNumber(penSN);
            }
            catch
            {
                return PenValidationResults.PenUndocked;
            }
            PenModel penModel = PenTable.GetPenBySerialNumber(penSN);
            bool changed = false;
            if (penModel.UserCertificate != penUserCert)
            {
                penModel.UserCertificate = penUserCert;
                changed = true;
            }
            if (penModel.RegistrationNagCount != 0)
            {
                penModel.RegistrationNagCount = 0;
                changed = true;
            }
            if (changed)
            {
                PenTable.CreateInstance().UpdateItem(penModel);
            }

            // Only if success suffered throughout the pen is allowed to sync off.
            return PenValidationResults.FullCapabilites;
        }

        /// <summary>
        /// UnregisterPen
        /// NOT CURRENTLY IMPLEMENTED
        /// </summary>
        /// <param name="penSN"></param>
        /// <returns></returns>
        public static bool UnregisterPen(string penSN)
        {
            return( false );
        }
    }
}
