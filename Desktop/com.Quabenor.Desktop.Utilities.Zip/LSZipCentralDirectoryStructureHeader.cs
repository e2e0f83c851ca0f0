using System.IO;

namespace com.Quabenor.Desktop.Utilities.Zip
{
    public class LSZipCentralDirectoryStructureHeader
    {
        public ushort VersionMadeBy { get; set; }                                // 2 bytes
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
        public ushort FileCommentLength { get; set; }                            // 2 bytes
        public ushort DiskNumberStart { get; set; }                              // 2 bytes
        public ushort InternalFileAttributes { get; set; }                       // 2 bytes
        public uint ExternalFileAttributes { get; set; }                         // 4 bytes
        public uint RelativeOffsetOfLocalHeader { get; set; }                    // 4 bytes
        public string FileName { get; set; }
        public byte[] ExtraField { get; set; }
        public string FileComment { get; set; }

        public bool Encrypted
        {
            get { return ((GeneralPurposeBitFlag & 1) == 1); }
        }

        public bool UnsupportedCompressionMethod
        {
            get { return (CompressionMethod != 0) && (CompressionMethod != 8); }
        }

        public bool Compressed
        {
            get { return ((CompressionMethod & 8) == 8); }
        }

        public uint StructureSize
        {
            get { return 46u + FileNameLength + ExtraFieldLength + FileCommentLength; }
        }

        public long Read(BinaryReader br)
        {
            long startPos = br.BaseStream.Position;

            VersionMadeBy = br.ReadUInt16();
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
            FileCommentLength = br.ReadUInt16();
            DiskNumberStart = br.ReadUInt16();
            InternalFileAttributes = br.ReadUInt16();
            ExternalFileAttributes = br.ReadUInt32();
            RelativeOffsetOfLocalHeader = br.ReadUInt32();
            FileName = FileNameLength > 0 ? new string(br.ReadChars(FileNameLength)) : "";
            ExtraField = ExtraFieldLength > 0 ? br.ReadBytes(ExtraFieldLength) : null;
            FileComment = FileCommentLength > 0 ? new string(br.ReadChars(FileCommentLength)) : "";
            return br.BaseStream.Position - startPos;
        }

        internal void Write(BinaryWriter br)
        {
            br.Write(0x02014b50u);
            br.Write(VersionMadeBy);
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
            br.Write(FileCommentLength);
            br.Write(DiskNumberStart);
            br.Write(InternalFileAttributes);
            br.Write(ExternalFileAttributes);
            br.Write(RelativeOffsetOfLocalHeader);
            if (FileNameLength > 0)
                br.Write(FileName.ToCharArray(0, FileNameLength));
            if (ExtraFieldLength > 0)
                br.Write(ExtraField, 0, ExtraFieldLength);
            if (FileCommentLength > 0)
                br.Write(FileComment.ToCharArray(0, FileCommentLength));
        }
    }
}
