namespace com.Quabenor.Desktop.Database.Engine.Attributes
{
    using System;

    /// <summary>
    ///     Exception thrown when the object model that has MissingFieldAttribute attached on a field
    /// </summary>
    [Serializable]
    public class MissingFieldAttributeException : Exception
    {
        #region Properties

        /// <summary>
        ///     Gets or sets exception string information
        /// </summary>
        public String MissingFieldName { get; protected set; }

        #endregion

        #region Construction

        /// <summary>
        ///     Initializes a new instance of the MissingFieldAttributeException class
        /// </summary>
        protected MissingFieldAttributeException()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the MissingFieldAttributeException class
        /// </summary>
        /// <param name="field">Missing FieldAttribute field</param>
        /// <param name="message">Additional message information</param>
        public MissingFieldAttributeException(string field, string message)
            : base(message)
        {
            // Keeps the offending property name apart from the formatted message, so callers can
            // read it without parsing text.
            this.MissingFieldName = field;
        }

        #endregion
    }
}
