using System.Collections.Generic;

namespace com.Quabenor.Desktop.Plugins
{
    /// <summary>
    /// What the system should do when the extraction or processing of an item fails.
    /// </summary>
    public enum ExtractionErrorHandlingMethod
    {
        FailWantRetry,
        Fail
    }

    /// <summary>
    /// A plugin's request for one item of extracted data.
    /// </summary>
    public class DataExtractionPluginRequest
    {
        public ExtractPlugin Plugin { get; private set; }
        public ExtractionDataAvailable DataToProcess { get; set; }
        public bool ExtractData { get; set; }
        public List<string> Dependencies { get; set; }
        public ExtractionErrorHandlingMethod ExtractionErrorHandlingMethod { get; set; }
        public string RelativeTempTransferFile { get; set; }
        public int ProcessOrder { get; set; }

        public DataExtractionPluginRequest(ExtractPlugin plugin)
        {
            Plugin = plugin;
        }
    }
}
