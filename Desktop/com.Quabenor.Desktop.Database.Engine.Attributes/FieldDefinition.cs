using System;

namespace com.Quabenor.Desktop.Database.Engine.Attributes
{
    /// <summary>
    /// Attribute to be placed on properties to be used as fields
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class FieldDefinition : Attribute
    {
        /// <summary>
        /// Gets or sets the type of the field.  This is used to determine what kind of handling the field gets
        /// </summary>
        /// <value>The type of the field.</value>
        public FieldDefinitionType FieldType { get; set; }

        /// <summary>
        /// Gets or sets the name of the field.
        /// </summary>
        /// <value>The name of the field.</value>
        public String Name { get; set; }

        /// <summary>
        /// Gets or sets the type of the foreign key table.
        /// </summary>
        /// <value>The type of the foreign key table.</value>
        public Type ForeignKeyTable
        {
            get { return _foreignKeyTable; }
            set
            {
                // The match is by interface name through Type.GetInterface, so the type must
                // implement an interface named ITableManager for the assignment to be accepted.
                if (value.GetInterface("ITableManager") == null)
                {
                    throw new ArgumentException("ForeignKeyTable field must implement the ITableManager interface", "value");
                }
                // Stored only after the check passes, so a rejected type leaves the earlier value
                // in place.
                _foreignKeyTable = value;
            }
        }
        private Type _foreignKeyTable;

        /// <summary>
        /// Gets or sets the name of the foreign key field.  This should be a field in the foreign table
        /// </summary>
        /// <value>The name of the foreign key field.</value>
        public String ForeignKeyFieldName { get; set; }
    }
}
