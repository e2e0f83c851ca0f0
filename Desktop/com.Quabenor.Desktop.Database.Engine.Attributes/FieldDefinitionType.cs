using System;

namespace com.Quabenor.Desktop.Database.Engine.Attributes
{
    /// <summary>
    /// This enumeration represents a flag for the role of a Table Model's data field.
    /// Fields can serve a primary key, foreign key or index. 
    /// If the field is a primary key etc ...
    /// </summary>
    [Flags]
    public enum FieldDefinitionType
    {
        /// <summary>
        /// No flag set.
        /// </summary>
        None = 0,

        /// <summary>
        /// Flag indicates that this column is a index and the primary key for a Model.
        /// It must implement "IComparison" when a field, and, "Comparison" when a collection.
        /// It is always required.
        /// </summary>
        PrimaryKey = 1 | 8 | 0,

        /// <summary>
        /// Flag indicates that this column is a foreign key for this Model.
        /// It must implement "IComparison" when a field, and, "Comparison" when a collection.
        /// It cannot be indexed or required.
        /// </summary>
        ForeignKey = 2,

        /// <summary>
        /// Flag indicates that this column is a index for this Model.
        /// It must implement "IComparison" when a field, and, "Comparison" when a collection.
        /// It cannot be indexed or required.
        /// </summary>
        Index = 4,

        /// <summary>
        /// Flag indicates that this column is required when AutoCreation is on and will generate a
        /// default value if the value was not provided.
        /// </summary>
        Required = 8,

        /// <summary>
        /// Flag that indicates a column is optional.
        /// </summary>
        Optional = 16
    }

}
