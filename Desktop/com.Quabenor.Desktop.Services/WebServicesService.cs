/*
 * Wraps each call to the remote web service behind one static entry point, turning proxy results
 * and exceptions into returnCodeType values the desktop code can test. Every call method first
 * builds its request header through a matching Create...Header helper; each helper starts from
 * InitializeStandardHeaderInfo, which copies the stored user email, session token and installation
 * GUID, plus the current culture, version and product name, into the header. The helpers then
 * overwrite or add the fields specific to that request. The call methods log under one category,
 * turn a thrown exception into returnCodeType.Exception, log the server's code and message, and
 * cast the numeric code to returnCodeType for the caller.
 */
using System;
using Logger = com.Quabenor.Common.Debugging.Logging.Logger;

namespace com.Quabenor.Desktop.Services
{
    //WebServicesService provides a SINGLE point for all web services calls
    internal static class WebServicesService
    {
        /// <summary>
        /// Category passed with every Logger.LogCategory call below, so all web service traffic can
        /// be filtered together in the log.
        /// </summary>
        private const string _logCategory = "WebServicesService";

        //this enum must match the enum in the webservices file
        internal enum returnCodeType
        {
            Unknown = -999,
            /// <summary>
            /// The call methods below return this value when the proxy call throws, so callers can
            /// tell a failed request apart from a code the server sent back.
            /// </summary>
            Exception = -9999,
            Success = 0,

            /// <summary>
            /// The server can return codes not listed here; the cast in the call methods keeps the
            /// raw number, so for example -6 becomes a returnCodeType with no named member.
            /// </summary>
            ProductAlreadyRegistered = -1,
            InvalidUserToken = -5
        }

        /// <summary>
        /// Immutable result of Login and CreateAccount: the setters are private, so all values are
        /// fixed by one of the two constructors.
        /// </summary>
        internal class LoginResultData
        {
            /// <summary>
            /// Used for the exception path, where only the code is known; every string property
            /// stays null.
            /// </summary>
            public LoginResultData(returnCodeType returnCode)
            {
                ReturnCode = returnCode;
            }

            /// <summary>
            /// Used once the server has answered, whether or not the code is Success; the strings
            /// are stored as given and may be null if the server sent none.
            /// </summary>
            public LoginResultData(returnCodeType returnCode, string userEmail, string userToken, string userUniqueID,
                                   string userCert, string communityURL, string appStoreURL)
            {
                ReturnCode = returnCode;
                UserEmail = userEmail;
                UserToken = userToken;
                UserUniqueID = userUniqueID;
                UserCert = userCert;
                CommunityURL = communityURL;
                AppStoreURL = appStoreURL;
            }

            public returnCodeType ReturnCode
            {
                get;
                private set;
            }

            public string UserEmail
            {
                get;
                private set;
            }

            public string UserToken
            {
                get;
                private set;
            }

            public string UserUniqueID
            {
                get;
                private set;
            }

            public string UserCert
            {
                get;
                private set;
            }

            public string CommunityURL
            {
                get;
                private set;
            }

            public string AppStoreURL
            {
                get;
                private set;
            }
        }

        #region HeaderHelpers
        /// <summary>
        /// Fills the shared fields of any header type through a StandardHeader reference and
        /// returns false when no stored system data exists; every Create...Header helper returns
        /// null in that case.
        /// </summary>
        internal static bool InitializeStandardHeaderInfo(ref WebServices.GalvoNia.StandardHeader headerOut)
        {
            var standardHeader = CreateStandardHeader();

            if (standardHeader == null)
                return false;

            // Each field is coalesced to an empty string so the outgoing header never carries a
            // null in these fields, even if the freshly built header had one.
            headerOut.desktopUser = standardHeader.desktopUser ?? "";
            headerOut.desktopCulture = standardHeader.desktopCulture ?? "";
            headerOut.desktopGUID = standardHeader.desktopGUID ?? "";
            headerOut.desktopVersion = standardHeader.desktopVersion ?? "";
            headerOut.userToken = standardHeader.userToken ?? "";
            headerOut.desktopApplication = standardHeader.desktopApplication ?? "";

            return true;
        }

