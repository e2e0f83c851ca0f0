using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using com.Quabenor.Desktop.API.Notebooks;
using com.Quabenor.Desktop.Database;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Plugins;
using com.Quabenor.Desktop.Plugins.DesktopPlugins;
using com.Quabenor.Desktop.Plugins.PenPlugins;
using com.Quabenor.Desktop.Utilities.FileSystem;
using GARTATRO.PenCommSdk;
using Xunit;

namespace Desktop.Tests
{
    // A notebook (an AFD archive as the document stand-in reads it, stubs/native/afpdocument.c) and a Paper Replay
    // session on the pen stand-in (stubs/PenCommSdk), transferred from it and handed to the plug-ins.
    public class PluginTests : IDisposable
    {
        private const string Guid0 = "0x0A1B";
        private const string PaperReplay = "com.quabenor.paperreplay.PaperReplay";
        private const string Session = "0x0012AB34";
        private const string Document = "AFD 2.5\nguid 0x0A1B\ntitle Meeting notes\nauthor Pen\npattern main.pattern\n" +
            "page 4000 5000 0 pages/0\npage 4000 5000 1 pages/1\npage 4000 5000 1 pages/2\n" +
            "area pages/1 0 4 100 200 3900 200 3900 4800 100 4800\narea pages/2 0 4 100 200 3900 200 3900 4800 100 4800\n" +
            "image pages/1 bg.eps\nimage pages/2 bg.eps\n";
        private readonly string _root = Path.Combine(Path.GetTempPath(), "plugintests-" + Guid.NewGuid().ToString("N"));
        private readonly string _pen;
        private long _penID;

        public PluginTests()
        {
            _pen = Path.Combine(_root, "pen");
            Write("pen.ini", "PenID=AYE-PLUG-01");
            string notebook = "notebooks/" + Guid0 + "/";
            Write(notebook + "document", Document);
            Write(notebook + "data/0/1.stf", "stroke 1000 3 110 210 0 150 260 4 190 300 8\n");
            Write(notebook + "data/0/2.stf", "stroke 2000 2 300 400 0 310 420 5\n");
            Write(notebook + "userdata/icon/Notebook.png", "active");
            Write(notebook + "userdata/icon/Archive.png", "archive");
            Write(notebook + "userdata/lsac_data/bg.png", "");
            using (Bitmap background = new Bitmap(40, 50))
                background.Save(Path.Combine(_pen, notebook, "userdata/lsac_data/bg.png"), ImageFormat.Png);
            string session = "penlets/" + PaperReplay + "/data/userdata/" + Session + "/";
            Write(session + "session.info", SessionInfo(3));
            Write(session + "audio1.aac", "aac");
            Write(session + "audio1.bookmark", Bytes(w => { w.Write((ushort)0xBEAF); w.Write((byte)1); w.Write((byte)0); w.Write((short)2); w.Write(5000); w.Write(20000); }));
            NewLibrary();
        }

        public void Dispose()
        {
            Directory.Delete(_root, true);
        }

        // An empty library with the pen's row and the notebook's template as the marketplace delivered it.
        private void NewLibrary()
        {
            Paths.MyQuabenorFolder = Path.Combine(_root, "library" + Guid.NewGuid().ToString("N"));
            DatabaseManager.CreateInstance(Paths.GetFolder(Paths.SpecialFolder.UserDatabase), DatabasePersistenceOptions.Default);
            PenModel pen = PenTable.CreateInstance().CreateRow();
            pen.SerialNumber = "AYE-PLUG-01";
            PenTable.CreateInstance().UpdateItem(pen);
            _penID = pen.ID;
            ZipFile.CreateFromDirectory(Path.Combine(_pen, "notebooks", Guid0), Path.Combine(Paths.GetFolder(Paths.SpecialFolder.GadgetsMarketplaceContent), Guid0));
        }

        private void Write(string file, object content)
        {
            string path = Path.Combine(_pen, file);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (content is string)
                File.WriteAllText(path, (string)content);
            else
                File.WriteAllBytes(path, (byte[])content);
        }

        private static byte[] Bytes(Action<BinaryWriter> write)
        {
            MemoryStream stream = new MemoryStream();
            write(new BinaryWriter(stream));
            return stream.ToArray();
        }

