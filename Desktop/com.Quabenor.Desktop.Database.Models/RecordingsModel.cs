using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.Quabenor.Desktop.Database.Engine.Attributes;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Tables;

namespace com.Quabenor.Desktop.Database.Models
{
    /// <summary>
    /// Represents a recording on the pen/desktop
    /// </summary>
    [ Serializable ]
    [ DebuggerDisplay( "RecordingsModel = {ID},{Name}" ) ]
    public class RecordingsModel: BaseObjectModel, IModel
    {        
        public bool ContainsPage(long pageID, long sessionOffset)
        {
            if (Pages == null || Pages.Count < 1)
                return false;
			foreach (RecordingNotebookPage pg in Pages)
            	if (pg.PageID == pageID)
                	return pg.SessionOffset == sessionOffset;
			return false;
        }

        /// <summary>
        /// The pen session id
        /// </summary>
        [FieldDefinition( FieldType = FieldDefinitionType.ForeignKey,
            ForeignKeyTable = typeof( PenTable ),
            ForeignKeyFieldName = "ID",
            Name = "FK_Pen_PenID" ) ]
        public long PenID { get; set; }
        /// <summary>
        /// The file name of the recording
        /// </summary>
        [FieldDefinition( FieldType = FieldDefinitionType.Optional ) ]
        public string Name { get; set; }
        /// <summary>
        /// Pen session start time 
        /// </summary>
        [FieldDefinition( FieldType = FieldDefinitionType.Optional ) ]
        public long? PenSessionStartTime { get; set; }
        /// <summary>
        /// The duration start time 
        /// </summary>
        [FieldDefinition( FieldType = FieldDefinitionType.Optional ) ]
        public long StartTime { get; set; }
        /// <summary>
        /// The duration end time 
        /// </summary>
        [FieldDefinition( FieldType = FieldDefinitionType.Optional ) ]
        public long EndTime { get; set; }
        /// <summary>
        /// When the recording was recorded
        /// </summary>
        [FieldDefinition( FieldType = FieldDefinitionType.Optional ) ]
        public DateTime DateRecorded { get; set; }                
        /// <summary>
        /// The duration of the recording, in millis
        /// </summary>
        [FieldDefinition( FieldType = FieldDefinitionType.Optional ) ]
        public long DurationInMilliseconds { get; set; }
        /// <summary>
        /// The Size of the recording, in bytes
        /// </summary>
        [FieldDefinition( FieldType = FieldDefinitionType.Optional ) ]
        public long Size { get; set; }       
        /// <summary>
        /// The recording GUID
        /// </summary>
        [FieldDefinition( FieldType = FieldDefinitionType.Optional ) ]
        public string RecordingGUID { get; set; }
        /// <summary>
        /// The Audioclips in this recording
        /// </summary>
        [FieldDefinition( FieldType = FieldDefinitionType.Optional ) ]        
        public List<AudioClip> AudioClips { get; set; }
        /// <summary>
        /// The number of audio clips 
        /// </summary>
        [FieldDefinition( FieldType = FieldDefinitionType.Optional ) ]
        public int NumClips { get { return AudioClips.Count; } }
        /// <summary>
        /// The number of bookmarks 
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public int NumBookmarks { get { return Bookmarks == null ? 0 : Bookmarks.Count; } }


        public RecordingsModel()
        {
            AudioClips = new List<AudioClip>();
            Bookmarks = new List<Bookmark>();
            OnPen = true;
        }

        /// <summary>
        /// They bookmarks in the recording        
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public List<Bookmark> Bookmarks { get; set; }

        /// <summary>
        /// The pages associated with this recording
        /// </summary>
        [FieldDefinition(FieldType = FieldDefinitionType.Optional)]
        public List<RecordingNotebookPage> Pages { get; set; }

        /// <summary>
        /// Whetehr or not the recording is still on the pen 
        /// </summary>
        [FieldDefinition( FieldType = FieldDefinitionType.Optional ) ]
        public bool OnPen { get; set; }
        
        /// <summary>
        /// Bookmark class used in recordings
        /// </summary>
        [ Serializable ]
        [ DebuggerDisplay( "Bookmark offset from start = {StartTimeOffset}" ) ]
        public class Bookmark
        {
            /// <summary>
            /// Offset of the bookmark from recording start
            /// </summary>
            public long RecordingStartTimeOffset { get; set; }

            public Bookmark( long offset )
            {
                RecordingStartTimeOffset = offset;
            }
        }


        /// <summary>
        /// AudioClip class used in recordings
        /// </summary>
        [ Serializable ]
        [ DebuggerDisplay( "AudioClip = '{FileName}', StartTime {StartTime}, EndTime {EndTime}" ) ]
        public class AudioClip
        {
            /// <summary>
            /// The File Name
            /// </summary>
            public string FileName { get; set; }
            /// <summary>
            /// The start time
            /// </summary>
            public long StartTime { get; set; }
            /// <summary>
            /// The end time
            /// </summary>
            public long EndTime { get; set; }
        }

        /// <summary>
        /// RecordingNotebookPage class used in recordings
        /// </summary>
        [Serializable]
        [DebuggerDisplay("RecordingNotebookPage " +
            "= NotebookID:{NotebookID}, PageID: {PageID}")]
        public class RecordingNotebookPage
        {
            
            /// <summary>
            /// The notebook ID
            /// </summary>
            public long NotebookID { get; set; }
            
            /// <summary>
            /// The page ID of the notebook
            /// </summary>
            public long PageID { get; set; }

            /// <summary>
            /// Is this page an annotation
            /// </summary>
            public bool IsAnnotation { get; set; }
            
            /// <summary>
            /// The stroke start time offset.  Relative to start of recording
            /// </summary>
            public long SessionOffset { get; set; }

            /// <summary>
            /// The stroke start time
            /// </summary>
            public ulong StrokeStartTime { get; set; }

            /// <summary>
            /// The stroke end time
            /// </summary>
            public ulong StrokeEndTime { get; set; }
            

            public RecordingNotebookPage(long notebookID, long pageID, bool annotation)
            {
                NotebookID = notebookID;
                PageID = pageID;
                IsAnnotation = annotation;
            }


            public override bool Equals(object obj)
            {
                if (!(obj is RecordingNotebookPage))
                    return false;
                if (((RecordingNotebookPage)obj).PageID == PageID)
                    return true;
                else return false;
            }
        }
    }
}
