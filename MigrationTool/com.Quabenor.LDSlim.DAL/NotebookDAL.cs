using System.Collections.Generic;
using com.Quabenor.LDSlim.Model;

namespace com.Quabenor.LDSlim.DAL
{
    public class NotebookDAL
    {
        private string _dataFolder;

        public static NotebookDAL CreateInstance(string dataFolder)
        {
            return new NotebookDAL { _dataFolder = dataFolder };
        }

        public List<NotebookModel> SelectNotebooksForPen(string penSerial)
        {
            return ApplicationDatabase.Read(_dataFolder).Notebooks.FindAll(n => n.SourceID == penSerial);
        }
    }
}
