using System;
using System.Collections.Generic;
using System.Threading;

namespace com.Quabenor.Common.Controls
{
    /// <summary>
    /// The status bar's messages, one a group: new ones queue behind the shown one, the shown one rotates every few
    /// seconds (or with ShowNext/PreviousMessage), and a message given a count goes after it has been shown that often.
    /// </summary>
    public class MultiStatusHandler : IDisposable
    {
        public enum MessageChangeReason { NewMessage, Update, ProgressUpdate }

        public delegate void StatusMessageChangedEvent(MessageChangeReason changeReason, string group, string message, Action<int> actionChanged, int messagesRemaining, int? progressValue, int? progressMax, bool isCurrentMessage);
        public delegate void StatusMessageEmptyEvent();
        public delegate void StatusMessageRotatedEvent(string group, string message, Action<int> actionChanged, int messagesRemaining, int? progressValue, int? progressMax);

        public event StatusMessageChangedEvent OnStatusMessageChanged;
        public event StatusMessageEmptyEvent OnStatusMessageEmpty;
        public event StatusMessageRotatedEvent OnStatusMessageRotated;

        public class MessageData
        {
            internal string Group;
            internal int? ProgressValue, ProgressMax;
            internal int TimesToShow, TimesShown;
            public string MessageText { get; internal set; }
            public Action<int> MessageAction { get; internal set; }
        }

        private const int RotationMilliseconds = 4000;
        private readonly List<MessageData> _messages = new List<MessageData>();
        private readonly Timer _rotationTimer;
        private int _current;

        public MultiStatusHandler()
        {
            _rotationTimer = new Timer(o => ShowNextMessage(), null, RotationMilliseconds, RotationMilliseconds);
        }

        public void AddMessage(string group, string text)
        {
            AddMessage(group, text, 0, null, null);
        }

        public void AddMessage(string group, string text, int timesToShow)
        {
            AddMessage(group, text, timesToShow, null, null);
        }

        public void AddMessage(string group, string text, int progressValue, int progressMax)
        {
            AddMessage(group, text, 0, progressValue, progressMax);
        }

        private void AddMessage(string group, string text, int timesToShow, int? progressValue, int? progressMax)
        {
            lock (_messages)
            {
                if (group != null && _messages.Exists(m => m.Group == group))
                {
                    ChangeMessage(group, text, progressValue, progressMax);
                    return;
                }
                var message = new MessageData { Group = group, MessageText = text, TimesToShow = timesToShow, ProgressValue = progressValue, ProgressMax = progressMax };
                _messages.Add(message);
                if (_messages.Count == 1)
                {
                    _current = 0;
                    message.TimesShown++;
                }
                DoChanged(MessageChangeReason.NewMessage, message);
            }
        }

        /// <summary>
        /// Changes the text (unless null) and progress of the group's message.
        /// </summary>
        public void ChangeMessage(string group, string text, int? progressValue, int? progressMax)
        {
            lock (_messages)
            {
                MessageData message = _messages.Find(m => m.Group == group);
                if (message == null)
                    return;
                bool textChanged = text != null && text != message.MessageText;
                if (text != null)
                    message.MessageText = text;
                message.ProgressValue = progressValue;
                message.ProgressMax = progressMax;
                DoChanged(textChanged ? MessageChangeReason.Update : MessageChangeReason.ProgressUpdate, message);
            }
        }

        public void ClearMessage(string group)
        {
            lock (_messages)
            {
                MessageData shown = GetCurrentMessage();
                if (_messages.RemoveAll(m => m.Group == group) == 0)
                    return;
                if (_messages.Contains(shown))
                    _current = _messages.IndexOf(shown);
                else if (_messages.Count == 0)
                    DoEmpty();
                else
                    Show(_current < _messages.Count ? _current : 0);
            }
        }

        public int MessageCount()
        {
            lock (_messages)
                return _messages.Count;
        }

        public MessageData GetCurrentMessage()
        {
            lock (_messages)
                return _current >= 0 && _current < _messages.Count ? _messages[_current] : null;
        }

        public void ShowNextMessage()
        {
            Rotate(1);
        }

        public void ShowPreviousMessage()
        {
            Rotate(-1);
        }

        private void Rotate(int step)
        {
            lock (_messages)
            {
                MessageData shown = GetCurrentMessage();
                if (shown != null && shown.TimesToShow > 0 && shown.TimesShown >= shown.TimesToShow)
                {
                    _messages.RemoveAt(_current);
                    if (step > 0)
                        _current--;
                }
                if (_messages.Count == 0)
                {
                    if (shown != null)
                        DoEmpty();
                    return;
                }
                int next = ((_current + step) % _messages.Count + _messages.Count) % _messages.Count;
                if (_messages[next] != shown)
                    Show(next);
                else
                    shown.TimesShown++;
            }
        }

        private void Show(int index)
        {
            _current = index;
            MessageData message = _messages[index];
            message.TimesShown++;
            if (OnStatusMessageRotated != null)
                OnStatusMessageRotated(message.Group, message.MessageText, message.MessageAction, _messages.Count, message.ProgressValue, message.ProgressMax);
        }

        private void DoEmpty()
        {
            _current = 0;
            if (OnStatusMessageEmpty != null)
                OnStatusMessageEmpty();
        }

        private void DoChanged(MessageChangeReason reason, MessageData message)
        {
            if (OnStatusMessageChanged != null)
                OnStatusMessageChanged(reason, message.Group, message.MessageText, message.MessageAction, _messages.Count, message.ProgressValue, message.ProgressMax, message == GetCurrentMessage());
        }

        public void Dispose()
        {
            _rotationTimer.Dispose();
        }
    }
}
