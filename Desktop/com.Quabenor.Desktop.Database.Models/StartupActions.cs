/*
 * Describes one stored startup action as an Action string plus a free-form Payload string. The
 * Action property is an unrestricted string, so it can hold values other than the two constants
 * declared here.
 */
using System;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Engine.Attributes;

namespace com.Quabenor.Desktop.Database.Models
{
    [Serializable]
    public class StartupActionModel : BaseObjectModel, IModel
    {
        public const string ACTION_REMOVEPEN = "REMOVEPEN";
        public const string ACTION_INSTALLLDTRAY = "INSTALLLDTRAY";

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string Action { get; set; }
        [FieldDefinition(FieldType=FieldDefinitionType.Optional)]
        public string Payload { get; set; }
    }
}
