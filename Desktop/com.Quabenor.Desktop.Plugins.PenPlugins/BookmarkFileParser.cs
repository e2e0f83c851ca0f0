namespace com.Quabenor.Desktop.Plugins.PenPlugins
{
    /// <summary>
    /// Reads a session's .bookmark file through SessionBookmarkFileReader into the BookmarkFile that the migration tool keeps.
    /// </summary>
    public class BookmarkFileParser
    {
        public BookmarkFile ReadBookmarkFile(string filename)
        {
            SessionBookmarkFileReader reader = new SessionBookmarkFileReader(filename);
            try
            {
                SessionBookmarkInfo info = reader.ParseBookmarkFile();
                BookmarkFile file = new BookmarkFile { Filename = filename, HeaderMagic = info.HeaderMagic, HeaderVersion = info.Version, HeaderFlags = info.HeaderFlags };
                file.Bookmarks.AddRange(info.Bookmarks);
                return file;
            }
            finally
            {
                reader.Close();
            }
        }
    }
}
