#define TRACE

using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.GeneralQueries;

namespace com.Quabenor.Desktop.Database.Tables
{
    /// <summary>
    /// Has single table management functionality and an instance is managed by a central manager.
    /// This table manages startup actions to take when pulling data off the pen.
    /// </summary>
    public class StartupActionTable : SingleTableManager<StartupActionModel, StartupActionTable>
    {

        /// <summary>
        /// This name is passed to the base manager, so renaming it makes every query target a
        /// different table.
        /// </summary>
        private const string StartupTableName = "StartupActions";

        /// <summary>
        /// Internal so that instances come from CreateInstance rather than direct construction.
        /// </summary>
        internal StartupActionTable(BaseDatabaseManager manager, DatabasePersistenceOptions persistenceOptions)
            : base(manager, StartupTableName, persistenceOptions)
        {
        }

        /// <summary>
        /// Central location for creating a table instance. Tables need to 
        /// be created using this so that their construction is managed centrally.  
        /// </summary>
        /// <returns>The table instance</returns>
        public static StartupActionTable CreateInstance(DatabaseManager manager)
        {
            return SingleTableManager<StartupActionModel, StartupActionTable>.CreateInstance(manager);
        }

        /// <summary>
        /// Central location for creating a table instance. Tables need to 
        /// be created using this so that their construction is managed centrally.  
        /// </summary>
        /// <returns>The table instance</returns>
        public static new StartupActionTable CreateInstance()
        {
            // Hides the inherited parameterless CreateInstance, so callers on this class get a
            // StartupActionTable without naming the generic base type.
            return SingleTableManager<StartupActionModel, StartupActionTable>.CreateInstance();
        }

        /// <summary>
        /// Reads every row of this table, with no filter applied here.
        /// </summary>
        public static ResultSet<StartupActionModel> GetStartupActions()
        {
            StartupActionTable table = CreateInstance();
            ResultSet<StartupActionModel> results = table.ExecuteQuery(new SingleTableSelectAll());
            return results;
        }

  

    }
}
