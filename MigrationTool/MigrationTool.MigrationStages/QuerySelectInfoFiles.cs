/*
 * Supplies two helpers for session migration: a file-reference query that recursively finds every
 * *.info file beneath a given folder, leaving out the folder itself, and a comparer that orders
 * migration records by ascending PenID so one pen's sessions sit together.
 */
using System;
using System.Collections.Generic;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;

namespace MigrationTool.MigrationStages
{
    public class QuerySelectInfoFiles : FileReferenceQuery
    {
        public QuerySelectInfoFiles(String pathToSearch)
            : base(pathToSearch)
        {
            var filter = new FileQueryFilterItem
            {
                FilenameWildcard = "*.info",
                Recursive = true,
                IncludeRootFolder = false
            };
            BuildSimpleQuery(filter);
        }


    }
    public class MigratingSessionsByPen : IComparer<MigrateSessions.SessionMigrationData>
    {
        public int Compare(MigrateSessions.SessionMigrationData x, MigrateSessions.SessionMigrationData y)
        {
            return x.PenID.CompareTo(y.PenID);
        }
    }
}
