using System;
using System.Collections.Generic;
using com.Quabenor.Desktop.Database.Models;

namespace com.Quabenor.Desktop.CustomControls.PageViewTabs
{
    /// <summary>
    /// The pages of a Paper Replay session, in the order the session turns to them.
    /// </summary>
    public class NotebookViewSessionTab : BasePageViewTab
    {
        public class SessionTabSessionChangedArgs : EventArgs
        {
        }

        public event EventHandler<SessionTabSessionChangedArgs> SessionTabSessionChanged;

        private long? _currentSessionID;

        public long? CurrentSessionID
        {
            get { return _currentSessionID; }
            set
            {
                _currentSessionID = value;
                if (SessionTabSessionChanged != null)
                {
                    SessionTabSessionChanged(this, new SessionTabSessionChangedArgs());
                }
            }
        }

        public void PopulateSessionToTab(List<RecordingsModel.RecordingNotebookPage> pages, DesktopPageViewer pageViewer, long recordingID)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => PopulateSessionToTab(pages, pageViewer, recordingID)));
                return;
            }
            ClearItems();
            foreach (RecordingsModel.RecordingNotebookPage page in pages)
            {
                AddPageItem(page.NotebookID, page.PageID, null);
            }
            CurrentSessionID = recordingID;
        }

        public void ClearItems()
        {
            Items.Clear();
            Groups.Clear();
            ImageContainerList.Clear();
        }

        public void RedrawPageInSessionResults(PageModel page)
        {
            RedrawPage(page);
        }
    }
}
