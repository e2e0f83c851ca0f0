using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using com.Quabenor.Desktop.Database;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Plugins.PenPlugins;
using com.Quabenor.Desktop.Utilities.FileSystem;
using Xunit;

namespace Desktop.Tests
{
    // The migration tool (MigrationTool.exe, MigrationTool/) run as its own process over an old (1.7) data folder.
    public class MigrationTests : IDisposable
    {
        private static readonly string[] Serials = { "AYE-AAA-BBB-01", "AYE-AAA-BBB-02" };
        private readonly string _root = Path.Combine(Path.GetTempPath(), "migration-" + Guid.NewGuid().ToString("N"));
        private string Old { get { return Path.Combine(_root, "old"); } }
        private string Dest { get { return Path.Combine(_root, "home", ".local", "share", "Quabenor", "Desktop"); } } // the default: under HOME

        public void Dispose()
        {
            try
            {
                Directory.Delete(_root, true);
            }
            catch (IOException)
            {
                // a finalizer may still be writing the settings into the data folder: the temp folder stays
            }
        }

        // Per pen: a notebook (page address 2, a stroke at 6000 ms) with its grid file, and a session of two clips
        // (0-60 s, 60-90 s) whose second clip has bookmarks at 1 s and 2 s.
        private void WriteOldData()
        {
            string data = Directory.CreateDirectory(Path.Combine(Old, "data")).FullName;
            string pens = "", notebooks = "", sessions = "";
            for (int i = 0; i < 2; i++)
            {
                string serial = Serials[i], guid = "0xab" + i, session = "0x5E5" + i;
                string book = Path.Combine(Old, "library", serial, guid + "_123");
                // the notebook document in the document stand-in's form (a zip); the paper product's template is the desktop's download
                string parts = Path.Combine(_root, "afd" + i);
                Write(Path.Combine(parts, "document"), "AFD 2.5\nguid " + guid + "\ntitle Book " + i + "\nauthor Pen\npattern main.pattern\npage 4000 5000 0 pages/0\npage 4000 5000 1 pages/1\n" +
                    "area pages/1 0 4 100 200 3900 200 3900 4800 100 4800\n");
                Write(Path.Combine(parts, "data", "0", "1.stf"), "stroke 6000 2 110 210 0 120 220 8\n");
                foreach (string file in new[] { Path.Combine(book, "StrokeData.afd"), Path.Combine(Dest, "Downloads", guid) })
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    var zip = new com.Quabenor.Desktop.Utilities.Zip.LSZipFile(file);
                    zip.AddItem(Path.Combine(parts, "document"), "", false);
                    zip.AddItem(Path.Combine(parts, "data"), "", false);
                }
                WriteBinary(Path.Combine(book, "grids", "PA-0.0.0.0.2.grid"), Grid);
                string folder = Path.Combine(Old, "library", serial, "userdata", session);
                WriteBinary(Path.Combine(folder, "Session.info"), w =>
                {
                    w.Write((byte)3); w.Write("Lecture " + i); w.Write(0L); w.Write(90000L);
                    w.Write((short)2); w.Write("a1.aac"); w.Write(0L); w.Write(60000L); w.Write("a2.aac"); w.Write(60000L); w.Write(90000L);
                    w.Write((short)0);
                });
                Write(Path.Combine(folder, "a1.aac"), "aac1");
                Write(Path.Combine(folder, "a2.aac"), "aac2");
                WriteBinary(Path.Combine(folder, "a2.bookmark"), w => { w.Write((ushort)0xBEAF); w.Write((byte)1); w.Write((byte)0); w.Write((short)2); w.Write(1000); w.Write(2000); });
                pens += "<PenModel><PenSerialNo>" + serial + "</PenSerialNo><PenName>Pen " + i + "</PenName><PenType>1</PenType><TransferTimeStamp>500</TransferTimeStamp><MemTotal>1000</MemTotal></PenModel>";
                notebooks += "<NotebookModel><NotebookSerialNo>" + guid + "</NotebookSerialNo><NotebookName>Book " + i + "</NotebookName><FileName>" + Path.Combine(book, "StrokeData.afd") +
                    "</FileName><SourceID>" + serial + "</SourceID><IsRetired>" + (i == 1 ? "true" : "false") + "</IsRetired></NotebookModel>";
                sessions += "<SessionListModel><SessionGUID>" + session + "</SessionGUID><SessionName>Lecture " + i + "</SessionName><Recorded>2010-05-01T10:00:00</Recorded>" +
                    "<StartTime>0</StartTime><EndTime>90000</EndTime><HasPages>true</HasPages><OnPen>false</OnPen><PenSerial>" + serial + "</PenSerial></SessionListModel>";
            }
            Write(Path.Combine(data, "application.lsed"), "<ApplicationDatabase><Pens><PenModel><PenSerialNo>0x0</PenSerialNo></PenModel>" + pens + "</Pens><Notebooks>" + notebooks + "</Notebooks></ApplicationDatabase>");
            Write(Path.Combine(data, "Sessions.xml"), "<ArrayOfSessionListModel>" + sessions + "</ArrayOfSessionListModel>");
            Write(Path.Combine(Old, "Log", "LD.log"), "old log");
        }

