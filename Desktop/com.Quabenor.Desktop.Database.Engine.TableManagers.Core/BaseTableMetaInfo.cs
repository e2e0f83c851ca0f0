namespace com.Quabenor.Desktop.Database.Engine.TableManagers.Core
{
    using System;

    using com.Quabenor.Desktop.Database.Engine.Models;

    /// <summary>
    ///     Information about a base table
    /// </summary>
    [Serializable]
    public class BaseTableMetaInfo : BaseFileModel
    {
        #region PROPERTIES

        /// <summary>
        ///     Gets or sets version of table property version information
        /// </summary>
        public string TableVersion
        {
            get
            {
                return this._tableVersion;
            }

            set
            {
                // Null and empty are both rejected, and both throw ArgumentNullException.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("value");
                }

                this._tableVersion = value;
            }
        }

        /// <summary>
        /// Every table starts with version "1.0" before any value is set.
        /// </summary>
        private string _tableVersion = "1.0";

        /// <summary>
        ///     Initializes a new instance of the BaseTableMetaInfo class
        /// </summary>
        public BaseTableMetaInfo()
        {
        }

        #endregion
    }
}
