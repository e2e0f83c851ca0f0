namespace com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters
{
    /// <summary>
    /// Represents a Query Operator to be performed on an object.
    /// </summary>
    public enum ObjectQueryOperator
    {
        /// <summary>
        /// Equals Operator.
        /// </summary>
        Equals,
        /// <summary>
        /// Not Equals Operator.
        /// </summary>
        NotEquals,
        /// <summary>
        /// Less than Operator.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        LessThan,
        /// <summary>
        /// Greater Than Operator.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        GreaterThan,
        /// <summary>
        /// Less Than or Equal Operator.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        LessThanOrEquals,
        /// <summary>
        /// Greater Than or Equal Operator.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        GreaterThanOrEquals,
        /// <summary>
        /// String Case Insensitive Equals Comparison.
        /// </summary>
        StringEqualsCaseInsensitive,
        /// <summary>
        /// String Starts With Operator.
        /// </summary>
        StringStartsWith,
        /// <summary>
        /// String Case Insensitive Starts With Operator.
        /// </summary>
        StringStartsWithCaseInsensitive,
        /// <summary>
        /// String Ends With Operator.
        /// </summary>
        StringEndsWith,
        /// <summary>
        /// String Case Insensitive Ends With Operator.
        /// </summary>
        StringEndsWithCaseInsensitive,
        /// <summary>
        /// String Contains Operator.
        /// </summary>
        StringContains,
        /// <summary>
        /// String Case Insensitive Contains Operator.
        /// </summary>
        StringContainsCaseInsensitive,
        /// <summary>
        /// String Length Operator.
        /// </summary>
        StringLength,
        /// <summary>
        /// String Minimum Length Operator.
        /// </summary>
        StringLengthMin,
        /// <summary>
        /// String Maximum Length Operator.
        /// </summary>
        StringLengthMax
    }

}
