using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;
using com.Quabenor.Desktop.Database.Engine.TableManagers;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Plugins.PenPlugins;
using MigrationTool.PaperReplay;

namespace MigrationTool
{
	/// <summary>
	/// This MigrationStage class will iterate over all pens, and migrate Paper Replay
	/// data from 1.7 and Olive Notes to 2.0-style Paper Replay sessions.  The linkage between a page
	/// in a notebook and its Paper Replay/Media information will be done after the notebook migration stage
    /// and after that, the Paper Replay/Media migration stage.  That would connect pages and their grid files
    /// with their Paper Replay/Media files.  It is possible that the media file may disappear after that.
    /// In that case, during the desktop stage, after the sync is complete, we will need to get rid of references
    /// to the missing Paper Replay/Media sessions as display issues may occur if there is a reference to a missing
    /// file somewhere.
	/// </summary>
	internal class MigratePaperReplay
	{
        // Private member variables
        private Migration _migrationUI;
		
		/// <summary>
		/// Default constructor
		/// </summary>
        public MigratePaperReplay(Migration migrationUI)
        {
            this._migrationUI = migrationUI;
        }

        /// <summary>
        /// The do paper replay migration.
        /// </summary>
        /// <param name="migratedPens">
        /// The migrated pens.
        /// </param>
        internal void DoPaperReplayMigration(List<long> migratedPens)
        {
            _migrationUI.UpdateProgressBar(0, 1, 0);
            _migrationUI.UpdateStatusMessage(Properties.Resources.MIGRATIONSTAGE_PAPERREPLAY);
            PaperReplayMigrator migrator = new PaperReplayMigrator(_migrationUI, migratedPens.Count);
            foreach (long penID in migratedPens)
            {
                migrator.Migrate(penID);
            }
        }

        public class QuerySelectGridFiles : FileReferenceQuery
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="QuerySelectGridFiles"/> class.
            /// Creates a filter that will search for Grid files BaseFileModels
            /// </summary>
            /// <param name="pathToSearch">Path to the folder to search</param>
            public QuerySelectGridFiles(string pathToSearch)
                : base(pathToSearch)
            {
                FileQueryFilterItem wildcard = new FileQueryFilterItem();
                wildcard.FilenameWildcard = "*.Grid";
                wildcard.Recursive = true;
                wildcard.IncludeRootFolder = false;
                base.BuildSimpleQuery(wildcard);
            }
        }        

        /// <summary>
        /// Table manager for selecting and parsing grid files
        /// </summary>
        public class PaperReplayMigrator : FileReferenceTableManager<BaseFileModel>
        {
            // Private member variables
            private Migration _migrationUI;
            private int penCount;

            internal List<GridFile> GetGrids(string pathToSearch)
            {
                QuerySelectGridFiles query = new QuerySelectGridFiles(pathToSearch);
                ResultSet<BaseFileModel> results = this.ExecuteQuery(query);
                GridFileParser parser = new GridFileParser();
                
                if (results != null)
                {
                    // Parse the found files
                    List<GridFile> gridfiles = new List<GridFile>(results.Rows.Count);
                    foreach (KeyValuePair<long, BaseFileModel> pair in results.Rows)
                    {
                        GridFile grid = parser.ReadGridFile(pair.Value.ModelFullPath);
                        gridfiles.Add(grid);
                    }

                    return gridfiles;
                }

                return null;
            }

            /// <summary>
            /// Default constructor
            /// </summary>
            public PaperReplayMigrator(Migration migrationUI, int numPens)
                : base()
            {
                this._migrationUI = migrationUI;
                _migrationUI.UpdateProgressBar(0, numPens*100, 0);
            }

            private static int MAX_ERROR = 1000; // this is in MS, not ticks

