/*
 * Keeps one shared controller that links an LSAudioBar control to the static AudioService.
 * Initialize stores the bar, subscribes to the service's session events and the bar's UI events,
 * then copies the service's current state into the bar: bookmarks, playing flag, length and
 * position. Service events flow inward and update the bar. Bar events flow outward, re-raised as
 * this controller's own public events with the controller as sender, so listeners need no
 * reference to the control. Uninitialize expects a prior Initialize; it reverses every
 * subscription and clears the bar reference, which several handlers check under _audioBarLock.
 */
using System;
using System.Collections.Generic;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.CustomControls;
using System.Windows.Forms;
using com.Quabenor.Desktop.Views.Dialogs;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Common.Debugging.Logging;

namespace com.Quabenor.Desktop.Controllers
{
    internal class AudioBarController
    {
        #region events

            /// <summary>
            /// Raised when the bar reports thumb dragging: the start event carries no value, while
            /// the moving and end events carry the time from the bar's arguments.
            /// </summary>
            public event EventHandler StartTimeThumbMoving;
            public event EventHandler<NewTimeSelectedEventArgs> TimeThumbMoving;
            public event EventHandler<NewTimeSelectedEventArgs> EndTimeThumbMoving;
            
            /// <summary>
            /// Button events re-raised from the bar with EventArgs.Empty and this controller as
            /// sender.
            /// </summary>
            public event EventHandler PlayButtonClicked;
            public event EventHandler PauseButtonClicked;
            public event EventHandler JumpForwardButtonClicked;
            public event EventHandler JumpBackButtonClicked;
            public event EventHandler NextBookmarkButtonClicked;
            public event EventHandler PrevBookmarkButtonClicked;

            /// <summary>
            /// The selected value is copied from the bar's argument types into this class's nested
            /// argument types.
            /// </summary>
            public event EventHandler<NewSpeedSelectedEventArgs> NewSpeedSelected;
            public event EventHandler<NewTimeSelectedEventArgs> NewTimeSelected;

        #endregion 

        #region Member Variables

            /// <summary>
            /// Category tag passed to Logger for the play state messages below.
            /// </summary>
            private const String _logCategory = "AudioBarController";
            /// <summary>
            /// Assigned once in the static constructor; the private constructor leaves Instance as
            /// the only way to reach an object.
            /// </summary>
            private static readonly AudioBarController _instance;

            /// <summary>
            /// Held by Initialize, Uninitialize and the status and time handlers, so those handlers
            /// never see _audioBar half set up or cleared mid-call.
            /// </summary>
            private Object _audioBarLock = new Object();
            /// <summary>
            /// Null before Initialize and again after Uninitialize.
            /// </summary>
            private LSAudioBar _audioBar;

        #endregion

        #region Constructors

            /// <summary>
            /// The runtime runs this once, before the first access to Instance.
            /// </summary>
            static AudioBarController()
            {
                _instance = new AudioBarController();
            }

            private AudioBarController()
            {
            }

        #endregion

