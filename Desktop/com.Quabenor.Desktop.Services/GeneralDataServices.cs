/*
 * Runs a list of plugin extraction requests one by one, fetching each item's data into a temp file
 * and then handing it to the request's plugin for processing. ExtractAndProcessData drives the
 * loop: it raises progress events whenever the application/copy key changes, calls the subclass's
 * PerformDataGet, passes the result to HandleTransferredData, and deletes the temp folder
 * afterwards. Requests that fail and ask for a retry are collected into the caller's collection,
 * and the user is then asked through TransferFailedDialog whether to retry. Subclasses supply the
 * actual data fetch and may override TransferItemCompleted to record finished pen transfers.
 */
using System;
using System.Collections.Generic;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.DesktopSettings;
using com.Quabenor.Desktop.Plugins;
using com.Quabenor.Desktop.Utilities.FileSystem;
using com.Quabenor.Desktop.Utilities.Threads;
using Path = com.Quabenor.Desktop.Utilities.FileSystem.Paths;
using System.IO;
using System.Windows.Forms;
using com.Quabenor.Desktop.Views.Dialogs;
using System.Text;

namespace com.Quabenor.Desktop.Services
{
    internal abstract class GeneralDataServices
    {
        #region Constants and Fields

        /// <summary>
        /// Category passed to every Logger.LogCategory call in this class except the debug backup
        /// failure, which logs under its own category.
        /// </summary>
        private const string LoggerCategory = "GeneralDataService";

        #endregion

        #region Public Enums and Delegates

        /// <summary>
        /// Every progress event raised by the methods below carries Extract.
        /// </summary>
        public enum ProgressState
        {
            Extract,
            Process   
        }

        public delegate void DoProgressChangedCallback(string category, string message, int position, int total, ProgressState state);
        public delegate void ProgressChangedEvent(ProgressChangedEventArgs args);


        #endregion

        #region Public Events

        /// <summary>
        /// Static, so one subscriber list serves every subclass and instance; SourceTransferService
        /// in the arguments tells handlers which subclass raised the event.
        /// </summary>
        public static event ProgressChangedEvent ProgressChanged;

        #endregion


        #region Event declaration


        public class ProgressChangedEventArgs
        {
            public ProgressChangedEventArgs(string pluginCategory, string pluginMessage, int pluginPosition, int totalPlugins, ProgressState progressState, string serviceID)
            {
                this.ProgressState = progressState;
                this.TotalPlugins = totalPlugins;
                this.PluginPosition = pluginPosition;
                this.PluginMessage = pluginMessage;
                this.PluginCategory = pluginCategory;
                // Filled with the raising object's runtime type name (GetType().Name) by
                // ExtractAndProcessData.
                this.SourceTransferService = serviceID;
            }

            public ProgressState ProgressState { get; set; }
            public string PluginCategory { get; set; }
            public string PluginMessage { get; set; }
            public int PluginPosition { get; set; }
            public int TotalPlugins { get; set; }
            public string SourceTransferService { get; set; }

        }

        #endregion

        /// <summary>
        /// The form is kept only to be handed to TransferFailedDialog.Show when failed items remain
        /// at the end of a run.
        /// </summary>
        protected GeneralDataServices(Form synchronizationObject)
        {
            _synchronizationObject = synchronizationObject;
        }

        #region Private Methods

        /// <summary>
        /// Copies the event to a local first, so a handler unsubscribing between the null check and
        /// the call cannot cause a null invocation. The handler call is passed as a work item to
        /// CurrentCultureThreadPool instead of being run inline, so ExtractAndProcessData does not
        /// wait for subscribers.
        /// </summary>
        private static void DoProgressChanged(string category, string message, int position, int total, ProgressState state, string serviceID)
        {
            
            ProgressChangedEvent pc = ProgressChanged;
            if (pc != null)
            {
                ProgressChangedEventArgs args = new ProgressChangedEventArgs(category, message, position, total, state, serviceID  );
                CurrentCultureThreadPool.CultureQueueUserWorkItem(o => pc(args));
            }

        }