        /// <summary>
        /// Builds a fresh StandardHeader from the system table row and the running application;
        /// returns null when the system table has no data, which is how the whole header chain
        /// reports "not set up".
        /// </summary>
        internal static WebServices.GalvoNia.StandardHeader CreateStandardHeader()
        {
            var systemData = Database.Tables.SystemTable.GetSystemData();

            if (systemData == null)
                return null;

            // The email and session token come from the database and fall back to empty strings;
            // the culture, GUID, version and product name are read fresh on each call.
            return new WebServices.GalvoNia.StandardHeader
                       {
                           desktopUser = systemData.UserEmail ?? "",
                           desktopCulture = System.Windows.Forms.Application.CurrentCulture.ToString(),
                           desktopGUID = systemData.InstallationGUID.ToString(),
                           desktopVersion = CustomControls.VersionHelper.GetVersionInfo().ToString(),
                           userToken = systemData.UserOnlineSessionToken ?? "",
                           desktopApplication = System.Windows.Forms.Application.ProductName
                       };
        }

        /// <summary>
        /// Login header: the standard fields are filled first, then the caller's credentials
        /// replace the stored user and token.
        /// </summary>
        internal static WebServices.GalvoNia.LoginHeader CreateLoginHeader(string email, string password, string existingToken)
        {
            var loginHeader = new WebServices.GalvoNia.LoginHeader();
            // The derived header is viewed as its StandardHeader base, so the fields set through
            // stdHeader land on the same object that is returned.
            WebServices.GalvoNia.StandardHeader stdHeader = loginHeader;
            if (!InitializeStandardHeaderInfo(ref stdHeader))
                return null;

            // These overrides must come after InitializeStandardHeaderInfo, which would otherwise
            // overwrite them with the stored email and token; the same token is written into both
            // existingToken and userToken.
            loginHeader.password = password ?? "";
            loginHeader.existingToken = existingToken ?? "";
            loginHeader.userToken = existingToken ?? "";
            // The email is assigned as given, without the empty-string fallback used for password
            // and token, so a null email stays null.
            loginHeader.desktopUser = email;

            return loginHeader;
        }

        internal static WebServices.GalvoNia.DownloadUserCertificateHeader CreateDownloadUserCertificateHeader()
        {
            // No request-specific fields; the header carries only the standard user, token and
            // installation data.
            var header = new WebServices.GalvoNia.DownloadUserCertificateHeader();
            WebServices.GalvoNia.StandardHeader stdHeader = header;
            if (!InitializeStandardHeaderInfo(ref stdHeader))
                return null;

            return header;
        }

        internal static WebServices.GalvoNia.DownloadPenCertificateHeader CreateDownloadPenCertificateHeader(string penSN)
        {
            var header = new WebServices.GalvoNia.DownloadPenCertificateHeader();
            WebServices.GalvoNia.StandardHeader stdHeader = header;
            if (!InitializeStandardHeaderInfo(ref stdHeader))
                return null;

            // The serial is added after the standard fields; the stored user token in the header
            // identifies who is asking for this pen's certificate.
            header.penSerial = penSN;

            return header;
        }

        internal static WebServices.GalvoNia.ForgotPasswordHeader CreateForgotPasswordHeader(string email)
        {
            var header = new WebServices.GalvoNia.ForgotPasswordHeader();
            WebServices.GalvoNia.StandardHeader stdHeader = header;
            if (!InitializeStandardHeaderInfo(ref stdHeader))
                return null;

            // Replaces the stored user with the typed email, since a password reset can be
            // requested for an address other than the one in the system table.
            header.desktopUser = email;

            return header;
        }

