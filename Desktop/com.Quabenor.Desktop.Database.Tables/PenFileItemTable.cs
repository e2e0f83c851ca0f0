/*
 * Manages the PenFileItems table of pen files and applications through the generic
 * SingleTableManager base, adding a load-error recovery hook and static lookups. Each static
 * lookup gets the table through CreateInstance, builds one of the nested query classes from its
 * arguments, runs it with ExecuteQuery and turns the ResultSet into one model, a list or null. The
 * nested classes only build filters on PenFileItemModel properties: single-condition ones hand one
 * filter item to BuildSimpleQuery, while multi-condition ones gather their items in one list
 * appended to BuiltQuery. GetGroupVersion builds on the group-name lookup and reduces its rows to
 * the lowest version.
 */
#define TRACE

using System;
using System.IO;
using System.Collections.Generic;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.GeneralQueries;
using com.Quabenor.Desktop.Database.Models;
using System.Linq.Expressions;

using com.Quabenor.Desktop.Utilities.Helpers;
using com.Quabenor.Common.Debugging.Logging;

namespace com.Quabenor.Desktop.Database.Tables
{
    /// <summary>
    /// Has single table management functionality and an instance is managed by a central manager.
    /// This table manages the files and applications installed on pens.
    /// </summary>
    public class PenFileItemTable : SingleTableManager<PenFileItemModel, PenFileItemTable>
    {
        /// <summary>
        /// Table name handed to the base constructor; every instance of this class works on this
        /// one table.
        /// </summary>
        private const string PenFileItemTableName = "PenFileItems";

        /// <summary>
        /// Internal, so code outside the assembly obtains the table through CreateInstance rather
        /// than constructing it directly.
        /// </summary>
        internal PenFileItemTable(BaseDatabaseManager manager, DatabasePersistenceOptions persistenceOptions)
            : base(manager, PenFileItemTableName, persistenceOptions)
        {
            // Subscribed in the constructor so every instance carries the recovery handler; the
            // handler answers the base through its two ref flags.
            this.DatabaseLoadError += new Engine.TableManagers.DatabaseLoadErrorEvent(PenFileItemTable_DatabaseLoadError);
        }

        /// <summary>
        /// Recovery for a table that fails to load: it moves the existing table file aside and asks
        /// for a reload from an empty table, so the stored PenFileItem rows are given up rather
        /// than blocking startup.
        /// </summary>
        void PenFileItemTable_DatabaseLoadError(ref bool tryReload, ref bool ignoreFailure, Exception e)
        {
            Logger.LogCategory("!!! Error loading PenFileItem table, backing up bad table and resetting.", "PenFileItemTable");

            // When no file exists at TableFullPath nothing is moved and both flags keep whatever
            // values the caller passed in.
            if (File.Exists(this.TableFullPath))
            {
                // try moving the table file 
                try
                {
                    // The tick count makes each backup name distinct, so repeated failures do not
                    // collide: a table at X is renamed to X_bad followed by the current
                    // DateTime.Now.Ticks.
                    File.Move(this.TableFullPath, this.TableFullPath + "_bad" + DateTime.Now.Ticks);

                    // fall through, the table will be reloaded
                    tryReload = true;
                    // Both flags set: reload the table, now without its old file, and do not
                    // surface the original load exception.
                    ignoreFailure = true;
                }
                catch (Exception ex)
                {
                    // did not work
                    Logger.LogCategory("Error on Database Load retry:" + ex.Message, "PenFileItemTable");
                    // The move failed, so a reload would hit the same file; ignoreFailure is left
                    // untouched.
                    tryReload = false;
                }
            }
        }




        /// <summary>
        /// Central location for creating a table instance. Tables need to 
        /// be created using this so that their construction is managed centrally.  
        /// </summary>
        /// <returns>The table instance</returns>
        public static PenFileItemTable CreateInstance(DatabaseManager manager)
        {
            // Forwards to the generic base factory, which the class summary says manages
            // construction centrally for the given manager.
            return SingleTableManager<PenFileItemModel, PenFileItemTable>.CreateInstance(manager);
        }

