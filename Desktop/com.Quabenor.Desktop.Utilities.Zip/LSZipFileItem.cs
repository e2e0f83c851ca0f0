/*
 * Read-only view of one central-directory entry, handed out by LSZipFile.GetFileItems.
 */
namespace com.Quabenor.Desktop.Utilities.Zip
{
    public class LSZipFileItem
    {
        /// <summary>
        /// Holds the header by reference, so later changes to it, such as the offsets RemoveItem
        /// rewrites, show through this view.
        /// </summary>
        private LSZipCentralDirectoryStructureHeader _cdsh;

        public LSZipFileItem(LSZipCentralDirectoryStructureHeader cdsh)
        {
            _cdsh = cdsh;
        }

        public ushort LastModFileTime
        {
            get { return _cdsh.LastModFileTime; }
        }

        public ushort LastModFileDate
        {
            get { return _cdsh.LastModFileDate; }
        }

        public uint CompressedSize
        {
            get { return _cdsh.CompressedSize; }
        }

        public uint UncompressedSize
        {
            get { return _cdsh.UncompressedSize; }
        }

        public string FileName
        {
            get { return _cdsh.FileName; }
        }

        public byte[] ExtraField
        {
            get { return _cdsh.ExtraField; }
        }

        public string FileComment
        {
            get { return _cdsh.FileComment; }
        }

        public bool Compressed
        {
            // True when the bit for value 8 is set in the compression method: deflate (8) gives
            // true, stored (0) gives false.
            get { return ((_cdsh.CompressionMethod & 8) == 8); }
        }
    }
}
