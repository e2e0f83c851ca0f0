namespace com.Quabenor.Desktop.Database.Engine.QueryManagement
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using com.Quabenor.Common.Controls.Objects;
    using com.Quabenor.Desktop.Database.Engine.Models;
    using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;
    using com.Quabenor.Desktop.Database.Engine.TableManagers;

    /// <summary>
    ///     Encapsulates a table query result set.
    /// </summary>
    /// <typeparam name="ModelType">Model type in result set</typeparam>
    public class ResultSet<ModelType> where ModelType : class
    {
        #region Constructors.

        /// <summary>
        ///     Initializes a new instance of the ResultSet class
        /// </summary>
        /// <param name="filterUsed">Filter used to build the result set</param>
        /// <param name="tableUsed">The table used.</param>
        public ResultSet(IQueryFilter filterUsed, ITableManager tableUsed)
        {
            this.QueryFilterUsed = filterUsed;
            this.SourceTable = tableUsed;

            // Rows starts empty, not null. The internal setter can still replace it, which is why
            // HasData also checks for null.
            this.Rows = new Dictionary<long, ModelType>();
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets the query filter used to build this result
        /// </summary>
        public IQueryFilter QueryFilterUsed { get; internal set; }

        /// <summary>
        ///     Gets the source table managewr the result was created from
        /// </summary>
        public ITableManager SourceTable { get; internal set; }

        /// <summary>
        ///     Gets the result row collection
        /// </summary>
        public IDictionary<long, ModelType> Rows { get; internal set; }

        #endregion

        #region Public functions

        /// <summary>
        ///     Returns true if the result set has values
        /// </summary>
        /// <returns>True if the result set has values</returns>
        public bool HasData()
        {
            return (this.Rows != null && this.Rows.Count > 0);
        }

        /// <summary>
        ///     Gets the first value in the result set
        /// </summary>
        /// <returns>The first value, or null if the result set has no values</returns>
        public ModelType GetFirstValue()
        {
            if (this.HasData())
            {
                // Dictionary enumeration order is not key order, so "first" is whatever the
                // dictionary yields first, not the lowest key.
                IEnumerator<ModelType> e = this.Rows.Values.GetEnumerator();
                // The result of MoveNext can be ignored because HasData has already confirmed at
                // least one row.
                e.MoveNext();
                return e.Current;
            }

            return null;
        }

        /// <summary>
        ///     Gets the results, ordered by the specified comparer object.
        /// </summary>
        /// <param name="orderComparer">The order comparer.</param>
        /// <returns>The ordered results as a List&lt;ModelType&gt;</returns>
        public List<ModelType> GetOrderedResults(IComparer<ModelType> orderComparer)
        {
            // Copies the values so sorting never reorders Rows. Unlike HasData, there is no null
            // check here. A null comparer sorts with Comparer<ModelType>.Default.
            var list = new List<ModelType>(this.Rows.Values);
            list.Sort(orderComparer);

            return list;
        }

        /// <summary>
        ///     Returns the set of values ordred using a PropertyComparer based on the supplied field name.
        /// </summary>
        /// <param name="FieldNames">Property name to sort on, can contain dot notation</param>
        /// <param name="descending">True to order descending, false otherwise</param>
        /// <param name="cultureInfo">How text columns should be ordered</param>
        /// <returns>A list of items sorted using a PropertyComparer</returns>
        public ICollection<ModelType> GetOrderedResults(
            string[] FieldNames,
            bool descending,
            CultureInfo cultureInfo)
        {
            // Returns the sorted List typed as ICollection; the comparer is built on every call.
            IComparer<ModelType> comparer = new PropertyComparer<ModelType>(FieldNames, descending, cultureInfo);
            return this.GetOrderedResults(comparer);
        }

        #endregion
    }
}
