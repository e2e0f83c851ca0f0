/*
 * Defines an abstract base for exporters: subclasses implement Export and GetExportType, and call
 * the protected Do methods to raise started, page-complete, failed and finished events. Each
 * dispatcher copies its event delegate to a local before the null check, so a handler removed on
 * another thread between check and call cannot cause a null invocation. The started dispatcher
 * fills in the export type from GetExportType, while the others take it as an argument. The
 * finished dispatcher blocks the calling thread for 100 ms, but only when a handler is subscribed.
 */
using System;
using System.Data.Common;
using System.Xml.Serialization;
using System.Drawing.Imaging;
using com.Quabenor.Desktop.Database.Models;
using System.Xml.XPath;
using System.Threading;



namespace com.Quabenor.Desktop.Plugins.DesktopPlugins
{
    public abstract class DataExporter
    {
       

        #region delegates
        public delegate void ExportStartedEvent(string filename, ExportData data, string messageID, string exportType);
        public delegate void ExportFinishedEvent(string filename, ExportData data, string messageID, string exportType);
        public delegate void ExportPageCompleteEvent (ExportData data, string exportType, string messageID, int pageNumber);
        /// <summary>
        /// error and retry are passed by reference, so a handler can replace the exception or set
        /// retry, and the caller of DoExportFailed sees the change.
        /// </summary>
        public delegate void ExportFailedEvent(ExportData data, string exportType, string messageID, ref Exception error, ref bool retry);
        #endregion

        #region events
        public event ExportPageCompleteEvent ExportPageComplete;
        public event ExportFailedEvent ExportFailed;

        public event ExportStartedEvent ExportStarted;
        public event ExportFinishedEvent ExportFinished;
        #endregion

        #region event dispatchers
        protected void DoExportStarted(string filename, ExportData data, string messageID)
        {
            ExportStartedEvent handler = ExportStarted;
            if (handler != null)
            {
                handler(filename, data, messageID, GetExportType());
            }
        }

        protected void DoExportFinished(string filename, ExportData data, string messageID, string exportType)
        {
            ExportFinishedEvent handler = ExportFinished;
            if (handler != null)
            {
                // The frequency of calling DoExportFinished has caused NDC sub-printing to fail.
                // There is a separate thread that prints NDC pages.  Apparently, it is getting starved.
                // Therefore, sleep for 100ms to eliminate the problem.
                // This sleep is a simplistic solution, but hopefully, does not negatively impact
                // other functions.  
                Thread.Sleep(100);
                // The type comes from the caller here, so it may differ from what GetExportType
                // returns.
                handler(filename, data, messageID, exportType);
            }
        }

        protected void DoExportPageComplete(ExportData data, string exportType, string messageID, int pageNumber)
        {
            ExportPageCompleteEvent handler = ExportPageComplete;
            if (handler != null)
            {
                handler(data, exportType, messageID, pageNumber);
            }
        }

        protected void DoExportFailed(ExportData data, string exportType, string messageID, ref Exception error, ref bool retry)
        {
            ExportFailedEvent handler = ExportFailed;
            if (handler != null)
            {
                // With several subscribers, every handler gets the same ref variables, so the last
                // assignment to error or retry is the one that remains.
                handler(data, exportType, messageID, ref error, ref retry);
            }
        }
        #endregion

        #region abstract methods
        /// <summary>
        /// Its result is the exportType that DoExportStarted hands to ExportStarted handlers.
        /// </summary>
        public abstract string GetExportType();
        public abstract void Export(string destinationFilename, ExportData notebookToExport);
        #endregion
    }
}
