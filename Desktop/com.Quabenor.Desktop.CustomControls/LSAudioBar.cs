using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace com.Quabenor.Desktop.CustomControls
{
    /// <summary>
    /// The Paper Replay audio controls: play/pause, jumps, bookmarks, speed and a time slider (milliseconds).
    /// </summary>
    public class LSAudioBar : UserControl
    {
        public class NewSpeedSelectedEventArgs : EventArgs
        {
            public float Value { get; set; }
        }

        public class NewTimeSelectedEventArgs : EventArgs
        {
            public int Value { get; set; }
        }

        public event EventHandler PlayButtonClicked;
        public event EventHandler PauseButtonClicked;
        public event EventHandler JumpBackButtonClicked;
        public event EventHandler JumpForwardButtonClicked;
        public event EventHandler PrevBookmarkButtonClicked;
        public event EventHandler NextBookmarkButtonClicked;
        public event EventHandler<NewSpeedSelectedEventArgs> NewSpeedSelected;
        public event EventHandler<NewTimeSelectedEventArgs> NewTimeSelected;
        public event EventHandler StartTimeThumbMoving;
        public event EventHandler<NewTimeSelectedEventArgs> TimeThumbMoving;
        public event EventHandler<NewTimeSelectedEventArgs> EndTimeThumbMoving;

        private readonly Button _btnPlay = new Button { Text = "Play", Width = 50, Dock = DockStyle.Left };
        private readonly Button _btnJumpBack = new Button { Text = "<<", Width = 35, Dock = DockStyle.Left };
        private readonly Button _btnJumpForward = new Button { Text = ">>", Width = 35, Dock = DockStyle.Left };
        private readonly Button _btnPrevBookmark = new Button { Text = "|<", Width = 35, Dock = DockStyle.Left };
        private readonly Button _btnNextBookmark = new Button { Text = ">|", Width = 35, Dock = DockStyle.Left };
        private readonly ComboBox _cmbSpeed = new ComboBox { Width = 60, Dock = DockStyle.Right, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly Label _lblTime = new Label { Width = 110, Dock = DockStyle.Right, TextAlign = ContentAlignment.MiddleCenter };
        private readonly TrackBar _trackTime = new TrackBar { Dock = DockStyle.Fill, TickStyle = TickStyle.None };
        private bool _playing;
        private bool _thumbMoving;

        public List<int> Bookmarks { get; private set; }

        public LSAudioBar()
        {
            Bookmarks = new List<int>();
            Height = 40;
            _cmbSpeed.Items.AddRange(new object[] { 0.5f, 0.75f, 1.0f, 1.5f, 2.0f });
            _cmbSpeed.SelectedIndex = 2;
            Controls.AddRange(new Control[] { _trackTime, _lblTime, _cmbSpeed, _btnNextBookmark, _btnPrevBookmark, _btnJumpForward, _btnJumpBack, _btnPlay });
            _btnPlay.Click += (sender, e) => Raise(_playing ? PauseButtonClicked : PlayButtonClicked);
            _btnJumpBack.Click += (sender, e) => Raise(JumpBackButtonClicked);
            _btnJumpForward.Click += (sender, e) => Raise(JumpForwardButtonClicked);
            _btnPrevBookmark.Click += (sender, e) => Raise(PrevBookmarkButtonClicked);
            _btnNextBookmark.Click += (sender, e) => Raise(NextBookmarkButtonClicked);
            _cmbSpeed.SelectionChangeCommitted += (sender, e) => { if (NewSpeedSelected != null) NewSpeedSelected(this, new NewSpeedSelectedEventArgs { Value = (float)_cmbSpeed.SelectedItem }); };
            _trackTime.MouseDown += (sender, e) => { _thumbMoving = true; Raise(StartTimeThumbMoving); };
            _trackTime.Scroll += (sender, e) => RaiseTime(TimeThumbMoving);
            _trackTime.MouseUp += (sender, e) =>
            {
                _thumbMoving = false;
                RaiseTime(EndTimeThumbMoving);
                RaiseTime(NewTimeSelected);
            };
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void RaiseTime(EventHandler<NewTimeSelectedEventArgs> handler)
        {
            if (handler != null)
            {
                handler(this, new NewTimeSelectedEventArgs { Value = _trackTime.Value });
            }
        }

        private void Call(MethodInvoker action)
        {
            if (InvokeRequired)
            {
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        public void Initialize()
        {
            Call(() => { SetPlayStopped(); SetLength(0); });
        }

        public void Uninitialize()
        {
            Call(() => { SetPlayStopped(); Bookmarks.Clear(); });
        }

        public void SetBookmarks(List<int> positionsInSeconds)
        {
            Bookmarks = positionsInSeconds;
        }

        public void SetPlayStarted()
        {
            Call(() => { _playing = true; _btnPlay.Text = "Pause"; });
        }

        public void SetPlayStopped()
        {
            Call(() => { _playing = false; _btnPlay.Text = "Play"; });
        }

        public void SetPlayEnded()
        {
            Call(() => { SetPlayStopped(); SetValue(0); });
        }

        public void SetLength(long lengthInMilliseconds)
        {
            Call(() => { _trackTime.Maximum = (int)Math.Max(0, lengthInMilliseconds); ShowTime(); });
        }

        public void SetValue(int timeInMilliseconds)
        {
            Call(() =>
            {
                if (!_thumbMoving)
                {
                    _trackTime.Value = Math.Max(_trackTime.Minimum, Math.Min(_trackTime.Maximum, timeInMilliseconds));
                    ShowTime();
                }
            });
        }

        public void UpdateClipParams(long lengthInMilliseconds, long timeInMilliseconds)
        {
            SetLength(lengthInMilliseconds);
            SetValue((int)timeInMilliseconds);
        }

        private void ShowTime()
        {
            _lblTime.Text = TimeSpan.FromMilliseconds(_trackTime.Value).ToString(@"h\:mm\:ss") + " / " + TimeSpan.FromMilliseconds(_trackTime.Maximum).ToString(@"h\:mm\:ss");
        }
    }
}
