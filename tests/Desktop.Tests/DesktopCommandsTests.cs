using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Desktop.API.Notebooks;
using com.Quabenor.Desktop.Controllers;
using com.Quabenor.Desktop.Controllers.Commands;
using com.Quabenor.Desktop.CustomControls;
using com.Quabenor.Desktop.Database;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Updates;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Utilities.FileSystem;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;
using com.Quabenor.Desktop.WebServices.GalvoNia;
using Xunit;

namespace Desktop.Tests
{
    // The commands as MainForm's command controller registers and binds them, with the server stand-in
    // (stubs/GalvoNiaServer); the log viewer is a fake notepad script that notes its arguments.
    public class DesktopCommandsTests : ServerTests
    {
        private readonly string _opened;
        private static MainForm _main;

        public DesktopCommandsTests()
        {
            DatabaseManager.CreateInstance(Paths.GetFolder(Paths.SpecialFolder.UserDatabase), DatabasePersistenceOptions.Default);
            GalvoNia.Initialize(_server.Endpoint, false, false, _dir);
            string bin = Directory.CreateDirectory(Path.Combine(_dir, "bin")).FullName;
            _opened = Path.Combine(_dir, "opened.txt");
            File.WriteAllText(Path.Combine(bin, "notepad"), "#!/bin/sh\necho \"notepad $*\" >> '" + _opened + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x '" + Path.Combine(bin, "notepad") + "'").WaitForExit();
            Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));
            if (_main == null)
            {
                _main = MainForm.Instance ?? new MainForm();
                Assert.NotEqual(IntPtr.Zero, _main.Handle); // as when shown: worker threads' dialogs go to this thread
            }
            try
            {
                PenSelectorService.GetSelectedPenDatabaseID();
            }
            catch (NotSupportedException)
            {
                // The pen selector as MainForm starts it when shown (its other services would answer other tests' pens).
                PenSelectorService.Initialize((PenSelectorComboBox)typeof(MainForm).GetField("comboBoxPenSelector", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_main));
            }
        }

        public override void Dispose()
        {
            Environment.SetEnvironmentVariable("PATH", Environment.GetEnvironmentVariable("PATH").Substring(Path.Combine(_dir, "bin").Length + 1));
            base.Dispose();
        }

        private static void Run(string command, object sender = null, EventArgs args = null)
        {
            MainForm.CommandController.ExecuteCommand(command, new WindowsCommandArguments(sender, args ?? EventArgs.Empty));
        }

        private static Action<Form> Type(string text)
        {
            return f =>
            {
                All(f).OfType<TextBox>().First().Text = text;
                f.DialogResult = DialogResult.OK;
            };
        }

        // Answers a message box and notes its text.
        private static Action<Form> Note(List<string> texts, DialogResult result)
        {
            return f =>
            {
                texts.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                f.DialogResult = result;
            };
        }

        private string WaitForOpened(string expected)
        {
            for (int i = 0; i < 100 && !(File.Exists(_opened) && File.ReadAllText(_opened).Contains(expected)); i++)
                Thread.Sleep(50);
            return File.Exists(_opened) ? File.ReadAllText(_opened) : "";
        }

        private static void SignIn(string email)
        {
            UserLoginService.LoginResultData account = UserLoginService.CreateAccount(email, "secret");
            SystemModel system = SystemTable.CreateInstance().CreateRow();
            system.InstallationGUID = Guid.NewGuid();
            system.FirstDateTimeRun = system.FirstDateTimeVersionRun = system.LastDateTimeRun = DateTime.Now;
            system.UserEmail = email;
            system.UserOnlineSessionToken = account.UserToken;
            SystemTable.CreateInstance().UpdateItem(system);
        }

        // Signed in, the selected pen registered to the account (its certificate set), as uploads need.
        private static void SignInWithRegisteredPen(string email, string serial)
        {
            SignIn(email);
            PenModel pen = SelectNewPen(serial);
            pen.UserCertificate = "cert";
            PenTable.CreateInstance().UpdateItem(pen);
        }

        private static PenModel SelectNewPen(string serial)
        {
            PenModel pen = PenTable.CreateInstance().CreateRow();
            pen.SerialNumber = serial;
            pen.Name = "smartpen " + serial;
            PenTable.CreateInstance().UpdateItem(pen);
            PenSelectorService.Reinitialize(pen.Name);
            Assert.Equal(pen.ID, PenSelectorService.GetSelectedPenDatabaseID());
            return pen;
        }

        private static NotebookModel AddNotebook(string name, NotebookModel.NotebookState state, params int[] pages)
        {
            NotebookModel notebook = NotebookTable.CreateInstance().CreateRow();
            notebook.Name = name;
            notebook.GUID = name + "-guid";
            notebook.PenID = -1;
            notebook.ActivePages = notebook.TotalPages = pages.Length;
            notebook.State = state;
            NotebookTable.CreateInstance().UpdateItem(notebook);
            foreach (int number in pages)
            {
                PageModel page = PageTable.CreateInstance().CreateRow();
                page.NotebookID = notebook.ID;
                page.PageNumber = number;
                page.StrokeStartTime = 10;
                page.StrokeEndTime = 20;
                page.PageSize = new SizeF(4000, 5000);
                page.BackgroundImageName = "lined.png";
                page.Strokes = new List<IStroke> { new Stroke { StartTime = 10, EndTime = 20, Points = new[] { new Point(100, 200), new Point(300, 400) } } };
                PageTable.CreateInstance().UpdateItem(page);
            }
            return notebook;
        }

