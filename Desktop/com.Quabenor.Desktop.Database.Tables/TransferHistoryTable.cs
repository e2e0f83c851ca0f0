using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using com.Quabenor.Common.Controls.Objects;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;
using com.Quabenor.Desktop.Database.Models;

namespace com.Quabenor.Desktop.Database.Tables
{
    public class TransferHistoryTable : SingleTableManager<TransferHistoryModel, TransferHistoryTable>
    {
        private const string TransferHistoryTableName = "TransferHistory";

        protected TransferHistoryTable(BaseDatabaseManager manager, DatabasePersistenceOptions persistenceOptions)
            : base(manager, TransferHistoryTableName, persistenceOptions)
        {
        }

        public static ulong[] GetSuccessTransferTimesForNotebook(long penID,
                                                                 string notebookGUID,
                                                                 int copy,
                                                                 long revision)
        {
            var table = CreateInstance();
            var resultSet = table.ExecuteQuery(new QuerySelectItemForPen(penID, notebookGUID, notebookGUID, copy, false));

            if (!resultSet.HasData()) return null;

            var results = resultSet.GetOrderedResults(new OrderTransferItemsByRTCTransferTimeRecentFirst(Thread.CurrentThread.CurrentCulture));

            var retval = new ulong[results.Count];

            var index = 0;
            foreach (TransferHistoryModel item in results)
            {
                retval[index] = item.TransferRTCTime;
                index++;
            }

            return retval;
        }

        public static ulong? GetLastSuccessTransferTimeForNotebook(long penID,
                                                                   string notebookGUID,
                                                                   int copy,
                                                                   long revision)
        {
            var table = CreateInstance();
            var resultSet = table.ExecuteQuery(new QuerySelectItemForPen(penID, notebookGUID, notebookGUID, copy, false));

            if (!resultSet.HasData()) return null;

            var results = resultSet.GetOrderedResults(new OrderTransferItemsByRTCTransferTimeRecentFirst(Thread.CurrentThread.CurrentCulture));

            var enumerator = results.GetEnumerator();
            enumerator.MoveNext();

            return enumerator.Current.TransferRTCTime;

        }

        /// <summary>
        /// Query the database for the lowest RTC value in the Transfer History data.
        /// Note: This value could very likely be WAY different then the Current Counttimetics on the Pen.
        /// This value represents the LAST TIME That we synched...
        /// </summary>
        /// <param name="penID"></param>
        /// <returns></returns>
        public static ulong? GetLowestTransferRTCForPen(long penID)
        {
            var table = CreateInstance();

            var resultSet = table.ExecuteQuery(new QuerySelectItemsForPen(penID));

            if (resultSet.Rows.Count < 1) return null;

            var results = resultSet.GetOrderedResults(new OrderTransferItemsByRTCTransferTime(Thread.CurrentThread.CurrentCulture));
            var enumerator = results.GetEnumerator();
            enumerator.MoveNext();

            return enumerator.Current.TransferRTCTime;
        }


        /// <summary>
        /// get the transfer item information for the pen
        /// Several items may match; only the first is returned.
        /// </summary>
        /// <param name="penID"></param>
        /// <param name="applicationGUID"></param>
        /// <param name="paperProductGUID"></param>
        /// <param name="paperProductCopy"></param>
        /// <returns>TransferHistoryModel</returns>
        public static TransferHistoryModel GetTransferItemForPen(long penID, string applicationGUID, string paperProductGUID, int paperProductCopy)
        {
            var table = CreateInstance();
            var resultSet =
                table.ExecuteQuery(new QuerySelectItemForPen(penID, applicationGUID, paperProductGUID, paperProductCopy, true));

            var rslt = resultSet.Rows.Count > 0 ? resultSet.GetFirstValue() : null;

            return rslt;
        }

        /// <summary>
        /// Returns a list of transfer history objects for this given PenID
        /// </summary>
        /// <param name="penID"></param>
        /// <returns></returns>
        public static ResultSet<TransferHistoryModel> GetTransferItemsForPen(long penID)
        {
            TransferHistoryTable table = CreateInstance();
            ResultSet<TransferHistoryModel> lst = table.ExecuteQuery(new QuerySelectItemsForPen(penID));

            return lst;
        }

        /// <summary>
        /// Gets the transfer items for the specified  pen.
        /// </summary>
        /// <param name="databaseID">The database ID.</param>
        /// <returns></returns>
        public static ResultSet<TransferHistoryModel> GetTransferItemsForPenThatFailed(long databaseID)
        {
            return CreateInstance().ExecuteQuery(new QueryTransferItemsForPenThatFailed(databaseID));
        }

        /// <summary>
        /// factory method to create a new object from the manager object
        /// </summary>
        /// <param name="manager"></param>
        /// <returns></returns>
        public new static TransferHistoryTable CreateInstance(DatabaseManager manager)
        {
            return SingleTableManager<TransferHistoryModel, TransferHistoryTable>.CreateInstance(manager);
        }

        /// <summary>
        /// factory method that Utilizes LoadOrCreateDefaultDatabaseManager
        /// </summary>
        /// <returns>Will attempt to createan object from the loaded manager object with autocreate.</returns>
        public new static TransferHistoryTable CreateInstance()
        {
            return SingleTableManager<TransferHistoryModel, TransferHistoryTable>.CreateInstance();
        }

