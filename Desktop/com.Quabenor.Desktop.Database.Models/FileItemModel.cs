using System;
using com.Quabenor.Desktop.Database.Engine.Attributes;
using com.Quabenor.Desktop.Database.Tables;
using ReturnType = com.Quabenor.Desktop.Database.Models.FileItemModel;

namespace com.Quabenor.Desktop.Database.Models
{
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("FileItemModel = {ID},PenID = {PenID}")]
    public class FileItemModel : BaseFileItemModel
    {
        #region Constructors

        /// <summary>
        /// Creates a new FileItemModel
        /// </summary>
        public FileItemModel()
            : base()
        {
        }

        #endregion

        #region Public types
        /// <summary>
        /// Action status for tranfering item
        /// </summary>
        public enum TransferActionType
        {
            None,
            Adding,
            Removing,
            Updating
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the transfer action.
        /// </summary>
        /// <value>The transfer action.</value>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public TransferActionType TransferAction { get; set; }

        /// <summary>
        /// Gets or sets the transfer order.
        /// </summary>
        /// <value>The transfer order.</value>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public int TransferOrder { get; set; }

        /// <summary>
        /// Gets or sets the file folder.
        /// </summary>
        /// <value>The file folder.</value>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string FileFolder { get; set; }

        /// <summary>
        /// Gets the file path.
        /// </summary>
        /// <value>The file path.</value>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string FilePath
        {
            get
            {
                try
                {
                    return string.IsNullOrEmpty(FileFolder) ? FileName : System.IO.Path.Combine(FileFolder, FileName);
                }
                catch (ArgumentException)
                {
                    return FileName;
                }
            }
        }

        /// <summary>
        /// Gets the file extension.
        /// </summary>
        /// <value>The file extension.</value>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string FileExtension
        {
            get
            {
                try
                {
                    return string.IsNullOrEmpty(FileName) ? string.Empty : System.IO.Path.GetExtension(FileName);
                }
                catch (ArgumentException)
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets or sets the download date time.
        /// </summary>
        /// <value>The download date time.</value>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public DateTime DownloadDateTime { get; set; }

        #endregion
    }
}
