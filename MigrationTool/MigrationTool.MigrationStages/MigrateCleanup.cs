using System;
using System.IO;
using System.Collections.Generic;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;


namespace MigrationTool.MigrationStages
{
	/// <summary>
	/// This MigrationStage class cleans up all the incorrect and unused files in the library.
	/// It does NOT yet remove notebooks and pages for which there exist no AFD files; this is
	/// performed in the desktop startup pregame actions to account for the user moving stuff
	/// around.  However, this class removes files that will never be referenced after migration
	/// and are inconvenient to leave behind and then keep track of.
	/// </summary>
	internal class MigrateCleanup
	{
		/// <summary>
		/// Default Constructor
		/// </summary>
		public MigrateCleanup()
		{
		}
		
		#region CLASS QuerySelectCleanupFiles
		
		/// <summary>
		/// A FileReferenceQuery that selects a number of selected files to be removed in
		/// the cleanup phase of library migration.  Files removed in this phase are files for
		/// which there will never exist BaseFileModels in the final stage of migration.
		/// </summary>
		public class QuerySelectCleanupFiles : FileReferenceQuery
		{
			/// <summary>
			/// Initializes a new instance of the <see cref="QuerySelectCleanupFiles"/> class.
			/// Creates a query that will search the library for Voice memo (voi), preview image (png),
			/// Javascript content source (pages) and index (afd) files.
			/// </summary>
			/// <param name="pathToSearch">Path to the folder to search</param>
			public QuerySelectCleanupFiles(String pathToSearch)
				: base(pathToSearch)
			{
				// We want all voi, pages, png, Javascript content source and index files
				base.BuiltQuery = new FileQueryFilter();
				
				// This linked list will serve as a grouping of the filter items
				LinkedList<FileQueryFilterItem> keepGrouping = new LinkedList<FileQueryFilterItem>();

                // A fresh FileQueryFilterItem is created for every pattern instead of editing the
                // previous one, so each entry in keepGrouping keeps its own wildcard. All four
                // items go into one grouping, which is then added to BuiltQuery as a single entry.
                FileQueryFilterItem wildcard = new FileQueryFilterItem();
                wildcard.FilenameWildcard = "*.voi";
                wildcard.Recursive = true;
                // Every pattern uses the same Recursive and IncludeRootFolder settings; a new
                // pattern should set both the same way so it searches the same folders as the
                // others.
                wildcard.IncludeRootFolder = false;
                keepGrouping.AddLast(wildcard);

                wildcard = new FileQueryFilterItem();
                wildcard.FilenameWildcard = "*.png";
                wildcard.Recursive = true;
                wildcard.IncludeRootFolder = false;
                keepGrouping.AddLast(wildcard);

                wildcard = new FileQueryFilterItem();
                wildcard.FilenameWildcard = "*.pages";
                wildcard.Recursive = true;
                wildcard.IncludeRootFolder = false;
                keepGrouping.AddLast(wildcard);

                wildcard = new FileQueryFilterItem();
                // Index files are selected as well; dropping this item leaves afd files behind
                // after cleanup.
                wildcard.FilenameWildcard = "*.afd";
                wildcard.Recursive = true;
                wildcard.IncludeRootFolder = false;
                keepGrouping.AddLast(wildcard);
				
                // Add the filter item to run this query
				base.BuiltQuery.AddLast(keepGrouping);
			}
		}
		
		#endregion
	}
}