        /// <summary>
        /// Default does nothing. HandleTransferredData calls it only for pen data whose request
        /// ProcessOrder is below 1000, on both success and failure, with the RTC value to save.
        /// </summary>
        protected virtual void TransferItemCompleted(ExtractionDataAvailable extractItem, ulong? successPenRTCTime, DateTime PenDateTime) { }


        /// <summary>
        /// Runs the plugin on the extracted data and returns the plugin's own success flag; the
        /// rest only decides what gets logged and whether TransferItemCompleted is told about the
        /// item.
        /// </summary>
        private bool HandleTransferredData(PenDataExtractedArgs extractedData, DataExtractionPluginRequest pluginRequest)
        {
            bool isSuccessful = pluginRequest.Plugin.ProcessExtractedData(extractedData);

            if (pluginRequest.DataToProcess is PenExtractionDataAvailable)
            {
                PenExtractionDataAvailable penDataTransferred = (PenExtractionDataAvailable)pluginRequest.DataToProcess;
                if (isSuccessful)
                {
                    // ProcessOrder splits requests: 999 goes to TransferItemCompleted with the
                    // transfer's RTC time, while 1000 or more is only logged as external plugin
                    // data.
                    if (pluginRequest.ProcessOrder < 1000)
                    {
                        Logger.LogCategory(string.Format("Extract & process of plugin data {0} (copy:{1}) for smartpen {2}, saving RTC:{3} is good. Saving to transfer history database.", extractedData.DataExtracted.ApplicationGUID, extractedData.DataExtracted.PaperProductCopy ?? 0, extractedData.penDatabaseID, extractedData.penRTCTime), LoggerCategory);
                        TransferItemCompleted(penDataTransferred, extractedData.penRTCTime, extractedData.penTransferDateTime); 
                    }
                    else
                    {
                        Logger.LogCategory(string.Format("Extract & process of External plugin data {0} (copy:{1}) for smartpen {2}, RTC:{3} is good.", extractedData.DataExtracted.ApplicationGUID, extractedData.DataExtracted.PaperProductCopy ?? 0, extractedData.penDatabaseID, extractedData.penRTCTime), LoggerCategory);
                    }
                    return true;
                
                }
                else
                {
                    // On failure the RTC handed to TransferItemCompleted is the item's
                    // PenChangedRTCTime rather than the transfer's RTC time.
                    if (pluginRequest.ProcessOrder < 1000)
                    {
                        Logger.LogCategory(string.Format("!!! Extract & process of plugin data {0} (copy:{1}) for smartpen {2}, Saving RTC:{3} is BAD. Saving to transfer history database.", extractedData.DataExtracted.ApplicationGUID, extractedData.DataExtracted.PaperProductCopy ?? 0, extractedData.penDatabaseID, penDataTransferred.PenChangedRTCTime), LoggerCategory);
                        TransferItemCompleted(penDataTransferred, penDataTransferred.PenChangedRTCTime, extractedData.penTransferDateTime); 
                    }
                    else
                    {
                        Logger.LogCategory(string.Format("!!! Extract & process of External plugin data {0} (copy:{1}) for smartpen {2}, RTC:{3} is BAD.", extractedData.DataExtracted.ApplicationGUID, extractedData.DataExtracted.PaperProductCopy ?? 0, extractedData.penDatabaseID, penDataTransferred.PenChangedRTCTime), LoggerCategory);
                    }

                    return false;
                }
            }
            else
            {
                // Sources that are not pen data, such as files, are never passed to
                // TransferItemCompleted; only the outcome is logged.
                if (isSuccessful)
                {
                    Logger.LogCategory(string.Format("Extract & process of External plugin data {0} (copy:{1}) for file {2}, is Good.", extractedData.DataExtracted.ApplicationGUID, extractedData.DataExtracted.PaperProductCopy ?? 0, pluginRequest.DataToProcess.SourceName), LoggerCategory);
                    return true;
                
                }
                else
                {
                    Logger.LogCategory(string.Format("!!! Extract & process of External plugin data {0} (copy:{1}) for file {2}, is BAD.", extractedData.DataExtracted.ApplicationGUID , extractedData.DataExtracted.PaperProductCopy ?? 0, pluginRequest.DataToProcess.SourceName), LoggerCategory);
                    return false;
                }
 
            }
        }

