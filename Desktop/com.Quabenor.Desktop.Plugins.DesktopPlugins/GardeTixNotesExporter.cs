using System;
using com.prilatro.gardetix.engine;

namespace com.Quabenor.Desktop.Plugins.DesktopPlugins
{
    /// <summary>
    /// Converts ink to text with the GardeTix handwriting engine, which runs only with its licence certificate.
    /// </summary>
    public class GardeTixNotesExporter : DataExporter
    {
        public static bool IsInstalled()
        {
            try
            {
                using (Engine.Create(4u, 2u, PrilaTroCertificate.Bytes))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override string GetExportType()
        {
            return "Text";
        }

        public override void Export(string destinationFilename, ExportData notebookToExport)
        {
            using (Engine.Create(4u, 2u, PrilaTroCertificate.Bytes))
            {
                throw new NotSupportedException("The handwriting engine binding in the tree has no recognition resources to convert ink to text.");
            }
        }
    }
}
