/*
 * Links paper replay recording sessions of migrated pens to the notebook pages written during
 * them. DoPaperReplayMigration gathers each pen's sessions through GetPaperReplayList and passes
 * them one by one to MigratePaperReplaySession, advancing the UI progress bar as it goes. For each
 * session, a time window is fixed, pages with strokes inside it are found, and the time-sorted
 * strokes are cut into page transitions. Each transition is added to the recording's page list,
 * and the page gets a media item pointing back at the recording; both tables are then updated.
 * QuerySelectGridFiles builds a recursive file query for grid files.
 */
using System;
using System.Collections.Generic;

using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;
using com.Quabenor.Desktop.Plugins.PenPlugins;

namespace MigrationTool
{
    // This class will Migrate PapperReplay data over to the new data model
    class MigratePaperReplayOLD
    {
        #region Properties

        /// <summary>
        /// UI that receives status text and progress bar updates; it is set once in the
        /// constructor.
        /// </summary>
        private Migration _migrationUI;
        #endregion

        #region Constructor

        public MigratePaperReplayOLD(Migration migrationUI)
        {
            _migrationUI = migrationUI;
        }

        #endregion

        #region Methods
        // Main Entry point for Migration, called By "Migrate" in the UI
        internal void DoPaperReplayMigration(List<long> migratedPens)
        {
            _migrationUI.UpdateProgressBar(0, 1, 0);

            _migrationUI.UpdateStatusMessage(MigrationTool.Properties.Resources.MIGRATIONSTAGE_PAPERREPLAY);

            var psList = GetPaperReplayList(migratedPens);

            _migrationUI.UpdateProgressBar(0, psList.Count, 0);

            // With no sessions this returns before the bar is set to the session and pen total.
            if (psList.Count < 1)
            {
                Logger.LogCategory("!!! No Paper Replay Data found to migrate, skipping", "PR_MIGRATION");
                return;
            }

            // The bar gets one step per session plus one per pen, so the pen loop below brings it
            // to the end; for example, 3 sessions and 2 pens give 5 steps.
            _migrationUI.UpdateProgressBar(0, psList.Count + migratedPens.Count, 0);

            // We are going to update each grid in a paper replay session as were copying this content
            foreach (var session in psList)
            {
                _migrationUI.UpdateProgressBar(null, null, _migrationUI.pbStatus.Value + 1);
                MigratePaperReplaySession(session);
            }

            foreach (var penID in migratedPens)
            {
                _migrationUI.UpdateProgressBar(null, null, _migrationUI.pbStatus.Value + 1);
            }
        }

        /// <summary>
        /// One stroke's time span, tagged with the page and notebook it was written on.
        /// </summary>
        public class StrokeTime
        {
            public UInt64 Start;
            public UInt64 End;
            public Int64 PageID;
            public Int64 NotebookID;

            /// <summary>
            /// Orders by Start only, so strokes from different pages interleave by time once
            /// sorted.
            /// </summary>
            public class StrokeTimeStartComparer : IComparer<StrokeTime>
            {
                public int Compare(StrokeTime x, StrokeTime y)
                {
                    return x.Start.CompareTo(y.Start);
                }
            }
        }
        public class PageTransition : StrokeTime
        {
           
            public UInt64 SessionOffset;
          

        }

        /// <summary>
        /// Collects the strokes of a page that start inside the window [startTime, endTime]; each
        /// one keeps its full End, even past endTime.
        /// </summary>
        public static List<StrokeTime> CreateTimesFromPageModel(PageModel sourcePage, UInt64 startTime, UInt64 endTIme)
        {
            // Skips strokes that start before the window; the skip and the later break both depend
            // on Strokes being ordered by StartTime.
            int i = 0;
            foreach (var stroke in sourcePage.Strokes)
            {
                if (stroke.StartTime >= startTime)
                    break;

                i++;
            }

            // The capacity is an upper bound: every stroke from the first one inside the window to
            // the end of the page.
            List<StrokeTime> valsToSave = new List<StrokeTime>(sourcePage.Strokes.Count - i);

            for (int pos = i; pos < sourcePage.Strokes.Count; pos++)
            {
                // For example, with a window of 100 to 200 and strokes starting at 90, 120 and
                // 210, only the stroke at 120 is kept.
                if (sourcePage.Strokes[pos].StartTime > endTIme)
                    break;

                StrokeTime st = new StrokeTime
                {
                    Start = sourcePage.Strokes[pos].StartTime,
                    End = sourcePage.Strokes[pos].EndTime,
                    PageID = sourcePage.ID,
                    NotebookID = sourcePage.NotebookID.Value
                };
                valsToSave.Add(st);
            }

            return valsToSave;
        }


