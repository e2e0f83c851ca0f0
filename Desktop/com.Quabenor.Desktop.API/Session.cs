/*
 * Session holds the name of one audio folder, and Sessions wraps a list of them that starts empty
 * so items can be added at once.
 */
using System.Collections.Generic;

namespace com.Quabenor.Desktop.API
{
    public class Session
    {
        public string AudioFolderName { get; set; }

        public Session(string folder)
        {
            AudioFolderName = folder;
        }
    }


    public class Sessions
    {
        public List<Session> SessionItems { get; set; }

        public Sessions()
        {
            this.SessionItems = new List<Session>();
        }
    }
}
