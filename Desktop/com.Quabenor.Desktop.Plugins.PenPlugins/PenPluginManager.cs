using System.Collections.Generic;

namespace com.Quabenor.Desktop.Plugins.PenPlugins
{
    /// <summary>
    /// Plugin manager for a smartpen, returns the requests of the plugins for the data a pen reports as changed.
    /// </summary>
    public class PenPluginManager : DataPluginManager
    {
        public int DefaultPaperProductCopy { get; set; }

        public List<DataExtractionPluginRequest> GetPenExtractionPlugins(List<PenExtractionDataAvailable> changedDataAvailable, out int appsToProcess)
        {
            return GetExtractionPlugins(new List<ExtractionDataAvailable>(changedDataAvailable), out appsToProcess, DefaultPaperProductCopy);
        }
    }
}
