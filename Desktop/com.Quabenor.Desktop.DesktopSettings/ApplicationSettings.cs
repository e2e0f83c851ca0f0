namespace com.Quabenor.Desktop.DesktopSettings { 
	/// <summary>
	/// Every setter captures the old value before assigning and passes both to OnPropertyChanged.
	/// It does this even when the new value equals the old one.
	/// </summary>
	public class ApplicationSettings : SettingsBase {
		private ProxyServerSelectionType _proxyServerSelection;
		/// <summary>
		/// Read alongside ProxyServerSelection; the setter does not check that the selection is
		/// Specific.
		/// </summary>
		private string _specificProxyServerName;
		private bool _disableStartupSound;
		/// <summary>
		/// Starts as true, unlike the other settings, which begin at their type defaults (None,
		/// null, false).
		/// </summary>
		private bool _keepUserSignedInToQuabenorOnline = true;
		
		/// <summary>
		/// Indicates whether to attempt to keep user signed in to Quabenor Online
		/// </summary>
		public bool KeepUserSignedInToQuabenorOnline {
			get {
				return _keepUserSignedInToQuabenorOnline;
			}
			set {
				bool oldValue = _keepUserSignedInToQuabenorOnline;
				_keepUserSignedInToQuabenorOnline = value;
				OnPropertyChanged("KeepUserSignedInToQuabenorOnline", oldValue, _keepUserSignedInToQuabenorOnline);
			}
		}
		
		/// <summary>
		/// Indicates whether to use no, system, or a specific proxy server to reach servers external to the desktop up
		/// </summary>
		public ProxyServerSelectionType ProxyServerSelection {
			get {
				return _proxyServerSelection;
			}
			set {
				ProxyServerSelectionType oldValue = _proxyServerSelection;
				_proxyServerSelection = value;
				OnPropertyChanged("ProxyServerSelection", oldValue, _proxyServerSelection);
			}
		}
		
		/// <summary>
		/// Gets or sets the specific proxy server name desktop will attempt to use when ProxyServerSelection=Specific
		/// </summary>
		public string SpecificProxyServerName {
			get {
				return _specificProxyServerName;
			}
			set {
				string oldValue = _specificProxyServerName;
				_specificProxyServerName = value;
				OnPropertyChanged("SpecificProxyServerName", oldValue, _specificProxyServerName);
			}
		}
		
		/// <summary>
		/// Disables the warm-up sound.  Desktop does not play this sound on first startup and afterwards.
		/// </summary>
		public bool DisableStartupSound {
			get {
				return _disableStartupSound;
			}
			set {
				bool oldValue = _disableStartupSound;
				_disableStartupSound = value;
				OnPropertyChanged("DisableStartupSound", oldValue, _disableStartupSound);
			}
		}
		
		/// <summary>
		/// How the proxy server is selected
		/// </summary>
		public enum ProxyServerSelectionType {
			/// <summary>
			/// Values are explicit, so reordering or inserting members does not change the number
			/// of an existing one.
			/// </summary>
			None = 0,
			System = 1,
			Specific = 2,
		}
	}
}
