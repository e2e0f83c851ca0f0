/*
 * Drives the desktop application's startup and shutdown as a set of static steps that the caller
 * runs in order: InitializeCriticalServices sets up crash handlers, the home folder, logging and
 * certificate handling; InitializeBackendServices then opens the database, repairs interrupted
 * records, records first-run data and runs queued startup actions; the UI and post-UI methods
 * attach services to the main form. The steps share the Paths folders, UserSettings and the
 * database tables. Startup actions are rows in a table that one step writes and a later step reads
 * and deletes. A named mutex held in a static field enforces a single running instance until
 * ShutDownInstance releases it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using com.Quabenor.Common.Debugging.Logging;
using com.Quabenor.Desktop.Controllers;
using com.Quabenor.Desktop.Controllers.FileItemInstaller;
using com.Quabenor.Desktop.CustomControls;
using com.Quabenor.Desktop.Database;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.DesktopSettings;
using com.Quabenor.Desktop.Pen;
using com.Quabenor.Desktop.Plugins;
using com.Quabenor.Desktop.Resources.Strings;
using com.Quabenor.Desktop.Utilities.FileSystem;
using com.Quabenor.Desktop.Utilities.Security;
using com.Quabenor.Desktop.Utilities.Threads;
using com.Quabenor.Desktop.Utilities.Windows;
using com.Quabenor.Desktop.WebServices.GalvoNia;
using com.Quabenor.Desktop.Views;
using com.Quabenor.Desktop.Views.Dialogs;
using Microsoft.Win32;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.GeneralQueries;
using com.Quabenor.Desktop.Database.Engine;
using Metric = com.Quabenor.Desktop.Database.Tables.MetricsTable.MetricNames;

namespace com.Quabenor.Desktop.Services
{
	internal class StartupServiceManager
	{
		#region Constants

		/// <summary>
		/// Public so other startup code can log under the same category; the nested StartupActions
		/// class declares its own LogCategory, which hides this one inside it.
		/// </summary>
		public const string LogCategory = "START_CLOSE";
		#region Private Constants

		private const string LogFilename = "Application.log";
		private const string PenCommLogFilename = "PenComm.log";

		#endregion

		#endregion

		#region Private Static Methods

		/// <summary>
		/// Named mutex created by RunOneInstance and released by ShutDownInstance; it lives in a
		/// static field so it stays held for the life of the process.
		/// </summary>
		private static Mutex startToken;

		/// <summary>
		/// Puts tables back into a consistent state after a previous run that may have stopped
		/// mid-transfer; it must run after the DatabaseManager is created in
		/// InitializeDatabaseService.
		/// </summary>
		private static void ValidateDatabases()
		{
			ValidatePenFileItemTable();
			ValidateDownloadManagerTable();
			CleanupSearchTable();
		}

		private static void CleanupSearchTable()
		{
			//Always make sure this table is created
			SearchIndexQueueTable.CreateInstance();

			// Every pending Medium-level search index entry is flagged IsDeleting, the same flag
			// used elsewhere here to remove rows through UpdateItems, so those queued index jobs
			// are dropped at each startup.
			ResultSet<SearchIndexQueueModel> queue = SearchIndexQueueTable.GetPendingIndexEntriesForLevel(SearchIndexQueueModel.SearchLevel.Medium);
			if (queue.HasData())
			{
				foreach (SearchIndexQueueModel item in queue.Rows.Values)
				{
					item.IsDeleting = true;
				}
			}

			SearchIndexQueueTable.CreateInstance().UpdateItems(queue.Rows);
		}

		private static void ValidatePenFileItemTable()
		{
			List<PenFileItemModel> updateList = new List<PenFileItemModel>();
			IList<PenFileItemModel> pen_files = PenFileItemTable.CreateInstance().GetAllItems();
			foreach (PenFileItemModel model in pen_files)
			{
				// Any status other than None, not just an active transfer, is reset together with
				// its action, and only changed rows are written back.
				if (model.TransferStatus != PenFileItemModel.TransferStatusType.None)
				{
					// We have some items that are still in a transfer state, but lets not worry (much ;)
					model.TransferStatus = PenFileItemModel.TransferStatusType.None;
					model.TransferAction = PenFileItemModel.TransferActionType.None;
					updateList.Add(model);
				}
			}
			if (updateList.Count > 0)
			{
				PenFileItemTable.CreateInstance().UpdateItems(updateList);
			}
		}

		private static void ValidateDownloadManagerTable()
		{
			List<DownloadManagerModel> updateList = new List<DownloadManagerModel>();
			IList<DownloadManagerModel> downloads = DownloadManagerTable.CreateInstance().GetAllItems();
			foreach (DownloadManagerModel model in downloads)
			{
				// Only Transferring rows change; they go back to Pending, while completed or other
				// states keep their value.
				if (model.TransferStatus == DownloadManagerModel.TransferStatusType.Transferring)
				{
					model.TransferStatus = DownloadManagerModel.TransferStatusType.Pending;
					updateList.Add(model);
				}
			}
			if (updateList.Count > 0)
			{
				DownloadManagerTable.CreateInstance().UpdateItems(updateList);
			}
		}

		/// <summary>
		/// Handler for exceptions on the Windows Forms UI thread: it logs, shows the critical-error
		/// dialog against the active form, and ends the process with exit code -1 after the dialog
		/// call returns.
		/// </summary>
		private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			Logger.LogCategory("THREAD EXCEPTION", "SERVICEMGR");
			Logger.LogError(e.Exception);
			StandardDialog.Show(Strings.CRITICAL_ERROR_MSG, MessageBoxButtons.OK, Form.ActiveForm, Strings.MAIN_CRITICAL_ERROR_TITLE);
			Environment.Exit(-1);
		}

		/// <summary>
		/// Handler for exceptions on any thread of the AppDomain; it casts ExceptionObject to
		/// Exception, takes the same log, dialog and exit path as the UI-thread handler.
		/// </summary>
		private static void Application_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			Logger.LogCategory("UNHANDLED EXCEPTION", "SERVICEMGR");
			Logger.LogError((Exception)e.ExceptionObject);
			StandardDialog.Show(Strings.CRITICAL_ERROR_MSG, MessageBoxButtons.OK, Form.ActiveForm, Strings.MAIN_CRITICAL_ERROR_TITLE);
			Environment.Exit(-1);
		}

		/// <summary>
		/// Reports true only when the migration lock file exists in the current MyQuabenor folder,
		/// so its answer depends on InitializeHomeDirectory having run first.
		/// </summary>
		public static bool MigrationToolRan()
		{
			string lockFilename = "Migration_1.7.Lock";
			string fileName = Path.Combine(Paths.GetFolder(Paths.SpecialFolder.MyQuabenor), lockFilename);
			if (File.Exists(fileName))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Launches LDTray.exe from the executable folder; a failure to start is logged and
		/// swallowed, so the startup action that calls this still counts as handled and its row is
		/// removed.
		/// </summary>
		private static void RunLDTray()
		{
			try
			{
				Process.Start(Path.Combine(Paths.GetFolder(Paths.SpecialFolder.Executable), "LDTray.exe"));
				Logger.LogCategory("Force Running LD Tray for the first time.", StartupServiceManager.LogCategory);
			}
			catch (Exception ex)
			{
				Logger.LogCategory("Tried to run LDTray but received the following exception:" + ex.Message, StartupServiceManager.LogCategory);
			}
		}

		/// <summary>
		/// Loads or creates the single system row in three ways: an existing row with a GUID is
		/// reused; a row without one is marked for deletion and replaced; a missing or empty table
		/// gets a new row and queues an LDTray install action.
		/// </summary>
		private static void InitializeFirstTimeRan()
		{
			SystemTable table = SystemTable.CreateInstance();

			SystemModel system = null;
			if (table.IsTableCreated)
			{
				ResultSet<SystemModel> result = table.ExecuteQuery(new SingleTableSelectAll());
				if (result.Rows.Count > 0)
				{
					Guid? id = result.GetFirstValue().InstallationGUID;
					// Nullable Guid.ToString returns an empty string when there is no value, so
					// this branch is taken only when InstallationGUID is null.
					if (!String.IsNullOrEmpty(id.ToString()))
					{
						system = result.GetFirstValue();
					}
					else
					{
						Logger.LogCategory("Invalid System database found, reinitializing...", StartupServiceManager.LogCategory);
						result.GetFirstValue().IsDeleting = true;
						SystemTable.CreateInstance().UpdateItem(result.GetFirstValue());
						system = table.CreateRow();
					}
				}
				else
				{
					system = table.CreateRow();
					Logger.LogCategory("Unable to locate Installation System database entries (Empty), creating new ones (First time install & Run?).", StartupServiceManager.LogCategory);
					// Queues an InstallLDTray startup action; HandleStartupActions runs later in
					// the same InitializeBackendServices call, so the tray is launched during this
					// first start and the row is then deleted.
					InitializeLDTray(true);
				}
			}
			else
			{
				system = table.CreateRow();
				Logger.LogCategory("Unable to locate Installation System database entries, creating new ones (First time install & Run?).", StartupServiceManager.LogCategory);
				InitializeLDTray(true);
			}
			

			// Null fields are filled from one value: on a brand new row all three dates become the
			// same DateTime.Now and a fresh GUID is made, while a row loaded from the table keeps
			// its stored values.
			system.FirstDateTimeRun = system.FirstDateTimeRun == null ? DateTime.Now : system.FirstDateTimeRun;
			system.FirstDateTimeVersionRun = system.FirstDateTimeVersionRun == null ? system.FirstDateTimeRun : system.FirstDateTimeVersionRun;
			system.LastDateTimeRun = system.LastDateTimeRun == null ? system.FirstDateTimeRun : system.LastDateTimeRun;
			system.InstallationGUID = system.InstallationGUID == null ? Guid.NewGuid() : system.InstallationGUID;

			//Lets initialize all the accepted user files (EDB, PYOP)
			try
			{
				// The check treats both null and false as not yet done. If a copy throws, the flag
				// stays unset and the copy is tried again on the next start, while the rest of the
				// row is still saved.
				if (system.UserDataInitialized != true)
				{
					CopyPyopFiles();
					CopyTemplateFiles();
					system.UserDataInitialized = true;
				}
			}
			catch (Exception ex)
			{
				Logger.LogCategory("Problem copying initial user files to user location. " + ex.Message + ".", StartupServiceManager.LogCategory);
			}

			table.UpdateItem(system);
		}

		private static void CopyTemplateFiles()
		{
			CopyInitialUserContentFiles(Paths.GetFolder(Paths.SpecialFolder.UserInitialTemplatesTemplates), Paths.GetFolder(Paths.SpecialFolder.UserTemplates));
		}

		/// <summary>
		/// Copies only .AFD and .EDB files from the top level of sourceFolder, matched
		/// case-insensitively through ToUpper, and overwrites existing copies. Other extensions are
		/// ignored, and a missing source folder does nothing.
		/// </summary>
		private static void CopyInitialUserContentFiles(string sourceFolder, string destinationFolder)
		{
			if (Directory.Exists(sourceFolder))
			{
				if (!Directory.Exists(destinationFolder))
				{
					Directory.CreateDirectory(destinationFolder);
				}

				string[] files = Directory.GetFiles(sourceFolder);
				foreach (string file_path in files)
				{
					string extension = Path.GetExtension(file_path);
					switch (extension.ToUpper())
					{
						case ".AFD":
							{
								File.Copy(file_path, Path.Combine(destinationFolder, Path.GetFileName(file_path)), true);
							}
							break;
						case ".EDB":
							{
								// EDB files always go to the user database folder, whatever
								// destinationFolder is; that folder is created earlier by
								// InitializeDatabaseService, so this copy depends on that step
								// having run.
								File.Copy(file_path, Path.Combine(Paths.GetFolder(Paths.SpecialFolder.UserDatabase), Path.GetFileName(file_path)), true);
							}
							break;
					}
				}
			}
		}

		private static void CopyPyopFiles()
		{
			CopyInitialUserContentFiles(Paths.GetFolder(Paths.SpecialFolder.UserPyop), Paths.GetFolder(Paths.SpecialFolder.UserAppProfiles));
		}

		/// <summary>
		/// Startup order matters here: the database folder must exist before DatabaseManager is
		/// created, and the launch metric and table repairs need the manager that this call sets
		/// up.
		/// </summary>
		private static void InitializeDatabaseService()
		{
			//For assemblies embedded
			AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);

			String databaseDirectory = Paths.GetFolder(Paths.SpecialFolder.UserDatabase);
			if (!Directory.Exists(databaseDirectory))
			{
				Directory.CreateDirectory(databaseDirectory);
			}
			DatabaseManager databaseManager = DatabaseManager.CreateInstance(Paths.GetFolder(Paths.SpecialFolder.UserDatabase), DatabasePersistenceOptions.Default);
			Logger.LogCategory("Service Initialized", "DATABASE");

			MetricsTable.IncrementMetric(Metric.TimesLaunched, 1);
			
			ValidateDatabases();
		}

		/// <summary>
		/// Answers assembly load failures: a request for a com.Quabenor.Common.Controls assembly is
		/// sent to the first already loaded assembly whose simple name starts with that prefix,
		/// whatever version was asked for.
		/// </summary>
		private static Assembly CurrentDomain_AssemblyResolve(Object sender, ResolveEventArgs args)
		{
			if (args.Name.StartsWith("com.Quabenor.Common.Controls"))
			{
				//Lets redirect this to the version we know is on the client
				Assembly[] assems = AppDomain.CurrentDomain.GetAssemblies();
				for (int i = 0; i < assems.Length; i++)
				{
					if (assems[i].GetName().Name.StartsWith("com.Quabenor.Common.Controls"))
					{
						return assems[i];
					}
				}
			}
			return Assembly.GetExecutingAssembly();
		}

		/// <summary>
		/// returns a  comma separated string with all framework versions
		/// which have been installed
		/// </summary>
		/// <returns></returns>
		private static string GetFrameworksString()
		{
			try
			{
				string netFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System),
										@"Microsoft.net\Framework");

				// The first path is built under the System32 folder; if it is missing, the parent
				// of the system folder (the Windows folder) is tried instead.
				if ( !Directory.Exists(netFolder))
				{
					// 64-bit OS case
					netFolder = Path.Combine(Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.System)),
										@"Microsoft.net\Framework");
				}

				if (Directory.Exists(netFolder))
				{
					string[] directories = Directory.GetDirectories(netFolder);

					if (directories.Length > 0)
					{
						int i;

						// extract out just the directory names (just the framework versions installed)
						for (i = 0; i < directories.Length; i++ )
						{
							// Keeps only the last path segment, so subfolders Framework\v2.0 and
							// Framework\v4.0 give "v2.0,v4.0" in the order GetDirectories returned
							// them.
							directories[i] = Path.GetFileName(directories[i]);
						}

						// use a comma to separate the items
						return string.Join(",", directories);
					}
				}
			}
			catch (Exception)
			{
			}

			// Reached when the folder is missing, has no subfolders, or any exception was thrown,
			// so callers always receive a string and never null.
			return string.Empty;
		}

		/// <summary>
		/// Writes one SystemInfo log line per value; it must run after Logger.InitializeLogger,
		/// which is why InitializeLogging calls it last.
		/// </summary>
		private static void LogSystemInfo()
		{
			Logger.LogCategory("LD Version:       " + VersionHelper.GetVersionInfo().ToString(), "SystemInfo");
			Logger.LogCategory("PenComm Version:  " + PenService.GetPenCommVersion(), "SystemInfo");
			Logger.LogCategory("OS Version:       " + Environment.OSVersion.VersionString, "SystemInfo");
			Logger.LogCategory("ProcessorsCount:  " + Environment.ProcessorCount, "SystemInfo");
			Logger.LogCategory("MachineName:      " + Environment.MachineName, "SystemInfo");
			Logger.LogCategory("UserName:         " + Environment.UserName, "SystemInfo");
			Logger.LogCategory("SystemDirectory:  " + Environment.SystemDirectory, "SystemInfo");
			Logger.LogCategory("CurrentDirectory: " + Environment.CurrentDirectory, "SystemInfo");
			Logger.LogCategory("Quabenor Home Directory: " + Paths.GetFolder(Paths.SpecialFolder.UserHome), "SystemInfo");
			Logger.LogCategory("CLR Version:      " + Environment.Version, "SystemInfo");
			string fwVersions = GetFrameworksString();
			Logger.LogCategory("Framework Versions:      " + fwVersions, "SystemInfo");

		}

		private static void InitializeLogging()
		{
			// The log file goes into the MyQuabenor folder, which InitializeHomeDirectory may have
			// redirected just before this call.
			string logFile = Path.Combine(Paths.GetFolder(Paths.SpecialFolder.MyQuabenor), LogFilename);
			Logger.InitializeLogger(logFile, LogLevel.Verbose);
			Logger.IncludeThreadInfoInLog = true;
			LogSystemInfo();
		}

		#endregion
		#region Public Methods

		#region Initialize Methods

		/// <summary>
		/// Only the UI culture can be overridden from settings; formatting and parsing are always
		/// fixed to en-US on the thread and in Application, so numbers and dates read the same on
		/// every machine.
		/// </summary>
		public static void InitializeInternationalization()
		{
			if (!String.IsNullOrEmpty(UserSettings.Instance.ApplicationManager.CultureCodeOverride))
			{
				try
				{
					Thread.CurrentThread.CurrentUICulture = new CultureInfo(UserSettings.Instance.ApplicationManager.CultureCodeOverride, false);
				}
				catch (Exception ex)
				{
					// An invalid culture code makes the CultureInfo constructor throw; the
					// override is then skipped and the thread keeps its existing UI culture.
					Logger.LogCategory("Invalid Culture code override used '" + UserSettings.Instance.ApplicationManager.CultureCodeOverride + "', ignoring.", StartupServiceManager.LogCategory);
					Logger.LogError(ex);
				}
			}

			Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US", false);
			System.Windows.Forms.Application.CurrentCulture = new CultureInfo("en-US", false);

			Logger.LogCategory("Running using UI culture '" + Thread.CurrentThread.CurrentUICulture.Name + "' and Thread Culture '" + System.Threading.Thread.CurrentThread.CurrentCulture.Name + "'",
								StartupServiceManager.LogCategory);
			// Passes both cultures on so threads started through CurrentCultureThreadPool use the
			// same settings as this thread.
			CurrentCultureThreadPool.InitializeCultures(Thread.CurrentThread.CurrentUICulture, Thread.CurrentThread.CurrentCulture);
		}

		/// <summary>
		/// Removes only the UI-thread handler; the AppDomain UnhandledException handler added in
		/// InitializeErrorHandling stays attached.
		/// </summary>
		internal static void UnInitializeErrorHandling()
		{
			System.Windows.Forms.Application.ThreadException -= new ThreadExceptionEventHandler(Application_ThreadException);
		}

		private static void InitializeErrorHandling()
		{
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(Application_UnhandledException);
			System.Windows.Forms.Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
		}

		/// <summary>
		/// Hands the main form and pen selector to the UI-facing services first, then initializes
		/// the pen, status message and update check controllers.
		/// </summary>
		public static void InitializeUIServices(MainForm mainForm, PenSelectorComboBox penSelector)
		{
			SystemNotificationService.CreateInstance(mainForm);

			MainForm.StatusController.InitializeMessageService();
			FileSystemDataServices.InitializeService(mainForm);
			PenSelectorService.Initialize(penSelector);
			PenDataService.InitializeService(mainForm);
			PenVerificationService.InitializeService(mainForm);
			FirmwareVerificationService.InitializeService(mainForm);

			PenController.Instance.InitializeController();
			StatusMessageController.Instance.InitializeController();
			UpdateCheckController.Instance.InitializeController();
		}

		/// <summary>
		/// An empty ApplicationDataFolder setting leaves the default home folder. Otherwise the
		/// folder is created if needed and made the MyQuabenor folder; if creation fails, the
		/// instance is shut down and the folder is not switched.
		/// </summary>
		private static void InitializeHomeDirectory()
		{
			if (!String.IsNullOrEmpty(UserSettings.Instance.SystemSettings.ApplicationDataFolder))
			{
				// Lets switch the user_home_folder_header
				string home_folder = UserSettings.Instance.SystemSettings.ApplicationDataFolder;

				if (!Directory.Exists(home_folder))
				{
					//Lets not go through this folder creation hassle everytime
					try
					{
						Directory.CreateDirectory(home_folder);
					}
					catch (Exception ex)
					{
						Logger.LogCategory("!!! Home directory Could not be set to '" + home_folder + "'. Aborting", "SYSTEM");
						Logger.LogError(ex);
						ShutDownInstance(ShutDownReason.ConfigurationFailure);
						return;
					}
				}

				Paths.MyQuabenorFolder = home_folder;
			}
		}

		private static void InitializeHTTPSAcceptance()
		{
			// Also for SSL to accept all userd certificates
			SSLCertificateHandler.SetupCertificate();
		}

		/// <summary>
		/// Error handlers are attached first so failures in the later steps reach them. The home
		/// folder is set before logging because the log path is built from it.
		/// </summary>
		public static void InitializeCriticalServices()
		{
			InitializeErrorHandling();
			InitializeHomeDirectory();
			InitializeLogging();
			InitializeHTTPSAcceptance();
		}

		/// <summary>
		/// Each action that runs without throwing is collected and then deleted in one UpdateItems
		/// call. An action that throws keeps its row and is tried again on the next start. An
		/// unrecognized action name does not throw, so its row is removed too.
		/// </summary>
		private static void HandleStartupActions()
		{
			ResultSet<StartupActionModel> results = StartupActionTable.GetStartupActions();
			if (results.Rows == null || results.Rows.Count < 1)
			{
				Logger.LogCategory("No Startup Actions are waiting to be performed, continuing", StartupServiceManager.LogCategory);
				return;
			}
			List<StartupActionModel> removable_list = new List<StartupActionModel>();

			foreach (StartupActionModel model in results.Rows.Values)
			{
				try
				{
					StartupActions.HandleStartupAction(model.Action, model.Payload);
					removable_list.Add(model);
				}
				catch (Exception)
				{
					//Ignore
					Logger.LogCategory("!!! Error running startup command, skipping", StartupServiceManager.LogCategory);
				}
			}
			if (removable_list.Count > 0)
			{
				foreach (StartupActionModel model in removable_list)
				{
					model.IsDeleting = true;
				}
				Logger.LogCategory("Removing processed startup actions", StartupServiceManager.LogCategory);
				StartupActionTable.CreateInstance().UpdateItems(removable_list);
			}
		}

		public static class StartupActions
		{
			static String LogCategory = "STATUP_ACTION";

			public static void HandleStartupAction(String action, String payload)
			{
				Logger.LogCategory("Processing startup command '" + action + "'", LogCategory);
				// Matching is case-insensitive, so the "InstallLDTray" value stored by
				// InitializeLDTray matches. A null action throws here, and the caller catches that
				// and keeps the row.
				if (action.ToUpper().Equals("INSTALLLDTRAY"))
				{
					StartupServiceManager.RunLDTray();
				}
			}
		}

		public static void InitializeSystemServices()
		{
			Microsoft.Win32.SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);
			Microsoft.Win32.SystemEvents.SessionEnding += new SessionEndingEventHandler(SystemEvents_SessionEnding);
		}


		private static void SystemEvents_SessionEnding(object sender, SessionEndingEventArgs e)
		{
			Logger.LogCategory("Users Session is ending, reason:" + Enum.GetName(typeof(SessionEndReasons), e.Reason), "SYSTEM");
		}

		/// <summary>
		/// Pauses the database when the system suspends and unpauses it on resume; status-change
		/// notifications match neither mode and are ignored.
		/// </summary>
		private static void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
		{
			if (e.Mode == PowerModes.Suspend)
			{
				// System Entering Standby....
				Logger.LogCategory("System Entering Standby, pausing databases...", "SYSTEM");
				DatabaseManager.GetInstance().DatabasePaused = true;
			}
			if (e.Mode == PowerModes.Resume)
			{
				// System resuming from standby...
				Logger.LogCategory("System recovering from Standby, resuming databases...", "SYSTEM");
				DatabaseManager.GetInstance().DatabasePaused = false;
			}
		}

		/// <summary>
		/// Writes an InstallLDTray startup action, with no payload, when the user setting asks for
		/// it or force is true, and returns whether a row was queued.
		/// </summary>
		private static bool InitializeLDTray(bool force)
		{
			if (UserSettings.InstallLDTray || force)
			{
				StartupActionModel model = StartupActionTable.CreateInstance().CreateRow();
				model.Action = "InstallLDTray";
				StartupActionTable.CreateInstance().UpdateItem(model);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns false without starting the remaining services when an LDTray install was queued
		/// from settings, so the caller can stop the launch; the action stays in the table and runs
		/// on a later start.
		/// </summary>
		public static bool InitializeBackendServices()
		{
			InitializeDatabaseService();
			if (InitializeLDTray(false))
			{
				Logger.LogCategory("Called with -u, putting entry to install tray and aborting.", StartupServiceManager.LogCategory);
				return false;
			}
			InitializeSystemServices();
			string fwVersions = GetFrameworksString();
			MetricsTable.AddFrameworkMetric(fwVersions);
			// InitializeFirstTimeRan comes before HandleStartupActions so a tray install it queues
			// on first run is carried out in this same call.
			InitializeFirstTimeRan();
			HandleStartupActions();
			FileItemInstallerController.Initialize();

			GalvoNia.Initialize(UserSettings.Instance.Debug.ServerEndpoint, UserSettings.Instance.Debug.SaveXMLRPCRequests, UserSettings.Instance.Debug.SaveXMLRPCResponses, Paths.GetFolder(Paths.SpecialFolder.UserTemp));
			Logger.LogCategory("WebServices endpoint initialized as: " + UserSettings.Instance.Debug.ServerEndpoint, StartupServiceManager.LogCategory);
			GalvoNia.Timeout = UserSettings.Instance.Debug.WebServicesTimeout;
			Logger.LogCategory("WebServices timeout initialized as: " + UserSettings.Instance.Debug.WebServicesTimeout, StartupServiceManager.LogCategory);


			return true;
		}

		public static void InitializePostUIBackendServices(MainForm mainForm)
		{
			PrilaTroSearchService.InitializeService(mainForm);
			
			// Lets initialize this early so we can log the pages we get over USB
			PenService.Initialize(Path.Combine(Paths.GetFolder(Paths.SpecialFolder.MyQuabenor), PenCommLogFilename));
		}

		/// <summary>
		/// Creates the named mutex already owned; createNew is false when another process holds it,
		/// in which case the existing window is brought forward and false is returned.
		/// </summary>
		public static bool RunOneInstance()
		{
			bool createNew;
			startToken = new Mutex(true, "LDSLIM2", out createNew);
			if (!createNew)
			{
				//Bring the other instance to the foreground
				Window.BringInstanceToForeground();
			}
			return createNew;
		}

		/// <summary>
		/// Logs the reason and closes the logger; the finally block releases the mutex even if
		/// logging throws, so a new instance can start afterward.
		/// </summary>
		public static void ShutDownInstance(ShutDownReason reason)
		{
			try
			{
				string msg = String.Format("Application is shutting down, reason : '{0}'.", reason);
				Logger.LogCategory(msg, StartupServiceManager.LogCategory);
				Logger.ShutDownLogger();
			}
			finally
			{
				if (startToken != null)
				{
					startToken.ReleaseMutex();
				}
			}
		}

		#endregion

		#endregion

		/// <summary>
		/// String.Format writes the member name into the shutdown log line, for example
		/// "ConfigurationFailure" when the home folder cannot be created.
		/// </summary>
		public enum ShutDownReason { User, Crash, ConfigurationFailure, CommandLine }
	}
}
