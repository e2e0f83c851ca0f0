using System;
using System.Collections.Generic;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Engine.Attributes;
using System.Drawing;
using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Desktop.Database.Tables;
using System.Runtime.Serialization;
using com.Quabenor.Desktop.API.Notebooks;
using System.Diagnostics;

namespace com.Quabenor.Desktop.Database.Models
{
	/// <summary>
	/// Page Model overrides page model to remove strokes and media items.
	/// Used for testing purposes only!!!
	/// </summary>
    [Serializable]
	[DebuggerDisplay("PageModel = {ID},Page '{PageName}'")]
    public class TestPageModel : PageModel, ISerializable
	{
		public void PopulateFromPageModel(PageModel src)
		{
			PageName = src.PageName;
			PageNumber = src.PageNumber;
			Strokes = src.Strokes;
			StrokeStartTime = src.StrokeStartTime;
			StrokeEndTime = src.StrokeEndTime;
			MediaItems = src.MediaItems;
			NotebookID = src.NotebookID;
			BackgroundImageName = src.BackgroundImageName;
			PageSize = src.PageSize;
		}

		/// <summary>
		/// Name of the page
		/// </summary>
		[FieldDefinition(FieldType = FieldDefinitionType.Optional)]
		public new string PageName { get; set; }

		/// <summary>
		/// Page number
		/// </summary>
		[FieldDefinition(FieldType = FieldDefinitionType.Optional)]
		public new int PageNumber { get; set; }

        /// <summary>
        /// Page notebook id
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.PrimaryKey, ForeignKeyTable = typeof(PageTable), ForeignKeyFieldName = "ID")]
        public new long? NotebookID { get; set; }

        /// <summary>
        /// Auto-Sync with Source Notebook
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public new bool? AutoSyncWithSourceNotebook { get; set; }

        /// <summary>
        /// Source Notebook ID
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public new long? SourceNotebookID { get; set; }

        /// <summary>
        /// Source Page ID
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public new long? SourcePageID { get; set; }
        /// <summary>
        /// Background image for the page(any 24x40 png image stored in
        /// images sub folder
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public new string BackgroundImageName { get; set; }

        /// <summary>
        /// Page size
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public new SizeF PageSize { get; set; }
		/// <summary>
		/// Page rotation
		/// </summary>
		[FieldDefinition(FieldType = FieldDefinitionType.Optional)]
		public new int Rotation { get; set; }

		/// <summary>
		/// Strok start time of page
		/// </summary>
		[FieldDefinition(FieldType = FieldDefinitionType.Optional)]
		public new ulong StrokeStartTime { get; set; }

		/// <summary>
		/// Stroke end time of page
		/// </summary>
		[FieldDefinition(FieldType = FieldDefinitionType.Optional)]
		public new ulong StrokeEndTime { get; set; }

		/// <summary>
		/// List of Strokes in the page
		/// </summary>
		[FieldDefinition(FieldType = FieldDefinitionType.Optional)]
		public new List<IStroke> Strokes { get; set; }

		/// <summary>
		/// List of media items in the page
		/// </summary>
		[FieldDefinition(FieldType = FieldDefinitionType.Optional)]
		public new List<MediaItem> MediaItems { get; set; }

		/// <summary>
		/// Time(client clock) of last page update
		/// </summary>
		[FieldDefinition(FieldType = FieldDefinitionType.Optional)]
		public new ulong LastPageUpdateTime { get; set; }

		/// <summary>
		/// Start address of Evmetix page from convert library addresslist.
		/// </summary>
		[FieldDefinition(FieldType = FieldDefinitionType.Optional)]
		public new ulong EvmetixPageAddress { get; set; }

		/// <summary>
		/// Offset of page created from covert library
		/// </summary>
		[FieldDefinition(FieldType = FieldDefinitionType.Optional)]
		public new PointF EvmetixPageOffset { get; set; }

		/// <summary>
		/// Copies a page
		/// </summary>
		/// <param name="newPageID"></param>
		/// <param name="newNotebookID"></param>
		/// <param name="storeSource"></param>
		/// <returns></returns>
		public new TestPageModel CopyPage(long newPageID, long newNotebookID, bool storeSource)
		{
			TestPageModel newPage = (TestPageModel)MemberwiseClone();
			newPage.IsPersisted = false;
			newPage.IsNew = true;
			newPage.IsDeleting = false;
			newPage.ModelFullPath = string.Empty;

			// Store source page id and source notebook id if specified.
			if (storeSource)
			{
				if (SourcePageID == null || SourceNotebookID == null)
				{
					newPage.SourcePageID = this.ID;
					newPage.SourceNotebookID = NotebookID;
				}
				else
				{
					newPage.SourcePageID = this.SourcePageID;
					newPage.SourceNotebookID = this.SourceNotebookID;
				}
			}

			// Set the ID to the newPageID.
			newPage.ID = newPageID;

			// Set the notebook id to the new notebook id.
			newPage.NotebookID = newNotebookID;

			return newPage;
		}

		public TestPageModel() { }

		public override bool Equals(object obj)
		{
			if (!(obj is PageModel))
				return false;

			if (((PageModel)obj).ID == this.ID)
			{
				return true;
			}

			return false;
		}

		private static object templock = new object();
		protected TestPageModel(SerializationInfo info, StreamingContext context)
		{
		}

		private void DisplaySerializationInfo(SerializationInfo info)
		{
			// Display all the key,value pairs one per line
			SerializationInfoEnumerator e = info.GetEnumerator();
			Console.WriteLine("PM Values in the SerializationInfo:");
			while (e.MoveNext())
				Console.WriteLine("Name={0}, ObjectType={1}, Value={2}",

			   e.Name, e.ObjectType, e.Value);
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
		}
	}
}