        // A big-endian grid file made at 1000 ms: 4000x5000 AU in 100x100 cells, each written at cell time 50 (5 s).
        private static void Grid(BinaryWriter w)
        {
            Action<byte[]> be = b => { Array.Reverse(b); w.Write(b); };
            be(BitConverter.GetBytes((ushort)0xCE11)); w.Write((byte)1); w.Write((byte)0); be(BitConverter.GetBytes(2UL));
            be(BitConverter.GetBytes(4000)); be(BitConverter.GetBytes(5000)); be(BitConverter.GetBytes((short)100)); be(BitConverter.GetBytes((short)100));
            be(BitConverter.GetBytes(1000L)); be(BitConverter.GetBytes((short)100));
            for (int c = 0; c < 40 * 50; c++)
                be(BitConverter.GetBytes(50));
        }

        private static void Write(string file, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
        }

        private static void WriteBinary(string file, Action<BinaryWriter> write)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (BinaryWriter w = new BinaryWriter(File.Create(file)))
                write(w);
        }

        private Process Run(string arguments)
        {
            string tool = Path.Combine(Path.GetDirectoryName(typeof(MigrationTests).Assembly.Location), "MigrationTool.exe");
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + tool + "\" " + arguments) { UseShellExecute = false };
            start.EnvironmentVariables["HOME"] = Path.Combine(_root, "home");
            start.EnvironmentVariables.Remove("XDG_DATA_HOME");
            return Process.Start(start);
        }

        private void RunToEnd(string arguments)
        {
            using (Process tool = Run(arguments))
            {
                Assert.True(tool.WaitForExit(120000));
                Assert.Equal(0, tool.ExitCode);
            }
            Paths.MyQuabenorFolder = Dest;
            DatabaseManager.CreateInstance(Path.Combine(Dest, "data"), DatabasePersistenceOptions.Default);
        }

        [Fact]
        public void RunMovesPensNotebooksSessionsAndPaperReplayIntoTheNewDatabase()
        {
            WriteOldData();
            RunToEnd("--Source " + Old + " --Destination " + Dest + " --Copy");

            foreach (string serial in Serials)
            {
                PenModel pen = PenTable.GetPenBySerialNumber(serial);
                NotebookModel notebook = NotebookTable.SelectAllNotebooks(pen.ID).GetFirstValue();
                RecordingsModel recording = RecordingsTable.GetAllRecordingsForPen(pen.ID).GetFirstValue();
                RecordingsModel.RecordingNotebookPage link = recording.Pages.Single();
                PageModel page = PageTable.GetPage(notebook.ID, link.PageID);
                Assert.Equal(new object[] { 500UL, 123L, 2UL, 6000L }, new object[] { pen.LastTransferRTCTime, notebook.NotebookFirstTransferTime, page.EvmetixPageAddress, link.SessionOffset });
                Assert.Equal(new[] { "a1.aac", "a2.aac" }, recording.AudioClips.Select(c => c.FileName));
                Assert.Equal(new long[] { 61000, 62000 }, recording.Bookmarks.Select(b => b.RecordingStartTimeOffset));
                Assert.Equal(90000, recording.DurationInMilliseconds);
                Assert.True(File.Exists(Path.Combine(Paths.GetRecordingsFolder(pen.ID), recording.RecordingGUID, "a2.aac")));
                Assert.Contains(page.MediaItems, m => m.MediaID == recording.ID && m.MediaType == PaperReplayPlugin.UniqueIdentifier);
            }
            Assert.Equal(2, PenTable.GetAllPens().Count);
            Assert.Equal(NotebookModel.NotebookState.Archived, NotebookTable.SelectAllNotebooks(PenTable.GetPenBySerialNumber(Serials[1]).ID).GetFirstValue().State);
            Assert.False(Directory.Exists(Path.Combine(Old, "library")));
            Assert.True(File.Exists(Path.Combine(Dest, "Log", "1_7_LD.log")));
        }

        [Fact]
        public void SharedConfigOverrideMigratesFromTheOldInstallsDataFolder()
        {
            WriteOldData();
            string shared = Path.Combine(_root, "shared");
            Write(Path.Combine(shared, "LD.Exe.Config"), "<configuration><setting name=\"MyQuabenor\"><value>" + Old + "</value></setting></configuration>");
            RunToEnd("--SharedLocation " + shared + " --Destination " + Dest + " --Copy");

            Assert.Equal(2, PenTable.GetAllPens().Count);
            Assert.True(NotebookTable.SelectAllNotebooks(PenTable.GetPenBySerialNumber(Serials[0]).ID).HasData());
        }

        [Fact]
        public void CommandLineSkipsStagesStopsOnUnknownOptionsAndEndsWithoutOldData()
        {
            WriteOldData();
            foreach (string option in new[] { "--Help", "--Bogus" }) // --Help is not among the allowed options either: both show the help box
                using (Process tool = Run(option + " --Destination " + Path.Combine(_root, "other")))
                {
                    Assert.False(tool.WaitForExit(5000));
                    tool.Kill();
                    Assert.False(Directory.Exists(Path.Combine(_root, "other")));
                }

            Directory.CreateDirectory(Path.Combine(Dest, "Log"));
            RunToEnd("--Source " + Path.Combine(_root, "missing") + " --Destination " + Dest);
            Assert.True(File.Exists(Path.Combine(Dest, "Log", "Migration_1.7.Lock")));
            Assert.Empty(PenTable.GetAllPens());

            RunToEnd("--Source " + Old + " --Destination " + Dest + " --IgnoreNotebooks --IgnoreSessions --IgnoreSearch --IgnorePaperReplay");
            long penID = PenTable.GetPenBySerialNumber(Serials[0]).ID;
            Assert.Equal(2, PenTable.GetAllPens().Count);
            Assert.False(NotebookTable.SelectAllNotebooks(penID).HasData());
            Assert.False(RecordingsTable.GetAllRecordingsForPen(penID).HasData());
        }
    }
}
