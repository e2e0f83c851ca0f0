using System;
using System.IO;

namespace com.Quabenor.Desktop.Plugins.PenPlugins
{
    public enum EndianMode
    {
        LittleEndian,
        BigEndian
    }

    /// <summary>
    /// Reads binary numbers from a stream in the byte order set by EndianMode.
    /// </summary>
    public class EndianFileReader
    {
        private readonly BinaryReader _reader;

        public EndianFileReader(Stream stream)
        {
            _reader = new BinaryReader(stream);
        }

        public EndianMode EndianMode { get; set; }

        private byte[] Read(int count)
        {
            byte[] bytes = _reader.ReadBytes(count);
            if (bytes.Length < count)
                throw new EndOfStreamException();
            if ((EndianMode == EndianMode.BigEndian) == BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            return bytes;
        }

        public byte ReadByte()
        {
            return _reader.ReadByte();
        }

        public short ReadInt16()
        {
            return BitConverter.ToInt16(Read(2), 0);
        }

        public ushort ReadUInt16()
        {
            return BitConverter.ToUInt16(Read(2), 0);
        }

        public int ReadInt32()
        {
            return BitConverter.ToInt32(Read(4), 0);
        }

        public long ReadInt64()
        {
            return BitConverter.ToInt64(Read(8), 0);
        }

        public ulong ReadUInt64()
        {
            return BitConverter.ToUInt64(Read(8), 0);
        }

        public void Close()
        {
            _reader.Close();
        }
    }
}
