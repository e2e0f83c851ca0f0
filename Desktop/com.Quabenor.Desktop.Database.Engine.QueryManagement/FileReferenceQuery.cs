using System;
using System.IO;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;
using System.Collections.Generic;
using com.Quabenor.Desktop.Database.Engine.TableManagers;

namespace com.Quabenor.Desktop.Database.Engine.QueryManagement
{
    /// <summary>
    /// Class to help when queryinf filesystem information
    /// </summary>
    public abstract class FileReferenceQuery : BaseQuery<FileQueryFilter>, IQueryFilter
    {
        /// <summary>
        /// Gets or sets the root folder.  So this query knows where to start
        /// </summary>
        /// <value>The root folder.</value>
        public String RootFolder { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="FileReferenceQuery"/> is NOT.
        /// </summary>
        /// <value><c>true</c> if NOT; otherwise, <c>false</c>.</value>
        public Boolean NOT { get; set; }

        /// <summary>
        /// Replaces any previously built query with a single group that holds only this one item.
        /// </summary>
        protected void BuildSimpleQuery(FileQueryFilterItem filterItem)
        {
            BuiltQuery = new FileQueryFilter();
            LinkedList<FileQueryFilterItem> q1 = new LinkedList<FileQueryFilterItem>();
            q1.AddLast(filterItem);
            BuiltQuery.AddLast(q1);
        }

        /// <summary>
        /// Initializes a new instance with the specified root folder.
        /// </summary>
        /// <param name="rootFolder">The root folder.</param>
        protected FileReferenceQuery(String rootFolder)
            : base()
        {
            // Null and empty are both rejected with ArgumentNullException.
            if (String.IsNullOrEmpty(rootFolder))
            {
                throw new ArgumentNullException("rootFolder");
            }
            if (rootFolder.IndexOfAny(Path.GetInvalidPathChars()) > 0)
            {
                throw new ArgumentException("Is not a valid path", "rootFolder");
            }
            // The setter is private, so the root folder is fixed once the constructor has checked
            // it.
            RootFolder = rootFolder;
        }
    }
}