        /// <summary>
        /// Logs which application and source failed, naming the plugin as "Namespace+TypeName",
        /// then logs the exception itself.
        /// </summary>
        private void WriteLogFailMessage(DataExtractionPluginRequest handler, Exception ex)
        {
            string pluginName = handler.Plugin.GetType().Namespace + "+" + handler.Plugin.GetType().Name;

            string rtcTimestamp = "N/A";
            if (handler.DataToProcess is PenExtractionDataAvailable)
            {
                Logger.LogCategory(string.Format("failed to get data for application '{0}', RTC:{3} for smartpen {1} (source file '{4}') using code '{2}'", handler.DataToProcess.ApplicationGUID, handler.DataToProcess.SourceID, pluginName, ((PenExtractionDataAvailable)handler.DataToProcess).PenChangedRTCTime.Value, rtcTimestamp), LoggerCategory);
            }
            else
            {
                Logger.LogCategory(string.Format("failed to get data for application '{0}', from source file '{1}') using code '{2}'", handler.DataToProcess.ApplicationGUID, handler.DataToProcess.SourceName, pluginName), LoggerCategory);
            }
            

            Logger.LogError(ex);
        }

        /// <summary>
        /// Fields that do not apply stay "N/A": pen sources fill in the RTC and pen ID, and every
        /// other source fills in the file name.
        /// </summary>
        private void WriteLogStartMessage(DataExtractionPluginRequest handler)
        {
            string pluginName = handler.Plugin.GetType().Namespace + "+" + handler.Plugin.GetType().Name;

            string rtcTimestamp = "N/A";
            string penID = "N/A";
            string sourceFileName = "N/A";
            if (handler.DataToProcess is PenExtractionDataAvailable)
            {

                rtcTimestamp = ((PenExtractionDataAvailable)handler.DataToProcess).PenChangedRTCTime.Value.ToString();
                penID = handler.DataToProcess.SourceID.ToString();
            }
            else
            {
                sourceFileName = handler.DataToProcess.SourceName;
            }

            Logger.LogCategory(string.Format("Extracting data from application '{0}', RTC:{3} for smartpen {1} (source file '{4}') using code '{2}'", handler.DataToProcess.ApplicationGUID, penID, pluginName, rtcTimestamp, sourceFileName), LoggerCategory);
        }

        #endregion



