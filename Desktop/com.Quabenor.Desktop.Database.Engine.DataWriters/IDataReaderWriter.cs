using System.Collections.Generic;
using com.Quabenor.Desktop.Database.Engine.Models;

namespace com.Quabenor.Desktop.Database.Engine.DataWriters
{
    /// <summary>
    /// Describes what methods a DataReaderWriter must provided in order to load/save
    /// Table Model data to/from a persistable storage area.
    /// </summary>
    public interface IDataReaderWriter
    {
        /// <summary>
        /// Gets the value whether data should be Encrypted when written to persistable storage.
        /// </summary>
        bool EncryptData { get; set; }

        /// <summary>
        /// Gets the value whether data should be Compressed when written to persistable storage.
        /// </summary>
        bool CompressData { get; set; }

        /// <summary>
        /// Writes the data in "Model" to persistable storage.
        /// </summary>
        /// <typeparam name="ModelType">The type of data being written to storage.</typeparam>
        /// <param name="model">The model database object to be written.</param>
        void WriteData<ModelType>(ModelType model) where ModelType : IBaseFileModel;

        /// <summary>
        /// Reads data from persistable storage and places it into a "Model" object.
        /// </summary>
        /// <typeparam name="ReadType">The type of data being written to storage.</typeparam>
        /// <param name="model">The model database object where the data will be read into.</param>
        void ReadData<ReadType>(ref ReadType model) where ReadType : IBaseFileModel;

        /// <summary>
        /// Reads data into a collection
        /// </summary>
        /// <typeparam name="ReadType">The type of data being written to storage.</typeparam>
        /// <param name="rowsToPopulate">The collection to read the results into.</param>
        /// <param name="sourceRows">The keys which identify which underlying persistable objects should be loaded.</param>
        void ReadDataAsync<ReadType>(Dictionary<long, ReadType> rowsToPopulate, IDictionary<long, ReadType> sourceRows) where ReadType : BaseObjectAndFileModel, IModel, new();
    }
}
