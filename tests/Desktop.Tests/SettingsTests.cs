using System;
using System.IO;
using System.Reflection;
using com.Quabenor.Desktop.DesktopSettings;
using com.Quabenor.Desktop.Utilities.FileSystem;
using Xunit;

namespace Desktop.Tests
{
    public class SettingsTests
    {
        private const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        private static object CallStatic(string type, string method, params object[] args)
        {
            return typeof(UserSettings).Assembly.GetType(type).GetMethod(method, Statics).Invoke(null, args);
        }

        private static object GetStatic(string type, string property)
        {
            return typeof(UserSettings).Assembly.GetType(type).GetProperty(property, Statics).GetValue(null, null);
        }

        private static void NewDataFolder()
        {
            // replaced UserSettings save themselves when finalized: let that happen before the folder changes
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Paths.MyQuabenorFolder = TestFolders.New();
        }

        private static void Load()
        {
            CallStatic("com.Quabenor.Desktop.DesktopSettings.UserSettings", "Deserialize");
        }

        [Fact]
        public void UserSettingsLoadsChangesAndSavesXmlWithCommandLineOverrides()
        {
            NewDataFolder();
            string file = Path.Combine(Paths.MyQuabenorFolder, "UserSettings.xml");
            File.WriteAllText(file, "<?xml version=\"1.0\"?><UserSettings><Smartpen><DefaultPenID>7</DefaultPenID></Smartpen>"
                + "<Debug><ServerEndpoint>http://127.0.0.1:9/xmlrpc/</ServerEndpoint></Debug></UserSettings>");
            Load();
            Assert.Equal(7, UserSettings.Instance.Smartpen.DefaultPenID);
            Assert.Equal("http://127.0.0.1:9/xmlrpc/", UserSettings.Instance.Debug.ServerEndpoint);
            Assert.NotNull(UserSettings.Instance.Recordings);

            UserSettings.SectionPropertyChangedEventArgs changed = null;
            UserSettings.Instance.PropertyChanged += (s, e) => changed = e;
            UserSettings.Instance.Smartpen.DefaultPenID = 9;
            Assert.Equal("Smartpen.DefaultPenID", changed.SectionName + "." + changed.PropertyName);

            CallStatic("com.Quabenor.Desktop.DesktopSettings.UserSettings", "InitializeUserSettingsFromCommandLine",
                "\"Quabenor Desktop.exe\" --Debug.ServerEndpoint=http://127.0.0.1:8/xmlrpc/ --smartpen.autoinstalltopen=true --Nope.X=1");
            Load();
            Assert.Equal("http://127.0.0.1:8/xmlrpc/", UserSettings.Instance.Debug.ServerEndpoint);
            Assert.True(UserSettings.Instance.Smartpen.AutoInstallToPen);
            Assert.Equal(9, UserSettings.Instance.Smartpen.DefaultPenID);
        }

        [Fact]
        public void CorruptUserSettingsIsBackedUpAndDefaultsUsed()
        {
            NewDataFolder();
            File.WriteAllText(Path.Combine(Paths.MyQuabenorFolder, "UserSettings.xml"), "<UserSettings><Smartpen>");
            Load();
            Assert.True(File.Exists(Path.Combine(Paths.MyQuabenorFolder, "UserSettings.BAK")));
            Assert.True(UserSettings.Instance.Smartpen.AutoInstallToPen);
        }

        [Fact]
        public void StringsResolveEveryNameAndFormatPlaceholders()
        {
            const string strings = "com.Quabenor.Desktop.Resources.Strings.Strings";
            foreach (PropertyInfo property in typeof(UserSettings).Assembly.GetType(strings).GetProperties(Statics))
            {
                if (property.PropertyType == typeof(string))
                {
                    Assert.False(string.IsNullOrEmpty((string)property.GetValue(null, null)), property.Name);
                }
            }
            Assert.Equal("Remove Smartpen", GetStatic(strings, "REMOVE_PEN_TITLE"));
            Assert.Contains("Pen 1", string.Format((string)GetStatic(strings, "REMOVE_PEN_SUCCESS"), "Pen 1"));
            Assert.NotNull(GetStatic("com.Quabenor.Desktop.Properties.Resources", "About"));
        }
    }
}
