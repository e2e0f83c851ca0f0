namespace com.Quabenor.Desktop.Plugins
{
    /// <summary>
    /// Where extracted data comes from: a smartpen, a file, or a notebook migrated from an older version.
    /// </summary>
    public enum SourceExtractiontype
    {
        Pen,
        FileSystem,
        NOTEBOOK
    }
}
