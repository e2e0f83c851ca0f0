using System;
using System.Reflection;

namespace com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters
{
    /// <summary>
    /// ObjectQueryFilterItem contains the necessary information required to build a single object filter
    /// </summary>
    public class ObjectQueryFilterItem
    {
        /// <summary>
        /// Private field for <see cref="PropertyInfo"/>
        /// </summary>
        private PropertyInfo _propertyInfo;

        /// <summary>
        /// Gets or sets the PropertyInfo the Query Filter will act upon using GetProperty filter techniques
        /// </summary>
        public PropertyInfo PropertyInfo
        {
            get
            {
                return this._propertyInfo;
            }

            set
            {
                // Null is rejected only on set. A new item still has a null PropertyInfo until one
                // is assigned.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                this._propertyInfo = value;
            }
        }

        /// <summary>
        /// Gets or sets the comparison operator between Table field and value as <see cref="ObjectQueryOperator"/>
        /// </summary>
        public ObjectQueryOperator QueryOperator { get; set; }

        /// <summary>
        /// Gets or sets the value to compare to table data as an object
        /// </summary>
        public object Value { get; set; }
    }
}
