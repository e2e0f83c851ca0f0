using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Engine.TableManagers.Core;
using com.Quabenor.Desktop.Database.Models;

namespace com.Quabenor.Desktop.Database.Tables
{
    public class AvailableDownloadTable : SingleTableManager<AvailableDownloadModel, AvailableDownloadTable>
    {
        private const string AvailableDownloadTableName = "AvailableDownloadItems";

        internal AvailableDownloadTable(BaseDatabaseManager manager, DatabasePersistenceOptions persistenceOptions)
            : base(manager, AvailableDownloadTableName, persistenceOptions)
        {
        }
        /// <summary>
        /// Use to create a new instance of the table based on the given manager.
        /// </summary>
        public new static AvailableDownloadTable CreateInstance(DatabaseManager manager)
        {
            return SingleTableManager<AvailableDownloadModel, AvailableDownloadTable>.CreateInstance(manager);
        }
        /// <summary>
        /// Use to create an new instance of the table based on the default manager.
        /// </summary>
        public static new AvailableDownloadTable CreateInstance()
        {
            return SingleTableManager<AvailableDownloadModel, AvailableDownloadTable>.CreateInstance();
        }
    }
}