        /// <summary>
        /// The key is the recording's table key and is used for the media item link; the value is
        /// changed and saved in place.
        /// </summary>
        public static void MigratePaperReplaySession(KeyValuePair<Int64, RecordingsModel> recordingsModel)
        {
            var _recordingsModel = recordingsModel.Value;

            Logger.LogCategory("Processing Session '" + _recordingsModel.RecordingGUID + "' for smartpen " + _recordingsModel.PenID + " ...", "PR_MIGRATION");

            long startTime = _recordingsModel.StartTime;
            long endTime = _recordingsModel.EndTime;

            // Sessions with no start and end time fall back to the time span of their audio clips
            if (_recordingsModel.StartTime == 0 && _recordingsModel.EndTime == 0)
            {
                if (_recordingsModel.AudioClips != null && _recordingsModel.AudioClips.Count > 0)
                {
                    Logger.LogCategory("Session '" + _recordingsModel.RecordingGUID + "' for smartpen " + _recordingsModel.PenID + " had an invalid start and end time (0), using clip time ...", "PR_MIGRATION");
                    // Takes the first clip's start and the last clip's end, so the clips are taken
                    // to be in time order.
                    startTime = (long)_recordingsModel.AudioClips[0].StartTime;
                    endTime = (long)_recordingsModel.AudioClips[_recordingsModel.AudioClips.Count - 1].EndTime;
                }
                else
                {
                    Logger.LogCategory("Session '" + _recordingsModel.RecordingGUID + "' for smartpen " + _recordingsModel.PenID + " had an invalid start and end time (0), Session has no clips to use, skipping...", "PR_MIGRATION");
                    return;
                }
            }

            var nb = NotebookTable.SelectNotebooksByIntersectTime(_recordingsModel.PenID, (ulong)startTime, (ulong)endTime);

            if (!nb.HasData())
            {
                Logger.LogCategory("No Notebooks Found for Session '" + _recordingsModel.RecordingGUID + "' for smartpen " + _recordingsModel.PenID + ",Start time:" + startTime + " end Time:" + endTime + ", skipping...", "PR_MIGRATION");
                return;
            }

            Logger.LogCategory("Found " + nb.Rows.Count + " Notebooks for Session '" + _recordingsModel.RecordingGUID + "' for smartpen " + _recordingsModel.PenID + ", Processing...", "PR_MIGRATION");

            // We need to find associated pages for each notebook and paper replay
            List<PageModel> pages = new List<PageModel>();


            // Pages from every notebook that overlaps the session go into one list, so a session
            // can span notebooks.
            foreach (KeyValuePair<Int64, NotebookModel> nbm in nb.Rows)
            {
                var notebookPages = PageTable.GetPagesForNotebookWithStrokesBetween(nbm.Key, (ulong)startTime, (ulong)endTime);

                if (notebookPages.HasData())
                {
                    pages.AddRange(notebookPages.Rows.Values);
                }
            }

            if (pages.Count < 1)
            {
                Logger.LogCategory("Found NO Pages for Session '" + _recordingsModel.RecordingGUID + "' for smartpen " + _recordingsModel.PenID + ", Skipping...", "PR_MIGRATION");
                return;
            }

            Logger.LogCategory("Found " + pages.Count + " Pages for Session '" + _recordingsModel.RecordingGUID + "' for smartpen " + _recordingsModel.PenID + ", Processing...", "PR_MIGRATION");


            // Create a Pseudo List of stroke times and associated page/notebook.
            List<StrokeTime> strokeTimes = new List<StrokeTime>();
            // Flattens the strokes of all pages into one list so they can be sorted across pages.
            foreach (var page in pages)
            {
                List<StrokeTime> r = CreateTimesFromPageModel(page, (ulong)startTime, (ulong)endTime);
                strokeTimes.AddRange(r);


            }

            // Sort the Stroke times
            strokeTimes.Sort(new StrokeTime.StrokeTimeStartComparer());

            // Create Page Transition Markers
            List<PageTransition> transitions = new List<PageTransition>();

            // Starting at -1 makes the first stroke open a transition, unless a page has ID -1.
            long lastPageID = -1;
            // Holds the previous stroke, whose End closes the open transition when the page
            // changes.
            var lastitem = strokeTimes[0];
            foreach (StrokeTime st in strokeTimes)
            {

                // A new transition opens each time the page differs from the previous stroke's
                // page, and returning to a page opens another. For example, A(0-5), A(6-10),
                // B(11-15), A(16-20) gives A 0-10, B 11-15 and A 16-20.
                if (st.PageID != lastPageID)
                {
                    var trans = new PageTransition
                    {
                        Start = st.Start,
                        End = st.End,
                        PageID = st.PageID,
                        NotebookID = st.NotebookID,
                        SessionOffset = st.Start
                    };

                    if (transitions.Count > 0)
                    {
                        // Closes the previous transition at the end of its last stroke, before the
                        // new one is added.
                        transitions[transitions.Count - 1].End = lastitem.End;   // We must set The End time and this is the earliest we know about this time
                    }

                    transitions.Add(trans);
                    lastPageID = trans.PageID;
                }

                lastitem = st;
            }


            // The Last Page transaction will not have an End Time, so set it to lasItems end time
            if (transitions.Count > 0)
            {
                // No later page change closes the last transition, so it ends with the final
                // stroke.
                transitions[transitions.Count - 1].End = lastitem.End;
            }


            // Each transition is saved to the recording and linked to its page.
            foreach (var ts in transitions)
            {
                Logger.LogCategory("Storing Page Transition entry Session:" + _recordingsModel.RecordingGUID +
                    " STST" + ts.Start +
                    " STEN:" + ts.End +
                    " NB:" + ts.NotebookID +
                    " PG:" + ts.PageID +
                    " SO:"+ts.SessionOffset, "PR_MIGRATION");

                // Save The new Page Mappings to Recordings
                if (!_recordingsModel.ContainsPage(ts.PageID, (Int64)ts.SessionOffset))
                {
                    // Recordings without pages get an empty list before the first add.
                    if (_recordingsModel.Pages == null)
                    {
                        _recordingsModel.Pages = new List<RecordingsModel.RecordingNotebookPage>();
                    }

                    var newpg = new RecordingsModel.RecordingNotebookPage(ts.NotebookID, ts.PageID, false)
                    {
                        SessionOffset = (Int64)ts.SessionOffset,
                        StrokeEndTime = ts.End,
                        StrokeStartTime = ts.Start,
                    };

                    // A second check, by page ID and stroke start, guards against a duplicate that
                    // ContainsPage did not catch.
                    if (_recordingsModel.Pages.Find((tofind) => { return tofind.PageID == ts.PageID && tofind.StrokeStartTime == ts.Start; }) == null)
                        _recordingsModel.Pages.Add(newpg);
                }


                // Finally Link the Page
                var pgu = PageTable.GetPage(ts.NotebookID, ts.PageID);
                if (pgu.MediaItems == null)
                {
                    pgu.MediaItems = new List<MediaItem>();
                }

                // The link is keyed by the paper replay plugin and the recording's table key, so
                // every transition of a session adds the same item to its page.
                var mi = new MediaItem(PaperReplayPlugin.UniqueIdentifier, recordingsModel.Key);
                // The item is added only if Contains does not find an equal one, so a page visited
                // twice is linked once.
                if (!pgu.MediaItems.Contains(mi))
                {
                    pgu.MediaItems.Add(mi);

                    // The page is written back only when a link was added.
                    PageTable.CreateInstance().UpdateItem(pgu);
                }
                // The recording is written once per transition, whether or not a page was added.
                RecordingsTable.CreateInstance().UpdateItem(_recordingsModel);

            }
        }