        /// <summary>
        /// Central location for creating a table instance. Tables need to 
        /// be created using this so that their construction is managed centrally.  
        /// </summary>
        /// <returns>The table instance</returns>
        public static PenFileItemTable CreateInstance()
        {
            // Same as the overload above but without an explicit manager; every static lookup
            // below uses this overload.
            return SingleTableManager<PenFileItemModel, PenFileItemTable>.CreateInstance();
        }

        /// <summary>
        /// Returns the first row matching both the pen and the penlet GUID, or null when none
        /// matches.
        /// </summary>
        public static PenFileItemModel GetInstalledPenletByPenAndGUID(long penID, string penletGUID)
        {
            // The query constructor validates first, so a null or empty GUID or a negative penID
            // throws ArgumentNullException here, before the table is touched, and the exception is
            // not caught.
            QueryGetInstalledPenletByPenAndGUID query = new QueryGetInstalledPenletByPenAndGUID(penID, penletGUID);
            // get instance of table
            PenFileItemTable table = PenFileItemTable.CreateInstance();
            ResultSet<PenFileItemModel> resultSet = table.ExecuteQuery(query);
            if (resultSet.HasData())
            {
                // If several rows match, only the first value from the result set is returned.
                return resultSet.GetFirstValue();
            }
            return null;
        }

        /// <summary>
        /// Query and retrieve a PenFileItem using its databaseid
        /// </summary>
        /// <param name="databaseID">The database ID</param>
        /// <returns>Returns PenFileItem for specified ID or null if not found</returns>
        public static PenFileItemModel GetPenFileItemByDatabaseID(long databaseID)
        {
            // Stays null unless GetRow assigns it.
            PenFileItemModel pApp = null;
            try
            {
                PenFileItemTable table = PenFileItemTable.CreateInstance();
                // GetRow looks the row up directly by its database ID, without a query object.
                pApp = table.GetRow(databaseID);
            }
            catch
            {
                // Any exception from creating the table or reading the row is swallowed and
                // reported as null, so callers cannot tell a failure from a missing row.
                return null;
            }
            return pApp;
        }


        /// <summary>
        /// Simple query to get a PenFileItem using its corresponding PenID
        /// </summary>
        /// <param name="penID">the database ID for the corresponding pen</param>
        /// <returns>A list of PenFileItems</returns>
        public static List<PenFileItemModel> GetPenFileItemsByPen(long penID)
        {
            // Throws ArgumentNullException for a negative penID; zero is accepted.
            PenFileItemTable.QuerySelectPenApplicationByPenID query = new PenFileItemTable.QuerySelectPenApplicationByPenID(penID);
            PenFileItemTable table = PenFileItemTable.CreateInstance();
            // Rows is keyed, so its Values are copied into a new list; the caller gets its own
            // list, and an empty one rather than null when nothing matches.
            ResultSet<PenFileItemModel> resultSet = table.ExecuteQuery(query);
            if (resultSet.Rows.Count > 0)
                return new List<PenFileItemModel>( resultSet.Rows.Values );
            else
                return new List<PenFileItemModel>();
        }

        /// <summary>
        /// Unlike the pen-only lookup, neither argument is validated here; a null or negative value
        /// goes straight into the filter.
        /// </summary>
        public static List<PenFileItemModel> GetPenFileItemsByPenAndGroupName(long penID, string groupName)
        {
            PenFileItemTable.QuerySelectPenApplicationByPenIDAndGroupName query = new PenFileItemTable.QuerySelectPenApplicationByPenIDAndGroupName(penID, groupName);
            PenFileItemTable table = PenFileItemTable.CreateInstance();
            ResultSet<PenFileItemModel> resultSet = table.ExecuteQuery(query);
            if (resultSet.Rows.Count > 0)
                return new List<PenFileItemModel>(resultSet.Rows.Values);
            else
                return new List<PenFileItemModel>();
        }

