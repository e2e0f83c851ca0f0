/*
 * Writes each requested notebook page to its own SVG file, with each stroke drawn as one unfilled
 * black path. Export runs on a pool thread at below-normal priority. It raises a started event and
 * then handles each requested page number in turn: it looks the page up in the notebook's changed
 * pages, writes the file and raises page-complete. A finished event follows the last page.
 * WriteFile sizes the svg element and its viewBox to the page and uses the escaped notebook title
 * as both title and desc.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.IO.Compression;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Desktop.Database;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.API.Notebooks;
using com.Quabenor.Desktop.API;

namespace com.Quabenor.Desktop.Plugins.DesktopPlugins
{
    public class SVGExporter : DataExporter
    {
        /// <summary>
        /// Writes the <see cref="IStroke"/>s to the specified file.
        /// </summary>
        /// <param name="strokes">The strokes.</param>
        /// <param name="filename">The filename.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="pageTitle">The page title.</param>
        private static void WriteFile(IEnumerable<IStroke> strokes, string filename, Size pageSize, string pageTitle)
        {
            // These hold the last point emitted into the path, so that points repeated one after
            // another are written only once.
            int lastX;
            int lastY;

            using (StreamWriter sw = File.CreateText(filename))
            {
                sw.WriteLine("<?xml version=\"1.0\" standalone=\"no\"?><!DOCTYPE svg PUBLIC \"-//W3C//DTD SVG 1.1//EN\" \"http://www.w3.org/Graphics/SVG/1.1/DTD/svg11.dtd\">");

                sw.WriteLine(String.Format("<svg width=\"{0}\" height=\"{1}\" viewBox=\"0 0 {0} {1}\" version=\"1.1\" xmlns=\"http://www.w3.org/2000/svg\">", pageSize.Width, pageSize.Height));

                // SecurityElement.Escape turns &, <, >, quotes and apostrophes into XML entities,
                // so the title cannot break the markup.
                string escapedTitle = System.Security.SecurityElement.Escape(pageTitle);
                sw.WriteLine(String.Format("<title>{0}</title>", escapedTitle));
                sw.WriteLine(String.Format("<desc>{0}</desc>", escapedTitle));

                foreach (var stroke in strokes)
                {
                    // Skip strokes that have no points at all.
                    if (stroke.Points.Length >= 1)
                    {
                        // Each path begins with a move to the stroke's first point.
                        sw.Write(String.Format("<path d=\"M {0} {1} ", stroke.Points[0].X, stroke.Points[0].Y));

                        // Draw the initial point
                        lastX = stroke.Points[0].X;
                        lastY = stroke.Points[0].Y;

                        // Draw the rest of the points, but ensure we don't draw multiple points
                        //  at the exact same location.  That would shortcut this.
                        for (int j = 1; j < stroke.Points.Length; ++j)
                        {
                            // For example, the points (5,5), (5,5), (7,9) produce "M 5 5 L 7 9",
                            // followed by the closing "M 5 5 Z".
                            if ((stroke.Points[j].X != lastX) || (stroke.Points[j].Y != lastY))
                            {
                                sw.Write(String.Format("L {0} {1} ", stroke.Points[j].X, stroke.Points[j].Y));

                                lastX = stroke.Points[j].X;
                                lastY = stroke.Points[j].Y;
                            }
                        }

                        // Re-draw the initial point to close the shape
                        sw.WriteLine(String.Format("M {0} {1} Z\" fill=\"none\" stroke=\"black\"/>", stroke.Points[0].X, stroke.Points[0].Y));
                    }
                }

                // The root element is closed only after every stroke has been written.
                sw.WriteLine("</svg>");

                sw.Flush();
            }
        }

        public override string GetExportType()
        {
            return "SVG";
        }

        /// <summary>
        /// Searches the list in order and returns the first page whose number matches, or null when
        /// none does.
        /// </summary>
        private Notebook.PageInstance GetPageByNumber(int pageNumber, List<Notebook.PageInstance> pages)
        {
            foreach (Notebook.PageInstance page in pages)
            {
                if (page.PageNumber == pageNumber)
                {
                    return page;
                }
            }

            return null;
        }

        public override void Export(string destinationFilename, ExportData notebookToExport)
        {
            Utilities.Threads.CurrentCultureThreadPool.CultureQueueUserWorkItem(new WaitCallback(delegate(object s)
            {
                string messageID = Guid.NewGuid().ToString();
                DoExportStarted(destinationFilename, notebookToExport, messageID);

                foreach (long pageNumber in notebookToExport.Pagenumbers)
                {
                    // For example, "C:\out\note.svg" and page 3 give "C:\out\note Page 3.svg".
                    string filename = Path.Combine(Path.GetDirectoryName(destinationFilename), Path.GetFileNameWithoutExtension(destinationFilename));
                    filename = filename + " Page " + pageNumber;
                    // Only the notebook's ChangedPages are searched, and the long page number is
                    // narrowed to int for the comparison.
                    var matchingPage = GetPageByNumber((int)pageNumber, notebookToExport.Notebook.ChangedPages);

                    // Each page uses its template's page size for the SVG dimensions, while the
                    // title is the notebook's title on every page.
                    WriteFile(matchingPage.Strokes, filename + Path.GetExtension(destinationFilename), matchingPage.PageTemplate.PageSize.ToSize(), notebookToExport.Notebook.Title);

                    // The progress argument is 0 for every page, unlike the rising counter used by
                    // the AFD exporter.
                    DoExportPageComplete(notebookToExport, GetExportType(), messageID, 0);

                }
                // The finished event fires once, after all requested pages are written.
                DoExportFinished(destinationFilename, notebookToExport, messageID, GetExportType());
            }),
            ThreadPriority.BelowNormal);
        }
    }
}
