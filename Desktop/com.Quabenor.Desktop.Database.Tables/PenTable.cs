/*
 * Reads and writes pen rows in the "Pens" table, mostly through the one shared PenTable that
 * CreateInstance() caches in SingleTableManager. Each nested query class looks up one PenModel
 * property by name with reflection and passes a single filter item to BuildSimpleQuery. The table
 * methods run those queries and turn the ResultSet into a bool, the first row, a list or null. The
 * static helpers first call CreateInstance(), which throws if the database manager is not
 * initialized. Two comparers order pens by name or by the time each was last selected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.GeneralQueries;
using com.Quabenor.Desktop.Database.Engine.TableManagers.Core;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Common.Controls.Objects;
using com.Quabenor.Common.Debugging;

namespace com.Quabenor.Desktop.Database.Tables
{
    public class PenTable : SingleTableManager<PenModel, PenTable>
    {
        /// <summary>
        /// Sorts pens on Name using the given culture; it differs from OrderPensBySelectedTime only
        /// in the property and the boolean passed to PropertyComparer.
        /// </summary>
        public class OrderPensForPenSelector : PropertyComparer<PenModel>
        {
            public OrderPensForPenSelector(CultureInfo cultureInfo) : base(new List<string>(new string[] { "Name" }), false, cultureInfo) { }
        }

        public class OrderPensBySelectedTime : PropertyComparer<PenModel>
        {
            public OrderPensBySelectedTime(CultureInfo cultureInfo) : base(new List<string>(new string[] { "TimePenLastSelected" }), true, cultureInfo) { }
        }

        #region Query Logic
        public class QuerySelectPenBySerial : SingleTableQuery
        {
            public QuerySelectPenBySerial(string penSerial)
            {
                // Both null and "" throw ArgumentNullException, so an empty serial never reaches
                // the query.
                if (string.IsNullOrEmpty(penSerial))
                    throw new ArgumentNullException("penSerial", "Cant have null or zero length penSerial parameter");                

                ObjectQueryFilterItem queryItem = new ObjectQueryFilterItem()
                {
                    PropertyInfo = typeof(PenModel).GetProperty("SerialNumber"),
                    Value = penSerial,
                    QueryOperator = ObjectQueryOperator.Equals
                };

                this.BuildSimpleQuery(queryItem);
            }
        }

        public class QuerySelectPensBySerials : SingleTableQuery
        {
            public QuerySelectPensBySerials(ICollection<string> penSerials)
            {
                // An empty collection is rejected the same way as null, so a query always has at
                // least one serial.
                if (penSerials == null || penSerials.Count < 1)
                {
                    throw new ArgumentNullException("penSerials", "Cant have null or zero length penSerial parameter");
                }

                ObjectQueryFilterItem queryItem = new ObjectQueryFilterItem()
                {
                    PropertyInfo = typeof(PenModel).GetProperty("SerialNumber"),
                    Value = penSerials,
                    QueryOperator = ObjectQueryOperator.Equals
                };

                this.BuildSimpleQuery(queryItem);
            }
        }

        public class QuerySelectPenByID : SingleTableQuery
        {
            public QuerySelectPenByID(long penID)
            {
                ObjectQueryFilterItem QueryItem = new ObjectQueryFilterItem()
                {
                    PropertyInfo = typeof(PenModel).GetProperty("ID"),
                    Value = penID,
                    QueryOperator = ObjectQueryOperator.Equals
                };

                this.BuildSimpleQuery(QueryItem);
            }
        }

        public class QuerySelectPenByName : SingleTableQuery
        {
             public QuerySelectPenByName (string penName, bool caseSensitive)
            {
                // With caseSensitive false, a stored "Smartpen 1" matches a penName of "smartpen
                // 1".
                ObjectQueryOperator equalityOperator = (caseSensitive) ? ObjectQueryOperator.Equals : ObjectQueryOperator.StringEqualsCaseInsensitive;

                ObjectQueryFilterItem queryItem = new ObjectQueryFilterItem()
                {
                    PropertyInfo = typeof(PenModel).GetProperty("Name"),
                    Value = penName,
                    QueryOperator = equalityOperator
                };

                this.BuildSimpleQuery(queryItem);
             }

        }
        #endregion
        #region Private Data

        // for Pens table
        private const string PenTableName = "Pens";
   
        #endregion

        #region Constructor

        internal PenTable(BaseDatabaseManager manager, DatabasePersistenceOptions persistenceOptions) : base(manager, PenTableName, persistenceOptions) { }
        #endregion

        public bool PenNameExists(string penNameToCheck)
        {
            // The name match ignores case, so "SMARTPEN 2" counts as existing when "smartpen 2" is
            // stored.
            ResultSet<PenModel> penResult = ExecuteQuery(new QuerySelectPenByName(penNameToCheck, false));
            return penResult.Rows.Count > 0;
        }

        public static PenModel GetPenByName(string penNameToCheck)
        {
            PenTable pTable = CreateInstance();
            ResultSet<PenModel> penResult = pTable.ExecuteQuery(new QuerySelectPenByName(penNameToCheck, false));
            // Returns the first matching row, or null when the name matches no pen; the match
            // ignores case.
            if (penResult.HasData())
            {
                return penResult.GetFirstValue();
            }
            else
            {
                return null;
            }
        }

        public static PenModel GetPenBySerialNumber(string penSerialNumber)
        {
            PenTable pTable = CreateInstance();
            // QuerySelectPenBySerial throws for a null or empty serial before any lookup is made.
            ResultSet<PenModel> penResult = pTable.ExecuteQuery(new QuerySelectPenBySerial(penSerialNumber));
            if (penResult.HasData())
            {
                return penResult.GetFirstValue();
            }
            else
            {
                return null;
            }
        }

        public static ulong? GetPenLastTransferTime(long databaseID)
        {
            PenTable pTable = CreateInstance();
            PenModel penModel = pTable.GetRow(databaseID);
            if (penModel == null)
                throw new ArgumentOutOfRangeException("databaseID", "Pen " + databaseID + " does not exist in the database.");
            return penModel.LastTransferRTCTime;
        }

        public static string GetPenName(long databaseID)
        {
            PenTable pTable = CreateInstance();
            ResultSet<PenModel> penResult;
            
            // Looks the pen up with an ID query and reads the Name of the first row.
            penResult = pTable.ExecuteQuery(new QuerySelectPenByID(databaseID));
            PenModel pen = penResult.GetFirstValue();
            return pen.Name;
        }

        /// <summary>
        /// Loads every pen once, then tries "smartpen 1", "smartpen 2" and so on, and returns the
        /// first name that no pen uses. With pens named "smartpen 1" and "smartpen 3", the loop
        /// returns "smartpen 2". The match is exact and case-sensitive, unlike PenNameExists, so a
        /// pen named "Smartpen 1" does not block "smartpen 1".
        /// </summary>
        public string GetNewPenName()
        {
            // query for all pens in the database
            ResultSet<PenModel> results = ExecuteQuery(new SingleTableSelectAll());

            // start with 1
            int number = 1;
            string text;
            while (true)
            {
                text = "smartpen " + number;

                // check existing pens for name
                bool found = false;
                foreach (PenModel penModel in results.Rows.Values)
                {
                    if (text == penModel.Name)
                    {
                        found = true;
                        break;
                    }
                }

                // found a name that's not in the list of pens
                if (!found)
                    break;
                number++;
            }
            return text;
        }

        public static List<PenModel> GetAllPens()
        {
            PenTable pTable = CreateInstance();

            // query for all pens in the database
            ResultSet<PenModel> penResult = pTable.ExecuteQuery(new SingleTableSelectAll());

            // return the List of rows in the ResultSet
            if (penResult.Rows.Count < 1)
                return new List<PenModel>();

            // Copies the row values into a new list, so the caller gets an empty list when there
            // are no rows, never null.
            return new List<PenModel>(penResult.Rows.Values);
        }

        #region Overrides

        /// <summary>
        /// new hides the protected base method and exposes it publicly with the PenTable type. This
        /// overload creates and registers an extra table on every call instead of returning the
        /// cached one.
        /// </summary>
        public new static PenTable CreateInstance(DatabaseManager manager)
        {
            return SingleTableManager<PenModel, PenTable>.CreateInstance(manager);
        }

        /// <summary>
        /// Returns the shared cached table and creates it on the first call.
        /// </summary>
        public new static PenTable CreateInstance()
        {
            return SingleTableManager<PenModel, PenTable>.CreateInstance();
        }
        #endregion

        public static void SetUpdatingGroupNameForPen(long penID, string groupName)
        {
            // Both CreateInstance() calls return the same cached table, so the row is read and
            // written back through one instance.
            PenModel pen = CreateInstance().GetRow(penID);
            // An unknown penID does nothing: nothing is written and no error is raised.
            if (pen != null)
            {
                pen.UpdatingGroupName = groupName;
                CreateInstance().UpdateItem(pen);
            }
        }

        public static string GetUpdatingGroupNameForPen(long penID)
        {
            PenModel pen = CreateInstance().GetRow(penID);
            if (pen != null)
            {
                return pen.UpdatingGroupName;
            }
            // An unknown penID gives "" rather than null or an exception.
            return "";
        }
    }

}
