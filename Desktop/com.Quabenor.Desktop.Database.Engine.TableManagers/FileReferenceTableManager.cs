namespace com.Quabenor.Desktop.Database.Engine.TableManagers
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.CompilerServices;
    using com.Quabenor.Desktop.Database.Engine.Models;
    using com.Quabenor.Desktop.Database.Engine.QueryManagement;
    using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;
    using com.Quabenor.Desktop.Database.Engine.TableManagers.Core;
    using System.Collections.Specialized;

    /// <summary>
    ///     Table manager used to manage data from the file system
    /// </summary>
    /// <typeparam name="ModelType">IBaseFileModel type this table manager will manage</typeparam>
    public class FileReferenceTableManager<ModelType> : BaseTable<FileReferenceQuery, ModelType>, ITableManager
                                                            where ModelType : class, IBaseFileModel, new()
    {
        #region CONSTRUCTORS

        /// <summary>
        ///     Initializes a new instance of the FileReferenceTableManager<ModelType> class
        /// </summary>
        public FileReferenceTableManager()
            : base(DatabasePersistenceOptions.None)
        {
            // Allow all (multiple) created for file reference tables - no limit
        }

        #endregion

        #region IMPLEMENTATIONS

        public void UnloadTable()
        {
            // Files are always freshly accessed
        }

        public void SetIsBackupTable(bool newValue)
        {
        }

        public void Pause(bool newValue)
        {
        }

        public bool IsPaused()
        {
            return false;
        }

        public void DestroyInstance()
        {
            // Files are not singletons
        }

        /// <summary>
        ///     Event that gets raised when there is a problem loading the object table caused by the underlying 3rd party
        /// </summary>
        public event DatabaseLoadErrorEvent DatabaseLoadError
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _eventDatabaseLoadError += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _eventDatabaseLoadError -= value;
            }
        }

        /// <summary>
        ///     Determines whether this instance is a backup table
        /// </summary>
        /// <returns>true if backup table, false otherwise</returns>
        public bool IsBackupTable()
        {
            // No files are backup tables
            return false;
        }

        /// <summary>
        ///     Executes a query against the data source and returns a result set
        /// </summary>
        /// <param name="queryfilter">Filter to apply</param>
        /// <param name="rootFolder">Root folder</param>
        /// <param name="maxItemsToReturn">Maximum items to return, -1 for all</param>
        /// <returns>Result Set</returns>
        internal ResultSet<ModelType> ExecuteQuery(FileQueryFilter queryfilter, string rootFolder, int maxItemsToReturn)
        {
            // Build a results set
            var results = new ResultSet<ModelType>(null, this);

            // Execute query (straight enumeration)
            FileReferenceTableManager<ModelType>.ExecuteFileFilterItems(queryfilter, rootFolder, results, maxItemsToReturn);

            results.QueryFilterUsed = queryfilter;

            return results;
        }

        private static void ExecuteFileFilterItems(IEnumerable<LinkedList<FileQueryFilterItem>> filter, string rootFolder, ResultSet<ModelType> results, int maxItemsToReturn)
        {
            // Build a set of all possible found files - avoid duplicates as a user might structure the FileQueryFilter in whatever manner they wish.
            var listOfFileMatches = new StringCollection();

            // Create a uniqueID for the returned models
            long model_uniqueID = 0;

            // Enumerate filter
            foreach (var filterItemGroup in filter)
            {
                foreach (FileQueryFilterItem item in filterItemGroup)
                {
                    // Figure out where to seach
                    string searchFilter = "*.*"; // Base filter on all files in the base directory
                    string fileRootFolder = rootFolder; // Base in the key (no sub directory)

                    // Do what with the filter?
                    if (!string.IsNullOrEmpty(item.FilenameWildcard))
                    {
                        searchFilter = item.FilenameWildcard;
                    }

                    if (!string.IsNullOrEmpty(item.Folder))
                    {
                        fileRootFolder = Path.Combine(rootFolder, item.Folder);
                    }

                    // Determine the search option (root or recursive, etc)
                    var folderHandling = item.Recursive
                                             ? SearchOption.AllDirectories
                                             : SearchOption.TopDirectoryOnly;

                    if (!item.IncludeRootFolder && folderHandling == SearchOption.TopDirectoryOnly)
                    {
                        throw new ArgumentException(
                            "IncludeRootFolder not set and TopDirectoryOnly set, so no items to search!");
                    }

                    // This flag is only set if extended file opertions are needed
                    if (item.RequiresFileInfo)
                    {
                        // Expensive - need to create file info
                        var di = new DirectoryInfo(fileRootFolder);

                        if (!Directory.Exists(fileRootFolder))
                        {
                            continue;
                        }

                        var list = di.GetFiles(searchFilter, folderHandling);

                        if (list.Length < 1)
                        {
                            continue;
                        }

                        foreach (var fileItem in list)
                        {
                            // do not include base folder?
                            if (!item.IncludeRootFolder)
                            {
                                string fileDirectoryName = Path.GetDirectoryName(fileItem.FullName);
                                if (fileDirectoryName.ToUpper().Equals(fileRootFolder.ToUpper()))
                                {
                                    continue;
                                }
                            }

                            // Check size
                            if (item.MaximumFileSize.HasValue && fileItem.Length > item.MaximumFileSize)
                            {
                                continue;
                            }

                            if (item.MinimumFileSize.HasValue && fileItem.Length < item.MinimumFileSize)
                            {
                                continue;
                            }

                            // Check dates
                            if ((item.MinimumModifiedDate.HasValue && fileItem.LastWriteTime < item.MinimumModifiedDate) ||
                                (item.MaximumModifiedDate.HasValue && fileItem.LastWriteTime > item.MaximumModifiedDate))
                            {
                                continue;
                            }

                            // Passed all filters - add the file
                            if (!listOfFileMatches.Contains(fileItem.FullName))
                            {
                                listOfFileMatches.Add(fileItem.FullName);
                            }

                            if (listOfFileMatches.Count == maxItemsToReturn)
                            {
                                break;
                            }
                        }
                    }
                    else // fast path (GetFiles returns a string fo fileitems, not FileInfos)
                    {
                        // Get list of matches
                        if (!Directory.Exists(fileRootFolder))
                        {
                            continue;
                        }

                        string[] list = Directory.GetFiles(fileRootFolder, searchFilter, folderHandling);

                        if (list.Length < 1)
                        {
                            continue;
                        }

                        foreach (string fileItem in list)
                        {
                            // do not include base folder?
                            if (!item.IncludeRootFolder)
                            {
                                string fileDirectoryName = Path.GetDirectoryName(fileItem);
                                if (fileDirectoryName.ToUpper().Equals(fileRootFolder.ToUpper()))
                                {
                                    continue;
                                }
                            }

                            // Passed all filters - add the file
                            if (!listOfFileMatches.Contains(fileItem))
                            {
                                listOfFileMatches.Add(fileItem);
                            }

                            if (listOfFileMatches.Count == maxItemsToReturn)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            // Have gathered file matches from a filter perpective (above) - now populate data from this

            if (listOfFileMatches.Count < 1)
            {
                return;
            }

            foreach (string foundItem in listOfFileMatches)
            {
                // Create model
                var pseudoModel = new ModelType { ModelFullPath = foundItem };
                results.Rows.Add(model_uniqueID, pseudoModel);
                model_uniqueID += 1;
            }
        }

        /// <summary>
        ///     Executes a query against this table manager
        /// </summary>
        /// <param name="query">Query to execute</param>
        /// <returns>QueryResult object with query results</returns>
        public override ResultSet<ModelType> ExecuteQuery(FileReferenceQuery query)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            lock (_queryLock)
            {
                // Build a results set
                var results = new ResultSet<ModelType>(query, this);

                // Get query
                FileQueryFilter realQuery = query.GetBuiltQuery();
                if (realQuery.Count < 1)
                {
                    throw new ArgumentException("No FileReferences defined", "query");
                }

                // Execute query (straight enumeration)
                FileReferenceTableManager<ModelType>.ExecuteFileFilterItems(realQuery, query.RootFolder, results, -1);

                return results;
            }
        }

        /// <summary>
        ///     Returns true if query returns >0 items, otherwise false
        /// </summary>
        /// <param name="query">Query to test</param>
        /// <returns>true if >0 items, false otherwise</returns>
        public override bool HasRows(FileReferenceQuery query)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            lock (_queryLock)
            {
                // Get query
                FileQueryFilter realQuery = query.GetBuiltQuery();
                if (realQuery.Count < 1)
                {
                    throw new ArgumentException("No FileReferences defined", "query");
                }

                // Build a results set
                var results = new ResultSet<ModelType>(query, this);

                // Execute query (straight enumeration, limit to one item)
                FileReferenceTableManager<ModelType>.ExecuteFileFilterItems(realQuery, query.RootFolder, results, 1);

                return results.HasData();
            }
        }

        /// <summary>
        ///     Determines whether this instance has rows.
        /// </summary>
        /// <returns><c>true</c> if this instance has rows; otherwise, <c>false</c>.</returns>
        public override bool HasRows()
        {
            throw new NotSupportedException("Cant see if file system has files (result always true)");
        }

        #endregion

        #region Private Members

        #region Local event delegate declarations

        // This event gest raised if the underlying database has a problem loading the data (eg. invalid conversions) - which
        // ultimately prevents the object from being created
        private DatabaseLoadErrorEvent _eventDatabaseLoadError;

        #endregion

        #region Locks

        private static readonly object _queryLock = new object();

        #endregion

        #endregion
    }
}
