using System.Collections.Generic;

using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.GeneralQueries;
using com.Quabenor.Desktop.Database.Models;

namespace com.Quabenor.Desktop.Database.Tables
{
    public class DownloadManagerTable :
        SingleTableManager<DownloadManagerModel, DownloadManagerTable>
    {
        /// <summary>
        /// This is the stored table name handed to the base manager; changing it points every query
        /// at a different table.
        /// </summary>
        private const string DownloadManagerTableName = "DownloadManagerItems";


        /// <summary>
        /// Internal so that outside code obtains instances through CreateInstance.
        /// </summary>
        internal DownloadManagerTable(BaseDatabaseManager manager, DatabasePersistenceOptions persistenceOptions)
            : base(manager, DownloadManagerTableName, persistenceOptions)
        {
        }

        /// <summary>
        /// factory method to create a new object from the manager object
        /// </summary>
        /// <param name="manager"></param>
        /// <returns></returns>
        public new static DownloadManagerTable CreateInstance(DatabaseManager manager)
        {
            return SingleTableManager<DownloadManagerModel, DownloadManagerTable>.CreateInstance(manager);
        }

        /// <summary>
        /// factory method that Utilizes LoadOrCreateDefaultDatabaseManager
        /// </summary>
        /// <returns>Will attempt to createan object from the loaded manager object with autocreate.</returns>
        public new static DownloadManagerTable CreateInstance()
        {
            return SingleTableManager<DownloadManagerModel, DownloadManagerTable>.CreateInstance();
        }

        /// <summary>
        /// Select all items from the DownloadManagerTable and return as list.
        /// </summary>
        /// <returns></returns>
        public static List<DownloadManagerModel> SelectAllItems()
        {
            // A fresh table object is built on every call through the parameterless factory, so
            // each static select works against whatever manager that factory resolves.
            var table = CreateInstance();
            var resultSet = table.ExecuteQuery(new SingleTableSelectAll());
            // No matches gives an empty list, never null, so callers can enumerate the result
            // directly.
            if (resultSet.Rows.Count == 0)
            {
                var list = new List<DownloadManagerModel>();
                return list;
            }
            return new List<DownloadManagerModel>(resultSet.Rows.Values);
        }

        /// <summary>
        /// Select item from the DownloadManagerTable using the downloadID and return the first match.
        /// </summary>
        /// <returns></returns>
        public static DownloadManagerModel SelectByDownloadID(string downloadID)
        {
            var table = CreateInstance();
            var resultSet = table.ExecuteQuery(new QuerySelectByDownloadID(downloadID));
            if (resultSet.Rows.Count == 0)
            {
                return null;
            }
            var lst = new List<DownloadManagerModel>(resultSet.Rows.Values);
            // Only the first row in Values order is returned, and any further rows matching the
            // same ID are dropped. Callers get null, not an exception, when nothing matches.
            return lst[0];
        }

        /// <summary>
        /// Select item from the DownloadManagerTable using the downloadGUID and return the first match.
        /// </summary>
        /// <returns></returns>
        public static DownloadManagerModel SelectByDownloadGUID(string downloadGUID)
        {
            var table = CreateInstance();
            var resultSet = table.ExecuteQuery(new QuerySelectByDownloadGUID(downloadGUID));
            if (resultSet.Rows.Count == 0)
            {
                return null;
            }
            var lst = new List<DownloadManagerModel>(resultSet.Rows.Values);
            // Only the first row in Values order is returned, and any further rows matching the
            // same GUID are dropped. Callers get null, not an exception, when nothing matches.
            return lst[0];
        }

        /// <summary>
        /// Select item from the DownloadManagerTable using the transferStatus and return as a list.
        /// </summary>
        /// <returns></returns>
        public static List<DownloadManagerModel> SelectByTransferStatus(DownloadManagerModel.TransferStatusType transferStatus)
        {
            var table = CreateInstance();
            var resultSet = table.ExecuteQuery(new QuerySelectByTransferStatus(transferStatus));
            // No matches gives an empty list, never null, so callers can enumerate the result
            // directly.
            if (resultSet.Rows.Count == 0)
            {
                var list = new List<DownloadManagerModel>();
                return list;
            }
            return new List<DownloadManagerModel>(resultSet.Rows.Values);
        }

        /// <summary>
        /// Query For Selecting a Download Manager Item by its download ID
        /// </summary>
        public class QuerySelectByDownloadID : SingleTableQuery
        {
            /// <summary>
            /// Construction
            /// </summary>
            /// <param name="downloadID"></param>
            public QuerySelectByDownloadID(string downloadID)
            {
                BuiltQuery = new ObjectQueryFilter();
                var filterGroup1 = new LinkedList<ObjectQueryFilterItem>();

                var filterItem = new ObjectQueryFilterItem
                {
                    PropertyInfo = typeof(DownloadManagerModel).GetProperty("DownloadID"),
                    Value = downloadID,
                    QueryOperator = ObjectQueryOperator.Equals
                };

                filterGroup1.AddLast(filterItem);
                BuiltQuery.AddLast(filterGroup1);
            }
        }
        
        /// <summary>
        /// Query For Selecting a Download Manager Item by its download file GUID
        /// </summary>
        public class QuerySelectByDownloadGUID : SingleTableQuery
        {
            /// <summary>
            /// Construction
            /// </summary>
            /// <param name="downloadGUID"></param>
            public QuerySelectByDownloadGUID(string downloadGUID)
            {
                BuiltQuery = new ObjectQueryFilter();
                var filterGroup1 = new LinkedList<ObjectQueryFilterItem>();

                var filterItem = new ObjectQueryFilterItem
                                     {
                                         PropertyInfo = typeof(DownloadManagerModel).GetProperty("DownloadFileGUID"),
                                         Value = downloadGUID,
                                         QueryOperator = ObjectQueryOperator.Equals
                                     };

                filterGroup1.AddLast(filterItem);

                BuiltQuery.AddLast(filterGroup1);
            }
        }

        /// <summary>
        /// Query for Select All download items with a given transfer status.
        /// </summary>
        public class QuerySelectByTransferStatus : SingleTableQuery
        {
            /// <summary>
            /// Construction
            /// </summary>
            /// <param name="transferStatus"></param>
            public QuerySelectByTransferStatus(DownloadManagerModel.TransferStatusType transferStatus)
            {
                var filterItem = new ObjectQueryFilterItem
                                     {
                                         PropertyInfo = typeof(DownloadManagerModel).GetProperty("TransferStatus"),
                                         Value = transferStatus,
                                         QueryOperator = ObjectQueryOperator.Equals
                                     };

                BuildSimpleQuery(filterItem);
            }
        }
    }
}
