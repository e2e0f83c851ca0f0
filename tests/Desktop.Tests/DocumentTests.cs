using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using com.Quabenor.Desktop.API.Notebooks;
using com.Quabenor.Desktop.Evmetix.Afd.Wrappers;
using com.Quabenor.Desktop.Evmetix.Notebooks.Adapters;
using com.Quabenor.Desktop.Utilities.FileSystem;
using Xunit;

namespace Desktop.Tests
{
    public class DocumentTests : IDisposable
    {
        // A transferred notebook as the pen zips it, in the document stand-in's form (stubs/native/afpdocument.c): a cover
        // and two pages (copy 0) cropped at (100,200); page 1 holds a stroke twice over.
        private static readonly Dictionary<string, string> Entries = new Dictionary<string, string>
        {
            { "document", "AFD {0}\nguid 0xabc\ntitle Test notebook\nauthor Pen\npattern main.pattern\n" +
                          "page 4000 5000 0 pages/0\npage 4000 5000 1 pages/1\npage 4000 5000 1 pages/2\nimage pages/2 bg.eps\n" +
                          "area pages/1 0 4 100 200 3900 200 3900 4800 100 4800\narea pages/2 0 4 100 200 3900 200 3900 4800 100 4800\n" },
            { "data/0/1.stf", "stroke 1000 2 110 210 0 120 220 8\nstroke 1000 2 110 210 0 120 220 8\n" },
            { "data/0/2.stf", "stroke 2000 3 150 250 0 160 260 5 170 270 9\n" },
            { "userdata/lsac_data/bg.png", "png" }
        };

        private readonly string _dir = Path.Combine(Path.GetTempPath(), "doc-" + Guid.NewGuid().ToString("N"));

        public DocumentTests()
        {
            Directory.CreateDirectory(_dir);
            Paths.MyQuabenorFolder = _dir;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("AFPPRINT_PRINTER", null);
            Directory.Delete(_dir, true);
        }

