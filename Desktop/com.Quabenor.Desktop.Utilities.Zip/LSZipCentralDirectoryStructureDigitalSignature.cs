/*
 * Reads and writes the ZIP digital-signature record: a 16-bit length, then that many signature
 * bytes. Read starts after the four-byte signature and returns 2 plus the length, while Write
 * emits the signature first.
 */
using System;
using System.IO;

namespace com.Quabenor.Desktop.Utilities.Zip
{
    public class LSZipCentralDirectoryStructureDigitalSignature
    {
        public UInt16 SizeOfData { get; set; }
        public Byte[] SignatureData { get; set; }

        public long Read(BinaryReader br)
        {
            long startPos = br.BaseStream.Position;

            SizeOfData = br.ReadUInt16();
            if (SizeOfData > 0)
            {
                SignatureData = br.ReadBytes((int)SizeOfData);
            }
            return br.BaseStream.Position - startPos;
        }

        internal void Write(BinaryWriter br)
        {
            br.Write(0x05054b50u);
            br.Write(SizeOfData);
            if (SizeOfData > 0)
            {
                br.Write(SignatureData, 0, SizeOfData);
            }
        }
    }
}
