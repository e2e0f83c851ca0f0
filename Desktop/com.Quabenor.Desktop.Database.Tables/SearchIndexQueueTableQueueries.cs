/*
 * Defines the query objects and the ordering object that SearchIndexQueueTable's static lookups
 * pass to a table instance. Each query class builds its filter in its constructor. It looks up a
 * SearchIndexQueueModel property by name and compares it with Equals. Queries with one condition
 * use BuildSimpleQuery, while the page-and-level query assembles its filter directly. The comparer
 * orders models by their Priority property.
 */
using System.Collections.Generic;
using System.Globalization;
using com.Quabenor.Common.Controls.Objects;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;
using com.Quabenor.Desktop.Database.Engine.TableManagers;
using com.Quabenor.Desktop.Database.Models;

namespace com.Quabenor.Desktop.Database.Tables {
    public partial class SearchIndexQueueTable {
        //Holder class for search index queue queries
        public class SearchIndexQueueTableQueries {
            public class GetSearchItemsPrioritized : PropertyComparer<SearchIndexQueueModel> {
                /// <summary>
                /// Passes Priority as the only property name to sort on, along with the culture the
                /// caller supplies.
                /// </summary>
                public GetSearchItemsPrioritized(CultureInfo cultureInfo) : base(new[] { "Priority" }, false, cultureInfo) {
                }
            }

            public class QuerySelectSearchItemsByLevel : SingleTableQuery {
                public QuerySelectSearchItemsByLevel(SearchIndexQueueModel.SearchLevel level) {
                    // The property is found by reflection from its name, so this string has to
                    // match a property declared on the model.
                    var qItem1 = new ObjectQueryFilterItem {
                        PropertyInfo = typeof (SearchIndexQueueModel).GetProperty("Searchlevel"),
                        Value = level,
                        QueryOperator = ObjectQueryOperator.Equals
                    };

                    BuildSimpleQuery(qItem1);
                }
            }
            public class QuerySelectSearchItemsByPageAndLevel : SingleTableQuery {
                public QuerySelectSearchItemsByPageAndLevel(long pageID, SearchIndexQueueModel.SearchLevel level)
                {

                    // This query builds the filter itself because it needs two conditions, and the
                    // other queries use BuildSimpleQuery for a single item.
                    BuiltQuery = new ObjectQueryFilter();
                    
                    // Both conditions go into this one list, which becomes the filter's only
                    // entry.
                    var qSet = new LinkedList<ObjectQueryFilterItem>();

                    var qItem1 = new ObjectQueryFilterItem {
                        PropertyInfo = typeof(SearchIndexQueueModel).GetProperty("PageID"),
                        Value = pageID,
                        QueryOperator = ObjectQueryOperator.Equals
                    };
                    qSet.AddLast(qItem1);

                    // Reassigning the variable leaves the first item in the list untouched,
                    // because that item was already added.
                    qItem1 = new ObjectQueryFilterItem {
                        PropertyInfo = typeof(SearchIndexQueueModel).GetProperty("Searchlevel"),
                        Value = level,
                        QueryOperator = ObjectQueryOperator.Equals
                    };
                    qSet.AddLast(qItem1);

                    // Adds the two-condition set to the filter after both items are in place.
                    BuiltQuery.AddLast(qSet);
                }
            }

            public class QuerySelectSearchItemsByPage : SingleTableQuery {
                public QuerySelectSearchItemsByPage(long pageID) {


                    // Matches rows whose PageID equals the given page ID.
                    var qItem1 = new ObjectQueryFilterItem {
                        PropertyInfo = typeof (SearchIndexQueueModel).GetProperty("PageID"),
                        Value = pageID,
                        QueryOperator = ObjectQueryOperator.Equals
                    };

                   

                    BuildSimpleQuery(qItem1);
                }
            }

             public class QuerySelectSearchItemsByNotebook : SingleTableQuery {
                public QuerySelectSearchItemsByNotebook(long notebookID) {


                    // Matches rows whose NotebookID equals the given notebook ID.
                    var qItem1 = new ObjectQueryFilterItem {
                        PropertyInfo = typeof (SearchIndexQueueModel).GetProperty("NotebookID"),
                        Value = notebookID,
                        QueryOperator = ObjectQueryOperator.Equals
                    };

                   

                    BuildSimpleQuery(qItem1);
                }
            }

        }
    }
}