        /// <summary>
        /// Process extracted data by all specified plugins.
        /// </summary>
        /// <param name="extractionHandlers"></param>
        /// <param name="failedItems"></param>
        /// <returns>True if retry requested</returns>
        public bool ExtractAndProcessData(IList<DataExtractionPluginRequest> extractionHandlers, ICollection<DataExtractionPluginRequest> failedItems, ulong tferTime, long penID, DateTime transferDateTime, StringBuilder failedList, int totalAppsToProcess)
        {

            // Reused for three things in turn: whether the data get worked, whether the plugin
            // processed it, and finally whether the user chose Retry.
            bool retry;
            int count = 0;

            // A null or empty list returns true straight away, without raising any progress event
            // or showing a dialog.
            if (extractionHandlers == null || extractionHandlers.Count < 1)
            {
                return true;
            }

            // The progress key is ApplicationGUID followed by PaperProductCopy as text, for
            // example "A" with copy 2 gives "A2". The first key gets a start event with position
            // 0.
            string appLoadControlPrevious = extractionHandlers[0].DataToProcess.ApplicationGUID + extractionHandlers[0].DataToProcess.PaperProductCopy;
            DoProgressChanged(appLoadControlPrevious, extractionHandlers[0].Plugin.GetSyncItemStartExtractMessage(extractionHandlers[0].DataToProcess), count, totalAppsToProcess, ProgressState.Extract, this.GetType().Name);

            foreach (DataExtractionPluginRequest handler in extractionHandlers)
            {
               
                // Only update when plugin changes or is requested from plugin
                // Allows for plugins to change the control notification to indicate something different when processing file.
                if (appLoadControlPrevious != (handler.DataToProcess.ApplicationGUID + handler.DataToProcess.PaperProductCopy))
                {
                    // Position advances only when the key changes; handlers with keys A1, A1, B1
                    // report positions 0, 0, 1.
                    count++;

                    DoProgressChanged(handler.DataToProcess.ApplicationGUID + handler.DataToProcess.PaperProductCopy, handler.Plugin.GetSyncItemStartExtractMessage(handler.DataToProcess), count, totalAppsToProcess, ProgressState.Extract, this.GetType().Name);

                    // Clear old now, because performing operation correctly.
                    DoProgressChanged(appLoadControlPrevious, string.Empty, count , totalAppsToProcess, ProgressState.Extract, this.GetType().Name);
                    
                    
                    appLoadControlPrevious = handler.DataToProcess.ApplicationGUID + handler.DataToProcess.PaperProductCopy;
                }


            
               
               
                WriteLogStartMessage(handler);
                try
                {
                    // No path to temp file, assuming its a processor plugin that is dependent on completion of a transfer plugin, carry-over file of previous plugins in process to
                    // pass to this plugin. This will allow data form one plugin to aggregate into another.
                    if (string.IsNullOrEmpty(handler.RelativeTempTransferFile))
                    {
                        // With no temp file path, the request counts as fetched and goes straight
                        // to its plugin, which is expected to use output left by earlier plugins.
                        Logger.LogCategory("Code returned no path to store data, assuming dependant plugin.", LoggerCategory);
                        retry = true;
                    }
                    else
                    {
                        // The temp file's folder has to exist before PerformDataGet writes into
                        // it.
                        if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(handler.RelativeTempTransferFile)))
                        {
                            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(handler.RelativeTempTransferFile));
                        }
                        // PerformDataGet is supplied by the subclass; false means the data could
                        // not be fetched.
                        retry = PerformDataGet(handler);
                        if (!retry)
                        {
                            Logger.LogCategory(string.Concat("!!! Unable to get data from smartpen ", penID, ", (Pencomm/Pen issue?) skipping..."), LoggerCategory);

                        }
                    }


                }
                catch (Exception ex)
                {
                    // Any exception during the fetch is treated the same as a failed fetch.
                    WriteLogFailMessage(handler, ex);
                    retry = false;
                }

