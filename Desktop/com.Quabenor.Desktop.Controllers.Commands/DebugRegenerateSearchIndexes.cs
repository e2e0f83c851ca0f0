namespace com.Quabenor.Desktop.Controllers.Commands
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;

    using com.Quabenor.Desktop.Database.Engine.QueryManagement;
    using com.Quabenor.Desktop.Database.Engine.QueryManagement.GeneralQueries;
    using com.Quabenor.Desktop.Database.Models;
    using com.Quabenor.Desktop.Database.Tables;
    using com.Quabenor.Desktop.Utilities.Commands;

    using Database.Engine.Models;

    using IOFile = System.IO.File;

    /// <summary>
    /// Command to delete and enqueue for regenerating search indexes for all pages.
    /// </summary>
    public class DebugRegenerateSearchIndexes : WindowsCommand
    {
        #region Constants and Fields

        /// <summary>
        /// Represents the unique name of this command.
        /// </summary>
        public const string CommandName = "DebugRegenerateSearchIndexes";

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DebugRegenerateSearchIndexes"/> class.
        /// </summary>
        /// <param name="controls">
        /// An optional array of Control objects that this command works.
        /// </param>
        public DebugRegenerateSearchIndexes(object[] controls)
            : base(CommandName, controls)
        {
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Evaluates this instance and returns whether it can be executed.
        /// Always returns true.
        /// </summary>
        /// <returns>
        /// True if this instance can be executed; otherwise, false.
        /// </returns>
        public override bool CalculateCanExecute()
        {
            return true;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Invokes the command.
        /// </summary>
        /// <param name="param">
        /// The optional WindowsCommandArguments command parameter.
        /// </param>
        /// <returns>
        /// Null.
        /// </returns>
        protected override object DoExecute(WindowsCommandArguments param)
        {
            CanExecute = false;

            Cursor.Current = Cursors.WaitCursor;
            
            try
            {
                var files = InkSearchTable.SelectAll();

                foreach (var file in files.Rows)
                {
                    try
                    {
                        IOFile.Delete(file.Value.ModelFullPath);
                    }
                    catch (Exception)
                    {
                    }
                }

                var searchItems = SearchIndexQueueTable.CreateInstance().ExecuteQuery(new SingleTableSelectAll());

                foreach (var item in searchItems.Rows)
                {
                    item.Value.IsDeleting = true;
                }

                SearchIndexQueueTable.CreateInstance().UpdateItems(searchItems.Rows);

                var pages =
                    PageTable.CreateInstance().ExecuteQuery(new SepFilesSelectAll<PageModel>(PageTable.CreateInstance()));

                var searchQueueItems = new List<SearchIndexQueueModel>();

                foreach (var page in pages.Rows)
                {
                    var searchQueueItem = SearchIndexQueueTable.CreateInstance().CreateRow();

                    searchQueueItem.NotebookID = page.Value.NotebookID.Value;
                    searchQueueItem.PageID = page.Value.ID;
                    searchQueueItem.Searchlevel = SearchIndexQueueModel.SearchLevel.Minimum;

                    searchQueueItems.Add(searchQueueItem);
                }

                SearchIndexQueueTable.CreateInstance().UpdateItems(searchQueueItems);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
            return null;
        }
        #endregion
    }
}