        /// <summary>
        /// First step of pen registration; the pen's serial and display name ride on top of the
        /// standard fields.
        /// </summary>
        internal static WebServices.GalvoNia.BeginPenRegistrationHeader CreateBeginPenRegistrationHeader(string penSerialNumber, string penName)
        {
            var beginRegistrationHeader = new WebServices.GalvoNia.BeginPenRegistrationHeader();
            WebServices.GalvoNia.StandardHeader stdHeader = beginRegistrationHeader;
            if (!InitializeStandardHeaderInfo(ref stdHeader))
                return null;

            beginRegistrationHeader.penSerial = penSerialNumber;
            beginRegistrationHeader.penName = penName;

            return beginRegistrationHeader;
        }

        /// <summary>
        /// Carries the same serial and name as the begin step; callers are expected to pass
        /// matching values for one registration.
        /// </summary>
        internal static WebServices.GalvoNia.CompletePenRegistrationHeader CreateCompletePenRegistrationHeader(string penSerialNumber, string penName)
        {
            var completePenRegistrationHeader = new WebServices.GalvoNia.CompletePenRegistrationHeader();
            WebServices.GalvoNia.StandardHeader stdHeader = completePenRegistrationHeader;
            if (!InitializeStandardHeaderInfo(ref stdHeader))
                return null;

            completePenRegistrationHeader.penSerial = penSerialNumber;
            completePenRegistrationHeader.penName = penName;

            return completePenRegistrationHeader;
        }

        /// <summary>
        /// The new account's email is written both as the header user and as the email field,
        /// replacing the stored user, and the password is sent as given with no empty-string
        /// fallback.
        /// </summary>
        internal static WebServices.GalvoNia.CreateAccountHeader CreateCreateAccountHeader(string email, string password)
        {
            var createAccountHeader = new WebServices.GalvoNia.CreateAccountHeader();
            WebServices.GalvoNia.StandardHeader stdHeader = createAccountHeader;
            if (!InitializeStandardHeaderInfo(ref stdHeader))
                return null;

            createAccountHeader.desktopUser = email;
            createAccountHeader.email = email;
            createAccountHeader.password = password;

            return createAccountHeader;
        }

        /// <summary>
        /// First step of removing a pen from the account; only the serial is added.
        /// </summary>
        internal static WebServices.GalvoNia.BeginUnregisterPenHeader CreateBeginUnregisterPenHeader(string penSerialNumber)
        {
            var beginUnregisterPenHeader = new WebServices.GalvoNia.BeginUnregisterPenHeader();
            WebServices.GalvoNia.StandardHeader stdHeader = beginUnregisterPenHeader;
            if (!InitializeStandardHeaderInfo(ref stdHeader))
                return null;

            beginUnregisterPenHeader.penSerial = penSerialNumber;

            return beginUnregisterPenHeader;
        }

        /// <summary>
        /// Second step of pen removal, built the same way as the begin step.
        /// </summary>
        internal static WebServices.GalvoNia.CompleteUnregisterPenHeader CreateCompleteUnregisterPenHeader(string penSerialNumber)
        {
            var completeUnregisterPenHeader = new WebServices.GalvoNia.CompleteUnregisterPenHeader();
            WebServices.GalvoNia.StandardHeader stdHeader = completeUnregisterPenHeader;
            if (!InitializeStandardHeaderInfo(ref stdHeader))
                return null;

            completeUnregisterPenHeader.penSerial = penSerialNumber;

            return completeUnregisterPenHeader;
        }

        internal static WebServices.GalvoNia.CheckForPenApplicationsHeader CreateCheckForPenApplicationsHeader()
        {
            // No request-specific fields; the server decides which pen applications apply from the
            // standard header data.
            var checkHeader = new WebServices.GalvoNia.CheckForPenApplicationsHeader();
            WebServices.GalvoNia.StandardHeader stdHeader = checkHeader;
            if (!InitializeStandardHeaderInfo(ref stdHeader))
                return null;

            return checkHeader;
        }

