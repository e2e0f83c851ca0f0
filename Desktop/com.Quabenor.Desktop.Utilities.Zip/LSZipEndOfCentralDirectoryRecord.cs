using System.IO;

namespace com.Quabenor.Desktop.Utilities.Zip
{
    public class LSZipEndOfCentralDirectoryRecord
    {
        public ushort NumberOfThisDisk { get; set; }                             // 2 bytes
        public ushort NumberOfTheDiskWithTheStart { get; set; }                  // 2 bytes
        public ushort TotalNumberOfEntriesOnThisDisk { get; set; }               // 2 bytes
        public ushort TotalNumberOfEntries { get; set; }                         // 2 bytes
        public uint SizeOfTheCentralDirectory { get; set; }                      // 4 bytes
        public uint OffsetOfStartOfCentralDirectory { get; set; }                // 4 bytes
        public ushort ZipFileCommentLength { get; set; }                         // 2 bytes
        public byte[] ZipFileComment { get; set; }

        public long Read(BinaryReader br)
        {
            long startPos = br.BaseStream.Position;

            NumberOfThisDisk = br.ReadUInt16();
            NumberOfTheDiskWithTheStart = br.ReadUInt16();
            TotalNumberOfEntriesOnThisDisk = br.ReadUInt16();
            TotalNumberOfEntries = br.ReadUInt16();
            SizeOfTheCentralDirectory = br.ReadUInt32();
            OffsetOfStartOfCentralDirectory = br.ReadUInt32();
            ZipFileCommentLength = br.ReadUInt16();
            ZipFileComment = ZipFileCommentLength > 0 ? br.ReadBytes(ZipFileCommentLength) : null;
            return br.BaseStream.Position - startPos;
        }

        internal void Write(BinaryWriter br)
        {
            br.Write(0x06054B50u);
            br.Write(NumberOfThisDisk);
            br.Write(NumberOfTheDiskWithTheStart);
            br.Write(TotalNumberOfEntriesOnThisDisk);
            br.Write(TotalNumberOfEntries);
            br.Write(SizeOfTheCentralDirectory);
            br.Write(OffsetOfStartOfCentralDirectory);
            br.Write(ZipFileCommentLength);
            if (ZipFileCommentLength > 0)
                br.Write(ZipFileComment, 0, ZipFileCommentLength);
        }
    }
}
