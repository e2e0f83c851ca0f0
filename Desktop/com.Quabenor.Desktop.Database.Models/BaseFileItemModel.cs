using System;
using com.Quabenor.Desktop.Database.Engine.Attributes;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Tables;

namespace com.Quabenor.Desktop.Database.Models
{
    [Serializable]
    public class BaseFileItemModel : BaseObjectModel, IModel
    {
        // In the current implementation, if we have a bootloader included in the package, it happens
        // *first*. Therefore, the app is responsible for adding a boolean to the file item record for
        // a bootloader requires preferential ordering. 
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public bool IsBootloader
        {
            get { return (FileName.EndsWith("_dfu.dfu", true, null)); }
        }

        /// <summary>
        /// Gets or sets the GUID.
        /// </summary>
        /// <value>The GUID.</value>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string GUID { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>The version.</value>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        /// <value>The size.</value>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public UInt64 Size { get; set; }

        /// <summary>
        /// Gets or sets the type of the file.
        /// </summary>
        /// <value>The type of the file.</value>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public FileTypes FileType { get; set; }

        /// <summary>
        /// Gets or sets the name of the group.
        /// </summary>
        /// <value>The name of the group.</value>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string GroupName { get; set; }

        /// <summary>
        /// Gets or sets the group version.
        /// Each "GroupName" keeps a largest "GroupVersion" to match with the pen devices
        /// </summary>
        /// <value>The group version.</value>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string GroupVersion { get; set; } 

        /// <summary>
        /// Gets or sets a value indicating whether [system group].
        /// </summary>
        /// <value><c>true</c> if [system group]; otherwise, <c>false</c>.</value>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public bool SystemGroup { get; set; }

        /// <summary>
        /// Gets or sets the name of the category.
        /// </summary>
        /// <value>The name of the category.</value>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string CategoryName { get; set; }

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="BaseFileItemModel"/> is locked.
        /// </summary>
        /// <value><c>true</c> if locked; otherwise, <c>false</c>.</value>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public bool Locked { get; set; }
       
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="BaseFileItemModel"/> is private.
        /// </summary>
        /// <value><c>true</c> if private; otherwise, <c>false</c>.</value>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public bool Private { get; set; }
        
        // 0 - all generations, 2 - gen 2, 4 - gen 4
        /// <summary>
        /// Gets or sets the pen generation type.
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public int PenType { get; set; }

        /// <summary>
        /// Gets or sets the locale for which this package is targeted
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string Locale { get; set; }

        #region IModel (partial)

        public BaseFileItemModel() : base()
        {
        }

        #endregion

        #region Public Types

        public enum FileTypes
        {
            Unknown = 0,
            PenApp = 1,
            PaperProduct = 2,
            Firmware = 3,
            Plugin = 4,
            WindowsApp = 5,
            PrintablePaperProduct = 6
        }

        public static readonly string SystemSoftwareGroupName = "System Software";
        #endregion
    }
}
