/*
 * Holds installation-wide values in a single record: the installation GUID, the signed-in user's
 * email, certificate, ID and session token, run timestamps and migration and initialization
 * markers. Each property is marked required or optional for the database engine.
 */
using System;
using com.Quabenor.Desktop.Database.Engine.Attributes;
using com.Quabenor.Desktop.Database.Engine.Models;

namespace com.Quabenor.Desktop.Database.Models
{
    [Serializable]
    public class SystemModel : BaseObjectModel, IModel
    {
        /// <summary>
        /// Marked required but declared nullable, so a new instance holds null here until a GUID is
        /// assigned.
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Required)]
        public Nullable<Guid> InstallationGUID { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public String UserEmail { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public String UserCertificate { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public String UserUniqueID { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public String UserOnlineSessionToken { get; set; }

        /// <summary>
        /// These run timestamps are also required yet nullable, so each starts as null on a new
        /// instance.
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Required)]
        public DateTime? FirstDateTimeRun { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Required)]
        public DateTime? FirstDateTimeVersionRun { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Required)]
        public DateTime? LastDateTimeRun { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public String LastMigrationToolRan { get; set; }

        /// <summary>
        /// A plain Boolean, so a new instance reads false until initialization is recorded.
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public Boolean UserDataInitialized { get; set; }
    }
}