        public static AudioBarController Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Calling this twice without Uninitialize attaches every handler twice, so each service
        /// event updates the bar twice and each bar event is re-raised twice.
        /// </summary>
        public void Initialize(LSAudioBar audioBar)
        {
            lock (_audioBarLock)
            {
                this._audioBar = audioBar;

                AudioService.SessionStarted += AudioService_SessionStarted;
                AudioService.SessionStatus += AudioService_SessionStatus;
                AudioService.SessionStopped += AudioService_SessionStopped;
                AudioService.SessionEnded += AudioService_SessionEnded;
                AudioService.SessionTimeChanged += AudioService_SessionTimeChanged;
                AudioService.NewSessionLoaded += AudioService_NewSessionLoaded;  

                _audioBar.PlayButtonClicked += _audioBar_PlayButtonClicked;
                _audioBar.PauseButtonClicked += _audioBar_PauseButtonClicked;
                _audioBar.JumpBackButtonClicked += _audioBar_JumpBackButtonClicked;
                _audioBar.JumpForwardButtonClicked += _audioBar_JumpForwardButtonClicked;
                _audioBar.PrevBookmarkButtonClicked += _audioBar_PrevBookmarkButtonClicked;
                _audioBar.NextBookmarkButtonClicked += _audioBar_NextBookmarkButtonClicked;
                _audioBar.NewSpeedSelected += _audioBar_NewSpeedSelected;
                _audioBar.NewTimeSelected += _audioBar_NewTimeSelected;
                _audioBar.StartTimeThumbMoving += _audioBar_StartTimeThumbMoving;
                _audioBar.TimeThumbMoving += _audioBar_TimeThumbMoving;
                _audioBar.EndTimeThumbMoving += _audioBar_EndTimeThumbMoving;

                // Called after all bar handlers are attached, so any event the bar raises during
                // its own setup already reaches this controller.
                _audioBar.Initialize();

                // Restores bookmarks when a recording is already loaded. Each offset is cast to
                // int before being handed to the bar.
                if (AudioService.CurrentRecordingModel != null)
                {
                    List<int> positionInSeconds = new List<int>();
                    // SetBookmarks is skipped when Bookmarks is null, so the bar keeps its earlier
                    // list; NewSessionLoaded instead passes an empty list in that case.
                    if (AudioService.CurrentRecordingModel.Bookmarks != null)
                    {
                        foreach (Database.Models.RecordingsModel.Bookmark bookmark in AudioService.CurrentRecordingModel.Bookmarks)
                        {
                            positionInSeconds.Add((int)bookmark.RecordingStartTimeOffset);
                        }

                        _audioBar.SetBookmarks(positionInSeconds);
                    }
                }


                // Only the playing state is pushed here; a bar that was not playing is left in
                // whatever state its own Initialize set.
                if (AudioService.Playing)
                {
                    _audioBar.SetPlayStarted();
                }

                // Enabled only for a positive length. A zero length, for example before any
                // session is loaded, disables the bar.
                if (AudioService.CurrentLengthInMilliseconds > 0)
                {
                    _audioBar.SetLength(AudioService.CurrentLengthInMilliseconds);
                    _audioBar.Enabled = true;
                }
                else
                {
                    _audioBar.Enabled = false;
                }

                // Position is pushed even when the bar is disabled, truncated to int milliseconds.
                _audioBar.SetValue((int)AudioService.CurrentPositionInMilliseconds);
            }
        }

        /// <summary>
        /// Service subscriptions are removed first, so no new service event is routed to the bar
        /// while it is being torn down.
        /// </summary>
        public void Uninitialize()
        {
            lock (_audioBarLock)
            {
                AudioService.SessionStarted -= AudioService_SessionStarted;
                AudioService.SessionStatus -= AudioService_SessionStatus;
                AudioService.SessionStopped -= AudioService_SessionStopped;
                AudioService.SessionEnded -= AudioService_SessionEnded;
                AudioService.SessionTimeChanged -= AudioService_SessionTimeChanged;
                AudioService.NewSessionLoaded -= AudioService_NewSessionLoaded;  

                _audioBar.Uninitialize();

                _audioBar.PlayButtonClicked -= _audioBar_PlayButtonClicked;
                _audioBar.PauseButtonClicked -= _audioBar_PauseButtonClicked;
                _audioBar.JumpBackButtonClicked -= _audioBar_JumpBackButtonClicked;
                _audioBar.JumpForwardButtonClicked -= _audioBar_JumpForwardButtonClicked;
                _audioBar.PrevBookmarkButtonClicked -= _audioBar_PrevBookmarkButtonClicked;
                _audioBar.NextBookmarkButtonClicked -= _audioBar_NextBookmarkButtonClicked;
                _audioBar.NewSpeedSelected -= _audioBar_NewSpeedSelected;
                _audioBar.NewTimeSelected -= _audioBar_NewTimeSelected;
                _audioBar.StartTimeThumbMoving -= _audioBar_StartTimeThumbMoving;
                _audioBar.TimeThumbMoving -= _audioBar_TimeThumbMoving;
                _audioBar.EndTimeThumbMoving -= _audioBar_EndTimeThumbMoving;
                // After this, SessionEnded, SessionStatus and SessionTimeChanged return without
                // touching the bar.
                _audioBar = null;
            }
        }


        #region EventHandlers

