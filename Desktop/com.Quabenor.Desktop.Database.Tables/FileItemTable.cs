/*
 * Stores file item records in the "FileItems" table and offers static lookups over them. Each
 * lookup builds one of the nested query objects, runs it through a manager obtained from
 * CreateInstance(), and copies the result rows into a plain list or a single model, so callers
 * never handle result sets. GetGroupVersion and IsSystemGroup both sit on top of
 * SelectByGroupNameAndPenTypeAndLocale and reduce its rows to one value. The nested query classes
 * match FileItemModel properties, found by name through reflection, using equality tests only.
 */
using System;
using System.Collections.Generic;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Engine.Attributes;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.GeneralQueries;
using com.Quabenor.Desktop.Database.Engine.TableManagers.Core;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Utilities.Helpers;
using ModelType = com.Quabenor.Desktop.Database.Models.TestPageModel;


namespace com.Quabenor.Desktop.Database.Tables
{
    public class FileItemTable : SingleTableManager<FileItemModel, FileItemTable>
    {
        /// <summary>
        /// Table name passed to the base manager by the constructor below.
        /// </summary>
        private const string FileItemTableName = "FileItems";

        internal FileItemTable(BaseDatabaseManager manager, DatabasePersistenceOptions persistenceOptions)
            : base(manager, FileItemTableName, persistenceOptions)
        {
        }

        /// <summary>
        /// Creates the instance.
        /// </summary>
        /// <param name="manager">The manager.</param>
        /// <returns></returns>
        public new static FileItemTable CreateInstance(DatabaseManager manager)
        {
            // Marked new to hide the base static of the same name, so callers get a
            // FileItemTable-typed result while the generic base does the work.
            return SingleTableManager<FileItemModel, FileItemTable>.CreateInstance(manager);
        }

        /// <summary>
        /// Creates the instance.
        /// </summary>
        /// <returns></returns>
        public new static FileItemTable CreateInstance()
        {
            return SingleTableManager<FileItemModel, FileItemTable>.CreateInstance();
        }

        /// <summary>
        /// Select all items.
        /// </summary>
        /// <returns></returns>
        public static List<FileItemModel> SelectAllItems()
        {
            // Every static select gets its manager from CreateInstance() and runs the query
            // straight away; an empty result gives a new empty list rather than null, so callers
            // can iterate without a null check.
            ResultSet<FileItemModel> resultSet = CreateInstance().ExecuteQuery(new SingleTableSelectAll());
            // The returned list is a separate list built from the row values, so adding to or
            // removing from it leaves the result set unchanged.
            return resultSet.Rows.Count == 0 ? new List<FileItemModel>() : new List<FileItemModel>(resultSet.Rows.Values);
        }

        /// <summary>
        /// Selects the name of the by group.
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <returns></returns>
        public static List<FileItemModel> SelectByGroupName(string groupName)
        {
            // groupName is matched by equality only, so a name that differs in any character does
            // not match.
            ResultSet<FileItemModel> resultSet = CreateInstance().ExecuteQuery(new QuerySelectByGroupName(groupName));
            return resultSet.Rows.Count == 0 ? new List<FileItemModel>() : new List<FileItemModel>(resultSet.Rows.Values);
        }

        /// <summary>
        /// Selects the by PenGenerationType and locale.
        /// </summary>
        /// <returns></returns>
        public static List<FileItemModel> SelectByPenTypeAndLocale(int penType, string locale)
        {
            // penType is compared for equality, so a row stored with PenType 0 is not returned for
            // a query on 2 or 4, and a row stored with 2 is not returned for a query on 0.
            ResultSet<FileItemModel> resultSet = CreateInstance().ExecuteQuery(new QuerySelectByPenTypeAndLocale(penType, locale));
            return resultSet.Rows.Count == 0 ? new List<FileItemModel>() : new List<FileItemModel>(resultSet.Rows.Values);
        }

