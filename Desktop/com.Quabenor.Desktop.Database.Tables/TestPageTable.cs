/*
 * Keeps test pages as one file per row, under a folder per notebook, and looks a page up by
 * notebook ID and page ID. CreateModelFullPath decides where each row's file is written, and
 * QuerySelectTestPageByNotebookIDAndPageID finds that file again with a filename wildcard built
 * from the same PageRowName prefix and ".EDB" suffix. The query reads the shared _instance for its
 * root folder, so an instance must exist before a query is built, which GetPage ensures.
 */
using System;
using System.IO;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.GeneralQueries;
using com.Quabenor.Desktop.Database.Engine.TableManagers.Core;
using com.Quabenor.Desktop.Database.Models;


namespace com.Quabenor.Desktop.Database.Tables
{
    [Serializable]
    public class TestPageTable : SeperateFilesTableManager<TestPageModel, TestPageTable>
    {
        public const string PageTableName = "TestPages";
        /// <summary>
        /// PageRowName starts every page file name, both when the path is written and when the
        /// query matches it, so the two must stay in step.
        /// </summary>
        public const string PageRowName = "TestPage";

        /// <summary>
        /// Returning true lets the base manager compress this table's page files.
        /// </summary>
        protected override bool AllowsCompression()
        {
            return true;
        }

        public static PageModel GetSourcePageForVirtualPage(PageModel virtualPage)
        {
            // Both source IDs must be set; if either is missing the call throws instead of looking
            // anything up. A page that is not found comes back as null from GetPage.
            if (!virtualPage.SourcePageID.HasValue || !virtualPage.SourceNotebookID.HasValue)
                throw new ArgumentOutOfRangeException("virtualPage", "Custom Notebook has no source page information");

            var testPage = GetPage(virtualPage.SourceNotebookID.Value, virtualPage.SourcePageID.Value);
            return testPage;
        }

        internal TestPageTable(BaseDatabaseManager manager, DatabasePersistenceOptions persistenceOptions)
            : base(manager, PageTableName, PageRowName, persistenceOptions)
        {
        }

        #region Query selection methods
        public static PageModel GetPage(long notebookID, long pageID)
        {
            // The query constructor reads _instance.RootTableStorageFolder in its base call, so
            // the instance has to exist before the query below is built.
            if (_instance == null)
            {
                CreateInstance();
            }

            QuerySelectTestPageByNotebookIDAndPageID query = new QuerySelectTestPageByNotebookIDAndPageID(notebookID, pageID);
            ResultSet<TestPageModel> results = CreateInstance().ExecuteQuery(query);
            // A null or empty row set gives null instead of throwing.
            if (results.Rows == null || results.Rows.Count < 1)
                return null;

            return results.GetFirstValue();
        }

        /// <summary>
        /// Creates a new instance of PageTable and configures it based on the 
        /// values singleton memory.
        /// </summary>
        /// <returns></returns>
        public new static TestPageTable CreateInstance()
        {
            return SeperateFilesTableManager<TestPageModel, TestPageTable>.CreateInstance();
        }

        /// <summary>
        /// Creates a new instance of TestPageTable with the supplied peristence option
        /// </summary>
        /// <param name="manager">The manager.</param>
        /// <returns></returns>
        public new static TestPageTable CreateInstance(DatabaseManager manager)
        {
            return SeperateFilesTableManager<TestPageModel, TestPageTable>.CreateInstance(manager);
        }       
        
        /// <summary>
        /// Creates the model full path.
        /// </summary>
        /// <param name="srcModel">The source model.</param>
        /// <returns></returns>
        protected override string CreateModelFullPath(TestPageModel srcModel)
        {
            // A missing NotebookID throws before any path is built, since the notebook folder is
            // part of the path.
            if (!srcModel.NotebookID.HasValue) throw new ArgumentNullException("srcModel", "TestPageModel has to have a Notebook ID");
            // Example: NotebookID 7, ID 42 and PageNumber 3 give "<root>/7/TestPage_42_3.EDB".
            string name = string.Format("{0}_{1}_{2}{3}", PageRowName, srcModel.ID, srcModel.PageNumber, ".EDB");
            string parent = Path.Combine(RootTableStorageFolder, srcModel.NotebookID.ToString());
            return Path.Combine(parent, name);
        } 
        #endregion

        /// <summary>
        /// Query select TestPage by NotebookID. This query doesnt load all
        /// items from special file
        /// </summary>
        public class QuerySelectTestPageByNotebookIDAndPageID : SeperatedFilesQuery
        {
            private FileQueryFilterItem fileFilter;
            private long _pageID;
            private long _notebookID;

            public long PageID
            {
                get
                {
                    return _pageID;
                }
                set
                {
                    // The setter changes the filter the constructor built, so it refuses to run
                    // without one.
                    if (fileFilter == null)
                    {
                        throw new NotSupportedException("Need to have built query first");
                    }

                    // The wildcard fixes the ID part and leaves the page-number part open, so
                    // PageID 42 gives "TestPage_42_*.EDB", matching what CreateModelFullPath
                    // writes for model ID 42 whatever its page number.
                    string name = string.Format("{0}_{1}_{2}{3}", PageRowName, value, "*", ".EDB");
                    fileFilter.FilenameWildcard = name;
                    _pageID = value;
                }
            }

            public long NotebookID
            {
                get
                {
                    return _notebookID;
                }
                set
                {

                    // Moves the search to the new notebook's folder and copies that folder onto
                    // BuiltQuery so both stay the same.
                    RootFolder = Path.Combine(_instance.RootTableStorageFolder, value.ToString());
                    BuiltQuery.RootFolder = RootFolder;
                    _notebookID = value;
                }
            }

            public QuerySelectTestPageByNotebookIDAndPageID(long notebookID, long pageID)
                : base(Path.Combine(_instance.RootTableStorageFolder, notebookID.ToString()))
            {
                string name = string.Format("{0}_{1}_{2}{3}", PageRowName, pageID, "*", ".EDB");
                // Recursive is false, so only files directly inside the notebook folder are
                // searched.
                FileQueryFilterItem filter = new FileQueryFilterItem()
                {
                    FilenameWildcard = name,
                    Recursive = false,
                    IncludeRootFolder = true
                };

                // Kept so the PageID setter can later rewrite the wildcard on this same filter.
                fileFilter = filter;
                BuildSimpleQuery(filter, null);
                _pageID = pageID;
            }
        }
    }
}
