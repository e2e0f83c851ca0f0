using System;
using System.Linq;
using com.Quabenor.Desktop.Database.Engine.TableManagers;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;

namespace com.Quabenor.Desktop.Database.Engine.QueryManagement.GeneralQueries
{
    /// <summary>
    /// Query to select evry record from a seperated file type
    /// </summary>
    /// <typeparam name="ModelType">The type of the model type.</typeparam>
    public class SepFilesSelectAll<ModelType> : SeperatedFilesQuery where ModelType : BaseObjectAndFileModel, IModel, new()
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SepFilesSelectAll&lt;ModelType&gt;"/> class.
        /// </summary>
        /// <param name="SourceTableType">Type of the source table.</param>
        public SepFilesSelectAll(BaseSeperatedFilesTableManager<ModelType> SourceTableType)
            : base(SourceTableType.RootTableStorageFolder)
        {
            FileQueryFilterItem item = new FileQueryFilterItem();
            // If GetSearchFileName returns "Orders", the wildcard becomes "Orders*.EDB".
            item.FilenameWildcard = String.Format("{0}*{1}", SourceTableType.GetSearchFileName(), ".EDB");
            // Every subfolder below the root table storage folder is searched.
            item.Recursive = true;
            // No size or date bound is set, so this item never requires file info.
            BuildSimpleQuery(item, null);
        }
    }
}
