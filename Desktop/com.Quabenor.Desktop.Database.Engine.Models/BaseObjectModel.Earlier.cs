using System;
using System.Diagnostics.CodeAnalysis;
using com.Quabenor.Desktop.Database.Engine.Attributes;

namespace com.Quabenor.Desktop.Database.Engine.Models
{
    /// <summary>
    /// In general this class serves as the base implementation for all TableManager models.
    /// However, it is specifically designed to serve as the base for any models which
    /// do not require any internal IO functionality.  However, If your model type also
    /// requires file IO then derive from "BaseObjectAndFileModel" instead.
    /// </summary>
    public abstract class BaseObjectModel : IModel
    {
        #region Metadata

        /// <summary>
        /// Metadata record that provides caching and change tracking capabilities for Models.
        /// </summary>
        [MetadataField(Name = "UpdateActionPerformed")]
        public UpdateActionPerformed MetadataUpdateActionPerformed { get; set; }

        /// <summary>
        /// When the metadata is recording the performed database action, this field holds
        /// the DateTime that the action was performed on.
        /// </summary>
        [MetadataField(Name = "UpdatePerformedOn")]
        public DateTime MetadataUpdatePreformedOn { get; set; }

        /// <summary>
        /// When a model is read from disk, the timestamp when the file was last written
        /// gets injected into this property for it to reference when caching is enabled.
        /// </summary>
        [MetadataField(Name ="LastFileWriteTime")]
        public DateTime MetadataLastFileWriteTime { get; set; }

        /// <summary>
        /// When a model is read from disk, the file path is injected, so if the model
        /// is referenced elsewhere it can reference the path.
        /// </summary>
        [MetadataField(Name = "LocalFilePath")]
        public string MetadataLocalFilePath { get; set; }

        /// <summary>
        /// Gets or sets the ID of the object. ID is used in place of a foreign key and must be unique per TableManager.
        /// </summary>
        [FieldDefinition(Name="ID", DefinitionType = FieldDefinitionType.PrimaryKey, Type = FieldType.Long, MappingType = MappingType.Optional)]
        [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1623:PropertySummaryDocumentationMustMatchAccessors", Justification = "Getting an auto-increment id for Table Models if none is specified.")]
        [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1615:ElementReturnValueMustBeDocumented", Justification = "No return value.")]
        public long ID
        {
            // The accessors are plain auto-implemented, so a new model's ID is 0 until something
            // assigns it. The attributes only describe it as the long primary key with optional
            // mapping. Nothing here checks that it is unique per TableManager, so whoever sets it
            // must keep that rule.
            get;
            // Any long is accepted, including zero, negative or repeated values, because the
            // setter does no validation.
            set;
        }
        #endregion // Metadata
    }
}
