using System.Collections.Generic;
using com.Quabenor.Desktop.API;
using com.Quabenor.Desktop.API.Notebooks;

namespace com.Quabenor.Desktop.Plugins.DesktopPlugins
{
    /// <summary>
    /// An export job: the notebook, its sessions and the pages to export.
    /// </summary>
    public class ExportData
    {
        public enum ExportType
        {
            SelectedPages
        }

        public Notebook Notebook { get; private set; }
        public Sessions Sessions { get; private set; }
        public IList<long> Pagenumbers { get; private set; }
        public ExportType Type { get; private set; }
        public int EvmetixPageOffset;

        public ExportData(Notebook notebook, Sessions sessions, IList<long> pagenumbers, ExportType type)
        {
            Notebook = notebook;
            Sessions = sessions;
            Pagenumbers = pagenumbers;
            Type = type;
        }
    }
}
