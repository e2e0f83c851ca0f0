/*
 * Exports a notebook to the AFD format, either on a background thread or on the caller's thread.
 * Export queues work on a culture-preserving thread pool at below-normal priority and raises a
 * started notification. It then runs ExportSync, and on an exception hands control to the failure
 * handler, which can ask for the whole export to run again. ExportSync rebuilds the target path
 * and calls ExportNotebook, which drives AFDNotebookExporter page by page, then saves and records
 * the page offset and GUID. ExportAndWait takes the same path synchronously without started or
 * finished notifications.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Desktop.Database;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.API.Notebooks;
using com.Quabenor.Desktop.API;
using com.Quabenor.Desktop.Evmetix.Notebooks.Adapters;

namespace com.Quabenor.Desktop.Plugins.DesktopPlugins
{
    public class AFDExporter : DataExporter
    {
        /// <summary>
        /// Holds the ExportData of the most recent ExportNotebook call; it is assigned before the
        /// page loop starts.
        /// </summary>
        private ExportData _notebookToExport;
        public override string GetExportType()
        {
            return "AFD";
        }

        /// <summary>
        /// The GUID is replaced only when the notebook is virtual and the exporter returned a
        /// non-empty string; otherwise the notebook keeps its current GUID.
        /// </summary>
        private static void AdjustNotebookGUID(ref Notebook notebook, string virtualGUID)
        {
            if (notebook.IsVirtual && !string.IsNullOrEmpty(virtualGUID))
            {
                notebook.GUID = virtualGUID;
            }
        }

        protected void ExportNotebook(Notebook notebook, string path, ExportData data, string messageID)
        {
            int progress = 0;
            _notebookToExport = data;
            AFDNotebookExporter exporter = new AFDNotebookExporter(data.Notebook, path, data.Pagenumbers);

            // ExportNextPage returns false once no pages remain, and each true result reports
            // progress with a counter starting at 0, so the first page reports 0 and the second 1.
            while (exporter.ExportNextPage())
            {
                DoExportPageComplete(data, GetExportType(), messageID, progress++);
            }

            // SaveAndClose must follow the page loop; the string it returns is what
            // AdjustNotebookGUID may assign as the notebook GUID.
            string virtualGUID = exporter.SaveAndClose();
            data.EvmetixPageOffset = exporter.EvmetixPageOffset;
            // For virtual notebooks the offset just copied from the exporter is overwritten with
            // -1.
            if (notebook.IsVirtual)
            {
                data.EvmetixPageOffset = -1;
            }
            AdjustNotebookGUID(ref notebook, virtualGUID);
        }

        public void ExportSync(string destinationFilename, ExportData notebookToExport, string messageID, ref int evmetixPageOffset)
        {
            // Example: "C:\out\book.afd" is split into "C:\out\book" and then rejoined with
            // ".afd", giving the same path back.
            string filename = Path.Combine(Path.GetDirectoryName(destinationFilename), Path.GetFileNameWithoutExtension(destinationFilename));
            this.ExportNotebook(notebookToExport.Notebook, filename + Path.GetExtension(destinationFilename), notebookToExport, messageID);
        }

        public void ExportAndWait(string destinationFilename, ExportData notebookToExport)
        {
            // A fresh message ID ties the page-complete notifications of this one call together.
            string messageID = Guid.NewGuid().ToString();
            ExportSync(destinationFilename, notebookToExport, messageID, ref notebookToExport.EvmetixPageOffset);
        }

        public override void Export(string destinationFilename, ExportData notebookToExport)
        {
            Utilities.Threads.CurrentCultureThreadPool.CultureQueueUserWorkItem(new WaitCallback(delegate(object s)
            {
                string messageID = Guid.NewGuid().ToString();
                // retry starts true so the loop runs at least once; it is cleared at the top of
                // each pass and set again only by DoExportFailed.
                bool retry = true;
                while (retry)
                {
                    retry = false;
                    DoExportStarted(destinationFilename, notebookToExport, messageID);
                    try
                    {
                        ExportSync(destinationFilename, notebookToExport, messageID, ref notebookToExport.EvmetixPageOffset);
                    }
                    catch (Exception ex)
                    {
                        // the failure handler tells the user and may ask for a retry
                        Exception error = ex;
                        DoExportFailed(notebookToExport, GetExportType(), messageID, ref error, ref retry);
                        // continue skips DoExportFinished; if retry was set, the export restarts
                        // with a new started notification under the same message ID, otherwise the
                        // loop ends.
                        continue;
                    }

                    DoExportFinished(destinationFilename, notebookToExport, messageID, GetExportType());
                }
            }),
            ThreadPriority.BelowNormal);
        }
    }
}