        // Under Mono the shell cannot open a folder, a PDF or a URL, so only the dialogs of the help menu are driven here.
        [Fact]
        public void HelpMenuShowsAboutAndReportsAMissingGuide()
        {
            Assert.Single(Answering(() => Run("ViewPDFQuabenorDesktopUserGuide_Win.pdf"), Press(DialogResult.OK)));
            Assert.Equal(new[] { typeof(AboutDialog) }, Answering(() => Run(HelpAbout.CommandName), Press(DialogResult.OK)));
        }

        [Fact]
        public void DebugMenuRegeneratesIndexesPausesTheDatabaseAndShowsTheLog()
        {
            AddNotebook("Diary", NotebookModel.NotebookState.Current, 1, 2);
            Run(DebugRegenerateSearchIndexes.CommandName);
            Assert.Equal(2, SearchIndexQueueTable.CreateInstance().ExecuteQuery(new com.Quabenor.Desktop.Database.Engine.QueryManagement.GeneralQueries.SingleTableSelectAll()).Rows.Count);

            bool paused = DatabaseManager.GetInstance().DatabasePaused;
            Run(DebugPauseDatabase.CommandName);
            Assert.NotEqual(paused, DatabaseManager.GetInstance().DatabasePaused);
            Run(DebugPauseDatabase.CommandName);

            Run(DebugShowLog.CommandName);
            Assert.Contains("notepad " + Path.Combine(Paths.GetFolder(Paths.SpecialFolder.Logs), "Application.log"), WaitForOpened("notepad"));
        }

        [Fact]
        public void MetricsAreUploadedAndThenDeleted()
        {
            SignIn("ann@example.com");
            MetricsTable.IncrementMetric(MetricsTable.MetricNames.PrintDotted, 2);
            MetricsTable.IncrementMetric(MetricsTable.MetricNames.ViewNotebookPage, 1);
            MetricsController.UploadMetricsAsync();
            for (int i = 0; i < 200 && MetricsTable.GetAllRows().Rows.Count > 0; i++)
                Thread.Sleep(50);
            Assert.Empty(MetricsTable.GetAllRows().Rows);
            string upload = File.ReadAllText(Directory.GetFiles(Path.Combine(_dir, "server"), "*", SearchOption.AllDirectories).Single());
            Assert.Contains("timesPYOP=\"2\"", upload);
            Assert.Contains("notebook=\"1\"", upload);
        }

        [Fact]
        public void PensUnregisteredOnTheServerLoseTheirCertificate()
        {
            SignIn("bob@example.com");
            PenModel pen = PenTable.CreateInstance().CreateRow();
            pen.SerialNumber = "AYE-2";
            pen.UserCertificate = "cert";
            PenTable.CreateInstance().UpdateItem(pen);
            string url;
            WebServicesService.BeginPenRegistration("AYE-2", "Bob's pen", out url);
            WebServicesService.CompletePenRegistration("AYE-2", "Bob's pen");
            WebServicesService.BeginUnregisterPen("AYE-2");
            WebServicesService.CompleteUnregisterPen("AYE-2");

            UnregisteredPenController.CheckForUnregisteredPensAndUnregisterThem();
            Assert.True(string.IsNullOrEmpty(PenTable.GetPenBySerialNumber("AYE-2").UserCertificate));
        }

        [Fact]
        public void NotebookIconsComeFromTheNotebooksFolderWithDefaults()
        {
            string folder = Paths.GetFolder(Paths.SpecialFolder.Notebooks);
            using (var icon = new Bitmap(16, 16))
                icon.Save(Path.Combine(folder, "Diary.Png"));
            var icons = new ImageList();
            IconController.LoadIconsForNotebooks(icons);
            Assert.Equal(icons.Images.IndexOfKey("Diary"), IconController.GetNotebookIconIndex("Diary.afd", icons, NotebookModel.NotebookState.Archived));
            Assert.Equal(icons.Images.IndexOfKey("DEFAULT_REGULAR"), IconController.GetNotebookIconIndex("Other.afd", icons, NotebookModel.NotebookState.Current));
            Assert.Equal(icons.Images.IndexOfKey("DEFAULT_ARCHIVED"), IconController.GetNotebookIconIndex("Other.afd", icons, NotebookModel.NotebookState.Archived));
        }
    

        private static NotebookAndPageForm NotebookView()
        {
            Run(ShowPageViewer.CommandName);
            var view = (NotebookAndPageForm)MainForm._viewController.CurrentViewForm;
            // Mono keeps no selection in a list without a window.
            Assert.NotEqual(IntPtr.Zero, view.NotebookLibraryList.Handle);
            Assert.NotEqual(IntPtr.Zero, view.NotebookThumbnailList.Handle);
            view.PageViewer.CurrentPageItem = null; // the form outlives each test's database
            view.Uninitialize(); // and, shown already, would still watch the last one's tables
            view.Initialize();
            return view;
        }

        // Lets the form handle the database's change events until the condition holds.
        private static void Select(ListView list, long id)
        {
            Func<ListViewItem> item = () => list.Items.Cast<ListViewItem>().FirstOrDefault(i => i.Tag is long && (long)i.Tag == id);
            Pump(() => item() != null);
            list.SelectedItems.Clear();
            item().Selected = true;
        }