        internal static WebServices.GalvoNia.CheckForDesktopUpdatesHeader CreateCheckForDesktopUpdatesHeader()
        {
            var checkHeader = new WebServices.GalvoNia.CheckForDesktopUpdatesHeader();
            WebServices.GalvoNia.StandardHeader stdHeader = checkHeader;
            if (!InitializeStandardHeaderInfo(ref stdHeader))
                return null;

            // The platform is fixed to the literal "windows" for every update check from this
            // client.
            checkHeader.platform = "windows";

            return checkHeader;
        }

        /// <summary>
        /// The member names themselves are sent to the server as strings by CreateUploadFileHeader,
        /// so renaming a member changes what the server receives.
        /// </summary>
        internal enum UploadFileType
        {
            UserSession,
            UserPages,
            PenCrashDump,
            DesktopDataMetrics,
            PenDataMetrics
        }

        internal static WebServices.GalvoNia.UploadFileHeader CreateUploadFileHeader(UploadFileType fileType, string srcPath)
        {
            var uploadHeader = new WebServices.GalvoNia.UploadFileHeader();
            WebServices.GalvoNia.StandardHeader stdHeader = uploadHeader;
            if (!InitializeStandardHeaderInfo(ref stdHeader))
                return null;

            // ToString on the enum yields the member name, for example UploadFileType.PenCrashDump
            // becomes "PenCrashDump".
            uploadHeader.type = fileType.ToString();
            // Only the local path goes into the header; how the file content is read and sent is
            // left to the proxy's UploadFile.
            uploadHeader.filePathToUpload = srcPath;

            return uploadHeader;
        }

        internal static WebServices.GalvoNia.GetNotificationsHeader CreateGetNotificationsHeader()
        {
            // No request-specific fields; notifications are requested for the user and
            // installation in the standard header.
            var header = new WebServices.GalvoNia.GetNotificationsHeader();
            WebServices.GalvoNia.StandardHeader stdHeader = header;
            if (!InitializeStandardHeaderInfo(ref stdHeader))
                return null;

            return header;
        }

        #endregion

        #region WebServices Logins

        /// <summary>
        /// Signs in with the given credentials or an existing token and returns the server's code
        /// together with the user data the server sent back.
        /// </summary>
        internal static LoginResultData Login(string email, string password, string token)
        {
            Logger.LogCategory("WebServices.Login", _logCategory);

            var loginHeader = CreateLoginHeader(email, password, token);
            WebServices.GalvoNia.LoginResults loginResults;

            // A thrown proxy call is logged and turned into a LoginResultData whose only value is
            // the Exception code, so callers never see the exception itself.
            try
            {
                loginResults = WebServices.GalvoNia.GalvoNia.Login(loginHeader);
            }
            catch (Exception ex)
            {
                Logger.LogCategory("WebServices.Login threw exception: " + ex.Message, _logCategory);
                return new LoginResultData(returnCodeType.Exception);
            }

            // A non-zero code is logged with the server message, for example "returned: -5 - "
            // followed by the text, before the result is built.
            if (loginResults.returnCode.HasValue && loginResults.returnCode.Value != 0)
                Logger.LogCategory("WebServices.Login returned: " + loginResults.returnCode + (" - " + loginResults.serverMessage), _logCategory);
            else
                Logger.LogCategory("WebServices.Login - SUCCESS", _logCategory);

            // The result is built the same way for success and failure codes; the email comes from
            // the argument, not from the server, and the other strings come straight from the
            // response.
            return new LoginResultData((returnCodeType)loginResults.returnCode.Value, email, loginResults.token, loginResults.uniqueID,
                                       loginResults.userCertificate, loginResults.communityURL,
                                       loginResults.appStoreURL);
        }