            /// <summary>
            /// Logs the transition and switches the bar to its playing state.
            /// </summary>
            private void AudioService_SessionStarted(object sender, AudioService.SessionStartedEventArgs e)
            {
                Logger.LogCategory("Play Started", _logCategory);
                _audioBar.SetPlayStarted();
            }
            /// <summary>
            /// Logs the transition and switches the bar to its stopped state.
            /// </summary>
            private void AudioService_SessionStopped(object sender, AudioService.SessionStoppedEventArgs e)
            {
                Logger.LogCategory("Play Stopped", _logCategory);
                _audioBar.SetPlayStopped();
            }
            /// <summary>
            /// Unlike the status and time handlers, this runs without the lock and relies only on
            /// the null check.
            /// </summary>
            private void AudioService_SessionEnded(object sender, AudioService.SessionEndedEventArgs e)
            {
                if (_audioBar == null)
                {
                    return;
                }

                Logger.LogCategory("Play Ended", _logCategory);
                _audioBar.SetPlayEnded();
                // The two reason checks are independent; any other reason only updates the bar and
                // shows no dialog.
                if (e.Reason == AudioService.SessionEndedEventArgs.EndReasonType.FileMissing)
                {
                    StandardDialog.Show(Strings.AUDIOERROR_LOCATEFILE_MESSAGE, MessageBoxButtons.OK, Form.ActiveForm, Strings.AUDIOERROR_TITLE);
                }

                if (e.Reason == AudioService.SessionEndedEventArgs.EndReasonType.ErrorPlaying)
                {
                    StandardDialog.Show(Strings.AUDIOERROR_PLAYFILE_MESSAGE, MessageBoxButtons.OK, Form.ActiveForm, Strings.AUDIOERROR_TITLE);
                }
            }
            /// <summary>
            /// Each status report refreshes both the clip length and the current position in a
            /// single call.
            /// </summary>
            private void AudioService_SessionStatus(object sender, AudioService.SessionStatusEventArgs e)
            {
                lock (_audioBarLock)
                {
                    if (_audioBar != null)
                    {
                        _audioBar.UpdateClipParams(e.LengthInMilliseconds, e.TimeInMilliseconds);
                    }
                }
            }
            /// <summary>
            /// Builds the bookmark list from the newly loaded model. When the model has no
            /// bookmarks, an empty list replaces any earlier ones, and the bar is enabled whatever
            /// the length.
            /// </summary>
            private void AudioService_NewSessionLoaded(object sender, AudioService.NewSessionLoadedEventArgs e)
            {
                List<int> positionInSeconds = new List<int>();
                if (e.Model.Bookmarks != null)
                {
                    foreach (Database.Models.RecordingsModel.Bookmark bookmark in e.Model.Bookmarks)
                    {
                        positionInSeconds.Add((int)bookmark.RecordingStartTimeOffset);
                    }
                }
                _audioBar.SetBookmarks(positionInSeconds);
                _audioBar.Enabled = true;
            }
            /// <summary>
            /// Moves the bar's position to the time reported by the service.
            /// </summary>
            private void AudioService_SessionTimeChanged(object sender, AudioService.SessionTimeChangedEventArgs e)
            {
                lock (_audioBarLock)
                {
                    if (_audioBar != null)
                    {
                        _audioBar.SetValue(e.Time);
                    }
                }
            }
            /// <summary>
            /// This and the forwarding handlers below pass bar events on to the matching trigger,
            /// so subscribers see the controller rather than the control as sender.
            /// </summary>
            private void _audioBar_PlayButtonClicked(object sender, EventArgs e)
            {
                this.OnPlayButtonClicked();
            }
            private void _audioBar_PauseButtonClicked(object sender, EventArgs e)
            {
                this.OnPauseButtonClicked();
            }
            private void _audioBar_JumpBackButtonClicked(object sender, EventArgs e)
            {
                this.OnJumpBackButtonClicked();
            }
            private void _audioBar_JumpForwardButtonClicked(object sender, EventArgs e)
            {
                this.OnJumpForwardButtonClicked();
            }
            private void _audioBar_PrevBookmarkButtonClicked(object sender, EventArgs e)
            {
                this.OnPrevBookmarkButtonClicked();
            }
            private void _audioBar_NextBookmarkButtonClicked(object sender, EventArgs e)
            {
                this.OnNextBookmarkButtonClicked();
            }
            /// <summary>
            /// Translates the bar's argument type into this class's NewSpeedSelectedEventArgs; the
            /// value is passed on unchanged.
            /// </summary>
            private void _audioBar_NewSpeedSelected(object sender, LSAudioBar.NewSpeedSelectedEventArgs e)
            {
                this.OnNewSpeedSelected(e.Value);
            }
            /// <summary>
            /// Raised when the user picks a time on the bar; the value is passed through as given.
            /// </summary>
            private void _audioBar_NewTimeSelected(object sender, LSAudioBar.NewTimeSelectedEventArgs e)
            {
                this.OnNewTimeSelected(e.Value);
            }
            private void _audioBar_StartTimeThumbMoving(object sender, EventArgs e)
            {
                this.OnStartTimeThumbMoving();
            }
            /// <summary>
            /// Raised repeatedly while the thumb moves, each time with the bar's current value.
            /// </summary>
            private void _audioBar_TimeThumbMoving(object sender, LSAudioBar.NewTimeSelectedEventArgs e)
            {
                this.OnTimeThumbMoving(e.Value);
            }
            private void _audioBar_EndTimeThumbMoving(object sender, LSAudioBar.NewTimeSelectedEventArgs e)
            {
                this.OnEndTimeThumbMoving(e.Value);
            }
            
