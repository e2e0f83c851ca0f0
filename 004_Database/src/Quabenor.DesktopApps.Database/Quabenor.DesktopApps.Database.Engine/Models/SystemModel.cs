using System;
using com.Quabenor.Desktop.Database.Engine.Attributes;
using com.Quabenor.Desktop.Database.Engine.Models;

namespace com.Quabenor.Desktop.Database.Models
{
    [Serializable]
    public class SystemModel : BaseObjectModel, IModel
    {
        [FieldDefinition(FieldType = FieldDefinitionType.NotNullString)]
        public Nullable<Guid> InstallationGUID { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.RegString)]
        public String UserEmail { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.RegString)]
        public String UserCertificate { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.RegString)]
        public String UserUniqueID { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.RegString)]
        public String UserOnlineSessionToken { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.NotNullString)]
        public DateTime? FirstDateTimeRun { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.NotNullString)]
        public DateTime? FirstDateTimeVersionRun { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.NotNullString)]
        public DateTime? LastDateTimeRun { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.RegString)]
        public String LastMigrationToolRan { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.RegBoolean)]
        public Boolean UserDataInitialized { get; set; }
    }
}
