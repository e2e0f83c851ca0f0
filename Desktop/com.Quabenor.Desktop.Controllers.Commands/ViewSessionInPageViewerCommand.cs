/*
 * Command on the recordings view that switches to the notebook-and-page view and plays back one
 * recording. When it runs, the recording ID comes from a nested event-args object in the command
 * arguments, not from the selection. Enablement instead checks that the first selected recording
 * has at least one page.
 */
using System;
using com.Quabenor.Desktop.Database.Models;
using com.Quabenor.Desktop.Database.Tables;
using com.Quabenor.Desktop.Utilities.Commands;
using com.Quabenor.Desktop.Views;

namespace com.Quabenor.Desktop.Controllers.Commands
{
    public class ViewSessionInPageViewer : BaseRecordingsViewSelectionCommand
    {

        /// <summary>
        /// CommandName of command.
        /// </summary>
        public const string CommandName = "ViewSessionInPageViewer";

        #region Public methods

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="controls"></param>
        /// <param name="mainForm"></param>
        public ViewSessionInPageViewer(object[] controls, RecordingsForm mainForm) : base(CommandName, controls, mainForm, true)
        {
        }

        /// <summary>
        /// Callers must put an instance of this type into the command's Args, because DoExecute
        /// casts to it directly.
        /// </summary>
        public class ViewSessionInPageViewerEventArgs : EventArgs
        {
            public ViewSessionInPageViewerEventArgs(long sessionID)
            {
                SessionID = sessionID;
            }

            public long SessionID
            {
                get;
                private set;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Handles command execution.
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        protected override object DoExecute(WindowsCommandArguments param)
        {
            // A different Args type throws InvalidCastException here. A null Args passes the cast
            // but then fails on the SessionID read.
            var args = (ViewSessionInPageViewerEventArgs)param.Args;
            var sessionId = args.SessionID;
            ViewPages(sessionId);
            // Returns true even when ViewPages found no matching recording and did nothing.
            return true;
        }
       
        /// <summary>
        /// Calculates value of CanExecute command property.
        /// Command is executable when object is selected.
        /// </summary>
        /// <returns></returns>
        public override bool CalculateCanExecute()
        {
            if (!base.CalculateCanExecute())
            {
                return false;
            }

            // Only the first selected recording is inspected, and only after the base check has
            // passed.
            var recording = RecordingsTable.CreateInstance().GetRow(SelectedRecordingIDs[0]);
            // An empty or missing page list disables the command, which keeps the Pages[0] access
            // in ViewPages in range.
            return recording != null && recording.Pages != null && recording.Pages.Count > 0;
        }

        private static void ViewPages(long sessionID)
        {
            var session = RecordingsTable.CreateInstance().GetRow(sessionID);
            if (session != null)
            {
                // The view must be switched first so that CurrentViewForm is the notebook-and-page
                // form when it is cast below.
                MainForm._viewController.SetView(typeof(NotebookAndPageForm));

                var notebookAndPageForm = (NotebookAndPageForm)MainForm._viewController.CurrentViewForm;
                // Playback always opens at the notebook and page of the recording's first page.
                notebookAndPageForm.ViewAndPlaySession(session.Pages[0].NotebookID, session.Pages[0].PageID, sessionID);
            }
        }

        #endregion Private methods
    }
}
