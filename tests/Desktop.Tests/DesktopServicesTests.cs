using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Serialization;
using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Desktop.Database;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.DesktopSettings;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Updates;
using com.Quabenor.Desktop.Utilities.FileSystem;
using com.Quabenor.Desktop.Utilities.Zip;
using com.Quabenor.Desktop.WebServices.GalvoNia;
using Xunit;

namespace Desktop.Tests
{
    // The desktop's services over the database, the server stand-in (stubs/GalvoNiaServer) and the audio stand-in (stubs/native/LSAudio2.c).
    public class DesktopServicesTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "svc" + Guid.NewGuid().ToString("N"));
        private readonly GalvoNiaServer.Server _server;

        public DesktopServicesTests()
        {
            Paths.MyQuabenorFolder = _dir;
            _server = new GalvoNiaServer.Server(0, Path.Combine(_dir, "server"), Path.Combine(_dir, "updates"));
            // GalvoNia logs in over HTTPS: trust exactly the stand-in's self-signed certificate.
            ServicePointManager.ServerCertificateValidationCallback = (s, cert, chain, errors) => cert.GetCertHashString() == _server.Certificate.GetCertHashString();
            UserSettings.Instance.Debug.ServerEndpoint = _server.Endpoint;
            Assert.True(StartupServiceManager.InitializeBackendServices());
        }

        public void Dispose()
        {
            ServicePointManager.ServerCertificateValidationCallback = null;
            _server.Dispose();
            Directory.Delete(_dir, true);
        }

        // The login that the account wizard stores in the System table.
        private static UserLoginService.LoginResultData SignIn(string email)
        {
            UserLoginService.LoginResultData account = UserLoginService.CreateAccount(email, "secret");
            SystemModel system = SystemTable.GetSystemData();
            system.UserEmail = email;
            system.UserOnlineSessionToken = account.UserToken;
            SystemTable.CreateInstance().UpdateItem(system);
            return account;
        }

        [Fact]
        public void LoginPenRegistrationAndNotificationsGoThroughTheServer()
        {
            UserLoginService.LoginResultData account = SignIn("ann@example.com");
            Assert.True(account.Success);
            Assert.False(UserLoginService.LoginWithPassword("ann@example.com", "wrong").Success);
            Assert.True(UserLoginService.ForgotPassword("ann@example.com"));

            string url;
            Assert.True(UserLoginService.UserLogin(false, out url));
            Assert.Equal(account.UserUniqueID, SystemTable.GetUserUniqueID());
            Assert.Equal(account.UserCert, SystemTable.GetUserCertificate());

            Assert.Equal(WebServicesService.returnCodeType.Success, WebServicesService.BeginPenRegistration("AYE-1", "Ann's pen", out url));
            Assert.Contains("AYE-1", url);
            Assert.Equal(WebServicesService.returnCodeType.Success, WebServicesService.CompletePenRegistration("AYE-1", "Ann's pen"));
            string penCert;
            Assert.Equal(WebServicesService.returnCodeType.Success, WebServicesService.DownloadPenCertificate("AYE-1", out penCert));
            Assert.NotEmpty(penCert);
            Assert.Equal(WebServicesService.returnCodeType.Success, WebServicesService.BeginUnregisterPen("AYE-1"));
            Assert.Equal(WebServicesService.returnCodeType.Success, WebServicesService.CompleteUnregisterPen("AYE-1"));
            GetNotificationsResults notifications;
            Assert.Equal(WebServicesService.returnCodeType.Success, WebServicesService.GetNotifications(out notifications));
            Assert.Equal("AYE-1", notifications.dictArray.Single().payload);

            SystemModel system = SystemTable.GetSystemData();
            system.UserOnlineSessionToken = "expired";
            SystemTable.CreateInstance().UpdateItem(system);
            Assert.Equal(WebServicesService.returnCodeType.InvalidUserToken, WebServicesService.BeginUnregisterPen("AYE-1"));
        }

        [Fact]
        public void UpdateCheckStoreQueryDownloadAndUpload()
        {
            SignIn("bob@example.com");
            Directory.CreateDirectory(Path.Combine(_dir, "updates", "windows"));
            File.WriteAllText(Path.Combine(_dir, "updates", "windows", "99.0.0-mandatory.exe"), "setup");
            DesktopUpdateQueryService.UpdateCheckResults update = DesktopUpdateQueryService.CheckForDesktopUpdate();
            Assert.True(update.UpdateAvailable && update.Mandatory);
            Assert.Equal("99.0.0", update.AvailableVersion);

            // A local bundle and a server application, each for its pen type; one pen of type 2 in the library.
            UpdateInfo info = new UpdateInfo { Name = "Sudoku" };
            info.GroupList.Add(new UpdateGroup { Name = "Sudoku", Version = "1.0", PenTypes = "2", Locale = "0", System = true, FileList = { new UpdateFile("app.jar") { FileType = BaseFileItemModel.FileTypes.PenApp } } });
            string xml = Path.Combine(_dir, "update.xml");
            using (FileStream stream = File.Create(xml))
                new XmlSerializer(typeof(UpdateInfo)).Serialize(stream, info);
            new LSZipFile(Path.Combine(Paths.GetFolder(Paths.SpecialFolder.UserApplicationFolder), "sudoku.smartpen")).AddItem(xml, "", true);
            Directory.CreateDirectory(Path.Combine(_dir, "updates", "penapps"));
            File.WriteAllLines(Path.Combine(_dir, "updates", "penapps", "piano.app"), new[] { "downloadName=Piano", "downloadGUID=piano", "penTypes=1", "isSystemSoftware=true", "downloadURL=" + _server.Endpoint.Replace("xmlrpc/", "files/penapps/piano.app") });
            PenModel pen = PenTable.CreateInstance().CreateRow();
            pen.SerialNumber = "AYE-2";
            pen.PenType = 2;
            pen.PenLocale = "0";
            PenTable.CreateInstance().UpdateItem(pen);
            WebStoreQueryService.QueryCompleteResults found = WebStoreQueryService.QueryForAvailableItems();
            Assert.Equal(new[] { "Piano", "Sudoku" }, WebStoreQueryService.UnfilteredAvailableItems.Select(i => i.Name).OrderBy(n => n));
            Assert.Equal("Sudoku", WebStoreQueryService.AvailableItems.Single().Name);

            WebStoreQueryService.WebStoreQueryItem piano = WebStoreQueryService.UnfilteredAvailableItems.Single(i => i.Name == "Piano");
            DownloadManagerModel download = new DownloadManagerModel { DownloadFileGUID = piano.DownloadFileGUID, DownloadURL = piano.DownloadURL, FolderName = Path.Combine(_dir, "downloads"), FileName = "piano.app" };
            Assert.True(WebStoreDownloadService.DownloadItem(download));
            Assert.Contains("downloadName=Piano", File.ReadAllText(Path.Combine(_dir, "downloads", "piano.app")));
            download.FileName = "../piano.app";
            Assert.False(WebStoreDownloadService.DownloadItem(download));

            Assert.True(FileUploadService.UploadFile(Path.Combine(_dir, "downloads", "piano.app"), WebServicesService.UploadFileType.UserSession, "Piano"));
            Assert.Single(Directory.GetFiles(Path.Combine(_dir, "server", "uploads", "bob@example.com", "UserSession")));
        }
    }
}