        [Fact]
        public void ToolbarCommandsSwitchTheViewAndCountIt()
        {
            SelectNewPen("AYE-6");
            Assert.IsType<NotebookAndPageForm>(NotebookView());
            Run(ShowRecordings.CommandName);
            Assert.IsType<RecordingsForm>(MainForm._viewController.CurrentViewForm);
            Run(ShowApplicationManager.CommandName);
            Assert.IsType<AppManagerForm>(MainForm._viewController.CurrentViewForm);
            var metrics = MetricsTable.GetAllRows().Rows.Values.ToDictionary(m => m.Name, m => m.Value);
            Assert.Equal("1", metrics["ViewNotebookPage"]);
            Assert.Equal("1", metrics["ViewSessionPage"]);
            Assert.Equal("1", metrics["ViewApplicationManagerPage"]);
        }

        [Fact]
        public void NotebookCommandsCreateRenameArchiveAndDeleteNotebooks()
        {
            NotebookAndPageForm view = NotebookView();
            Func<string, object> run = name => view._commandController.ExecuteCommand(name, new WindowsCommandArguments(view, EventArgs.Empty));
            long id = 0;
            Answering(() => id = (long)run(CreateVirtualNotebook.CommandName), Type("Trip"));
            NotebookModel custom = NotebookTable.CreateInstance().GetRow(id);
            Assert.Equal("Trip", custom.Name);
            Assert.Equal(NotebookModel.NotebookState.Custom, custom.State);

            Select(view.NotebookLibraryList, id);
            Answering(() => run(RenameNotebook.CommandName), Type("Journey"));
            Assert.Equal("Journey", NotebookTable.CreateInstance().GetRow(id).Name);

            NotebookModel diary = AddNotebook("Diary", NotebookModel.NotebookState.Current, 1);
            Select(view.NotebookLibraryList, diary.ID);
            run(ArchiveNotebook.CommandName);
            Assert.Equal(NotebookModel.NotebookState.Archived, NotebookTable.CreateInstance().GetRow(diary.ID).State);

            // Delete Notebook on the selected custom, then archived, notebook: No keeps it, Yes deletes it (then says so)
            foreach (long notebook in new[] { custom.ID, diary.ID })
            {
                Select(view.NotebookLibraryList, notebook);
                Assert.Single(Answering(() => run(DeleteNotebook.CommandName), Press(DialogResult.No)));
                Assert.NotNull(NotebookTable.CreateInstance().GetRow(notebook));
                Assert.Equal(2, Answering(() => run(DeleteNotebook.CommandName), Press(DialogResult.Yes), Press(DialogResult.OK)).Count);
                Assert.Null(NotebookTable.CreateInstance().GetRow(notebook));
                Pump(() => !view.NotebookLibraryList.Items.Cast<ListViewItem>().Any(i => i.Tag is long && (long)i.Tag == notebook));
                Assert.DoesNotContain(view.NotebookLibraryList.Items.Cast<ListViewItem>(), i => i.Tag is long && (long)i.Tag == notebook);
            }
        }

        [Fact]
        public void DeleteNotebookClearsItsPageFromThePageViewer()
        {
            NotebookModel scraps = AddNotebook("Scraps", NotebookModel.NotebookState.Custom, 1, 2);
            NotebookAndPageForm view = NotebookView();
            Func<string, object> run = name => view._commandController.ExecuteCommand(name, new WindowsCommandArguments(view, EventArgs.Empty));
            view.ViewPage(scraps.ID, PageTable.GetPageByPageNumber(scraps.ID, 1).ID, null);
            Assert.NotNull(view.PageViewer.CurrentPageItem);
            Select(view.NotebookLibraryList, scraps.ID);
            Answering(() => run(DeleteNotebook.CommandName), Press(DialogResult.Yes), Press(DialogResult.OK));
            Assert.DoesNotContain(view.NotebookLibraryList.Items.Cast<ListViewItem>(), i => i.Tag is long && (long)i.Tag == scraps.ID);
            Assert.Null(view.PageViewer.CurrentPageItem);
        }

