/*
 * Treats validated-ink files on disk, rather than database rows, as a table of BaseFileModel
 * results, rooted at the Pages folder inside the PrilaTro special folder. Two nested queries build
 * file filters: one matches every validated-ink file recursively, the other matches files in a
 * single notebook folder named by the notebook ID. Each static Select method builds a query and a
 * new table, runs it and returns the ResultSet, and the multi-notebook variant reuses one query,
 * retargeting its folder for each ID and merging the batches.
 */
using System;
using System.Diagnostics.Contracts;
using System.IO;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Engine.Attributes;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;
using com.Quabenor.Desktop.Database.Engine.TableManagers;
using com.Quabenor.Desktop.Database.Engine.TableManagers.Core;
using com.Quabenor.Desktop.Utilities.FileSystem;

namespace com.Quabenor.Desktop.Database.Tables
{
    [Serializable]
    public class InkSearchTable : FileReferenceTableManager<BaseFileModel>
    {
        /// <summary>
        /// Root of every query here; notebook folders sit directly beneath it, e.g. notebook 42 is
        /// the folder named 42 inside Pages.
        /// </summary>
        private static readonly String _voRoot = Path.Combine(Paths.GetFolder(Paths.SpecialFolder.PrilaTro),"Pages");

        public class PrilaTroFileQueries
        {
            public class QuerySelectAll : FileReferenceQuery
            {
                public QuerySelectAll(String rootPrilaTroFolder)
                    :base(rootPrilaTroFolder)
                {
                    // Recursive, so a file with the validated-ink extension matches at any depth
                    // below the root.
                    var qf = new FileQueryFilterItem()
                        {
                            FilenameWildcard = "*" + Paths.GetExtension(Paths.SpecialExtension.ValidatedInk),
                            Recursive = true
                        };
                    BuildSimpleQuery(qf);
                }
            }

            public class QuerySelectSearchFilesForNotebook : FileReferenceQuery
            {
                private Int64 _notebookID = 0;
                /// <summary>
                /// Kept after construction so the NotebookID setter can change the folder of the
                /// filter that was used to build the query.
                /// </summary>
                private FileQueryFilterItem fileFilter = null;
                public Int64 NotebookID
                {
                    get { return _notebookID; }
                    set
                    {
                        if(fileFilter == null)
                        {
                            throw new NotSupportedException("Need to have built query first");
                        }
                        // The folder is built from _voRoot and the new ID, and
                        // SelectSearchFilesForNotebooks relies on this change to search a
                        // different notebook on each run.
                        fileFilter.Folder = Path.Combine(_voRoot, value.ToString());
                        _notebookID = value;
                    }
                }

                /// <summary>
                /// The base receives the notebook's own folder, and the filter is non-recursive
                /// with IncludeRootFolder set, limiting the match to that folder.
                /// </summary>
                public QuerySelectSearchFilesForNotebook(String rootPrilaTroFolder, Int64 notebookID)
                    :base (Path.Combine(rootPrilaTroFolder, notebookID.ToString()))
                {
                    var qf = new FileQueryFilterItem()
                        {
                            FilenameWildcard = "*" + Paths.GetExtension(Paths.SpecialExtension.ValidatedInk),
                            Recursive = false,
                            IncludeRootFolder = true
                        };
                    // Stored before BuildSimpleQuery so the setter's null check passes on every
                    // constructed instance.
                    this.fileFilter = qf;
                    this.BuildSimpleQuery(qf);
                }
            }
        }

        public static ResultSet<BaseFileModel> SelectAll()
        {
            PrilaTroFileQueries.QuerySelectAll query = new PrilaTroFileQueries.QuerySelectAll(_voRoot);
            // A new table is created on each call; nothing is cached between calls.
            InkSearchTable table = new InkSearchTable();
            ResultSet<BaseFileModel> results = table.ExecuteQuery(query);
            return results;
        }

        public static ResultSet<BaseFileModel> SelectSearchFilesForNotebook(Int64 notebookID)
        {
            PrilaTroFileQueries.QuerySelectSearchFilesForNotebook query = new PrilaTroFileQueries.QuerySelectSearchFilesForNotebook(_voRoot, notebookID);
            InkSearchTable table = new InkSearchTable();
            ResultSet<BaseFileModel> results = table.ExecuteQuery(query);
            return results;
        }
        public static ResultSet<BaseFileModel> SelectSearchFilesForNotebooks(Int64[] notebookID)
        {
            // ID 0 is used only so that the filter exists; the folder is replaced for each real ID
            // before any run.
            PrilaTroFileQueries.QuerySelectSearchFilesForNotebook query = new PrilaTroFileQueries.QuerySelectSearchFilesForNotebook(_voRoot,0);
            InkSearchTable table = new InkSearchTable();
            // Created empty against this query and table, so a null or empty ID array still
            // returns a usable set.
            ResultSet<BaseFileModel> results = new ResultSet<BaseFileModel>(
                query, table);
            if (notebookID == null || notebookID.Length < 1)
            {
                return results;
            }
            // Merged rows get consecutive keys across batches, e.g. batches of 2 and 3 files
            // become keys 0 to 4; a duplicated ID adds its files twice under new keys.
            Int32 count = 0;
            foreach (long l in notebookID)
            {
                query.NotebookID = l;
                ResultSet<BaseFileModel> batch = table.ExecuteQuery(query);
                // Null or empty batches add nothing and do not advance count.
                if (batch != null && batch.Rows != null && batch.Rows.Count > 0)
                {
                    foreach (var model in batch.Rows)
                    {
                        results.Rows.Add(count,model.Value);
                        count++;
                    }
                }
            }
            return results;
        }
    }
}
