/*
 * Holds the smartpen section of the user settings: whether to auto-install to the pen, whether to
 * use a chosen default pen, and that pen's ID. Each setter stores the new value and then raises
 * the base class's property-changed notification with the old and new values, even when they are
 * equal. UserSettings subscribes to that notification and re-raises it with the section name
 * attached.
 */
namespace com.Quabenor.Desktop.DesktopSettings
{
    public class SmartpenSettings : SettingsBase
    {
        #region Instance Members

        #region Variables

        private bool _autoInstallToPen;
        private bool _useSelectedDefaultPen;
        private long _defaultPenID;

        #region Properties

        public bool AutoInstallToPen
        {
            get { return _autoInstallToPen; }
            set
            {
                bool old = _autoInstallToPen;
                _autoInstallToPen = value;
                OnPropertyChanged("AutoInstallToPen", old, _autoInstallToPen);
            }
        }
        public bool UseSelectedDefaultPen
        {
            get { return _useSelectedDefaultPen; }
            set
            {
                bool old = _useSelectedDefaultPen;
                _useSelectedDefaultPen = value;
                OnPropertyChanged("UseSelectedDefaultPen", old, _useSelectedDefaultPen);
            }
        }

        public long DefaultPenID
        {
            get { return _defaultPenID; }
            set
            {
                long old = _defaultPenID;
                _defaultPenID = value;
                OnPropertyChanged("DefaultPenID", old, _defaultPenID);
            }
        }

        #endregion
        #endregion
        #region Constructor

        public SmartpenSettings()
        {
        }

        #endregion

        #endregion
    }
}
