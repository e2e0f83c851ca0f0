using System;
using System.IO;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Controllers;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Utilities.Audio;
using com.Quabenor.Desktop.Utilities.FileSystem;

namespace com.Quabenor.Desktop.Services
{
    /// <summary>
    /// Plays the audio clips of a Paper Replay recording one after the other through LSAudioPlayer.
    /// Times "in Rtc" are pen clock times; times in milliseconds run over the clips laid end to end.
    /// </summary>
    public static class AudioService
    {
        #region Event Args

        public class SessionEventArgs : EventArgs
        {
            public RecordingsModel Model { get; internal set; }
        }

        public class NewSessionLoadedEventArgs : SessionEventArgs
        {
            public int StartTime { get; internal set; }
        }

        public class SessionStartedEventArgs : SessionEventArgs { }

        public class SessionStoppedEventArgs : SessionEventArgs { }

        public class SessionUnloadedEventArgs : SessionEventArgs { }

        public class SessionEndedEventArgs : SessionEventArgs
        {
            public enum EndReasonType { Completed, FileMissing, ErrorPlaying }

            public EndReasonType Reason { get; internal set; }
        }

        public class SessionStatusEventArgs : EventArgs
        {
            public int TimeInMilliseconds { get; internal set; }
            public int LengthInMilliseconds { get; internal set; }
        }

        public class SessionTimeChangedEventArgs : EventArgs
        {
            public int Time { get; internal set; }
        }

        #endregion

        private const string LoggerCategory = "AudioService";
        private static int _clip;

        public static event EventHandler<NewSessionLoadedEventArgs> NewSessionLoaded;
        public static event EventHandler<SessionStartedEventArgs> SessionStarted;
        public static event EventHandler<SessionStoppedEventArgs> SessionStopped;
        public static event EventHandler<SessionEndedEventArgs> SessionEnded;
        public static event EventHandler<SessionUnloadedEventArgs> SessionUnloaded;
        public static event EventHandler<SessionStatusEventArgs> SessionStatus;
        public static event EventHandler<SessionTimeChangedEventArgs> SessionTimeChanged;

        public static RecordingsModel CurrentRecordingModel { get; private set; }

        public static bool Playing { get; private set; }

        public static long CurrentPositionInRtc
        {
            get { return CurrentRecordingModel == null ? 0 : CurrentRecordingModel.AudioClips[_clip].StartTime + LSAudioPlayer.Time; }
        }

        public static int CurrentLengthInMilliseconds
        {
            get { return CurrentRecordingModel == null ? 0 : ClipOffset(CurrentRecordingModel.AudioClips.Count); }
        }

        public static long CurrentPositionInMilliseconds
        {
            get { return CurrentRecordingModel == null ? 0 : ClipOffset(_clip) + LSAudioPlayer.Time; }
        }

        static AudioService()
        {
            LSAudioPlayer.PlayerStarted += (s, e) => { Playing = true; Raise(SessionStarted, new SessionStartedEventArgs { Model = CurrentRecordingModel }); };
            LSAudioPlayer.PlayerStopped += (s, e) => { Playing = false; Raise(SessionStopped, new SessionStoppedEventArgs { Model = CurrentRecordingModel }); };
            LSAudioPlayer.PlayEnded += (s, e) => ClipEnded();
            LSAudioPlayer.PlayStatus += (s, e) => Raise(SessionStatus, new SessionStatusEventArgs { TimeInMilliseconds = (int)CurrentPositionInMilliseconds, LengthInMilliseconds = CurrentLengthInMilliseconds });
            LSAudioPlayer.TimeValueChanged += (s, e) => Raise(SessionTimeChanged, new SessionTimeChangedEventArgs { Time = (int)CurrentPositionInMilliseconds });
            AudioBarController.Instance.PlayButtonClicked += (s, e) => { if (CurrentRecordingModel != null && !Playing) PlayClipByRtcTime(CurrentRecordingModel, CurrentPositionInRtc); };
            AudioBarController.Instance.PauseButtonClicked += (s, e) => { if (Playing) StopClip(); };
            AudioBarController.Instance.NewSpeedSelected += (s, e) => LSAudioPlayer.Speed = e.Value;
            AudioBarController.Instance.NewTimeSelected += (s, e) => { if (CurrentRecordingModel != null) PlayClipByRtcTime(CurrentRecordingModel, RtcOf(e.Value)); };
        }

