using System.Collections.Generic;


namespace MigrationTool
{
	using System;
	using System.Windows.Forms;
    using com.Quabenor.Desktop.Utilities.FileSystem;
	
	internal static class MigrationDefinitions
	{
		/// <summary>
		/// Specifies the valid Locale for 2.0
		/// </summary>
		public static string Locale { get; set; }		
		
		/// <summary>
		/// Selected database and library locations
		/// </summary>
		public static string SelectedDatabaseLocation
		{
			get;
			set;
		}		
		public static string SelectedLibraryLocation
		{
			get;
			set;
		}
		
		/// <summary>
		/// Find the folder of the source database and libraries
		/// </summary>
		public static string SourceDatabaseLocation { get; set; }		
		public static string SourceLibraryLocation { get; set; }
		/// <summary>
		/// A plain field that SetupMigrationDefinitions leaves null, so callers must check it
		/// before enumerating.
		/// </summary>
		public static List<string> ValidSourceFolders;
		
		/// <summary>
		/// Determine the destination folders of the database and library
		/// </summary>
		public static string DestinationDatabaseLocation { get; set; }		
		public static string DestinationLocation { get; set; }
		/// <summary>
		/// Holds DateTime.Now ticks in local time as decimal text; ticks are 100-nanosecond units,
		/// so one second adds 10,000,000.
		/// </summary>
		public static string TicksAtRun { get; set; }

        /// <summary>
        /// Application.CommonAppDataPath has the form &lt;common app
        /// data&gt;\&lt;company&gt;\&lt;product&gt;\&lt;version&gt;, and reading it creates that
        /// folder if it is missing. The two GetDirectoryName calls strip the version and product
        /// parts, so C:\ProgramData\Co\App\1.0 gives C:\ProgramData\Co\Shared.
        /// </summary>
        public static string SharedLocation { get; set; }
		
		/// <summary>
		/// Determines what kind of product is being migrated
		/// </summary>
		public static bool Desktop { get; set; }
		
		/// <summary>
		/// Convert old AFP ink files into JavaScript annotations
		/// </summary>
		public static bool ConvertAFPVersion { get; set; }
		/// <summary>
		/// Determines whether is asked to ignore migrating sessions as the user may not want to transfer all that content.
		/// </summary>
		public static bool IgnoreSessions { get; set; }
		/// <summary>
		/// Determines whether is asked to ignore migrating olive note Paper Replay as annotation are of no use to a user migrating without using any games
		/// </summary>
		public static bool IgnorePaperReplay { get; set; }
		/// <summary>
		/// Determines whether the to migrate notebooks
		/// </summary>
		public static bool IgnoreNotebooks { get; set; }
		/// <summary>
		/// Determines whether the to migrate searches
		/// </summary>
		public static bool IgnoreSearch { get; set; }
		/// <summary>
		/// Determines whether the source path was overwritten or is the default
		/// </summary>
		public static bool SourcePathOverriden { get; set; }
		/// <summary>
		/// Forcethe migration
		/// </summary>
		public static bool ForceRun { get; set; }
		/// <summary>
		/// Determine if the files will be copied from the source directory or moved over from it
		/// </summary>
		public static bool CopyFiles { get; set; }
		
		/// <summary>
		/// Must run before any location is read. Every call resets Locale and TicksAtRun, but it
		/// never sets the bool flags, which stay false until something assigns them.
		/// </summary>
		internal static void SetupMigrationDefinitions()
		{
			// Default the locale
			MigrationDefinitions.Locale = "en-US";
			
			// Get the ticks at Migration run
			MigrationDefinitions.TicksAtRun = DateTime.Now.Ticks.ToString();
			
			
			// Determine the destination folder for where the database currently lies
			MigrationDefinitions.DestinationLocation =
			    Paths.GetFolder(Paths.SpecialFolder.ApplicationData);

            // Determine the shared folder for where the config.xml files sit
            MigrationDefinitions.SharedLocation = System.IO.Path.Combine(
                System.IO.Path.GetDirectoryName(
                    System.IO.Path.GetDirectoryName(Application.CommonAppDataPath)), "Shared");
			
			// Destination database and library locations
			MigrationDefinitions.DestinationDatabaseLocation =
			    Paths.GetFolder(Paths.SpecialFolder.UserData);	
			
			// Find the folders locations of the source databases and library
			SourceDatabaseLocation =
			    com.Quabenor.LDSlim.Utils.Paths.GetFolder(com.Quabenor.LDSlim.Utils.Paths.SpecialFolder.DatabaseFullPath);
			SourceLibraryLocation =
			    com.Quabenor.LDSlim.Utils.Paths.GetFolder(com.Quabenor.LDSlim.Utils.Paths.SpecialFolder.LibraryPath);
		}
	}
}