        /// <summary>
        /// Same shape as GetPenFileItemsByPen, with TransferStatus added as a second equality
        /// filter.
        /// </summary>
        public static List<PenFileItemModel> GetPenFileItemsByPenAndTransferStatus(long penID, PenFileItemModel.TransferStatusType status)
        {
            PenFileItemTable.QuerySelectPenApplicationByPenIDAndTransferStatus query = new PenFileItemTable.QuerySelectPenApplicationByPenIDAndTransferStatus(penID, status);
            PenFileItemTable table = PenFileItemTable.CreateInstance();
            ResultSet<PenFileItemModel> resultSet = table.ExecuteQuery(query);
            if (resultSet.Rows.Count > 0)
                return new List<PenFileItemModel>(resultSet.Rows.Values);
            else
                return new List<PenFileItemModel>();
        }

        /// <summary>
        /// Combines the pen, group-name and transfer-status filters; like the other list lookups it
        /// returns an empty list, never null, on no match.
        /// </summary>
        public static List<PenFileItemModel> GetPenFileItemsByPenAndGroupNameAndTransferStatus(long penID, string groupName,PenFileItemModel.TransferStatusType status)
        {
            PenFileItemTable.QuerySelectPenApplicationByPenIDAndGroupNameAndTransferStatus query = new PenFileItemTable.QuerySelectPenApplicationByPenIDAndGroupNameAndTransferStatus(penID, groupName, status);
            PenFileItemTable table = PenFileItemTable.CreateInstance();
            ResultSet<PenFileItemModel> resultSet = table.ExecuteQuery(query);
            if (resultSet.Rows.Count > 0)
                return new List<PenFileItemModel>(resultSet.Rows.Values);
            else
                return new List<PenFileItemModel>();
        }

        /// <summary>
        /// Reports a group's version as the lowest GroupVersion among its items on the pen, or 0.0
        /// when the pen has no items in that group.
        /// </summary>
        public static Version GetGroupVersion(long penID, string groupName)
        {
            List<PenFileItemModel> resultSet = PenFileItemTable.GetPenFileItemsByPenAndGroupName(penID, groupName);
            if (resultSet.Count == 0)
                return new Version(0, 0);

            // Seeds the minimum with the first item; the loop revisits that item, which leaves the
            // result unchanged.
            Version groupVersion = VersionHelper.GetVersionFromString(resultSet[0].GroupVersion);

            foreach (PenFileItemModel item in resultSet)
            {
                Version thisItemVersion = VersionHelper.GetVersionFromString(item.GroupVersion);
                // Keeps the smaller version: items at "1.2" and "1.0" yield 1.0, so one outdated
                // item sets the version for the whole group.
                if (thisItemVersion < groupVersion)
                    groupVersion = thisItemVersion;
            }

            return groupVersion;
        }

        /// <summary>
        /// Query that will select a PenFileItem by its corresponding PenID
        /// </summary>
        public class QuerySelectPenApplicationByPenID : SingleTableQuery
        {
            public QuerySelectPenApplicationByPenID(long penID)
            {
                // Zero is allowed; only negative IDs are rejected, and the exception type used is
                // ArgumentNullException.
                if (penID < 0)
                {
                    throw new ArgumentNullException("penID", "must be greater than or equal to zero");
                }

                // add pen selection
                ObjectQueryFilterItem penIDFilterItem = new ObjectQueryFilterItem()
                {
                    PropertyInfo = typeof(PenFileItemModel).GetProperty("PenID"),
                    Value = penID,
                    QueryOperator = ObjectQueryOperator.Equals,
                };

                // A single equality filter on PenID, passed to the base's BuildSimpleQuery.
                BuildSimpleQuery(penIDFilterItem);
            }
        }

        /// <summary>
        /// Query that will select a PenFileItem by its unique ID
        /// </summary>
        public class QuerySelectPenApplicationByID : SingleTableQuery
        {
            /// <summary>
            /// Validates the same way as the PenID query, then filters only on the row's ID
            /// property.
            /// </summary>
            public QuerySelectPenApplicationByID(long penApplicationID)
            {
                if (penApplicationID < 0)
                {
                    throw new ArgumentNullException("penApplicationID", "must be greater than or equal to zero");
                }
                // add id selection
                ObjectQueryFilterItem idFilterItem = new ObjectQueryFilterItem()
                {
                    PropertyInfo = typeof(PenFileItemModel).GetProperty("ID"),
                    Value = penApplicationID,
                    QueryOperator = ObjectQueryOperator.Equals,
                };

                BuildSimpleQuery(idFilterItem);
            }
        }

