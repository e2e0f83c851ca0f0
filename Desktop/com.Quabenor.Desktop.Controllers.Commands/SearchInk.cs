using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Services;
using com.Quabenor.Desktop.DesktopSettings;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    /// <summary>
    /// Searches the ink for the term in the form's search box, in the notebooks of the search scope setting.
    /// </summary>
    public class SearchInk : WindowsCommand
    {
        public const string CommandName = "SearchInk";

        private readonly NotebookAndPageForm _nbForm;

        public SearchInk(NotebookAndPageForm nbForm, object[] controls)
            : base(CommandName, controls)
        {
            _nbForm = nbForm;
        }

        protected override object DoExecute(WindowsCommandArguments param)
        {
            string searchTerm = _nbForm.txtSearchControl.Text;
            if (string.IsNullOrEmpty(searchTerm))
            {
                return false;
            }

            SearchSettings settings = UserSettings.Instance.SearchSettings;
            long[] notebookIDs = null;
            MetricsTable.MetricNames metric = MetricsTable.MetricNames.SearchAll;
            long? currentNotebookID = _nbForm.CurrentViewManager.CurrentlyViewedNotebookID;
            if (settings.NotebookScope == SearchSettings.SCOPE_SELECTEDNOTEBOOKS)
            {
                notebookIDs = settings.SelectedNotebookIDs;
                metric = MetricsTable.MetricNames.SearchSelected;
            }
            else if (settings.NotebookScope == SearchSettings.SCOPE_OPENNOTEBOOK && currentNotebookID != null)
            {
                notebookIDs = new[] { currentNotebookID.Value };
                settings.SelectedNotebookIDs = notebookIDs;
                metric = MetricsTable.MetricNames.SearchCurrent;
            }

            MetricsTable.IncrementMetric(metric, 1);
            MainForm._searchController.Search(searchTerm, settings.WholeWordSearch, notebookIDs,
                PenSelectorService.GetSelectedPenDatabaseID(), settings.IncludeLinkedPages);
            return true;
        }
    }
}
