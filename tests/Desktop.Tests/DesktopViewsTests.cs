using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Desktop;
using com.Quabenor.Desktop.CustomControls.Dialogs;
using com.Quabenor.Desktop.Database;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.DesktopSettings;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.Utilities.FileSystem;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;
using com.Quabenor.Desktop.Views.Wizards;
using com.Quabenor.Desktop.WebServices.GalvoNia;
using Xunit;

namespace Desktop.Tests
{
    // The desktop's windows and dialogs, driven through their controls under Xvfb, with the server stand-in (stubs/GalvoNiaServer).
    public class DesktopViewsTests : ServerTests
    {
        public DesktopViewsTests()
        {
            DatabaseManager.CreateInstance(Paths.GetFolder(Paths.SpecialFolder.UserDatabase), DatabasePersistenceOptions.Default);
            GalvoNia.Initialize(_server.Endpoint, false, false, _dir);
        }

        private static Action<Form> Click(string button)
        {
            return f => ((IButtonControl)All(f).First(x => x.Name == button)).PerformClick();
        }

        [Fact]
        public void UserSettingsFormSavesProxySignInDefaultPenAndInkColours()
        {
            PenModel pen = PenTable.CreateInstance().CreateRow();
            pen.Name = "Ann's pen";
            pen.SerialNumber = "AYE-1";
            PenTable.CreateInstance().UpdateItem(pen);
            SystemModel system = SystemTable.GetSystemData();
            system.InstallationGUID = Guid.NewGuid();
            system.LastDateTimeRun = DateTime.Now;
            system.UserOnlineSessionToken = "token";
            SystemTable.CreateInstance().UpdateItem(system);
            using (var form = new UserSettingsForm())
            {
                Find<RadioButton>(form, "radioButtonSpecifiedProxyServer").Checked = true;
                Find<TextBox>(form, "textBoxSpecifiedProxyServer").Text = "127.0.0.1:3128";
                Find<CheckBox>(form, "checkBoxKeepMeSignedIn").Checked = false;
                Find<CheckBox>(form, "checkBoxDefaultPen").Checked = true;
                Find<Label>(form, "labelInactiveInkColorPicker").BackColor = Color.Blue;
                Assert.Equal(new[] { typeof(UserSettingsForm) }, Answering(() => form.ShowDialog(), Click("btnOK")));
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
            Assert.Equal(ApplicationSettings.ProxyServerSelectionType.Specific, UserSettings.Instance.Application.ProxyServerSelection);
            Assert.Equal("127.0.0.1:3128", UserSettings.Instance.Application.SpecificProxyServerName);
            Assert.False(UserSettings.Instance.Application.KeepUserSignedInToQuabenorOnline);
            Assert.Equal("", SystemTable.GetSystemData().UserOnlineSessionToken);
            Assert.True(UserSettings.Instance.Smartpen.UseSelectedDefaultPen);
            Assert.Equal(pen.ID, UserSettings.Instance.Smartpen.DefaultPenID);
            Assert.Equal(Color.Blue.ToArgb(), UserSettings.Instance.NotebookAndPage.DefaultStrokeColor.ToArgb());

            // Set to Defaults shows the defaults; Cancel keeps the saved settings
            using (var form = new UserSettingsForm())
                Answering(() => form.ShowDialog(), f => { Click("btnSetToDefaults")(f); Click("btnCancel")(f); });
            Assert.Equal(ApplicationSettings.ProxyServerSelectionType.Specific, UserSettings.Instance.Application.ProxyServerSelection);
            Assert.Equal(Color.Blue.ToArgb(), UserSettings.Instance.NotebookAndPage.DefaultStrokeColor.ToArgb());
        }

        [Fact]
        public void AccountWizardCreatesAnAccountOnTheServerAndRefusesBadFields()
        {
            NewUserAccountWizard.UserAccountWizardDialogResult result = null;
            var errors = new List<string>();
            Action<Form> create = f =>
            {
                Find<RadioButton>(f, "rbNew").Checked = true;
                foreach (string email in new[] { "", "bob@", "bob@example.com" })
                {
                    Find<TextBox>(f, "txtEmail").Text = email;
                    Find<TextBox>(f, "txtPassword").Text = "secret1";
                    Find<TextBox>(f, "txtConfirm").Text = "secret1";
                    Click("btnLoginCreate")(f);
                    errors.Add(Find<Label>(f, "lblEmailError").Text + "|" + f.DialogResult);
                }
            };
            Assert.Equal(new[] { typeof(NewUserAccountWizard) }, Answering(() => result = NewUserAccountWizard.Show(null, "", true, null), create, Press(DialogResult.OK)).Take(1));
            Assert.Matches("cannot be empty.*[|]None", errors[0]); // refused fields keep the wizard open
            Assert.Matches("not a valid e-mail.*[|]None", errors[1]);
            Assert.Equal(DialogResult.OK, result.DialogResult);
            Assert.Equal("bob@example.com", result.UserEmail);
            Assert.False(string.IsNullOrEmpty(result.UserToken));
            Assert.True(UserLoginService.LoginWithPassword("bob@example.com", "secret1").Success);

            // the account signs in as an existing one (its confirm box, off, holds nothing to check); a refusal would keep the wizard open
            Answering(() => result = NewUserAccountWizard.Show(null, "", true, null), f =>
            {
                Find<TextBox>(f, "txtEmail").Text = "bob@example.com";
                Find<TextBox>(f, "txtPassword").Text = "secret1";
                Click("btnLoginCreate")(f);
                if (f.DialogResult == DialogResult.None)
                    f.DialogResult = DialogResult.Abort;
            });
            Assert.Equal(DialogResult.OK, result.DialogResult);
        }

        [Fact]
        public void InputBoxesReturnAGoodNameAndRefuseAnEmptyOne()
        {
            string refusal = null;
            Action<Form> emptyThenGood = f =>
            {
                TypeAndClickOK(f, "");
                refusal = Find<Label>(f, "lblError").Text;
                TypeAndClickOK(f, "Trip notes");
            };
            InputBox.InputBoxDialogResult result = null;
            Answering(() => result = VirtualNotebookNameDialog.Show(null), emptyThenGood);
            Assert.Equal(DialogResult.OK, result.DialogResult);
            Assert.Equal("Trip notes", result.Text);
            Assert.Contains("cannot be empty", refusal);

            Answering(() => result = PencastNameDialog.Show(null), emptyThenGood);
            Assert.Equal("Trip notes", result.Text);
            Assert.StartsWith("Pencast name", refusal);
        }

        [Fact]
        public void DialogsOpenUnderXvfb()
        {
            PenModel pen = PenTable.CreateInstance().CreateRow();
            pen.Name = "Ann's pen";
            pen.SerialNumber = "AYE-1";
            PenTable.CreateInstance().UpdateItem(pen);
            var expected = new List<Type>();
            var answers = Enumerable.Repeat(Press(DialogResult.Cancel), 17).ToArray();
            answers[15] = Click("btnFinish");
            DialogResult registration = DialogResult.None;
            var opened = Answering(() =>
            {
                foreach (Func<Form> dialog in new Func<Form>[]
                {
                    () => new AboutDialog(), () => new RecoverPenDialog(pen), () => new UpdateAvailableDialog("App", "New version", -1),
                    () => new UpdateInfoDialog("App", "What is new"), () => new InvalidFirmwareDialog(FirmwareVerificationResult.FirmwareTooOld),
                    () => new DottedPrintDialog("Notepad", 4), () => new NonDottedPrintDialog { PrinterSettings = new System.Drawing.Printing.PrinterSettings() },
                    () => new ShowDatabasesForm(), () => new InstallsAvailableDialog(), () => new com.Quabenor.Desktop.DesktopSettings.DebugUserSettingsForm(MainForm.Instance ?? new MainForm())
                })
                {
                    using (Form form = dialog())
                    {
                        expected.Add(form.GetType());
                        form.ShowDialog();
                    }
                }
                var downloads = new DownloadsAvailableDialog();
                downloads.AddItem("App 2.0", "app");
                downloads.Show(null);
                VirtualNotebookNameDialog.Show(null, "x");
                SelectVirtualNotebookDialog.Show("Add pages", SelectVirtualNotebookDialog.SelectVirtualNotebookDialogButtons.OK, null, -1);
                SelectNotebooksToSearch.Show("Search", SelectNotebooksToSearch.SelectNotebooksToSearchButtons.OK, null, null, "ink", pen.ID, new long[0], "ALL");
                RemovePenDialog.Show(pen.ID, null);
                registration = NewUserRegistrationWizard.Show(null, "", "AYE-1");
                OpenFileDialog_Notebooks.ShowDialog();
            }, answers);
            expected.AddRange(new[] { typeof(DownloadsAvailableDialog), typeof(InputBox), typeof(SelectVirtualNotebookDialog), typeof(SelectNotebooksToSearch) });
            Assert.Equal(expected, opened.Take(expected.Count));
            Assert.Equal(17, opened.Count);
            Assert.Equal(DialogResult.OK, registration);

            SplashScreen.ShowSplashScreen();
            Assert.Contains(Application.OpenForms.Cast<Form>(), f => f is com.Quabenor.Common.Controls.TransparentForm && f.Visible);
            SplashScreen.HideSplashScreen();

            // The pop-ups (no caller in the program) open on their own threads and close from this one.
            using (var parent = new Form())
            {
                var popup = new PopupMessage(parent, "Saving");
                var popupDialog = new PopupMessageDialog(parent, "Saving", "Wait");
                Func<int, bool> shown = n => Application.OpenForms.Cast<Form>().Count(f => f.Visible && (f is MessageDialog || f.GetType() == typeof(Form))) == n;
                popup.Show();
                popupDialog.Show();
                for (int i = 0; i < 100 && !shown(2); i++)
                    Thread.Sleep(50);
                Assert.True(shown(2));
                popup.Close();
                popupDialog.Close();
                for (int i = 0; i < 100 && !shown(0); i++)
                    Thread.Sleep(50);
                Assert.True(shown(0));
            }
        }

        // The pen's dialogs through a pen docked in the pen stand-in (stubs/PenCommSdk); the pen service's statics live in a domain of their own.
        [Fact]
        public void PenDialogsAnswerForADockedPenAndCloseWhenItUndocks()
        {
            AppDomain domain = AppDomain.CreateDomain("pendialogs", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var dialogs = (PenDialogs)domain.CreateInstanceAndUnwrap(typeof(PenDialogs).Assembly.FullName, typeof(PenDialogs).FullName);
                Assert.Equal(new[] { "Erase", "Cancel", "0" }, dialogs.Run(Path.Combine(_dir, "pendialogs")));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        public class PenDialogs : MarshalByRefObject
        {
            public string[] Run(string dir)
            {
                const string serial = "AYE-DLG-01";
                Paths.MyQuabenorFolder = dir;
                DatabaseManager.CreateInstance(Paths.GetFolder(Paths.SpecialFolder.UserDatabase), DatabasePersistenceOptions.Default);
                com.Quabenor.Desktop.Pen.PenService.Initialize(Path.Combine(dir, "pencomm.log"));
                string pen = Path.Combine(dir, "pen");
                Directory.CreateDirectory(Path.Combine(dir, "docking", "penlets"));
                File.WriteAllText(Path.Combine(dir, "docking", "pen.ini"), "PenID=" + serial + "\nPenSize=1000000\nMemorySystem=1000\nSoftwareRev=PULSE-020200\n0x8011=Kitchen pen");
                Directory.Move(Path.Combine(dir, "docking"), pen);
                Environment.SetEnvironmentVariable(GARTATRO.PenCommSdk.PulsePens.FolderVariable, pen);
                try
                {
                    for (int i = 0; i < 100 && !com.Quabenor.Desktop.Pen.PenService.GetPenPhysicallyConnected(serial); i++)
                        Thread.Sleep(100);
                    var buttons = UsePenDialog.UsePenDialogButtons.Continue | UsePenDialog.UsePenDialogButtons.Erase;
                    UsePenDialog.UsePenDialogButtons erase = 0, undocked = 0;
                    Answering(() => erase = UsePenDialog.Show(serial, "Erase the pen?", buttons, null), Click("btnErase"));
                    InputBox.InputBoxDialogResult named = null;
                    Answering(() => named = PenNameDialog.Show(null, serial, "Kitchen pen", true), f => Directory.Delete(pen, true));
                    // with the pen gone, the pen's dialog does not open
                    Assert.Empty(Answering(() => undocked = UsePenDialog.Show(serial, "Erase the pen?", buttons, null), Press(DialogResult.Cancel)));
                    return new[] { erase.ToString(), named.DialogResult.ToString(), ((int)undocked).ToString() };
                }
                finally
                {
                    Environment.SetEnvironmentVariable(GARTATRO.PenCommSdk.PulsePens.FolderVariable, null);
                }
            }
        }

        [Fact]
        public void SearchResultsKeepOneThumbnailAPageAndGatherItsHits()
        {
            NotebookModel notebook = NotebookTable.CreateInstance().CreateRow();
            notebook.Name = "Trip";
            notebook.GUID = "trip-guid";
            notebook.PenID = -1;
            notebook.ActivePages = notebook.TotalPages = 1;
            notebook.State = NotebookModel.NotebookState.Current;
            NotebookTable.CreateInstance().UpdateItem(notebook);
            PageModel page = PageTable.CreateInstance().CreateRow();
            page.NotebookID = notebook.ID;
            page.PageNumber = 1;
            page.StrokeStartTime = 10;
            page.StrokeEndTime = 20;
            page.PageSize = new SizeF(4000, 5000);
            PageTable.CreateInstance().UpdateItem(page);
            using (var tab = new com.Quabenor.Desktop.CustomControls.PageViewTabs.SearchTab { ImageSize = 98 })
            {
                Assert.Equal(2, tab.AddPageToSearchResults(notebook.ID, page.ID, new[] { 0, 3 }, new[] { 1, 4 }).Count);
                Assert.Single(tab.AddPageToSearchResults(notebook.ID, page.ID, new[] { 7 }, new[] { 9 }));
                Assert.Null(tab.AddPageToSearchResults(notebook.ID, page.ID + 99, new[] { 0 }, new[] { 1 }));
                Assert.Equal(1, tab.Items.Count);
                Assert.Equal(new[] { "0-1", "3-4", "7-9" }, tab.Items[0].SearchResults.Keys.OrderBy(k => k));
                Assert.Equal(new Size(78, 98), tab.ImageContainerList[page.ID.ToString()].Size);
                tab.Clear();
                Assert.Equal(0, tab.Items.Count);
            }
        }

        // The program's statics (MainForm, its command invoker) allow one start a process: it starts in its own application domain.
        [Fact]
        public void TheProgramStartsSignsInShowsADockedPensPagesAndRecordingsSwitchesViewsAndExits()
        {
            AppDomain domain = AppDomain.CreateDomain("program", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var start = (ProgramStart)domain.CreateInstanceAndUnwrap(typeof(ProgramStart).Assembly.FullName, typeof(ProgramStart).FullName);
                Assert.Equal(new[] { "MessageBoxForm", "ann@example.com", "NotebookAndPageForm",
                    "Print|View Page Source|Custom Notebooks|Upload Pages|Export Pages|Delete Pages|Archive Notebook|Delete Notebook|Exit > Create Custom Notebook|Add Pages to Custom Notebook", "Kitchen pen", "New Custom Notebook|Meeting notes (3)", "False/False", "Trip", "3",
                    "1,2", "", "1@100", "2@100", "1@100", "1@200", "RecordingsForm", "1/1 True", "1/1", "Morning standup/Morning standup", "AppManagerForm", "DownloadManagerForm", "NewUserAccountWizard",
                    "NotebookAndPageForm",
                    "Delete Pages|Export Pages|Upload Pages|Custom Notebooks|View Page Source|Archive Notebook|Delete Notebook|Print|Exit > Create Custom Notebook|Add Pages to Custom Notebook", "Pause/ 0:01:00", "closed" }, start.Run(Path.Combine(_dir, "program"), _server.Endpoint, _server.Certificate.GetCertHashString()));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }

    // Runs Program.Main and, from a thread of its own, goes through the program as a user would; returns what it saw.
    public class ProgramStart : MarshalByRefObject
    {
        private static T Ui<T>(Func<T> f)
        {
            return (T)MainForm.Instance.Invoke(f);
        }

        internal static void Wait(Func<bool> done)
        {
            for (int i = 0; i < 300 && !done(); i++)
                Thread.Sleep(100);
        }

        private static Form Modal(Func<Form, bool> which)
        {
            Form form = null;
            Wait(() => (form = Ui(() => Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && which(f)))) != null);
            return form;
        }

        private static string View(string menuItem)
        {
            Ui(() => { ((ToolStripItem)typeof(MainForm).GetField(menuItem, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(MainForm.Instance)).PerformClick(); return 0; });
            Thread.Sleep(1000);
            return Ui(() => MainForm._viewController.CurrentViewForm.GetType().Name);
        }

        internal static int Activate(ListView list, ListViewItem item)
        {
            item.Selected = true;
            typeof(ListView).GetMethod("OnItemActivate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(list, new object[] { EventArgs.Empty });
            return 0;
        }

        // The File menu as it opens: its entries as shown ("" for a row drawn blank), and Custom Notebooks' own.
        private static string FileMenu()
        {
            var file = (ToolStripMenuItem)typeof(MainForm).GetField("fileToolStripMenuItem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(MainForm.Instance);
            return Ui(() =>
            {
                file.ShowDropDown();
                string entries = string.Join("|", file.DropDownItems.Cast<ToolStripItem>().Where(i => i.Available && !(i is ToolStripSeparator)).Select(i => i.Visible ? i.Text : ""));
                file.HideDropDown();
                var custom = file.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Name == "customNotebooksToolStripMenuItem");
                return entries + " > " + string.Join("|", custom.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
            });
        }

        // The pointer moves onto the item, as the mouse does; returns the list's tooltip.
        internal static string Hover(ListView list, ListViewItem item)
        {
            Rectangle r = item.Bounds;
            typeof(Control).GetMethod("OnMouseMove", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(list, new object[] { new MouseEventArgs(MouseButtons.None, 0, r.X + r.Width / 2, r.Y + r.Height / 2, 0) });
            return ((NotebookAndPageForm)list.FindForm()).NotebookThumbToolTip.GetToolTip(list);
        }

        // A click of the button on the item as the mouse gives it, to the control that takes the mouse in Mono's ListView (its item control).
        private static int MouseClick(ListView list, ListViewItem item, MouseButtons button)
        {
            var items = (Control)typeof(ListView).GetField("item_control", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(list);
            Rectangle r = item.Bounds;
            return MouseClick(items, items.PointToClient(list.PointToScreen(new Point(r.X + r.Width / 2, r.Y + r.Height / 2))), button);
        }

        // A click of the button at the control's point as the mouse gives it: the button-down and button-up messages queued together.
        private static int MouseClick(Control to, Point p, MouseButtons button)
        {
            int down = button == MouseButtons.Left ? 0x201 : 0x204; // WM_LBUTTONDOWN or WM_RBUTTONDOWN; the button-up is the next message
            Post(to, down, (IntPtr)(button == MouseButtons.Left ? 1 : 2), (IntPtr)((p.Y << 16) | p.X));
            return Post(to, down + 1, IntPtr.Zero, (IntPtr)((p.Y << 16) | p.X));
        }

        // A message queued to the control as X11's input events are, through Mono's XplatUI.
        private static int Post(Control to, int message, IntPtr wParam, IntPtr lParam)
        {
            Type msg = typeof(Control).Assembly.GetType("System.Windows.Forms.Msg");
            var post = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethod("PostMessage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static, null, new[] { typeof(IntPtr), msg, typeof(IntPtr), typeof(IntPtr) }, null);
            post.Invoke(null, new object[] { to.Handle, Enum.ToObject(msg, message), wParam, lParam });
            return 0;
        }

        public string[] Run(string dataFolder, string endpoint, string certificate)
        {
            Paths.MyQuabenorFolder = dataFolder;
            ServicePointManager.ServerCertificateValidationCallback = (s, cert, chain, errors) => cert.GetCertHashString() == certificate;
            UserSettings.Instance.Debug.ServerEndpoint = endpoint;
            var seen = new List<string>();
            var user = new Thread(() =>
            {
                try
                {
                    Wait(() => MainForm.Instance != null && MainForm.Instance.IsHandleCreated);
                    // the sign-in reminder: OK opens the account wizard, which creates an account on the server
                    Form reminder = Modal(f => true);
                    seen.Add(reminder.GetType().Name);
                    Ui(() => reminder.DialogResult = DialogResult.OK);
                    Form wizard = Modal(f => f is com.Quabenor.Desktop.Views.Wizards.NewUserAccountWizard);
                    Ui(() =>
                    {
                        ((RadioButton)wizard.Controls.Find("rbNew", true)[0]).Checked = true;
                        wizard.Controls.Find("txtEmail", true)[0].Text = "ann@example.com";
                        return wizard.Controls.Find("txtPassword", true)[0].Text = wizard.Controls.Find("txtConfirm", true)[0].Text = "secret1";
                    });
                    wizard.BeginInvoke((MethodInvoker)(() => ((IButtonControl)wizard.Controls.Find("btnLoginCreate", true)[0]).PerformClick()));
                    Form created = Modal(f => f != wizard);
                    Ui(() => created.DialogResult = DialogResult.OK);
                    Wait(() => MainForm.Instance.InitializationComplete);
                    SystemModel system = SystemTable.GetSystemData();
                    seen.Add(system.UserEmail);
                    var library = (NotebookAndPageForm)MainForm._viewController.CurrentViewForm;
                    seen.Add(library.GetType().Name);
                    seen.Add(FileMenu());

                    // the user's pen, registered to the account, docks with a notebook and a Paper Replay session
                    PenModel known = PenTable.CreateInstance().CreateRow();
                    known.SerialNumber = "AYE-DOCK-01";
                    known.Name = "Kitchen pen";
                    PenTable.CreateInstance().UpdateItem(known);
                    Environment.SetEnvironmentVariable(GARTATRO.PenCommSdk.PulsePens.FolderVariable, WritePen(Path.Combine(dataFolder, "pen"), system.UserCertificate));
                    Wait(() => RecordingsTable.GetAllRecordingsForPen(known.ID).Rows.Count == 1 && com.Quabenor.Desktop.Pen.PenService.GetPenState(known.ID) == com.Quabenor.Desktop.Pen.PenState.Idle);
                    seen.Add(Ui(() => MainForm.Instance.Controls.Find("comboBoxPenSelector", true)[0].Text));
                    seen.Add(Ui(() => string.Join("|", library.NotebookLibraryList.Items.Cast<ListViewItem>().Select(i => i.Text))));

                    // "New Custom Notebook": selected, no notebook command is on; activated, it asks for the name and shows the new notebook
                    library.BeginInvoke((MethodInvoker)(() => Activate(library.NotebookLibraryList, library.NotebookLibraryList.Items.Cast<ListViewItem>().First(i => i.Text == "New Custom Notebook"))));
                    Form name = Modal(f => f is InputBox);
                    seen.Add(Ui(() => library.deleteNotebookToolStripMenuItem.Enabled + "/" + library.RenameNotebookContextMenuToolStripMenuItem.Enabled));
                    Ui(() => { ServerTests.TypeAndClickOK(name, "Trip"); return 0; });
                    Wait(() => Ui(() => library.NotebookLibraryList.Items.Count) == 3);
                    seen.Add(Ui(() => NotebookTable.CreateInstance().GetRow(library.CurrentViewManager.CurrentlyViewedNotebookID ?? -1).Name));

                    Ui(() => Activate(library.NotebookLibraryList, library.NotebookLibraryList.Items.Cast<ListViewItem>().First(i => i.Text.StartsWith("Meeting"))));
                    Wait(() => Ui(() => library.NotebookThumbnailList.Items.Count) == 3);
                    seen.Add(Ui(() => library.NotebookThumbnailList.Items.Count).ToString());

                    // a left click on the first page (selected as the notebook opens: Mono begins a label edit), the second added to the
                    // selection as a Ctrl+click does, a right-click on the first: its menu adds both pages to the custom notebook
                    DesktopListView thumbs = library.NotebookThumbnailList;
                    Ui(() => MouseClick(thumbs, thumbs.Items[0].Item, MouseButtons.Left));
                    Thread.Sleep(500);
                    Ui(() => { thumbs.Items[1].Item.Selected = true; return MouseClick(thumbs, thumbs.Items[0].Item, MouseButtons.Right); });
                    Wait(() => Ui(() => library.ThumbnailContextMenu.Visible));
                    library.BeginInvoke((MethodInvoker)library.addToVirtualNotebookToolStripMenuItem.PerformClick);
                    Form add = Modal(f => f is SelectVirtualNotebookDialog);
                    ListView custom = Ui(() => ServerTests.All(add).OfType<ListView>().Single());
                    long trip = Ui(() => { custom.Items[0].Checked = true; ((IButtonControl)ServerTests.All(add).First(c => c.Name == "btnOK")).PerformClick(); return (long)custom.Items[0].Tag; });
                    Wait(() => PageTable.GetPageCountForNotebook(trip) == 2);
                    seen.Add(string.Join(",", new[] { 1, 2 }.Select(n => PageTable.GetPageByPageNumber(trip, n)).Select(p => PageTable.GetPage((long)p.SourceNotebookID, (long)p.SourcePageID).PageNumber)));
                    Ui(() => thumbs.Items[1].Item.Selected = false);

                    // the page viewer: the pointer over the first page (a synced page: no tooltip), a double-click on it, next, previous, zoom in twice
                    seen.Add(Ui(() => Hover(library.NotebookThumbnailList, library.NotebookThumbnailList.Items[0].Item)));
                    Ui(() => Activate(library.NotebookThumbnailList, library.NotebookThumbnailList.Items[0].Item));
                    Wait(() => Ui(() => library.CurrentViewManager.CurrentlyViewedPageID) != null);
                    foreach (Action step in new Action[] { () => { }, library.singlePageNavBar.btnNext.PerformClick, library.singlePageNavBar.btnPrev.PerformClick,
                        () => { library.singlePageNavBar.zoomInBtn_Click(null, null); library.singlePageNavBar.zoomInBtn_Click(null, null); } })
                    {
                        Ui(() => { step(); return 0; });
                        Thread.Sleep(500);
                        seen.Add(Ui(() => library.singlePageNavBar.CurrentPage + "@" + library.PageViewer.FitToPageZoomLevel));
                    }

                    // the recordings: the pen's recording is selected as the view opens, and Play is on; the selection outlasts a change of the recording; Play plays it
                    seen.Add(View("recordingsMenuItem"));
                    var recordings = (RecordingsForm)MainForm._viewController.CurrentViewForm;
                    var grid = (com.Quabenor.Desktop.CustomControls.DataControls.RecordingsGridView)recordings.Controls[0];
                    seen.Add(Ui(() => grid.SelectedSessionIDs.Count + "/" + grid.Rows.Count + " " + recordings.gridViewContextMenu.Items[0].Enabled));
                    RecordingsTable.CreateInstance().UpdateItem(RecordingsTable.CreateInstance().GetRow(grid.SelectedSessionIDs[0]));
                    Thread.Sleep(500);
                    seen.Add(Ui(() => grid.SelectedSessionIDs.Count + "/" + grid.Rows.Count));
                    // a right-click on the recording, Rename from its menu, a new name and Enter (WM_KEYDOWN) in the name's edit box: the grid and the database hold the name
                    Rectangle cell = Ui(() => grid.GetCellDisplayRectangle(grid.Columns["name"].Index, 0, false));
                    Ui(() => MouseClick(grid, new Point(cell.X + 5, cell.Y + 5), MouseButtons.Right));
                    Wait(() => Ui(() => recordings.gridViewContextMenu.Visible));
                    Ui(() => { recordings.gridViewContextMenu.Close(); recordings.gridViewContextMenu.Items[1].PerformClick(); return grid.EditingControl.Text = "Morning standup"; });
                    Ui(() => Post(grid.EditingControl, 0x100, (IntPtr)Keys.Enter, (IntPtr)1));
                    Wait(() => RecordingsTable.CreateInstance().GetRow(grid.SelectedSessionIDs[0]).Name == "Morning standup");
                    seen.Add(Ui(() => grid.Rows[0].Cells["name"].FormattedValue + "/" + RecordingsTable.CreateInstance().GetRow(grid.SelectedSessionIDs[0]).Name));
                    Ui(() => { recordings.gridViewContextMenu.Items[0].PerformClick(); return 0; });
                    Wait(() => com.Quabenor.Desktop.Services.AudioService.Playing);

                    // the other views; the online view signs in again (the program's HTTPS check refuses the stand-in's certificate)
                    seen.Add(View("smartpenManagerMenuItem"));
                    seen.Add(View("quabenorOnlineMenuItem"));
                    Form signIn = Modal(f => true);
                    seen.Add(signIn.GetType().Name);
                    Ui(() => signIn.DialogResult = DialogResult.Cancel);
                    Thread.Sleep(500);
                    seen.Add(View("pageViewerMenuItem"));
                    seen.Add(FileMenu());
                    seen.Add(Ui(() => library.lsAudioBar1.Controls.OfType<Button>().Last().Text + library.lsAudioBar1.Controls.OfType<Label>().Single().Text.Substring(8)));
                }
                catch (Exception e)
                {
                    seen.Add(e.ToString());
                }
                finally
                {
                    Environment.SetEnvironmentVariable(GARTATRO.PenCommSdk.PulsePens.FolderVariable, null);
                    MainForm.Instance.BeginInvoke((MethodInvoker)MainForm.Instance.exitMenuItem.PerformClick); // not waited for: an exception may have ended the program
                }
            });
            user.Start();
            typeof(MainForm).Assembly.GetType("com.Quabenor.Desktop.Program").GetMethod("Main", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { new string[0] });
            user.Join();
            seen.Add(MainForm.Instance.Visible ? "open" : "closed");
            return seen.ToArray();
        }

        // A pen (stubs/PenCommSdk) holding a notebook of three written pages, its template, and a one-minute Paper Replay session.
        private static string WritePen(string pen, string certificate)
        {
            string notebook = Path.Combine(pen, "notebooks", "0x0A1B");
            Directory.CreateDirectory(Path.Combine(notebook, "data", "0"));
            File.WriteAllText(Path.Combine(pen, "pen.ini"), "PenID=AYE-DOCK-01\nPenSize=1000000\nMemorySystem=1000\nSoftwareRev=PULSE-020200\nSoftwareSvnRev=456\n0x8010=" + certificate + "\n0x8011=Kitchen pen\n0x8012=UID");
            File.WriteAllText(Path.Combine(notebook, "document"), "AFD 2.5\nguid 0x0A1B\ntitle Meeting notes\nauthor Pen\npattern main.pattern\n" +
                "page 4000 5000 0 pages/0\npage 4000 5000 1 pages/1\npage 4000 5000 1 pages/2\npage 4000 5000 1 pages/3\n");
            for (int page = 1; page <= 3; page++)
                File.WriteAllText(Path.Combine(notebook, "data", "0", page + ".stf"), "stroke " + page * 1000 + " 3 300 400 0 " + page * 1000 + " 4500 4 3500 2500 8\n");
            System.IO.Compression.ZipFile.CreateFromDirectory(notebook, Path.Combine(Paths.GetFolder(Paths.SpecialFolder.GadgetsMarketplaceContent), "0x0A1B"));
            File.WriteAllText(Path.Combine(notebook, "notebook.ini"), "Title=Meeting notes");
            WriteSession(pen, 60500L, 2600, info => { info.Write((short)1); info.Write("0x0A1B"); info.Write((byte)0); info.Write(0u); info.Write(500UL); info.Write(1000UL); info.Write(1008UL); info.Write(1); });
            return pen;
        }

        // A Paper Replay session "Lecture" on the pen: one clip from 500 ms to 'end', its audio 'frames' ADTS frames,
        // then the page links that 'pages' writes; returns the session's folder.
        internal static string WriteSession(string pen, long end, int frames, Action<BinaryWriter> pages)
        {
            string penlet = Path.Combine(pen, "penlets", "com.quabenor.paperreplay.PaperReplay"), session = Path.Combine(penlet, "data", "userdata", "0x0012AB34");
            Directory.CreateDirectory(session);
            File.WriteAllText(Path.Combine(penlet, "penlet.ini"), "Name=Paper Replay\nGroup=Core\nGroupVersion=1.0\nVersion=2.1\nFile=PaperReplay.jar");
            using (var info = new BinaryWriter(File.Create(Path.Combine(session, "session.info"))))
            {
                info.Write((byte)3); info.Write("Lecture"); info.Write(500L); info.Write(end);
                info.Write((short)1); info.Write("audio1.aac"); info.Write(500L); info.Write(end);
                pages(info);
            }
            File.WriteAllBytes(Path.Combine(session, "audio1.aac"), Enumerable.Repeat(new byte[] { 0xFF, 0xF1, 0x50, 0x80, 0x00, 0xFF, 0xFC }, frames).SelectMany(b => b).ToArray());
            return session;
        }
    }
}
