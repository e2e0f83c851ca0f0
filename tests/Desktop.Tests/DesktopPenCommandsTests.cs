using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using com.Quabenor.Desktop.CustomControls;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.DesktopSettings;
using com.Quabenor.Desktop.Pen;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Utilities.FileSystem;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;
using Xunit;
using Strings = com.Quabenor.Desktop.Resources.Strings.Strings;

namespace Desktop.Tests
{
    // The pen's menu commands and controllers as MainForm binds them, with a pen docked through the pen stand-in
    // (stubs/PenCommSdk); the program runs in a domain of its own (its pen services hold static state).
    public class DesktopPenCommandsTests : ServerTests
    {
        private void Started(Action<PenDesk> job, string unfinishedGroup = null, bool registered = true)
        {
            AppDomain domain = AppDomain.CreateDomain("pen", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                PenDesk desk = (PenDesk)domain.CreateInstanceAndUnwrap(typeof(PenDesk).Assembly.FullName, typeof(PenDesk).FullName);
                desk.Start(_dir, _server.Endpoint, _server.Certificate.GetCertHashString(), unfinishedGroup, registered);
                try
                {
                    job(desk);
                }
                finally
                {
                    desk.Stop();
                }
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void RenamePenIsOffForAnUndockedPenAndRenamesADockedOne()
        {
            Started(desk =>
            {
                // the pen in the database, not docked: its name is written into the pen, so the item is off
                Assert.False(desk.Enabled("renameSmartpenToolStripMenuItem"));
                desk.Dock();
                desk.Click("renameSmartpenToolStripMenuItem", "Desk pen");
                Assert.Equal(new[] { "Desk pen", "Desk pen" }, desk.PenNames());
            });
        }

        // Docked, the pen can't be removed; undocked, it can (the pen commands follow the pen selector's redrawn entry).
        [Fact]
        public void RemovePenTurnsOnWhenThePenIsUndocked()
        {
            Started(desk =>
            {
                desk.Dock();
                Assert.False(desk.Enabled("removeSmartpenToolStripMenuItem"));
                desk.Undock();
                Assert.True(desk.Enabled("removeSmartpenToolStripMenuItem"));
            });
        }

        // A pen without a name on the desktop: the box that asks for one on dock refuses an empty name and stays open.
        [Fact]
        public void ThePenNameBoxOnDockRefusesAnEmptyNameAndTakesAGoodOne()
        {
            Started(desk =>
            {
                Assert.Equal(new[] { "Smartpen name cannot be empty.", "closed" }, desk.NameOnDock("", "Desk pen"));
                Assert.Equal(new[] { "Desk pen", "Desk pen" }, desk.PenNames());
            });
        }

        [Fact]
        public void TransferPenLogCopiesTheDockedPensLogIntoTheTempFolder()
        {
            Started(desk =>
            {
                desk.Dock();
                Assert.Single(desk.Click("transferPenLogToolStripMenuItem", DialogResult.OK));
                Assert.Equal(new[] { "java: boot", "panic at 0x10" }, File.ReadAllLines(Path.Combine(_dir, "Temp", "Pen_AYE-PEN-01.log")));
            });
        }

        [Fact]
        public void RecoverPenReloadsTheSystemSoftwareIntoThePen()
        {
            Started(desk =>
            {
                desk.Dock();
                desk.AddDownload(BaseFileItemModel.SystemSoftwareGroupName, "pulse.dfu", FileItemModel.FileTypes.Firmware, "2.2.0.456");
                Assert.Equal(new[] { "RecoverPenDialog" }, desk.Click("recoverSmartpenToolStripMenuItem", DialogResult.Abort));
                Assert.True(desk.Installed("firmware/pulse.dfu"));
            });
        }

        [Fact]
        public void RecoverPenDialogClosesWhenThePenIsUndocked()
        {
            Started(desk =>
            {
                desk.Dock();
                Assert.Equal(new[] { "RecoverPenDialog" }, desk.Click("recoverSmartpenToolStripMenuItem", false));
            });
        }

        // A group whose install the last undock cut short is installed when the pen docks again, before the sync
        // that the pen's state queue holds back until the pen is idle again.
        [Fact]
        public void AnUnfinishedGroupIsInstalledOnDockBeforeTheSync()
        {
            Started(desk =>
            {
                desk.AddDownload("Extras", "Calculator.jar", FileItemModel.FileTypes.PenApp, "1.0");
                desk.Dock();
                Assert.True(desk.Installed("penlets/Calculator/Calculator.jar"));
            }, "Extras");
        }

        // Delete from Smartpen in the recordings view's context menu, confirmed: the session leaves the pen; the
        // desktop keeps the recording and its audio, marked as no longer on the pen (archived).
        [Fact]
        public void RemoveRecordingFromPenDeletesTheSessionFromThePen()
        {
            Started(desk =>
            {
                string session = desk.Record();
                desk.Dock();
                Assert.Equal(new[] { "MessageBoxForm" }, desk.ClickRecording(Strings.SESSION_CONTEXT_DELETE_RECORDING_FROM_PEN, DialogResult.OK));
                Assert.False(desk.Installed(session));
                Assert.Equal(new[] { "Lecture False True" }, desk.Recordings()); // name, on the pen, audio on the desktop
            });
        }

        // Debug > Set Pen Date Time: the pen's user time, a day behind, becomes the computer's clock (ms since 1970, local time)
        [Fact]
        public void SetPenDateTimeSetsThePensUserTimeFromTheComputersClock()
        {
            Started(desk =>
            {
                File.AppendAllText(Path.Combine(_dir, "pen", "pen.ini"), "\nUserTimeOffset=-86400000");
                desk.Dock();
                Assert.Empty(desk.Click("SetPenDateTime"));
                long offset = long.Parse(File.ReadAllLines(Path.Combine(_dir, "pen", "pen.ini")).Single(l => l.StartsWith("UserTimeOffset=")).Substring(15));
                Assert.InRange(offset - (long)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMilliseconds, -5000, 5000);
            });
        }

        [Fact]
        public void AGroupThatDoesNotFitOnThePenIsNotInstalled()
        {
            Started(desk =>
            {
                desk.AddDownload("Extras", "Atlas.jar", FileItemModel.FileTypes.PenApp, "1.0", 1000000);
                Assert.Equal(new[] { "MessageBoxForm" }, desk.DockAnswering(DialogResult.OK));
                Assert.False(desk.Installed("penlets/Atlas/Atlas.jar"));
            }, "Extras");
        }

        // A pen not yet registered docks: Finish in the registration wizard begins the registration on the server and opens
        // its page in the online view; the page's link (raised as the browser's navigation, as a click raises it) completes
        // the registration, and Upload Pages then uploads the pen's page.
        [Fact]
        public void TheRegistrationPagesLinkCompletesThePensRegistrationAndItsPagesThenUpload()
        {
            Started(desk =>
            {
                Assert.Equal(new[] { "NewUserRegistrationWizard" }, desk.DockAnswering(DialogResult.OK));
                // the page at the URL that the stand-in gave the program for it
                string page = new WebClient().DownloadString(_server.Endpoint.Replace("xmlrpc/", "registerPen?serial=AYE-PEN-01&name=Kitchen%20pen"));
                string link = WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Match(page, "href=\"(ldcommand:[^\"]*)\"").Groups[1].Value);
                Assert.Equal(new[] { "MessageBoxForm" }, desk.Navigate(link, DialogResult.OK));
                Assert.Equal("True True", desk.Registered());
                Assert.Equal(new[] { "InputBox", "MessageBoxForm" }, desk.UploadPage("Meeting page", DialogResult.OK));
                Assert.Single(Directory.GetFiles(Path.Combine(_dir, "server", "uploads", "ann@example.com", "UserPages")));
            }, registered: false);
        }

        // The online view's page asks, through its links, for the server's pen applications and then for one of them: the
        // downloads-available dialog lists it, and the download, no bundle, is refused with a message.
        [Fact]
        public void TheOnlinePagesLinksQueryTheServerAndDownloadAnItem()
        {
            Started(desk =>
            {
                desk.Dock();
                Directory.CreateDirectory(Path.Combine(_dir, "updates", "penapps"));
                File.WriteAllLines(Path.Combine(_dir, "updates", "penapps", "piano.app"), new[] { "downloadName=Piano", "downloadGUID=piano", "penTypes=1", "penLocale=0",
                    "isSystemSoftware=true", "downloadURL=" + _server.Endpoint.Replace("xmlrpc/", "files/penapps/piano.app") });
                desk.Click("quabenorOnlineMenuItem");
                Assert.Equal(new[] { "DownloadsAvailableDialog" }, desk.Navigate("ldcommand:?ACTION=QUERYSERVER", DialogResult.Cancel));
                Assert.Equal(new[] { "MessageBoxForm" }, desk.Navigate("ldcommand:?ACTION=DOWNLOAD&DOWNLOADGUID=piano", DialogResult.OK));
            });
        }
    }

