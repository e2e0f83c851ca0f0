using System.Collections.Generic;
using com.Quabenor.Desktop.Plugins.DesktopPlugins;

namespace com.Quabenor.Desktop.Plugins.PenPlugins
{
    public abstract class DataPluginManager
    {
        /// <summary>
        /// appsToProcess counts data entries that at least one plugin accepted, not requests, since
        /// one entry can yield several. Empty input gives an empty list and zero.
        /// </summary>
        public List<DataExtractionPluginRequest> GetExtractionPlugins(List<ExtractionDataAvailable> changedDataAvailable, out int appsToProcess, int defaultCopy)
        {
            // we must add instances of every plugin known, because, the plugin determines if there is something for it to do.
            // This allows us to add new plugins "on the fly"
            List<ExtractPlugin> knownPlugins = new List<ExtractPlugin>() { new StrokePlugin(defaultCopy, true, false), 
                new PrilaTroSearchPlugin(), new PaperReplayPlugin(),new PaperReplayPlugin.StrokeResolver() };

            List<DataExtractionPluginRequest> PlugInsForChange = new List<DataExtractionPluginRequest>();

            bool PlugInFoundForNotebook = false;
            appsToProcess = 0;
          
            foreach (ExtractionDataAvailable data in changedDataAvailable)
            {
                foreach (ExtractPlugin plugin in knownPlugins)
                {
                    DataExtractionPluginRequest requestInfo = plugin.GetPluginProcessInformation(data);
                    if (requestInfo.ExtractData)
                    {
                        PlugInsForChange.Add(requestInfo);

                        //indicate we found at least one plugin for the data available
                        PlugInFoundForNotebook = true;
                    }
                }

                if (PlugInFoundForNotebook == true)
                {
                    appsToProcess++;
                }
                // Reset per item so each data entry is counted on its own; without it, every entry
                // after the first match would also be counted.
                PlugInFoundForNotebook = false;
            }

            return PlugInsForChange;
        }
    }
}