        /// <summary>
        /// Selects the by group name, PenGenerationType and locale.
        /// </summary>
        /// <returns></returns>
        public static List<FileItemModel> SelectByGroupNameAndPenTypeAndLocale(string groupName, int penType, string locale)
        {
            // This is the lookup that GetGroupVersion and IsSystemGroup reduce to a single value.
            ResultSet<FileItemModel> resultSet = CreateInstance().ExecuteQuery(new QuerySelectByGroupNameAndPenTypeAndLocale(groupName, penType, locale));
            return resultSet.Rows.Count == 0 ? new List<FileItemModel>() : new List<FileItemModel>(resultSet.Rows.Values);
        }

        /// <summary>
        /// Selects the by GUID, PenGenerationType and locale.
        /// </summary>
        /// <returns></returns>
        public static FileItemModel SelectByGuidAndPenTypeAndLocale(string guid, int penType, string locale)
        {
            ResultSet<FileItemModel> resultSet = CreateInstance().ExecuteQuery(new QuerySelectByGuidAndPenTypeAndLocale(guid, penType, locale));
            // When several rows match, the one returned is whichever comes first in the Values of
            // the result rows; null means no match, so callers must check before use.
            return resultSet.Rows.Count == 0 ? null : new List<FileItemModel>(resultSet.Rows.Values)[0];
        }

        /// <summary>
        /// Gets the latest group version of the items matching the supplied group, pen type and locale.
        /// Returns version 0.0 when no item matches.
        /// </summary>
        /// <returns></returns>
        public static Version GetGroupVersion(string groupName, int penType, string locale)
        {
            var items = SelectByGroupNameAndPenTypeAndLocale(groupName, penType, locale);
            // With no matching rows the result is version 0.0 rather than null, so callers can
            // compare it directly.
            if (items.Count == 0) return new Version(0,0);
            // Seeds latest from the first row; the loop visits that row again, which cannot change
            // the result because only a strictly greater version replaces latest.
            var latest = VersionHelper.GetVersionFromString(items[0].GroupVersion);
            foreach (var item in items)
            {
                var currentItemGroupVersion = VersionHelper.GetVersionFromString(item.GroupVersion);
                // Example: for rows with group versions "1.2", "1.10" and "1.3", latest ends as
                // whichever parsed value compares greatest under >, and on a tie the earlier row's
                // value is kept.
                if (currentItemGroupVersion > latest) latest = currentItemGroupVersion;
            }
            return latest;
        }

        /// <summary>
        /// Gets whether the group described by the passed parameters is the system software group.
        /// </summary>
        /// <returns></returns>
        public static bool IsSystemGroup(string groupName, int penType, string locale)
        {
            var items = SelectByGroupNameAndPenTypeAndLocale(groupName, penType, locale);
            foreach (FileItemModel item in items)
            {
                // Returns at the first matching row flagged SystemGroup; no matching rows, or none
                // flagged, gives false.
                if (item.SystemGroup) return true; 
            }
            return false;
        }

        /// <summary>
        /// Query select file item by Package Name
        /// </summary>
        public class QuerySelectByGroupName : SingleTableQuery
        {
            public QuerySelectByGroupName(string groupName)
            {
                // GetProperty finds the property by name and gives null if FileItemModel has no
                // public property called that, so these strings here and in the queries below must
                // follow any rename.
                ObjectQueryFilterItem filterItem = new ObjectQueryFilterItem
                {
                    PropertyInfo = typeof (FileItemModel).GetProperty("GroupName"),
                    Value = groupName,
                    QueryOperator = ObjectQueryOperator.Equals,
                };
                
                // A single filter goes through BuildSimpleQuery, unlike the multi-filter queries
                // below, which build BuiltQuery by hand.
                base.BuildSimpleQuery(filterItem);
            }

        }
        
