namespace com.Quabenor.Desktop.Database.Engine.QueryManagement
{
    using System.Collections.Generic;

    using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;

    /// <summary>
    ///     Query for single tables (objects)
    /// </summary>
    public abstract class SingleTableQuery : BaseQuery<ObjectQueryFilter>, IQueryFilter
    {
        #region Public properties

        /// <summary>
        ///     If true, the built query will use a NOT combination, e.g. a simple model SELECT ALL FROM X SELECT X * FROM Z where
        ///     Z name = NOT Z name
        /// </summary>
        public bool NOT { get; set; }

        #endregion

        #region Protected methods

        /// <summary>
        /// Replaces any earlier BuiltQuery rather than adding to it. The filter receives one inner
        /// list holding just this item.
        /// </summary>
        protected void BuildSimpleQuery(ObjectQueryFilterItem objectItem)
        {
            // Build query
            BuiltQuery = new ObjectQueryFilter();
            var builtQueryItem = new LinkedList<ObjectQueryFilterItem>();
            builtQueryItem.AddLast(objectItem);
            BuiltQuery.AddLast(builtQueryItem);
        }

        #endregion
    }
}
