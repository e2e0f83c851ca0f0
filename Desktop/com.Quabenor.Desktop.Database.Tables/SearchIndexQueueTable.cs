/*
 * Manages the search index queue table, which the base class loads under the table name "Search".
 * Each static lookup gets an instance through the parameterless CreateInstance and runs one query
 * object from the nested queries class. A load-error handler renames a table file that failed to
 * load and asks the base to reload. GetQuickSearches reads every row and orders the rows by
 * priority under a lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.GeneralQueries;
using com.Quabenor.Desktop.Database.Engine.TableManagers;
using com.Quabenor.Desktop.Database.Models;

namespace com.Quabenor.Desktop.Database.Tables {
    public partial class SearchIndexQueueTable : SingleTableManager<SearchIndexQueueModel, SearchIndexQueueTable> {
        /// <summary>
        /// The base constructor receives this name, so it decides which stored table this manager
        /// loads.
        /// </summary>
        private const string SearchTableName = "Search";
        protected SearchIndexQueueTable(BaseDatabaseManager manager, DatabasePersistenceOptions persistenceOptions)
            : base(manager, SearchTableName, persistenceOptions) {
            // Subscribing in the constructor means each instance handles its own failed loads.
            DatabaseLoadError += SearchIndexQueueTable_DatabaseLoadError;
        }

        /// <summary>
        /// The two ref flags return the outcome to the base loader. If no table file exists,
        /// neither flag is changed, so their incoming values stand.
        /// </summary>
        private void SearchIndexQueueTable_DatabaseLoadError(ref bool tryReload, ref bool ignoreFailure, Exception e) {
            Logger.LogCategory("!!! Error loading SearchIndexQueue table, backing up bad table and resetting., LDTEAM", "SearchIndexQueueTable");
            if (File.Exists(TableFullPath)) {
                try {
                    // For a table path P, the file becomes P + "_bad" + the current tick count, so
                    // repeated failures each get a separate backup. Moving the file out of the way
                    // lets the reload start without it.
                    File.Move(TableFullPath, TableFullPath + "_bad" + DateTime.Now.Ticks);
                    tryReload = true;
                    ignoreFailure = true;
                }
                catch (Exception exception) {
                    Logger.LogCategory("Error on Database Load retry:" + exception.Message, "SearchIndexQueueTable");
                    // If the rename fails, no reload is requested and ignoreFailure keeps the
                    // value it came in with.
                    tryReload = false;
                }
            }
        }
        /// <summary>
        /// Returns the queued items for a page
        /// </summary>
        public static ResultSet<SearchIndexQueueModel> GetPendingIndexEntriesForPage(long pageID) {
            return CreateInstance().ExecuteQuery(new SearchIndexQueueTableQueries.QuerySelectSearchItemsByPage(pageID));
        }

        /// <summary>
        /// Returns the queued items of a certain level
        /// </summary>
        public static ResultSet<SearchIndexQueueModel> GetPendingIndexEntriesForLevel(SearchIndexQueueModel.SearchLevel level) {
            return CreateInstance().ExecuteQuery(new SearchIndexQueueTableQueries.QuerySelectSearchItemsByLevel(level));
        }
        /// <summary>
        /// Provides an easy call for checking whether the PageId is currently in the Search queue
        /// </summary>
        public static bool GetHasEntriesForPageAndLevel(long pageID, SearchIndexQueueModel.SearchLevel level) {
            // HasRows is used instead of ExecuteQuery, so the caller gets only a yes or no for
            // rows that match this page and level.
            return CreateInstance().HasRows(new SearchIndexQueueTableQueries.QuerySelectSearchItemsByPageAndLevel(pageID, level));

        }

        /// <summary>
        /// Returns the queued items for a notebook
        /// </summary>
        public static ResultSet<SearchIndexQueueModel> GetPendingIndexEntriesForNotebook(long notebookID) {
            return CreateInstance().ExecuteQuery(new SearchIndexQueueTableQueries.QuerySelectSearchItemsByNotebook(notebookID));
        }
        /// <summary>
        /// This one static object guards every call to GetQuickSearches, so only one thread at a
        /// time runs the select-all and the ordering.
        /// </summary>
        private static object _quickLock = new object();
       public static List<SearchIndexQueueModel> GetQuickSearches()
        {
            lock (_quickLock)
            {
                ResultSet<SearchIndexQueueModel> searchResult = CreateInstance().ExecuteQuery(new SingleTableSelectAll());
                // The rows are sorted by the Priority property, using the calling thread's current
                // culture.
                return searchResult.GetOrderedResults(new SearchIndexQueueTableQueries.GetSearchItemsPrioritized(Thread.CurrentThread.CurrentCulture));
            }
        }

        public static SearchIndexQueueTable CreateInstance(DatabaseManager manager) {
            return SingleTableManager<SearchIndexQueueModel, SearchIndexQueueTable>.CreateInstance(manager);
        }

        /// <summary>
        /// Every static lookup in this class uses this overload.
        /// </summary>
        public static SearchIndexQueueTable CreateInstance() {
            return SingleTableManager<SearchIndexQueueModel, SearchIndexQueueTable>.CreateInstance();
        }
    }
}