    // The program's start as MainForm runs it, with a pen registered to the local user (or not yet registered) docked.
    public class PenDesk : MarshalByRefObject
    {
        private MainForm _main;
        private Thread _ui;
        private string _pen;
        private PenModel _known;

        public void Start(string dir, string endpoint, string certificate, string unfinishedGroup, bool registered)
        {
            Paths.MyQuabenorFolder = dir;
            UserSettings.Instance.Debug.ServerEndpoint = endpoint;
            StartupServiceManager.InitializeBackendServices();
            SystemModel system = SystemTable.GetSystemData();
            // signed in to the server stand-in (over HTTPS: its own certificate is trusted), with the certificate that registers the pen
            ServicePointManager.ServerCertificateValidationCallback = (s, cert, chain, errors) => cert.GetCertHashString() == certificate;
            system.UserEmail = "ann@example.com";
            system.UserOnlineSessionToken = UserLoginService.CreateAccount(system.UserEmail, "secret").UserToken;
            system.UserCertificate = "CERT";
            SystemTable.CreateInstance().UpdateItem(system);
            _known = PenTable.CreateInstance().CreateRow();
            _known.SerialNumber = "AYE-PEN-01";
            _known.Name = "Kitchen pen";
            _known.UpdatingGroupName = unfinishedGroup;
            PenTable.CreateInstance().UpdateItem(_known);

            _pen = Path.Combine(dir, "pen");
            Directory.CreateDirectory(Path.Combine(_pen, "penlets"));
            File.WriteAllText(Path.Combine(_pen, "pen.ini"), "PenID=AYE-PEN-01\nPenSize=1000000\nMemorySystem=1000\nSoftwareRev=PULSE-020200\nSoftwareSvnRev=456\n0x8010=" + (registered ? "CERT" : "") + "\n0x8011=Kitchen pen");
            File.WriteAllText(Path.Combine(_pen, "debug.log"), "java: boot\npanic at 0x10");
            string notebook = Path.Combine(_pen, "notebooks", "0x0A1B");
            Directory.CreateDirectory(Path.Combine(notebook, "data", "0"));
            File.WriteAllText(Path.Combine(notebook, "document"), "AFD 2.5\nguid 0x0A1B\ntitle Meeting notes\nauthor Pen\npattern main.pattern\npage 4000 5000 1 pages/0\n");
            File.WriteAllText(Path.Combine(notebook, "data", "0", "0.stf"), "stroke 1000 2 110 210 0 150 260 4\n");
            System.IO.Compression.ZipFile.CreateFromDirectory(notebook, Path.Combine(Paths.GetFolder(Paths.SpecialFolder.GadgetsMarketplaceContent), "0x0A1B"));

            _ui = new Thread(() => Application.Run(_main = new MainForm()));
            _ui.SetApartmentState(ApartmentState.STA);
            _ui.Start();
            for (int i = 0; i < 300 && (_main == null || !_main.InitializationComplete); i++)
                Thread.Sleep(100);
        }

