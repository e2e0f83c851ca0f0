
namespace com.Quabenor.Desktop.DesktopSettings {
    public class ApplicationManagerSettings : SettingsBase {

        private string _cultureCodeOverride;
        private bool _autoInstallPenlets = true;
        private bool _showAllDownloads;

        public ApplicationManagerSettings() { }

        /// <summary>
        /// If specified, displays update site for specified culture
        /// </summary>
        /// <returns>ISO 3166 3 letter language and 2 to 3 country code</returns>
        /// <remarks>If not specified or empty, or if the language does not exist,
        /// AM defaults to the current culture and then defaults to English if 
        /// the language available is not available on the update site.
        /// LSDT "uses" two-letter codes, e.g., "EN-gb" while AM uses 3 letter
        /// culture codes. Format of code: (ISO 639 3 letter)-(ISO 3166 3 letter)</remarks>
        public string CultureCodeOverride {
            get { return _cultureCodeOverride; }
            set { _cultureCodeOverride = value; }
        }

        public bool AutoInstallPenlets {
            get { return _autoInstallPenlets; }
            set {
                bool old = _autoInstallPenlets;
                _autoInstallPenlets = value;
                OnPropertyChanged("AutoInstallPenlets", old, _autoInstallPenlets);
            }
        }

        /// <summary>
        /// This flags whether or not to show all downloads, 
        /// including upgrades and downgrades. Normally, only 
        /// downloads that are more recent than installed 
        /// products are displayed.
        /// </summary>
        public bool ShowAllDownloads {
            get { return _showAllDownloads; }
            set {
                bool old = _showAllDownloads;
                _showAllDownloads = value;
                OnPropertyChanged("ShowAllDownloads", old, _showAllDownloads);
            }
        }
    }
}