            private long CalculateMinTime(IStroke stroke, GridFile grid, int pageOffsetX, int pageOffsetY)
            {
                long min_time = GridFile.CLEARED_GRID;
                long forward_count = 0;
                // find any grid point
                foreach (Point p in stroke.Points)
                {
                    try
                    {
                        Point gridpoint = new Point(p.X + pageOffsetX, p.Y + pageOffsetY);
                        int gridtime = grid.GetGridTime(gridpoint);
                        if (gridtime != GridFile.CLEARED_GRID)
                        {
                            min_time = gridtime;
                            break; // we found a grid point
                        }
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                    forward_count++;
                }
                
                if (min_time == GridFile.CLEARED_GRID ||
                    min_time == GridFile.UNWRITTEN_GRID)
                    return min_time;
                
                foreach (Point p in stroke.Points)
                {
                    Point gridpoint = new Point (p.X + pageOffsetX, p.Y + pageOffsetY);
                    try
                    {
                        grid.ClearGridTime(gridpoint);
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }
                min_time = min_time * GridFile.CELL_MS_MULTIPLIER - forward_count * 1000 / 75;
                return min_time;
            }

            public static String PAtoGridFileName(UInt64 pa)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("PA-0.");
                sb.Append((pa >> 40) & 0x0FFF);
                sb.Append(".");
                sb.Append((pa >> 24) & 0xFFFF);
                sb.Append(".");
                sb.Append((pa >> 12) & 0xFFF);
                sb.Append(".");
                sb.Append((pa) & 0xFFF);
                sb.Append(".grid");
                return sb.ToString();
            }

            // Migrate strokes and media files
            public void Migrate(long penID)
            {
                int strokeCountPR = 0;
                int annotationCountPR = 0;
                int regularCount = 0;
                int extrapolatedCount = 0;
                int pauseCount = 0;

                // Get the smartpen
                PenModel pen = PenTable.CreateInstance().GetRow(penID);
                Logger.LogCategory("Migrating annotations for smartpen " + pen.SerialNumber + " ...", "PR_MIGRATION");

                // Get the path to the notebooks
                string notebookPath = MigrationDefinitions.SourceLibraryLocation;
                notebookPath = Path.Combine(notebookPath, pen.SerialNumber);

                // For reading grid files
                GridFileParser parser = new GridFileParser();

                // Get the notebooks and recordings
                ResultSet<NotebookModel> notebooks = NotebookTable.SelectAllNotebooks(penID);
                RecordingsTable rt = RecordingsTable.CreateInstance();
                RecordingsTable.QuerySelectRecordingsByPenID query = new RecordingsTable.QuerySelectRecordingsByPenID(penID);
                ResultSet < RecordingsModel> recordings = rt.ExecuteQuery(query);

                Logger.LogCategory("Indexing all " + notebooks.Rows.Count + " notebooks and " + recordings.Rows.Count + " recordings...", "PR_MIGRATION");
                // Array with one entree for each recording; holds the start time, AP # and page of all the strokes.
                // Each stroke contains its absolute session time (recordings time = absolute session time + recording offset for that recording)
                // This number is NOT relative by page, so if you go to another page it DOES NOT start at 0.
                List<StrokeTime>[] sessionIndexer = new List<StrokeTime>[recordings.Rows.Count];
                for (int i = 0; i < sessionIndexer.Length; i++)
                {
                    sessionIndexer[i] = new List<StrokeTime>();
                }
                PageTable pt = PageTable.CreateInstance();

                int count2 = 0;
                // For every notebook, find its grid files and store their start time in a dictionary.
                foreach (KeyValuePair<long, NotebookModel> pair in notebooks.Rows)
                {
                    string path2 = Path.Combine(notebookPath, pair.Value.GUID + "_" + pair.Value.NotebookFirstTransferTime);
                    if (!Directory.Exists(path2))
                    {
                        path2 = Path.Combine(notebookPath, pair.Value.GUID + "_" + 0);
                        if (!Directory.Exists(path2))
                        {
                            path2 = Path.Combine(notebookPath, pair.Value.GUID);
                        }
                    }
                    path2 = Path.Combine(path2, "grids");
                    
                    // get pages and search for grid files
                    for (int pageNum = 1; pageNum <= pair.Value.TotalPages; ++pageNum)
                    {
                        PageModel pageModel = PageTable.GetPageByPageNumber(pair.Value.ID, pageNum);
                        if (pageModel != null)
                        {
                            // Open the grid file
                            String gridFilename = Path.Combine(path2, PAtoGridFileName(pageModel.EvmetixPageAddress));
                            GridFile grid = null;
                            try
                            {
                                grid = parser.ReadGridFile(gridFilename);
                            }
                            catch (Exception)
                            {
                                // ignored
                            }

                            long ApOffset = 0;
                            long nextMinTime = 0;
                            if (pageModel.Strokes != null)
                            {
                                foreach (IStroke s in pageModel.Strokes)
                                {
                                    bool wasGridFileMapSuccess = false;
                                    regularCount++;
                                    long minTime = (long)s.StartTime;
                                    // Put the strokes time at grid file creation time
                                    if (grid != null)
                                    {
                                        long gridTime = CalculateMinTime(s, grid, (int) pageModel.EvmetixPageOffset.X, (int) pageModel.EvmetixPageOffset.Y);
                                        if (gridTime == GridFile.CLEARED_GRID)
                                        {
                                            extrapolatedCount++;
                                            minTime = (long)s.StartTime + ApOffset;
                                        }
                                        else if (gridTime == GridFile.UNWRITTEN_GRID)
                                        {
                                            // ignored, use original start time
                                        }
                                        else
                                        {
                                            minTime = gridTime + grid.CreationTime;
                                            wasGridFileMapSuccess = true;
                                        }
                                    }

                                    // Convert ap to session time
                                    long ap2sessionTimeDelta = minTime - (long)s.StartTime;
                                    ApOffset = ap2sessionTimeDelta;
                                    
                                    if (wasGridFileMapSuccess)
                                    {
                                        if ((long)s.StartTime < nextMinTime)
                                        {
                                            ap2sessionTimeDelta = minTime - nextMinTime;
                                        }
                                        bool isAnnotation = false;
                                        if (ap2sessionTimeDelta < -MAX_ERROR)
                                        {
                                            annotationCountPR++;
                                            isAnnotation = true;
                                        }

                                        StrokeTime strokeTime = new StrokeTime();
                                        strokeTime.Start = s.StartTime;
                                        strokeTime.End = s.EndTime;
                                        strokeTime.PageID = pageModel.ID;
                                        strokeTime.NotebookID = (long) pageModel.NotebookID;
                                        // s.startTime is the time (in ticks) of the recording (absolute)
                                        strokeTime.SessionOffset = (ulong)(minTime);
                                        strokeTime.isAnnotation = isAnnotation;
                                        nextMinTime = (long)s.EndTime;
                                    
                                        // Determine to which recording this page belongs
                                        int recCount = 0;
                                        foreach (KeyValuePair<long, RecordingsModel> pair2 in recordings.Rows)
                                        {
                                            if (strokeTime.SessionOffset  >= (ulong)pair2.Value.StartTime  &&  strokeTime.SessionOffset + (strokeTime.End-strokeTime.Start) <= (ulong) pair2.Value.EndTime)
                                            {
                                                bool inAudioPause = false;
                                                ulong prevEnd = 0x7FFFFFFFFFFFFFFF;
                                                // Ignore strokes that fall into a pause between audio clips.
                                                foreach (RecordingsModel.AudioClip a in pair2.Value.AudioClips)
                                                {
                                                    {
                                                        if (strokeTime.SessionOffset > prevEnd && strokeTime.SessionOffset < (ulong)a.StartTime)
                                                        {
                                                            inAudioPause = true;
                                                            pauseCount++;
                                                        }
                                                        prevEnd = (ulong)a.EndTime;
                                                    }
                                                }

                                                if (inAudioPause == false)
                                                {
                                                    sessionIndexer[recCount].Add(strokeTime);
                                                    strokeCountPR++;
                                                }
                                                break;
                                            }
                                            recCount++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    _migrationUI.UpdateProgressBar(null, null, penCount*100 + 50*count2/notebooks.Rows.Count); // 50%
                    count2++;
                }
                Logger.LogCategory("Done indexing pages. Stroke Count PR: " + (strokeCountPR - annotationCountPR) +
                                   " Annotations: " + annotationCountPR + " Regular: " + (regularCount - strokeCountPR) + " Extrapolated: " + extrapolatedCount + " Pauses: " + pauseCount, "PR_MIGRATION");
                // So far, all strokes have been sorted by page. With a list
                // of {Notebook;Page;Stroke;isAnnotation} entries we can now create the proper record/book/page links.
                int count1 = 0;
                foreach (KeyValuePair<long, RecordingsModel> pair in recordings.Rows)
                {
                    Logger.LogCategory("--- Iterating over recording: " + pair.Value.RecordingGUID + " ---", "PR_MIGRATION");
                    List<StrokeTime> ar = sessionIndexer[count1];
                    ar.Sort(new StrokeTime.StrokeTimeStartComparer());

					List<PageTransition> pageTransitions = new List<PageTransition>();
                    // re-structure the data when the page was changed or we went from an 
                    // annotation to a notebook-strokes
                    long curPage = -1;
                    bool curIsAnnotation = false;
                    StrokeTime lastTime = null;
                    long curSessionDelta = Int32.MinValue;
					if (ar.Count > 0)
					{
						lastTime = ar[0];
                        foreach (StrokeTime x in ar)
                        {
                            long tmpSessionDelta = (long) (x.SessionOffset - x.Start);
                            // Strokes whose error is too big are skipped; a new page transition starts
                            // when the page, the annotation state or the session delta changes.
                            if (tmpSessionDelta < MAX_ERROR)
                            { 
                                if (x.PageID != curPage || x.isAnnotation != curIsAnnotation || Math.Abs(tmpSessionDelta - curSessionDelta) > MAX_ERROR)
                                {
                                    PageTransition pt2 = new PageTransition();
                                    pt2.Start = x.Start;
                                    pt2.End = x.End;
                                    pt2.PageID = x.PageID;
                                    pt2.NotebookID = x.NotebookID;
                                    pt2.SessionOffset = x.SessionOffset;
                                    pt2.isAnnotation = x.isAnnotation;

                                    if (pageTransitions.Count > 0)
                                    {
                                        pageTransitions[pageTransitions.Count -1].End = lastTime.End;
                                    }
                                    pageTransitions.Add(pt2);
                                    curPage = pt2.PageID;
                                    curIsAnnotation = x.isAnnotation;
                                }
                                lastTime = x;
                                curSessionDelta = tmpSessionDelta;
                            }
                        }
					}
					// set the end of the last transition
					if (pageTransitions.Count > 0 && lastTime != null)
					{
						pageTransitions[pageTransitions.Count - 1].End = lastTime.End;
					}
					// write the AFD files and pen, book and page links
                    foreach (PageTransition transition in pageTransitions)
                    {
                        Logger.LogCategory("Storing Page Transition entry Session:" + pair.Value.RecordingGUID + " STST:" + transition.Start + " STEN:" + transition.End + " NB:" + transition.NotebookID + " PG:" + transition.PageID + " SO:" + transition.SessionOffset + " SD: " + ((long)(transition.SessionOffset - transition.Start)).ToString() + " AN:" + transition.isAnnotation, "PR_MIGRATION");
                        // ignore duplicates
                        if (!pair.Value.ContainsPage(transition.PageID, (long)transition.SessionOffset))
                        {
                            if (pair.Value.Pages == null)
                            {
                                pair.Value.Pages = new List<RecordingsModel.RecordingNotebookPage>();
                            }
                            RecordingsModel.RecordingNotebookPage p = new RecordingsModel.RecordingNotebookPage(transition.NotebookID, transition.PageID, transition.isAnnotation);
                            p.SessionOffset = (long)transition.SessionOffset;
                            p.StrokeEndTime = transition.End;
                            p.StrokeStartTime = transition.Start;
                            List<RecordingsModel.RecordingNotebookPage> pagelist = pair.Value.Pages;
                            if (pagelist.Find(delegate(RecordingsModel.RecordingNotebookPage tofind)
                            {
                                return tofind.PageID == transition.PageID && tofind.StrokeStartTime == transition.Start;
                            }) == null)
                            {
                                pair.Value.Pages.Add(p);
                            }
                        }
                        PageModel pag = PageTable.GetPage(transition.NotebookID, transition.PageID);
                        if (pag.MediaItems == null)
                        {
                            pag.MediaItems = new List<MediaItem>();
                        }
                        MediaItem m = new MediaItem(PaperReplayPlugin.UniqueIdentifier, pair.Key);
                        if (!pag.MediaItems.Contains(m))
                        {
                            pag.MediaItems.Add(m);
                            PageTable.CreateInstance().UpdateItem(pag);
                        }
                        RecordingsTable.CreateInstance().UpdateItem(pair.Value);
                    }
                    _migrationUI.UpdateProgressBar(null, null, penCount*100 + 50 + 50*count1/recordings.Rows.Count); // 50%
					count1++;
                }
                penCount++;
            }
       }

        /// <summary>
        /// Used for ordering the session indexer rows
        /// </summary>
        public class StrokeTime
        {
            public ulong Start;
            public ulong End;

            public long PageID;
            public long NotebookID;
            public ulong SessionOffset;
            public bool isAnnotation ;
            /// <summary>
            /// Compares the start times of two stroke times.
            /// </summary>
            public class StrokeTimeStartComparer : IComparer<StrokeTime>
            {
                /// <summary>
                /// Compares the start times of two stroke times.
                /// </summary>
                /// <param name="x">First stroke time.</param>
                /// <param name="y">Second stroke time.</param>
                /// <returns> A signed integer that indicates the relative values of x and y. </returns>
                public int Compare(StrokeTime x, StrokeTime y)
                {
                    return x.Start.CompareTo(y.Start);
                }
            }
        }

        public class PageTransition : StrokeTime
        {
        }
	}
}