        // One clip, and strokes on page template 1 of the notebook (page 1) during the session.
        private static byte[] SessionInfo(byte version)
        {
            return Bytes(w =>
            {
                w.Write(version); w.Write("Lecture"); w.Write(500L); w.Write(60500L);
                w.Write((short)1); w.Write("audio1.aac"); w.Write(500L); w.Write(60500L);
                w.Write((short)1); w.Write(Guid0); w.Write((byte)0); w.Write(0u); w.Write(500UL); w.Write(1000UL); w.Write(1008UL); w.Write(1);
            });
        }

        // What the pen service gets from the docked pen: the item zipped into a file.
        private string Transfer(string item)
        {
            string previous = Environment.GetEnvironmentVariable(PulsePens.FolderVariable);
            Environment.SetEnvironmentVariable(PulsePens.FolderVariable, _pen);
            PulsePens pens = new PulsePens(false, null, false);
            pens.Find();
            Environment.SetEnvironmentVariable(PulsePens.FolderVariable, previous);
            ulong time = 0;
            string file = Path.Combine(_root, Guid.NewGuid().ToString("N") + ".afd");
            Assert.True(pens.Pens.Single().DataGet(item, ref time, file, null, null));
            return file;
        }

        private static PenDataExtractedArgs Args(ExtractionDataAvailable data, string file)
        {
            return new PenDataExtractedArgs { ExtractedDataFile = file, penDatabaseID = data.SourceID, DataExtracted = data, penRTCTime = 70000, penTransferDateTime = new DateTime(2020, 5, 1, 12, 0, 0), ItemNumber = 1, TotalItems = 2 };
        }

        private PenExtractionDataAvailable FromPen(string app)
        {
            return new PenExtractionDataAvailable(app, app == Guid0 ? Guid0 : null, 0, 70000, _penID, "Kitchen pen", app == Guid0 ? "Meeting notes" : "Paper Replay");
        }

        private NotebookModel ImportFromPen(PenExtractionDataAvailable data = null)
        {
            Assert.True(new StrokePlugin(0, true, false).ProcessExtractedData(Args(data ?? FromPen(Guid0), Transfer(Guid0))));
            return NotebookTable.GetNotebookByGuidAndCopyAndState(_penID, Guid0, 0, NotebookModel.NotebookState.Current);
        }

        private RecordingsModel ImportSession()
        {
            Assert.True(new PaperReplayPlugin().ProcessExtractedData(Args(FromPen(PaperReplay), Transfer(PaperReplay))));
            return RecordingsTable.GetRecording(_penID, Session);
        }

        private static void AssertImported(NotebookModel notebook, string icon)
        {
            List<PageModel> pages = PageTable.GetPagesForNotebook(notebook.ID).Rows.Values.OrderBy(p => p.PageNumber).ToList();
            Assert.Equal(new[] { 1, 2 }, pages.Select(p => p.PageNumber));
            Assert.Equal(new[] { new Point(10, 10), new Point(50, 60), new Point(90, 100) }, pages[0].Strokes.Single().Points);
            Assert.Equal(new ulong[] { 1000, 1008 }, new[] { pages[0].StrokeStartTime, pages[0].StrokeEndTime });
            Assert.Equal(icon, File.ReadAllText(Path.Combine(Paths.GetFolder(Paths.SpecialFolder.NotebookIconsPath), notebook.NotebookIcon)));
            string backgrounds = Paths.GetFolder(Paths.SpecialFolder.BackgroundsPath);
            using (Image background = Image.FromFile(Path.Combine(backgrounds, pages[0].BackgroundImageName)))
                Assert.True(background.Height > background.Width);
            foreach (int size in StrokePlugin.ThumbnailSizes)
                using (Image thumb = Image.FromFile(Path.Combine(backgrounds, Paths.GetPageBackgroundImageName(Guid0, "0", "2_5", "1", size.ToString()))))
                    Assert.Equal(size, thumb.Height);
        }

        [Fact]
        public void StrokePluginImportsANotebookFromThePenAndFromAFile()
        {
            NotebookModel fromPen = ImportFromPen();
            Assert.Equal(new object[] { "Meeting notes", _penID, 1 }, new object[] { fromPen.Name, fromPen.PenID, fromPen.FirstAllowedNotebookPageNumber });
            AssertImported(fromPen, "active");

            NewLibrary();
            string file = Transfer(Guid0);
            Assert.True(new StrokePlugin(0, true, false).ProcessExtractedData(Args(new FilesystemExtractionDataAvailable(Guid0, Guid0, 0, file, "Meeting notes"), file)));
            NotebookModel fromFile = NotebookTable.SelectNotebooksByState(-1, NotebookModel.NotebookState.Archived).Rows.Values.Single();
            AssertImported(fromFile, "archive");
        }