        // A notebook opened from the library selects its first page: Delete Pages follows the notebook opened (a custom notebook's
        // pages can be deleted, a pen's current notebook's cannot), whichever was viewed before.
        [Fact]
        public void DeletePagesFollowsTheNotebookOpenedFromTheLibrary()
        {
            NotebookModel ideas = AddNotebook("Project ideas", NotebookModel.NotebookState.Current, 1, 2);
            NotebookModel keepers = AddNotebook("Keepers", NotebookModel.NotebookState.Custom, 1);
            NotebookAndPageForm view = NotebookView();
            Func<NotebookModel, string> open = notebook =>
            {
                Select(view.NotebookLibraryList, notebook.ID);
                ProgramStart.Activate(view.NotebookLibraryList, view.NotebookLibraryList.SelectedItems[0]);
                return view.NotebookThumbnailList.SelectedItems.Count + " " + view.deletePagesToolStripMenuItem.Enabled;
            };
            Assert.Equal(new[] { "1 False", "1 True", "1 False" }, new[] { ideas, keepers, ideas }.Select(open));
        }
            [Fact]
        public void PageCommandsNavigateAndSwitchBetweenPageAndNotebookView()
        {
            NotebookModel diary = AddNotebook("Diary", NotebookModel.NotebookState.Current, 1, 2, 3);
            NotebookAndPageForm view = NotebookView();
            Action<string> run = name => view._commandController.ExecuteCommand(name, new WindowsCommandArguments(view, EventArgs.Empty));
            Func<int> page = () => view.PageViewer.CurrentPageItem == null ? 0 : view.PageViewer.CurrentPageItem.PageNumber;
            view.ViewPage(diary.ID, PageTable.GetPageByPageNumber(diary.ID, 1).ID, null);
            Pump(() => page() == 1);
            foreach (var step in new[] { Tuple.Create(NextPage.CommandName, 2), Tuple.Create(LastPage.CommandName, 3), Tuple.Create(PrevPage.CommandName, 2), Tuple.Create(FirstPage.CommandName, 1) })
            {
                run(step.Item1);
                Pump(() => page() == step.Item2);
                Assert.Equal(step.Item2, page());
            }
            run(NotebookPage.CommandName);
            Assert.True(view.CurrentViewManager.IsViewMode(NotebookAndPageForm.CurrentView.ViewMode.Notebook));
            run(SinglePage.CommandName);
            Assert.True(view.CurrentViewManager.IsViewMode(NotebookAndPageForm.CurrentView.ViewMode.Page));
        }
            [Fact]
        public void PageCommandsCopyThePageToTheClipboardAndDeleteIt()
        {
            NotebookModel scraps = AddNotebook("Scraps", NotebookModel.NotebookState.Custom, 1, 2);
            NotebookAndPageForm view = NotebookView();
            Action<string> run = name => view._commandController.ExecuteCommand(name, new WindowsCommandArguments(view, EventArgs.Empty));
            long first = PageTable.GetPageByPageNumber(scraps.ID, 1).ID;
            view.ViewPage(scraps.ID, first, null);
            // The page is rendered and handed to the clipboard; Mono's X11 clipboard keeps no images to read back.
            run(CopyPageToClipboard.CommandName);
            run(CopyPageToClipboardWithBackground.CommandName);

            Answering(() => run(DeletePage.CommandName), Press(DialogResult.Yes));
            // A custom notebook closes the gap: its second page is now the first.
            Assert.NotEqual(first, PageTable.GetPageByPageNumber(scraps.ID, 1).ID);
            Assert.Null(PageTable.GetPageByPageNumber(scraps.ID, 2));
            Assert.Equal(1, NotebookTable.CreateInstance().GetRow(scraps.ID).ActivePages);
        }
            [Fact]
        public void RemovePenArchivesOrRemovesTheDisconnectedPensNotebooks()
        {
            PenModel archived = SelectNewPen("AYE-3");
            NotebookModel minutes = AddNotebook("Minutes", NotebookModel.NotebookState.Current, 1);
            minutes.PenID = archived.ID;
            NotebookTable.CreateInstance().UpdateItem(minutes);
            Answering(() => Run(RemovePen.CommandName), Press(DialogResult.Ignore), Press(DialogResult.OK));
            Assert.Equal(NotebookModel.NotebookState.Archived, NotebookTable.CreateInstance().GetRow(minutes.ID).State);
            Assert.Null(PenTable.CreateInstance().GetRow(archived.ID)); // marked deleting

            PenModel removed = SelectNewPen("AYE-4");
            NotebookModel sketches = AddNotebook("Sketches", NotebookModel.NotebookState.Current, 1);
            sketches.PenID = removed.ID;
            NotebookTable.CreateInstance().UpdateItem(sketches);
            Answering(() => Run(RemovePen.CommandName), Press(DialogResult.OK), Press(DialogResult.OK));
            Assert.Null(NotebookTable.CreateInstance().GetRow(sketches.ID));
            Assert.Null(PenTable.CreateInstance().GetRow(removed.ID));
        }
            [Fact]
        public void RegisterPenBeginsTheRegistrationOnTheServerAndShowsItsPage()
        {
            SignIn("cy@example.com");
            PenModel pen = SelectNewPen("AYE-5");
            Run(RegisterPen.CommandName);
            Pump(() => MainForm._viewController.CurrentViewForm is DownloadManagerForm);
            Assert.IsType<DownloadManagerForm>(MainForm._viewController.CurrentViewForm);
            Assert.Equal(WebServicesService.returnCodeType.Success, WebServicesService.CompletePenRegistration(pen.SerialNumber, pen.Name));
        }

        [Fact]
        public void SaveCustomerServiceDataZipsTheLogs()
        {
            File.WriteAllText(Path.Combine(Paths.GetFolder(Paths.SpecialFolder.PenCommLogFiles), "PenComm.log"), "pen log");
            string zip = Path.Combine(_dir, "report.zip");
            Answering(() => Run(SaveCustomerServiceData.CommandName), f =>
            {
                All(f).OfType<ComboBox>().First(c => c.Text == "QuabenorDesktopReport.zip").Text = zip;
                All(f).OfType<Button>().First(b => b.Text == "Save").PerformClick();
            }, Press(DialogResult.OK));
            System.IO.Compression.ZipFile.ExtractToDirectory(zip, Path.Combine(_dir, "report"));
            Assert.Equal("pen log", File.ReadAllText(Directory.GetFiles(Path.Combine(_dir, "report"), "PenComm.log", SearchOption.AllDirectories).Single()));
        }

