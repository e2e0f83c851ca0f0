/*
 * Describes one available-download record for the database engine as three optional string fields
 * (download GUID, download ID and version), added to whatever BaseObjectModel supplies. The
 * debugger display shows the inherited ID next to DownloadGUID.
 */
using System;
using System.Xml.Serialization;


using com.Quabenor.Desktop.Database.Engine.Attributes;
using com.Quabenor.Desktop.Database.Engine.Models;

namespace com.Quabenor.Desktop.Database.Models
{
    /// <summary>
    /// Data model which represents an available download record
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("AvailableDownloadModel = {ID}, DownloadGUID = {DownloadGUID}")]
    public class AvailableDownloadModel : BaseObjectModel, IModel
    {
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string DownloadGUID { get; set; } 

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string DownloadID { get; set; }

        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string Version { get; set; }
    }
}
