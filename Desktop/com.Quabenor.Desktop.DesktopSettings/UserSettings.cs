/*
 * Loads, holds and saves the user settings as one XML file of named sections, exposed through the
 * static Instance. The static constructor deserializes the file, or builds defaults, on first use
 * of the type. It then fills in any missing sections and subscribes to most sections' change
 * events, which are re-raised here as one PropertyChanged carrying the section name.
 * InitializeUserSettingsFromCommandLine can afterwards override single section properties by
 * reflection and write the result back, and the finalizer saves once more. Serialize always writes
 * Instance, whichever object calls it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using com.Quabenor.Desktop.Utilities.FileSystem;
using com.Quabenor.Common.Debugging.Logging;


namespace com.Quabenor.Desktop.DesktopSettings
{
    /// <summary>
    /// Singleton object which stores and manages all of the user preferences, settings, state and other misc data
    /// which Desktop uses and persists between sessions.
    /// </summary>
    public class UserSettings
    {
        #region Event Handlers

        /// <summary>
        /// Raised when one of this UserSettings' properties has changed
        /// </summary>
        public event EventHandler<SectionPropertyChangedEventArgs> PropertyChanged;

        #endregion

        #region Static Members

        #region Variables

        /// <summary>
        /// Static field initializers run before the static constructor body, so this name is
        /// already set when Deserialize uses it.
        /// </summary>
        public static string _fileName = "UserSettings.xml";

        /// <summary>
        /// This stays empty unless an "INSTANCE name" run-only parameter is given.
        /// </summary>
        public static string InstanceName = string.Empty;

        /// <summary>
        /// Only the "U" run-only parameter sets this.
        /// </summary>
        public static bool InstallLDTray = false;

        #endregion

        #region Properties

        /// <summary>
        /// Deserialize assigns this from the static constructor, so it is populated before any
        /// static member of this class runs.
        /// </summary>
        public static UserSettings Instance { get; set; }

        #endregion

        /// <summary>
        /// This runs once, before the type's first use, so the settings file is already loaded
        /// before command-line parsing begins.
        /// </summary>
        static UserSettings()
        {
            Deserialize();
        }

       

        #endregion

        #region Instance Members

        #region Variables

        /// <summary>
        /// The sections are public read/write properties, so XmlSerializer writes each one as an
        /// element. A section absent from the file stays null until CreateNewSections runs.
        /// </summary>
        public ApplicationSettings Application { get; set; }

        public SmartpenSettings Smartpen { get; set; }

        public SystemSettings SystemSettings { get; set; }

        public SearchSettings SearchSettings { get; set; }

        public DebugSettings Debug { get; set; }

        public RecordingsSettings Recordings { get; set; }

        public NotebookAndPageSettings NotebookAndPage { get; set; }

        public ApplicationManagerSettings ApplicationManager { get; set; }
        #endregion

        #region Constructor and Destructor

        /// <summary>
        /// XmlSerializer uses this constructor. It creates no sections, which is why Deserialize
        /// calls CreateNewSections after loading.
        /// </summary>
        public UserSettings()
        {
        }

        //This will parse those params that are only to be applied for this run of the app only
        static private void ParseRunOnlyParameters(string passedParameter)
        {
            // Example: "Instance Test" loses everything before the first space, leaving " Test",
            // and Trim gives "Test". That name replaces the last folder of MyQuabenorFolder,
            // giving a sibling folder. The settings were already loaded from the old folder by
            // then.
            if (passedParameter.ToUpper().StartsWith("INSTANCE") && passedParameter.Contains(" "))
            {
                string instanceName = passedParameter.Remove(0, passedParameter.IndexOf(" "));
                instanceName = instanceName.Trim();
                string appDataFolder = Paths.MyQuabenorFolder;
                string newAppDataFolder = Path.GetDirectoryName(appDataFolder);
                newAppDataFolder = Path.Combine(newAppDataFolder, instanceName);
                Paths.MyQuabenorFolder = newAppDataFolder;
                InstanceName = instanceName; //setting this will affect the process name
            }
            // Only a parameter that is exactly "u" or "U" matches.
            if (passedParameter.ToUpper().Equals(@"U"))
            {
                InstallLDTray = true;
            }
        }

        /// <summary>
        /// Explictly reinitializes this UserSettings's properties based on the command
        /// line parameters specified when Desktop was launched. Also reserializes 
        /// the UserSettings.xml file.
        /// </summary>
        /// <remarks>
        /// Command line parameters can be specified when launching Desktop with '--' (without the apostrophes).
        /// 
        /// Example (this will set SmartpenSettings.AutoInstallToPen to false for this session (does not affect UserSettings.xml):
        /// Desktop.exe  --SmartPen.AutoInstallToPen = false
        /// </remarks>
        internal static void InitializeUserSettingsFromCommandLine(string commandLine = null)
        {
            Logger.LogCategory("InitializeUserSettingsFromCommandLine - START", "USERSETTINGS");

            // Splitting on "--" and starting the loop at index 1 skips the executable part that
            // precedes the first "--". Example: "Desktop.exe --SmartPen.AutoInstallToPen=false
            // --U" gives two parameters.
            var CommandLineSplit = (commandLine ?? Environment.CommandLine).Split(new string[] { "--" }, StringSplitOptions.RemoveEmptyEntries);
            var userSettings = UserSettings.Instance;
            bool changed = false;
            string section = "";
            string property = "";
            string value = "";
            for (int i = 1; i < CommandLineSplit.Length; i++)
            {
                var SplitParam = CommandLineSplit[i].Trim().Split('=');
                // A parameter with no '=' goes to run-only parsing, and one with two or more '='
                // signs is ignored.
                if (SplitParam.Length != 2)
                {
                    if (SplitParam.Length == 1)
                        ParseRunOnlyParameters(SplitParam[0]);
                }
                else
                {
                    // Only double quotes are stripped from the value, not spaces. The name must
                    // split on '.' into exactly two parts, section and property.
                    value = SplitParam[1].Trim('"');
                    var Names = SplitParam[0].Trim().Split('.');
                    if (Names.Length == 2)
                    {
                        section = Names[0].Trim();
                        property = Names[1].Trim();
                        try
                        {
                            var sectionType = userSettings.GetType();
                            // The lookup ignores case, so "SmartPen" resolves to the Smartpen
                            // section.
                            var sectionProperty = sectionType.GetProperty(section, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
                            if (sectionProperty == null)
                            {
                                Logger.LogCategory(string.Format("Unknown section '{0}', ignoring...", section), "COMMANDLINE");
                                continue;
                            }

                            var settingProperty = sectionProperty.PropertyType.GetProperty(property, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
                            if (settingProperty == null)
                            {
                                Logger.LogCategory(string.Format("Unknown property '{0}' in section '{1}', ignoring...", property, section), "COMMANDLINE");
                                continue;
                            }

                            // The target type comes from the current value's type code. For
                            // example, "false" becomes Boolean for AutoInstallToPen and "5"
                            // becomes Int64 for DefaultPenID. Setting it through the setter raises
                            // the section's change event, which reaches PropertyChanged here.
                            var settingTypeCode = Convert.GetTypeCode(settingProperty.GetValue(sectionProperty.GetValue(userSettings, null), null));
                            settingProperty.SetValue(sectionProperty.GetValue(userSettings, null), Convert.ChangeType(value, settingTypeCode), null);

                            Logger.LogCategory(string.Format("Command Line Override '{0}.{1}' value='{2}'", section, property, value), "COMMANDLINE");
                            changed = true;
                        }
                        catch (Exception ex)
                        {
                            // A failed conversion or assignment is logged, and the remaining
                            // parameters are still processed.
                            Logger.LogError(ex);
                        }
                    }
                }
            }
            // The file is written only when at least one override applied. It goes to
            // SystemSettings.ApplicationDataFolder when that is set, otherwise to the default
            // folder.
            if (changed)
            {
                string appDataFolder = Paths.GetFolder(Paths.SpecialFolder.MyQuabenorFolder);
                if (!string.IsNullOrEmpty(UserSettings.Instance.SystemSettings.ApplicationDataFolder))
                {
                    appDataFolder = UserSettings.Instance.SystemSettings.ApplicationDataFolder;
                }
                Serialize(appDataFolder);
            }
            Logger.LogCategory("InitializeUserSettingsFromCommandLine - END", "USERSETTINGS");
        }

        /// <summary>
        /// Parameterized constructor which automatically initializes all sections of the class if init==true.
        /// </summary>
        /// <param name="init"></param>
        private UserSettings(bool init)
        {
            // Only the fallback paths in Deserialize pass true. With false, every section is left
            // null.
            if (init)
            {
                CreateNewSections();
            }
        }

        /// <summary>
        /// subscribe and return events
        /// </summary>
        private void InitializeEvents()
        {
            // The handler is attached to seven sections, which must already be non-null.
            // Deserialize calls this once, as its last step.
            this.Application.PropertyChanged += PropertyChangedHandler;
            this.Smartpen.PropertyChanged += PropertyChangedHandler;
            this.SearchSettings.PropertyChanged += PropertyChangedHandler;

            this.Debug.PropertyChanged += PropertyChangedHandler;
            this.Recordings.PropertyChanged += PropertyChangedHandler;
            this.NotebookAndPage.PropertyChanged += PropertyChangedHandler;
            this.SystemSettings.PropertyChanged += PropertyChangedHandler;
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~UserSettings()
        {   //We don't want to be triggering events during during destruction
            // Sections are null on an instance made with the parameterless constructor and never
            // filled, so each is checked before its handler is detached.
            if (this.Application != null)
            {
                this.Application.PropertyChanged -= PropertyChangedHandler;
            }

            if (this.Smartpen != null)
            {
                this.Smartpen.PropertyChanged -= PropertyChangedHandler;
            }

            if (this.SearchSettings != null)
            {
                this.SearchSettings.PropertyChanged -= PropertyChangedHandler;
            }

            if (this.Debug != null)
            {
                this.Debug.PropertyChanged -= PropertyChangedHandler;
            }

            if (this.Recordings != null)
            {
                this.Recordings.PropertyChanged -= PropertyChangedHandler;
            }

            if (this.NotebookAndPage != null)
            {
                this.NotebookAndPage.PropertyChanged -= PropertyChangedHandler;
            }

            if (this.SystemSettings != null)
            {
                this.SystemSettings.PropertyChanged -= PropertyChangedHandler;
            }

            // Always serialize because Desktop is closing/destructing, this ensures new values persist 
            try
            {
                // This writes Instance, not this object, to the default folder rather than
                // ApplicationDataFolder. The exception is caught because an exception escaping a
                // finalizer terminates the process.
                Serialize();
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
            }
        }
        #endregion


        #endregion

        /// <summary>
        /// Sets all of this UserSettings' sections to be non-null.
        /// </summary>
        private void CreateNewSections()
        {
            // Only null sections are replaced, so values loaded from the file are kept.
            if (this.Application == null)
            {
                this.Application = new ApplicationSettings();
            }

            if (this.Smartpen == null)
            {
                this.Smartpen = new SmartpenSettings();
            }

            if (this.Debug == null)
            {
                this.Debug = new DebugSettings();

            }

            if (this.SearchSettings == null)
            {
                this.SearchSettings = new SearchSettings();
            }

            if (this.Recordings == null)
            {
                this.Recordings = new RecordingsSettings();
            }

            if (this.NotebookAndPage == null)
            {
                this.NotebookAndPage = new NotebookAndPageSettings();
            }

            if (this.ApplicationManager == null)
            {
                this.ApplicationManager = new ApplicationManagerSettings();
            }
            //Need to move for legacy to new user settings
            if (this.SystemSettings == null)
            {
                this.SystemSettings = new SystemSettings();
            }
        }


        /// <summary>
        /// Initializes all of this UserSettings's properties based on the data
        /// in the UserSettings.xml file.
        /// </summary>
        private static void Deserialize()
        {
            string appDataFolder = Paths.GetFolder(Paths.SpecialFolder.MyQuabenorFolder);
            string file = Path.Combine(appDataFolder, _fileName);
            if (File.Exists(file))
            {
                Logger.LogCategory("File exists: " + file, "USERSETTINGS");
                try
                {
                    using (TextReader reader = new StreamReader(file))
                    {
                        XmlSerializer xSer = new XmlSerializer(typeof(UserSettings));
                        // XmlSerializer builds the object through the parameterless constructor
                        // and then assigns each section found in the file.
                        UserSettings.Instance = (UserSettings)xSer.Deserialize(reader);
                    }
                }
                catch (Exception x)
                {
                    Logger.LogError(x);
                    Logger.LogCategory("Unable to load user settings file, backing up old one and using defaults", "USERSETTINGS");
                    string NewFileName = file;
                    // Example: UserSettings.xml is backed up to UserSettings.BAK. Because
                    // overwrite is false, an existing backup makes the copy throw, which is
                    // logged, and defaults are used anyway.
                    NewFileName = Path.ChangeExtension(NewFileName, ".BAK");
                    try
                    {
                        File.Copy(file, NewFileName, false);
                        Logger.LogCategory("User settings file backed up to '" + NewFileName + "'", "USERSETTINGS");
                    }
                    catch (Exception Xcopy)
                    {
                        Logger.LogError(Xcopy);
                        Logger.LogCategory("Unable to create backup of user settings file and old one is corrupt. Using default one (will overwrite corrupt one)", "USERSETTINGS");
                    }
                    // The unreadable file is replaced the next time Serialize runs.
                    UserSettings.Instance = new UserSettings(true);
                    UserSettings.Instance.SetDefaults();
                }
                // After a successful load, this adds sections the file lacked. After the fallback
                // it changes nothing, because every section already exists.
                Instance.CreateNewSections();
            }
            else
            {
                //File does not exist
                Logger.LogCategory("File does not exist: " + file, "USERSETTINGS");
                UserSettings.Instance = new UserSettings(true);
                UserSettings.Instance.SetDefaults();
            }
            // Subscribing only now means the property assignments in SetDefaults raise no
            // PropertyChanged on this object.
            Instance.InitializeEvents();
        }

        /// <summary>
        /// Serializes all of the UserSettings' properties and its sections' properties to the UserSettings.xml file.
        /// </summary>
        internal static void Serialize(string location)
        {
            string appDataFolder = location;
            string file = Path.Combine(appDataFolder, _fileName);
            if (!Directory.Exists(appDataFolder))
            { //Make sure the directory exists so we don't bite off more than we can chew by trying to create a whole path that won't save anyway
                // CreateDirectory makes any missing parent folders as well.
                Directory.CreateDirectory(appDataFolder);
            }

            if (UserSettings.Instance != null)
            {
                // StreamWriter replaces any existing file content.
                using (TextWriter writer = new StreamWriter(file))
                {
                    XmlSerializer xSer = new XmlSerializer(typeof(UserSettings));
                    xSer.Serialize(writer, UserSettings.Instance);
                }
            }
        }

        /// <summary>
        /// Serializes all of the UserSettings' properties and its sections' properties to the UserSettings.xml file.
        /// </summary>
        internal static void Serialize()
        {
            Serialize(Paths.GetFolder(Paths.SpecialFolder.MyQuabenorFolder));
        }

        private void PropertyChangedHandler(object sender, SettingsBase.PropertyChangedEventArgs e)
        {
            string SectionName = "";

            System.ComponentModel.PropertyDescriptorCollection MyProperties;
            // The section name is found by matching the sender's runtime type against this
            // object's property types. The last match wins, and the name stays empty if none
            // matches.
            MyProperties = TypeDescriptor.GetProperties(this);
            foreach (PropertyDescriptor TheProperty in MyProperties)
            {
                if (TheProperty.PropertyType == sender.GetType())
                {
                    SectionName = TheProperty.Name;
                }
            }

            OnPropertyChanged(SectionName, e.PropertyName, e.OldValue, e.NewValue);
        }
        protected void OnPropertyChanged(string sectionName, string propertyName, object oldValue, object newValue)
        {
            // A null old value is logged as "<NULL>". The new value is formatted as is.
            string oldValueText = "<NULL>";
            if (oldValue != null)
            {
                oldValueText = oldValue.ToString();
            }
            Logger.LogCategory(string.Format("{0}.{1} changed from '{2}' to '{3}'", sectionName, propertyName, oldValueText, newValue), "UserSettings");

            // Copying the delegate to a local before the null check keeps a concurrent unsubscribe
            // from nulling it between the check and the call.
            EventHandler<SectionPropertyChangedEventArgs> handler = PropertyChanged;
            if (null != handler)
            {
                SectionPropertyChangedEventArgs args = new SectionPropertyChangedEventArgs(sectionName, propertyName, oldValue, newValue);
                handler(this, args);
            }

        }
        #region SectionEventArgs

        /// <summary>
        /// Adds the section name to the property name and the old and new values. Its setters are
        /// non-public, so callers cannot change these after construction.
        /// </summary>
        public class SectionPropertyChangedEventArgs : EventArgs
        {
            /// <summary>
            /// Name of the section that changed
            /// </summary>
            public string SectionName { get; private set; }

            /// <summary>
            /// Name of the property that changed
            /// </summary>
            public string PropertyName { get; protected set; }

            /// <summary>
            /// Value of the property prior to the change
            /// </summary>
            public object OldValue { get; protected set; }

            /// <summary>
            /// Value of the property after the change
            /// </summary>
            public object NewValue { get; protected set; }


            public SectionPropertyChangedEventArgs(string sectionName, string propertyName, object oldValue, object newValue)
                : base()
            {
                SectionName = sectionName;
                PropertyName = propertyName;
                OldValue = oldValue;
                NewValue = newValue;
            }
        }
        
        /// <summary>
        /// This assumes every section exists, as it does right after new UserSettings(true). Only
        /// the properties listed here get explicit values; others keep whatever their section's
        /// constructor gives them.
        /// </summary>
        public void SetDefaults()
        {
            //Set all the defaults here

            this.Application.KeepUserSignedInToQuabenorOnline = true;
            this.Application.ProxyServerSelection = com.Quabenor.Desktop.DesktopSettings.ApplicationSettings.ProxyServerSelectionType.None;
            this.Application.DisableStartupSound = false;
            this.Smartpen.AutoInstallToPen = true;
            this.Smartpen.UseSelectedDefaultPen = false;
            this.Smartpen.DefaultPenID = 0;
            this.NotebookAndPage.ShowStackedEmptyPages = true;
            this.NotebookAndPage.DefaultStrokeColor = Color.Black;

            this.Recordings.InactivePRColor = Color.Green;
            this.Recordings.InactiveAnnotPRColor = Color.Green;
        
        }
        #endregion
    }
}