        /// <summary>
        /// Query select file item by Pen generation type and locale
        /// </summary>
        public class QuerySelectByPenTypeAndLocale : SingleTableQuery
        {
            public QuerySelectByPenTypeAndLocale(int penType, string locale)
            {
                // Starts a fresh ObjectQueryFilter that will hold one inner list with two equality
                // filters, PenType then Locale.
                BuiltQuery = new ObjectQueryFilter();
                LinkedList<ObjectQueryFilterItem> secondLayer = new LinkedList<ObjectQueryFilterItem>();
                ObjectQueryFilterItem filter = new ObjectQueryFilterItem
                {
                    PropertyInfo = typeof(FileItemModel).GetProperty("PenType"),
                    Value = penType,
                    QueryOperator = ObjectQueryOperator.Equals,
                };
                secondLayer.AddLast(filter);
                filter = new ObjectQueryFilterItem
                {
                    PropertyInfo = typeof(FileItemModel).GetProperty("Locale"),
                    Value = locale,
                    QueryOperator = ObjectQueryOperator.Equals,
                };
                secondLayer.AddLast(filter);
                // The inner list is appended only after both filters are in it, and it is the only
                // group BuiltQuery receives.
                BuiltQuery.AddLast(secondLayer);
            }
        }
        
        /// <summary>
        /// Query select file item by Package Name, Pen generation type and locale
        /// </summary>
        public class QuerySelectByGroupNameAndPenTypeAndLocale : SingleTableQuery
        {
            public QuerySelectByGroupNameAndPenTypeAndLocale(string groupName, int penType, string locale)
            {
                // Same layout as the pen type and locale query, with a GroupName filter placed
                // first in the inner list.
                BuiltQuery = new ObjectQueryFilter();
                LinkedList<ObjectQueryFilterItem> secondLayer = new LinkedList<ObjectQueryFilterItem>();
                ObjectQueryFilterItem filter = new ObjectQueryFilterItem
                {
                    PropertyInfo = typeof(FileItemModel).GetProperty("GroupName"),
                    Value = groupName,
                    QueryOperator = ObjectQueryOperator.Equals,
                };
                secondLayer.AddLast(filter);
                filter = new ObjectQueryFilterItem
                {
                    PropertyInfo = typeof(FileItemModel).GetProperty("PenType"),
                    Value = penType,
                    QueryOperator = ObjectQueryOperator.Equals,
                };
                secondLayer.AddLast(filter);
                filter = new ObjectQueryFilterItem
                {
                    PropertyInfo = typeof(FileItemModel).GetProperty("Locale"),
                    Value = locale,
                    QueryOperator = ObjectQueryOperator.Equals,
                };
                secondLayer.AddLast(filter);
                // All three filters go in as one inner list, the only group in BuiltQuery.
                BuiltQuery.AddLast(secondLayer);
            }
        }
        
        /// <summary>
        /// Query select file item by Package Guid, Pen generation type and locale
        /// </summary>
        public class QuerySelectByGuidAndPenTypeAndLocale : SingleTableQuery
        {
            public QuerySelectByGuidAndPenTypeAndLocale(string guid, int penType, string locale)
            {
                // Same layout again, but keyed on GUID, which SelectByGuidAndPenTypeAndLocale
                // expects to narrow the result to a single row.
                BuiltQuery = new ObjectQueryFilter();
                LinkedList<ObjectQueryFilterItem> secondLayer = new LinkedList<ObjectQueryFilterItem>();
                ObjectQueryFilterItem filter = new ObjectQueryFilterItem
                {
                    PropertyInfo = typeof(FileItemModel).GetProperty("GUID"),
                    Value = guid,
                    QueryOperator = ObjectQueryOperator.Equals,
                };
                secondLayer.AddLast(filter);
                filter = new ObjectQueryFilterItem
                {
                    PropertyInfo = typeof(FileItemModel).GetProperty("PenType"),
                    Value = penType,
                    QueryOperator = ObjectQueryOperator.Equals,
                };
                secondLayer.AddLast(filter);
                filter = new ObjectQueryFilterItem
                {
                    PropertyInfo = typeof(FileItemModel).GetProperty("Locale"),
                    Value = locale,
                    QueryOperator = ObjectQueryOperator.Equals,
                };
                secondLayer.AddLast(filter);
                // One inner list with GUID, PenType and Locale becomes the only group of
                // BuiltQuery.
                BuiltQuery.AddLast(secondLayer);
            }
        }
    }
}