        public string[] DockAnswering(params object[] answers)
        {
            return Answering(Dock, answers);
        }

        public void Dock()
        {
            Environment.SetEnvironmentVariable(GARTATRO.PenCommSdk.PulsePens.FolderVariable, _pen);
            ProgramStart.Wait(() => PenService.GetPenState(_known.ID) == PenState.Idle);
        }

        // The pen's name gone from the database, it docks: each name is typed into the box the program opens and OK
        // clicked; returns the box's message after each click, or "closed".
        public string[] NameOnDock(params string[] names)
        {
            _known.Name = "";
            PenTable.CreateInstance().UpdateItem(_known);
            Form box = null;
            Environment.SetEnvironmentVariable(GARTATRO.PenCommSdk.PulsePens.FolderVariable, _pen);
            ProgramStart.Wait(() => (box = (Form)_main.Invoke((Func<Form>)(() => Application.OpenForms.OfType<InputBox>().FirstOrDefault(f => f.Visible)))) != null);
            var seen = new List<string>();
            foreach (string name in names)
            {
                _main.Invoke((MethodInvoker)(() => ServerTests.TypeAndClickOK(box, name)));
                Thread.Sleep(500);
                seen.Add((string)_main.Invoke((Func<string>)(() => box.Visible ? ServerTests.All(box).First(c => c.Name == "lblError").Text : "closed")));
            }
            ProgramStart.Wait(() => PenService.GetPenState(_known.ID) == PenState.Idle);
            return seen.ToArray();
        }

