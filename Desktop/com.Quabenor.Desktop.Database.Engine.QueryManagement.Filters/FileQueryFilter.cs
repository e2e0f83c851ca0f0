/*
 * Filter kept as a list of rows, where each row is a linked list of file filter items, plus a NOT
 * flag.
 */
using System.Collections.Generic;

namespace com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters
{
    public class FileQueryFilter : LinkedList<LinkedList<FileQueryFilterItem>>, IQueryFilter
    {
        public bool NOT { get; set; }

        public FileQueryFilter()
        {

        }
    }

}
