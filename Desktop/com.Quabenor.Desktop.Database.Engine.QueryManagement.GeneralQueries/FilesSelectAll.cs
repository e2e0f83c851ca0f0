/*
 * Builds a file query for a folder from a single filter item that matches every file name,
 * optionally including subfolders.
 */
using System;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;
namespace com.Quabenor.Desktop.Database.Engine.QueryManagement.GeneralQueries
{
    public class FilesSelectAll : FileReferenceQuery
    {
        public FilesSelectAll(String folder, Boolean recursive)
            : base(folder)
        {
            var item = new FileQueryFilterItem() { FilenameWildcard = "*.*", Recursive = recursive };
            BuildSimpleQuery( item);
        }
    }
}
