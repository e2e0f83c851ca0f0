/*
 * Query that matches a single file. The given path is split so that its directory becomes the root
 * folder and its file name becomes the wildcard, searched without recursion.
 */
using System.IO;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;

namespace com.Quabenor.Desktop.Database.Engine.QueryManagement.GeneralQueries
{
    public class SepFilesSelectByFilename<ModelType> : SeperatedFilesQuery where ModelType : BaseObjectAndFileModel, IModel, new()
    {
        /// <summary>
        /// Example: C:\Data\Users.tbl gives root C:\Data and wildcard Users.tbl; a bare name with
        /// no directory gives an empty root, which the base constructor rejects.
        /// </summary>
        public SepFilesSelectByFilename(string filename)
            : base(Path.GetDirectoryName(filename))
        {
            var fileFilerItem = new FileQueryFilterItem
            {
                FilenameWildcard = Path.GetFileName(filename),
                Recursive = false,
                IncludeRootFolder = true
            };

            BuildSimpleQuery(fileFilerItem, null);
        }
    }
}