        public void Undock()
        {
            Environment.SetEnvironmentVariable(GARTATRO.PenCommSdk.PulsePens.FolderVariable, null);
            ProgramStart.Wait(() => PenService.GetPenState(_known.ID) == PenState.Unknown);
        }

        public void Stop()
        {
            Undock(); // undocked before the window closes
            _main.Invoke((MethodInvoker)_main.Close);
            _ui.Join(10000);
        }

        private ToolStripMenuItem Item(string field)
        {
            FieldInfo menu = typeof(MainForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance);
            object debug = typeof(MainForm).GetField("_debugOnlyDesignerCode", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            return (ToolStripMenuItem)(menu != null ? menu.GetValue(_main) : debug.GetType().GetField(field).GetValue(debug));
        }

        public bool Enabled(string field)
        {
            return (bool)_main.Invoke((Func<bool>)(() => Item(field).Enabled));
        }

        // Answers the modal dialogs that open, in order: a text is typed into the dialog's text box and confirmed, a
        // DialogResult is pressed, false undocks the pen instead; returns the dialogs' type names once all are answered.
        public string[] Answering(Action run, params object[] answers)
        {
            var shown = new List<string>();
            _main.Invoke((MethodInvoker)delegate
            {
                var handled = new HashSet<Form>(Application.OpenForms.Cast<Form>());
                var timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !handled.Contains(f));
                    if (dialog == null)
                        return;
                    handled.Add(dialog);
                    object answer = answers[shown.Count];
                    lock (shown)
                        shown.Add(dialog.GetType().Name);
                    if (shown.Count == answers.Length)
                        timer.Dispose();
                    if (answer is bool)
                        Directory.Move(_pen, _pen + "-out");
                    else if (answer is string)
                    {
                        ServerTests.All(dialog).OfType<TextBox>().First().Text = (string)answer;
                        answer = DialogResult.OK;
                    }
                    if (answer is DialogResult)
                        dialog.DialogResult = (DialogResult)answer;
                };
                timer.Start();
            });
            run();
            ProgramStart.Wait(() => { lock (shown) return shown.Count == answers.Length; });
            lock (shown)
                return shown.ToArray();
        }

        public string[] Click(string field, params object[] answers)
        {
            ProgramStart.Wait(() => Enabled(field)); // as a user waits for it: the pen's state reaches the commands after Dock sees it
            return Click(Item(field), answers);
        }

        private string[] Click(ToolStripItem item, object[] answers)
        {
            IAsyncResult click = null;
            string[] shown = Answering(() => click = _main.BeginInvoke((MethodInvoker)item.PerformClick), answers);
            return click.AsyncWaitHandle.WaitOne(30000) ? shown : shown.Concat(new[] { "still open" }).ToArray();
        }

        // The docked pen's recording, selected in the recordings view: clicks its context menu's item of that text.
        public string[] ClickRecording(string text, params object[] answers)
        {
            ProgramStart.Wait(() => PenService.GetPenState(_known.ID) == PenState.Idle && RecordingsTable.GetAllRecordingsForPen(_known.ID).Rows.Count == 1);
            _main.Invoke((MethodInvoker)Item("recordingsMenuItem").PerformClick);
            var view = (RecordingsForm)MainForm._viewController.CurrentViewForm;
            var grid = (DataGridView)view.Controls[0];
            ProgramStart.Wait(() => (int)_main.Invoke((Func<int>)(() => grid.Rows.Count)) == 1);
            _main.Invoke((MethodInvoker)(() => { grid.ClearSelection(); grid.Rows[0].Selected = true; }));
            return Click(view.gridViewContextMenu.Items.Cast<ToolStripItem>().Single(i => i.Text == text), answers);
        }

        // A Paper Replay session of one clip on the pen; returns its info file.
        public string Record()
        {
            return ProgramStart.WriteSession(_pen, 1103L, 26, info => info.Write((short)0)).Substring(_pen.Length + 1) + "/session.info";
        }

