using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace com.Quabenor.Desktop.Plugins.DesktopPlugins
{
    /// <summary>
    /// Saves a rendered page image in the format that the file's extension names (PNG otherwise).
    /// </summary>
    public class ImageExporter : DataExporter
    {
        public Bitmap PageImage { get; set; }

        public override string GetExportType()
        {
            return "Image";
        }

        public override void Export(string destinationFilename, ExportData notebookToExport)
        {
            string messageID = System.Guid.NewGuid().ToString();
            DoExportStarted(destinationFilename, notebookToExport, messageID);
            switch (Path.GetExtension(destinationFilename).ToUpperInvariant())
            {
                case ".JPG":
                case ".JPEG":
                    PageImage.Save(destinationFilename, ImageFormat.Jpeg);
                    break;
                case ".BMP":
                    PageImage.Save(destinationFilename, ImageFormat.Bmp);
                    break;
                case ".GIF":
                    PageImage.Save(destinationFilename, ImageFormat.Gif);
                    break;
                default:
                    PageImage.Save(destinationFilename, ImageFormat.Png);
                    break;
            }
            DoExportFinished(destinationFilename, notebookToExport, messageID, GetExportType());
        }
    }
}
