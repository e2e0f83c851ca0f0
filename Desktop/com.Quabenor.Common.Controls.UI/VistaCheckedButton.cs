using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace com.Quabenor.Common.Controls.UI
{
    /// <summary>
    /// A glow button that stays checked; checking it unchecks the other checked buttons beside it (toolbar tabs).
    /// </summary>
    public class VistaCheckedButton : VistaGlowButton
    {
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public class CheckedEffectSettings
        {
            public CheckedEffectSettings()
            {
                AllowUncheckOnClick = true;
                CheckedButtonColor = Color.White;
            }

            [NotifyParentProperty(true)]
            public bool AllowUncheckOnClick { get; set; }
            [NotifyParentProperty(true)]
            public Color CheckedButtonColor { get; set; }
            [NotifyParentProperty(true)]
            public bool TabStyleCheck { get; set; }
        }

        private bool _isChecked;

        public VistaCheckedButton()
        {
            CheckedEffect = new CheckedEffectSettings();
            TabBackgroundColor = Color.White;
            TabBorderColor = Color.Gray;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CheckedEffectSettings CheckedEffect { get; private set; }
        public Color TabBackgroundColor { get; set; }
        public Color TabBorderColor { get; set; }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                if (value && Parent != null)
                {
                    foreach (Control c in Parent.Controls)
                    {
                        var other = c as VistaCheckedButton;
                        if (other != null && other != this && other._isChecked)
                            other.IsChecked = false;
                    }
                }
                Invalidate();
            }
        }

        protected override void OnClick(EventArgs e)
        {
            if (!_isChecked)
                IsChecked = true;
            else if (CheckedEffect.AllowUncheckOnClick)
                IsChecked = false;
            base.OnClick(e);
        }

        protected override void VistaButton_Paint(object sender, PaintEventArgs paintEventArgs)
        {
            Graphics g = paintEventArgs.Graphics;
            if (_isChecked && CheckedEffect.TabStyleCheck)
            {
                using (var brush = new SolidBrush(TabBackgroundColor))
                using (var pen = new Pen(TabBorderColor))
                {
                    g.FillRectangle(brush, 0, 0, Width, Height);
                    g.DrawLines(pen, new[] { new Point(0, Height), new Point(0, 0), new Point(Width - 1, 0), new Point(Width - 1, Height) });
                }
                DrawImageAndText(g);
            }
            else
            {
                base.VistaButton_Paint(sender, paintEventArgs);
                if (_isChecked)
                {
                    SetClip(g);
                    using (var brush = new SolidBrush(Color.FromArgb(100, CheckedEffect.CheckedButtonColor)))
                        g.FillRectangle(brush, ClientRectangle);
                    g.ResetClip();
                }
            }
            DrawDisabledBackgound(g);
        }
    }
}
