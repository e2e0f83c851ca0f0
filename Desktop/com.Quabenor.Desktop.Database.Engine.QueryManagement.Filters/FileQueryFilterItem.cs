using System;

namespace com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters
{
    public class FileQueryFilterItem
    {
        /// <summary>
        /// Gets or sets the filename wildcard.
        /// </summary>
        /// <value>The filename wildcard.</value>
        public String FilenameWildcard { get; set; }
        /// <summary>
        /// Gets or sets the folder which contains the files
        /// </summary>
        public String Folder {get; set;}
        /// <summary>
        /// Gets or sets a value indicating whether to search sub folders.
        /// </summary>
        public Boolean Recursive { get; set; }
        /// <summary>
        /// A bound left null does not count toward RequiresFileInfo.
        /// </summary>
        public Int64? MinimumFileSize { get; set; }
        public Int64? MaximumFileSize { get; set; }
        public DateTime? MaximumModifiedDate { get; set; }
        public DateTime? MinimumModifiedDate { get; set; }
        public Boolean IncludeRootFolder { get; set; }

        /// <summary>
        /// True when any size or date bound is set, meaning the filename and folder alone cannot
        /// decide a match.
        /// </summary>
        public Boolean RequiresFileInfo
        {
            get
            {
                return (MinimumFileSize.HasValue || MaximumFileSize.HasValue ||
                    MinimumModifiedDate.HasValue || MaximumModifiedDate.HasValue);
            }
        }
    }
}
