/*
 * Keeps the notebook rows of a single database table, answers notebook lookups against them, and
 * turns one notebook with its pages into the API Notebook object. The static helpers each open a
 * fresh table instance through CreateInstance and run one of the nested query classes. Each query
 * class builds its filter from NotebookModel property conditions, found by name through reflection
 * and added to BuiltQuery as a linked list of conditions. GetAPINotebook reads the notebook, its
 * pages, any source notebooks and pens, and shares one page template among all pages that use the
 * same background image. A nested file-based manager lists page files in a folder per notebook,
 * and GetNotebookPageNumbers parses page numbers from their names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using com.Quabenor.Common.Controls.Objects;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Engine.TableManagers;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Common.Debugging;
using com.Quabenor.Desktop.Database.Engine;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;
using com.Quabenor.Desktop.Database.Engine.TableManagers.Core;
using com.Quabenor.Desktop.Utilities.FileSystem;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Utilities;
using com.Quabenor.Desktop.API.Notebooks;

namespace com.Quabenor.Desktop.Database.Tables
{
    /// <summary>
    /// Table manager for NotebookModel rows, typed on itself so that the inherited generic
    /// CreateInstance returns a NotebookTable.
    /// </summary>
    [Serializable]
    public class NotebookTable : SingleTableManager<NotebookModel, NotebookTable>
    {
        /// <summary>
        /// Table name handed to the base manager; every instance made by the constructor below
        /// works on this one table.
        /// </summary>
        private const string NotebookTableName = "Notebooks";

        #region Constructor //////////////////////////////////////////////////////////////
        /// <summary>
        /// Internal, so code outside this assembly gets instances through the static CreateInstance
        /// overloads rather than this constructor.
        /// </summary>
        internal NotebookTable(BaseDatabaseManager manager, DatabasePersistenceOptions persistenceOptions)
            : base(manager, NotebookTableName, persistenceOptions)
        {
        }
        #endregion
        #region Custom Methods ///////////////////////////////////////////////////////////////
        /// <summary>
        /// A null penID or null state drops that condition, so passing both as null checks the name
        /// against every notebook in the table.
        /// </summary>
        public bool NotebookNameExists(string notebookNameToCheck,
                                       long? penID,
                                       NotebookModel.NotebookState? state)
        {
            // The final false makes the name test case-insensitive, so "Work" and "WORK" count as
            // the same name; any matching row gives true.
            ResultSet<NotebookModel> results = base.ExecuteQuery(new QuerySelectNotebookByName(notebookNameToCheck, penID, state, false));
            return results.Rows.Count > 0;
        }
        #endregion Custom Methods //////////////////////////////////////////////////

        #region Static Methods ///////////////////////////////////////////////////////////////

        /// <summary>
        /// Builds the API Notebook for one notebook ID and throws ArgumentException when no row has
        /// that ID. A notebook with no pages comes back with only its header fields set.
        /// </summary>
        public static Notebook GetAPINotebook(long notebookID)
        {
            // Uses the default-database instance; the lookups for source notebooks and pens
            // further down also open their own instances.
            NotebookTable table = NotebookTable.CreateInstance();

            // get the notebook row
            NotebookModel notebook = table.GetRow(notebookID);
            if (notebook == null)
            {
                throw new ArgumentException("Invalid Notebook ID");
            }

            // create the return value and optional fields
            Notebook nb = new Notebook();
            // Copy, GUID and the name become the API header; the document version is the fixed
            // string "1.0".
            nb.Copy = notebook.Copy;
            nb.GUID = notebook.GUID;
            nb.Title = notebook.Name;
            nb.DocumentVersion = "1.0";
            // Only the Archived state sets IsArchived, and only Custom or Pencast set IsVirtual;
            // any other state leaves both false.
            nb.IsArchived = notebook.State == NotebookModel.NotebookState.Archived;
            nb.IsVirtual = notebook.State == NotebookModel.NotebookState.Custom ||
                           notebook.State == NotebookModel.NotebookState.Pencast;
            // The template file name is the notebook GUID with an .afd extension, placed in the
            // internal notebooks folder; for example GUID "abc" gives "abc.afd" in that folder.
            nb.NotebookTemplateFile = Path.Combine(Paths.GetFolder(Paths.SpecialFolder.InternalNotebooks),
                                                   Path.ChangeExtension(notebook.GUID, ".afd"));

            // get the notebook's pages
            ResultSet<PageModel> pages = PageTable.GetPagesForNotebook(notebookID);
            // With no pages, PageTemplates and ChangedPages stay empty and nb.PenID is never
            // assigned, because it is only set inside the template branch below.
            if (!pages.HasData()) // no pages to point to!
            {
                return nb;
            }

            // enumerate pages
            int pageNumber = 0;
            // Each page row gives one PageInstance; pages whose background image already has a
            // template only join that template's instance list.
            foreach (KeyValuePair<long,PageModel> kvp in pages.Rows)
            {
                // create the page instance
                Notebook.PageInstance page = new Notebook.PageInstance();
                // The page is added before its source notebook is known, so the skip branch below
                // has to take it out again.
                nb.ChangedPages.Add(page);

                // get the virtual page image
                string backgroundImageFilename = Path.Combine(Paths.GetFolder(Paths.SpecialFolder.PageBackgrounds),
                                                              kvp.Value.BackgroundImageName);
                // The resulting path is the key into nb.PageTemplates, so pages that share a
                // background image file share one template.
                backgroundImageFilename = Path.Combine(Paths.GetFolder(Paths.SpecialFolder.PageBackgrounds),
                                                       backgroundImageFilename);

                // get the notebook object -- get the underlying notebook's properties if this is a pencast
                // or "copied" notebook
                NotebookModel nbk;
                // A Custom or Pencast page that names a source notebook reads its pen and template
                // data from that source; all other pages use the notebook itself.
                if ((notebook.State == NotebookModel.NotebookState.Custom || 
                     notebook.State == NotebookModel.NotebookState.Pencast) && 
                    kvp.Value.SourceNotebookID != null)
                {
                    nbk = NotebookTable.CreateInstance().GetRow(kvp.Value.SourceNotebookID.Value);
                    // A missing source row drops the page: it leaves ChangedPages and never
                    // reaches a template or its page fields.
                    if (nbk == null)
                    {
                        // the source notebook is gone: this page has no template to show or export
                        nb.ChangedPages.Remove(page);
                        continue;
                    }
                }
                else
                {
                    // Also taken when a Custom or Pencast page has a null SourceNotebookID, so
                    // such a page is treated like a page of the notebook itself.
                    nbk = notebook; // use the current notebook
                }

                // get the pen's properties (just the serial # -- for the hyperlink) if necessary
                if (nbk.PenID > -1)
                {
                    // Only pens with an ID of zero or more are looked up; a missing pen row leaves
                    // SourcePenSerial at its default.
                    PenModel pen = PenTable.CreateInstance().GetRow(nbk.PenID);
                    if (pen != null)
                    {
                        page.SourcePenSerial = pen.SerialNumber;
                    }
                }
                
                // create the page template if not found
                // note: if a notebook has been copied, we're storing the underlying page and
                // just resetting the size/crop
                if (!nb.PageTemplates.ContainsKey(backgroundImageFilename))
                {
                    // grab some properties if this is the "-1" notebook
                    // this is so we don't have a link to a notebook that's no longer accessible
                    string sourceNotebookGUID;
                    // Only the first page that uses a background image decides the template's
                    // number, source GUID, source file and size; later pages sharing that image
                    // reuse them.
                    string sourceTemplateFile;
                    if ((notebook.State == NotebookModel.NotebookState.Custom || 
                         notebook.State == NotebookModel.NotebookState.Pencast) &&
                        kvp.Value.SourceNotebookID != null)
                    {
                        // nb.PenID is rewritten each time a new template is created, so with mixed
                        // pages it keeps the value set by the last new template.
                        nb.PenID = -1;
                        sourceNotebookGUID = nbk.GUID;
                        // For a virtual page the template number is the page number in the source
                        // notebook, while page.PageNumber below keeps the virtual page's own
                        // number.
                        pageNumber = PageTable.GetSourcePageForVirtualPage(kvp.Value).PageNumber;
                        sourceTemplateFile = Path.Combine(Paths.GetFolder(Paths.SpecialFolder.InternalNotebooks),
                                                          Path.ChangeExtension(nbk.GUID, ".afd"));
                    }
                    else
                    {
                        // A plain page uses the notebook's own pen, GUID, page number and .afd
                        // file from the header above.
                        nb.PenID = notebook.PenID; // the -1 notebooks were not associated with a pen
                        sourceNotebookGUID = nb.GUID;
                        pageNumber = kvp.Value.PageNumber;
                        sourceTemplateFile = nb.NotebookTemplateFile;
                    }

                    // create the page template
                    Notebook.PageTemplate template = new Notebook.PageTemplate();
                    template.PageSize = kvp.Value.PageSize;
                    template.TemplateNumber = pageNumber;
                    template.SourceNotebookGUID = sourceNotebookGUID;
                    template.SourceAFDTemplateFile = sourceTemplateFile;
                    // The crop area and the image rectangle both start at the origin and span the
                    // full page size, so nothing is cropped; a 100 by 150 page gives (0, 0, 100,
                    // 150).
                    template.CropArea = new System.Drawing.RectangleF(0, 0, kvp.Value.PageSize.Width, kvp.Value.PageSize.Height);
                    Notebook.PageTemplate.ImageData imageData = new Notebook.PageTemplate.ImageData(backgroundImageFilename,
                                                                                                    new System.Drawing.RectangleF(0, 0, kvp.Value.PageSize.Width, kvp.Value.PageSize.Height),
                                                                                                    System.Drawing.Imaging.ImageFormat.Png);
                    // The first page using this template is registered here; pages found later go
                    // through the else branch.
                    template.Images = new List<Notebook.PageTemplate.ImageData>{imageData};
                    // add instance to this list
                    template.InstancesUsingThisTemplate.Add(page);
                    // add template to list
                    nb.PageTemplates.Add(backgroundImageFilename, template);
                }
                else
                {
                    // add instance to the list
                    nb.PageTemplates[backgroundImageFilename].InstancesUsingThisTemplate.Add(page);
                }

                // set non-database properties
                page.PageAddress = kvp.Value.EvmetixPageAddress;
                // By this point the dictionary always holds the key, either added just above or
                // found earlier, so the indexer cannot miss.
                page.PageNumber = kvp.Value.PageNumber;
                page.PageTemplate = nb.PageTemplates[backgroundImageFilename];
                page.Strokes = kvp.Value.Strokes;
                page.StrokeStartTime = kvp.Value.StrokeStartTime;
                page.StrokeEndTime = kvp.Value.StrokeEndTime;
                page.Rotation = kvp.Value.Rotation;
            } // for

            // finally, return the Notebook object
            return nb;
        }

        #region GetInstance //////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets a new "copy" of the NotebookTable class that can be run standalone.
        /// </summary>
        public new static NotebookTable CreateInstance(DatabaseManager manager)
        {
            // Hides the base method so callers get a NotebookTable bound to the given manager
            // without naming the generic base.
            return SingleTableManager<NotebookModel, NotebookTable>.CreateInstance(manager);
        }

        /// <summary>
        /// Implicite Query will Automatically fetch from the Default database
        /// </summary>
        public new static NotebookTable CreateInstance()
        {
            // Same as the overload above but without a manager argument, delegating to the base
            // CreateInstance with no arguments.
            return SingleTableManager<NotebookModel, NotebookTable>.CreateInstance();
        }
        #endregion

        #region Helpers //////////////////////////////////////////////////////////////////
        /// <summary>
        /// Each helper below opens a new instance, runs one query class and returns its ResultSet
        /// unchanged, with no caching between calls.
        /// </summary>
        public static ResultSet<NotebookModel> SelectAllNotebooksForSearch(long penID)
        {
            NotebookTable table = CreateInstance();
            ResultSet<NotebookModel> results = table.ExecuteQuery(new QuerySelectAllNotebooksForSearch(penID));
            return results;
        }

        public static ResultSet<NotebookModel> SelectNotebooksByState(long? penID, NotebookModel.NotebookState state)
        {
            NotebookTable table = CreateInstance();
            ResultSet<NotebookModel> results = table.ExecuteQuery(new QuerySelectNotebooksByState(penID, state));
            return results;
        }

        /// <summary>
        /// penID is nullable here but the call below reads penID.Value, so a null penID throws
        /// InvalidOperationException before any query runs.
        /// </summary>
        public static ResultSet<NotebookModel> SelectNotebooksByIntersectTime(long ? penID, ulong startTime,
                                                                              ulong endTime)
        {
            NotebookTable table = CreateInstance();
            ResultSet<NotebookModel> results =
                table.ExecuteQuery(new QuerySelectNotebooksByIntersectTime(penID.Value, startTime,
                                                                           endTime));
            return results;
        }

        /// <summary>
        /// Returns rows of the given pen whose IsFavorite flag is true.
        /// </summary>
        public static ResultSet<NotebookModel> SelectFavoriteNotebooks(long penID)
        {
            NotebookTable table = CreateInstance();
            ResultSet<NotebookModel> results = table.ExecuteQuery(new QuerySelectFavoriteNotebooks(penID));
            return results;
        }

        /// <summary>
        /// Matches pen, GUID and first transfer time exactly; an empty result means no notebook of
        /// that pen has this GUID at that time.
        /// </summary>
        public static ResultSet<NotebookModel> SelectNotebookByGuidAndTime(long penID, string GUID, long time)
        {
            NotebookTable table = CreateInstance();
            ResultSet<NotebookModel> results = table.ExecuteQuery(new QuerySelectNotebookByGuidAndTime(penID, GUID, time));
            return results;
        }

        /// <summary>
        /// All of the pen's notebooks except those in the Pencast state, as the SQL note on
        /// QuerySelectAllNotebooks shows.
        /// </summary>
        public static ResultSet<NotebookModel> SelectAllNotebooks(long penID)
        {
            NotebookTable table = CreateInstance();
            ResultSet<NotebookModel> results = table.ExecuteQuery(new QuerySelectAllNotebooks(penID));
            return results;
        }

        /// <summary>
        /// The query adds a second condition group after the pen-and-Current group; that group
        /// carries no PenID condition.
        /// </summary>
        public static ResultSet<NotebookModel> SelectAllNotebooksForTabView(long penID)
        {
            NotebookTable table = CreateInstance();
            ResultSet<NotebookModel> results = table.ExecuteQuery(new QuerySelectAllNotebooksForTabView(penID));
            return results;
        }

        /// <summary>
        /// Returns the first row when several match and null when Rows is null or empty, so callers
        /// must check for null.
        /// </summary>
        public static NotebookModel GetNotebookByGuidAndCopyAndState(long penID, string guid, int copy, NotebookModel.NotebookState state)
        {
            NotebookTable table = CreateInstance();
            ResultSet<NotebookModel> results = table.ExecuteQuery(new QuerySelectNotebookByGUIDAndCopyAndState(penID, guid, copy, state));
            if (results.Rows != null && results.Rows.Count > 0)
            {
                return results.GetFirstValue();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets a list of integers representing the page numbers contained in the given virtual notebook's ID
        /// </summary>
        /// <param name="notebookID"></param>
        /// <returns></returns>
        public int[] GetNotebookPageNumbers(long notebookID)
        {
            // The page list comes from files on disk, not from this table, so this instance's own
            // rows play no part.
            NotebookPageQueryManager manager = new NotebookPageQueryManager();

            string[] fileRefs = manager.GetNotebookPageFiles(notebookID);
            // A null from the file query is passed on as null, while an empty folder gives an
            // empty array.
            if (fileRefs == null)
                return null;

            List<int> results = new List<int>(fileRefs.Length);

            // Parse file name to get pagenumber
            foreach (string fileref in fileRefs)
            {
                // A file name qualifies only if splitting on '_' gives exactly three parts; for
                // "Page_12_7.EDB" the parts are "Page", "12" and "7.EDB".
                string[] split = fileref.Split('_');
                if (split.Length == 3)
                {
                    try
                    {
                        // Cuts the third part at its first '.', so "7.EDB" becomes "7" and parses
                        // to 7. With no '.', Remove gets -1 and throws; a non-numeric part throws
                        // a FormatException; the empty catch skips that file in either case.
                        string page = split[2];
                        page = page.Remove(page.IndexOf('.'));
                        int pagenum = int.Parse(page);
                        results.Add(pagenum);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Sort it
            int[] sortedResults = results.ToArray();
            // Sorted ascending; duplicate numbers are kept, so two files that both parse to 3 give
            // 3 twice.
            Array.Sort(sortedResults);
            return sortedResults;
        }

        /// <summary>
        /// Gets the first "Custom Notebook n" name not yet used by a custom notebook
        /// </summary>
        /// <returns></returns>
        public string GetNewVirtualNotebookName()
        {
            // A null pen ID searches Custom notebooks of every pen, so the new name is unique
            // across all pens.
            ResultSet<NotebookModel> results = base.ExecuteQuery(new QuerySelectNotebooksByState(null, NotebookModel.NotebookState.Custom));

            // Counts up from 1 and returns the first unused name, so gaps are filled: with only
            // "Custom Notebook 2" present the result is "Custom Notebook 1".
            int index = 1;
            string name;
            while (true)
            {
                name = "Custom Notebook " + index;
                bool exists = false;
                foreach (NotebookModel row in results.Rows.Values)
                {
                    // The comparison ignores case, so an existing "custom notebook 1" also blocks
                    // "Custom Notebook 1"; with 1 and 2 taken the loop ends at 3.
                    if (row.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        exists = true;
                        break;
                    }
                }
                if (!exists)
                {
                    break;
                }
                index++;
            }
            return name;
        }

        #region FileQueryManager /////////////////////////////////////////////////////////
        /// <summary>
        /// File-reference manager used only by GetNotebookPageNumbers; its rows are files, not
        /// database records.
        /// </summary>
        private class NotebookPageQueryManager : FileReferenceTableManager<BaseFileModel>
        {
            private static String _pageRoot;
            /// <summary>
            /// Runs once before first use of the class and builds the pages root below the pen
            /// local data folder.
            /// </summary>
            static NotebookPageQueryManager()
            {
                _pageRoot = Path.Combine(Paths.GetFolder(Paths.SpecialFolder.PenLocalData), "Pages");
            }

            /// <summary>
            /// Collects ModelFileName from every returned file row, in the result set's order, and
            /// returns them as an array.
            /// </summary>
            public string[] GetNotebookPageFiles(long notebookID)
            {
                GetNotebookPageFiles query = new GetNotebookPageFiles(notebookID);

                ResultSet<BaseFileModel> results = ExecuteQuery(query);

                // Null results give null rather than an empty array; GetNotebookPageNumbers passes
                // that null on to its caller.
                if (results != null)
                {
                    List<string> filenames = new List<string>(results.Rows.Count);
                    foreach (KeyValuePair<long, BaseFileModel> kvp in results.Rows)
                    {
                        filenames.Add(kvp.Value.ModelFileName);
                    }
                    return filenames.ToArray();
                }

                return null;
            }
        }

        /// <summary>
        /// File query rooted at the notebook's own folder, Pages\&lt;notebookID&gt; below the pen
        /// local data folder; notebook 42 uses the folder named "42".
        /// </summary>
        public class GetNotebookPageFiles : FileReferenceQuery
        {
            public GetNotebookPageFiles(long notebookID)
                : base(Path.Combine(Path.Combine(Paths.GetFolder(Paths.SpecialFolder.PenLocalData), "Pages"),
                                    notebookID.ToString()))
            {
                // Lists only files named like "Page_*_*.EDB" directly in that folder, not in
                // subfolders, which gives the three underscore parts the parser expects.
                FileQueryFilterItem filter = new FileQueryFilterItem
                                                 {
                                                     FilenameWildcard = "Page_*_*.EDB",
                                                     Recursive = false,
                                                     IncludeRootFolder = true
                                                 };
                base.BuildSimpleQuery(filter);
            }
        }
        #endregion
        #endregion Helper Functions //////////////////////////////////////////////////////

        #region Helper Query Classes /////////////////////////////////////////////////////
        /// <summary>
        /// Comparer that orders notebooks by their LastViewed property, passing false as the base's
        /// second argument and the given culture for comparing values.
        /// </summary>
        public class OrderNotebookItemsByLastViewed : PropertyComparer<NotebookModel>
        {
            public OrderNotebookItemsByLastViewed(CultureInfo cultureInfo)
                : base(new[] { "LastViewed" }, false, cultureInfo)
            {

            }
        }

        /// <summary>
        /// One condition group: PenID equals the given pen and IsFavorite equals true, both of
        /// which a row must meet.
        /// </summary>
        public class QuerySelectFavoriteNotebooks : SingleTableQuery
        {
            public QuerySelectFavoriteNotebooks(long penID)
            {
                BuiltQuery = new ObjectQueryFilter();

                LinkedList<ObjectQueryFilterItem> conditions0 = new LinkedList<ObjectQueryFilterItem>();
                ObjectQueryFilterItem condition0 = new ObjectQueryFilterItem
                                                       {
                                                           PropertyInfo =
                                                               typeof (NotebookModel).GetProperty("PenID"),
                                                           Value = penID,
                                                           QueryOperator = ObjectQueryOperator.Equals
                                                       };
                conditions0.AddLast(condition0);
                condition0 = new ObjectQueryFilterItem
                                 {
                                     PropertyInfo = typeof (NotebookModel).GetProperty("IsFavorite"),
                                     Value = true,
                                     QueryOperator = ObjectQueryOperator.Equals
                                 };
                conditions0.AddLast(condition0);

                BuiltQuery.AddLast(conditions0);
            }
        }

        /// <summary>
        /// Builds one condition group of up to three conditions; pen and state are added only when
        /// they have values, while the name condition is always present.
        /// </summary>
        public class QuerySelectNotebookByName : SingleTableQuery
        {
            public QuerySelectNotebookByName(string notebookName, 
                                             long? penID,
                                             NotebookModel.NotebookState? state, 
                                             bool caseSensitive)
            {
                BuiltQuery = new ObjectQueryFilter();
                LinkedList<ObjectQueryFilterItem> conditions0 = new LinkedList<ObjectQueryFilterItem>();

                ObjectQueryFilterItem condition0;
                // With a null penID no pen condition is added, so names are checked across all
                // pens.
                if (penID.HasValue)
                {
                    condition0 = new ObjectQueryFilterItem
                                     {
                                         PropertyInfo = typeof (NotebookModel).GetProperty("PenID"),
                                         Value = penID.Value,
                                         QueryOperator = ObjectQueryOperator.Equals
                                     };
                    conditions0.AddLast(condition0);
                }

                if (state.HasValue)
                {
                    condition0 = new ObjectQueryFilterItem
                                     {
                                         PropertyInfo = typeof (NotebookModel).GetProperty("State"),
                                         Value = state,
                                         QueryOperator = ObjectQueryOperator.Equals
                                     };
                    conditions0.AddLast(condition0);
                }

                // With caseSensitive false the name uses StringEqualsCaseInsensitive, which
                // NotebookNameExists relies on.
                condition0 = new ObjectQueryFilterItem
                                 {
                                     PropertyInfo = typeof (NotebookModel).GetProperty("Name"),
                                     Value = notebookName,
                                     QueryOperator = caseSensitive ? ObjectQueryOperator.Equals : ObjectQueryOperator.StringEqualsCaseInsensitive
                                 };
                conditions0.AddLast(condition0);

                BuiltQuery.AddLast(conditions0);
            }
        }

        /// <summary>
        /// Builds two condition groups: the first holds PenID equal to the pen and State equal to
        /// Current; the second holds State not Current and State not Pencast.
        /// </summary>
        public class QuerySelectAllNotebooksForTabView : SingleTableQuery
        {
            public QuerySelectAllNotebooksForTabView(long penID)
            {
                BuiltQuery = new ObjectQueryFilter();

                LinkedList<ObjectQueryFilterItem> conditions0 = new LinkedList<ObjectQueryFilterItem>();
                //filter for current state
                ObjectQueryFilterItem condition0 = new ObjectQueryFilterItem
                                                       {
                                                           PropertyInfo =
                                                               typeof (NotebookModel).GetProperty("PenID"),
                                                           Value = penID,
                                                           QueryOperator = ObjectQueryOperator.Equals
                                                       };
                conditions0.AddLast(condition0);
                condition0 = new ObjectQueryFilterItem
                                 {
                                     PropertyInfo = typeof (NotebookModel).GetProperty("State"),
                                     Value = NotebookModel.NotebookState.Current,
                                     QueryOperator = ObjectQueryOperator.Equals
                                 };
                conditions0.AddLast(condition0);

                // The first group is added to BuiltQuery before the second one is built; both are
                // separate lists in the filter.
                BuiltQuery.AddLast(conditions0);

                LinkedList<ObjectQueryFilterItem> conditions1 = new LinkedList<ObjectQueryFilterItem>();
                condition0 = new ObjectQueryFilterItem
                                 {
                                     PropertyInfo = typeof (NotebookModel).GetProperty("State"),
                                     Value = NotebookModel.NotebookState.Current,
                                     QueryOperator = ObjectQueryOperator.NotEquals
                                 };
                conditions1.AddLast(condition0);

                condition0 = new ObjectQueryFilterItem
                                 {
                                     PropertyInfo = typeof (NotebookModel).GetProperty("State"),
                                     Value = NotebookModel.NotebookState.Pencast,
                                     QueryOperator = ObjectQueryOperator.NotEquals
                                 };
                conditions1.AddLast(condition0);

                BuiltQuery.AddLast(conditions1);
            }
        }

        /// <summary>
        /// Three equality conditions in one group: pen, GUID and NotebookFirstTransferTime.
        /// </summary>
        public class QuerySelectNotebookByGuidAndTime : SingleTableQuery
        {
            public QuerySelectNotebookByGuidAndTime(long penID, string GUID, long time)
            {
                BuiltQuery = new ObjectQueryFilter();

                LinkedList<ObjectQueryFilterItem> conditions0 = new LinkedList<ObjectQueryFilterItem>();
                ObjectQueryFilterItem condition0 = new ObjectQueryFilterItem
                                                       {
                                                           PropertyInfo =
                                                               typeof (NotebookModel).GetProperty("PenID"),
                                                           Value = penID,
                                                           QueryOperator = ObjectQueryOperator.Equals
                                                       };
                conditions0.AddLast(condition0);

                condition0 = new ObjectQueryFilterItem
                                 {
                                     PropertyInfo = typeof (NotebookModel).GetProperty("GUID"),
                                     Value = GUID,
                                     QueryOperator = ObjectQueryOperator.Equals
                                 };
                conditions0.AddLast(condition0);

                // The time must match exactly; a time off by one unit matches nothing.
                condition0 = new ObjectQueryFilterItem
                                 {
                                     PropertyInfo = typeof (NotebookModel).GetProperty("NotebookFirstTransferTime"),
                                     Value = time,
                                     QueryOperator = ObjectQueryOperator.Equals
                                 };
                conditions0.AddLast(condition0);

                BuiltQuery.AddLast(conditions0);
            }
        }

        /* SELECT * FROM Notebooks 
         * WHERE PenID = guidToUse
         * AND State <> Pencast
         */
        public class QuerySelectAllNotebooks : SingleTableQuery
        {
            /// <summary>
            /// One group of two conditions, as in the SQL note above; the state test is NotEquals,
            /// so every state other than Pencast passes.
            /// </summary>
            public QuerySelectAllNotebooks(long penID)
            {
                BuiltQuery = new ObjectQueryFilter();

                LinkedList<ObjectQueryFilterItem> conditions0 = new LinkedList<ObjectQueryFilterItem>();
                ObjectQueryFilterItem condition0 = new ObjectQueryFilterItem
                                                       {
                                                           PropertyInfo =
                                                               typeof (NotebookModel).GetProperty("PenID"),
                                                           Value = penID,
                                                           QueryOperator = ObjectQueryOperator.Equals
                                                       };
                conditions0.AddLast(condition0);

                condition0 = new ObjectQueryFilterItem
                                 {
                                     PropertyInfo = typeof (NotebookModel).GetProperty("State"),
                                     Value = NotebookModel.NotebookState.Pencast,
                                     QueryOperator = ObjectQueryOperator.NotEquals
                                 };
                conditions0.AddLast(condition0);

                BuiltQuery.AddLast(conditions0);
            }
        }
        
        /* SELECT * FROM Notebooks 
         * WHERE PenID = guidToUse
         * AND EarliestStrokeTime < desiredEndStroke 
         * AND LatestStrokeTime >= desiredStartStroke 
         */
        public class QuerySelectNotebooksByIntersectTime : SingleTableQuery
        {
            /// <summary>
            /// Overlap test between the notebook's stroke span and the given window: a notebook
            /// with strokes from 100 to 200 matches 150..300 (100 &lt; 300, 200 &gt;= 150) and
            /// 200..300 (200 &gt;= 200), but not 50..100, since 100 &lt; 100 is false.
            /// </summary>
            public QuerySelectNotebooksByIntersectTime(long penID, ulong startTime, ulong endTime)
            {
                BuiltQuery = new ObjectQueryFilter();

                LinkedList<ObjectQueryFilterItem> conditions0 = new LinkedList<ObjectQueryFilterItem>();
                // The end bound is strict and the start bound inclusive, so a notebook whose
                // earliest stroke equals endTime does not match.
                ObjectQueryFilterItem condition0 = new ObjectQueryFilterItem
                                                       {
                                                           PropertyInfo =
                                                               typeof (NotebookModel).GetProperty("EarliestStrokeTime"),
                                                           Value = endTime,
                                                           QueryOperator = ObjectQueryOperator.LessThan
                                                       };
                conditions0.AddLast(condition0);

                condition0 = new ObjectQueryFilterItem
                                 {
                                     PropertyInfo = typeof (NotebookModel).GetProperty("LatestStrokeTime"),
                                     Value = startTime,
                                     QueryOperator = ObjectQueryOperator.GreaterThanOrEquals
                                 };
                conditions0.AddLast(condition0);

                condition0 = new ObjectQueryFilterItem
                                 {
                                     PropertyInfo = typeof (NotebookModel).GetProperty("PenID"),
                                     Value = penID,
                                     QueryOperator = ObjectQueryOperator.Equals
                                 };
                conditions0.AddLast(condition0);

                BuiltQuery.AddLast(conditions0);
            }
        }

        /// <summary>
        /// First group: the given pen with State Current. Second group: State Archived on its own,
        /// with no PenID condition in it.
        /// </summary>
        public class QuerySelectAllNotebooksForSearch : SingleTableQuery
        {
            public QuerySelectAllNotebooksForSearch(long penID)
            {
                BuiltQuery = new ObjectQueryFilter();

                LinkedList<ObjectQueryFilterItem> conditions0 = new LinkedList<ObjectQueryFilterItem>();
                ObjectQueryFilterItem condition0 = new ObjectQueryFilterItem
                                                       {
                                                           PropertyInfo =
                                                               typeof (NotebookModel).GetProperty("PenID"),
                                                           Value = penID,
                                                           QueryOperator = ObjectQueryOperator.Equals
                                                       };
                conditions0.AddLast(condition0);

                condition0 = new ObjectQueryFilterItem
                                 {
                                     PropertyInfo = typeof (NotebookModel).GetProperty("State"),
                                     Value = NotebookModel.NotebookState.Current,
                                     QueryOperator = ObjectQueryOperator.Equals
                                 };
                conditions0.AddLast(condition0);

                BuiltQuery.AddLast(conditions0);
                // Built as a separate list, so the Archived condition is not part of the same
                // group as the pen and Current conditions.
                LinkedList<ObjectQueryFilterItem> conditions1 = new LinkedList<ObjectQueryFilterItem>();
                condition0 = new ObjectQueryFilterItem
                                 {
                                     PropertyInfo = typeof (NotebookModel).GetProperty("State"),
                                     Value = NotebookModel.NotebookState.Archived,
                                     QueryOperator = ObjectQueryOperator.Equals
                                 };
                conditions1.AddLast(condition0);

                BuiltQuery.AddLast(conditions1);
            }
        }

        /// <summary>
        /// One group: an optional pen condition and a required state condition.
        /// </summary>
        public class QuerySelectNotebooksByState : SingleTableQuery
        {
            public QuerySelectNotebooksByState(long? penID, NotebookModel.NotebookState state)
            {
                BuiltQuery = new ObjectQueryFilter();

                LinkedList<ObjectQueryFilterItem> conditions0 = new LinkedList<ObjectQueryFilterItem>();
                ObjectQueryFilterItem condition0;

                // Skipped for a null penID, so GetNewVirtualNotebookName can read Custom notebooks
                // of every pen.
                if (penID.HasValue)
                {
                    condition0 = new ObjectQueryFilterItem
                                     {
                                         PropertyInfo = typeof (NotebookModel).GetProperty("PenID"),
                                         Value = penID,
                                         QueryOperator = ObjectQueryOperator.Equals
                                     };
                    conditions0.AddLast(condition0);
                }

                condition0 = new ObjectQueryFilterItem
                                 {
                                     PropertyInfo = typeof (NotebookModel).GetProperty("State"),
                                     Value = state,
                                     QueryOperator = ObjectQueryOperator.Equals
                                 };
                conditions0.AddLast(condition0);
                BuiltQuery.AddLast(conditions0);
            }
        }

        /* SELECT * FROM Notebooks 
         * WHERE PenID = guidToUse
         * AND GUID = notebookGUID
         * AND State = notebookState
         * AND copy = copy
         */
        public class QuerySelectNotebookByGUIDAndCopyAndState : SingleTableQuery
        {
            /// <summary>
            /// Four equality conditions in one group, matching the SQL note above; the Copy
            /// property is compared with the int copy value.
            /// </summary>
            public QuerySelectNotebookByGUIDAndCopyAndState(long penID, string notebookGUID, int copy, NotebookModel.NotebookState state)
            {
                BuiltQuery = new ObjectQueryFilter();

                LinkedList<ObjectQueryFilterItem> conditions0 = new LinkedList<ObjectQueryFilterItem>();
                ObjectQueryFilterItem condition0 = new ObjectQueryFilterItem
                                                       {
                                                           PropertyInfo =
                                                               typeof (NotebookModel).GetProperty("PenID"),
                                                           Value = penID,
                                                           QueryOperator = ObjectQueryOperator.Equals
                                                       };

                conditions0.AddLast(condition0);

                condition0 = new ObjectQueryFilterItem
                                 {
                                     PropertyInfo = typeof (NotebookModel).GetProperty("GUID"),
                                     Value = notebookGUID,
                                     QueryOperator = ObjectQueryOperator.Equals
                                 };

                conditions0.AddLast(condition0);

                condition0 = new ObjectQueryFilterItem
                                 {
                                     PropertyInfo = typeof (NotebookModel).GetProperty("State"),
                                     Value = state,
                                     QueryOperator = ObjectQueryOperator.Equals
                                 };

                conditions0.AddLast(condition0);

                condition0 = new ObjectQueryFilterItem
                                 {
                                     PropertyInfo = typeof(NotebookModel).GetProperty("Copy"),
                                     Value = copy,
                                     QueryOperator = ObjectQueryOperator.Equals
                                 };

                conditions0.AddLast(condition0);

                BuiltQuery.AddLast(conditions0);
            }
        }
        #endregion Helper Query Classes //////////////////////////////////////////////////

        #endregion Static Methods //////////////////////////////////////////////////

    }
}
