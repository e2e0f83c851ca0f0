using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Desktop.API.Notebooks;
using com.Quabenor.Desktop.Database;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Utilities.FileSystem;
using Xunit;

namespace Desktop.Tests
{
    public class DatabaseTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "dbtests-" + Guid.NewGuid().ToString("N"));

        public DatabaseTests()
        {
            Paths.MyQuabenorFolder = _root;
            Open();
        }

        public void Dispose()
        {
            DatabaseManager.GetInstance().DatabasePaused = false;
            DatabaseManager.CreateInstance(_root, DatabasePersistenceOptions.Default);
            Directory.Delete(_root, true);
        }

        private static string Folder
        {
            get { return Paths.GetFolder(Paths.SpecialFolder.UserDatabase); }
        }

        private static void Open()
        {
            DatabaseManager.CreateInstance(Folder, DatabasePersistenceOptions.Default);
        }

        private static PenModel AddPen(string serial)
        {
            PenModel pen = PenTable.CreateInstance().CreateRow();
            pen.SerialNumber = serial;
            pen.Name = "smartpen " + serial;
            PenTable.CreateInstance().UpdateItem(pen);
            return pen;
        }

        private static NotebookModel AddNotebook(long penID, string name, NotebookModel.NotebookState state)
        {
            NotebookModel notebook = NotebookTable.CreateInstance().CreateRow();
            notebook.PenID = penID;
            notebook.Name = name;
            notebook.GUID = name + "-guid";
            notebook.State = state;
            NotebookTable.CreateInstance().UpdateItem(notebook);
            return notebook;
        }

        private static PageModel AddPage(long notebookID, int pageNumber)
        {
            PageModel page = PageTable.CreateInstance().CreateRow();
            page.NotebookID = notebookID;
            page.PageNumber = pageNumber;
            page.StrokeStartTime = 10;
            page.StrokeEndTime = 20;
            page.Strokes = new List<IStroke> { new Stroke { StartTime = 10, EndTime = 20, Points = new[] { new Point(1, 2), new Point(3, 4) } } };
            PageTable.CreateInstance().UpdateItem(page);
            return page;
        }

        [Fact]
        public void RowsAreAddedUpdatedDeletedAndFoundAgainAfterReopening()
        {
            PenModel pen = AddPen("AAA-1");
            NotebookModel kept = AddNotebook(pen.ID, "Kept", NotebookModel.NotebookState.Current);
            NotebookModel dropped = AddNotebook(pen.ID, "Dropped", NotebookModel.NotebookState.Current);
            PageModel page = AddPage(kept.ID, 3);

            pen.Name = "Renamed";
            PenTable.CreateInstance().UpdateItem(pen);
            dropped.IsDeleting = true;
            NotebookTable.CreateInstance().UpdateItem(dropped);

            Assert.True(File.Exists(Path.Combine(Folder, "Pens.EDB")));
            Assert.True(File.Exists(Path.Combine(Folder, "Notebooks.EDB")));
            Assert.True(File.Exists(Path.Combine(Folder, Path.Combine("Pages", "Pages.EDB"))));
            Assert.True(File.Exists(Path.Combine(Folder, Path.Combine("Pages", Path.Combine(kept.ID.ToString(), "Page_" + page.ID + "_3.EDB")))));

            Open();
            Assert.Equal("Renamed", PenTable.GetPenBySerialNumber("AAA-1").Name);
            Assert.Equal(new[] { "Kept" }, NotebookTable.SelectAllNotebooks(pen.ID).Rows.Values.Select(n => n.Name));
            PageModel read = PageTable.GetPage(kept.ID, page.ID);
            Assert.Equal(3, read.PageNumber);
            Assert.Equal(new Point(3, 4), read.Strokes[0].Points[1]);
            Assert.NotEqual(page.ID, PageTable.CreateInstance().CreateRow().ID);
        }

        [Fact]
        public void TheProgramsQueriesSelectTheirRows()
        {
            PenModel pen = AddPen("BBB-2");
            PenModel otherPen = AddPen("CCC-3");
            NotebookModel notebook = AddNotebook(pen.ID, "Journal", NotebookModel.NotebookState.Current);
            AddNotebook(pen.ID, "Old", NotebookModel.NotebookState.Archived);
            AddNotebook(pen.ID, "Cast", NotebookModel.NotebookState.Pencast);
            AddNotebook(otherPen.ID, "Other", NotebookModel.NotebookState.Current);
            PageModel first = AddPage(notebook.ID, 1);
            AddPage(notebook.ID, 2);
            AddPage(notebook.ID, 5);

            Assert.Equal(3, PageTable.GetPagesForNotebook(notebook.ID).Rows.Count);
            Assert.Equal(3, PageTable.GetPageCountForNotebook(notebook.ID));
            Assert.Equal(new[] { 5 }, PageTable.GetPagesAfterPageNumber(notebook.ID, 2).Rows.Values.Select(p => p.PageNumber));
            Assert.Equal(first.ID, PageTable.GetPageByPageNumber(notebook.ID, 1).ID);
            Assert.False(PageTable.NotebookHasPages(otherPen.ID + 100));
            Assert.Equal(3, PageTable.GetPagesForNotebookWithStrokesBetween(notebook.ID, 15, 30).Rows.Count);
            Assert.Empty(PageTable.GetPagesForNotebookWithStrokesBetween(notebook.ID, 21, 30).Rows);

            Assert.Equal(new[] { "Journal", "Old" }, NotebookTable.SelectAllNotebooks(pen.ID).Rows.Values.Select(n => n.Name).OrderBy(n => n));
            Assert.Equal("Old", NotebookTable.SelectNotebooksByState(pen.ID, NotebookModel.NotebookState.Archived).GetFirstValue().Name);
            Assert.Equal(notebook.ID, NotebookTable.GetNotebookByGuidAndCopyAndState(pen.ID, "Journal-guid", 0, NotebookModel.NotebookState.Current).ID);

            RecordingsTable recordings = RecordingsTable.CreateInstance();
            RecordingsModel onPage = recordings.CreateRow();
            onPage.PenID = pen.ID;
            onPage.RecordingGUID = "rec-1";
            onPage.Pages = new List<RecordingsModel.RecordingNotebookPage> { new RecordingsModel.RecordingNotebookPage(notebook.ID, first.ID, false) };
            RecordingsModel paperless = recordings.CreateRow();
            paperless.PenID = pen.ID;
            recordings.UpdateItems(new List<RecordingsModel> { onPage, paperless });
            Assert.Equal(2, RecordingsTable.GetAllRecordingsForPen(pen.ID).Rows.Count);
            Assert.Equal(paperless.ID, RecordingsTable.GetPaperlessRecordingsForPen(pen.ID).Single().ID);
            Assert.True(RecordingsTable.GetRecording(pen.ID, "rec-1").ContainsPage(first.ID, 0));

            SearchIndexQueueTable queue = SearchIndexQueueTable.CreateInstance();
            foreach (int priority in new[] { 5, 1 })
            {
                SearchIndexQueueModel item = queue.CreateRow();
                item.PageID = first.ID;
                item.NotebookID = notebook.ID;
                item.Priority = priority;
                item.Searchlevel = SearchIndexQueueModel.SearchLevel.Medium;
                queue.UpdateItem(item);
            }
            Assert.Equal(2, SearchIndexQueueTable.GetPendingIndexEntriesForPage(first.ID).Rows.Count);
            Assert.Equal(2, SearchIndexQueueTable.GetPendingIndexEntriesForLevel(SearchIndexQueueModel.SearchLevel.Medium).Rows.Count);
            Assert.False(SearchIndexQueueTable.GetHasEntriesForPageAndLevel(first.ID, SearchIndexQueueModel.SearchLevel.Maximum));
            Assert.Equal(new[] { 1, 5 }, SearchIndexQueueTable.GetQuickSearches().Select(q => q.Priority));

            MetricsTable.IncrementMetric(MetricsTable.MetricNames.TimesLaunched, 1);
            MetricsTable.IncrementMetric(MetricsTable.MetricNames.TimesLaunched, 2);
            Assert.Equal("3", MetricsTable.GetAllRows().GetFirstValue().Value);

            FileItemModel file = FileItemTable.CreateInstance().CreateRow();
            file.GUID = "app-guid";
            file.PenType = 2;
            file.Locale = "en_US";
            FileItemTable.CreateInstance().UpdateItem(file);
            Assert.Equal(file.ID, FileItemTable.SelectByGuidAndPenTypeAndLocale("app-guid", 2, "en_US").ID);
            Assert.Null(FileItemTable.SelectByGuidAndPenTypeAndLocale("app-guid", 3, "en_US"));
        }

        [Fact]
        public void PausedDatabaseHoldsWritesUntilResumed()
        {
            PenModel pen = AddPen("DDD-4");
            PageModel page = AddPage(7, 1);
            pen.Name = "Paused";
            page.PageNumber = 1;

            DatabaseManager.GetInstance().DatabasePaused = true;
            Task penWrite = Task.Run(() => PenTable.CreateInstance().UpdateItem(pen));
            Task pageWrite = Task.Run(() => PageTable.CreateInstance().UpdateItem(page));
            Assert.False(penWrite.Wait(300));
            Assert.False(pageWrite.Wait(300));

            DatabaseManager.GetInstance().DatabasePaused = false;
            Assert.True(penWrite.Wait(5000) && pageWrite.Wait(5000));
            Open();
            Assert.Equal("Paused", PenTable.GetPenBySerialNumber("DDD-4").Name);
        }

        [Fact]
        public void DamagedTableFileIsReplacedByItsBackupOrSetAside()
        {
            AddPen("EEE-5");
            string pens = Path.Combine(Folder, "Pens.EDB");
            File.Copy(pens, pens + ".tmp");
            File.WriteAllText(pens, "damaged");
            string system = Path.Combine(Folder, "System.EDB");
            File.WriteAllText(system, "damaged");
            // a table file that holds another type than the program's models is refused
            using (var other = File.Create(Path.Combine(Folder, "Notebooks.EDB")))
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(other, new System.Collections.ArrayList { "notebook" });

            Open();
            Assert.Equal("smartpen EEE-5", PenTable.GetPenBySerialNumber("EEE-5").Name);
            Assert.False(File.Exists(pens + ".tmp"));
            Assert.NotNull(SystemTable.GetSystemData().FirstDateTimeRun);
            Assert.Single(Directory.GetFiles(Folder, "System.EDB_bad*"));
            Assert.False(File.Exists(system));
            Assert.IsType<System.Runtime.Serialization.SerializationException>(Assert.Throws<com.Quabenor.Desktop.Database.Engine.Exceptions.DatabaseLoadException>(() => NotebookTable.SelectAllNotebooks(1)).InnerException);
        }
    }
}
