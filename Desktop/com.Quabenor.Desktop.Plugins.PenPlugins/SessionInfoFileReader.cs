using System.Collections.Generic;

namespace com.Quabenor.Desktop.Plugins.PenPlugins
{
    /// <summary>
    /// Reads a session.info file (version 3): version (byte), name, start and end time (Int64), the audio clips
    /// (Int16 count; name, start, end) and the notebook pages written (Int16 count; notebook GUID, copy (byte),
    /// archive revision (UInt32), session time offset, stroke start and end time (UInt64), page template number (Int32)).
    /// Strings are length-prefixed UTF-8.
    /// </summary>
    public class SessionInfoFileReader : InfoFileReader
    {
        public const byte SupportedVersion = 3;

        public SessionInfoFileReader(string fileName)
            : base(fileName)
        {
        }

        public SessionInfo ParseInfoFile()
        {
            SessionInfo info = new SessionInfo { Version = _fileReader.ReadByte() };
            if (info.Version != SupportedVersion)
            {
                throw new InvalidSessionVersionException("Unsupported session info version " + info.Version);
            }
            info.Name = _fileReader.ReadString();
            info.StartTime = _fileReader.ReadInt64();
            info.EndTime = _fileReader.ReadInt64();

            info.AudioClips = new List<SessionAudioClip>();
            for (int i = _fileReader.ReadInt16(); i > 0; i--)
            {
                info.AudioClips.Add(new SessionAudioClip { Name = _fileReader.ReadString(), StartTime = _fileReader.ReadInt64(), EndTime = _fileReader.ReadInt64() });
            }

            info.StrokeData = new List<SessionStrokeData>();
            for (int i = _fileReader.ReadInt16(); i > 0; i--)
            {
                info.StrokeData.Add(new SessionStrokeData
                {
                    NotebookName = _fileReader.ReadString(),
                    NotebookCopy = _fileReader.ReadByte(),
                    NotebookArchiveRevision = _fileReader.ReadUInt32(),
                    SessionTimeOffset = _fileReader.ReadUInt64(),
                    StrokeStartTime = _fileReader.ReadUInt64(),
                    StrokeEndTime = _fileReader.ReadUInt64(),
                    PageTemplateNumber = _fileReader.ReadInt32()
                });
            }
            return info;
        }
    }
}
