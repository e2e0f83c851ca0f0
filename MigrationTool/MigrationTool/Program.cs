/*
 * Entry point of the migration tool. Main loads the migration definitions, parses the command line
 * and applies the requested UI culture. It then claims two named system-wide mutexes through
 * RunOneInstance, and only after that sets up file logging and the WinForms exception handlers.
 * CanToolRun picks a source folder, preferring a path from the shared "LD.Exe.Config" over the
 * default location. With a source, Main prepares the destination and database manager and runs the
 * Migration form. Without one, it prepares the destination, writes a lock file, may start the
 * desktop executable, and releases the mutexes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Database;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Views.Dialogs;
using MigrationTool.Properties;
using Logger = com.Quabenor.Common.Debugging.Logging.Logger;

namespace MigrationTool
{
    internal static class Program
    {
        #region Private Accessors
        /// <summary>
        /// Kept in static fields so the mutex objects, and the named system objects behind them,
        /// stay alive for as long as the process runs.
        /// </summary>
        private static Mutex _startToken;

        private static Mutex _startTokenMigration;

        private static Mutex _migrateToken;
        #endregion

        #region Private methods
        /// <summary>
        /// Returns the "data" subfolder of the path in the "MyQuabenor" setting. It does so only
        /// when that folder exists and holds data\application.lsed. Every other outcome, including
        /// a load or XPath error, yields an empty string.
        /// </summary>
        private static string GetUNCPathOverride(string configFile)
        {
            XmlDocument doc = new XmlDocument();
            // A null resolver keeps Load from fetching external DTDs or entities referenced by the
            // config file.
            doc.XmlResolver = null;
            try
            {
                doc.Load(configFile);
                XmlNode settingsNode = doc.SelectSingleNode("//setting[@name=\"MyQuabenor\"]");
                if (settingsNode == null)
                {
                    Logger.LogCategory("No UNC Override found in config file...", "MIGRATION");
                    return string.Empty;
                }
                string uncOverride = settingsNode.InnerText;
                Logger.LogCategory("UNC Override found '" + uncOverride + "' in config file...", "MIGRATION");
                if (Directory.Exists(uncOverride))
                {
                    // An override of \\server\share is accepted only if
                    // \\server\share\data\application.lsed exists, and then \\server\share\data is
                    // returned.
                    string pathToFile = Path.Combine(uncOverride, "data");
                    pathToFile = Path.Combine(pathToFile, "application.lsed");
                    if (!File.Exists(pathToFile))
                    {
                        Logger.LogCategory("!!! Source '" + pathToFile + "' has no Pen Database in it. Ignoring..", "MIGRATION");
                        return string.Empty;
                    }
                    Logger.LogCategory("UNC Override '" + uncOverride + "' is valid, using...", "MIGRATION");
                    return Path.Combine(uncOverride, "data");
                }
            }
            catch (Exception)
            {
                Logger.LogCategory("Unable to load LD Config file, checking default location...", "MIGRATION");
                return string.Empty;
            }
            return string.Empty;
        }
        /// <summary>
        /// Collects at most one source folder: the config override when valid, otherwise
        /// SourceDatabaseLocation when it contains application.lsed. Returns false when neither
        /// qualifies, which sends Main down the no-source path.
        /// </summary>
        private static bool CanToolRun(out List<string> possibleSourceFolders)
        {
            possibleSourceFolders = new List<string>();
            bool possibleValid = false;

            string configFilePath = Path.Combine(MigrationDefinitions.SharedLocation, "LD.Exe.Config");
            if (File.Exists(configFilePath))
            {
                Logger.LogCategory("LD Config file found. Checking for UNC override...", "MIGRATION");

                string uncPath = GetUNCPathOverride(configFilePath);
                if (!string.IsNullOrEmpty(uncPath))
                {
                    possibleValid = true;
                    possibleSourceFolders.Add(uncPath);
                    Logger.LogCategory("UNC Override FOUND, using '" + uncPath + "' as source folder...", "MIGRATION");
                }
            }


            // The default location is examined only when no valid override was found, so a valid
            // override always wins.
            if (!possibleValid)
            {
                if (!Directory.Exists(MigrationDefinitions.SourceDatabaseLocation))
                {
                    Logger.LogCategory("!!! Source Database Location '" + MigrationDefinitions.SourceDatabaseLocation + "' does not exist or is not accessible", "MIGRATION");
                }
                else
                {
                    string sourceDatabaseFile = Path.Combine(MigrationDefinitions.SourceDatabaseLocation, "application.lsed");
                    if (!File.Exists(sourceDatabaseFile))
                    {
                        Logger.LogCategory("!!! Source '" + sourceDatabaseFile + "' has no Pen Database in it. Ignoring..", "MIGRATION");
                    }
                    else
                    {
                        possibleSourceFolders.Add(MigrationDefinitions.SourceDatabaseLocation);
                    }
                }

            }
            if (possibleSourceFolders.Count < 1)
            {
                return false;
            }
            foreach (string folder in possibleSourceFolders)
            {
                Logger.LogCategory("Folder: '" + folder + "' found and appears valid", "MIGRATION");
            }
            return true;
        }
        /// <summary>
        /// This will allow one instance of the migration tool and the Desktop Application at a time to run.
        /// </summary>
        public static bool RunOneInstance()
        {
            bool createdNew;
            // With initiallyOwned true, the calling thread owns a newly created mutex. createdNew
            // is false when the name already exists, and then the tool stops without any message.
            _startTokenMigration = new Mutex(true, "LDSLIMMIGRATION", out createdNew);
            if (!createdNew)
            {
                return false;
            }

            // Setup the token for enforcing at most one instance at a time.
            _startToken = new Mutex(true, "LDSLIM2", out createdNew);
            // Unlike the first check, a clash on this name is reported to the user in a dialog
            // before returning false.
            if (!createdNew)
            {

                StandardDialog.Show(Resources.MIGRATION_TOOL_RUNNING_MESSAGE,
                                    MessageBoxButtons.OK, null,
                                    Resources.MIGRATION_TOOL_RUNNING_MESSAGE_TITLE);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Logs go under LocalApplicationData\Quabenor\Desktop\Log. The source folder logged here
        /// is the default one, logged before CanToolRun may replace it. Main handles an
        /// UnauthorizedAccessException thrown from here.
        /// </summary>
        private static void SetupInitialLogging()
        {
            string destPath =
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Quabenor\\Desktop");
            destPath = Path.Combine(destPath, "Log\\Migration_1.7.log");
            Logger.InitializeLogger(destPath, LogLevel.ALL, null, null);
            Logger.IncludeThreadInfoInLog = true;

            Logger.LogCategory("Migration Tool Started", "MIGRATION");
            Logger.LogCategory("Using Source Folder '" + MigrationDefinitions.SourceDatabaseLocation + "'.", "MIGRATION");
            Logger.LogCategory("Using Destination Folder '" + MigrationDefinitions.DestinationDatabaseLocation + "'.", "MIGRATION");
        }
        #endregion

        #region Private Event handlers
        /// <summary>
        /// Receives exceptions that reach the AppDomain from any thread. UI-thread exceptions
        /// caught by WinForms go to Application_ThreadException instead.
        /// </summary>
        private static void Application_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Logger.LogError((Exception)e.ExceptionObject);
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Logger.LogError(e.Exception);
        }
        #endregion

        #region Main
        [STAThread]
        private static void Main()
        {
            try
            {
                // Runs before anything reads MigrationDefinitions, whose locale, paths and Desktop
                // flag drive the rest of Main.
                MigrationDefinitions.SetupMigrationDefinitions();
            }
            catch (FileNotFoundException fnfe)
            {
                //This should only occur if one of the DLLs in the App directory is not found.
                string locationOfExe = Environment.CurrentDirectory;
                // The message names the missing file by joining the current directory with the
                // FileName carried by the exception.
                MessageBox.Show(string.Format(Resources.ERROR_MISSINGCRITICALFILE,
                                                     Path.Combine(locationOfExe, fnfe.FileName)),
                                        Resources.ERROR_MISSINGCRITICALFILE_TITLE,
                                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;

            }

            // A false result ends the program before any mutex is taken or the log file is set up.
            if (!CommandLine.ParseCommandLine())
            {
                return;
            }

            try
            {
                // An invalid culture name makes the CultureInfo constructor throw, and the catch
                // keeps the thread's existing UI culture.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(MigrationDefinitions.Locale);
                Logger.LogCategory("Running in specified culture '" + MigrationDefinitions.Locale + "'.", "LANGUAGE");
            }
            catch (Exception)
            {
                Logger.LogCategory("!!! Error running in specified culture '" + MigrationDefinitions.Locale + "'.,using default", "LANGUAGE");
            }
            // Logging is initialized only after this check, so an instance that stops here never
            // calls InitializeLogger.
            if (!RunOneInstance())
            {
                return;
            }

            try
            {
                SetupInitialLogging();
            }
            catch (UnauthorizedAccessException)
            {
                string localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                MessageBox.Show(string.Format("Unable to run migration tool, please ensure you have enough access rights to the folder '{0}' and can create folders.", localAppData), "Unable to continue");
                return;
            }
            // WinForms requires SetUnhandledExceptionMode before any control is created, so it has
            // to come before the Migration form is built.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(Application_UnhandledException);
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            List<string> possibleSourceFolders;

            if (CanToolRun(out possibleSourceFolders))
            {
                MigrationDefinitions.ValidSourceFolders = possibleSourceFolders;
                // CanToolRun returns at most one folder, so after a success this branch always
                // runs and that folder replaces the default source location. SourceLibraryLocation
                // is the sibling "library" folder: C:\App\data gives C:\App\library.
                if (MigrationDefinitions.ValidSourceFolders.Count == 1)
                {
                    MigrationDefinitions.SourceDatabaseLocation = MigrationDefinitions.ValidSourceFolders[0];
                    MigrationDefinitions.SourceLibraryLocation = Path.Combine(Path.GetDirectoryName(MigrationDefinitions.ValidSourceFolders[0]), "library");
                }

                // Created before DatabaseManager.CreateInstance receives the path. If creation
                // fails, the error is logged and Main returns without showing the form.
                if (!Directory.Exists(MigrationDefinitions.DestinationDatabaseLocation))
                {
                    try
                    {
                        Directory.CreateDirectory(MigrationDefinitions.DestinationDatabaseLocation);
                    }
                    catch (Exception exc)
                    {
                        Logger.LogCategory("Unable to create destination directory '" + MigrationDefinitions.DestinationDatabaseLocation + "': " + exc.Message + ", aborting.", "MIGRATION");
                        return;

                    }
                }
                DatabaseManager.CreateInstance(MigrationDefinitions.DestinationDatabaseLocation, DatabasePersistenceOptions.Default);

                try
                {
                    Migration migrationUI = new Migration();
                    // Application.Run blocks until the Migration form closes. The finally block
                    // then detaches both handlers, even if Run throws.
                    Application.Run(migrationUI);
                }
                finally
                {
                    AppDomain.CurrentDomain.UnhandledException -= new UnhandledExceptionEventHandler(Application_UnhandledException);
                    Application.ThreadException -= new ThreadExceptionEventHandler(Application_ThreadException);
                }
            }

            else
            {
                // With no usable source, no form is shown, but the destination folder is still
                // ensured before Migration.CreateLockFile is called.
                if (!Directory.Exists(MigrationDefinitions.DestinationDatabaseLocation))
                {
                    try
                    {
                        Directory.CreateDirectory(MigrationDefinitions.DestinationDatabaseLocation);
                    }
                    catch (Exception exc)
                    {
                        Logger.LogCategory("Unable to create destination directory '" + MigrationDefinitions.DestinationDatabaseLocation + "' " + exc.Message + ", aborting.", "MIGRATION");
                        return;

                    }
                }
                Migration.CreateLockFile();
                if (MigrationDefinitions.Desktop)
                {
                    string pathToMigrationToolExe = Assembly.GetExecutingAssembly().CodeBase;
                    pathToMigrationToolExe = pathToMigrationToolExe.Replace("file:///", "");
                    pathToMigrationToolExe = Path.GetDirectoryName(pathToMigrationToolExe);
                    if (File.Exists(Path.Combine(pathToMigrationToolExe, "Quabenor Desktop.exe")))
                    {
                        Logger.LogCategory(
                            "Launching desktop from '" + Path.Combine(pathToMigrationToolExe, "Quabenor Desktop.exe") + "'.",
                            "MIGRATION");
                        Process.Start(Path.Combine(pathToMigrationToolExe, "Quabenor Desktop.exe"));
                    }
                    else
                    {
                        Logger.LogCategory(
                            "Cannot find desktop at '" + Path.Combine(pathToMigrationToolExe, "Quabenor Desktop.exe") + "' not running.",
                            "MIGRATION");
                    }
                }
                // Both mutexes are owned here because RunOneInstance succeeded, and ownership is
                // given up only after the desktop launch attempt.
                if (_startToken != null)
                {
                    _startToken.ReleaseMutex();
                }
                if (_startTokenMigration != null)
                {
                    _startTokenMigration.ReleaseMutex();
                }
            }
        }
        #endregion
    }
}
