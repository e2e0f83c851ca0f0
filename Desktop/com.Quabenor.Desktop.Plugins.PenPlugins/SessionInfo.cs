using System;
using System.Collections.Generic;
using com.Quabenor.Desktop.Database.Models;

namespace com.Quabenor.Desktop.Plugins.PenPlugins
{
    /// <summary>
    /// A Paper Replay session as its session.info file describes it.
    /// </summary>
    public class SessionInfo
    {
        public byte Version { get; set; }
        public string Name { get; set; }
        public long StartTime { get; set; }
        public long EndTime { get; set; }
        public List<SessionAudioClip> AudioClips { get; set; }
        public List<SessionStrokeData> StrokeData { get; set; }
        public long Duration { get; set; }

        /// <summary>
        /// The session info of a recording, without audio clips or pages yet.
        /// </summary>
        public static SessionInfo CreateGridlessTemplate(RecordingsModel recording)
        {
            return new SessionInfo { Version = SessionInfoFileReader.SupportedVersion, Name = recording.Name, StartTime = recording.StartTime, EndTime = recording.EndTime, AudioClips = new List<SessionAudioClip>(), StrokeData = new List<SessionStrokeData>() };
        }
    }

    public class SessionAudioClip
    {
        public string Name { get; set; }
        public long StartTime { get; set; }
        public long EndTime { get; set; }
    }

    /// <summary>
    /// The strokes written on one notebook page during a session.
    /// </summary>
    public class SessionStrokeData
    {
        public string NotebookName { get; set; }
        public byte NotebookCopy { get; set; }
        public uint NotebookArchiveRevision { get; set; }
        public UInt64 SessionTimeOffset { get; set; }
        public UInt64 StrokeStartTime { get; set; }
        public UInt64 StrokeEndTime { get; set; }
        public int PageTemplateNumber { get; set; }
    }

    public class SessionBookmarkInfo
    {
        public ushort HeaderMagic { get; set; }
        public byte Version { get; set; }
        public byte HeaderFlags { get; set; }
        public short BookmarkCount { get; set; }
        public int[] Bookmarks = new int[0];
    }

    public class InvalidSessionVersionException : Exception
    {
        public InvalidSessionVersionException(string message)
            : base(message)
        {
        }
    }
}
