/*
 * Base for queries over files. The constructor fixes a non-empty root folder, and subclasses then
 * call BuildSimpleQuery to store in BuiltQuery a filter with at most one file item and one object
 * item, each as its own one-item row. Items are checked while building, so a bad item throws from
 * the subclass constructor that builds it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;

namespace com.Quabenor.Desktop.Database.Engine.QueryManagement
{
    public abstract class SeperatedFilesQuery : BaseQuery<FileAndObjectQueryFilter>, IQueryFilter
    {
        #region Properties and Attributes

        public bool NOT { get; set; }

        public string RootFolder { get; protected set; }
        #endregion

        #region Protected Methods/Joins

        /// <summary>
        /// Each call replaces BuiltQuery with fresh empty filters, so a second call keeps only the
        /// second pair of items; passing null for both leaves both filters empty.
        /// </summary>
        protected void BuildSimpleQuery(FileQueryFilterItem filterItem, ObjectQueryFilterItem objectItem)
        {
            //Build up the final Query
            BuiltQuery = new FileAndObjectQueryFilter
            {
                FileFilter = new FileQueryFilter(),
                ObjectQueryFilter = new ObjectQueryFilter()
            };

            //First build up the file filter, if they sent a request for one
            if (filterItem != null)
            {
                // A folder must come from somewhere: either the item's own Folder or, when that is
                // empty, the query's RootFolder.
                if (string.IsNullOrEmpty(filterItem.Folder) && string.IsNullOrEmpty(RootFolder)) throw new ArgumentNullException("filterItem",
                                                                                "File filter cannot have an empty folder attribute if the queries root folder is also empty.");
                if (string.IsNullOrEmpty(filterItem.FilenameWildcard)) throw new ArgumentNullException("filterItem",
                                                                                "File filter cannot have an empty filename Wildcard attribute");

                var simpleRow = new LinkedList<FileQueryFilterItem>();
                simpleRow.AddLast(filterItem);

                // RootFolder is copied into the built query only when a file item is given.
                BuiltQuery.RootFolder = RootFolder;
                BuiltQuery.FileFilter.AddLast(simpleRow);
            }

            //Then Build up the object filter
            if (objectItem != null)
            {
                // An object item must name the property it filters on.
                if (objectItem.PropertyInfo == null) throw new ArgumentNullException("objectItem",
                                                                                "Object filter cannot have an empty PropertyInfo attribute");

                var simpleRow = new LinkedList<ObjectQueryFilterItem>();
                simpleRow.AddLast(objectItem);

                BuiltQuery.ObjectQueryFilter.AddLast(simpleRow);
            }
        }


        #endregion

        #region Constructor

        /// <summary>
        /// Rejects a null or empty root and checks the path against Path.GetInvalidPathChars before
        /// storing it.
        /// </summary>
        protected SeperatedFilesQuery(string rootFolder)
        {
            if (string.IsNullOrEmpty(rootFolder)) throw new ArgumentNullException("rootFolder");
            if (rootFolder.IndexOfAny(Path.GetInvalidPathChars()) > 0) throw new ArgumentException("Is not a valid path", "rootFolder");

            RootFolder = rootFolder;
        }
        #endregion
    }
}
