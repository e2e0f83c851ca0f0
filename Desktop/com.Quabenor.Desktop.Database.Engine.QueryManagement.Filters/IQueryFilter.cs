namespace com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters
{
    /// <summary>
    /// Interface for exposing that all Query Filters should have a "NOT" property for reversing the results of a query.
    /// </summary>
    public interface IQueryFilter
    {
        /// <summary>
        /// When true, performs a reverse on the results of a query criteria.
        /// For example,
        /// "x=1" might NOT(x=1), but
        /// "type='TEXT'" might be NOT(type='TEXT')
        /// </summary>
        bool NOT { get; set; }
    }
}
