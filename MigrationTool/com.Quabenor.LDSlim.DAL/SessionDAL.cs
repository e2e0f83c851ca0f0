using System.Collections.Generic;
using System.IO;
using com.Quabenor.LDSlim.Model;

namespace com.Quabenor.LDSlim.DAL
{
    /// <summary>
    /// The old session list (data\Sessions.xml): an XML list of SessionListModel.
    /// </summary>
    public class SessionDAL
    {
        private string _file;

        public static SessionDAL CreateInstance(string fileName, string dataFolder)
        {
            return new SessionDAL { _file = Path.Combine(dataFolder, fileName) };
        }

        public List<SessionListModel> SelectSessionsForPen(string penSerial)
        {
            return ApplicationDatabase.Read<List<SessionListModel>>(_file).FindAll(s => s.PenSerial == penSerial);
        }
    }
}
