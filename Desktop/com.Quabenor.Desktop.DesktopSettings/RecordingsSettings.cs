/*
 * Holds the playback settings for recordings: a start offset, whether annotations animate, whether
 * all pens are shown, and six colors covering the playing background, playing foreground and
 * inactive states for ordinary items and for annotations. Colors are stored as ARGB integers. The
 * Color properties are marked XmlIgnore and convert to and from the integer properties, so XML
 * serialization writes only the integers. Every setter keeps the old value, assigns the new one
 * and calls OnPropertyChanged from SettingsBase with the name, old value and new value. The
 * setters themselves never compare the two values.
 */
using System.Drawing;
using System.Xml.Serialization;
using System.Windows.Forms;
using com.Quabenor.Common.Debugging.Logging;

namespace com.Quabenor.Desktop.DesktopSettings
{
    public class RecordingsSettings : SettingsBase
    {
        #region Fields

        //**
        // Fields exposed by Public Properties
        //**
        private int _inactivePRColorArgb = Color.Green.ToArgb();
        /// <summary>
        /// These defaults stay in effect until a saved or assigned value replaces them: light gray
        /// for playing backgrounds and green for the other colors.
        /// </summary>
        private int _activePlayingBackgroundPRColorARGB = Color.LightGray.ToArgb();
        private int _activeForegroundPRColorARGB = Color.Green.ToArgb();
        private int _inactiveAnnotPRColorArgb = Color.Green.ToArgb();
        private int _activeAnnotPlayingBackgroundPRColorARGB = Color.LightGray.ToArgb();
        private int _activeAnnotForegroundPRColorARGB = Color.Green.ToArgb();
        private bool _animateAnnotations = true;
        /// <summary>
        /// Defaults to false.
        /// </summary>
        private bool _showAllPens;
        /// <summary>
        /// Defaults to 0, and as a ulong it cannot be negative.
        /// </summary>
        private ulong _playbackStartOffsetInMilliseconds;

        #endregion

        #region Public Properties

        /// <summary>
        /// The old value is captured before assignment so the change notification can carry both
        /// values.
        /// </summary>
        public ulong PlaybackStartOffsetInMilliseconds
        {
            get { return _playbackStartOffsetInMilliseconds; }
            set
            {
                ulong tmp = _playbackStartOffsetInMilliseconds;
                _playbackStartOffsetInMilliseconds = value;
                OnPropertyChanged("PlaybackStartOffsetInMilliseconds", tmp, _playbackStartOffsetInMilliseconds);
            }
        }

        public bool AnimateAnnotations
        {
            get { return _animateAnnotations; }
            set 
            {
                bool temp = _animateAnnotations;
                _animateAnnotations = value;
                OnPropertyChanged("AnimateAnnotations", temp, _animateAnnotations);
            }
        }

        public bool ShowAllPens
        {
            get { return _showAllPens; }
            set 
            {
                bool temp = _showAllPens;
                _showAllPens = value;
                OnPropertyChanged("ShowAllPens", temp, _showAllPens);
            }
        }

        /// <summary>
        /// Excluded from XML serialization; the value persists through
        /// ActivePlayingBackgroundPRColorARGB.
        /// </summary>
        [XmlIgnore]
        public Color ActivePlayingBackgroundPRColor
        {
            // Color.FromArgb rebuilds only the ARGB components, so a stored Color.LightGray comes
            // back as an unnamed color and does not compare equal to Color.LightGray, because
            // Color equality also checks the known-color name.
            get { return Color.FromArgb(ActivePlayingBackgroundPRColorARGB); }
            set
            {
                // Assigning through the integer property means the notification is raised under
                // the integer property's name, not under this Color property's name.
                ActivePlayingBackgroundPRColorARGB = value.ToArgb();
            }
        }

        [XmlIgnore]
        public Color InactivePRColor
        {
            // Same round trip as the other colors: the default Color.Green is read back as an
            // unnamed color with equal ARGB components.
            get { return Color.FromArgb(InactivePRColorARGB); }
            set
            {
                InactivePRColorARGB = value.ToArgb();
            }
        }

        [XmlIgnore]
        public Color ActivePlayingForegroundPRColor
        {
            get { return Color.FromArgb(ActivePlayingForegroundPRColorARGB); }
            set
            {
                ActivePlayingForegroundPRColorARGB = value.ToArgb();
            }
        }

