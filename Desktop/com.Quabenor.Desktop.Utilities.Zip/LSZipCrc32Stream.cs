using System;
using System.IO;

namespace com.Quabenor.Desktop.Utilities.Zip
{
    /// <summary>
    /// Passes reads and writes on to the wrapped stream and keeps the CRC-32 of the bytes that went through.
    /// </summary>
    public class LSZipCrc32Stream : Stream
    {
        private static readonly uint[] Table = CreateTable();
        private readonly Stream _stream;
        private uint _crc = 0xFFFFFFFF;

        public LSZipCrc32Stream(Stream stream)
        {
            _stream = stream;
        }

        public uint Crc32
        {
            get { return _crc ^ 0xFFFFFFFF; }
        }

        private static uint[] CreateTable()
        {
            var table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                table[i] = c;
            }
            return table;
        }

        private void Update(byte[] buffer, int offset, int count)
        {
            for (int i = offset; i < offset + count; i++)
                _crc = Table[(_crc ^ buffer[i]) & 0xFF] ^ (_crc >> 8);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int total = 0;
            while (total < count)
            {
                int read = _stream.Read(buffer, offset + total, count - total);
                if (read == 0)
                    break;
                total += read;
            }
            Update(buffer, offset, total);
            return total;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            _stream.Write(buffer, offset, count);
            Update(buffer, offset, count);
        }

        public override bool CanRead
        {
            get { return _stream.CanRead; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return _stream.CanWrite; }
        }

        public override long Length
        {
            get { return _stream.Length; }
        }

        public override long Position
        {
            get { return _stream.Position; }
            set { throw new NotSupportedException(); }
        }

        public override void Flush()
        {
            _stream.Flush();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }
    }
}
