/*
 * Represents a query filter as a linked list of linked lists of object filter items, plus a NOT
 * flag.
 */
using System.Collections.Generic;

namespace com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters
{
    public class ObjectQueryFilter : LinkedList<LinkedList<ObjectQueryFilterItem>>, IQueryFilter
    {
        public bool NOT { get; set; }

        public ObjectQueryFilter()
        {
        }
    }
}