        private string WriteDocument(string version = "2.5")
        {
            string folder = Path.Combine(_dir, "notebook"), file = Path.Combine(_dir, "StrokeData.afd");
            foreach (KeyValuePair<string, string> entry in Entries)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, entry.Key)));
                File.WriteAllText(Path.Combine(folder, entry.Key), string.Format(entry.Value, version));
            }
            File.Delete(file);
            ZipFile.CreateFromDirectory(folder, file);
            return file;
        }

        [Fact]
        public void GetNotebookReadsPagesAndStrokesRelativeToTheCropAreaWithoutDuplicates()
        {
            File.WriteAllText(Path.Combine(_dir, "bg.png"), "png");
            Notebook notebook = AFDNotebookAdapter.GetNotebook(WriteDocument(), 7, "0xapp", 0, _dir, false, null, true);

            Assert.Equal(new object[] { "0xabc", "Test notebook", "2.5", 2, 1, 7L }, new object[] { notebook.GUID, notebook.Title, notebook.DocumentVersion, notebook.NumberOfPages, notebook.FirstPageTemplateNumber, notebook.PenID });
            Assert.Equal(new[] { 1, 2 }, notebook.ChangedPages.ConvertAll(p => p.PageNumber));
            Notebook.PageInstance page = notebook.ChangedPages[0];
            Assert.Single(page.Strokes);
            Assert.Equal(new[] { new Point(10, 10), new Point(20, 20) }, page.Strokes[0].Points);
            Assert.Equal(new ulong[] { 1000, 1008 }, new[] { page.StrokeStartTime, page.StrokeEndTime });
            Assert.Equal(new RectangleF(100, 200, 3800, 4600), page.PageTemplate.CropArea);
            Assert.Equal("bg.png", notebook.ChangedPages[1].PageTemplate.Images[0].FileName);
        }

        [Fact]
        public void ExportedSelectedPagesOfAVirtualNotebookReadBack()
        {
            Notebook notebook = AFDNotebookAdapter.GetNotebook(WriteDocument(), 7, "0xapp", 0);
            notebook.IsVirtual = true;
            string exported = Path.Combine(_dir, "export.afd");

            var exporter = new AFDNotebookExporter(notebook, exported, new List<long> { 2 });
            int pages = 0;
            while (exporter.ExportNextPage())
            {
                pages++;
            }
            string guid = exporter.SaveAndClose();

            Notebook back = AFDNotebookAdapter.GetNotebook(exported, null, "0xapp", 0, _dir, true, null, false);
            Assert.Equal(new object[] { 1, guid, "Test notebook", 1 }, new object[] { pages, back.GUID, back.Title, back.NumberOfPages });
            Notebook.PageInstance page = Assert.Single(back.ChangedPages);
            Assert.Equal(1, page.PageNumber);
            Assert.Equal(notebook.ChangedPages[1].Strokes[0].Points, page.Strokes[0].Points);
            Assert.Equal(new RectangleF(100, 200, 3800, 4600), page.PageTemplate.CropArea);
            ZipFile.ExtractToDirectory(exported, exported + ".d");
            Assert.Equal("png", File.ReadAllText(Path.Combine(exported + ".d", "userdata/lsac_data/bg.png")));
        }

        [Fact]
        public void ExportedPagesOfAPaperNotebookGoIntoACopyOfItsStrippedTemplate()
        {
            string template = Path.Combine(_dir, "template.afd");
            File.Copy(WriteDocument(), template);
            Assert.True(AFDNotebookConverter.StripStrokes(template));
            Notebook notebook = AFDNotebookAdapter.GetNotebook(WriteDocument(), 7, "0xapp", 0);
            notebook.NotebookTemplateFile = template;
            string exported = Path.Combine(_dir, "export.afd");

            var exporter = new AFDNotebookExporter(notebook, exported, new List<long> { 2 });
            while (exporter.ExportNextPage())
            {
            }
            Assert.Equal("", exporter.SaveAndClose());

            Assert.Empty(AFDNotebookAdapter.GetNotebook(template, null, "0xapp", 0).ChangedPages);
            Notebook.PageInstance page = Assert.Single(AFDNotebookAdapter.GetNotebook(exported, null, "0xapp", 0).ChangedPages);
            Assert.Equal(2, page.PageNumber);
            Assert.Equal(notebook.ChangedPages[1].Strokes[0].Points, page.Strokes[0].Points);
        }

        [Fact]
        public void ConvertToCurrentVersionConvertsAnOlderDocumentAndLeavesACurrentOneAlone()
        {
            string converted = Path.Combine(_dir, "converted.afd");
            Assert.True(AFDNotebookConverter.ConvertToCurrentVersion(WriteDocument("2.0"), converted));
            Notebook notebook = AFDNotebookAdapter.GetNotebook(converted, null, "0xapp", 0);
            Assert.Equal("2.5", notebook.DocumentVersion);
            Assert.Equal(2, notebook.ChangedPages.Count);

            Assert.False(AFDNotebookConverter.ConvertToCurrentVersion(converted, converted + ".tmp"));
            Assert.False(File.Exists(converted + ".tmp"));
        }

        [Fact]
        public void PrinterListNamesTheSetPrinterAndAPageRangeIsSentToIt()
        {
            Environment.SetEnvironmentVariable("AFPPRINT_PRINTER", "Dotted");
            AFDPrinterListPtr printers = AFDPrinter.PrinterListCreate();
            Assert.Equal(1, AFDPrinter.PrintGetNumberofPrinters(printers));
            Assert.Equal("Dotted", AFDPrinter.PrintGetNameReference(printers, AFDPrinter.PrintGetDefaultPrinter(printers)));
            AFDPrinter.PrinterListDestroy(ref printers);

            AFDLicensePtr license = IntPtr.Zero;
            Assert.Equal(0, AFDPrinter.PrintSpecified(WriteDocument(), 1, 2, 0, 0, 0, "-p raw", ref license, 0));
        }
    }
}
