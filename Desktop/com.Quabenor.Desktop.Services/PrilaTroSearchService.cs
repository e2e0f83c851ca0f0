/*
 * Runs two background jobs over handwritten notebook pages: building ink search indexes from a
 * queue table, and searching those indexes for a text term. InitializeService subscribes to page
 * and queue table updates. Modified pages with a non-zero rotation add queue rows, and created
 * queue rows start ProcessSearchTableItems, which runs one SearchIndexWorker on the thread pool
 * under a lock until the queue is empty. Search queues a SearchSearcherWorker that walks the
 * chosen notebooks' index files and raises found, progress and completion callbacks, which the
 * service forwards to its static events. A static monitor allows one search at a time; Search
 * takes it and the completion callback releases it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using com.Quabenor.Desktop.Database.Engine.TableManagers.Core;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Engine.TableManagers;
using System.IO;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Utilities.FileSystem;
using com.Quabenor.Desktop.Plugins.DesktopPlugins;

namespace com.Quabenor.Desktop.Services
{
    public class PrilaTroSearchService
    {
        /// <summary>
        /// Log category for the service's static methods and for SearchSearcherWorker, which
        /// declares no category of its own; SearchIndexWorker declares its own.
        /// </summary>
        private const string LoggerCategory = "VOSearchService";

        /// <summary>
        /// Held for the whole life of a search: it is taken with TryEnter inside the queued work
        /// item in Search and released in SearcherWorkerSearchCompleted, so a second search started
        /// meanwhile is dropped rather than queued.
        /// </summary>
        private static object _searchlock = new object();
        /// <summary>
        /// Serializes indexing work items so only one SearchIndexWorker runs CreateIndexes at a
        /// time; a second queued item waits here until the first finishes.
        /// </summary>
        private static readonly object _searchIndexLock = new object();
        /// <summary>
        /// Set inside the locked block and cleared after CreateIndexes returns;
        /// ProcessSearchTableItems reads it to avoid queuing more work while indexing runs.
        /// </summary>
        private static SearchIndexWorker _searchIndexWorker;
        /// <summary>
        /// Queue priority given to the entries that PageTable_TableAfterUpdate creates for modified
        /// rotated pages.
        /// </summary>
        public static int Rotatepriority = 50;

        public delegate void ProgressChangedEvent(ProgressChangedEventArgs args);

        /// <summary>
        /// Drains the search index queue by repeatedly fetching the quick-search entries, indexing
        /// each page and marking the queue rows it covered for deletion, until a fetch returns
        /// nothing or the indexer reports that it cannot index.
        /// </summary>
        public class SearchIndexWorker
        {
            private const string LoggerCategory = "VOSearchWorker";
            /// <summary>
            /// Set by RestartIndexor and checked after each indexed page; when true, the rest of
            /// the current batch is abandoned and the queue is fetched again.
            /// </summary>
            private bool _restartIndexor;

            public void RestartIndexor()
            {
                _restartIndexor = true;
            }

            public event ProgressChangedEvent ProgressChanged;

            /// <summary>
            /// Raises ProgressChanged on a thread pool item so slow listeners cannot stall the
            /// indexing loop; the handler is copied first so an unsubscribe between the test and
            /// the call cannot cause a null call.
            /// </summary>
            private void DoProgressChanged(int items, int position)
            {
                ProgressChangedEvent handler = ProgressChanged;
                if (handler != null) {
                    ProgressChangedEventArgs args = new ProgressChangedEventArgs(items, position);
                    Utilities.Threads.CurrentCultureThreadPool.CultureQueueUserWorkItem(delegate {
                        handler(args);
                    });
                }
            }

            public void CreateIndexes()
            {
                // Each pass of the outer loop takes a fresh snapshot of the queue, so rows added
                // while a batch runs are picked up on the next pass.
                while (true) {
                    ICollection<SearchIndexQueueModel> QuickSearchList = SearchIndexQueueTable.GetQuickSearches();
                    if (QuickSearchList.Count <= 0) {
                        break;
                    }
                    Logger.LogCategory("Found " + QuickSearchList.Count + " Search Items to process.", LoggerCategory);
                    // The batch is copied into an array and walked by position, which also gives
                    // the total used for progress reports.
                    SearchIndexQueueModel[] ItemsToProcess = new SearchIndexQueueModel[QuickSearchList.Count];
                    QuickSearchList.CopyTo(ItemsToProcess, 0);
                    // A new indexer is made for each pass; if its engine is not ready, the whole
                    // loop stops and the remaining queue rows are left in place.
                    PrilaTroIndexorPlugin indexor = new PrilaTroIndexorPlugin();
                    if (!indexor.CanIndex()) {
                        Logger.LogCategory("Unable to index because engine not intialized,aborting", LoggerCategory);
                        break;
                    }
                    Logger.LogCategory("Indexing using culture '" + indexor.GetCultureUsed() + "'.", LoggerCategory);

                    for (int i = 0; i < ItemsToProcess.Length; i++) {
                        // Progress is reported before each page, so for a batch of 4 listeners see
                        // positions 0 to 3 with a total of 4, then 0 of 0 when the batch ends.
                        DoProgressChanged(ItemsToProcess.Length, i);
                        PageModel page = PageTable.GetPage(ItemsToProcess[i].NotebookID, ItemsToProcess[i].PageID);
                        // A queue row that points at a page that cannot be found is flagged
                        // IsDeleting and written back; the restart flag is not checked on this
                        // path.
                        if (page == null) {
                            Logger.LogCategory("Unable to locate page " + ItemsToProcess[i].PageID + " for notebook " + ItemsToProcess[i].NotebookID + " for search indexing, removing and skipping.", LoggerCategory);
                            SearchIndexQueueModel missingPageEntry = ItemsToProcess[i];
                            missingPageEntry.IsDeleting = true;
                            SearchIndexQueueTable.CreateInstance().UpdateItem(missingPageEntry);
                        } else {
                            // The index file name is built from the pages folder, notebook ID,
                            // page ID and rotation, the same form that SearchPage later parses
                            // with GetVOFileInformation.
                            string FileName = Paths.GetVOFileName(System.IO.Path.Combine(Paths.GetFolder(Paths.SpecialFolder.LSDesktopDataFiles), "Pages"), page.NotebookID.Value, page.ID, page.Rotation);
                            indexor.IndexPage(FileName, page.Strokes, ItemsToProcess[i].Searchlevel);
                            // After indexing, every pending row for this page whose search level
                            // is lower than or equal to the processed level is flagged for
                            // deletion in one batch update; rows at a higher level stay queued.
                            ResultSet<SearchIndexQueueModel> RemainingItems = SearchIndexQueueTable.GetPendingIndexEntriesForPage(ItemsToProcess[i].PageID);
                            if (RemainingItems.HasData()) {
                                List<SearchIndexQueueModel> DeleteItems = new List<SearchIndexQueueModel>();
                                foreach (SearchIndexQueueModel ToDelete in RemainingItems.Rows.Values) {
                                    if (ToDelete.Searchlevel <= ItemsToProcess[i].Searchlevel) {
                                        ToDelete.IsDeleting = true;
                                        DeleteItems.Add(ToDelete);
                                    }
                                }
                                SearchIndexQueueTable.CreateInstance().UpdateItems(DeleteItems);
                            }
                            // Clearing the flag before breaking lets the next pass of the outer
                            // loop run the whole fresh batch normally.
                            if (_restartIndexor) {
                                _restartIndexor = false;
                                break;
                            }
                        }
                    }
                    // Zero of zero tells listeners that the batch has ended.
                    DoProgressChanged(0, 0);
                }
                Logger.LogCategory("Indexing complete. No more entries found. Shutting down service", LoggerCategory);
            }
        }

        /// <summary>
        /// Hooks both table update events before the first processing pass, so queue rows created
        /// from then on also start indexing, and rows already queued are handled by the initial
        /// pass.
        /// </summary>
        public static void InitializeService(Form interfaceSyncForm)
        {
            Logger.LogCategory("Service Initialized", LoggerCategory);
            PageTable.CreateInstance().TableAfterUpdate += new TableAfterUpdateEvent<PageModel>(PageTable_TableAfterUpdate);
            SearchIndexQueueTable.CreateInstance().TableAfterUpdate += new TableAfterUpdateEvent<SearchIndexQueueModel>(PrilaTroSearchIndex_TableAfterUpdate);
            ProcessSearchTableItems(false);
        }

        /// <summary>
        /// Turns page updates into index queue rows. Only pages reported as Modified with a
        /// non-zero rotation qualify, and each one gets Maximum search level and Rotatepriority.
        /// Rows are gathered by their new ID and written in one UpdateItems call, which is made
        /// even when no page qualifies.
        /// </summary>
        private static void PageTable_TableAfterUpdate(AfterUpdateEventArguments<PageModel> updateArguments)
        {
            Dictionary<long, SearchIndexQueueModel> updatedItems = new Dictionary<long, SearchIndexQueueModel>();
            foreach (var pageUpdated in updateArguments.ModelsUpdated) {
                if (pageUpdated.Value.LastUpdateAction == Database.Engine.Models.UpdateActionPerformed.Modified && pageUpdated.Value.Rotation != 0) {
                    SearchIndexQueueModel newForSearch = SearchIndexQueueTable.CreateInstance().CreateRow();
                    newForSearch.PageID = pageUpdated.Key;
                    newForSearch.NotebookID = pageUpdated.Value.NotebookID.Value;
                    newForSearch.Priority = Rotatepriority;
                    newForSearch.RTCTimeOfPage = pageUpdated.Value.StrokeEndTime;
                    newForSearch.Searchlevel = Database.Models.SearchIndexQueueModel.SearchLevel.Maximum;
                    updatedItems.Add(newForSearch.ID, newForSearch);
                }
            }
            SearchIndexQueueTable.CreateInstance().UpdateItems(updatedItems);
        }

        /// <summary>
        /// Returns at once if a worker currently exists; that worker's outer loop refetches the
        /// queue, so new rows are still reached. Otherwise it queues a below-normal-priority thread
        /// pool item that creates the worker under _searchIndexLock, runs it to completion and then
        /// detaches and clears it.
        /// </summary>
        private static void ProcessSearchTableItems(bool restart)
        {
            if (_searchIndexWorker != null)
                return;
            Logger.LogCategory("Beginning search indexing", LoggerCategory);
            Utilities.Threads.CurrentCultureThreadPool.CultureQueueUserWorkItem((_) =>
            {
                lock (_searchIndexLock) {
                    _searchIndexWorker = new SearchIndexWorker();
                    _searchIndexWorker.ProgressChanged += _searchIndexWorker_ProgressChanged;
                    _searchIndexWorker.CreateIndexes();
                    _searchIndexWorker.ProgressChanged -= _searchIndexWorker_ProgressChanged;
                    _searchIndexWorker = null;
                }
            }, System.Threading.ThreadPriority.BelowNormal);
        }

        /// <summary>
        /// Forwards indexing progress to IndexProgressChanged, which takes a second thread pool hop
        /// in DoIndexProgressChanged.
        /// </summary>
        private static void _searchIndexWorker_ProgressChanged(ProgressChangedEventArgs args)
        {
            DoIndexProgressChanged(args.SearchItems, args.CurrentItem);
        }

        /// <summary>
        /// Starts processing only when at least one row in the update batch was Created; a batch
        /// holding only other actions does not start a worker.
        /// </summary>
        private static void PrilaTroSearchIndex_TableAfterUpdate(AfterUpdateEventArguments<SearchIndexQueueModel> updateArguments)
        {
            bool HandleInserts = false;
            foreach (var updatedItem in updateArguments.ModelsUpdated) {
                if (updatedItem.Value.LastUpdateAction == Database.Engine.Models.UpdateActionPerformed.Created) {
                    HandleInserts = true;
                    break;
                }
            }
            if (HandleInserts)
                ProcessSearchTableItems(true);
        }

        /// <summary>
        /// Begins a VO Search with the given search term. Services will fire off appropriate events
        /// to process search results.
        /// </summary>
        /// <param name="searchTerm"></param>
        public static void Search(string searchTerm, bool WholeWordSearch, long[] notebookIDS, long currentPenID, bool reportLinkedPages)
        {
            // An empty or null term throws on the caller's thread before any work is queued;
            // everything after runs on the thread pool, so later exceptions do not reach the
            // caller.
            if (string.IsNullOrEmpty(searchTerm)) {
                throw new ArgumentNullException("searchTerm");
            }
            Utilities.Threads.CurrentCultureThreadPool.CultureQueueUserWorkItem((_) =>
            {
                // TryEnter does not wait: if another search holds the lock, this request is logged
                // and dropped.
                if (false == System.Threading.Monitor.TryEnter(_searchlock)) {
                    Logger.LogCategory("Search in progress and another search attempted. Second search ignored.", LoggerCategory);
                    return;
                }
                SearchSearcherWorker worker;
                // If the worker cannot be built, the lock is released here because no completion
                // callback will fire to release it; the exception is then rethrown on the pool
                // thread. The threshold of 80 becomes 0.8 inside the worker.
                try {
                    worker = new SearchSearcherWorker(searchTerm, notebookIDS, WholeWordSearch, 80, currentPenID, reportLinkedPages);
                } catch {
                    System.Threading.Monitor.Exit(_searchlock);
                    throw;
                }
                // Worker.Search raises completion from its finally block on this same thread, so
                // the Monitor.Exit in SearcherWorkerSearchCompleted runs on the thread that
                // entered the lock, as Monitor requires.
                worker.SearchCompleted += SearcherWorkerSearchCompleted;
                worker.SearchProgress += SearcherWorkerSearchProgress;
                worker.SearchStarted += SearcherWorkerSearchStarted;
                worker.SearchItemFound += SearcherWorkerSearchItemFound;

                worker.Search();

                worker.SearchItemFound -= SearcherWorkerSearchItemFound;
                worker.SearchStarted -= SearcherWorkerSearchStarted;
                worker.SearchCompleted -= SearcherWorkerSearchCompleted;
                worker.SearchProgress -= SearcherWorkerSearchProgress;
            });
        }

        private static void SearcherWorkerSearchItemFound(long notebookID, long pageID, int[] startStroke, int[] endStroke)
        {
            DoSearchItemFound(notebookID, pageID, startStroke, endStroke);
        }

        private static void SearcherWorkerSearchStarted(string searchTerm)
        {
            DoSearchStarted(searchTerm);
        }

        /// <summary>
        /// Passes back whatever DoSearchProgressChanged returns, which is true in every path shown.
        /// </summary>
        private static bool SearcherWorkerSearchProgress(int totalItemsToSearch, int currentItem)
        {
            return DoSearchProgressChanged(totalItemsToSearch, currentItem);
        }

        /// <summary>
        /// The lock is released only after the SearchCompleted handlers return, so the search
        /// counts as running until then.
        /// </summary>
        private static void SearcherWorkerSearchCompleted(int hits)
        {
            DoSearchCompleted(hits);
            System.Threading.Monitor.Exit(_searchlock);
        }

        /// <summary>
        /// IndexProgressChanged and SearchProgressChanged are raised on thread pool items, while
        /// the other three events are raised synchronously on the search thread.
        /// </summary>
        public static event ProgressChangedEvent IndexProgressChanged;
        public static event ProgressChangedEvent SearchProgressChanged;
        public static event SearchSearcherWorker.SearchCompletedEvent SearchCompleted;
        public static event SearchSearcherWorker.SearchStartedEvent SearchStarted;
        public static event SearchSearcherWorker.SearchItemFoundEvent SearchItemFound;

        /// <summary>
        /// The handler is copied before it is tested so an unsubscribe on another thread between
        /// the test and the call cannot cause a null call; the other raise methods follow the same
        /// pattern.
        /// </summary>
        protected static void DoSearchItemFound(long notebookID, long pageID, int[] startStroke, int[] endStroke)
        {
            SearchSearcherWorker.SearchItemFoundEvent handler = SearchItemFound;
            if (handler != null)
                handler(notebookID, pageID, startStroke, endStroke);
        }

        protected static void DoSearchCompleted(int hits)
        {
            SearchSearcherWorker.SearchCompletedEvent handler = SearchCompleted;
            if (handler != null)
                handler(hits);
        }

        protected static void DoSearchStarted(string term)
        {
            SearchSearcherWorker.SearchStartedEvent handler = SearchStarted;
            if (handler != null)
                handler(term);
        }

        protected static void DoIndexProgressChanged(int items, int position)
        {
            ProgressChangedEvent handler = IndexProgressChanged;

            if (handler != null) {
                ProgressChangedEventArgs args = new ProgressChangedEventArgs(items, position);
                Utilities.Threads.CurrentCultureThreadPool.CultureQueueUserWorkItem((_) =>
                {
                    handler(args);
                });
            }
        }

        /// <summary>
        /// Queues the handler call and returns true without waiting for it; with no subscribers it
        /// also returns true, so callers always see true.
        /// </summary>
        protected static bool DoSearchProgressChanged(int items, int position)
        {
            ProgressChangedEvent handler = SearchProgressChanged;
            if (handler == null) {
                return true;
            }
            ProgressChangedEventArgs args = new ProgressChangedEventArgs(items, position);
            Utilities.Threads.CurrentCultureThreadPool.CultureQueueUserWorkItem((_) =>
            {
                handler(args);
            });
            return true;

        }

        /// <summary>
        /// Holds a total and a position for both indexing and search progress; SearchItems is the
        /// total count and CurrentItem is the position.
        /// </summary>
        public class ProgressChangedEventArgs
        {
            public int SearchItems { get; set; }
            public int CurrentItem { get; set; }

            public ProgressChangedEventArgs(int totalItems, int currentItem)
            {
                SearchItems = totalItems;
                CurrentItem = currentItem;
            }
        }

        /// <summary>
        /// Searches the ink index files of a set of notebooks with one engine, query and finder
        /// that initialize creates and that are reused for every page; each page's index is
        /// attached, run and detached in turn, and results are reported through events.
        /// </summary>
        public class SearchSearcherWorker
        {
            public delegate bool ItemFoundEvent(long notebookID, long pageID, int startStroke, int endStroke);

            public delegate void SearchCompletedEvent(int hits);

            public delegate void SearchItemFoundEvent(long notebookID, long pageID, int[] startStroke, int[] endStroke);

            public delegate bool SearchProgressEvent(int totalItemsToSearch, int currentItem);

            public delegate void SearchStartedEvent(string searchTerm);

            /// <summary>
            /// Minimum finder score stored as a fraction, so a threshold of 80 is stored as 0.8.
            /// </summary>
            private float _threshold;

            private com.prilatro.gardetix.engine.Engine _engine;
            private com.prilatro.gardetix.inksearch.StringQuery _query;
            private com.prilatro.gardetix.inksearch.Finder _finder;

            public event ItemFoundEvent ItemFound;

            public event SearchCompletedEvent SearchCompleted;

            public event SearchItemFoundEvent SearchItemFound;

            public event SearchStartedEvent SearchStarted;

            protected void DoSearchStarted(string term)
            {
                SearchStartedEvent handler = SearchStarted;
                if (handler != null)
                    handler(term);
            }

            public event SearchProgressEvent SearchProgress;

            protected void DoSearchItemFound(long notebookID, long pageID, int[] startStroke, int[] endStroke)
            {
                SearchItemFoundEvent handler = SearchItemFound;
                if (handler != null)
                    handler(notebookID, pageID, startStroke, endStroke);
            }

            protected void DoSearchCompleted(int hits)
            {
                SearchCompletedEvent handler = SearchCompleted;
                if (handler != null)
                    handler(hits);
            }

            private string _searchTerm;
            private long[] _notebookIDs;
            private long _currentPenID;
            private bool _reportLinkedPages;
            private bool _wholeWordSearch;

            /// <summary>
            /// A term that is exactly "*" or "?" is passed through with the last Create flag false.
            /// Any other term has every "*" and "?" removed and, unless whole-word search is set,
            /// is wrapped in "*" on both sides: "ink?" becomes "*ink*", or plain "ink" with whole
            /// word on. _searchTerm keeps the caller's original text for events and logs.
            /// </summary>
            private void initialize(string searchTerm, long[] notebooks, bool wholeWordSearch, int threshold, long currentPenID, bool reportLinkedPages)
            {
                _searchTerm = searchTerm;
                _currentPenID = currentPenID;
                _notebookIDs = notebooks;
                _wholeWordSearch = wholeWordSearch;
                _threshold = (float)threshold / 100F;
                _reportLinkedPages = reportLinkedPages;

                // The engine is created from the certificate bytes and then passed to the query,
                // the finder and every index load in SearchPage.
                _engine = com.prilatro.gardetix.engine.Engine.Create(4u, 2u, PrilaTroCertificate.Bytes);

                if (searchTerm.Equals("*") || searchTerm.Equals("?")) {
                    _query = com.prilatro.gardetix.inksearch.StringQuery.Create(_engine, searchTerm, false, true, false);
                } else {
                    searchTerm = searchTerm.Replace("*", "").Replace("?", "");
                    if (!wholeWordSearch) {
                        searchTerm = "*" + searchTerm + "*";
                    }
                    _query = com.prilatro.gardetix.inksearch.StringQuery.Create(_engine, searchTerm, false, true, true);
                }
                // The finder is attached to the query once here; SearchPage attaches and detaches
                // only each page's index.
                _finder = com.prilatro.gardetix.inksearch.Finder.Create(_engine);
                _finder.Attach(_query);
            }

            public SearchSearcherWorker(string searchTerm, long[] notebooks, bool wholeWordSearch, int threshold, long currentPenID, bool reportLinkedPages)
            {
                // Values 0 and 100 are both accepted; outside that range the constructor throws
                // before initialize, so no engine is created.
                if (0 > threshold || threshold > 100) {
                    throw new ArgumentNullException("threshold", "Must be between 0 and 100");
                }
                initialize(searchTerm, notebooks, wholeWordSearch, threshold, currentPenID, reportLinkedPages);
            }

            /// <summary>
            /// Passes no notebook list, so Search falls back to all notebooks for the current pen.
            /// </summary>
            public SearchSearcherWorker(string searchTerm, bool wholeWordSearch, int threshold, long currentPenID, bool reportLinkedPages)
            {
                if (0 > threshold || threshold > 100) {
                    throw new ArgumentNullException("threshold", "Must be between 0 and 100");
                }
                initialize(searchTerm, null, wholeWordSearch, threshold, currentPenID, reportLinkedPages);
            }

            /// <summary>
            /// Returns an empty list; the argument serves only to let the compiler infer T, which
            /// allows an anonymous type as the element type.
            /// </summary>
            public static List<T> MakeList<T>(T itemOftype)
            {
                List<T> list = new List<T>();
                return list;
            }


            /// <summary>
            /// Flattens every input range element of every occurrence into parallel arrays of first
            /// and last stroke indices. For example, one occurrence covering strokes 3 to 5 and
            /// another with elements 10 to 10 and 12 to 14 yield start [3, 10, 12] and end [5, 10,
            /// 14]. Indices pass through short, and both arrays are allocated even when there are
            /// no occurrences.
            /// </summary>
            private void GetOccurencesAsArrays(com.prilatro.gardetix.inksearch.OccurrenceIterator occurrences, out int[] startStrokes, out int[] endStrokes)
            {
                // Used only as a shape for MakeList and never added, so the list starts empty.
                var emptyRange = new
                {
                    firstStroke = (short)(0),
                    lastStroke = (short)(0)
                };

                var ranges = MakeList(emptyRange);
                while (!occurrences.AtEnd) {
                    for (int i = 0; i < occurrences.InputRange.Count; i++) {
                        ranges.Add(new
                        {
                            firstStroke = (short)occurrences.InputRange.Elements[i].First.ComponentIndex,
                            lastStroke = (short)occurrences.InputRange.Elements[i].Last.ComponentIndex
                        });
                    }
                    occurrences.Next();
                }
                startStrokes = new int[ranges.Count];
                endStrokes = new int[ranges.Count];
                for (int i = 0; i < ranges.Count; i++) {
                    startStrokes[i] = ranges[i].firstStroke;
                    endStrokes[i] = ranges[i].lastStroke;
                }
            }


            /// <summary>
            /// Loads one index file, runs the attached query on it and returns the number of stroke
            /// ranges reported, counted again for each linked page: 3 ranges on a page linked to 2
            /// other pages returns 9 and raises three SearchItemFound events. Finder exceptions are
            /// logged and rethrown so Search can stop on LimitExceededException.
            /// </summary>
            private int SearchPage(string indexFile, float threshold, bool reportLinkedPages)
            {
                int hits = 0;
                if (string.IsNullOrEmpty(indexFile)) {
                    throw new ArgumentNullException("indexFile");
                }
                using (com.prilatro.gardetix.inksearch.Index index = com.prilatro.gardetix.engine.EngineObject.Load(_engine, indexFile) as com.prilatro.gardetix.inksearch.Index) {
                    _finder.Attach(index);
                    _finder.FindScoreThreshold = threshold;
                    try {
                        _finder.Run();
                    } catch (Exception) {
                        Logger.LogCategory("Finder Limit reached, aborting search", LoggerCategory);
                        throw;
                    }
                    // A failure while reading the result is logged and counted as no hits for this
                    // page, so the search continues with the next file.
                    try {
                        if (_finder.Result.Occurrences.AtEnd) {
                            _finder.Detach(index);
                            return 0;
                        }
                    } catch (Exception ex) {
                        Logger.LogError(ex);
                        Logger.LogCategory("!!! Error processing search file, contact desktop group.", LoggerCategory);
                        _finder.Detach(index);
                        return 0;
                    }
                    com.prilatro.gardetix.inksearch.OccurrenceIterator Occurences = _finder.Result.Occurrences;
                    try {
                        try {
                            long notebookID;
                            long pageID;
                            int rotation;
                            // Notebook and page IDs come from the file name rather than from the
                            // database row; if parsing fails, the catch below logs it and the page
                            // adds zero hits.
                            Paths.GetVOFileInformation(System.IO.Path.GetFileName(indexFile), out notebookID, out pageID, out rotation);
                            int[] startStroke;
                            int[] endStroke;
                            GetOccurencesAsArrays(Occurences, out startStroke, out endStroke);
                            if (startStroke != null) {
                                hits = startStroke.Length;
                            }

                            DoSearchItemFound(notebookID, pageID, startStroke, endStroke);

                            // Each linked destination page is reported with the same stroke ranges
                            // and adds the same count again.
                            if (reportLinkedPages) {

                                ResultSet<LinkedPageModel> LinkedPages = LinkedPageTable.SelectLinkedPagesForSourceNotebookAndPage(notebookID, pageID);
                                if (LinkedPages != null && LinkedPages.HasData()) {
                                    foreach (LinkedPageModel LinkedPage in LinkedPages.Rows.Values) {
                                        hits += startStroke.Length;
                                        DoSearchItemFound(LinkedPage.DestNotebookID, LinkedPage.DestPageID, startStroke, endStroke);

                                    }
                                }
                            }
                        } catch (Exception) {
                            Logger.LogCategory("Invalid VO Filename encountered '" + indexFile + "', ignoring...", LoggerCategory);
                        }
                    } finally {
                        // The occurrence iterator is disposed even when reporting fails; the index
                        // is then detached from the finder and disposed by the using block.
                        if (Occurences != null)
                            Occurences.Dispose();
                    }
                    _finder.Detach(index);
                }
                return hits;
            }

            /// <summary>
            /// Raises SearchStarted, works out the notebooks, searches each index file in turn and
            /// raises SearchCompleted from the finally block with the hits counted so far, even
            /// when an exception escapes.
            /// </summary>
            public void Search()
            {
                int totalHits = 0;
                try {
                    DoSearchStarted(_searchTerm);
                    ResultSet<BaseFileModel> SearchFiles = null;
                    // With no notebook list, all notebooks for the current pen are used; if that
                    // query returns nothing, the list keeps its previous value.
                    if (_notebookIDs == null || _notebookIDs.Length < 1) {
                        ResultSet<NotebookModel> currentNotebooks = NotebookTable.SelectAllNotebooksForSearch(_currentPenID);
                        if (currentNotebooks.HasData()) {
                            _notebookIDs = new long[currentNotebooks.Rows.Count];
                            currentNotebooks.Rows.Keys.CopyTo(_notebookIDs, 0);
                        }
                    }
                    SearchFiles = InkSearchTable.SelectSearchFilesForNotebooks(_notebookIDs);

                    if (SearchFiles.Rows.Count > 0) {
                        Logger.LogCategory("Searching " + SearchFiles.Rows.Count + " pages for term '" + _searchTerm + "'.", LoggerCategory);
                        int CurrentPosition = 0;
                        foreach (var CurrentPage in SearchFiles.Rows.Values) {
                            try {
                                int CurrentHits = SearchPage(CurrentPage.ModelFullPath, _threshold, _reportLinkedPages);
                                totalHits += CurrentHits;
                                // Searching stops as soon as the running total equals the maximum
                                // in the debug settings.
                                if (totalHits == DesktopSettings.UserSettings.Instance.Debug.MaxSearchPageHits) {
                                    break;
                                }
                            } catch (com.prilatro.gardetix.engine.LimitExceededException) {
                                //not a critical error, user probably just goofed up search.
                                PrilaTroSearchService.DoSearchProgressChanged(SearchFiles.Rows.Count, SearchFiles.Rows.Count);
                                // Before stopping, progress is reported as complete, total of
                                // total.
                                break;
                            }

                            // The position is reported before it is incremented, so the first page
                            // reports 0 and the last reports one less than the total; a page that
                            // ends the loop early gets no report of its own.
                            PrilaTroSearchService.DoSearchProgressChanged(SearchFiles.Rows.Count, CurrentPosition);
                            CurrentPosition += 1;
                        }
                    } else {
                        Logger.LogCategory("No pages found to search for term '" + _searchTerm + "', aborting.", LoggerCategory);
                    }
                } finally {
                    DoSearchCompleted(totalHits);
                }
            }


            #region "IDisposable Support"

            /// <summary>
            /// Frees the engine, query and finder; the finalizer calls the same method, so all
            /// three are also freed when Dispose is never called.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            protected virtual void Dispose(bool disposing)
            {
                if (_engine != null) {
                    _engine.Dispose();
                }
                if (_query != null) {
                    _query.Dispose();
                }
                if (_finder != null) {
                    _finder.Dispose();
                }
            }

            #endregion

            ~SearchSearcherWorker()
            {
                Dispose(false);
            }
        }
    }
}
