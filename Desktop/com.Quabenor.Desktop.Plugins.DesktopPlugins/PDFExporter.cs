using System.Linq;
using com.Quabenor.Desktop.API.Notebooks;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace com.Quabenor.Desktop.Plugins.DesktopPlugins
{
    /// <summary>
    /// Writes the selected pages' strokes into a PDF document, a PDF page for each, sized as the notebook page.
    /// </summary>
    public class PDFExporter : DataExporter
    {
        public override string GetExportType()
        {
            return "PDF";
        }

        public override void Export(string destinationFilename, ExportData notebookToExport)
        {
            string messageID = System.Guid.NewGuid().ToString();
            DoExportStarted(destinationFilename, notebookToExport, messageID);
            using (PdfDocument document = new PdfDocument())
            {
                document.Info.Title = notebookToExport.Notebook.Title;
                foreach (long pageNumber in notebookToExport.Pagenumbers)
                {
                    Notebook.PageInstance page = notebookToExport.Notebook.ChangedPages.FirstOrDefault(p => p.PageNumber == pageNumber);
                    PdfPage pdfPage = document.AddPage();
                    if (page != null)
                    {
                        pdfPage.Width = XUnit.FromPoint(page.PageTemplate.PageSize.Width);
                        pdfPage.Height = XUnit.FromPoint(page.PageTemplate.PageSize.Height);
                        using (XGraphics graphics = XGraphics.FromPdfPage(pdfPage))
                        {
                            foreach (var stroke in page.Strokes.Where(s => s.Points.Length > 1))
                            {
                                graphics.DrawLines(XPens.Black, stroke.Points.Select(p => new XPoint(p.X, p.Y)).ToArray());
                            }
                        }
                    }
                    DoExportPageComplete(notebookToExport, GetExportType(), messageID, (int)pageNumber);
                }
                document.Save(destinationFilename);
            }
            DoExportFinished(destinationFilename, notebookToExport, messageID, GetExportType());
        }
    }
}
