/*
 * Stores each notebook page as its own file named Page_{ID}_{PageNumber}.EDB inside a folder named
 * after the page's notebook ID, and offers static lookups over those files. Each static helper
 * first makes sure the shared _instance exists, because every nested query class reads
 * _instance.RootTableStorageFolder in its constructor. The helper then builds a query and runs it
 * through that instance. A query narrows files by a filename wildcard in a notebook folder and,
 * where needed, by comparing a PageModel property. CreateModelFullPath writes the same naming
 * scheme the wildcards match, and ReOrderPages renames files so their names follow changed page
 * numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.GeneralQueries;
using com.Quabenor.Desktop.Database.Engine.TableManagers;
using com.Quabenor.Desktop.Database.Engine.TableManagers.Core;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Utilities;
using com.Quabenor.Common.Debugging.Logging;

namespace com.Quabenor.Desktop.Database.Tables
{
    [Serializable]
    public class PageTable : SeperateFilesTableManager<PageModel, PageTable>
    {
        /// <summary>
        /// Table name handed to the base constructor.
        /// </summary>
        public const String PageTableName = "Pages";
        /// <summary>
        /// Filename prefix shared by CreateModelFullPath and every wildcard below; if it changed,
        /// files already on disk would no longer match any query.
        /// </summary>
        public const String PageRowName = "Page";

        /// <summary>
        /// Tells the base manager that this table's files may be compressed.
        /// </summary>
        protected override bool AllowsCompression()
        {
            return true;
        }

        /// <summary>
        /// Renames the file of each existing page so its name carries the model's current
        /// PageNumber, then saves the whole batch, new pages included, in a single UpdateItems
        /// call.
        /// </summary>
        public static void ReOrderPages(ICollection<PageModel> pages, bool refresh)
        {
            // Makes sure _instance exists before its path builder and the GetPage query use it.
            CreateInstance();
            // Holds the base update lock across every move and the final save, so other code
            // taking this lock cannot run between the renames and the write.
            lock (BaseSeperatedFilesTableManager<PageModel>._updateItemLock)
            {
                bool hasUpdatedItems = false;
                foreach (PageModel m in pages)
                {
                    // New pages have no stored file yet, so there is nothing to rename.
                    if (!m.IsNew)
                    {
                        hasUpdatedItems = true;
                        int pageNumber = m.PageNumber;
                        // Target path is built from the incoming model, so it already uses the new
                        // page number.
                        string destPath = _instance.CreateModelFullPath(m);
                        // The stored copy is found by ID with a wildcard page number, so its path
                        // still uses the old number; for example, page ID 7 moving from 3 to 5
                        // gives source Page_7_3.EDB and target Page_7_5.EDB.
                        PageModel dbModel = GetPage(m.NotebookID.Value,m.ID);
                        string sourcePath = _instance.CreateModelFullPath(dbModel);
                        try
                        {
                            // Because the ID is part of every name, two pages swapping numbers do
                            // not collide: Page_7_3 becomes Page_7_5 while Page_8_5 becomes
                            // Page_8_3.
                            File.Move(sourcePath, destPath);
                        }
                        catch (Exception ex)
                        {
                            // A failed move is only logged; the loop continues and the page stays
                            // in the batch passed to UpdateItems.
                            Logger.LogCategory("Error reordering page:" + ex.Message, "PAGETABLE");
                        }
                        // PageName mirrors the page number as text.
                        m.PageName = pageNumber.ToString();

                    }
                }
                // If every page in the collection is new, nothing is saved here.
                if (hasUpdatedItems)
                    _instance.UpdateItems(pages, refresh);
            }



        }

        /// <summary>
        /// Returns every page file found directly in the notebook's folder.
        /// </summary>
        public static ResultSet<PageModel> GetPagesForNotebook(long notebookID)
        {

            CreateInstance();
            QuerySelectPagesByNotebookID query = new QuerySelectPagesByNotebookID(notebookID);
            ResultSet<PageModel> results = CreateInstance().ExecuteQuery(query);
            return results;
        }


        /// <summary>
        /// Uses the same folder query as GetPagesForNotebook but only asks whether any row matches.
        /// </summary>
        public static bool NotebookHasPages(long notebookID)
        {
            CreateInstance();
            QuerySelectPagesByNotebookID query = new QuerySelectPagesByNotebookID(notebookID);
            return CreateInstance().HasRows(query);
        }

        /// <summary>
        /// A virtual page in a custom notebook points at a real page through SourceNotebookID and
        /// SourcePageID; this loads that real page, or returns null if it is not found.
        /// </summary>
        public static PageModel GetSourcePageForVirtualPage(PageModel virtualPage)
        {

            // Both source IDs are required; either one being null throws before any lookup.
            if (virtualPage.SourceNotebookID == null || virtualPage.SourcePageID == null)
                throw new ArgumentOutOfRangeException("virtualPage", "Custom Notebook has no source page information");
            PageModel sourcePage = GetPage(virtualPage.SourceNotebookID.Value, virtualPage.SourcePageID.Value);
            return sourcePage;
        }

        /// <summary>
        /// Loads the virtual page first; a missing page throws ArgumentException, and a found page
        /// follows the same null checks as the overload above.
        /// </summary>
        public static PageModel GetSourcePageForVirtualPage(long virtualPageID, long virtualNotebookID)
        {
            PageModel virtualPage = GetPage(virtualNotebookID, virtualPageID);
            if (virtualPage == null)
                throw new ArgumentException("Custom notebook page doesnt exist", "virtualPageID");
            return GetSourcePageForVirtualPage(virtualPage);

        }




        /// <summary>
        /// Runs the stroke-time query on the notebook folder; see that query class for how
        /// startTime and endTime are compared.
        /// </summary>
        public static ResultSet<PageModel> GetPagesForNotebookWithStrokesBetween(long notebookID, ulong startTime, ulong EndTime)
        {

            CreateInstance();
            QuerySelectPagesForNotebookWithStrokesBetween query = new QuerySelectPagesForNotebookWithStrokesBetween(notebookID, startTime, EndTime);
            ResultSet<PageModel> results = CreateInstance().ExecuteQuery(query);
            return results;
        }


        /// <summary>
        /// Counts the matching page files for the notebook rather than loading the full result set.
        /// </summary>
        public static  int GetPageCountForNotebook(long notebookID)
        {

            CreateInstance();
            QuerySelectPagesByNotebookID query = new QuerySelectPagesByNotebookID(notebookID);
            int results = CreateInstance().GetRowCount(query);
            return results;


        }






        /// <summary>
        /// Registers this manager under the table name "Pages" with the given persistence options.
        /// </summary>
        internal PageTable(BaseDatabaseManager manager, DatabasePersistenceOptions persistenceOptions) : base(manager, PageTable.PageTableName, PageTable.PageRowName, persistenceOptions)
        {

        }






        /// <summary>
        /// Returns the first page in the notebook whose EvmetixPageAddress matches, or null when
        /// there is none.
        /// </summary>
        public static PageModel GetPageByAddress(long notebookID, ulong pageAddress)
        {
            CreateInstance();
            QuerySelectGetPageByAddress query = new QuerySelectGetPageByAddress(notebookID, pageAddress);
            ResultSet<PageModel> results = CreateInstance().ExecuteQuery(query);
            if (results.HasData())
                return results.GetFirstValue();
            else
                return null;

        }

        /// <summary>
        /// Runs against a table created for the given DatabaseManager rather than the default one.
        /// </summary>
        public static PageModel GetPageByFilename(string filename, DatabaseManager dbm)
        {


            SepFilesSelectByFilename<PageModel> query = new SepFilesSelectByFilename<PageModel>(filename);
            PageTable table = CreateInstance(dbm);
            ResultSet<PageModel> results = table.ExecuteQuery(query);

            // A null result and an empty result both return null.
            if (results == null || results.Rows.Count < 1)
                return null;
            else
                return results.GetFirstValue();
        }

        /// <summary>
        /// Returns the page with this ID in this notebook, whatever its page number, or null.
        /// </summary>
        public static PageModel GetPage(long notebookID, long pageID)
        {

            if (_instance == null)
                CreateInstance();
            QuerySelectPageByNotebookIDAndPageID query = new QuerySelectPageByNotebookIDAndPageID(notebookID, pageID);
            ResultSet<PageModel> results = CreateInstance().ExecuteQuery(query);
            if (results.Rows == null || results.Rows.Count < 1)
                return null;
            else
                return results.GetFirstValue();
        }

        /// <summary>
        /// Returns the first file matching the page number in any ID slot, or null.
        /// </summary>
        public static PageModel GetPageByPageNumber(long notebookID, long pageNumber)
        {

            CreateInstance();
            QuerySelectPageByNotebookIDAndPageNumber query = new QuerySelectPageByNotebookIDAndPageNumber(notebookID, pageNumber);
            ResultSet<PageModel> results = CreateInstance().ExecuteQuery(query);
            if (results.HasData())
                return results.GetFirstValue();
            else
                return null;

        }
        /// <summary>
        /// The comparison is strict, so pageNumber 3 returns pages 4, 5 and so on, never page 3
        /// itself.
        /// </summary>
        public static ResultSet<PageModel> GetPagesAfterPageNumber(long notebookID, int pageNumber)
        {

            CreateInstance();
            QuerySelectPagesByNotebookIDAndAfterPageNumber query = new QuerySelectPagesByNotebookIDAndAfterPageNumber(notebookID, pageNumber);
            ResultSet<PageModel> results = CreateInstance().ExecuteQuery(query);
            return results;

        }

        /// <summary>
        /// Hides the base factory so callers of PageTable get a PageTable-typed instance.
        /// </summary>
        public static new PageTable CreateInstance()
        {
            return SeperateFilesTableManager<PageModel, PageTable>.CreateInstance();
        }

        public static new PageTable CreateInstance(DatabaseManager manager)
        {
            return SeperateFilesTableManager<PageModel, PageTable>.CreateInstance(manager);
        }


        /// <summary>
        /// Searches the whole table root recursively, so it finds the page in any notebook folder
        /// without knowing its notebook ID.
        /// </summary>
        public class QuerySelectPageByID : SeperatedFilesQuery
        {
            public QuerySelectPageByID(long pageID)
                : base(_instance.RootTableStorageFolder)
            {
                // For pageID 42 the pattern is Page_42_*.EDB, matching that page under any page
                // number.
                String searchFilter = String.Format("{0}_{1}_{2}{3}", PageRowName, pageID, "*", ".EDB");
                FileQueryFilterItem fileFilter = new FileQueryFilterItem() { FilenameWildcard = searchFilter, Recursive = true };
                BuildSimpleQuery(fileFilter, null);
            }
        }

        /// <summary>
        /// Selects pages in one notebook whose StrokeEndTime is strictly greater than
        /// earliestPageRTC.
        /// </summary>
        public class QuerySelectTransferredAfterRTCForNotebook : SeperatedFilesQuery
        {


            public QuerySelectTransferredAfterRTCForNotebook(ulong earliestPageRTC, long notebookID)
                : base(Path.Combine(_instance.RootTableStorageFolder, notebookID.ToString()))
            {




                // Builds the filter by hand with one file group and one object group instead of
                // calling BuildSimpleQuery.
                base.BuiltQuery = new FileAndObjectQueryFilter()
                {
                    FileFilter = new FileQueryFilter(),
                    ObjectQueryFilter = new ObjectQueryFilter()
                };

                String searchFilter = String.Format("{0}_{1}_{2}{3}", PageRowName, "*", "*", ".EDB");
                FileQueryFilterItem fileFilter = new FileQueryFilterItem() { FilenameWildcard = searchFilter, Recursive = false, IncludeRootFolder = true };
                // A hand-built query has to copy the notebook folder into BuiltQuery itself.
                base.BuiltQuery.RootFolder = base.RootFolder;
                LinkedList<FileQueryFilterItem> queryListAnd = new LinkedList<FileQueryFilterItem>();
                queryListAnd.AddLast(fileFilter);
                base.BuiltQuery.FileFilter.AddLast(queryListAnd);

                LinkedList<ObjectQueryFilterItem> objectAndFilter = new LinkedList<ObjectQueryFilterItem>();
                ObjectQueryFilterItem objectFilter = new ObjectQueryFilterItem()
                {
                    PropertyInfo = typeof(PageModel).GetProperty("StrokeEndTime"),
                    Value = earliestPageRTC,
                    QueryOperator = ObjectQueryOperator.GreaterThan
                };
                objectAndFilter.AddLast(objectFilter);

                base.BuiltQuery.ObjectQueryFilter.AddLast(objectAndFilter);
            }


        }
        /// <summary>
        /// Page files in one notebook, narrowed by comparing each page's stroke start and end times
        /// with the given window.
        /// </summary>
        public class QuerySelectPagesForNotebookWithStrokesBetween : SeperatedFilesQuery
        {


            public QuerySelectPagesForNotebookWithStrokesBetween(long notebookID, ulong startTime, ulong endTime)
                : base(Path.Combine(_instance.RootTableStorageFolder, notebookID.ToString()))
            {



                base.BuiltQuery = new FileAndObjectQueryFilter()
                {
                    FileFilter = new FileQueryFilter(),
                    ObjectQueryFilter = new ObjectQueryFilter()
                };

                // The two-part pattern Page_*.EDB still matches the three-part names, because the
                // wildcard also spans the second underscore.
                String searchFilter = String.Format("{0}_{1}{2}", PageTable.PageRowName, "*", ".EDB");
                FileQueryFilterItem fileFilter = new FileQueryFilterItem() { IncludeRootFolder = true, FilenameWildcard = searchFilter, Recursive = false };
                LinkedList<FileQueryFilterItem> queryListAnd = new LinkedList<FileQueryFilterItem>();
                queryListAnd.AddLast(fileFilter);
                base.BuiltQuery.RootFolder = base.RootFolder;
                base.BuiltQuery.FileFilter.AddLast(queryListAnd);

                LinkedList<ObjectQueryFilterItem> objectAndFilter = new LinkedList<ObjectQueryFilterItem>();
                // First group: the page's strokes start after endTime, so they lie wholly after
                // the window.
                ObjectQueryFilterItem objectFilter = new ObjectQueryFilterItem()
                {
                    PropertyInfo = typeof(PageModel).GetProperty("StrokeStartTime"),
                    Value = endTime,
                    QueryOperator = ObjectQueryOperator.GreaterThan

                };
                objectAndFilter.AddLast(objectFilter);

                base.BuiltQuery.ObjectQueryFilter.AddLast(objectAndFilter);

                objectAndFilter = new LinkedList<ObjectQueryFilterItem>();
                // Second group: the page's strokes end before startTime, so they lie wholly before
                // the window. For a window of 100 to 200, a page with strokes from 150 to 300
                // matches neither group.
                objectFilter = new ObjectQueryFilterItem()
                {
                    PropertyInfo = typeof(PageModel).GetProperty("StrokeEndTime"),
                    Value = startTime,
                    QueryOperator = ObjectQueryOperator.LessThan
                };
                objectAndFilter.AddLast(objectFilter);

                base.BuiltQuery.ObjectQueryFilter.AddLast(objectAndFilter);

                // NOT is set on the object filter as a whole, not on a single group.
                base.BuiltQuery.ObjectQueryFilter.NOT = true;
            }


        }









        /// <summary>
        /// Matches page files in one notebook by their EvmetixPageAddress value.
        /// </summary>
        public class QuerySelectGetPageByAddress : SeperatedFilesQuery
        {

            public QuerySelectGetPageByAddress(long notebookID,ulong pageAddress)
                : base(Path.Combine(_instance.RootTableStorageFolder, notebookID.ToString()))
            {



                base.BuiltQuery = new FileAndObjectQueryFilter()
                {
                    FileFilter = new FileQueryFilter(),
                    ObjectQueryFilter = new ObjectQueryFilter()
                };

                String searchFilter = String.Format("{0}_{1}{2}", PageTable.PageRowName, "*", ".EDB");
                FileQueryFilterItem fileFilter = new FileQueryFilterItem() { IncludeRootFolder = true, FilenameWildcard = searchFilter, Recursive = false };
                LinkedList<FileQueryFilterItem> queryListAnd = new LinkedList<FileQueryFilterItem>();
                queryListAnd.AddLast(fileFilter);
                base.BuiltQuery.RootFolder = base.RootFolder;
                base.BuiltQuery.FileFilter.AddLast(queryListAnd);

                LinkedList<ObjectQueryFilterItem> objectAndFilter = new LinkedList<ObjectQueryFilterItem>();
                // No QueryOperator is set, so the engine's default comparison applies.
                ObjectQueryFilterItem objectFilter = new ObjectQueryFilterItem()
                {
                    PropertyInfo = typeof(PageModel).GetProperty("EvmetixPageAddress"),
                    Value = pageAddress
                };
                objectAndFilter.AddLast(objectFilter);

                base.BuiltQuery.ObjectQueryFilter.AddLast(objectAndFilter);

                
            }

        }

        /// <summary>
        /// For a notebook, Page_*_*.EDB taken only from that notebook's folder, with no subfolders.
        /// </summary>
        public class QuerySelectPagesByNotebookID : SeperatedFilesQuery
        {
            public QuerySelectPagesByNotebookID(long notebookID)
                : base(Path.Combine(_instance.RootTableStorageFolder,notebookID.ToString()))
            {
                String searchFilter = String.Format("{0}_{1}_{2}{3}", PageRowName, "*","*", ".EDB");
                FileQueryFilterItem fileFilter = new FileQueryFilterItem() { FilenameWildcard = searchFilter, Recursive = false,IncludeRootFolder=true };
                BuildSimpleQuery(fileFilter, null);
            }
        }
        /// <summary>
        /// Query for one page number in a notebook; the wildcard is put in the ID slot.
        /// </summary>
        public class QuerySelectPageByNotebookIDAndPageNumber : SeperatedFilesQuery
        {

            private FileQueryFilterItem fileFilter;

            private string _pageNumber;
            /// <summary>
            /// The setter rewrites the live filter in place, so one query object can be reused for
            /// another page number; the notebook folder stays the same.
            /// </summary>
            public string PageNumber
            {
                get
                {
                    return _pageNumber;
                }
                set
                {
                    if (fileFilter == null)
                        throw new NotSupportedException("Need to have built query first");
                    String searchFilter = String.Format("{0}_{1}_{2}{3}", PageRowName, "*", value, ".EDB");
                    fileFilter.FilenameWildcard = searchFilter;
                   
                    _pageNumber = value;
                }
            }




            /// <summary>
            /// For notebook 9 and page number 3 this searches {root}/9 for Page_*_3.EDB.
            /// </summary>
            public QuerySelectPageByNotebookIDAndPageNumber(long notebookID, long pageNumber)
                : base(Path.Combine(_instance.RootTableStorageFolder, notebookID.ToString()))
            {
                String searchFilter = String.Format("{0}_{1}_{2}{3}", PageRowName, "*",pageNumber, ".EDB");
                fileFilter = new FileQueryFilterItem() { IncludeRootFolder = true, FilenameWildcard = searchFilter, Recursive = false };
                BuildSimpleQuery(fileFilter, null);
                // Stores the number as text to match the string PageNumber property.
                _pageNumber = pageNumber.ToString();
            }



        }
        /// <summary>
        /// Takes every page file in the notebook folder, then keeps only pages whose PageNumber is
        /// strictly greater than pageNumber.
        /// </summary>
        public class QuerySelectPagesByNotebookIDAndAfterPageNumber : SeperatedFilesQuery
        {
            public QuerySelectPagesByNotebookIDAndAfterPageNumber(long notebookID, int pageNumber)
                : base(Path.Combine(_instance.RootTableStorageFolder, notebookID.ToString()))
            {

                String searchFilter = String.Format("{0}_{1}_{2}{3}", PageRowName, "*", "*", ".EDB");
                FileQueryFilterItem fileFilter = new FileQueryFilterItem() { FilenameWildcard = searchFilter, Recursive = false, IncludeRootFolder = true };
                ObjectQueryFilterItem objFilter = new ObjectQueryFilterItem()
                {
                    PropertyInfo = typeof(PageModel).GetProperty("PageNumber"),
                    Value = pageNumber,
                    QueryOperator = ObjectQueryOperator.GreaterThan
                };
                BuildSimpleQuery(fileFilter, objFilter);
            }
        }


        /// <summary>
        /// Finds a page by ID within one notebook folder; both properties can retarget the built
        /// query.
        /// </summary>
        public class QuerySelectPageByNotebookIDAndPageID : SeperatedFilesQuery
        {
            private FileQueryFilterItem fileFilter;

            private Int64 _pageID;
            /// <summary>
            /// Rewrites only the filename wildcard; the folder is left as it is.
            /// </summary>
            public Int64 PageID
            {
                get
                {
                    return _pageID;
                }
                set
                {
                    if (fileFilter == null)
                        throw new NotSupportedException("Need to have built query first");
                    String searchFilter = String.Format("{0}_{1}_{2}{3}", PageRowName, value, "*", ".EDB");
                    fileFilter.FilenameWildcard = searchFilter;
                    _pageID = value;
                }
            }


            private Int64 _notebookID;
            /// <summary>
            /// Points both the query and its built filter at another notebook's folder; the
            /// filename wildcard is kept.
            /// </summary>
            public Int64 NotebookID
            {
                get
                {
                    return _notebookID;
                }
                set
                {
                    RootFolder = Path.Combine(_instance.RootTableStorageFolder, value.ToString());
                    BuiltQuery.RootFolder = RootFolder;
                    _notebookID = value;
                }
            }



            public QuerySelectPageByNotebookIDAndPageID(long notebookID, long pageID)
                : base(Path.Combine(_instance.RootTableStorageFolder, notebookID.ToString()))
            {
                // For pageID 42 the pattern is Page_42_*.EDB, so it finds the page under any page
                // number; ReOrderPages relies on this to locate the file under its old name.
                String searchFilter = String.Format("{0}_{1}_{2}{3}", PageRowName, pageID, "*", ".EDB");
                fileFilter = new FileQueryFilterItem() { FilenameWildcard = searchFilter, Recursive = false, IncludeRootFolder = true };
                BuildSimpleQuery(fileFilter, null);
                _pageID = pageID;







            }

        }

        /// <summary>
        /// Builds the storage path that every query above searches; for ID 42, PageNumber 3 and
        /// NotebookID 9 it gives {root}/9/Page_42_3.EDB.
        /// </summary>
        protected override String CreateModelFullPath(PageModel srcModel)
        {
            // Without a notebook ID there is no folder to place the file in, so the call throws.
            if (srcModel.NotebookID == null)
                throw new ArgumentNullException("srcModel", "PageModel has to have a Notebook ID");
            String fileName = String.Format("{0}_{1}_{2}{3}", PageRowName, srcModel.ID, srcModel.PageNumber,".EDB");
            String fileFolder = Path.Combine(RootTableStorageFolder, srcModel.NotebookID.ToString());
            return Path.Combine(fileFolder, fileName);
        }

    }
}
