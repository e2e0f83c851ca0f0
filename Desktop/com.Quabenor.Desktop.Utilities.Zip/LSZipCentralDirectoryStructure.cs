/*
 * Holds the central-directory file headers of a ZIP archive, reading them from a stream one
 * signature at a time and writing them back in order; StructureSize sums each header's own size.
 */
using System.Collections.Generic;
using System.IO;

namespace com.Quabenor.Desktop.Utilities.Zip
{
    public class LSZipCentralDirectoryStructure
    {
        public List<LSZipCentralDirectoryStructureHeader> HeaderList { get; set; }
        public LSZipCentralDirectoryStructure()
        {
            HeaderList = new List<LSZipCentralDirectoryStructureHeader>();
        }

        public uint StructureSize
        {
            get
            {
                uint size = 0;
                foreach (var header in HeaderList)
                {
                    size += header.StructureSize;
                }
                return size;
            }
        }

        public long Read(BinaryReader br)
        {
            long startPos = br.BaseStream.Position;

            // Starting a fresh list means a second Read replaces the headers instead of appending
            // to them.
            HeaderList = new List<LSZipCentralDirectoryStructureHeader>();
            bool needsMore = true;
            while (needsMore)
            {
                //Read Central Dir Structure signature
                uint signature = br.ReadUInt32();

                switch (signature)
                {
                    case 0x02014b50u:
                        var header = new LSZipCentralDirectoryStructureHeader();
                        header.Read(br);
                        HeaderList.Add(header);
                        break;
                    // The digital-signature marker and any other value both end the loop. That
                    // four-byte signature is already consumed, so it counts toward the returned
                    // length, while the record behind it is left unread.
                    case 0x05054b50u:
                        needsMore = false;
                        break;
                    default:
                        needsMore = false;
                        break;
                }
            }
            return br.BaseStream.Position - startPos;
        }

        /// <summary>
        /// Adds no record after the headers.
        /// </summary>
        internal void Write(BinaryWriter br)
        {
            foreach (var header in HeaderList)
            {
                header.Write(br);
            }
        }
    }
}
