using System.IO;
using System.Text;

namespace com.Quabenor.Desktop.Plugins.PenPlugins
{
    /// <summary>
    /// Base of the readers of the binary info files that a smartpen writes (little-endian).
    /// </summary>
    public class InfoFileReader
    {
        protected BinaryReader _fileReader;

        public InfoFileReader(string fileName)
            : this(File.OpenRead(fileName))
        {
        }

        public InfoFileReader(Stream stream)
        {
            _fileReader = new BinaryReader(stream);
        }

        public InfoFileReader(Stream stream, Encoding encoding)
        {
            _fileReader = new BinaryReader(stream, encoding);
        }

        public void Close()
        {
            _fileReader.Close();
        }
    }
}
