using System;
using System.Diagnostics;
using com.Quabenor.Desktop.Database.Engine.Attributes;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Tables;

namespace com.Quabenor.Desktop.Database.Models
{
	/// <summary>
	/// Represents a printable paper product
	/// </summary>
	[Serializable]
	[DebuggerDisplay("PrintablePaperProductModel = {ID},{FileName},{GUID}")]
	public class PrintablePaperProductModel : BaseObjectModel, IModel
	{
        /// <summary>
        /// The GUID of the file
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string GUID { get; set; }
        /// <summary>
        /// The file name
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string FileName { get; set; }
        /// <summary>
        /// Number of pages in the printable paper
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public int NumberOfPages { get; set; }
        /// <summary>
        /// Order of the menu
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public int MenuOrder { get; set; }
        /// <summary>
        /// Menu Text 
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string MenuText { get; set; }
        /// <summary>
        /// Name
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string Name { get; set; }
        
        
        public PrintablePaperProductModel() { } 
        

	}
}
