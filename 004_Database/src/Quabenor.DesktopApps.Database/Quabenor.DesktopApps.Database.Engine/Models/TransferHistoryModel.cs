using System;
using com.Quabenor.Desktop.Database.Engine.Attributes;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Tables;

namespace com.Quabenor.Desktop.Database.Models
{
    [Serializable]
    public class TransferHistoryModel : BaseObjectModel, IModel
    {
        [FieldDefinition(FieldType = FieldDefinitionType.NotNullInt64,
            ForeignKeyTable = typeof(PenTable),
            ForeignKeyFieldName = "ID",
            Name = "FK_Pen_PenID")]
        public Int64 PenID { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.NotNullString)]
        public String PenApplicationGUID { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.NotNullString)]
        public UInt64 TransferRTCTime { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.NotNullString)]
        public DateTime TransferDateTime { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.RegInt32)]        
        public Int32? TransferAttempts { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.RegString)]
        public String PaperProductGUID { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.RegInt32)]
        public Int32? PaperProductCopy { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.RegString)]
        public String Name { get; set; }
    }
}
