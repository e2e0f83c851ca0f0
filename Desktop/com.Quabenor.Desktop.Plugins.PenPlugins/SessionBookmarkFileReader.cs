/*
 * Reads a binary session bookmark file through the reader inherited from InfoFileReader. The
 * constructors hand a file name, or a stream with an optional encoding, to the base class.
 * ParseBookmarkFile reads the fields in a fixed order: a 16-bit magic number, a version byte, a
 * flags byte, a 16-bit count, and then that many 32-bit bookmarks.
 */
using System;
using System.IO;
using System.Text;
using com.Quabenor.Desktop.Plugins.PenPlugins;

namespace com.Quabenor.Desktop.Plugins.PenPlugins
{
    class SessionBookmarkFileReader : InfoFileReader
    {
        public SessionBookmarkFileReader(string fileName)
            : base(fileName)
        {
        }

        public SessionBookmarkFileReader(Stream stream)
            : base(stream)
        {
        }

        public SessionBookmarkFileReader(Stream stream, Encoding encoding)
            : base(stream, encoding)
        {
        }

        public SessionBookmarkInfo ParseBookmarkFile()
        {
            SessionBookmarkInfo info = new SessionBookmarkInfo();

            info.HeaderMagic = _fileReader.ReadUInt16();

            // A mismatched magic number stops parsing with an exception whose message includes the
            // reader object.
            if (info.HeaderMagic != 48815)
                throw new Exception("Invalid magic number '" + info.HeaderMagic + "' in header of session bookmark file: " + _fileReader);

            info.Version = _fileReader.ReadByte();
            info.HeaderFlags = _fileReader.ReadByte();

            info.BookmarkCount = _fileReader.ReadInt16();
            // When the count is zero or negative, Bookmarks is left unassigned instead of being
            // set to an empty array.
            if (info.BookmarkCount > 0)
            {
                info.Bookmarks = new int[info.BookmarkCount];
                for (int i = 0; i < info.BookmarkCount; i++)
                {
                    info.Bookmarks[i] = _fileReader.ReadInt32();
                }
            }

            // The reader is closed once every field has been read, so parsing happens in a single
            // pass.
            _fileReader.Close();

            return info;
        }
    }
}