        public static void PlayClip(RecordingsModel model)
        {
            PlayClipByRtcTime(model, model.StartTime);
        }

        /// <summary>
        /// Loads the recording (unloading another) and plays it from the clip that holds the pen time.
        /// </summary>
        public static void PlayClipByRtcTime(RecordingsModel model, long rtcTime)
        {
            if (CurrentRecordingModel == null || CurrentRecordingModel.ID != model.ID)
            {
                StopAndUnloadClip();
                CurrentRecordingModel = model;
                Raise(NewSessionLoaded, new NewSessionLoadedEventArgs { Model = model, StartTime = (int)(rtcTime - model.StartTime) });
            }
            _clip = 0;
            while (_clip < model.AudioClips.Count - 1 && rtcTime >= model.AudioClips[_clip].EndTime)
            {
                _clip++;
            }
            RecordingsModel.AudioClip clip = model.AudioClips[_clip];
            PlayCurrentClip((int)Math.Max(0, rtcTime - clip.StartTime));
        }

        public static void StopClip()
        {
            LSAudioPlayer.Stop();
        }

        public static void StopAndUnloadClip()
        {
            RecordingsModel model = CurrentRecordingModel;
            if (model == null)
            {
                return;
            }
            LSAudioPlayer.Uninitialize();
            Playing = false;
            CurrentRecordingModel = null;
            Raise(SessionUnloaded, new SessionUnloadedEventArgs { Model = model });
        }

        private static void PlayCurrentClip(int time)
        {
            RecordingsModel model = CurrentRecordingModel;
            string file = Path.Combine(Path.Combine(Paths.GetRecordingsFolder(model.PenID), model.RecordingGUID), model.AudioClips[_clip].FileName);
            Logger.LogCategory("Playing " + file + " at " + time, LoggerCategory);
            if (!File.Exists(file))
            {
                EndSession(SessionEndedEventArgs.EndReasonType.FileMissing);
            }
            else if (!LSAudioPlayer.Play(file, time, LSAudioPlayer.Gain, LSAudioPlayer.Speed))
            {
                EndSession(SessionEndedEventArgs.EndReasonType.ErrorPlaying);
            }
        }

        private static void ClipEnded()
        {
            if (CurrentRecordingModel != null && _clip < CurrentRecordingModel.AudioClips.Count - 1)
            {
                _clip++;
                PlayCurrentClip(0);
            }
            else
            {
                EndSession(SessionEndedEventArgs.EndReasonType.Completed);
            }
        }

        private static void EndSession(SessionEndedEventArgs.EndReasonType reason)
        {
            Playing = false;
            Raise(SessionEnded, new SessionEndedEventArgs { Model = CurrentRecordingModel, Reason = reason });
        }

        private static int ClipOffset(int clips)
        {
            long offset = 0;
            for (int i = 0; i < clips; i++)
            {
                offset += CurrentRecordingModel.AudioClips[i].EndTime - CurrentRecordingModel.AudioClips[i].StartTime;
            }
            return (int)offset;
        }

        private static long RtcOf(int milliseconds)
        {
            RecordingsModel.AudioClip clip = CurrentRecordingModel.AudioClips[0];
            foreach (RecordingsModel.AudioClip c in CurrentRecordingModel.AudioClips)
            {
                clip = c;
                if (milliseconds < c.EndTime - c.StartTime)
                {
                    break;
                }
                milliseconds -= (int)(c.EndTime - c.StartTime);
            }
            return clip.StartTime + milliseconds;
        }

        private static void Raise<T>(EventHandler<T> handler, T args) where T : EventArgs
        {
            if (handler != null)
            {
                handler(null, args);
            }
        }
    }
}
