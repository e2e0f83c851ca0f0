/*
 * Models a ZIP local file header. Read fills the fixed fields, name and extra field from a stream
 * positioned just past the signature, and Write emits the signature and all fields back. One
 * constructor copies the matching fields from a central-directory header. Derived flags report
 * encryption, compression and unsupported methods, and StructureSize gives the full on-disk
 * length.
 */
using System.IO;

namespace com.Quabenor.Desktop.Utilities.Zip
{
    public class LSZipLocalFileHeader
    {
        public ushort VersionNeededToExtract { get; set; }                       // 2 bytes
        public ushort GeneralPurposeBitFlag { get; set; }                        // 2 bytes
        public ushort CompressionMethod { get; set; }                            // 2 bytes
        public ushort LastModFileTime { get; set; }                              // 2 bytes
        public ushort LastModFileDate { get; set; }                              // 2 bytes
        public uint Crc32 { get; set; }                                          // 4 bytes
        public uint CompressedSize { get; set; }                                 // 4 bytes
        public uint UncompressedSize { get; set; }                               // 4 bytes
        public ushort FileNameLength { get; set; }                               // 2 bytes
        public ushort ExtraFieldLength { get; set; }                             // 2 bytes
        public string FileName { get; set; }                                     // file name as ANSI string
        public byte[] ExtraField;                                                // Extra field

        public bool Encrypted
        {
            // Bit 0 of the general-purpose flag marks the entry as encrypted.
            get { return ((GeneralPurposeBitFlag & 1) == 1); }
        }

        public bool UnsupportedCompressionMethod
        {
            // Only methods 0 (stored) and 8 (deflated) count as supported.
            get { return (CompressionMethod != 0) && (CompressionMethod != 8); }
        }
        
        public bool Compressed
        {
            // Tests bit 3 rather than equality: method 8 is compressed, and so are 12 and 14,
            // which UnsupportedCompressionMethod also flags.
            get { return ((CompressionMethod & 8) == 8); }
        }

        public int StructureSize
        {
            get
            {
                // 30 is the 4-byte signature plus 26 bytes of fixed fields; e.g. an 8-byte name
                // and no extra field give 38.
                return 30 + FileNameLength + ExtraFieldLength;
            }
        }

        public LSZipLocalFileHeader()
        {
        }

        /// <summary>
        /// ExtraField is assigned by reference, so it shares the central header's array, and
        /// changing its bytes changes both.
        /// </summary>
        public LSZipLocalFileHeader(LSZipCentralDirectoryStructureHeader cdsh)
        {
            VersionNeededToExtract = cdsh.VersionNeededToExtract;
            GeneralPurposeBitFlag = cdsh.GeneralPurposeBitFlag;
            CompressionMethod = cdsh.CompressionMethod;
            LastModFileTime = cdsh.LastModFileTime;
            LastModFileDate = cdsh.LastModFileDate;
            Crc32 = cdsh.Crc32;
            CompressedSize = cdsh.CompressedSize;
            UncompressedSize = cdsh.UncompressedSize;
            FileNameLength = cdsh.FileNameLength;
            ExtraFieldLength = cdsh.ExtraFieldLength;
            FileName = cdsh.FileName;
            ExtraField = cdsh.ExtraField;
        }

        /// <summary>
        /// Returns the bytes consumed, 26 plus the name and extra lengths, which is four less than
        /// StructureSize because the signature is not read here.
        /// </summary>
        public long Read(BinaryReader br)
        {
            long startPos = br.BaseStream.Position;

            VersionNeededToExtract = br.ReadUInt16();
            GeneralPurposeBitFlag = br.ReadUInt16();
            CompressionMethod = br.ReadUInt16();
            LastModFileTime = br.ReadUInt16();
            LastModFileDate = br.ReadUInt16();
            Crc32 = br.ReadUInt32();
            CompressedSize = br.ReadUInt32();
            UncompressedSize = br.ReadUInt32();
            FileNameLength = br.ReadUInt16();
            ExtraFieldLength = br.ReadUInt16();
            if (FileNameLength > 0)
            {
                // FileNameLength counts bytes in the record, but ReadChars counts characters
                // decoded by the reader's encoding, so the two agree only when each character is
                // one byte.
                FileName = new string(br.ReadChars(FileNameLength));
            }
            // A zero length leaves the property untouched, which is null on a fresh instance.
            if (ExtraFieldLength > 0)
            {
                ExtraField = br.ReadBytes(ExtraFieldLength);
            }
            return br.BaseStream.Position - startPos;
        }

        internal void Write(BinaryWriter br)
        {
            br.Write(0x04034b50u);
            br.Write(VersionNeededToExtract);
            br.Write(GeneralPurposeBitFlag);
            br.Write(CompressionMethod);
            br.Write(LastModFileTime);
            br.Write(LastModFileDate);
            br.Write(Crc32);
            br.Write(CompressedSize);
            br.Write(UncompressedSize);
            br.Write(FileNameLength);
            br.Write(ExtraFieldLength);
            if (FileNameLength > 0)
            {
                // ToCharArray throws if FileName is shorter than FileNameLength, and a longer name
                // is cut to that length.
                var fileChars = FileName.ToCharArray(0, FileNameLength);
                br.Write(fileChars);
            }
            if (ExtraFieldLength > 0)
            {
                // ExtraField must hold at least ExtraFieldLength bytes for this write to succeed.
                br.Write(ExtraField, 0, ExtraFieldLength);
            }
        }
    }
}
