using System;
using System.Collections.Generic;
using System.Text;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Engine.Attributes;
using System.Drawing;
using com.Quabenor.Common.Controls.UI;
using com.Quabenor.Desktop.Database.Tables;
using System.Runtime.Serialization;
using com.Quabenor.Desktop.API.Notebooks;
using System.IO;
using com.Quabenor.Common.Debugging.Logging;
using System.Diagnostics;

namespace com.Quabenor.Desktop.Database.Models
{

    /// <summary>
    /// Page Model
    /// </summary>
    [Serializable]
	[DebuggerDisplay("PageModel = {ID},Page '{PageName}'")]
    public class PageModel : BaseObjectAndFileModel, ISerializable
	{

		/// <summary>
		/// Constructor
		/// </summary>
		public PageModel() { }

		/// <summary>
		/// Name of the page
		/// </summary>
		[FieldDefinition(FieldType = FieldDefinitionType.Optional)]
		public string PageName { get; set; }

		/// <summary>
		/// Page number
		/// </summary>
		[FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public int PageNumber { get; set; }

        /// <summary>
        /// Page notebook id
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.PrimaryKey, ForeignKeyTable = typeof(PageTable), ForeignKeyFieldName = "ID")]
        public long? NotebookID { get; set; }

        /// <summary>
        /// Auto-Sync with Source Notebook
        /// </summary>
        /// <remarks>New in 2.0: This should be 0 for all 1.x pages(in the database)</remarks>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public bool? AutoSyncWithSourceNotebook { get; set; }

        /// <summary>
        /// Source Notebook ID
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public long? SourceNotebookID { get; set; }

        /// <summary>
        /// Source Page ID
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public long? SourcePageID { get; set; }

        /// <summary>
        /// Background image for the page(any 24x40 png image stored in
        /// images sub folder
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public string BackgroundImageName { get; set; }

        /// <summary>
        /// Page size
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public SizeF PageSize { get; set; }
		
		/// <summary>
		/// Page rotation
		/// </summary>
		[FieldDefinition(FieldType = FieldDefinitionType.Optional)]
		public int Rotation { get; set; }

		/// <summary>
		/// Strok start time of page
		/// </summary>
		[FieldDefinition(FieldType = FieldDefinitionType.Optional)]
		public ulong StrokeStartTime { get; set; }

		/// <summary>
		/// Stroke end time of page
		/// </summary>
		[FieldDefinition(FieldType = FieldDefinitionType.Optional)]
		public ulong StrokeEndTime { get; set; }

        /// <summary>
        /// List of Strokes in the page
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
		public List<IStroke> Strokes { get; set; }

        /// <summary>
        /// List of media items in the page
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public List<MediaItem> MediaItems { get; set; }

        /// <summary>
        /// Time(client clock) of last page update
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public ulong LastPageUpdateTime { get; set; }

        /// <summary>
        /// Start address of Evmetix page from convert library addresslist.
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public ulong EvmetixPageAddress { get; set; }

        /// <summary>
        /// Offset of page created from covert library
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public PointF EvmetixPageOffset { get; set; }

		/// <summary>
		/// Changes the page number to newPageNumber
		/// </summary>
		/// <param name="newPageNumber"></param>
        public void ChangePageNumber(int newPageNumber)
        {
            PageNumber = newPageNumber;
        }

