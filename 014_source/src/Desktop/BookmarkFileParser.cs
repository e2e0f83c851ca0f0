using System;
using System.IO;

namespace com.Quabenor.Desktop.Plugins.PenPlugins
{
    /// <summary>
    /// Reads a session's .bookmark file (the layout SessionBookmarkFileReader reads): magic 0xBEAF, version,
    /// flags, Int16 count, then the bookmarks as Int32 millisecond offsets into the clip.
    /// </summary>
    public class BookmarkFileParser
    {
        public BookmarkFile ReadBookmarkFile(string filename)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(filename)))
            {
                BookmarkFile file = new BookmarkFile { Filename = filename, HeaderMagic = reader.ReadUInt16() };
                if (file.HeaderMagic != 0xBEAF)
                    throw new Exception("Invalid magic number '" + file.HeaderMagic + "' in header of bookmark file: " + filename);
                file.HeaderVersion = reader.ReadByte();
                file.HeaderFlags = reader.ReadByte();
                for (int i = reader.ReadInt16(); i > 0; i--)
                    file.Bookmarks.Add(reader.ReadInt32());
                return file;
            }
        }
    }
}