        /// <summary>
        /// Order By Transfer RTC Time For Transfer History Items
        /// </summary>
        public class OrderTransferItemsByRTCTransferTime : PropertyComparer<TransferHistoryModel>
        {
            /// <summary>
            /// Constructor
            /// </summary>
            public OrderTransferItemsByRTCTransferTime(CultureInfo cultureInfo)
                : base(new[] { "TransferRTCTime" }, false, cultureInfo)
            {
            }
        }

        /// <summary>
        /// Order By RTC Transfer Time For Transfer History Items with the most recent time first in the order
        /// </summary>
        public class OrderTransferItemsByRTCTransferTimeRecentFirst : PropertyComparer<TransferHistoryModel>
        {
            /// <summary>
            /// Constructor
            /// </summary>
            public OrderTransferItemsByRTCTransferTimeRecentFirst(CultureInfo cultureInfo)
                : base(new[] { "TransferRTCTime" }, true, cultureInfo)
            {
            }
        }

        /// <summary>
        /// Query For Selecting a given Transfer History Item for Pen
        /// </summary>
        public class QuerySelectItemForPen : SingleTableQuery
        {
            /// <summary>
            /// Construction
            /// </summary>
            /// <param name="penDatabaseID"></param>
            /// <param name="applicationGUID"></param>
            /// <param name="paperProductGUID">can be sent in as null or empty to pull a list of matches for the pen</param>
            /// <param name="paperProductCopy"></param>
            /// <param name="allowFailed"> </param>
            public QuerySelectItemForPen(long penDatabaseID,
                                         string applicationGUID,
                                         string paperProductGUID,
                                         int paperProductCopy,
                                         bool allowFailed)
            {
                BuiltQuery = new ObjectQueryFilter();
                var filterGroup1 = new LinkedList<ObjectQueryFilterItem>();

                var filterItem = new ObjectQueryFilterItem
                                     {
                                         PropertyInfo = typeof(TransferHistoryModel).GetProperty("PenID"),
                                         Value = penDatabaseID,
                                         QueryOperator = ObjectQueryOperator.Equals
                                     };

                filterGroup1.AddLast(filterItem);

                filterItem = new ObjectQueryFilterItem
                                 {
                                     PropertyInfo = typeof(TransferHistoryModel).GetProperty("PenApplicationGUID"),
                                     Value = applicationGUID,
                                     QueryOperator = ObjectQueryOperator.Equals
                                 };

                filterGroup1.AddLast(filterItem);

                if (!string.IsNullOrEmpty(paperProductGUID))
                {
                    filterItem = new ObjectQueryFilterItem
                                     {
                                         PropertyInfo = typeof(TransferHistoryModel).GetProperty("PaperProductGUID"),
                                         Value = paperProductGUID,
                                         QueryOperator = ObjectQueryOperator.Equals
                                     };

                    filterGroup1.AddLast(filterItem);

                    filterItem = new ObjectQueryFilterItem
                                     {
                                         PropertyInfo = typeof(TransferHistoryModel).GetProperty("PaperProductCopy"),
                                         Value = paperProductCopy,
                                         QueryOperator = ObjectQueryOperator.Equals
                                     };

                    filterGroup1.AddLast(filterItem);

                    filterItem = new ObjectQueryFilterItem
                                     {
                                         PropertyInfo = typeof(TransferHistoryModel).GetProperty("TransferAttempts"),
                                         Value = 0,
                                         QueryOperator = allowFailed ? ObjectQueryOperator.GreaterThanOrEquals : ObjectQueryOperator.Equals
                                     };
                    filterGroup1.AddLast(filterItem);
                }

                BuiltQuery.AddLast(filterGroup1);
            }
        }

        /// <summary>
        /// Query for Select All transfer items for a pen.
        /// </summary>
        public class QuerySelectItemsForPen : SingleTableQuery
        {
            /// <summary>
            /// Construction
            /// </summary>
            /// <param name="penDatabaseID"></param>
            public QuerySelectItemsForPen(long penDatabaseID)
            {
                var filterItem = new ObjectQueryFilterItem
                                     {
                                         PropertyInfo = typeof(TransferHistoryModel).GetProperty("PenID"),
                                         Value = penDatabaseID,
                                         QueryOperator = ObjectQueryOperator.Equals
                                     };

                BuildSimpleQuery(filterItem);
            }
        }

        /// <summary>
        /// Queries the transfer items for pen that failed.
        /// </summary>
        public class QueryTransferItemsForPenThatFailed : SingleTableQuery
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="penDatabaseID">The pen database ID.</param>
            public QueryTransferItemsForPenThatFailed(long penDatabaseID)
            {
                BuiltQuery = new ObjectQueryFilter();
                var filterGroup1 = new LinkedList<ObjectQueryFilterItem>();

                var filterItem = new ObjectQueryFilterItem
                {
                    PropertyInfo = typeof(TransferHistoryModel).GetProperty("PenID"),
                    Value = penDatabaseID,
                    QueryOperator = ObjectQueryOperator.Equals
                };

                filterGroup1.AddLast(filterItem);

                filterItem = new ObjectQueryFilterItem
                {
                    PropertyInfo = typeof(TransferHistoryModel).GetProperty("TransferAttempts"),
                    Value = 0,
                    QueryOperator = ObjectQueryOperator.LessThan
                };

                filterGroup1.AddLast(filterItem);

                BuiltQuery.AddLast(filterGroup1);
            }
        }

    }
}
