using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.CustomControls;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Plugins.PenPlugins;
using static com.Quabenor.Desktop.Views.Highlights.Highlights;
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
    public class DesktopServicesTests : ServerTests
    {
        public DesktopServicesTests()
        {
            UserSettings.Instance.Debug.ServerEndpoint = _server.Endpoint;
            Assert.True(StartupServiceManager.InitializeBackendServices());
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
        public void ALaterStartKeepsTheUsersTemplates()
        {
            File.WriteAllText(Path.Combine(Paths.GetFolder(Paths.SpecialFolder.UserInitialTemplatesTemplates), "Lined.afd"), "starter");
            string mine = Path.Combine(Paths.GetFolder(Paths.SpecialFolder.UserTemplates), "Lined.afd");
            File.WriteAllText(mine, "mine");
            Assert.True(StartupServiceManager.InitializeBackendServices());
            Assert.Equal("mine", File.ReadAllText(mine));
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

        // A notebook file (an AFD archive as stubs/native/afpdocument.c reads it) imported as the Import command does, with its
        // template as the marketplace delivered it; page 1 carries a Paper Replay recording of 26 AAC frames (603 ms) from pen time 1000.
        private PageModel ImportNotebookWithRecording(out RecordingsModel recording)
        {
            string notebook = Path.Combine(_dir, "nb");
            Directory.CreateDirectory(Path.Combine(notebook, "data", "0"));
            File.WriteAllText(Path.Combine(notebook, "document"), "AFD 2.5\nguid 0x0A1B\ntitle Meeting notes\nauthor Pen\npattern main.pattern\n" +
                "page 4000 5000 0 pages/0\npage 4000 5000 1 pages/1\npage 4000 5000 1 pages/2\n" +
                "area pages/1 0 4 100 200 3900 200 3900 4800 100 4800\narea pages/2 0 4 100 200 3900 200 3900 4800 100 4800\n");
            File.WriteAllText(Path.Combine(notebook, "data", "0", "1.stf"), "stroke 1000 3 110 210 0 1150 2260 150 2190 3300 300\n");
            File.WriteAllText(Path.Combine(notebook, "data", "0", "2.stf"), "stroke 2000 2 300 400 0 310 420 5\n");
            System.IO.Compression.ZipFile.CreateFromDirectory(notebook, Path.Combine(Paths.GetFolder(Paths.SpecialFolder.GadgetsMarketplaceContent), "0x0A1B"));
            System.IO.Compression.ZipFile.CreateFromDirectory(notebook, notebook + ".LSNB");
            FileSystemDataServices.InitializeService(null);
            FileSystemDataServices.TransferFromFileSystem(notebook + ".LSNB");
            NotebookModel imported = NotebookTable.SelectNotebooksByState(-1, NotebookModel.NotebookState.Archived).Rows.Values.Single();
            PageModel page = PageTable.GetPageByPageNumber(imported.ID, 1);

            recording = RecordingsTable.CreateInstance().CreateRow();
            recording.PenID = 7;
            recording.RecordingGUID = "0x12";
            recording.Name = "Lecture";
            recording.StartTime = 1000;
            recording.EndTime = recording.StartTime + 603;
            recording.DurationInMilliseconds = 603;
            recording.AudioClips.Add(new RecordingsModel.AudioClip { FileName = "audio1.aac", StartTime = recording.StartTime, EndTime = recording.EndTime });
            recording.Pages = new List<RecordingsModel.RecordingNotebookPage> { new RecordingsModel.RecordingNotebookPage(imported.ID, page.ID, false) { SessionOffset = 1000, StrokeStartTime = 1000, StrokeEndTime = 1300 } };
            RecordingsTable.CreateInstance().UpdateItem(recording);
            string audio = Path.Combine(Paths.GetRecordingsFolder(7), "0x12");
            Directory.CreateDirectory(audio);
            // ADTS frames of 1024 samples at 44.1 kHz, header only
            File.WriteAllBytes(Path.Combine(audio, "audio1.aac"), Enumerable.Repeat(new byte[] { 0xFF, 0xF1, 0x50, 0x80, 0x00, 0xFF, 0xFC }, 26).SelectMany(b => b).ToArray());
            page.MediaItems = new List<MediaItem> { new MediaItem(PaperReplayPlugin.UniqueIdentifier, recording.ID) };
            PageTable.CreateInstance().UpdateItem(page);
            return page;
        }

        [Fact]
        public void ImportedPagesRenderAndDeleteWithTheirAudio()
        {
            RecordingsModel recording;
            PageModel page = ImportNotebookWithRecording(out recording);
            Assert.Equal(new[] { new Point(10, 10), new Point(1050, 2060), new Point(2090, 3100) }, page.Strokes.Single().Points);

            using (Bitmap image = PageRenderingService.RenderPageToBitmap(page, false))
            {
                Assert.Equal(Color.White.ToArgb(), image.GetPixel(image.Width - 1, 0).ToArgb());
                // along the first stroke segment, (10,10) to (1050,2060) at 7.05 page units a pixel
                Assert.Contains(Enumerable.Range(0, 50), i => Enumerable.Range(-1, 3).Any(d => image.GetPixel((10 + 1040 * i / 50) * 100 / 705 + d, (10 + 2050 * i / 50) * 100 / 705).GetBrightness() < 0.8));
            }
            using (Bitmap image = PageRenderingService.RenderPageToBitmap(page, true))
                Assert.Equal(0, image.GetPixel(image.Width - 1, 0).A);

            Assert.Equal(new[] { recording.ID }, AudioDataManager.GetRecordingsForNotebook((long)page.NotebookID).Select(r => r.ID));
            PageDataManager.DeletePagesFromDatabase(new[] { PageTable.GetPageByPageNumber((long)page.NotebookID, 2) }, true);
            Assert.Single(PageTable.GetPagesForNotebook((long)page.NotebookID).Rows);
            PageDataManager.DeleteNotebook((long)page.NotebookID, true);
            Assert.Null(NotebookTable.CreateInstance().GetRow((long)page.NotebookID));
            Assert.False(Directory.Exists(Path.Combine(Paths.GetRecordingsFolder(7), "0x12")));
        }

        [Fact]
        public void PencastOfAPageCarriesItsRecording()
        {
            RecordingsModel recording;
            PageModel page = ImportNotebookWithRecording(out recording);
            string pencast = Path.Combine(_dir, "pencast.afd");
            Assert.True(AfdCreationService.CreateAfd(new AfdCreationService.PencastCreationData { PageList = { page }, AudioList = { recording }, DestinationAFD = pencast, PencastName = "Lecture" }));

            string content = Path.Combine(_dir, "pencast");
            System.IO.Compression.ZipFile.ExtractToDirectory(pencast, content);
            Assert.True(File.Exists(Path.Combine(content, "document")));
            Assert.True(File.Exists(Path.Combine(content, "audio", "0x12", "audio1.aac")));
            SessionInfoFileReader reader = new SessionInfoFileReader(Path.Combine(content, "audio", "0x12", "session.info"));
            SessionInfo session = reader.ParseInfoFile();
            reader.Close();
            Assert.Equal(new object[] { "Lecture", 1000L, "audio1.aac", 1 }, new object[] { session.Name, session.StartTime, session.AudioClips.Single().Name, session.StrokeData.Single().PageTemplateNumber });
        }

        [Fact]
        public void PaperReplayAnimatorFollowsTheAudio()
        {
            RecordingsModel recording;
            PageModel page = ImportNotebookWithRecording(out recording);
            DesktopPageViewer viewer = new DesktopPageViewer();
            PaperReplayAnimator animator = new PaperReplayAnimator(viewer) { Enabled = true };
            long initializedAt = -1;
            animator.AnimatorInitialized += (pages, id, sessionTime) => initializedAt = sessionTime;
            viewer.CurrentPageItem = page;
            string inactive = PaperReplayInactiveHighlight.PaperReplayInactiveID + "_" + recording.ID;
            Assert.Single(viewer.GetHighlightsForType(inactive));
            ManualResetEvent ended = new ManualResetEvent(false);
            EventHandler<AudioService.SessionEndedEventArgs> onEnded = (s, e) => ended.Set();
            AudioService.SessionEnded += onEnded;
            try
            {
                animator.StartAnimationByTime(recording.ID, null);
                Assert.Equal(0, initializedAt);
                Assert.True(AudioService.Playing);
                Assert.Equal(603, AudioService.CurrentLengthInMilliseconds);
                string playing = PaperReplayPlayingForeground.PaperReplayPlayingForegroundID + "_" + recording.ID;
                for (int i = 0; i < 50 && viewer.GetHighlightsForType(playing).Count == 0; i++)
                    Thread.Sleep(20);
                Assert.Single(viewer.GetHighlightsForType(playing));
                Assert.InRange(AudioService.CurrentPositionInRtc, 1000, 1603);

                Assert.True(ended.WaitOne(3000));
                Assert.False(AudioService.Playing);
                Assert.Empty(viewer.GetHighlightsForType(playing));
                Assert.Single(viewer.GetHighlightsForType(inactive));
            }
            finally
            {
                AudioService.SessionEnded -= onEnded;
                AudioService.StopAndUnloadClip();
            }
        }
        [Fact]
        public void DockedPenIsVerifiedSelectedAndSynced()
        {
            // The pen's services hold static state (PenService, MainForm, the selector): they run in a domain of their own.
            AppDomain domain = AppDomain.CreateDomain("pen", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                PenDock dock = (PenDock)domain.CreateInstanceAndUnwrap(typeof(PenDock).Assembly.FullName, typeof(PenDock).FullName);
                Assert.Equal(new[] { "2.2.0.456", "True", "True", "Meeting notes", "2", "2" }, dock.Sync(Path.Combine(_dir, "pendomain"), _server.Endpoint));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }

    // The program's start as MainForm runs it (backend, then the UI services, then the pen service), with a docked pen of the
    // pen stand-in (stubs/PenCommSdk) that is registered to the local user and holds a notebook.
    public class PenDock : MarshalByRefObject
    {
        public string[] Sync(string dir, string endpoint)
        {
            Paths.MyQuabenorFolder = dir;
            UserSettings.Instance.Debug.ServerEndpoint = endpoint;
            StartupServiceManager.InitializeBackendServices();
            SystemModel system = SystemTable.GetSystemData();
            system.UserCertificate = "CERT";
            system.UserOnlineSessionToken = "token";
            SystemTable.CreateInstance().UpdateItem(system);
            PenModel known = PenTable.CreateInstance().CreateRow();
            known.SerialNumber = "AYE-DOCK-01";
            known.Name = "Kitchen pen";
            PenTable.CreateInstance().UpdateItem(known);

            string pen = Path.Combine(dir, "pen");
            string notebook = Path.Combine(pen, "notebooks", "0x0A1B");
            Directory.CreateDirectory(Path.Combine(notebook, "data", "0"));
            Directory.CreateDirectory(Path.Combine(pen, "penlets"));
            File.WriteAllText(Path.Combine(pen, "pen.ini"), "PenID=AYE-DOCK-01\nPenSize=1000000\nMemorySystem=1000\nSoftwareRev=PULSE-020200\nSoftwareSvnRev=456\n0x8010=CERT\n0x8011=Kitchen pen\n0x8012=UID");
            File.WriteAllText(Path.Combine(notebook, "document"), "AFD 2.5\nguid 0x0A1B\ntitle Meeting notes\nauthor Pen\npattern main.pattern\n" +
                "page 4000 5000 0 pages/0\npage 4000 5000 1 pages/1\npage 4000 5000 1 pages/2\n");
            File.WriteAllText(Path.Combine(notebook, "data", "0", "1.stf"), "stroke 1000 2 110 210 0 150 260 4\n");
            File.WriteAllText(Path.Combine(notebook, "data", "0", "2.stf"), "stroke 2000 2 300 400 0 310 420 5\n");
            System.IO.Compression.ZipFile.CreateFromDirectory(notebook, Path.Combine(Paths.GetFolder(Paths.SpecialFolder.GadgetsMarketplaceContent), "0x0A1B"));
            File.WriteAllText(Path.Combine(notebook, "notebook.ini"), "Title=Meeting notes");

            // MainForm's Shown handler starts the UI services, then the pen service, and completes the initialization.
            MainForm main = null;
            Thread ui = new Thread(() => Application.Run(main = new MainForm()));
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            for (int i = 0; i < 300 && (main == null || !main.InitializationComplete); i++)
                Thread.Sleep(100);
            Environment.SetEnvironmentVariable(GARTATRO.PenCommSdk.PulsePens.FolderVariable, pen);
            try
            {
                NotebookModel synced = null;
                for (int i = 0; i < 300 && (synced == null || com.Quabenor.Desktop.Pen.PenService.GetPenState(known.ID) != com.Quabenor.Desktop.Pen.PenState.Idle); i++)
                {
                    Thread.Sleep(100);
                    synced = NotebookTable.GetNotebookByGuidAndCopyAndState(known.ID, "0x0A1B", 0, NotebookModel.NotebookState.Current);
                }
                return new[] { PenTable.GetPenBySerialNumber("AYE-DOCK-01").FirmwareVersion, (PenSelectorService.GetSelectedPenDatabaseID() == known.ID).ToString(),
                    PenSelectorService.IsSelectedPenConnected().ToString(), synced == null ? null : synced.Name, synced == null ? null : PageTable.GetPagesForNotebook(synced.ID).Rows.Count.ToString(),
                    // the handwriting search runs only with the engine's licence: the new pages stay queued
                    synced == null ? null : SearchIndexQueueTable.GetPendingIndexEntriesForNotebook(synced.ID).Rows.Count.ToString() };
            }
            finally
            {
                Environment.SetEnvironmentVariable(GARTATRO.PenCommSdk.PulsePens.FolderVariable, null);
                main.Invoke((MethodInvoker)main.Close);
                ui.Join(10000);
            }
        }
    }
}
