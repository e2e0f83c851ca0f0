using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using com.Quabenor.Desktop.Utilities.FileSystem;
using com.Quabenor.Desktop.Utilities.WebClient;
using com.Quabenor.Desktop.WebServices.GalvoNia;
using CookComputing.XmlRpc;
using Xunit;

namespace Desktop.Tests
{
    public class WebServicesTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "ws" + Guid.NewGuid().ToString("N"));
        private readonly GalvoNiaServer.Server _server;

        public WebServicesTests()
        {
            Directory.CreateDirectory(_dir);
            Paths.MyQuabenorFolder = _dir;
            _server = new GalvoNiaServer.Server(0, Path.Combine(_dir, "data"), Path.Combine(_dir, "updates"));
            // GalvoNia logs in over HTTPS: trust exactly the stand-in's self-signed certificate.
            ServicePointManager.ServerCertificateValidationCallback = (s, cert, chain, errors) => cert.GetCertHashString() == _server.Certificate.GetCertHashString();
            GalvoNia.Initialize(_server.Endpoint, false, false, _dir);
        }

        public void Dispose()
        {
            ServicePointManager.ServerCertificateValidationCallback = null;
            GalvoNia.Timeout = 30000;
            _server.Dispose();
            Directory.Delete(_dir, true);
        }

        private static string NewAccount(string email)
        {
            return GalvoNia.CreateAccount(new CreateAccountHeader { desktopUser = email, email = email, password = "secret" }).token;
        }

        [Fact]
        public void AccountCreateLoginLogoutAndWrongPassword()
        {
            GalvoNia.Initialize(_server.Endpoint, true, true, Path.Combine(_dir, "trace"));
            var created = GalvoNia.CreateAccount(new CreateAccountHeader { desktopUser = "Ann@example.com", email = "Ann@example.com", password = "secret" });
            Assert.Equal(0, created.returnCode);
            Assert.Equal(-3, GalvoNia.CreateAccount(new CreateAccountHeader { email = "ann@example.com", password = "x" }).returnCode);

            var login = GalvoNia.Login(new LoginHeader { desktopUser = "ann@example.com", password = "secret" });
            Assert.Equal(0, login.returnCode);
            Assert.Equal(created.uniqueID, login.uniqueID);
            Assert.NotEqual(created.token, login.token);
            Assert.Equal(-2, GalvoNia.Login(new LoginHeader { desktopUser = "ann@example.com", password = "wrong" }).returnCode);
            Assert.Equal(0, GalvoNia.Login(new LoginHeader { desktopUser = "ann@example.com", existingToken = login.token }).returnCode);

            Assert.Equal(0, GalvoNia.Logout(new LogoutHeader { userToken = login.token }).returnCode);
            Assert.Equal(-5, GalvoNia.Logout(new LogoutHeader { userToken = login.token }).returnCode);
            // SaveXMLRPCRequests/Responses: the Tracer keeps each call and answer.
            Assert.Equal(14, Directory.GetFiles(Path.Combine(_dir, "trace"), "XMLRPC_*.xml").Length);
        }

        [Fact]
        public void PenRegistrationAndUnregistration()
        {
            string ann = NewAccount("ann@example.com"), bob = NewAccount("bob@example.com");
            var begun = GalvoNia.BeginPenRegistration(new BeginPenRegistrationHeader { userToken = ann, penSerial = "AYE-123", penName = "Ann's pen" });
            Assert.Equal(0, begun.returnCode);
            Assert.Contains("AYE-123", begun.URL);
            Assert.Equal(-4, GalvoNia.DownloadPenCertificate(new DownloadPenCertificateHeader { userToken = ann, penSerial = "AYE-123" }).returnCode);
            Assert.Equal(-4, GalvoNia.CompletePenRegistration(new CompletePenRegistrationHeader { userToken = bob, penSerial = "AYE-123" }).returnCode);
            Assert.Equal(0, GalvoNia.CompletePenRegistration(new CompletePenRegistrationHeader { userToken = ann, penSerial = "AYE-123" }).returnCode);

            Assert.NotEmpty(GalvoNia.DownloadPenCertificate(new DownloadPenCertificateHeader { userToken = ann, penSerial = "AYE-123" }).penCertificate);
            Assert.Equal(-1, GalvoNia.BeginPenRegistration(new BeginPenRegistrationHeader { userToken = bob, penSerial = "AYE-123" }).returnCode);
            Assert.Equal(-4, GalvoNia.UnRegisterPen(new BeginUnregisterPenHeader { userToken = bob, penSerial = "AYE-123" }).returnCode);

            Assert.Equal(0, GalvoNia.UnRegisterPen(new BeginUnregisterPenHeader { userToken = ann, penSerial = "AYE-123" }).returnCode);
            Assert.Equal(0, GalvoNia.CompleteUnRegisterPen(new CompleteUnregisterPenHeader { userToken = ann, penSerial = "AYE-123" }).returnCode);
            Assert.Equal(0, GalvoNia.BeginPenRegistration(new BeginPenRegistrationHeader { userToken = bob, penSerial = "AYE-123" }).returnCode);
        }

        [Fact]
        public void UploadUpdatesPenApplicationsAndNotifications()
        {
            string ann = NewAccount("ann@example.com");
            var upload = GalvoNia.UploadFile(new UploadFileHeader { userToken = ann, type = "UserSession", filePathToUpload = "Session" });
            string src = Path.Combine(_dir, "session.afd");
            File.WriteAllBytes(src, new byte[] { 1, 2, 0, 255, 13, 10 });
            Assert.Equal(LSWebClient.TransferResult.Success, new LSWebClient().UploadFile(src, upload.uploadLocation, out string error));
            Assert.Equal(File.ReadAllBytes(src), File.ReadAllBytes(Path.Combine(_dir, "data", "uploads", "ann@example.com", "UserSession", "session.afd")));

            Assert.Null(GalvoNia.CheckForDesktopUpdates(new CheckForDesktopUpdatesHeader { platform = "windows" }).newVersion);
            Directory.CreateDirectory(Path.Combine(_dir, "updates", "windows"));
            File.WriteAllText(Path.Combine(_dir, "updates", "windows", "2.1.0.exe"), "old");
            File.WriteAllText(Path.Combine(_dir, "updates", "windows", "2.3.0-mandatory.exe"), "new");
            var update = GalvoNia.CheckForDesktopUpdates(new CheckForDesktopUpdatesHeader { platform = "windows", desktopVersion = "2.2.0" });
            Assert.Equal("2.3.0", update.newVersion);
            Assert.True(update.mandatory);
            Assert.Equal("new", new WebClient().DownloadString(update.URL));
            Assert.Null(GalvoNia.CheckForDesktopUpdates(new CheckForDesktopUpdatesHeader { platform = "windows", desktopVersion = "2.3.0" }).newVersion);

            Directory.CreateDirectory(Path.Combine(_dir, "updates", "penapps"));
            File.WriteAllLines(Path.Combine(_dir, "updates", "penapps", "piano.app"), new[] { "downloadName=Piano", "penTypes=1,2", "isSystemSoftware=true" });
            var apps = GalvoNia.CheckForPenApplications(new CheckForPenApplicationsHeader { userToken = ann });
            Assert.Equal("Piano", apps.penApps[0].downloadName);
            Assert.Equal("1,2", apps.penApps[0].penTypes);
            Assert.True(apps.penApps[0].isSystemSoftware);
            Assert.Equal(-5, GalvoNia.CheckForPenApplications(new CheckForPenApplicationsHeader { userToken = "none" }).returnCode);

            Assert.Empty(GalvoNia.GetNotifications(new GetNotificationsHeader { userToken = ann }).dictArray);
            GalvoNia.BeginPenRegistration(new BeginPenRegistrationHeader { userToken = ann, penSerial = "AYE-9" });
            GalvoNia.CompletePenRegistration(new CompletePenRegistrationHeader { userToken = ann, penSerial = "AYE-9" });
            GalvoNia.UnRegisterPen(new BeginUnregisterPenHeader { userToken = ann, penSerial = "AYE-9" });
            GalvoNia.CompleteUnRegisterPen(new CompleteUnregisterPenHeader { userToken = ann, penSerial = "AYE-9" });
            var notification = Assert.Single(GalvoNia.GetNotifications(new GetNotificationsHeader { userToken = ann }).dictArray);
            Assert.Equal(GetNotificationsResults.NotificationType.PEN_UNREGISTRATION.ToString(), notification.notification);
            Assert.Equal("AYE-9", notification.payload);
        }

        [Fact]
        public void ServerThatDoesNotAnswer()
        {
            // An HTTP error is an XmlRpcException: GalvoNia tries twice more, then its caller gets the exception.
            GalvoNia.Initialize(_server.Endpoint + "gone", false, false, _dir);
            Assert.Contains("404", Assert.Throws<XmlRpcException>(() => GalvoNia.GetStorageQuota(new GetStorageQuotaHeader())).Message);
            Assert.Equal(3, _server.Requests);

            // A server that takes the call and never answers: the timeout is a WebException, not retried.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            GalvoNia.Initialize("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port, false, false, _dir);
            GalvoNia.Timeout = 500;
            Assert.Equal(WebExceptionStatus.Timeout, Assert.Throws<WebException>(() => GalvoNia.CheckForDesktopUpdates(new CheckForDesktopUpdatesHeader())).Status);
            silent.AcceptTcpClient().Close();
            Assert.False(silent.Pending());
            silent.Stop();
        }
    }
}
