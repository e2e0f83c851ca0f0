using System.Collections.Generic;
using com.Quabenor.LDSlim.Model;

namespace com.Quabenor.LDSlim.DAL
{
    public class PenDAL
    {
        private string _dataFolder;

        public static PenDAL CreateInstance(string dataFolder)
        {
            return new PenDAL { _dataFolder = dataFolder };
        }

        public List<PenModel> SelectAllItems()
        {
            return ApplicationDatabase.Read(_dataFolder).Pens;
        }
    }
}