        /// <summary>
        /// Follows the same steps as Login but calls CreateAccount and builds its header from email
        /// and password only.
        /// </summary>
        internal static LoginResultData CreateAccount(string email, string password)
        {
            Logger.LogCategory("WebServices.CreateAccount", _logCategory);

            var createAccountHeader = CreateCreateAccountHeader(email, password);
            WebServices.GalvoNia.CreateAccountResults createAccountResults;

            try
            {
                createAccountResults = WebServices.GalvoNia.GalvoNia.CreateAccount(createAccountHeader);
            }
            catch (Exception ex)
            {
                Logger.LogCategory("WebServices.CreateAccount threw exception: " + ex.Message, _logCategory);
                return new LoginResultData(returnCodeType.Exception);
            }

            if (createAccountResults.returnCode.HasValue && createAccountResults.returnCode.Value != 0)
                Logger.LogCategory("WebServices.CreateAccount returned: " + createAccountResults.returnCode + (" - " + createAccountResults.serverMessage), _logCategory);
            else
                Logger.LogCategory("WebServices.CreateAccount - SUCCESS", _logCategory);

            // As in Login, the account data is returned whatever the code is, so callers should
            // check ReturnCode before using the strings.
            return new LoginResultData((returnCodeType)createAccountResults.returnCode.Value, email, createAccountResults.token,
                                       createAccountResults.uniqueID, createAccountResults.userCertificate,
                                       createAccountResults.communityURL, createAccountResults.appStoreURL);
        }

        /// <summary>
        /// Asks the server for a pen's certificate; the certificate text comes back through penCert
        /// and the status through the return value.
        /// </summary>
        internal static returnCodeType DownloadPenCertificate(string penSN, out string penCert)
        {
            Logger.LogCategory("WebServices.DownloadPenCertificate", _logCategory);
            // The out value starts empty so callers get an empty string on both the exception path
            // and the failure path.
            penCert = "";
            var downloadHeader = CreateDownloadPenCertificateHeader(penSN);
            WebServices.GalvoNia.DownloadPenCertificateResults results;

            try
            {
                results = WebServices.GalvoNia.GalvoNia.DownloadPenCertificate(downloadHeader);
            }
            catch (Exception ex)
            {
                Logger.LogCategory("WebServices.DownloadPenCertificate threw exception: " + ex.Message, _logCategory);
                return returnCodeType.Exception;
            }

            if (results.returnCode.HasValue && results.returnCode.Value != 0)
                Logger.LogCategory("WebServices.DownloadPenCertificate returned: " + results.returnCode + (" - " + results.serverMessage), _logCategory);
            else
            {
                // The certificate is copied only on the success branch; on a non-zero code penCert
                // stays empty.
                penCert = results.penCertificate;
                Logger.LogCategory("WebServices.DownloadPenCertificate - SUCCESS", _logCategory);
            }

            return (returnCodeType)results.returnCode.Value;
        }

        /// <summary>
        /// Starts pen registration; on success the server returns a URL, handed back through url,
        /// and otherwise url stays empty.
        /// </summary>
        internal static returnCodeType BeginPenRegistration(string penSerialNumber, string penName, out string url)
        {
            Logger.LogCategory("WebServices.BeginPenRegistration", _logCategory);
            url = "";
            var registerPenHeader = CreateBeginPenRegistrationHeader(penSerialNumber, penName);
            WebServices.GalvoNia.BeginPenRegistrationResults results;

            try
            {
                results = WebServices.GalvoNia.GalvoNia.BeginPenRegistration(registerPenHeader);
            }
            catch (Exception ex)
            {
                Logger.LogCategory("WebServices.BeginPenRegistration threw exception: " + ex.Message, _logCategory);
                return returnCodeType.Exception;
            }

            if (results.returnCode.HasValue && results.returnCode.Value != 0)
                Logger.LogCategory("WebServices.BeginPenRegistration returned: " + results.returnCode + (" - " + results.serverMessage), _logCategory);
            else
            {
                // The URL is copied only when the server reports no error code.
                url = results.URL;
                Logger.LogCategory("WebServices.BeginPenRegistration - SUCCESS", _logCategory);
            }

            return (returnCodeType)results.returnCode.Value;
        }