        [Fact]
        public void SearchPluginQueuesTheNewPagesAndKeepsThemQueuedWhenTheEngineIsRefused()
        {
            PenExtractionDataAvailable data = FromPen(Guid0);
            NotebookModel notebook = ImportFromPen(data);

            Assert.True(new PrilaTroSearchPlugin().ProcessExtractedData(Args(data, null)));
            Assert.Equal(data.newPages.Keys.OrderBy(k => k), SearchIndexQueueTable.GetPendingIndexEntriesForNotebook(notebook.ID).Rows.Values.Select(q => q.PageID).OrderBy(k => k));
        }

        [Fact]
        public void PaperReplayPluginImportsASessionAndRefusesAnotherVersion()
        {
            RecordingsModel recording = ImportSession();
            Assert.Equal(new object[] { "Lecture", 500L, 60500L, 60000L }, new object[] { recording.Name, recording.StartTime, recording.EndTime, recording.DurationInMilliseconds });
            Assert.Equal("audio1.aac", recording.AudioClips.Single().FileName);
            Assert.Equal(new long[] { 5000, 20000 }, recording.Bookmarks.Select(b => b.RecordingStartTimeOffset));
            Assert.True(File.Exists(Path.Combine(Paths.GetRecordingsFolder(_penID), Session, "audio1.aac")));
            Write("penlets/" + PaperReplay + "/data/userdata/" + Session + "/session.info", Bytes(w =>
            {
                w.Write((byte)3); w.Write("Lecture"); w.Write(500L); w.Write(90000L);
                w.Write((short)2); w.Write("audio1.aac"); w.Write(500L); w.Write(60500L); w.Write("audio2.aac"); w.Write(70000L); w.Write(90000L);
                w.Write((short)1); w.Write(Guid0); w.Write((byte)0); w.Write(0u); w.Write(500UL); w.Write(1000UL); w.Write(1008UL); w.Write(1);
            }));
            Write("penlets/" + PaperReplay + "/data/userdata/" + Session + "/audio2.aac", "aac");
            RecordingsModel modified = ImportSession();
            Assert.Equal(new object[] { 500L, 90000L, 80000L }, new object[] { modified.StartTime, modified.EndTime, modified.DurationInMilliseconds });
            UnresolvedRecording unresolved = UnresolvedRecordingTable.GetUnresolvedRecordingsBySessionID(recording.ID).Single();
            Assert.Equal(new object[] { Guid0, 1, 1000UL }, new object[] { unresolved.NotebookGUID, unresolved.LogicalPageNumber, unresolved.StrokeStartTime });

            Write("penlets/" + PaperReplay + "/data/userdata/0x0099/session.info", SessionInfo(2));
            Write("penlets/" + PaperReplay + "/data/userdata/0x0099/audio1.aac", "aac");
            ImportSession();
            Assert.Null(RecordingsTable.GetRecording(_penID, "0x0099"));
        }

        [Fact]
        public void StrokeResolverLinksARecordingToThePagesWrittenDuringIt()
        {
            NotebookModel notebook = ImportFromPen();
            TransferHistoryModel transfer = TransferHistoryTable.CreateInstance().CreateRow();
            transfer.PenID = _penID;
            transfer.PenApplicationGUID = transfer.PaperProductGUID = Guid0;
            transfer.PaperProductCopy = transfer.TransferAttempts = 0;
            transfer.TransferRTCTime = 70000;
            TransferHistoryTable.CreateInstance().UpdateItem(transfer);
            long sessionID = ImportSession().ID;

            Assert.True(new PaperReplayPlugin.StrokeResolver().ProcessExtractedData(Args(FromPen(PaperReplay), null)));
            PageModel page = PageTable.GetPageByPageNumber(notebook.ID, 1);
            Assert.Equal(new MediaItem(PaperReplayPlugin.UniqueIdentifier, sessionID), page.MediaItems.Single());
            RecordingsModel.RecordingNotebookPage linked = RecordingsTable.CreateInstance().GetRow(sessionID).Pages.Single();
            Assert.Equal(new object[] { notebook.ID, page.ID, false }, new object[] { linked.NotebookID, linked.PageID, linked.IsAnnotation });
            Assert.Empty(UnresolvedRecordingTable.GetUnresolvedRecordingsBySessionID(sessionID));
            Assert.Null(PageTable.GetPageByPageNumber(notebook.ID, 2).MediaItems);
        }

