using System.IO;

namespace com.Quabenor.Desktop.Plugins.PenPlugins
{
    /// <summary>
    /// Writes a session.info file in the format that SessionInfoFileReader reads.
    /// </summary>
    public class SessionInfoFileWriter
    {
        private readonly BinaryWriter _fileWriter;

        public SessionInfoFileWriter(string fileName)
        {
            _fileWriter = new BinaryWriter(File.Create(fileName));
        }

        public void WriteInfoFile(SessionInfo info)
        {
            _fileWriter.Write(info.Version);
            _fileWriter.Write(info.Name ?? "");
            _fileWriter.Write(info.StartTime);
            _fileWriter.Write(info.EndTime);
            _fileWriter.Write((short)info.AudioClips.Count);
            foreach (SessionAudioClip clip in info.AudioClips)
            {
                _fileWriter.Write(clip.Name);
                _fileWriter.Write(clip.StartTime);
                _fileWriter.Write(clip.EndTime);
            }
            _fileWriter.Write((short)info.StrokeData.Count);
            foreach (SessionStrokeData strokes in info.StrokeData)
            {
                _fileWriter.Write(strokes.NotebookName);
                _fileWriter.Write(strokes.NotebookCopy);
                _fileWriter.Write(strokes.NotebookArchiveRevision);
                _fileWriter.Write(strokes.SessionTimeOffset);
                _fileWriter.Write(strokes.StrokeStartTime);
                _fileWriter.Write(strokes.StrokeEndTime);
                _fileWriter.Write(strokes.PageTemplateNumber);
            }
        }

        public void Close()
        {
            _fileWriter.Close();
        }
    }
}