        // Help > Check for updates asks the server stand-in on a worker thread; the answer shows on the main window.
        [Fact]
        public void CheckForUpdatesSaysUpToDateOrOffersTheNewerDesktop()
        {
            SignIn("dee@example.com");
            UpdateCheckController.Instance.InitializeController();
            var said = new List<string>();
            Answering(() => Run(CheckForUpdates.CommandName), Note(said, DialogResult.OK));
            Directory.CreateDirectory(Path.Combine(_dir, "updates", "windows"));
            File.WriteAllText(Path.Combine(_dir, "updates", "windows", "99.0.exe"), "setup");
            Answering(() => Run(CheckForUpdates.CommandName), Note(said, DialogResult.Cancel));
            Assert.Equal(new[] { Strings.SOFTWARE_UPTODATE, Strings.UPDATECHECK_AVAILABLE_MESSAGE }, said);
        }

        // The update check at startup (MainForm's worker) offers the server's pen software; the downloaded bundle, whose file
        // no trusted key signed, is refused (under Mono already at its bill of materials: Bom.xml is looked for as BOM.XML).
        [Fact]
        public void StartupUpdateCheckOffersPenSoftwareAndRefusesAnUntrustedBundle()
        {
            SignIn("eve@example.com");
            UpdateCheckController.Instance.InitializeController();
            PenModel pen = PenTable.CreateInstance().CreateRow();
            pen.SerialNumber = pen.Name = "AYE-7";
            pen.PenType = 7;
            pen.PenLocale = "en-US";
            PenTable.CreateInstance().UpdateItem(pen);
            string apps = Directory.CreateDirectory(Path.Combine(_dir, "updates", "penapps")).FullName;
            File.WriteAllText(Path.Combine(apps, "games.app"), "downloadName=Games\ndownloadGUID=g-1\nproductId=games\nproductVersion=1.0\npenTypes=7\npenLocale=en-US\nisSystemSoftware=true\ndownloadURL="
                + _server.Endpoint.Replace("xmlrpc/", "files/penapps/games.bundle"));
            string penlet = Path.Combine(_dir, "app.jar");
            File.WriteAllText(penlet, "penlet");
            var bom = new BillOfMaterials { FileList = new List<BillOfMaterialsFileEntry> { new BillOfMaterialsFileEntry { Name = "app.jar", Subject = "CN=Someone" } } };
            var info = new UpdateInfo { Name = "Games" };
            info.GroupList.Add(new UpdateGroup { Name = "games", PenTypes = "7", Locale = "en-US", FileList = { new UpdateFile("app.jar") } });
            var zip = new com.Quabenor.Desktop.Utilities.Zip.LSZipFile(Path.Combine(apps, "games.bundle"));
            foreach (var part in new object[] { info, bom })
            {
                string file = Path.Combine(_dir, part == info ? "update.xml" : "Bom.xml");
                using (var stream = File.Create(file))
                    new System.Xml.Serialization.XmlSerializer(part.GetType()).Serialize(stream, part);
                zip.AddItem(file, "", true);
            }
            zip.AddItem(penlet, "", true);

            var said = new List<string>();
            Assert.Equal(typeof(DownloadsAvailableDialog), Answering(() => com.Quabenor.Desktop.Utilities.Threads.CurrentCultureThreadPool.CultureQueueUserWorkItem(s => UpdateCheckController.Instance.CheckForUpdates(false, true, true, false)), f =>
            {
                All(f).OfType<CheckBox>().Single(c => c.Text == "Games").Checked = true;
                f.DialogResult = DialogResult.OK;
            }, Note(said, DialogResult.OK)).First());
            Assert.Equal(new[] { Strings.BUNDLE_DOWNLOAD_FAILED_DRM_MESSAGE }, said);
            Assert.Empty(FileItemTable.CreateInstance().GetAllItems());
        }

        [Fact]
        public void DebugMenuShowsTheDatabasesAndTheDebugSettings()
        {
            Run(DebugShowDatabases.CommandName);
            Form databases = Application.OpenForms.OfType<ShowDatabasesForm>().Single(f => f.Visible);
            databases.Close();
            Assert.Equal(new[] { typeof(com.Quabenor.Desktop.DesktopSettings.DebugUserSettingsForm) }, Answering(() => Run(ShowDebugUserSettings.CommandName), Press(DialogResult.Cancel)));
        }

        // A notebook file (an AFD archive as stubs/native/afpdocument.c reads it) with a stroke on page 1, its template as the marketplace delivered it.
        private string NotebookFile()
        {
            string notebook = Path.Combine(_dir, "nb");
            Directory.CreateDirectory(Path.Combine(notebook, "data", "0"));
            File.WriteAllText(Path.Combine(notebook, "document"), "AFD 2.5\nguid 0x0C1D\ntitle Field notes\nauthor Pen\npattern main.pattern\npage 4000 5000 0 pages/0\npage 4000 5000 1 pages/1\n");
            File.WriteAllText(Path.Combine(notebook, "data", "0", "1.stf"), "stroke 1000 2 300 400 0 310 420 5\n");
            System.IO.Compression.ZipFile.CreateFromDirectory(notebook, Path.Combine(Paths.GetFolder(Paths.SpecialFolder.GadgetsMarketplaceContent), "0x0C1D"));
            System.IO.Compression.ZipFile.CreateFromDirectory(notebook, notebook + ".LSNB");
            FileSystemDataServices.InitializeService(_main);
            return notebook + ".LSNB";
        }

