using System.Timers;
using System.Configuration;


namespace com.Quabenor.Desktop.DesktopSettings
{
    public class SearchSettings : SettingsBase
    {
        //These search values used by other applications and should never be changed!!!!!!!!!!!!!
        public const string SCOPE_ALLNOTEBOOKS = "ALL";
        public const string SCOPE_OPENNOTEBOOK = "OPEN";
        public const string SCOPE_SELECTEDNOTEBOOKS = "SELECTED";

        private string _notebookScope = SCOPE_ALLNOTEBOOKS;
        private bool _wholeWordSearch = true;
        private bool _includeLinkedPages = true;

        private string _lastSearchTerm = string.Empty;
        private long[] _selectedNotebookIDs = null;

        /// <summary>
        /// Default notebook scope if none is saved.
        /// </summary>
        public string NotebookScope
        {
            get
            {
                return _notebookScope;
            }
            set
            {
                string oldValue = _notebookScope;
                _notebookScope = value;
                OnPropertyChanged("NotebookScope", oldValue, _notebookScope);
            }
        }

        public long[] SelectedNotebookIDs
        {
            get 
            { 
                return _selectedNotebookIDs; 
            }
            set 
            {
                long[] oldValue = _selectedNotebookIDs;
                _selectedNotebookIDs = value;
                OnPropertyChanged("SelectedNotebookIDs", oldValue, _selectedNotebookIDs);
            }
        }

        /// <summary>
        /// Default search term if none is saved.
        /// </summary>
        public string LastSearchTerm
        {
            get { return _lastSearchTerm; }
            set 
            {
                string oldValue = _lastSearchTerm;
                _lastSearchTerm = value;
                OnPropertyChanged("LastSearchTerm", oldValue, _lastSearchTerm);
            }
        }

        /// <summary>
        /// Default indicator of whether or not to include linked pages in search if none is saved.
        /// </summary>
        public bool IncludeLinkedPages
        {
            get { return _includeLinkedPages; }
            set 
            {
                bool oldValue = _includeLinkedPages;
                _includeLinkedPages = value;
                OnPropertyChanged("IncludeLinkedPagesInSearch", oldValue, _includeLinkedPages);
            }
        }

        /// <summary>
        /// Default indicator of whether or not to search whole words if none is saved.
        /// </summary>
        public bool WholeWordSearch
        {
            get { return _wholeWordSearch; }
            set
            {
                bool oldValue = _wholeWordSearch;
                _wholeWordSearch = value;
                OnPropertyChanged("WholeWordSearch", oldValue, _wholeWordSearch);
            }
        }
    }
}
