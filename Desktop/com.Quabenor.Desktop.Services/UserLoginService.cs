using System.Windows.Forms;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Wizards;

namespace com.Quabenor.Desktop.Services
{
    /// <summary>
    /// Logs the user in to the online account: with the stored session token, else through the account wizard.
    /// The login is kept in the System table, where the web service headers read it.
    /// </summary>
    internal static class UserLoginService
    {
        private const string _logCategory = "UserLoginService";

        internal class LoginResultData : WebServicesService.LoginResultData
        {
            public LoginResultData(WebServicesService.LoginResultData data)
                : base(data.ReturnCode, data.UserEmail, data.UserToken, data.UserUniqueID, data.UserCert, data.CommunityURL, data.AppStoreURL)
            {
            }

            public bool Success
            {
                get { return ReturnCode == WebServicesService.returnCodeType.Success; }
            }
        }

        internal static LoginResultData LoginWithPassword(string email, string password)
        {
            return new LoginResultData(WebServicesService.Login(email, password, ""));
        }

        internal static LoginResultData CreateAccount(string email, string password)
        {
            return new LoginResultData(WebServicesService.CreateAccount(email, password));
        }

        internal static bool ForgotPassword(string email)
        {
            return WebServicesService.ForgotPassword(email) == WebServicesService.returnCodeType.Success;
        }

        internal static bool UserLogin(bool forceDialog)
        {
            string url;
            return UserLogin(forceDialog, out url);
        }

        /// <summary>
        /// Logs in, and gives the account's community URL.
        /// </summary>
        internal static bool UserLogin(bool forceDialog, out string url)
        {
            SystemModel system = SystemTable.GetSystemData();
            if (!forceDialog && WebServicesService.UserEmailAndTokenExist())
            {
                LoginResultData result = new LoginResultData(WebServicesService.Login(system.UserEmail, "", system.UserOnlineSessionToken));
                if (result.Success)
                {
                    Store(system, result.UserEmail, result.UserToken, result.UserUniqueID, result.UserCert);
                    url = result.CommunityURL;
                    return true;
                }
            }
            return LoginWithDialog(system, true, null, out url);
        }

        /// <summary>
        /// Logs in the owner of a registered pen: only the account whose ID the pen carries is accepted.
        /// </summary>
        internal static bool UserLoginForRegisteredPen(string penSN)
        {
            string url;
            return LoginWithDialog(SystemTable.GetSystemData(), false, Pen.PenService.GetUserUniqueIDFromPenSerialNumber(penSN), out url);
        }

        private static bool LoginWithDialog(SystemModel system, bool allowCreateAccount, string userUniqueID, out string url)
        {
            NewUserAccountWizard.UserAccountWizardDialogResult result = NewUserAccountWizard.Show(MainForm.Instance, system.UserEmail, allowCreateAccount, userUniqueID);
            url = result.CommunityURL;
            Logger.LogCategory("Login dialog result: " + result.DialogResult, _logCategory);
            if (result.DialogResult != DialogResult.OK || string.IsNullOrEmpty(result.UserToken))
            {
                return false;
            }
            Store(system, result.UserEmail, result.UserToken, result.UserUniqueID, result.UserCert);
            return true;
        }

        private static void Store(SystemModel system, string email, string token, string uniqueID, string cert)
        {
            system.UserEmail = email;
            system.UserOnlineSessionToken = token;
            system.UserUniqueID = uniqueID;
            system.UserCertificate = cert;
            SystemTable.CreateInstance().UpdateItem(system);
        }
    }
}