        private static NotebookModel FieldNotes()
        {
            return NotebookTable.CreateInstance().GetAllItems().FirstOrDefault(n => n.Name == "Field notes");
        }

        // File > Import notebook: the notebook file chosen in the open dialog.
        [Fact]
        public void ImportNotebookReadsTheChosenNotebookFile()
        {
            string file = NotebookFile();
            NotebookAndPageForm view = NotebookView();
            Answering(() => view._commandController.ExecuteCommand(ImportNotebook.CommandName, new WindowsCommandArguments(view, EventArgs.Empty)), f =>
            {
                All(f).OfType<ComboBox>().First(c => c.Text == "").Text = file;
                All(f).OfType<Button>().First(b => b.Text == "Open").PerformClick();
            });
            Pump(() => FieldNotes() != null);
            Assert.Equal(1, FieldNotes().TotalPages);
        }

        // File > Print: the print dialog offers the selected pages. (Printing itself needs an installed printer: Mono's
        // PrintDocument.Print throws InvalidPrinterException without a CUPS printer.)
        [Fact]
        public void PrintOffersTheShownPage()
        {
            NotebookModel diary = AddNotebook("Diary", NotebookModel.NotebookState.Current, 1);
            NotebookAndPageForm view = NotebookView();
            view.ViewPage(diary.ID, PageTable.GetPageByPageNumber(diary.ID, 1).ID, null);
            string offered = null;
            Answering(() => view._commandController.ExecuteCommand(NonDottedPrint.CommandName, new WindowsCommandArguments(view, EventArgs.Empty)), f =>
            {
                offered = ((NonDottedPrintDialog)f).NotebookName + " " + ((NonDottedPrintDialog)f).Pages;
                f.DialogResult = DialogResult.Cancel;
            });
            Assert.Equal("Diary 1", offered);
        }

