using System;
using System.IO;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.DesktopSettings;
using com.Quabenor.Desktop.Plugins;
using com.Quabenor.Desktop.Plugins.PenPlugins;
using FilesystemExtractionDataAvailable=com.Quabenor.Desktop.Plugins.FilesystemExtractionDataAvailable;
using System.Text;
using com.Quabenor.Desktop.API.Notebooks;
using System.Collections.Generic;
using com.Quabenor.Desktop.Evmetix.Notebooks.Adapters;
using com.Quabenor.Desktop.API;
using System.Windows.Forms;

namespace com.Quabenor.Desktop.Services
{
    /// <summary>
    /// FileDataServices  Provides a plugin-driven process to recieve unknown formats of files from a filesystem
    /// </summary>
    internal class FileSystemDataServices: GeneralDataServices
    {
        #region Constants

        private const string LoggerCategory = "FileDataService";

        #endregion

        #region Constructors

        public FileSystemDataServices(Form synchronizationObject) :base(synchronizationObject)
        {

        }

        #endregion

        #region Fields

        #region Private
        
        private FilesystemPluginManager _pluginManager;
        #endregion
        
        #endregion

        #region Properties

        #region Static

        private static FileSystemDataServices _instance;

        #endregion

        #endregion

        #region Methods

        #region Public

        #region Static

        public static void InitializeService(Form synchronizationObject)
        {
            if (_instance != null)
            {
                return;
            }

            _instance = new FileSystemDataServices(synchronizationObject) { _pluginManager = new FilesystemPluginManager() };
            _instance._pluginManager.DefaultPaperProductCopy = UserSettings.Instance.Debug.DefaultCopyNumber;

            Logger.LogCategory("Service Initialized", "PENDATASERVICE");
        }

        /// <summary>
        /// This function takes a list of handlers and processes all of their datum processing requirements.  It takes out the handlers
        /// that failed to be processed and adds them to the list that is passed in in failedItems.  If a issue occurs (non-recoverable) when
        /// trying to process the data, the exception is caught and will bubble up for the caller to handle the issue.
        /// </summary>
        /// <param name="extractionHandlers">A list of handlers that will be processed</param>
        /// <param name="failedItems">Any item that did not sucessfully process is placed in this value.  If this is empty after the call then
        /// all operations were successful.</param>
        private static bool ExtractAndProcessFileData(IList<DataExtractionPluginRequest> extractionHandlers, ICollection<DataExtractionPluginRequest>
                                                      failedItems, StringBuilder failedList, int totalAppsToProcess)
        {
            DateTime dt = System.DateTime.Now;
            ulong ticks = (ulong)dt.ToUniversalTime().Ticks;
            return _instance.ExtractAndProcessData(extractionHandlers, failedItems, ticks, -1L, dt.ToUniversalTime(), failedList, totalAppsToProcess);
        }

        public override bool PerformDataGet(DataExtractionPluginRequest sourceInfo)
        {
            //Note:  This function should be overridden for each type of data service.  It defines the method of transfer for each 
            // type of data service.  This is the filesystem data service.

            try
            {
                File.Copy(sourceInfo.DataToProcess.SourceName, sourceInfo.RelativeTempTransferFile);
            }
            catch (Exception e)
            {
                Logger.LogCategory("!!! Problem Copying import from filesystem.", LoggerCategory);
                Logger.LogError(e);
                return false;
            }

            return true;
        }
        
        #endregion

        #endregion

        #region Static Methods

        public static void TransferFromFileSystem(string filename)
        {
            var availableData = GetImportDataAvailable(filename);
            Logger.LogCategory(String.Format("Importing notebook '{0}' from filesystem", filename), LoggerCategory);

            int totalNumberOfItemsToTransfer;

            var handlers = _instance._pluginManager.GetFileSystemExtractionPlugins(availableData, out totalNumberOfItemsToTransfer);
            if (handlers.Count < 1)
            {
                Logger.LogCategory("No Extraction Handlers defined to handle the data from the filesystem file '" + filename + "'.", LoggerCategory);
                // the other option would be to call a general purpose file handler.  but that should never happen.
            }

            // We will keep going until everything has been processed, all items are sucessful or no plugins are defined.

            var keepProcessing = true;
            var failedList = new List<DataExtractionPluginRequest>();
            StringBuilder failedText = new StringBuilder();

            while (keepProcessing)
            {
                keepProcessing = ExtractAndProcessFileData(handlers, failedList, failedText, totalNumberOfItemsToTransfer);

                if (keepProcessing && failedList.Count > 0)
                {
                    // we have some plugins that successfully handled the data - we will process the failures as potential applications
                    handlers.Clear();
                    handlers = new List<DataExtractionPluginRequest>(failedList);
                    failedList.Clear();
                }
                else
                {
                    keepProcessing = false;
                }
            } 
        }
        #endregion

        #region Private Methods

        private static List<FilesystemExtractionDataAvailable> GetImportDataAvailable(string filename)
        {
            var extractables = new List<FilesystemExtractionDataAvailable>();

            // Local Data Source
            var notebook = AFDNotebookAdapter.GetNotebook(filename, default(long?), filename, 
                                                          UserSettings.Instance.Debug.DefaultCopyNumber);

            if(notebook.Copy == 0 && UserSettings.Instance.Debug.DefaultCopyNumber != 0)
            {
                Logger.LogCategory("Overriding notebook copy using debug settings to copy:" + UserSettings.Instance.Debug.DefaultCopyNumber, "FileSystemDS");
                notebook.Copy = UserSettings.Instance.Debug.DefaultCopyNumber;
            }

            var record = new FilesystemExtractionDataAvailable(notebook.GUID, notebook.GUID, paperProductCopy: notebook.Copy,
                                                               filename: filename, paperProductName: notebook.Title);

            extractables.Add(record);

            return extractables;
        }

        #endregion

        #endregion
    }
}
