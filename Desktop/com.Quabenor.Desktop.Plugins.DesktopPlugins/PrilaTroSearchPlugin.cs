using System;
using System.Collections.Generic;
using com.prilatro.gardetix.engine;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Plugins.PenPlugins;

namespace com.Quabenor.Desktop.Plugins.DesktopPlugins
{
    /// <summary>
    /// Queues the pages a notebook transfer added for handwriting search indexing, once the strokes are in the database.
    /// </summary>
    public class PrilaTroSearchPlugin : ExtractPlugin
    {
        public static readonly string UniqueIdentifier = "5a1e3f0c-6b2d-4c8e-9f41-2d7b8c0e4a19";
        private const string LoggerCategory = "PrilaTroSearchPlugin";
        private const int ProcessOrder = 150;
        private const int Priority = 100;

        protected override int GetProcessOrder()
        {
            return ProcessOrder;
        }

        public override string GetPluginTitle()
        {
            return "Handwriting Search";
        }

        public override string GetUniqueIdentifier()
        {
            return UniqueIdentifier;
        }

        protected override bool CheckPluginWantsToProcess(ExtractionDataAvailable dataAvailable, out ExtractionErrorHandlingMethod errorHandlingMethod, out string relativeStorageFile, out List<string> dependencies)
        {
            errorHandlingMethod = ExtractionErrorHandlingMethod.Fail;
            relativeStorageFile = null;
            dependencies = new List<string> { StrokePlugin.UniqueIdentifier };
            return dataAvailable.IsPaperProduct();
        }

        public override bool ProcessExtractedData(PenDataExtractedArgs args)
        {
            if (args.DataExtracted.newPages == null || args.DataExtracted.newPages.Count < 1)
            {
                return true;
            }
            SearchIndexQueueTable table = SearchIndexQueueTable.CreateInstance();
            Dictionary<long, SearchIndexQueueModel> entries = new Dictionary<long, SearchIndexQueueModel>();
            foreach (PageModel page in args.DataExtracted.newPages.Values)
            {
                SearchIndexQueueModel entry = table.CreateRow();
                entry.NotebookID = page.NotebookID.Value;
                entry.PageID = page.ID;
                entry.Priority = Priority;
                entry.RTCTimeOfPage = page.StrokeEndTime;
                entry.Searchlevel = SearchIndexQueueModel.SearchLevel.Minimum;
                entries.Add(entry.ID, entry);
            }
            table.UpdateItems(entries);
            Logger.LogCategory(entries.Count + " pages queued for search indexing.", LoggerCategory);

            try
            {
                using (Engine.Create(4u, 2u, PrilaTroCertificate.Bytes))
                {
                    Logger.LogCategory("Search engine available, the queued pages are indexed by the search service.", LoggerCategory);
                }
            }
            catch (Exception e)
            {
                Logger.LogCategory("Unable to index because engine not initialized, pages stay queued.", LoggerCategory);
                Logger.LogError(e);
            }
            return true;
        }
    }
}
