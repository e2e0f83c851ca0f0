namespace com.Quabenor.Desktop.Database.Engine.QueryManagement.GeneralQueries
{
    using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;

    /// <summary>
    ///     Returns all rows in a table
    /// </summary>
    public class SingleTableSelectAll : SingleTableQuery
    {
        #region Construction

        /// <summary>
        ///     Initializes a new instance of the SingleTableSelectAll class
        /// </summary>
        public SingleTableSelectAll()
        {
            // A non-null empty filter, so GetBuiltQuery does not throw for this query.
            this.BuiltQuery = new ObjectQueryFilter();
        }

        #endregion
    }
}