		/// <summary>
		/// Copies a page
		/// </summary>
		/// <param name="newPageID"></param>
		/// <param name="newNotebookID"></param>
		/// <param name="storeSource"></param>
		/// <returns></returns>
        public PageModel CopyPage(long newPageID, long newNotebookID, bool storeSource)
		{
			PageModel newPage = (PageModel)MemberwiseClone();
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

        public override int GetHashCode()
        {
            return (int)this.ID;
        }

		protected PageModel(SerializationInfo info, StreamingContext context)
		{
            try
            {
                if (info.MemberCount < 1)
                {
                    return;
                }

                IsNew = info.GetBoolean("N");
                IsPersisted = info.GetBoolean("P");
                IsDeleting = info.GetBoolean("D");

                // BaseObjectModel
                ID = info.GetInt64("ID");

                // Page properties
                PageName = info.GetString("PN");
                PageNumber = info.GetInt32("PNU");
                NotebookID = (long?)info.GetValue("NI", typeof(long?));
                AutoSyncWithSourceNotebook = (bool?)info.GetValue("AS", typeof(bool?));
                SourceNotebookID = (long?)info.GetValue("SNID", typeof(long?));
                SourcePageID = (long?)info.GetValue("SPID", typeof(long?));
                BackgroundImageName = info.GetString("BI");
                PageSize = (SizeF)info.GetValue("PS",typeof(SizeF));
                Rotation = info.GetInt32("R");
                StrokeStartTime = info.GetUInt64("SST");
                StrokeEndTime = info.GetUInt64("SET");
                ModelFullPath = string.Empty;
                MediaItems = (List<MediaItem>)info.GetValue("MI", typeof(List<MediaItem>));
                LastPageUpdateTime = info.GetUInt64("LU");
                EvmetixPageAddress = info.GetUInt64("AA");
                EvmetixPageOffset = (PointF)info.GetValue("AO", typeof(PointF));

                // First read in # of strokes
                uint SH = info.GetUInt32("SH");

                // # of strokes
                short NumStrokes = (short)((SH >> 16) & 0xFFFF);

                if (NumStrokes > 0)
                {
                    // Allocate list
                    Strokes = new List<IStroke>();

                    // Get raw datafor strokes
                    byte[] RawStrokes = (byte[])info.GetValue("Z", typeof(byte[]));
                    MemoryStream ms = new MemoryStream(RawStrokes);

                    for (int i = 0; i < NumStrokes; i++)
                    {
                        // Create stroke
                        byte[] buffer = new byte[8];
                        
                        ms.Read(buffer,0,8);
                        Stroke S = new Stroke();
                        S.StartTime = BitConverter.ToUInt64(buffer, 0);
                        ms.Read(buffer, 0, 8);
                        S.EndTime = BitConverter.ToUInt64(buffer, 0);

                        // Get sample count
                        ms.Read(buffer,0,4);
                        S.Points = new Point[BitConverter.ToInt32(buffer, 0)];

                        // Read Sample data
                        int X, Y;
                        for (int j = 0; j < S.Points.Length; j++)
                        {
                            ms.Read(buffer, 0, 4);
                            X = BitConverter.ToInt32(buffer,0);
                            ms.Read(buffer, 0, 4);
                            Y = BitConverter.ToInt32(buffer, 0);
                            S.Points[j] = new Point(X, Y);
                        }

                        // Add to list
                        Strokes.Add(S);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogCategory("!!! Error deserializing PageModel, LDTEAM:" + e.Message, "PAGEMODEL");
            }
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
            try
            {
                // BaseObjectModel
                info.AddValue("ID", ID);

                // PageModel
                info.AddValue("PN", PageName);
                info.AddValue("PNU", PageNumber);
                info.AddValue("NI", NotebookID);
                info.AddValue("AS", AutoSyncWithSourceNotebook);
                info.AddValue("SNID", SourceNotebookID);
                info.AddValue("SPID", SourcePageID);
                info.AddValue("BI", BackgroundImageName);
                info.AddValue("R", Rotation);
                info.AddValue("PS", PageSize);
                info.AddValue("SST", StrokeStartTime);
                info.AddValue("SET", StrokeEndTime);
                info.AddValue("MI", MediaItems);
                info.AddValue("LU", LastPageUpdateTime);
                info.AddValue("AA", EvmetixPageAddress);
                info.AddValue("AO", EvmetixPageOffset);

                info.AddValue("N", IsNew);
                info.AddValue("P", IsPersisted);
                info.AddValue("D", IsDeleting);

                // Add the values to be serialized
                uint SH;
                if (Strokes == null)
                {
                    SH = 1 << 8;
                    info.AddValue("SH", SH);
                }
                else
                {
                    SH = (uint)(Strokes.Count << 16);
                    SH |= (1 << 8);
                    info.AddValue("SH", SH);
                }

                // Only serialize if strokes is not null
                if ((Strokes != null) && (Strokes.Count > 0))
                {
                    // Allocate an initial buffer of 200KB
                    MemoryStream ms = new MemoryStream(200 * 1024);

                    foreach (IStroke S in Strokes)
                    {
                        // Write time stamps
                        ms.Write(BitConverter.GetBytes(S.StartTime),0,8);
                        ms.Write(BitConverter.GetBytes(S.EndTime), 0, 8);

                        // Sample length
                        ms.Write(BitConverter.GetBytes(S.Points.Length), 0, 4);

                        // Wrtie sample data, X and Y
                        foreach (Point P in S.Points)
                        {
                            ms.Write(BitConverter.GetBytes(P.X), 0, 4);
                            ms.Write(BitConverter.GetBytes(P.Y), 0, 4);
                        }
                    }

                    // Store raw data.
                    byte[] RawStrokes = ms.ToArray();


                    // Add raw data to serialized object
                    info.AddValue("ZZ", RawStrokes.Length);
                    info.AddValue("Z", RawStrokes, typeof(byte[]));
                }
            }
            catch (Exception e)
            {
                Logger.LogCategory("!!! Error Serializing PageModel, LDTEAM:" + e.Message, "PAGEMODEL");
            }
		}
    }
}
