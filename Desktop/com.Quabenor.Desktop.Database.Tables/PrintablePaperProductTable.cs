/*
 * Manages PrintablePaperProductModel rows in the table named PrintablePaperProductItems. Querying
 * and persistence come from SingleTableManager; this class supplies only the table name and typed
 * factory methods.
 */
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;
using com.Quabenor.Desktop.Database.Engine.TableManagers;
using com.Quabenor.Desktop.Database.Engine.TableManagers.Core;
using com.Quabenor.Desktop.Database.Models;

namespace com.Quabenor.Desktop.Database.Tables
{
    public class PrintablePaperProductTable : SingleTableManager<PrintablePaperProductModel, PrintablePaperProductTable>
    {
        private const string _tableName = "PrintablePaperProductItems";

        /// <summary>
        /// Internal, so code outside the assembly obtains instances through CreateInstance.
        /// </summary>
        internal PrintablePaperProductTable(BaseDatabaseManager manager, DatabasePersistenceOptions persistenceOptions)
            : base(manager, _tableName, persistenceOptions)
        {
        }

        /// <summary>
        /// new hides the base factory so callers get PrintablePaperProductTable without a cast; the
        /// parameterless overload uses the default manager.
        /// </summary>
        public new static PrintablePaperProductTable CreateInstance(DatabaseManager manager)
        {
            return SingleTableManager<PrintablePaperProductModel, PrintablePaperProductTable>.CreateInstance(manager);
        }

        public static new PrintablePaperProductTable CreateInstance()
        {
            return SingleTableManager<PrintablePaperProductModel, PrintablePaperProductTable>.CreateInstance();
        }
    }
}
