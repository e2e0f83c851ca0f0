using System;
using com.Quabenor.Desktop.Database.Engine.Attributes;
using com.Quabenor.Desktop.Database.Engine.Models;
using System.Diagnostics;

namespace com.Quabenor.Desktop.Database.Models
{
    [Serializable]
    public class PenModel : BaseObjectModel, IModel
    {
        #region Initialization

        public PenModel()
        {
            RegistrationNagCount = 20;
            PenType = -1;
            PenLocale = "-1";
        }

        #endregion

        #region Properties

        [FieldDefinition(FieldType = FieldDefinitionType.INDEX, Name = "IX_Serial")]
        public string SerialNumber { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.STRING)]
        public string Name { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.STRING_NULLABLE)]
        public string FirmwareVersion { get; set; }

        [Serializable]
        [DebuggerDisplay("Pen Memory = {Total / (1024*1024*1024)}GB, Free = {Free}")]
        public class PenMemory
        {
            [FieldDefinition(FieldType = FieldDefinitionType.STRING_NULLABLE)]
            public UInt64 Total { get; set; }
            [FieldDefinition(FieldType = FieldDefinitionType.STRING_NULLABLE)]
            public UInt64 System { get; set; }
            [FieldDefinition(FieldType = FieldDefinitionType.STRING_NULLABLE)]
            public UInt64 Applications { get; set; }
            [FieldDefinition(FieldType = FieldDefinitionType.STRING_NULLABLE)]
            public UInt64 Files { get; set; }
            [FieldDefinition(FieldType = FieldDefinitionType.STRING_NULLABLE)]
            public UInt64 Free { get; set; }
        }
        [FieldDefinition(FieldType = FieldDefinitionType.STRING_NULLABLE)]
        public PenMemory Memory { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.STRING_NULLABLE)]
        public string APIVersion { get; set; }


        #endregion
        #region V2.0
        [FieldDefinition(FieldType = FieldDefinitionType.STRING)]
        public bool IsPenSelected { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.STRING)]
        public DateTime TimePenLastConnected { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.STRING_NULLABLE)]
        public DateTime? TimePenLastSelected { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.STRING)]
        public int RegistrationNagCount { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.STRING_NULLABLE)]
        public string UserCertificate { get; set; }
        #endregion

        #region v2.1
        [FieldDefinition(FieldType = FieldDefinitionType.STRING_NULLABLE)]
        public UInt64? LastTransferRTCTime { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.STRING_NULLABLE)]
        public UInt64? RTCTimePenLastConnected { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.STRING)]
        public int PenType { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.STRING)]
        public String PenLocale { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.STRING_NULLABLE)]
        public DateTime PreviousTimePenLastConnected { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.STRING_NULLABLE)]
        public String UpdatingGroupName { get; set; }

        #endregion

    }
}
