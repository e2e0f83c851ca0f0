using System;
using System.Collections.Generic;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Engine.Attributes;
using com.Quabenor.Desktop.Database.Tables;

namespace com.Quabenor.Desktop.Database.Models
{
    /// <summary>
    /// Search Index Queue Model
    /// </summary>
    [Serializable]
	public class SearchIndexQueueModel : BaseObjectModel, IModel
	{
        /// <summary>
        /// Application Search Level
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public SearchLevel Searchlevel { get; set; }

        /// <summary>
		/// PageID associated to this search index queue item
		/// </summary>
		[FieldDefinition(FieldType = FieldDefinitionType.PrimaryKey, 
            ForeignKeyTable = typeof(PageTable), 
            ForeignKeyFieldName = "ID", 
            Name="FK_Page_PageID")]
		public long PageID { get; set; }

        /// <summary>
        /// Notebook id associated with this page
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public long NotebookID { get; set; }
		
		/// <summary>
		/// RTC of Page(Rounded to 10s of second granluarity)
		/// </summary>
		[FieldDefinition(FieldType = FieldDefinitionType.Optional)]
		public ulong RTCTimeOfPage { get; set; }

        /// <summary>
        /// Priority of rebuild.
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public int Priority { get; set; }


		/// <summary>
		/// Constructor
		/// </summary>
		public SearchIndexQueueModel()
		{

		}

        /// <summary>
        /// Application Search Levels
        /// </summary>
        public enum SearchLevel
        { 
            Minimum = 0,
            Medium =1,
            Maximum =2
        }
    }
}
