/*
 * Manages RecordingsModel rows in the RecordingsItems table and offers static lookups by pen. Each
 * lookup creates a table through the default-manager CreateInstance, runs one nested query and
 * either returns the ResultSet or filters or reduces its rows. The nested queries build lists of
 * conditions on RecordingsModel properties found by reflection from their names, and
 * QuerySelectRecordingByTime can change its time after construction by editing its last two
 * conditions in place.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;
using com.Quabenor.Desktop.Database.Engine.TableManagers;
using com.Quabenor.Desktop.Database.Engine.TableManagers.Core;
using com.Quabenor.Desktop.Database.Models;

namespace com.Quabenor.Desktop.Database.Tables
{
    public class RecordingsTable : SingleTableManager<RecordingsModel, RecordingsTable>
    {
        private const string RecordingsTableName = "RecordingsItems";
        internal RecordingsTable(BaseDatabaseManager manager, DatabasePersistenceOptions persistenceOptions)
            : base(manager, RecordingsTableName, persistenceOptions)
        {
        }
        /// <summary>
        /// Here a recording without pages counts as paperless: every recording for the pen is
        /// fetched, then kept only when Pages is null or empty.
        /// </summary>
        public static List<RecordingsModel> GetPaperlessRecordingsForPen(Int64 penID)
        {
            RecordingsTable table = CreateInstance();
            ResultSet<RecordingsModel> rs = table.ExecuteQuery(new QuerySelectRecordingsByPenID(penID));
            List<RecordingsModel> list = new List<RecordingsModel>();
            // The list keeps the order in which rs.Rows enumerates.
            foreach (KeyValuePair<Int64, RecordingsModel> keyValuePair in rs.Rows)
            {
                if (keyValuePair.Value.Pages == null || keyValuePair.Value.Pages.Count < 1)
                {
                    list.Add(keyValuePair.Value);
                }
            }
            return list;
        }

        /// <summary>
        /// Same query as the paperless lookup, returned without filtering.
        /// </summary>
        public static ResultSet<RecordingsModel> GetAllRecordingsForPen(Int64 penID)
        {
            RecordingsTable table = CreateInstance();
            ResultSet<RecordingsModel> rs = table.ExecuteQuery(new QuerySelectRecordingsByPenID(penID));
            return rs;
        }
        public static RecordingsModel GetRecording(long penID, string recordingGUID)
        {
            RecordingsTable table = CreateInstance();
            ResultSet<RecordingsModel> rs = table.ExecuteQuery(new QuerySelectRecordingsByPenIDAndRecordingGUID(penID, recordingGUID));
            // Returns null when nothing matches; if several rows share the pen and GUID, only the
            // first is returned.
            return rs.Rows.Count < 1 ? null : rs.GetFirstValue();
        }

        /// <summary>
        /// These factories hide the base versions so callers get RecordingsTable directly.
        /// </summary>
        public new static RecordingsTable CreateInstance(DatabaseManager manager)
        {
            return SingleTableManager<RecordingsModel, RecordingsTable>.CreateInstance(manager);
        }

        public static new RecordingsTable CreateInstance()
        {
            return SingleTableManager<RecordingsModel, RecordingsTable>.CreateInstance();
        }

        #region Queries
        /// <summary>
        /// Selects a pen's recordings whose span covers a time: PenID equal, StartTime at most the
        /// time, EndTime at least it, held in one group; for time 500 a recording from 400 to 600
        /// qualifies, as do ones starting or ending exactly at 500.
        /// </summary>
        public class QuerySelectRecordingByTime : SingleTableQuery
        {
            private Int64 _time;
            public  Int64 Time
            {
                get { return _time; }
                set 
                { 
                    _time = value; 
                    // The group's last item is the EndTime condition and the one before it the
                    // StartTime condition, so both bounds follow the new time; this relies on the
                    // AddLast order in the constructor and breaks if conditions are inserted or
                    // reordered.
                    BuiltQuery.Last.Value.Last.Value.Value = _time;
                    BuiltQuery.Last.Value.Last.Previous.Value.Value = _time;
                }
            }
            public QuerySelectRecordingByTime(Int64 penID, Int64 time)
            {
                // Assigned to the field, not through the property, because the setter edits
                // conditions that are only created below.
                this._time = time;
                BuiltQuery = new ObjectQueryFilter();
                LinkedList<ObjectQueryFilterItem> andQueryFilter = new LinkedList<ObjectQueryFilterItem>();
                ObjectQueryFilterItem penIDFilter = new ObjectQueryFilterItem
                    {
                        PropertyInfo = typeof(RecordingsModel).GetProperty("PenID"),
                        Value = penID,
                        QueryOperator = ObjectQueryOperator.Equals
                    };
                andQueryFilter.AddLast(penIDFilter);
                // The variable is reused, but each condition is a separate object added to the
                // group.
                penIDFilter = new ObjectQueryFilterItem
                {
                    PropertyInfo = typeof(RecordingsModel).GetProperty("StartTime"),
                    Value = time,
                    QueryOperator = ObjectQueryOperator.LessThanOrEquals
                };
                andQueryFilter.AddLast(penIDFilter);
                penIDFilter = new ObjectQueryFilterItem
                {
                    PropertyInfo = typeof(RecordingsModel).GetProperty("EndTime"),
                    Value = time,
                    QueryOperator = ObjectQueryOperator.GreaterThanOrEquals
                };
                andQueryFilter.AddLast(penIDFilter);
                BuiltQuery.AddLast(andQueryFilter);
            }
        }

        public class QuerySelectRecordingsByPenIDAndRecordingGUID : SingleTableQuery
        {
            public QuerySelectRecordingsByPenIDAndRecordingGUID(long penID, string recordingGUID)
            {
                // A null GUID is rejected before any filter is built.
                if (recordingGUID == null)
                {
                    throw new ArgumentNullException("recordingGUID");
                }
                BuiltQuery = new ObjectQueryFilter();
                LinkedList<ObjectQueryFilterItem> andQueryFilter = new LinkedList<ObjectQueryFilterItem>();
                ObjectQueryFilterItem penIDFilter = new ObjectQueryFilterItem
                {
                    PropertyInfo = typeof(RecordingsModel).GetProperty("PenID"),
                    Value = penID,
                    QueryOperator = ObjectQueryOperator.Equals
                };
                andQueryFilter.AddLast(penIDFilter);
                penIDFilter = new ObjectQueryFilterItem
                {
                    PropertyInfo = typeof(RecordingsModel).GetProperty("RecordingGUID"),
                    Value = recordingGUID,
                    QueryOperator = ObjectQueryOperator.Equals
                };
                andQueryFilter.AddLast(penIDFilter);
                BuiltQuery.AddLast(andQueryFilter);
            }
        }

        public class QuerySelectRecordingsByPenID : SingleTableQuery
        {
            public QuerySelectRecordingsByPenID(Int64 penID)
            {
                // Negative IDs are rejected and zero is allowed; the exception type derives from
                // ArgumentException, so a catch for ArgumentException also catches it.
                if (penID < 0)
                {
                    throw new ArgumentNullException("penID", "must be greater than or equal to zero");
                }
                ObjectQueryFilterItem queryFilter = new ObjectQueryFilterItem
                {
                    PropertyInfo = typeof(RecordingsModel).GetProperty("PenID"),
                    Value = penID,
                    QueryOperator = ObjectQueryOperator.Equals
                };
                // A single PenID condition, so BuildSimpleQuery is used instead of a hand-built
                // group.
                BuildSimpleQuery(queryFilter);
            }
        }
        #endregion
    }
}