        // Tools > Printable notepads: the notepad goes to the dotted-paper printer (stubs/native/afpprint.c); with none, printing fails.
        [Fact]
        public void PrintableNotepadGoesToTheDottedPrinter()
        {
            NotebookAndPageForm view = NotebookView();
            PrintablePaperProductModel notepad = PrintablePaperProductTable.CreateInstance().CreateRow();
            notepad.Name = notepad.MenuText = "Notepad";
            notepad.FileName = "notepad.afd";
            notepad.NumberOfPages = 4;
            PrintablePaperProductTable.CreateInstance().UpdateItem(notepad);
            File.WriteAllText(Path.Combine(Paths.GetFolder(Paths.SpecialFolder.UserPrintablePaperProductFiles), notepad.FileName), "afd");
            var said = new List<string>();
            com.Quabenor.Common.Controls.MultiStatusHandler.StatusMessageChangedEvent status = (reason, group, message, action, remaining, value, max, current) => said.Add(message);
            MainForm.StatusController.StatusMessageService.OnStatusMessageChanged += status;
            Action print = () => view._commandController.ExecuteCommand(PrintableNotepadPrint.CommandName, new WindowsCommandArguments(new ToolStripMenuItem { Tag = notepad }, EventArgs.Empty));
            try
            {
                foreach (var printer in new[] { Tuple.Create("Dots", Strings.STATUS_PYOP_PRINTING_SUCCESS), Tuple.Create("", Strings.STATUS_PYOP_PRINTING_FAILED) })
                {
                    Environment.SetEnvironmentVariable("AFPPRINT_PRINTER", printer.Item1);
                    Assert.Equal(new[] { typeof(DottedPrintDialog) }, Answering(print, Press(DialogResult.OK)));
                    Pump(() => said.Contains(string.Format(printer.Item2, "Notepad")));
                    Assert.Contains(string.Format(printer.Item2, "Notepad"), said);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("AFPPRINT_PRINTER", null);
                MainForm.StatusController.StatusMessageService.OnStatusMessageChanged -= status;
            }
        }

        // The page's context menu adds it to the custom notebook chosen in the dialog, linked to its source page.
        [Fact]
        public void AddPagesToCustomNotebookLinksTheCopiesToTheirSource()
        {
            NotebookModel diary = AddNotebook("Diary", NotebookModel.NotebookState.Current, 1);
            diary.PenID = SelectNewPen("AYE-7").ID;
            NotebookTable.CreateInstance().UpdateItem(diary);
            NotebookModel trip = AddNotebook("Trip", NotebookModel.NotebookState.Custom);
            NotebookAndPageForm view = NotebookView();
            long source = PageTable.GetPageByPageNumber(diary.ID, 1).ID;
            view.ViewPage(diary.ID, source, null);
            Answering(() => view._commandController.cmdAddPagesToCustom.ExecuteEvent(view.addToVirtualNotebookToolStripMenuItem, EventArgs.Empty), f =>
            {
                ListView list = All(f).OfType<ListView>().First();
                Pump(() => list.Items.Cast<ListViewItem>().Any(i => (long)i.Tag == trip.ID));
                list.Items.Cast<ListViewItem>().Single(i => (long)i.Tag == trip.ID).Checked = true;
                ((VistaButton)All(f).Single(b => b.Name == "btnOK")).PerformClick();
            });
            Assert.Equal(source, PageTable.GetPageByPageNumber(trip.ID, 1).SourcePageID);
            // the copy's thumbnail, under the pointer, names the pen, notebook and page it came from
            view.ViewNotebook(trip.ID);
            Pump(() => view.NotebookThumbnailList.Items.Count == 1);
            Assert.StartsWith("Smartpen: smartpen AYE-7\nNotebook: Diary\nPage: ", ProgramStart.Hover(view.NotebookThumbnailList, view.NotebookThumbnailList.Items[0].Item));
        }

        // View page source on a page that drag and drop added to a custom notebook goes back to the page it came from.
        [Fact]
        public void ViewPageSourceGoesToThePageTheCopyCameFrom()
        {
            NotebookModel diary = AddNotebook("Diary", NotebookModel.NotebookState.Current, 1);
            NotebookModel trip = AddNotebook("Trip", NotebookModel.NotebookState.Custom);
            NotebookAndPageForm view = NotebookView();
            PageModel source = PageTable.GetPageByPageNumber(diary.ID, 1);
            view._commandController.cmdAddPagesToCustom.Execute(new WindowsCommandArguments(view, new AddPagesToCustomNotebook.AddPagesToCustomNotebookArgs { SourcePages = new List<PageModel> { source }, DestinationNotebooks = new[] { trip.ID } }));
            view.ViewPage(trip.ID, PageTable.GetPageByPageNumber(trip.ID, 1).ID, null);
            view._commandController.ExecuteCommand(ViewPageSource.CommandName, new WindowsCommandArguments(view, EventArgs.Empty));
            Pump(() => view.PageViewer.CurrentPageItem.ID == source.ID);
            Assert.Equal(source.ID, view.PageViewer.CurrentPageItem.ID);
        }

        // The page view's Upload button: the shown page, named in the pencast name dialog, goes to the server stand-in as a pencast.
        [Fact]
        public void UploadPagesSendsTheNamedPencastToTheServer()
        {
            SignInWithRegisteredPen("fay@example.com", "AYE-8");
            FileSystemDataServices.TransferFromFileSystem(NotebookFile());
            NotebookAndPageForm view = NotebookView();
            view.ViewPage(FieldNotes().ID, PageTable.GetPageByPageNumber(FieldNotes().ID, 1).ID, null);
            var said = new List<string>();
            Answering(() => view._commandController.CmdUploadPages.ExecuteEvent(view.btnUploadPages, EventArgs.Empty), Type("Diary page"), Note(said, DialogResult.OK));
            Assert.Equal(new[] { string.Format(Strings.UPLOAD_SESSION_GOOD, "Diary page") }, said);
            Assert.Single(Directory.GetFiles(Path.Combine(_dir, "server", "uploads", "fay@example.com", "UserPages")));
        }

        // A recording of a notebook page, selected in the recordings view; returns the view's command runner.
        private Func<string, EventArgs, object> SelectedRecording(out RecordingsModel recording, out NotebookAndPageForm view)
        {
            FileSystemDataServices.TransferFromFileSystem(NotebookFile());
            NotebookModel diary = FieldNotes();
            PageModel page = PageTable.GetPageByPageNumber(diary.ID, 1);
            RecordingsModel model = recording = RecordingsTable.CreateInstance().CreateRow();
            recording.PenID = 7;
            recording.RecordingGUID = "0x12";
            recording.Name = "Lecture";
            recording.StartTime = 10;
            recording.EndTime = 613;
            recording.DurationInMilliseconds = 603;
            recording.OnPen = false;
            recording.Pages = new List<RecordingsModel.RecordingNotebookPage> { new RecordingsModel.RecordingNotebookPage(diary.ID, page.ID, false) { StrokeStartTime = 10, StrokeEndTime = 20 } };
            page.MediaItems = new List<MediaItem> { new MediaItem(com.Quabenor.Desktop.Plugins.PenPlugins.PaperReplayPlugin.UniqueIdentifier, recording.ID) };
            PageTable.CreateInstance().UpdateItem(page);
            recording.AudioClips.Add(new RecordingsModel.AudioClip { FileName = "audio1.aac", StartTime = 10, EndTime = 613 });
            string audio = Directory.CreateDirectory(Path.Combine(Paths.GetRecordingsFolder(7), "0x12")).FullName;
            File.WriteAllBytes(Path.Combine(audio, "audio1.aac"), Enumerable.Repeat(new byte[] { 0xFF, 0xF1, 0x50, 0x80, 0x00, 0xFF, 0xFC }, 26).SelectMany(b => b).ToArray()); // ADTS headers, 603 ms
            view = NotebookView();
            Run(ShowRecordings.CommandName);
            var form = (RecordingsForm)MainForm._viewController.CurrentViewForm;
            var grid = (DataGridView)typeof(RecordingsForm).GetField("_gridView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            Assert.NotEqual(IntPtr.Zero, grid.Handle);
            grid.BindingContext = new BindingContext(); // as when the main window is shown
            RecordingsTable.CreateInstance().UpdateItem(recording);
            Func<DataGridViewRow> row = () => grid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => r.Tag is com.Quabenor.Desktop.CustomControls.DataControls.RecordingsGridDataItem && ((com.Quabenor.Desktop.CustomControls.DataControls.RecordingsGridDataItem)r.Tag).ID == model.ID);
            Pump(() => row() != null);
            grid.ClearSelection();
            row().Selected = true;
            return (name, args) => form._commandController.ExecuteCommand(name, new WindowsCommandArguments(grid, args));
        }

        // The recordings view's context menu: rename the selected recording (in its grid cell), remove it from the desktop.
        [Fact]
        public void RecordingsCommandsRenameAndRemoveTheSelectedRecording()
        {
            RecordingsModel recording;
            NotebookAndPageForm view;
            Func<string, EventArgs, object> run = SelectedRecording(out recording, out view);
            run(RenameSession.CommandName, EventArgs.Empty);
            var grid = (DataGridView)MainForm._viewController.CurrentViewForm.Controls[0];
            grid.EditingControl.Text = "Seminar";
            grid.EndEdit();
            Pump(() => RecordingsTable.CreateInstance().GetRow(recording.ID).Name == "Seminar"); // saved once EndEdit has returned
            Assert.Equal("Seminar", RecordingsTable.CreateInstance().GetRow(recording.ID).Name);
            Pump(() => grid.Rows.Count == 1);
            grid.ClearSelection(); // the rename refilled the grid
            grid.Rows[0].Selected = true;
            // a typed '.' is no Delete key
            Assert.Empty(Answering(() => typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { new KeyPressEventArgs('.') }), Press(DialogResult.Cancel)));
            Assert.Single(Answering(() => run(RemoveRecordingFromLD.CommandName, EventArgs.Empty), Press(DialogResult.OK)));
            Assert.Null(RecordingsTable.CreateInstance().GetRow(recording.ID));
        }

