/*
 * Query result built by SeperatedFilesQuery.BuildSimpleQuery, pairing a file filter, an object
 * filter and the root folder they apply to.
 */
namespace com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters
{
    public class FileAndObjectQueryFilter : IQueryFilter
    {
        public bool NOT { get { return false; } set { throw new System.NotImplementedException(); } }


        public FileQueryFilter FileFilter { get; set; }
        public ObjectQueryFilter ObjectQueryFilter { get; set; }

        public string RootFolder { get; set; }
    }
}
