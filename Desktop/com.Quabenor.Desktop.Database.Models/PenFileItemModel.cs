using System;
using com.Quabenor.Desktop.Database.Engine.Attributes;
using com.Quabenor.Desktop.Database.Tables;

namespace com.Quabenor.Desktop.Database.Models
{
    /// <summary>
    /// Relationship tableof a pen and software items
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("PenFileItemModel = {ID},PenID = {PenID}")]
    public class PenFileItemModel : FileItemModel
    {
        #region Constructors

        public PenFileItemModel()
            : base()
        {
        }

        #endregion

        #region Public Types

        /// <summary>
        /// Describes the state of the tranfer process
        /// </summary>
        public enum TransferStatusType
        {
            None,
            Pending,
            Transferring,
            Completed,
            Aborted
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the pen ID.
        /// </summary>
        /// <value>The pen ID.</value>
        [FieldDefinition(FieldType = FieldDefinitionType.ForeignKey, ForeignKeyTable=typeof(PenTable), ForeignKeyFieldName="ID", Name="FK_Pen_PenID")]
        public long PenID { get; set; }

        /// <summary>
        /// Gets or sets the transfer status.
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public TransferStatusType TransferStatus { get; set; }

        #endregion
    }
}
