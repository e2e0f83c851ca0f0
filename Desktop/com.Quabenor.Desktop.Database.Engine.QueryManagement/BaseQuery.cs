namespace com.Quabenor.Desktop.Database.Engine.QueryManagement
{
    using com.Quabenor.Desktop.Database.Engine.Exceptions;
    using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;

    /// <summary>
    ///     Defines base query behavior
    /// </summary>
    /// <typeparam name="QueryListType">Base query type restriction</typeparam>
    public abstract class BaseQuery<QueryListType> where QueryListType : class, IQueryFilter
    {
        #region Construction

        /// <summary>
        ///     Initializes a new instance of the BaseQuery class
        /// </summary>
        protected internal BaseQuery()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        ///     The built query as a list of BuiltQueryItems
        /// </summary>
        public QueryListType BuiltQuery { get; protected set; }

        #endregion

        #region Public and Protected and Internal class methods

        /// <summary>
        ///     Returns the built query as a linked list
        /// </summary>
        /// <returns>The built query as a linked list</returns>
        public QueryListType GetBuiltQuery()
        {
            // BuiltQuery stays null until a derived class assigns it. Callers get
            // QueryNotBuiltException instead of a null filter.
            if (this.BuiltQuery == null)
            {
                throw new QueryNotBuiltException();
            }

            return this.BuiltQuery;
        }

        #endregion
    }
}
