/*
 * Stores one pen device record, looked up by serial number. It holds firmware and API versions, a
 * nested breakdown of memory use, connection and selection times, clock readings, a registration
 * nag counter, type and locale. The constructor gives three fields non-default starting values;
 * everything else, including Memory, starts at the type's default.
 */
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

        /// <summary>
        /// Without this constructor PenType would read 0, PenLocale null and RegistrationNagCount
        /// 0. Records created here instead start with -1, the string "-1" and 20.
        /// </summary>
        public PenModel()
        {
            RegistrationNagCount = 20;
            PenType = -1;
            PenLocale = "-1";
        }

        #endregion

        #region Properties

        /// <summary>
        /// SerialNumber is the only member of this class declared with the Index field type, under
        /// the name IX_Serial.
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Index, Name = "IX_Serial")]
        public string SerialNumber { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string Name { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string FirmwareVersion { get; set; }

        [Serializable]
        [DebuggerDisplay("Pen Memory = {Total / (1024*1024*1024)}GB, Free = {Free}")]
        public class PenMemory
        {
            [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
            public UInt64 Total { get; set; }
            [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
            public UInt64 System { get; set; }
            [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
            public UInt64 Applications { get; set; }
            [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
            public UInt64 Files { get; set; }
            [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
            public UInt64 Free { get; set; }
        }
        /// <summary>
        /// Memory stays null until something assigns it, because the constructor does not create a
        /// PenMemory.
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public PenMemory Memory { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string APIVersion { get; set; }


        #endregion
        #region V2.0
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public bool IsPenSelected { get; set; }

        /// <summary>
        /// Being non-nullable, this reads DateTime.MinValue when never set. TimePenLastSelected is
        /// nullable and reads null instead.
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public DateTime TimePenLastConnected { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public DateTime? TimePenLastSelected { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public int RegistrationNagCount { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string UserCertificate { get; set; }
        #endregion

        #region v2.1
        /// <summary>
        /// Nullable, so an unset value is null, which stays distinct from a stored 0.
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public UInt64? LastTransferRTCTime { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public UInt64? RTCTimePenLastConnected { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public int PenType { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public String PenLocale { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public DateTime PreviousTimePenLastConnected { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public String UpdatingGroupName { get; set; }

        #endregion

    }
}
