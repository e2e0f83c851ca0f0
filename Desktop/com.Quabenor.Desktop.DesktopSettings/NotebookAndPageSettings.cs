/*
 * Holds the notebook and page settings: whether stacked empty pages are shown, the default stroke
 * color and the last notebook viewed. Each setter stores the new value and then passes the
 * property name, old value and new value to OnPropertyChanged. The color is kept as an ARGB
 * integer, and the Color property converts to and from it.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;


namespace com.Quabenor.Desktop.DesktopSettings
{
    /// <summary>
    /// NotebookAndPageSettings holds all settings related to notebooks and pages
    /// </summary>
    public class NotebookAndPageSettings : SettingsBase
    {
        #region Variables

        #region Private

        /// <summary>
        /// Stacked empty pages are shown unless a caller turns this off.
        /// </summary>
        private bool _showStackedPages = true;
        private int _defaultStrokeColorARGB = Color.Black.ToArgb();
        private string _lastNotebookViewed = "";
        #endregion

        #endregion


        /// <summary>
        /// XmlIgnore leaves the Color out of the XML, since DefaultStrokeColorARGB already holds
        /// the same value as an int.
        /// </summary>
        [XmlIgnore]
        public Color DefaultStrokeColor
        {
            get { return Color.FromArgb(DefaultStrokeColorARGB); }
            // Setting goes through DefaultStrokeColorARGB, so the change notification fires under
            // that name. For example, Color.Black is stored as 0xFF000000 (-16777216).
            set { DefaultStrokeColorARGB = value.ToArgb(); }
        }

        #region Properties

        #region Settings Values Handling

        public int DefaultStrokeColorARGB
        {
            get { return _defaultStrokeColorARGB; }
            set
            {
                // The old value is captured before the field is overwritten, so the notification
                // can carry both values.
                var old = _defaultStrokeColorARGB;

                _defaultStrokeColorARGB = value;
                OnPropertyChanged("DefaultStrokeColorARGB", old, _defaultStrokeColorARGB);
            }
        }


        public Boolean ShowStackedEmptyPages
        {
            get { return _showStackedPages; }
            set
            {
                bool previous = _showStackedPages;
                _showStackedPages = value;
                OnPropertyChanged("ShowStackedEmptyPages", previous, _showStackedPages);
            }
        }

        #endregion

        public string LastNotebookViewed
        {
            get { return _lastNotebookViewed; }
            set
            {
                var prev = _lastNotebookViewed;
                _lastNotebookViewed = value;
                OnPropertyChanged("LastNotebookViewed", prev, _lastNotebookViewed);
            }
        }





        #endregion
    }
}