        /// <summary>
        /// Selects the row whose GUID and PenID both equal the given values; used by
        /// GetInstalledPenletByPenAndGUID.
        /// </summary>
        public class QueryGetInstalledPenletByPenAndGUID : SingleTableQuery
        {
            public QueryGetInstalledPenletByPenAndGUID(long penID, string penletGUID)
            {
                // The GUID is checked before the pen ID, so when both are invalid the exception
                // names penletGUID.
                if (string.IsNullOrEmpty(penletGUID))
                {
                    throw new ArgumentNullException("penletGUID");
                }
                if (penID<0)
                {
                    throw new ArgumentNullException("penID", "must be greater than or equal to zero");
                }


                // A fresh filter is assigned instead of calling BuildSimpleQuery, because two
                // conditions are needed.
                this.BuiltQuery = new ObjectQueryFilter();
                LinkedList<ObjectQueryFilterItem> andExpression = new LinkedList<ObjectQueryFilterItem>();

                // add GUID selection
                ObjectQueryFilterItem fileItem = new ObjectQueryFilterItem()
                {
                    PropertyInfo = typeof(PenFileItemModel).GetProperty("GUID"),
                    Value = penletGUID,
                    QueryOperator = ObjectQueryOperator.Equals,
                };
                // Filter items are gathered in one list, which the code names andExpression; after
                // both are added the whole list becomes a single entry of BuiltQuery.
                andExpression.AddLast(fileItem);

                // add pen selection too
                fileItem = new ObjectQueryFilterItem()
                {
                    PropertyInfo = typeof(PenFileItemModel).GetProperty("PenID"),
                    Value = penID,
                    QueryOperator = ObjectQueryOperator.Equals,
                };
                andExpression.AddLast(fileItem);


                // add it to our query
                this.BuiltQuery.AddLast(andExpression);
            }

                
        }

        /// <summary>
        /// Query that will select a PenFileItem by its unique ID and PenID
        /// </summary>
        public class QuerySelectPenApplicationByPenApplicationIDAndPenID : SingleTableQuery
        {
            /// <summary>
            /// Same two-filter pattern as the GUID query, matching the row ID together with the pen
            /// ID; both IDs must be zero or greater.
            /// </summary>
            public QuerySelectPenApplicationByPenApplicationIDAndPenID(long penApplicationID, long penID)
            {
                if (penApplicationID < 0)
                {
                    throw new ArgumentNullException("penApplicationID", "must be greater than or equal to zero");
                }
                if (penID<0)
                {
                    throw new ArgumentNullException("penID", "must be greater than or equal to zero");
                }


                this.BuiltQuery = new ObjectQueryFilter();
                LinkedList<ObjectQueryFilterItem> andExpression = new LinkedList<ObjectQueryFilterItem>();

                // add id selection
                ObjectQueryFilterItem idFilterItem = new ObjectQueryFilterItem()
                {
                    PropertyInfo = typeof(PenFileItemModel).GetProperty("ID"),
                    Value = penApplicationID,
                    QueryOperator = ObjectQueryOperator.Equals,
                };
                andExpression.AddLast(idFilterItem);

                // add pen selection
                idFilterItem = new ObjectQueryFilterItem()
                {
                    PropertyInfo = typeof(PenFileItemModel).GetProperty("PenID"),
                    Value = penID,
                    QueryOperator = ObjectQueryOperator.Equals,
                };
                andExpression.AddLast(idFilterItem);


                // add it to our query
                this.BuiltQuery.AddLast(andExpression);
            }
        }

