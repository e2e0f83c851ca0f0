namespace com.Quabenor.Desktop.Database.Engine.TableManagers.Core
{
    using System;
    using System.Collections.Generic;

    using com.Quabenor.Desktop.Database.Engine.Models;

    /// <summary>
    ///     Standard model that the table manager SingleObjectTable<ModelType> uses as the data to store. This object is
    ///     serialized to disk
    /// </summary>
    /// <typeparam name="ModelData">Type of model data the table manager will be managing</typeparam>
    [Serializable]
    public class SingleObjectTableSerializedData<ModelData> : BaseFileModel
    {
        #region Properties

        /// <summary>
        ///     Meta information about the table
        /// </summary>
        internal ObjectTableMetaInfo TableMetaInfo { get; set; }

        /// <summary>
        ///     ModelData in this table implementation
        /// </summary>
        internal IDictionary<long, ModelData> Rows { get; set; }

        #endregion
    }
}
