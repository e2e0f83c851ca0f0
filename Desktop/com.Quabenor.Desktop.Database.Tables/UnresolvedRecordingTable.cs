/*
 * Selects rows of the UnresolvedRecordings table as UnresolvedRecording objects.
 * GetUnresolvedRecordingsBySessionID runs the session query against the table from the
 * parameterless CreateInstance and copies the matching rows into a list. Each query class builds
 * an ObjectQueryFilter whose items are grouped in one list and compared against
 * UnresolvedRecording properties looked up by name. The combinations are: GUID with copy and
 * revision; session with exact stroke start and end times; session alone; and notebook details
 * with an inclusive upper bound on stroke end time.
 */
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;
using com.Quabenor.Desktop.Database.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace com.Quabenor.Desktop.Database.Tables {
    public class UnresolvedRecordingTable : SingleTableManager<UnresolvedRecording, UnresolvedRecordingTable> {

        #region Table\Row\File Constants

        /// <summary>
        /// The base constructor uses this name, so every query below runs against this table.
        /// </summary>
        private const string UnresolvedRecordingTableName = "UnresolvedRecordings";

        #endregion

        #region Construction

        internal UnresolvedRecordingTable(BaseDatabaseManager manager, DatabasePersistenceOptions persistenceOptions)
            : base(manager, UnresolvedRecordingTableName, persistenceOptions) {
        }

        /// <summary>
        /// Hides the base factory to return UnresolvedRecordingTable and forwards the manager, so
        /// the table is bound to it.
        /// </summary>
        public static new UnresolvedRecordingTable CreateInstance(DatabaseManager manager) {
            return SingleTableManager<UnresolvedRecording, UnresolvedRecordingTable>.CreateInstance(manager);
        }

        public static new UnresolvedRecordingTable CreateInstance() {
            return SingleTableManager<UnresolvedRecording, UnresolvedRecordingTable>.CreateInstance();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a new list on each call. Changes to that list do not affect the result set's
        /// Rows, because the values are copied by the List constructor.
        /// </summary>
        public static List<UnresolvedRecording> GetUnresolvedRecordingsBySessionID(long sessionID) {
            UnresolvedRecordingTableQueries.QuerySelectUnresolvedBySessionID query = new UnresolvedRecordingTableQueries.QuerySelectUnresolvedBySessionID(sessionID);
            ResultSet<UnresolvedRecording> result = UnresolvedRecordingTable.CreateInstance().ExecuteQuery(query);
            // When no row has the session ID, callers get an empty list rather than null.
            if (result.Rows.Count == 0) {
                return new List<UnresolvedRecording>();
            }

            return new List<UnresolvedRecording>(result.Rows.Values);
        }

        #endregion

        #region Nested


        /// <summary>
        /// Serves only as a container for query classes; its constructor does nothing and instances
        /// hold no state.
        /// </summary>
        public class UnresolvedRecordingTableQueries {
            public UnresolvedRecordingTableQueries() { }

            /// <summary>
            /// Matches NotebookGUID, NotebookCopy and ArchiveRevision by equality, and the rev
            /// argument is the one compared with ArchiveRevision.
            /// </summary>
            public class QuerySelectUnresolvedByNotebookGuidCopyAndRev : SingleTableQuery {

                /// <summary>
                /// DebuggerStepThrough makes the debugger step over this constructor instead of
                /// into it. The same holds for the other query constructors marked with it.
                /// </summary>
                [DebuggerStepThrough]
                public QuerySelectUnresolvedByNotebookGuidCopyAndRev(String notebookGuid, int copy, int rev) {
                    BuiltQuery = new ObjectQueryFilter();
                    LinkedList<ObjectQueryFilterItem> filtersList = new LinkedList<ObjectQueryFilterItem>();

                    ObjectQueryFilterItem filterNotebookGuid = new ObjectQueryFilterItem() {
                        PropertyInfo = typeof(UnresolvedRecording).GetProperty("NotebookGUID"),
                        Value = notebookGuid,
                        QueryOperator = ObjectQueryOperator.Equals
                    };
                    filtersList.AddLast(filterNotebookGuid);

                    ObjectQueryFilterItem filterNotebookCopy = new ObjectQueryFilterItem() {
                        PropertyInfo = typeof(UnresolvedRecording).GetProperty("NotebookCopy"),
                        Value = copy,
                        QueryOperator = ObjectQueryOperator.Equals
                    };
                    filtersList.AddLast(filterNotebookCopy);

                    // Each Value keeps its argument's own type once boxed: a String for the GUID,
                    // and int for copy and revision.
                    ObjectQueryFilterItem filterArchiveRevision = new ObjectQueryFilterItem() {
                        PropertyInfo = typeof(UnresolvedRecording).GetProperty("ArchiveRevision"),
                        Value = rev,
                        QueryOperator = ObjectQueryOperator.Equals
                    };
                    filtersList.AddLast(filterArchiveRevision);
                    BuiltQuery.AddLast(filtersList);
                }

            }
            /// <summary>
            /// Compares both stroke times by equality, not as a range. A stroke from 100 to 200 is
            /// selected only by startTime 100 with endTime 200, not by 100 with 250.
            /// </summary>
            public class QuerySelectUnresolvedBySessionIDAndStrokeTimes : SingleTableQuery {

                [DebuggerStepThrough]
                public QuerySelectUnresolvedBySessionIDAndStrokeTimes(long sessionID, UInt64 startTime, UInt64 endTime) {
                    BuiltQuery = new ObjectQueryFilter();
                    LinkedList<ObjectQueryFilterItem> filtersList = new LinkedList<ObjectQueryFilterItem>();

                    ObjectQueryFilterItem filterSessionIDEquals = new ObjectQueryFilterItem () {
                        PropertyInfo = typeof( UnresolvedRecording ).GetProperty ("SessionID"),
                        Value = sessionID,
                        QueryOperator = ObjectQueryOperator.Equals
                    };
                    filtersList.AddLast (filterSessionIDEquals);

                    ObjectQueryFilterItem filterStrokeStartTime = new ObjectQueryFilterItem () {
                        PropertyInfo = typeof( UnresolvedRecording ).GetProperty ("StrokeStartTime"),
                        Value = startTime,
                        QueryOperator = ObjectQueryOperator.Equals
                    };
                    filtersList.AddLast (filterStrokeStartTime);

                    // UInt64 arguments are boxed as UInt64 here, while SessionID is boxed as long.
                    ObjectQueryFilterItem filterStrokeEndTime = new ObjectQueryFilterItem () {
                        PropertyInfo = typeof( UnresolvedRecording ).GetProperty ("StrokeEndTime"),
                    Value = endTime,
                        QueryOperator = ObjectQueryOperator.Equals
                    };
                    filtersList.AddLast (filterStrokeEndTime);

                    BuiltQuery.AddLast (filtersList);
                }
            }

            /// <summary>
            /// A single equality filter on SessionID, still added as a one-item list instead of
            /// through BuildSimpleQuery. GetUnresolvedRecordingsBySessionID uses this query.
            /// </summary>
            public class QuerySelectUnresolvedBySessionID : SingleTableQuery {

                [DebuggerStepThrough]
                public QuerySelectUnresolvedBySessionID(long sessionID) {
                    BuiltQuery = new ObjectQueryFilter();
                    LinkedList<ObjectQueryFilterItem> filtersList = new LinkedList<ObjectQueryFilterItem>();
                    ObjectQueryFilterItem filterSessionIDEquals = new ObjectQueryFilterItem () {
                        PropertyInfo = typeof( UnresolvedRecording ).GetProperty ("SessionID"),
                        Value =  sessionID  ,
                        QueryOperator = ObjectQueryOperator.Equals
                    };
                    filtersList.AddLast (filterSessionIDEquals);
                    BuiltQuery.AddLast (filtersList);
                }
            }
        }
        #endregion

        /// <summary>
        /// This class is declared directly in UnresolvedRecordingTable, outside
        /// UnresolvedRecordingTableQueries, so callers reach it as
        /// UnresolvedRecordingTable.QuerySelectUnresolvedByNotebookAndLastTransferTime.
        /// </summary>
        public class QuerySelectUnresolvedByNotebookAndLastTransferTime : SingleTableQuery {
            [DebuggerStepThrough]
            public QuerySelectUnresolvedByNotebookAndLastTransferTime( String notebookGUID,  int notebookCopy,  int notebookRev, UInt64 lastStrokeTime) {
                BuiltQuery = new ObjectQueryFilter();
                LinkedList<ObjectQueryFilterItem> filtersList = new LinkedList<ObjectQueryFilterItem>();

                // The only non-equality test in this file, and it is inclusive. With
                // lastStrokeTime 500, end times 400 and 500 pass and 501 does not.
                ObjectQueryFilterItem filterOldStroke = new ObjectQueryFilterItem () {
                    PropertyInfo = typeof( UnresolvedRecording ).GetProperty ("StrokeEndTime"),
                    Value =  lastStrokeTime  ,
                    QueryOperator = ObjectQueryOperator.LessThanOrEquals
                };
                filtersList.AddLast( filterOldStroke);

                // The remaining three items are equality tests on GUID, copy and revision, the
                // same properties as QuerySelectUnresolvedByNotebookGuidCopyAndRev.
                ObjectQueryFilterItem filterNotebookGUid = new ObjectQueryFilterItem () {
                    PropertyInfo = typeof( UnresolvedRecording ).GetProperty ("NotebookGUID"),
                    Value =  notebookGUID  ,
                    QueryOperator = ObjectQueryOperator.Equals
                };
                filtersList.AddLast( filterNotebookGUid);

                ObjectQueryFilterItem filterNotebookCopy = new ObjectQueryFilterItem () {
                    PropertyInfo = typeof( UnresolvedRecording ).GetProperty ("NotebookCopy"),
                    Value =  notebookCopy  ,
                    QueryOperator = ObjectQueryOperator.Equals
                };
                filtersList.AddLast( filterNotebookCopy);

                // The notebookRev argument is compared with the ArchiveRevision property.
                ObjectQueryFilterItem filterNotebookRev = new ObjectQueryFilterItem () {
                    PropertyInfo = typeof( UnresolvedRecording ).GetProperty ("ArchiveRevision"),
                    Value =  notebookRev  ,
                    QueryOperator = ObjectQueryOperator.Equals
                };
                filtersList.AddLast( filterNotebookRev);

                // The time bound comes first in the list, ahead of the three notebook equalities.
                BuiltQuery.AddLast (filtersList);
            }


        }
    }
}
