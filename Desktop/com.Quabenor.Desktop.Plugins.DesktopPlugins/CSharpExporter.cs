using System.IO;
using System.Linq;
using System.Text;
using com.Quabenor.Desktop.API.Notebooks;

namespace com.Quabenor.Desktop.Plugins.DesktopPlugins
{
    /// <summary>
    /// Writes the selected pages' strokes as C# source: a static class with one array of stroke point arrays a page.
    /// </summary>
    public class CSharpExporter : DataExporter
    {
        public override string GetExportType()
        {
            return "C#";
        }

        public override void Export(string destinationFilename, ExportData notebookToExport)
        {
            string messageID = System.Guid.NewGuid().ToString();
            DoExportStarted(destinationFilename, notebookToExport, messageID);
            string name = new string(Path.GetFileNameWithoutExtension(destinationFilename).Where(char.IsLetterOrDigit).ToArray());
            StringBuilder code = new StringBuilder("using System.Drawing;\r\n\r\n// " + notebookToExport.Notebook.Title + "\r\npublic static class " + (name.Length == 0 || char.IsDigit(name[0]) ? "Notebook" + name : name) + "\r\n{\r\n");
            foreach (long pageNumber in notebookToExport.Pagenumbers)
            {
                Notebook.PageInstance page = notebookToExport.Notebook.ChangedPages.FirstOrDefault(p => p.PageNumber == pageNumber);
                code.Append("    public static readonly Point[][] Page" + pageNumber + " =\r\n    {\r\n");
                foreach (var stroke in page == null ? Enumerable.Empty<com.Quabenor.Common.Controls.UI.IStroke>() : page.Strokes)
                {
                    code.Append("        new[] { " + string.Join(", ", stroke.Points.Select(p => "new Point(" + p.X + ", " + p.Y + ")")) + " },\r\n");
                }
                code.Append("    };\r\n");
                DoExportPageComplete(notebookToExport, GetExportType(), messageID, (int)pageNumber);
            }
            File.WriteAllText(destinationFilename, code.Append("}\r\n").ToString());
            DoExportFinished(destinationFilename, notebookToExport, messageID, GetExportType());
        }
    }
}