        // View Pages from the recordings view's menu: the recording's first page in the page viewer, its pages under their
        // notebook's name in the Recording tab; that notebook then opens from the library, and a rename renames the pages' group.
        [Fact]
        public void ViewPagesFromTheMenuShowsTheRecordingsPagesUnderTheirNotebook()
        {
            RecordingsModel recording;
            NotebookAndPageForm view;
            SelectedRecording(out recording, out view);
            var menu = ((RecordingsForm)MainForm._viewController.CurrentViewForm).gridViewContextMenu;
            menu.Items.Cast<ToolStripItem>().Single(i => i.Text == Strings.SESSION_CONTEXT_VIEW_PAGES).PerformClick();
            Assert.Same(view, MainForm._viewController.CurrentViewForm);
            Pump(() => view.PageViewer.CurrentPageItem != null && view.PageViewer.CurrentPageItem.ID == recording.Pages[0].PageID);
            Assert.Equal(recording.Pages[0].PageID, view.PageViewer.CurrentPageItem.ID);
            Select(view.NotebookLibraryList, recording.Pages[0].NotebookID);
            ProgramStart.Activate(view.NotebookLibraryList, view.NotebookLibraryList.SelectedItems[0]);
            Answering(() => view._commandController.ExecuteCommand(RenameNotebook.CommandName, new WindowsCommandArguments(view, EventArgs.Empty)), Type("Journal"));
            Assert.Equal("Journal", view.SessionResultsList.Items[0].Item.Group.Header);

            // updates of two other recordings of the notebook, then the shown recording's deletion, in one batch: the recording's tab closes
            var batch = new List<RecordingsModel>();
            foreach (string name in new[] { "Seminar", "Tutorial" })
            {
                RecordingsModel other = RecordingsTable.CreateInstance().CreateRow();
                other.Name = name;
                other.Pages = recording.Pages;
                batch.Add(other);
            }
            recording.IsDeleting = true;
            batch.Add(recording);
            // the form watches the recordings of the database that it was made with: here, this test's
            var watch = (com.Quabenor.Desktop.Database.Engine.TableManagers.Core.TableAfterUpdateEvent<RecordingsModel>)Delegate.CreateDelegate(
                typeof(com.Quabenor.Desktop.Database.Engine.TableManagers.Core.TableAfterUpdateEvent<RecordingsModel>), view, "AfterRecordingsTableUpdate");
            RecordingsTable.CreateInstance().TableAfterUpdate -= watch;
            RecordingsTable.CreateInstance().TableAfterUpdate += watch;
            RecordingsTable.CreateInstance().UpdateItems(batch);
            Pump(() => !view.NotebookListTabs.TabPages.Contains(view.tabSession));
            Assert.DoesNotContain(view.tabSession, view.NotebookListTabs.TabPages.Cast<TabPage>());
        }

        // Upload in the recordings view: the selected recording with its pages goes to the server stand-in as a pencast.
        [Fact]
        public void UploadSessionSendsTheRecordingAsAPencast()
        {
            SignInWithRegisteredPen("gus@example.com", "AYE-9");
            RecordingsModel recording;
            NotebookAndPageForm view;
            Func<string, EventArgs, object> run = SelectedRecording(out recording, out view);
            var said = new List<string>();
            Answering(() => run(UploadSession.CommandName, EventArgs.Empty), Type("Lecture"), Note(said, DialogResult.OK));
            Assert.Equal(new[] { string.Format(Strings.UPLOAD_SESSION_GOOD, "Lecture") }, said);
            Assert.Single(Directory.GetFiles(Path.Combine(_dir, "server", "uploads", "gus@example.com", "UserSession")));
        }
    }
}
