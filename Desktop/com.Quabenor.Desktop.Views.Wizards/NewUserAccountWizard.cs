/*
 * Runs the account sign-in dialog, where the user either logs in or creates an account on one
 * panel, or asks for a password reset on a second panel. The static Show method prepares the form,
 * displays it, and then copies the email field plus five values received from the login service
 * into a UserAccountWizardDialogResult. The panels switch by toggling Visible on the two panels
 * and on the Login/Create and Back buttons. DoLogin and DoCreate fill the shared token, ID,
 * certificate and URL fields only on success, so on cancel or failure the caller gets empty
 * strings.
 */
using System;
using com.Quabenor.Desktop.CustomControls.Dialogs;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Views.Dialogs;
using com.Quabenor.Desktop.Views.Dialogs.DialogPanels;
using System.Windows.Forms;
using com.Quabenor.Desktop.DesktopSettings;
using com.Quabenor.Common.Debugging.Logging;


namespace com.Quabenor.Desktop.Views.Wizards
{
    internal partial class NewUserAccountWizard : BaseDialog
    {
        public const string LogCategory = "UserAccountWizard";

        /// <summary>
        /// These five fields start empty and are overwritten together by DoLogin or DoCreate after
        /// the service reports success; Show reads them once the dialog has closed.
        /// </summary>
        private string userToken = string.Empty;
        private string userUniqueID = string.Empty;
        private string userCert = string.Empty;
        private string communityURL = string.Empty;
        private string appStoreURL = string.Empty;

        public NewUserAccountWizard()
        {
            InitializeComponent();

            // Focus goes to the email box so the user can type straight away.
            userAccountLoginPanel1.Focus();
            userAccountLoginPanel1.txtEmail.Focus();
        }
		

        /// <summary>
        /// Pre-fills the email box. When allowCreateAccount is false, it also locks the login panel
        /// to the existing-account choice and stores userUniqueID, which DoLogin then requires the
        /// server to match.
        /// </summary>
        public static UserAccountWizardDialogResult Show(Form parentWindow, string email, bool allowCreateAccount, string userUniqueID)
        {
            NewUserAccountWizard form = new NewUserAccountWizard();
            // if email address is provided then pre-populate email address and password if required
            form.userAccountLoginPanel1.txtEmail.Text = email;
            if(!allowCreateAccount)
            {
                form.userAccountLoginPanel1.rbExisting.Checked = true;
                form.userAccountLoginPanel1.rbNew.Enabled = false;
                form.userUniqueID = userUniqueID;
            }

            // Debug settings are applied after the email pre-fill, so they take precedence over
            // the email argument.
            if (UserSettings.Instance.Debug.UseLoginParams)
            {
                form.userAccountLoginPanel1.txtEmail.Text = UserSettings.Instance.Debug.LoginUserName;
                form.userAccountLoginPanel1.txtPassword.Text = UserSettings.Instance.Debug.LoginPassword;
            }
           
            // The returned DialogResult comes from the close handlers below: OK after a successful
            // login or creation, and Cancel from the Cancel button.
            DialogResult result = form.Show(parentWindow);

            UserAccountWizardDialogResult newUserAccountDialogResult = new UserAccountWizardDialogResult();
            newUserAccountDialogResult.DialogResult = result;
            newUserAccountDialogResult.UserEmail = form.userAccountLoginPanel1.txtEmail.Text;
            newUserAccountDialogResult.UserToken = form.userToken;
            newUserAccountDialogResult.UserUniqueID = form.userUniqueID;
            newUserAccountDialogResult.UserCert = form.userCert;
            newUserAccountDialogResult.CommunityURL = form.communityURL;
            newUserAccountDialogResult.AppStoreURL = form.appStoreURL;

            return newUserAccountDialogResult;
        }

        private void ForgotPasswordButtonClicked(object buttonEnum, EventArgs args)
        {
            // The login email is copied into the reset panel only when the reset email box is
            // empty, so an address the user typed there earlier is kept.
            if (forgotPasswordPanel1.txtEmail.Text.Length < 1)
            {
                forgotPasswordPanel1.txtEmail.Text = userAccountLoginPanel1.txtEmail.Text;
            }
            btnLoginCreate.Visible = false;
            btnBack.Visible = true;
            forgotPasswordPanel1.Visible = true;
            userAccountLoginPanel1.Visible = false;
        }

        private void CreatePanelButtonClicked(object buttonEnum, EventArgs args)
        {
            // The create text replaces the resource text, which is why LoginPanelButtonClicked
            // reloads it from resources.
            btnLoginCreate.ButtonText = Strings.LOGIN_CREATE_BUTTON;
        }