        [Fact]
        public void SVGExporterWritesOneFileASelectedPage()
        {
            Notebook notebook = NotebookTable.GetAPINotebook(ImportFromPen().ID);
            SVGExporter exporter = new SVGExporter();
            ManualResetEvent finished = new ManualResetEvent(false);
            exporter.ExportFinished += (file, data, messageID, type) => finished.Set();

            exporter.Export(Path.Combine(_root, "Meeting.svg"), new ExportData(notebook, null, new List<long> { 2 }, ExportData.ExportType.SelectedPages));
            Assert.True(finished.WaitOne(10000));
            Assert.False(File.Exists(Path.Combine(_root, "Meeting Page 1.svg")));
            Assert.Contains("<path d=\"M 200 200 L 210 220 M 200 200 Z\" fill=\"none\" stroke=\"black\"/>", File.ReadAllText(Path.Combine(_root, "Meeting Page 2.svg")));
        }

        [Fact]
        public void AFDExporterExportsANotebookThatImportsBack()
        {
            Notebook notebook = NotebookTable.GetAPINotebook(ImportFromPen().ID);
            string exported = Path.Combine(_root, "Meeting.LSNB");
            new AFDExporter().ExportAndWait(exported, new ExportData(notebook, null, new List<long> { 1, 2 }, ExportData.ExportType.SelectedPages));

            Assert.True(new StrokePlugin(0, true, false).ProcessExtractedData(Args(new FilesystemExtractionDataAvailable(Guid0, Guid0, 0, exported, "Meeting notes"), exported)));
            NotebookModel back = NotebookTable.SelectNotebooksByState(-1, NotebookModel.NotebookState.Archived).Rows.Values.Single();
            List<PageModel> pages = PageTable.GetPagesForNotebook(back.ID).Rows.Values.OrderBy(p => p.PageNumber).ToList();
            Assert.Equal(new[] { 1, 2 }, pages.Select(p => p.PageNumber));
            Assert.Equal(new[] { new Point(200, 200), new Point(210, 220) }, pages[1].Strokes.Single().Points);

            // a failure on the export's worker thread reaches the failure handler
            var exporter = new AFDExporter();
            var failed = new ManualResetEvent(false);
            exporter.ExportFailed += (ExportData data, string type, string messageID, ref Exception error, ref bool retry) => failed.Set();
            exporter.Export(Path.Combine(_root, "missing", "Meeting.LSNB"), new ExportData(notebook, null, new List<long> { 1 }, ExportData.ExportType.SelectedPages));
            Assert.True(failed.WaitOne(10000));
        }

        [Fact]
        public void PluginManagersHandEachItemToThePluginsThatWantItInTheirOrder()
        {
            int apps;
            List<DataExtractionPluginRequest> fromPen = new PenPluginManager().GetPenExtractionPlugins(new List<PenExtractionDataAvailable> { FromPen(Guid0), FromPen(PaperReplay), FromPen("com.example.Other") }, out apps);
            Assert.Equal(3, apps);
            Assert.Equal(new[] { "StrokePlugin 100 " + Guid0, "PrilaTroSearchPlugin 150 " + Guid0, "StrokeResolver 250 " + Guid0, "PaperReplayPlugin 200 " + PaperReplay, "StrokeResolver 250 " + PaperReplay, "StrokeResolver 250 com.example.Other" },
                fromPen.Select(r => r.Plugin.GetType().Name + " " + r.ProcessOrder + " " + r.DataToProcess.ApplicationGUID));
            Assert.Equal(Path.Combine("Transfer", _penID.ToString(), Guid0 + "_0", StrokePlugin.StrokeFileName), fromPen[0].RelativeTempTransferFile);
            Assert.Equal(new[] { StrokePlugin.UniqueIdentifier }, fromPen[1].Dependencies);
            Assert.Equal("Transferring notebook 'Meeting notes' from smartpen 'Kitchen pen'", fromPen[0].Plugin.GetSyncItemStartExtractMessage(fromPen[0].DataToProcess));

            List<DataExtractionPluginRequest> fromFile = new FilesystemPluginManager().GetFileSystemExtractionPlugins(new List<FilesystemExtractionDataAvailable> { new FilesystemExtractionDataAvailable(Guid0, Guid0, 0, "Meeting.LSNB", "Meeting notes") }, out apps);
            Assert.Equal(1, apps);
            Assert.Equal(new[] { "StrokePlugin", "PrilaTroSearchPlugin", "PaperReplayPlugin", "StrokeResolver" }, fromFile.Select(r => r.Plugin.GetType().Name));
        }
    }
}
