/*
 * Offers a session upload for whichever session a notebook session tab currently shows. The
 * command re-checks whether it can run each time the tab reports a session change. It uploads only
 * that tab's current session ID, through the inherited UploadTheSession, with the main form passed
 * in.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using com.Quabenor.Desktop.CustomControls.PageViewTabs;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    class UploadSessionFromTab : UploadSession
    {
        private readonly NotebookAndPageForm _mainForm;
        private readonly NotebookViewSessionTab _sessionTab;

        /// <summary>
        /// The base constructor gets null as its second argument. The main form and the tab are
        /// kept here for this class's own overrides.
        /// </summary>
        public UploadSessionFromTab(object[] controls, NotebookAndPageForm mainForm, NotebookViewSessionTab sessionTab)
            : base(controls, null)
        {
            _mainForm = mainForm;
            _sessionTab = sessionTab;

            // The subscription keeps CanExecute in step with the tab, so the command is disabled
            // while the tab shows no session.
            _sessionTab.SessionTabSessionChanged += SessionResultsList_SessionTabSessionChanged;
        }

        private void SessionResultsList_SessionTabSessionChanged(object sender, NotebookViewSessionTab.SessionTabSessionChangedArgs e)
        {
            CanExecute = (CalculateCanExecute());
        }

        /// <summary>
        /// Returns false when there is no tab or the tab has no current session ID, and true
        /// otherwise.
        /// </summary>
        public override bool CalculateCanExecute()
        {
            if (_sessionTab == null || !_sessionTab.CurrentSessionID.HasValue)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a list holding just the tab's current session ID, or an empty list when none is
        /// selected.
        /// </summary>
        protected override List<long> GetUploadRecordingIDs()
        {
            List<long> list = new List<long>();
            if (_sessionTab.CurrentSessionID != null)
            {
                list.Add(_sessionTab.CurrentSessionID.Value);
            }
            return list;
        }

        protected override object DoExecute(WindowsCommandArguments param)
        {
            return UploadTheSession(_mainForm);
        }

    }
}
