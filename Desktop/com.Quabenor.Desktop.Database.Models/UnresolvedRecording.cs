using System;

using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Engine.Attributes;

namespace com.Quabenor.Desktop.Database.Models
{
    /// <summary>
    /// This is cached representation of RecordingSessionModel.  
    /// The RecordingSessionModel fields will change as Streamweavers work on resolving 
    /// the recording sessions.  Specifically, the NotebookGUID, NotebookCopy,and possibly
    /// the ArchiveRevision fields will change as the recording sessions are resolved.
    /// This object is cached in order to allow the UI to display them to the user and to 
    /// resolve a stroke to the proper notebook and page.
    /// </summary>
    /// 
    [Serializable, System.Diagnostics.DebuggerDisplay("UnresolvedRecording = Notebook '{NotebookGUID}(Copy {NotebookCopy})', SessionID:{SessionID}")]
    public class UnresolvedRecording : BaseObjectModel, IModel
    {
        #region Fields
        [FieldDefinition(FieldType = FieldDefinitionType.PrimaryKey, Name = "PK_NOTEBOOK")]
        public string NotebookGUID { get; set; }
        [FieldDefinition(FieldType = FieldDefinitionType.PrimaryKey, Name = "PK_NOTEBOOKCOPY")]
        public int NotebookCopy { get; set; }
        [FieldDefinition(FieldType = FieldDefinitionType.PrimaryKey, Name = "PK_NOTEBOOKREV")]
        public int ArchiveRevision { get; set; }
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public UInt64 StrokeStartTime { get; set; }
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public UInt64 StrokeEndTime { get; set; }
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public Int64 SessionOffsetTime { get; set; }
        [FieldDefinition(FieldType = FieldDefinitionType.PrimaryKey, Name = "PK_SESSION")]
        public Int64 SessionID { get; set; }
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public int LogicalPageNumber { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Default Empty Constructor
        /// </summary>
        public UnresolvedRecording()
        {
        }
        #endregion
    }
}
