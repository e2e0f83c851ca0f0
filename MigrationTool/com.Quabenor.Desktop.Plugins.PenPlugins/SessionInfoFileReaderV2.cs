using System.Collections.Generic;

namespace com.Quabenor.Desktop.Plugins.PenPlugins
{
    /// <summary>
    /// Reads an older desktop's Session.info: as a current one, or (alternate) whatever its version byte,
    /// only the session header and its audio clips.
    /// </summary>
    public class SessionInfoFileReaderV2 : SessionInfoFileReader
    {
        public SessionInfoFileReaderV2(string fileName)
            : base(fileName)
        {
        }

        public SessionInfo ParseInfoFile(bool alternate)
        {
            if (!alternate)
                return ParseInfoFile();
            SessionInfo info = new SessionInfo { Version = _fileReader.ReadByte(), Name = _fileReader.ReadString(), StartTime = _fileReader.ReadInt64(), EndTime = _fileReader.ReadInt64(), AudioClips = new List<SessionAudioClip>() };
            for (int i = _fileReader.ReadInt16(); i > 0; i--)
                info.AudioClips.Add(new SessionAudioClip { Name = _fileReader.ReadString(), StartTime = _fileReader.ReadInt64(), EndTime = _fileReader.ReadInt64() });
            return info;
        }
    }
}