        private void LoginPanelButtonClicked(object buttonEnum, EventArgs args)
        {
            // Hack to make sure correct value is set after switching from creating new account
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewUserAccountWizard));
            btnLoginCreate.ButtonText = resources.GetString("btnLoginCreate.ButtonText");
        }

        private void UserAccountPanelButtonClicked(object buttonEnum, EventArgs args)
        {
            // The sender is cast to the panel's button enum. At most one of the three checks can
            // match, and any other value does nothing.
            if ((UserAccountLoginPanel.UserAccountLoginButtons)buttonEnum == UserAccountLoginPanel.UserAccountLoginButtons.ForgotPassword)
            {
                ForgotPasswordButtonClicked(buttonEnum, args);
            }

            if ((UserAccountLoginPanel.UserAccountLoginButtons)buttonEnum == UserAccountLoginPanel.UserAccountLoginButtons.Create)
            {
                CreatePanelButtonClicked(buttonEnum, args);
            }

            if ((UserAccountLoginPanel.UserAccountLoginButtons)buttonEnum == UserAccountLoginPanel.UserAccountLoginButtons.Login)
            {
                LoginPanelButtonClicked(buttonEnum, args);
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            btnLoginCreate.Visible = true;
            btnBack.Visible = false;
            forgotPasswordPanel1.Visible = false;
            userAccountLoginPanel1.Visible = true;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btnLoginCreate_Click(object sender, EventArgs e)
        {
            // The login panel has AutoValidate disabled in the designer, so its validation runs
            // only here. Nothing happens until every child control passes.
            if (!(userAccountLoginPanel1.ValidateChildren())) return;
            if (userAccountLoginPanel1.CreatingAccount)
            {
                btnCreate_Click(sender, e);
            }
            else
            {
                btnLogin_Click(sender, e);
            }
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            // DoLogin shows its own error message on failure, so in that case this method only
            // keeps the dialog open.
            if (DoLogin())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void btnCreate_Click(object sender, EventArgs e)
        {
            // Unlike DoLogin, DoCreate shows no message itself, so both the success and the
            // failure dialogs are shown here. For example, the success text is formatted with the
            // entered email.
            if (DoCreate())
            {
                StandardDialog.Show(string.Format(Strings.ACCOUNT_CREATION_SUCCESS, userAccountLoginPanel1.txtEmail.Text), MessageBoxButtons.OK, this, Strings.ACCOUNT_CREATION_SUCCESS_TITLE, _lockHandle);
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                StandardDialog.Show(Strings.ACCOUNT_CREATION_ERROR, MessageBoxButtons.OK, this, Strings.ACCOUNT_CREATION_ERROR_TITLE, _lockHandle);
            }
        }

        private void SendForgotPasswordClicked(object buttonEnum, EventArgs args)
        {
            // On success the view returns to the login panel. On failure the reset panel stays
            // visible so the user can correct the email.
            if (DoForgotPassword())
            {
                userAccountLoginPanel1.Visible = true;
                forgotPasswordPanel1.Visible = false;
                btnLoginCreate.Visible = true;
                btnBack.Visible = false;
            }
            else
            {
                StandardDialog.Show(Strings.FORGOT_PASSWORD_ERROR, MessageBoxButtons.OK, this, Strings.FORGOT_PASSWORD_ERROR_TITLE, _lockHandle);
            }
        }


        private bool DoLogin()
        {
            string email = userAccountLoginPanel1.txtEmail.Text;
            string password = userAccountLoginPanel1.txtPassword.Text;
            UserLoginService.LoginResultData loginData = UserLoginService.LoginWithPassword(email, password);
            bool failed = false;

            // Login fails in two cases: the service reports no success, or a user ID is already
            // known and the server returns a different one. For example, if Show stored "A" and
            // the server answers "B", the login is rejected.
            if (!loginData.Success)
            {
                failed = true;
                Logger.LogCategory("Login FAILED - failed result", LogCategory);
            } 
            else if (!String.IsNullOrEmpty(userUniqueID) && loginData.UserUniqueID != userUniqueID)
            {
                failed = true;
                Logger.LogCategory("Login FAILED - different user ID", LogCategory);
            }

            if (failed)
            {
                StandardDialog.Show(Strings.LOGIN_FAILED_ERROR, MessageBoxButtons.OK, this, Strings.LOGIN_FAILED_TITLE, _lockHandle);
                return false;
            }

            Logger.LogCategory("Login - SUCCEEDED", LogCategory);
            // The fields are assigned only after both checks pass, so a rejected login never
            // changes them.
            userToken = loginData.UserToken;
            userUniqueID = loginData.UserUniqueID;
            userCert = loginData.UserCert;
            communityURL = loginData.CommunityURL;
            appStoreURL = loginData.AppStoreURL;
            return true;
        }

        private bool DoCreate()
        {
            string email = userAccountLoginPanel1.txtEmail.Text;
            string password = userAccountLoginPanel1.txtPassword.Text;

            try
            {
                // The finally block restores the default cursor on every exit, including the early
                // return after a failed creation and an exception thrown by CreateAccount.
                Cursor = Cursors.WaitCursor;
                // create account
                UserLoginService.LoginResultData loginData = UserLoginService.CreateAccount(email, password);
                if (!loginData.Success)
                {
                    Logger.LogCategory("CreateAccount - FAILED", LogCategory);
                    return false;
                }
                
                Logger.LogCategory("CreateAccount - SUCCEEDED", LogCategory);
                userToken = loginData.UserToken;
                userUniqueID = loginData.UserUniqueID;
                userCert = loginData.UserCert;
                communityURL = loginData.CommunityURL;
                appStoreURL = loginData.AppStoreURL;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            return true;
        }

        private bool DoForgotPassword()
        {
            string email = forgotPasswordPanel1.txtEmail.Text;
            // The result is only logged here; the caller decides what the user sees.
            if(!UserLoginService.ForgotPassword(email))
            {
                Logger.LogCategory("ForgotPassword - FAILED", LogCategory);
                return false;
            }

            Logger.LogCategory("ForgotPassword - SUCCEEDED", LogCategory);
            return true;
        }


        private void userAccountLoginPanel1_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Carries the closing DialogResult, the email text, and the service values back to the
        /// caller of Show.
        /// </summary>
        public class UserAccountWizardDialogResult
        {
            public DialogResult DialogResult { get; set; }
            public string UserEmail { get; set; }
            public string UserToken { get; set; }
            public string UserUniqueID { get; set; }
            public string UserCert { get; set; }
            public string CommunityURL { get; set; }
            public string AppStoreURL { get; set; }
        }
    }
}