                if (retry)
                {


                    if (UserSettings.Instance.Debug.BackupTransferFile)
                    {

                        try
                        {
                            if (!string.IsNullOrEmpty(handler.RelativeTempTransferFile))
                            {
                                if (!System.IO.Directory.Exists(Path.GetFolder(Path.SpecialFolder.pluginDebugData)))
                                {
                                    System.IO.Directory.CreateDirectory(Path.GetFolder(Path.SpecialFolder.pluginDebugData));
                                }

                                System.IO.File.Copy(handler.RelativeTempTransferFile, System.IO.Path.Combine(Path.GetFolder(Path.SpecialFolder.pluginDebugData), handler.DataToProcess.PaperProductGUID + "_" + System.IO.Path.GetFileName(handler.RelativeTempTransferFile)), true);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.LogCategory("Unable to backup transferred data file (Debug)", "DEBUG_PENTRANSFER");
                            Logger.LogError(ex);
                        }
                    }

                    // ItemNumber is the current progress position, not the index of the handler in
                    // the list.
                    PenDataExtractedArgs extractedData = new PenDataExtractedArgs
                        {
                            ExtractedDataFile = handler.RelativeTempTransferFile,
                            penDatabaseID = penID,
                            penRTCTime = tferTime,
                            penTransferDateTime = transferDateTime,
                            DataExtracted = handler.DataToProcess,
                            ItemNumber = count,
                            TotalItems = totalAppsToProcess
                        };

                    // Debug setting: gives the plugin the debug folder to use for session backups
                    // and makes sure that folder exists.
                    if (UserSettings.Instance.Debug.BackupSessionFile)
                    {
                        if (!System.IO.Directory.Exists(Path.GetFolder(Path.SpecialFolder.pluginDebugData)))
                        {
                            System.IO.Directory.CreateDirectory(Path.GetFolder(Path.SpecialFolder.pluginDebugData));
                        }

                        extractedData.SessionInfoBackupFolder = Path.GetFolder(Path.SpecialFolder.pluginDebugData);
                    }


                    
                    // Pass data to plugin for processing.
                    retry = HandleTransferredData(extractedData, handler);
                    if (!retry)
                    {
                        // Only FailWantRetry requests go into failedItems and add "GUID," to
                        // failedList. Any other method just logs, so the item drops out without a
                        // retry prompt.
                        if (handler.ExtractionErrorHandlingMethod == ExtractionErrorHandlingMethod.FailWantRetry)
                        {
                            failedItems.Add(handler);
                            failedList.Append(handler.DataToProcess.ApplicationGUID + ",");
                        }
                        else
                        {
                            Logger.LogCategory("Extractor Plugin requested that Processing fail without retry", LoggerCategory);
                        }
                    }

                }
                else
                {
                    if (handler.ExtractionErrorHandlingMethod == ExtractionErrorHandlingMethod.FailWantRetry)
                    {
                        failedItems.Add(handler);
                        failedList.Append(handler.DataToProcess.ApplicationGUID + ",");
                    }
                    else
                    {
                        Logger.LogCategory("Extractor Plugin requested that extraction fail without retry", LoggerCategory);
                    }

                }
                // Deletes the whole folder that holds the temp file, recursively, so anything else
                // in that folder is removed too. Failures here are logged and the loop goes on.
                try
                {
                    // Cleanup temp file
                    if (!string.IsNullOrEmpty(handler.RelativeTempTransferFile))
                    {
                        Directory.Delete(System.IO.Path.GetDirectoryName(handler.RelativeTempTransferFile), true);
                    }

                }
                catch (Exception ex)
                {
                    Logger.LogError(ex);
                }

            }

            // Clear old state because done.
            DoProgressChanged(appLoadControlPrevious, string.Empty, count, extractionHandlers.Count, ProgressState.Extract, this.GetType().Name);

            // failedItems is not cleared in this method, so entries the caller added beforehand
            // also bring up the dialog. Returns true only when the user picks Retry, and false
            // when there is nothing to retry.
            if (failedItems.Count > 0)
            {

                Logger.LogCategory("Extraction failed for the following applications:" + failedList, LoggerCategory);
                Logger.LogCategory("Asking user to retry or Ignore", LoggerCategory);
                TransferFailedDialog.TransferFailedDialogButtons result = TransferFailedDialog.Show(failedItems, this._synchronizationObject);
                retry = (result == TransferFailedDialog.TransferFailedDialogButtons.Retry);
            }
            else
            {
                retry = false;
            }
            return retry;
        }

        /// <summary>
        /// Should fetch the request's data into its RelativeTempTransferFile and return true on
        /// success; the return value decides whether the plugin runs next.
        /// </summary>
        public abstract bool PerformDataGet(DataExtractionPluginRequest sourceInfo);

        private readonly Form _synchronizationObject;
    }
}