        /// <summary>
        /// Second step of pen registration; it returns only the status code and has no out data.
        /// </summary>
        internal static returnCodeType CompletePenRegistration(string penSerialNumber, string penName)
        {
            Logger.LogCategory("WebServices.CompletePenRegistration", _logCategory);
            var registerPenHeader = CreateCompletePenRegistrationHeader(penSerialNumber, penName);
            WebServices.GalvoNia.CompletePenRegistrationResults results;

            try
            {
                results = WebServices.GalvoNia.GalvoNia.CompletePenRegistration(registerPenHeader);
            }
            catch (Exception ex)
            {
                Logger.LogCategory("WebServices.CompletePenRegistration threw exception: " + ex.Message, _logCategory);
                return returnCodeType.Exception;
            }

            // The failure path returns early after logging; both paths return the server's code
            // cast to returnCodeType.
            if (results.returnCode.HasValue && results.returnCode.Value != 0)
            {
                Logger.LogCategory("WebServices.CompletePenRegistration returned: " + results.returnCode + (" - " + results.serverMessage), _logCategory);
                return (returnCodeType)results.returnCode.Value;
            }
            
            Logger.LogCategory("WebServices.CompletePenRegistration - SUCCESS", _logCategory);
            
            return (returnCodeType)results.returnCode.Value;
        }

        /// <summary>
        /// Sends a password reset request for the given email and returns the server's code, or
        /// Exception if the call throws.
        /// </summary>
        internal static returnCodeType ForgotPassword(string email)
        {
            Logger.LogCategory("WebServices.ForgotPassword", _logCategory);
            var forgotPasswordHeader = CreateForgotPasswordHeader(email);
            WebServices.GalvoNia.ForgotPasswordResults results;

            try
            {
                results = WebServices.GalvoNia.GalvoNia.ForgotPassword(forgotPasswordHeader);
            }
            catch (Exception ex)
            {
                Logger.LogCategory("WebServices.ForgotPassword threw exception: " + ex.Message, _logCategory);
                return returnCodeType.Exception;
            }

            if (results.returnCode.HasValue && results.returnCode.Value != 0)
                Logger.LogCategory("WebServices.ForgotPassword returned: " + results.returnCode + (" - " + results.serverMessage), _logCategory);
            else
                Logger.LogCategory("WebServices.ForgotPassword - SUCCESS", _logCategory);

            return (returnCodeType)results.returnCode.Value;
        }

        /// <summary>
        /// The begin step calls the proxy's UnRegisterPen method, and its log lines use that name
        /// rather than BeginUnregisterPen.
        /// </summary>
        internal static returnCodeType BeginUnregisterPen(string penSN)
        {
            Logger.LogCategory("WebServices.BeginUnregisterPen", _logCategory);
            var beginUnregisterPenHeader = CreateBeginUnregisterPenHeader(penSN);
            WebServices.GalvoNia.BeginUnregisterPenResults results;

            try
            {
                results = WebServices.GalvoNia.GalvoNia.UnRegisterPen(beginUnregisterPenHeader);
            }
            catch (Exception ex)
            {
                Logger.LogCategory("WebServices.UnRegisterPen threw exception: " + ex.Message, _logCategory);
                return returnCodeType.Exception;
            }

            if (results.returnCode.HasValue && results.returnCode.Value != 0)
                Logger.LogCategory("WebServices.UnRegisterPen returned: " + results.returnCode + " - " + results.serverMessage, _logCategory);
            else
                Logger.LogCategory("WebServices.UnRegisterPen - SUCCESS", _logCategory);

            return (returnCodeType)results.returnCode.Value;
        }

