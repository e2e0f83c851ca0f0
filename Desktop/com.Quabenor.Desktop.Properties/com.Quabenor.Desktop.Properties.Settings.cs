namespace com.Quabenor.Desktop.Properties {
    
    /// <summary>
    ///   The per-user application settings (user.config): the sort of the recordings list.
    /// </summary>
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("4")]
        public int RecordingsGridView_SortColumn {
            get {
                return ((int)(this["RecordingsGridView_SortColumn"]));
            }
            set {
                this["RecordingsGridView_SortColumn"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Descending")]
        public global::System.Windows.Forms.SortOrder RecordingsGridView_SortDirection {
            get {
                return ((global::System.Windows.Forms.SortOrder)(this["RecordingsGridView_SortDirection"]));
            }
            set {
                this["RecordingsGridView_SortDirection"] = value;
            }
        }
    }
}