        /// <summary>
        /// No argument checks: a negative penID or a null groupName is placed in the filter as
        /// given.
        /// </summary>
        public class QuerySelectPenApplicationByPenIDAndGroupName : SingleTableQuery
        {
            /// <summary>
            /// Backs GetPenFileItemsByPenAndGroupName and, through it, GetGroupVersion.
            /// </summary>
            public QuerySelectPenApplicationByPenIDAndGroupName(long penID, string groupName)
            {
                this.BuiltQuery = new ObjectQueryFilter();
                LinkedList<ObjectQueryFilterItem> andExpression = new LinkedList<ObjectQueryFilterItem>();

                // add pen selection
                ObjectQueryFilterItem idFilterItem = new ObjectQueryFilterItem()
                {
                    PropertyInfo = typeof(PenFileItemModel).GetProperty("PenID"),
                    Value = penID,
                    QueryOperator = ObjectQueryOperator.Equals,
                };
                andExpression.AddLast(idFilterItem);

                // add groupName selection
                idFilterItem = new ObjectQueryFilterItem()
                {
                    PropertyInfo = typeof(PenFileItemModel).GetProperty("GroupName"),
                    Value = groupName,
                    QueryOperator = ObjectQueryOperator.Equals,
                };
                andExpression.AddLast(idFilterItem);


                // add it to our query
                this.BuiltQuery.AddLast(andExpression);
            }
        }

        public class QuerySelectPenApplicationByPenIDAndTransferStatus : SingleTableQuery
        {
            /// <summary>
            /// The status filter's value is the TransferStatusType enum itself, compared with
            /// Equals against the model's TransferStatus property.
            /// </summary>
            public QuerySelectPenApplicationByPenIDAndTransferStatus(long penID, PenFileItemModel.TransferStatusType status)
            {
                this.BuiltQuery = new ObjectQueryFilter();
                LinkedList<ObjectQueryFilterItem> andExpression = new LinkedList<ObjectQueryFilterItem>();

                // add pen selection
                ObjectQueryFilterItem filterItem = new ObjectQueryFilterItem()
                {
                    PropertyInfo = typeof(PenFileItemModel).GetProperty("PenID"),
                    Value = penID,
                    QueryOperator = ObjectQueryOperator.Equals,
                };
                andExpression.AddLast(filterItem);

                // add tranferstatus
                filterItem = new ObjectQueryFilterItem()
                {
                    PropertyInfo = typeof(PenFileItemModel).GetProperty("TransferStatus"),
                    Value = status,
                    QueryOperator = ObjectQueryOperator.Equals,
                };
                andExpression.AddLast(filterItem);


                // add it to our query
                this.BuiltQuery.AddLast(andExpression);
            }
        }

        public class QuerySelectPenApplicationByPenIDAndGroupNameAndTransferStatus : SingleTableQuery
        {
            /// <summary>
            /// Three filter items, pen, group name and transfer status, placed in the same list;
            /// like the group-name query it performs no argument checks.
            /// </summary>
            public QuerySelectPenApplicationByPenIDAndGroupNameAndTransferStatus(long penID, string groupName, PenFileItemModel.TransferStatusType status)
            {
                this.BuiltQuery = new ObjectQueryFilter();
                LinkedList<ObjectQueryFilterItem> andExpression = new LinkedList<ObjectQueryFilterItem>();

                // add pen selection
                ObjectQueryFilterItem filterItem = new ObjectQueryFilterItem()
                {
                    PropertyInfo = typeof(PenFileItemModel).GetProperty("PenID"),
                    Value = penID,
                    QueryOperator = ObjectQueryOperator.Equals,
                };
                andExpression.AddLast(filterItem);

                // add groupName selection
                filterItem = new ObjectQueryFilterItem()
                {
                    PropertyInfo = typeof(PenFileItemModel).GetProperty("GroupName"),
                    Value = groupName,
                    QueryOperator = ObjectQueryOperator.Equals,
                };
                andExpression.AddLast(filterItem);

                // add tranferstatus
                filterItem = new ObjectQueryFilterItem()
                {
                    PropertyInfo = typeof(PenFileItemModel).GetProperty("TransferStatus"),
                    Value = status,
                    QueryOperator = ObjectQueryOperator.Equals,
                };
                andExpression.AddLast(filterItem);

                // add it to our query
                this.BuiltQuery.AddLast(andExpression);
            }
        }

    }
}