        /// <summary>
        /// Second step of pen removal; returns the server's code, or Exception if the call throws.
        /// </summary>
        internal static returnCodeType CompleteUnregisterPen(string penSN)
        {
            Logger.LogCategory("WebServices.CompleteUnRegisterPen", _logCategory);
            var completeUnregisterPenHeader = CreateCompleteUnregisterPenHeader(penSN);
            WebServices.GalvoNia.CompleteUnregisterPenResults results;

            try
            {
                results = WebServices.GalvoNia.GalvoNia.CompleteUnRegisterPen(completeUnregisterPenHeader);
            }
            catch (Exception ex)
            {
                Logger.LogCategory("WebServices.CompleteUnRegisterPen threw exception: " + ex.Message, _logCategory);
                return returnCodeType.Exception;
            }

            if (results.returnCode.HasValue && results.returnCode.Value != 0)
                Logger.LogCategory("WebServices.CompleteUnRegisterPen returned: " + results.returnCode + (" - " + results.serverMessage), _logCategory);
            else
                Logger.LogCategory("WebServices.CompleteUnRegisterPen - SUCCESS", _logCategory);

            return (returnCodeType)results.returnCode.Value;
        }

        /// <summary>
        /// Fetches the list of pen applications; on the exception path results stays null and
        /// Exception is returned, so callers must check the code before reading results.
        /// </summary>
        internal static returnCodeType CheckForPenApplications(out WebServices.GalvoNia.CheckForPenApplicationsResults results)
        {
            results = null;
            Logger.LogCategory("WebServices.CheckForPenApplications", _logCategory);
            var checkForPenApplicationsHeader = CreateCheckForPenApplicationsHeader();

            try
            {
                results = WebServices.GalvoNia.GalvoNia.CheckForPenApplications(checkForPenApplicationsHeader);
            }
            catch (Exception ex)
            {
                Logger.LogCategory("WebServices.CheckForPenApplications threw exception: " + ex.Message, _logCategory);
                return returnCodeType.Exception;
            }

            // Only negative codes other than -6 count as failure; -6, zero and any positive code
            // take the success branch. For example, -5 is logged and returned as InvalidUserToken,
            // while -6 is logged as "SUCCESS:-6".
            if ((results.returnCode < 0) && (results.returnCode != -6))
            {
                Logger.LogCategory("WebServices.CheckForPenApplications returned: " + results.returnCode + (" - " + results.serverMessage), _logCategory);
            }
            else       
            {
                Logger.LogCategory("WebServices.CheckForPenApplications - SUCCESS:" + results.returnCode, _logCategory);
                // The code is reset to 0 in the response object itself, so both the returned value
                // and results.returnCode read Success for every code that took this branch.
                results.returnCode = 0;

                if (results.penApps != null)
                {
                    foreach (WebServices.GalvoNia.PenApplication penApp in results.penApps)
                    {
                        // Each application is logged with its download and product identifiers,
                        // and with the pen types and system flag, which helps trace what the
                        // server offered.
                        Logger.LogCategory("App:" + penApp.downloadName + " DownloadGUID:" + penApp.downloadGUID + " ProductID:" + penApp.productId + " ProductVersion:" + penApp.productVersion + " PenTypes:" + penApp.penTypes + " System:" + penApp.isSystemSoftware, _logCategory);
                    }
                }
            }

            // Runs on both branches, so whenever the call did not throw, callers can enumerate
            // penApps without a null check; a missing list becomes an empty array.
            if (results.penApps == null)
                results.penApps = new WebServices.GalvoNia.PenApplication[0];
                
            return (returnCodeType)results.returnCode.Value;
        }

