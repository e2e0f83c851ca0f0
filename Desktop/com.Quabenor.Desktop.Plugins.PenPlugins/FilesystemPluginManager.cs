using System.Collections.Generic;
using com.Quabenor.Desktop.Evmetix;
using com.Quabenor.Desktop.Database.Models;




namespace com.Quabenor.Desktop.Plugins.PenPlugins
{
    /// <summary>
    /// Plugin manager for the file system, this one returns a list of requests for plugins, given a set of data available
    /// </summary>
    public class FilesystemPluginManager : DataPluginManager
    {
        /// <summary>
        /// Singleton
        /// </summary>
        private FilesystemPluginManager _instance = null;
        public int DefaultPaperProductCopy { get; set; }

        /// <summary>
        /// Creates an instance of the manager.
        /// </summary>
        /// <returns></returns>
        public FilesystemPluginManager CreateInstance()
        {
            if (_instance == null)
            {
                _instance = new FilesystemPluginManager();
            }

            return _instance;
        }

       public List<DataExtractionPluginRequest> GetFileSystemExtractionPlugins(List<FilesystemExtractionDataAvailable> changedDataAvailable, out int appsToProcess)
       {
           List<ExtractionDataAvailable> holderChangedDataAvailable = new List<ExtractionDataAvailable>();
           foreach (FilesystemExtractionDataAvailable filesystemEDA in changedDataAvailable)
           {
               holderChangedDataAvailable.Add(filesystemEDA);
           }

           return GetExtractionPlugins(holderChangedDataAvailable, out appsToProcess, DefaultPaperProductCopy);
       }
    }

    public class BookmarkFile
    {
        public BookmarkFile()
        {
            Bookmarks = new List<int>();
        }

        public ushort HeaderMagic;
        public byte HeaderVersion;
        public byte HeaderFlags;
        public string Filename;
        public List<int> Bookmarks;
    }
}