        /// <summary>
        /// Returns every recording of the given pens, keyed by recording key; pens with no
        /// recordings are logged and skipped.
        /// </summary>
        public static IDictionary<Int64,RecordingsModel> GetPaperReplayList(List<long> migratedPens)
        {
            var rTable = RecordingsTable.CreateInstance();

           var allModels = new Dictionary<Int64,RecordingsModel>();

            foreach (var penId in migratedPens)
            {
                
                RecordingsTable.QuerySelectRecordingsByPenID query = new RecordingsTable.QuerySelectRecordingsByPenID(penId);
                var penRecordings = rTable.ExecuteQuery(query);

                if (!penRecordings.HasData())
                {
                    Logger.LogCategory("No Sessions Found for smartpen " + penId + ", skipping...", "PR_MIGRATION");
                    continue;
                }

                Logger.LogCategory("Found " + penRecordings.Rows.Count + " Sessions for smartpen " + penId + ", Processing...", "PR_MIGRATION");

                foreach (var r in penRecordings.Rows)
                {
                    // Add throws if the same key comes up twice, for example when a pen ID is
                    // listed twice.
                    allModels.Add(r.Key, r.Value);
                }
            }

            return allModels;        
        }



        /// <summary>
        /// File query that finds "*.Grid" files below a path.
        /// </summary>
        public class QuerySelectGridFiles : FileReferenceQuery
        {
            public QuerySelectGridFiles(string pathToSearch)
                : base(pathToSearch)
            {
                // Searches subfolders (Recursive); IncludeRootFolder is set to false.
                FileQueryFilterItem filter = new FileQueryFilterItem
                {
                    FilenameWildcard = "*.Grid",
                    Recursive = true,
                    IncludeRootFolder = false
                };

                BuildSimpleQuery(filter);
            }
        }

        #endregion
    }
}