        #endregion EventHandlers

        #region Event Triggers

            /// <summary>
            /// Each trigger copies the delegate to a local before the null check, so a subscriber
            /// removed between the check and the call cannot cause a call on null.
            /// </summary>
            private void OnPlayButtonClicked()
            {
                EventHandler handler = this.PlayButtonClicked;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }

            private void OnPauseButtonClicked()
            {
                EventHandler handler = this.PauseButtonClicked;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }

            private void OnJumpForwardButtonClicked()
            {
                EventHandler handler = this.JumpForwardButtonClicked;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }

            }
            private void OnJumpBackButtonClicked()
            {
                EventHandler handler = this.JumpBackButtonClicked;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
            private void OnNextBookmarkButtonClicked()
            {
                EventHandler handler = this.NextBookmarkButtonClicked;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }

            }
            private void OnPrevBookmarkButtonClicked()
            {
                EventHandler handler = this.PrevBookmarkButtonClicked;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
            /// <summary>
            /// A new argument object is built for each event, so subscribers never share an
            /// instance.
            /// </summary>
            private void OnNewSpeedSelected(float newSpeed)
            {
                EventHandler<NewSpeedSelectedEventArgs> handler = this.NewSpeedSelected;
                if (handler != null)
                {
                    handler.Invoke(this, new NewSpeedSelectedEventArgs(newSpeed));
                }
            }
            private void OnNewTimeSelected(int newTime)
            {
                EventHandler<NewTimeSelectedEventArgs> handler = this.NewTimeSelected;
                if (handler != null)
                {
                    handler(this, new NewTimeSelectedEventArgs(newTime));
                }
            }

            /// <summary>
            /// Marks the start of a drag; the moving and end triggers carry the times.
            /// </summary>
            private void OnStartTimeThumbMoving() 
            {
                EventHandler handler = this.StartTimeThumbMoving;
                if (handler != null)
                {
                    handler.Invoke(this, EventArgs.Empty);
                }
            }

            private void OnTimeThumbMoving(int newTime)
            {
                EventHandler<NewTimeSelectedEventArgs> handler = this.TimeThumbMoving;
                if (handler != null)
                {
                    handler.Invoke(this, new NewTimeSelectedEventArgs(newTime));
                }
            }

            /// <summary>
            /// Carries the final time of a drag, as reported by the bar.
            /// </summary>
            private void OnEndTimeThumbMoving(int newTime)
            {
                EventHandler<NewTimeSelectedEventArgs> handler = this.EndTimeThumbMoving;
                if (handler != null)
                {
                    handler.Invoke(this, new NewTimeSelectedEventArgs(newTime));
                }
            }

        #endregion

        #region EventArgs

            /// <summary>
            /// The value is set only by the constructor, so subscribers can read it but not change
            /// it.
            /// </summary>
            public class NewTimeSelectedEventArgs : EventArgs
            {
                public Int32 Value { get; private set; }
                public NewTimeSelectedEventArgs(Int32 value)
                {
                    this.Value = value;
                }
            }

            /// <summary>
            /// Carries the selected speed as a Single, copied unchanged from the bar.
            /// </summary>
            public class NewSpeedSelectedEventArgs : EventArgs
            {
                public Single Value { get; private set; }
                public NewSpeedSelectedEventArgs(Single value)
                {
                    this.Value = value;
                }
            }
        #endregion
    }
}