        /// <summary>
        /// Checks for desktop updates; the response is handed back whole through results, which
        /// stays null if the call throws.
        /// </summary>
        internal static returnCodeType CheckForDesktopUpdates(out WebServices.GalvoNia.CheckForDesktopUpdatesResults results)
        {
            results = null;
            Logger.LogCategory("WebServices.CheckForDesktopUpdates", _logCategory);
            var checkForUpdatesHeader = CreateCheckForDesktopUpdatesHeader();

            try
            {
                results = WebServices.GalvoNia.GalvoNia.CheckForDesktopUpdates(checkForUpdatesHeader);
            }
            catch (Exception ex)
            {
                Logger.LogCategory("WebServices.CheckForDesktopUpdates threw exception: " + ex.Message, _logCategory);
                return returnCodeType.Exception;
            }

            if (results.returnCode.HasValue && results.returnCode.Value != 0)
                Logger.LogCategory("WebServices.CheckForDesktopUpdates returned: " + results.returnCode + (" - " + results.serverMessage), _logCategory);
            else
                Logger.LogCategory("WebServices.CheckForDesktopUpdates - SUCCESS", _logCategory);

            return (returnCodeType)results.returnCode.Value;
        }

        /// <summary>
        /// Uploads the file at srcFile labelled with the given type; the response comes back
        /// through results, and is null on the exception path.
        /// </summary>
        internal static returnCodeType UploadFile(UploadFileType uploadFileType, string srcFile, out WebServices.GalvoNia.UploadFileResults results)
        {
            results = null;
            Logger.LogCategory("WebServices.UploadFile", _logCategory);
            var uploadHeader = CreateUploadFileHeader(uploadFileType, srcFile);

            try
            {
                results = WebServices.GalvoNia.GalvoNia.UploadFile(uploadHeader);
            }
            catch (Exception ex)
            {
                Logger.LogCategory("WebServices.UploadFile threw exception: " + ex.Message, _logCategory);
                return returnCodeType.Exception;
            }

            if (results.returnCode.HasValue && results.returnCode.Value != 0)
                Logger.LogCategory("WebServices.UploadFile returned: " + results.returnCode + (" - " + results.serverMessage), _logCategory);
            else
                Logger.LogCategory("WebServices.UploadFile - SUCCESS", _logCategory);

            return (returnCodeType)results.returnCode.Value;
        }

        /// <summary>
        /// Fetches notifications; like the other out-based calls, results is null when the call
        /// throws and Exception is returned.
        /// </summary>
        internal static returnCodeType GetNotifications(out WebServices.GalvoNia.GetNotificationsResults results)
        {
            results = null;
            Logger.LogCategory("WebServices.GetNotifications", _logCategory);
            var header = CreateGetNotificationsHeader();

            try
            {
                results = WebServices.GalvoNia.GalvoNia.GetNotifications(header);
            }
            catch (Exception ex)
            {
                Logger.LogCategory("WebServices.GetNotifications threw exception: " + ex.Message, _logCategory);
                return returnCodeType.Exception;
            }

            if (results.returnCode.HasValue && results.returnCode.Value != 0)
                Logger.LogCategory("WebServices.GetNotifications returned: " + results.returnCode + (" - " + results.serverMessage), _logCategory);
            else
                Logger.LogCategory("WebServices.GetNotifications - SUCCESS", _logCategory);

            // A missing notification list becomes an empty array whatever the returned code, so
            // callers that got a response can loop over dictArray directly.
            if (results.dictArray == null)
                results.dictArray = new WebServices.GalvoNia.GetNotificationsResults.Notification[0];

            return (returnCodeType)results.returnCode.Value;
        }

        #endregion


        /// <summary>
        /// Returns true only when system data exists and both the stored email and the online
        /// session token are non-empty; a row with either value null or empty counts as not signed
        /// in.
        /// </summary>
        internal static bool UserEmailAndTokenExist()
        {
            var systemData = Database.Tables.SystemTable.GetSystemData();

            if (systemData == null)
                return false;

            if (String.IsNullOrEmpty(systemData.UserEmail) || String.IsNullOrEmpty(systemData.UserOnlineSessionToken))
                return false;

            return true;
        }
    }
}
