using System;
using System.Drawing;
using System.Windows.Forms;

namespace com.Quabenor.Common.Controls.UI
{
    /// <summary>
    /// A status window that changes its message with a transition (the new text drops in from above).
    /// </summary>
    public class EnhancedStatusWindow : StatusWindow
    {
        public enum TransitionEffect { None, DownNext }

        private readonly Timer _transitionTimer = new Timer { Interval = 30 };
        private int _textOffset;

        public EnhancedStatusWindow()
        {
            _transitionTimer.Tick += (s, e) =>
            {
                _textOffset = Math.Min(0, _textOffset + 3);
                if (_textOffset == 0)
                    _transitionTimer.Stop();
                Invalidate();
            };
        }

        /// <summary>
        /// Shows the text, with the progress given (none if not given).
        /// </summary>
        public void TransitionToText(string text, TransitionEffect effect, int? progressValue = null, int? progressMax = null)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => TransitionToText(text, effect, progressValue, progressMax)));
                return;
            }
            _textOffset = effect == TransitionEffect.DownNext ? -Height : 0;
            ProgressMax = progressMax;
            ProgressValue = progressValue;
            MessageText = text;
            if (_textOffset < 0)
                _transitionTimer.Start();
        }

        protected override void DrawText(Graphics graphics)
        {
            graphics.TranslateTransform(0, _textOffset);
            base.DrawText(graphics);
            graphics.ResetTransform();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _transitionTimer.Dispose();
            base.Dispose(disposing);
        }
    }
}