        //**
        // Relationship with the public properties.  
        // This section serves to expand this class for future or unanticipated needs.  
        // You should not ever need to access this section,
        // instead use the public properties and their private backers.
        // This is a hook to allow access to setting the properties in a different way.
        //**

        // *** Public Get and Set Proxy Properties ***
        public int ActivePlayingBackgroundPRColorARGB
        {
            get { return _activePlayingBackgroundPRColorARGB; }
            set
            {
                int temp = _activePlayingBackgroundPRColorARGB;
                _activePlayingBackgroundPRColorARGB = value;
                OnPropertyChanged("ActivePlayingBackgroundPRColorARGB", temp, _activePlayingBackgroundPRColorARGB);
            }
        }
        public int ActivePlayingForegroundPRColorARGB
        {
            // Reads the field named _activeForegroundPRColorARGB, so this property and
            // ActivePlayingForegroundPRColor share that single backing value.
            get { return _activeForegroundPRColorARGB; }
            set
            {
                int temp = _activeForegroundPRColorARGB;
                _activeForegroundPRColorARGB = value;
                // Listeners see this change under the name passed here,
                // "ActiveForegroundPRColorARGB", not under this property's own name.
                OnPropertyChanged("ActiveForegroundPRColorARGB", temp, _activeForegroundPRColorARGB);
            }
        }
        public int InactivePRColorARGB
        {
            get { return _inactivePRColorArgb; }
            set
            {
                int temp = _inactivePRColorArgb;
                _inactivePRColorArgb = value;
                OnPropertyChanged("InactivePRColorARGB", temp, _inactivePRColorArgb);
            }
        }

        // Annotation colors

        [XmlIgnore]
        public Color ActiveAnnotPlayingBackgroundPRColor
        {
            // The annotation colors follow the same Color-to-integer pattern as the ordinary
            // colors above.
            get { return Color.FromArgb(ActiveAnnotPlayingBackgroundPRColorARGB); }
            set
            {
                ActiveAnnotPlayingBackgroundPRColorARGB = value.ToArgb();
            }
        }
        [XmlIgnore]
        public Color InactiveAnnotPRColor
        {
            get { return Color.FromArgb(InactiveAnnotPRColorARGB); }
            set
            {
                InactiveAnnotPRColorARGB = value.ToArgb();
            }
        }
        [XmlIgnore]
        public Color ActiveAnnotPlayingForegroundPRColor
        {
            get { return Color.FromArgb(ActiveAnnotPlayingForegroundPRColorARGB); }
            set
            {
                ActiveAnnotPlayingForegroundPRColorARGB = value.ToArgb();
            }
        }

        // *** Public Get and Set Proxy Properties ***
        public int ActiveAnnotPlayingBackgroundPRColorARGB
        {
            get { return _activeAnnotPlayingBackgroundPRColorARGB; }
            set
            {
                int temp = _activeAnnotPlayingBackgroundPRColorARGB;
                _activeAnnotPlayingBackgroundPRColorARGB = value;
                OnPropertyChanged("ActiveAnnotPlayingBackgroundPRColorARGB", temp, _activeAnnotPlayingBackgroundPRColorARGB);
            }
        }
        public int ActiveAnnotPlayingForegroundPRColorARGB
        {
            get { return _activeAnnotForegroundPRColorARGB; }
            set
            {
                int temp = _activeAnnotForegroundPRColorARGB;
                _activeAnnotForegroundPRColorARGB = value;
                // The change is reported as "ActiveAnnotForegroundPRColorARGB", the name passed
                // here, which differs from the property's name.
                OnPropertyChanged("ActiveAnnotForegroundPRColorARGB", temp, _activeAnnotForegroundPRColorARGB);
            }
        }
        public int InactiveAnnotPRColorARGB
        {
            get { return _inactiveAnnotPRColorArgb; }
            set
            {
                int temp = _inactiveAnnotPRColorArgb;
                _inactiveAnnotPRColorArgb = value;
                OnPropertyChanged("InactiveAnnotPRColorARGB", temp, _inactiveAnnotPRColorArgb);
            }
        }

        #endregion       
    }
}
