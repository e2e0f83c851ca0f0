namespace com.Quabenor.Desktop.DesktopSettings { 
	using System.ComponentModel;
	
	/// <summary>
	/// DefaultValue attributes only tell a property grid what counts as "default"; they assign
	/// nothing. The field initializers below must match them, e.g. 30000 and 9999. Auto-properties
	/// here raise no change notification.
	/// </summary>
	public class DebugSettings : SettingsBase {
		
		/// <summary>
		/// As a public const, this value is copied into referencing assemblies at compile time, so
		/// changing it requires rebuilding them.
		/// </summary>
		public const string _BNURL = "http://bacolicio.us/";
		
		private bool _skipNag;
		private bool _backupTransferFile;
		private bool _backupUploadFile;
		private bool _backupSessionFile;
		private bool _saveXMLRPCRequests;
		private bool _saveXMLRPCResponses;
		/// <summary>
		/// Backs ForcePaperReplay; its notification uses the property name, not the field name.
		/// </summary>
		private bool _forcePR;
		private bool _forceTransferFromZero;
		private int _defaultCopyNumber;
		private bool _standardWinControls;
		private bool _skipCheckForDesktopUpdate;
		private bool _backupDownloadedBundles;
		/// <summary>
		/// Must stay equal to the DefaultValue of 9999 on MaxSearchPageHits.
		/// </summary>
		private int _maxSearchPageHits = 9999;
		/// <summary>
		/// Must stay equal to the DefaultValue string on ServerEndpoint, or the grid will show the
		/// default as changed.
		/// </summary>
		private string _serverEndpoint = "http://www.server.example/cgi-bin/WebObjects/DesktopServer.woa/xmlrpc/";
		/// <summary>
		/// Milliseconds: 30000 is 30 seconds, matching the DefaultValue on WebServicesTimeout.
		/// </summary>
		private int _webServicesTimeout = 30000;

        /// <summary>
        /// Web service call timeout in milliseconds
        /// </summary>
        [global::System.ComponentModel.DefaultValueAttribute(30000)]
        [global::System.ComponentModel.DescriptionAttribute("Web service call timeout in milliseconds")]
        [global::System.ComponentModel.CategoryAttribute("Web Services")]
		public int WebServicesTimeout {
			get {
				return _webServicesTimeout;
			}
			// Unlike most setters here, this raises no change notification and has no range check,
			// so zero or negative values are stored as given.
			set {
				_webServicesTimeout = value;
			}
		}
		
		/// <summary>
		/// Set to true to use set user name and password
		/// </summary>
		[global::System.ComponentModel.DescriptionAttribute("Set to true to use set user name and password")]
		[global::System.ComponentModel.CategoryAttribute("User Login")]
		[global::System.ComponentModel.DefaultValueAttribute(false)]
		public bool UseLoginParams { get; set; }
		
		/// <summary>
		/// User name for login panel
		/// </summary>
		[global::System.ComponentModel.DescriptionAttribute("User name for login panel")]
		[global::System.ComponentModel.CategoryAttribute("User Login")]
		public string LoginUserName { get; set; }
		
		/// <summary>
		/// User password for login panel
		/// </summary>
		[global::System.ComponentModel.CategoryAttribute("User Login")]
		[global::System.ComponentModel.DescriptionAttribute("User password for login panel")]
		public string LoginPassword { get; set; }
		
		/// <summary>
		/// Username for testing web browser, used only in DEBUG
		/// </summary>
		[global::System.ComponentModel.CategoryAttribute("Browser")]
		[global::System.ComponentModel.DescriptionAttribute("Username for testing web browser, used only in DEBUG")]
		public string WebUserName { get; set; }
		
		/// <summary>
		/// Ability to add BN to website
		/// </summary>
		[global::System.ComponentModel.CategoryAttribute("Browser")]
		[global::System.ComponentModel.DescriptionAttribute("Ability to add BN to website")]
		public bool AddBN { get; set; }
		
		/// <summary>
		/// Password for testing web browser, used only in DEBUG
		/// </summary>
		[global::System.ComponentModel.CategoryAttribute("Browser")]
		[global::System.ComponentModel.DescriptionAttribute("Password for testing web browser, used only in DEBUG")]
		public string WebPassword { get; set; }
		
		/// <summary>
		/// Changes HTTP to HTTPS for testing web browser, used only in DEBUG
		/// </summary>
		[global::System.ComponentModel.CategoryAttribute("Browser")]
		[global::System.ComponentModel.DescriptionAttribute("Changes HTTP to HTTPS for testing web browser, used only in DEBUG")]
		public bool WebForceHTTPS { get; set; }
		
		/// <summary>
		/// Allows skipping the DRM Check of bundles when true (Debug Only)
		/// </summary>
		[global::System.ComponentModel.CategoryAttribute("DRM")]
		[global::System.ComponentModel.DefaultValueAttribute(false)]
		[global::System.ComponentModel.DescriptionAttribute("Allows skipping the DRM Check of bundles when true (Debug Only)")]
		public bool SkipDRM {
			get {
				return false;
			}
		}
		
		/// <summary>
		/// Allows skipping the registration dialog box on pen dock.
		/// </summary>
		[global::System.ComponentModel.DescriptionAttribute("Allows skipping the registration dialog box on pen dock.")]
		[global::System.ComponentModel.CategoryAttribute("Registration")]
		[global::System.ComponentModel.DefaultValueAttribute(false)]
		public bool SkipNag {
			get {
				return _skipNag;
			}
			// Same pattern as the other notifying setters: the old value is captured first so
			// listeners receive both values.
			set {
				bool oldValue = _skipNag;
				_skipNag = value;
				OnPropertyChanged("SkipNag", oldValue, _skipNag);
			}
		}
		
		/// <summary>
		/// Backs up bundles transferred from the web to the holding directory
		/// </summary>
		[global::System.ComponentModel.DescriptionAttribute("Backs up bundles transferred from the web to the holding directory")]
		[global::System.ComponentModel.CategoryAttribute("Backup")]
		[global::System.ComponentModel.DefaultValueAttribute(false)]
		public bool BackupDownloadedBundles {
			get {
				return _backupDownloadedBundles;
			}
			set {
				bool oldValue = _backupDownloadedBundles;
				_backupDownloadedBundles = value;
				OnPropertyChanged("BackupDownloadedBundles", oldValue, _backupDownloadedBundles);
			}
		}
		
		/// <summary>
		/// Backs up the transferred file from the pen to app data / TransferHolding folder
		/// </summary>
		[global::System.ComponentModel.DescriptionAttribute("Backs up the transferred file from the pen to app data / TransferHolding folder")]
		[global::System.ComponentModel.DefaultValueAttribute(false)]
		[global::System.ComponentModel.CategoryAttribute("Backup")]
		public bool BackupTransferFile {
			get {
				return _backupTransferFile;
			}
			set {
				bool oldValue = _backupTransferFile;
				_backupTransferFile = value;
				OnPropertyChanged("BackupTransferFile", oldValue, _backupTransferFile);
			}
		}
		
		/// <summary>
		/// Backs up the file uploaded to the web to the TransferHolding folder
		/// </summary>
		[global::System.ComponentModel.CategoryAttribute("Backup")]
		[global::System.ComponentModel.DefaultValueAttribute(false)]
		[global::System.ComponentModel.DescriptionAttribute("Backs up the file uploaded to the web to the TransferHolding folder")]
		public bool BackupUploadFile {
			get {
				return _backupUploadFile;
			}
			set {
				bool oldValue = _backupUploadFile;
				_backupUploadFile = value;
				OnPropertyChanged("BackupUploadFile", oldValue, _backupUploadFile);
			}
		}
		
		/// <summary>
		/// Every Request made to the server, will backup the request to the transferholding folder (Debug Only)
		/// </summary>
		[global::System.ComponentModel.DescriptionAttribute("Every Request made to the server, will backup the request to the transferholding fo" +
			"lder (Debug Only)")]
		[global::System.ComponentModel.CategoryAttribute("Backup")]
		[global::System.ComponentModel.DefaultValueAttribute(false)]
		public bool SaveXMLRPCRequests {
			get {
				return _saveXMLRPCRequests;
			}
			set {
			}
		}
		
		/// <summary>
		/// Every Response from the server, will backup to the transferholding folder (Debug Only)
		/// </summary>
		[global::System.ComponentModel.DefaultValueAttribute(false)]
		[global::System.ComponentModel.DescriptionAttribute("Every Response from the server, will backup to the transferholding folder (Debug O" +
			"nly)")]
		[global::System.ComponentModel.CategoryAttribute("Backup")]
		public bool SaveXMLRPCResponses {
			get {
				return _saveXMLRPCResponses;
			}
			set {
			}
		}
		
		/// <summary>
		/// Backs up the transferred session.info from the pen to app data / TransferHolding folder
		/// </summary>
		[global::System.ComponentModel.CategoryAttribute("Backup")]
		[global::System.ComponentModel.DefaultValueAttribute(false)]
		[global::System.ComponentModel.DescriptionAttribute("Backs up the transferred session.info from the pen to app data / TransferHolding " +
			"folder")]
		public bool BackupSessionFile {
			get {
				return _backupSessionFile;
			}
			set {
				bool oldValue = _backupSessionFile;
				_backupSessionFile = value;
				OnPropertyChanged("BackupSessionFile", oldValue, _backupSessionFile);
			}
		}
		
		/// <summary>
		/// When True will pretend Paper Replay existed in the changelist
		/// </summary>
		[global::System.ComponentModel.DefaultValueAttribute(false)]
		[global::System.ComponentModel.DescriptionAttribute("When True will pretend Paper Replay existed in the changelist")]
		[global::System.ComponentModel.CategoryAttribute("Transfer")]
		public bool ForcePaperReplay {
			get {
				return _forcePR;
			}
			set {
				bool oldValue = _forcePR;
				_forcePR = value;
				OnPropertyChanged("ForcePaperReplay", oldValue, _forcePR);
			}
		}
		
		/// <summary>
		/// When True will Transfer all changed items from timestamp 0
		/// </summary>
		[global::System.ComponentModel.DefaultValueAttribute(false)]
		[global::System.ComponentModel.DescriptionAttribute("When True will Transfer all changed items from timestamp 0")]
		[global::System.ComponentModel.CategoryAttribute("Transfer")]
		public bool ForceTransferFromZero {
			get {
				return _forceTransferFromZero;
			}
			set {
				bool oldValue = _forceTransferFromZero;
				_forceTransferFromZero = value;
				OnPropertyChanged("ForceTransferFromZero", oldValue, _forceTransferFromZero);
			}
		}
		
		/// <summary>
		/// All PaperProducts will user this copy number instead of 0 (unless they have their own copy number)
		/// </summary>
		[global::System.ComponentModel.DefaultValueAttribute(0)]
		[global::System.ComponentModel.DescriptionAttribute("All PaperProducts will user this copy number instead of 0 (unless they have their " +
			"own copy number)")]
		[global::System.ComponentModel.CategoryAttribute("Transfer")]
		public int DefaultCopyNumber {
			get {
				return _defaultCopyNumber;
			}
			// No range check; any int, including negative values, is stored and announced.
			set {
				int oldValue = _defaultCopyNumber;
				_defaultCopyNumber = value;
				OnPropertyChanged("DefaultCopyNumber", oldValue, _defaultCopyNumber);
			}
		}
		
		/// <summary>
		/// Allows skipping check for desktop update at startup.
		/// </summary>
		[global::System.ComponentModel.DescriptionAttribute("Allows skipping check for desktop update at startup.")]
		[global::System.ComponentModel.DefaultValueAttribute(false)]
		[global::System.ComponentModel.CategoryAttribute("Updates")]
		public bool SkipCheckForDesktopUpdate {
			get {
				return _skipCheckForDesktopUpdate;
			}
			set {
				bool oldValue = _skipCheckForDesktopUpdate;
				_skipCheckForDesktopUpdate = value;
				OnPropertyChanged("SkipCheckForDesktopUpdate", oldValue, _skipCheckForDesktopUpdate);
			}
		}
		
		/// <summary>
		/// Indicates whether standard Windows controls are used
		/// </summary>
		[global::System.ComponentModel.CategoryAttribute("Transfer")]
		[global::System.ComponentModel.DefaultValueAttribute(false)]
		[global::System.ComponentModel.DescriptionAttribute("When True will Transfer all changed items from timestamp 0")]
		public bool StandardWinControls {
			get {
				return _standardWinControls;
			}
			set {
				bool oldValue = _standardWinControls;
				_standardWinControls = value;
				OnPropertyChanged("StandardWinControls", oldValue, _standardWinControls);
			}
		}
		
		/// <summary>
		/// Limit the number of search pages returned
		/// </summary>
		[global::System.ComponentModel.DefaultValueAttribute(9999)]
		[global::System.ComponentModel.DescriptionAttribute("Limit the number of search pages returned")]
		[global::System.ComponentModel.CategoryAttribute("Search")]
		public int MaxSearchPageHits {
			get {
				return _maxSearchPageHits;
			}
			// Stored without notification or bounds, the same as WebServicesTimeout.
			set {
				_maxSearchPageHits = value;
			}
		}

        /// <summary>
        /// Server endpint for web services.
        /// </summary>
        [global::System.ComponentModel.DescriptionAttribute("Server endpint for web services.")]
        [global::System.ComponentModel.CategoryAttribute("Web Services")]
        [global::System.ComponentModel.DefaultValueAttribute("http://www.server.example/cgi-bin/WebObjects/DesktopServer.woa/xmlrpc/")]
		public string ServerEndpoint {
			get {
				return _serverEndpoint;
			}
			// The value is not validated as a URL before it is stored and announced.
			set {
				string oldValue = _serverEndpoint;
				_serverEndpoint = value;
				OnPropertyChanged("ServerEndpoint", oldValue, _serverEndpoint);
			}
		}
    }
}
