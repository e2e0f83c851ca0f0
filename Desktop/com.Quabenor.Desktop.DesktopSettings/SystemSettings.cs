namespace com.Quabenor.Desktop.DesktopSettings
{
    /// <summary>
    /// SystemSettings holds where Desktop keeps its data and the last export folder
    /// </summary>
    public class SystemSettings : SettingsBase
    {
        private string _applicationDataFolder;
        private string _lastExportFolder;

        /// <summary>
        /// When set, the folder that replaces the default application data folder
        /// </summary>
        public string ApplicationDataFolder
        {
            get { return _applicationDataFolder; }
            set
            {
                string old = _applicationDataFolder;
                _applicationDataFolder = value;
                OnPropertyChanged("ApplicationDataFolder", old, _applicationDataFolder);
            }
        }

        public string LastExportFolder
        {
            get { return _lastExportFolder; }
            set
            {
                string old = _lastExportFolder;
                _lastExportFolder = value;
                OnPropertyChanged("LastExportFolder", old, _lastExportFolder);
            }
        }
    }
}
