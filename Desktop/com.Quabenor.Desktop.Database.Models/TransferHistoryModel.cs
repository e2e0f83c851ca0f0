/*
 * Records one transfer from a pen: the pen, declared as a foreign key into PenTable's ID under the
 * same constraint name NotebookModel uses, the pen application GUID, and the transfer time both as
 * a pen clock value and as a DateTime. Attempt count, paper product GUID and copy, and a name are
 * optional.
 */
using System;
using com.Quabenor.Desktop.Database.Engine.Attributes;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Tables;

namespace com.Quabenor.Desktop.Database.Models
{
    [Serializable]
    public class TransferHistoryModel : BaseObjectModel, IModel
    {
        [FieldDefinition(FieldType = FieldDefinitionType.Required,
            ForeignKeyTable = typeof(PenTable),
            ForeignKeyFieldName = "ID",
            Name = "FK_Pen_PenID")]
        public Int64 PenID { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Required)]
        public String PenApplicationGUID { get; set; }

        /// <summary>
        /// Stored beside TransferDateTime as an independent value; nothing here converts one into
        /// the other.
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Required)]
        public UInt64 TransferRTCTime { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Required)]
        public DateTime TransferDateTime { get; set; }

        /// <summary>
        /// Nullable so that a missing attempt count is distinct from zero attempts.
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]        
        public Int32? TransferAttempts { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public String PaperProductGUID { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public Int32? PaperProductCopy { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public String Name { get; set; }
    }
}