        public string[] Recordings()
        {
            return RecordingsTable.GetAllRecordingsForPen(_known.ID).Rows.Values.Select(r => r.Name + " " + r.OnPen + " " + File.Exists(Path.Combine(Paths.GetRecordingsFolder(_known.ID), r.RecordingGUID, "audio1.aac"))).ToArray();
        }

        public void AddDownload(string group, string file, FileItemModel.FileTypes type, string version, int size = 10)
        {
            FileItemModel item = FileItemTable.CreateInstance().CreateRow();
            item.GUID = Path.GetFileNameWithoutExtension(file);
            item.Name = item.GUID;
            item.FileName = file;
            item.FileFolder = Paths.GetExtractedDownloadFilesFolder(1, "0");
            File.WriteAllText(item.FilePath, new string('x', size));
            item.Size = (ulong)new FileInfo(item.FilePath).Length;
            item.FileType = type;
            item.Version = item.GroupVersion = version;
            item.GroupName = group;
            item.SystemGroup = group == BaseFileItemModel.SystemSoftwareGroupName;
            item.TransferAction = FileItemModel.TransferActionType.Adding;
            item.PenType = 1;
            item.Locale = "0";
            item.DownloadDateTime = DateTime.Now;
            FileItemTable.CreateInstance().UpdateItem(item);
        }

        // Once the pen's notebook is synced and the pen idle: whether the file is on the pen.
        public bool Installed(string file)
        {
            ProgramStart.Wait(() => PenService.GetPenState(_known.ID) == PenState.Idle && NotebookTable.GetNotebookByGuidAndCopyAndState(_known.ID, "0x0A1B", 0, NotebookModel.NotebookState.Current) != null);
            return File.Exists(Path.Combine(_pen, file));
        }

        // The online view's page navigates to the URL (a link clicked): the browser's Navigating event, answering the dialogs.
        // The browser is looked for once it is initialized (its Initialize, which pumps messages, turns its context menu off).
        public string[] Navigate(string url, params object[] answers)
        {
            Func<LDWebBrowser> browser = () => (LDWebBrowser)_main.Invoke((Func<LDWebBrowser>)(() => ServerTests.All(MainForm._viewController.CurrentViewForm).OfType<LDWebBrowser>().FirstOrDefault(b => !b.IsWebBrowserContextMenuEnabled)));
            ProgramStart.Wait(() => browser() != null);
            return Answering(() => _main.BeginInvoke((MethodInvoker)(() => typeof(WebBrowser).GetMethod("OnNavigating", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(browser(), new object[] { new WebBrowserNavigatingEventArgs(new Uri(url), "") }))), answers);
        }

        // Whether the pen holds the signed-in user's certificate, and whether its row is registered.
        public string Registered()
        {
            string cert = SystemTable.GetUserCertificate();
            return (File.ReadAllLines(Path.Combine(_pen, "pen.ini")).Contains("0x8010=" + cert) && cert.Length > 0) + " " + (PenTable.CreateInstance().GetRow(_known.ID).UserCertificate == cert);
        }

        // The pen's synced page shown in the library, and its Upload button clicked.
        public string[] UploadPage(params object[] answers)
        {
            NotebookModel notebook = null;
            ProgramStart.Wait(() => (notebook = NotebookTable.GetNotebookByGuidAndCopyAndState(_known.ID, "0x0A1B", 0, NotebookModel.NotebookState.Current)) != null);
            _main.Invoke((MethodInvoker)Item("pageViewerMenuItem").PerformClick);
            var view = (NotebookAndPageForm)MainForm._viewController.CurrentViewForm;
            _main.Invoke((MethodInvoker)(() => view.ViewPage(notebook.ID, PageTable.GetPagesForNotebook(notebook.ID).Rows.Values.First().ID, null)));
            return Answering(() => _main.BeginInvoke((MethodInvoker)(() => view._commandController.CmdUploadPages.ExecuteEvent(view.btnUploadPages, EventArgs.Empty))), answers);
        }

        public string[] PenNames()
        {
            return new[] { PenTable.CreateInstance().GetRow(_known.ID).Name, File.ReadAllLines(Path.Combine(_pen, "pen.ini")).Single(l => l.StartsWith("0x8011=")).Substring(7) };
        }
    }
}
